/*
 * A stationary boss statue that takes damage only after BossHead activates it. While active, it
 * shrinks TimerMain's counter and timeBeforeReset to a third, and each hit adds one to counter.
 * Its death restores the limit and releases the head from protect mode.
 */
using UnityEngine;

public class BossStatue : Enemy {
    public Sprite activeSprite;
    public Sprite deadSprite;
    public bool isActive;

    /// <summary>
    /// Empty override turns off Enemy targeting and movement.
    /// </summary>
    public override void FixedUpdate() { }

    public void Activate() {
        isActive = true;
        GetComponent<SpriteRenderer>().sprite = activeSprite;
        TimerMain.main.counter /= 3f;
        TimerMain.main.timeBeforeReset /= 3f;
    }

    public override bool TakeDamage(float amount, Transform dealer) {
        if (isActive) {
            TimerMain.main.counter++;
            if (TimerMain.main.counter > TimerMain.main.timeBeforeReset) {
                TimerMain.main.counter = TimerMain.main.timeBeforeReset;
            }
            health -= amount;
            if (health <= 0) {
                health = 0;
                Die();
            }
            return true;
        }
        return false;
    }
    public override void Die() {
        deathParticles.Play();
        deathParticlesGameObject.transform.parent = null;
        GetComponent<SpriteRenderer>().sprite = deadSprite;
        // Undoes the division in Activate: a limit of 60 becomes 20 on activation and 60 again
        // here.
        TimerMain.main.timeBeforeReset *= 3f;
        TimerMain.main.counter = TimerMain.main.timeBeforeReset;
        // The statue is not destroyed; it keeps its dead sprite, and isDead stops its contact
        // damage.
        BossHead.main.StatueDestroyed(this);
        isActive = false;
        isDead = true;
    }
}

/*
 * Base for damageable enemies. Enabled instances register in a shared static list. FixedUpdate
 * notices and forgets the player at two distances and then chases or idles. Hits pass through a
 * short invulnerability window tracked by lastDamaged, and touching a damageable collider deals
 * damage.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Enemy : MonoBehaviour, IDamagable {
    public float health;
    public float maxHealth;
    public float damage;
    public float moveSpeed;
    public bool isDead;

    protected Rigidbody2D rb2d;

    public float lookRadius = 5f;
    public float lookLockRadius = 10f;
    public bool hasTarget = false;

    /// <summary>
    /// Membership follows OnEnable and OnDisable; CustomCursor.DoCircle iterates it for area hits.
    /// </summary>
    public static List<Enemy> enemies = new List<Enemy>();

    public ParticleSystem deathParticles;
    public GameObject deathParticlesGameObject;

    public float invulnTime = 0.5f;
    public float aoeHitboxRadius = 0.5f;

    /// <summary>
    /// Starts at negative infinity, so TestInvuln is false before the first hit.
    /// </summary>
    public float lastDamaged = float.NegativeInfinity;

    public virtual void Awake() {
        rb2d = GetComponent<Rigidbody2D>();
    }

    public virtual void OnEnable() {
        enemies.Add(this);
    }

    public virtual void OnDisable() {
        enemies.Remove(this);
    }

    public virtual void Start() {
        // Overrides any health set in the inspector.
        health = maxHealth;
    }

    public virtual void FixedUpdate() {
        if (isDead) return;
        if (!hasTarget) {
            // Hysteresis: the player is noticed within 5 and forgotten beyond 10; between the two,
            // the current state holds.
            if (Vector2.Distance(PlayerController.main.transform.position, transform.position) < lookRadius) {
                NoticePlayer();
                hasTarget = true;
            }
        }
        else {
            if (Vector2.Distance(PlayerController.main.transform.position, transform.position) > lookLockRadius) {
                ForgetPlayer();
                hasTarget = false;
            }
        }
        // A dead player sends every enemy to idle.
        if (hasTarget && !PlayerController.main.isDead) {
            DoMovement();
        }
        else {
            DoIdle();
        }
    }

    public virtual void DoIdle() {
        // Damps velocity by 10% per physics step.
        rb2d.velocity = rb2d.velocity * 0.9f;
    }

    public virtual void DoMovement() {
        Vector3 target = PlayerController.main.transform.position - transform.position;
        target.Normalize();
        rb2d.velocity = target * moveSpeed;
    }

    public virtual void NoticePlayer() { }
    public virtual void ForgetPlayer() { }

    public virtual bool TestInvuln(Transform dealer) {
        // True within invulnTime seconds of the last hit; dealer is ignored.
        return Time.time - lastDamaged < invulnTime;
    }
    /// <summary>
    /// Checks no invulnerability itself; DoCircle, contact triggers and BossSegment call TestInvuln
    /// first.
    /// </summary>
    public virtual bool TakeDamage(float amount, Transform dealer) {
        if (!isDead) EnemyHit.main.PlaySound();
        hasTarget = true;
        NoticePlayer();
        lastDamaged = Time.time;
        health = Mathf.Clamp(health - amount, 0, maxHealth);
        // The clamp makes overkill land exactly on 0, so this equality catches it.
        if (health == 0) Die();
        return true;
    }
    public virtual bool Kill(Transform killer) {
        health = 0;
        Die();
        return true;
    }
    public virtual void Die() {
        isDead = true;
        EnemyDeath.main.PlaySound();
        deathParticles.Play();
        // Detaching the particles lets them outlive the Destroy call.
        deathParticlesGameObject.transform.parent = null;
        Destroy(gameObject);
    }
    public virtual bool TestDamageRadius(float radius, Vector3 point) {
        // Strict test against the summed radii: radius 2 with hitbox 0.5 hits within 2.5.
        if (Vector3.Distance(transform.position, point) < radius + aoeHitboxRadius) {
            return true;
        }
        return false;
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (isDead) return;
        // Searches children too, so the damage receiver can sit below the collider.
        IDamagable cDamagable = collision.GetComponentInChildren<IDamagable>();
        if (cDamagable != null && !cDamagable.TestInvuln(this.transform)) {
            cDamagable.TakeDamage(damage, transform);
        }
    }
}

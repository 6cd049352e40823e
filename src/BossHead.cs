/*
 * Drives the boss head through a timed state machine: it sleeps, wakes, waits, then draws a random
 * charge or ring attack. It switches to protect mode each time health drops past the next 50-point
 * threshold. Enemy.FixedUpdate calls DoMovement, which sets velocity, picks a sprite from smoothed
 * velocity and then moves the body chain through firstSegment.UpdatePosition. While protecting,
 * hits are refused until a BossStatue dies and reports back through StatueDestroyed, which returns
 * the head to a short wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossHead : Enemy {
    public BossSegment firstSegment;

    public List<BossStatue> statues;
    SpriteRenderer ren;
    public Sprite[] sprites;

    public Vector2 protectPos;

    /// <summary>
    /// Set in Awake; BossStatue.Die reaches the head through this.
    /// </summary>
    public static BossHead main;

    public Door bossDoor;

    public override void Awake() {
        base.Awake();
        main = this;
    }

    /// <summary>
    /// This is the only way out of Protect; DoMovement counts the 0.5 s wait down before drawing
    /// the next attack.
    /// </summary>
    public void StatueDestroyed(BossStatue statue) {
        state = BossState.Wait;
        stateTimer = 0.5f;
        statues.Remove(statue);
    }

    Vector2 averageVel = Vector2.zero;

    enum BossState { Sleep, WakeUp, Wait, Charge, Ring, Protect};

    /// <summary>
    /// Wait picks uniformly from this array, so any state added here joins the draw.
    /// </summary>
    readonly BossState[] attacks = new BossState[] { BossState.Charge, BossState.Ring };

    BossState state = BossState.Sleep;

    const float healthPerCycle = 50f;
    /// <summary>
    /// Health at or below which the next protect phase starts; with maxHealth 200 it is 150, then
    /// 100, 50 and 0.
    /// </summary>
    float nextCycleHealth;

    /// <summary>
    /// Counts down in Wait and up in Charge and Ring.
    /// </summary>
    float stateTimer;

    public override void Start() {
        base.Start();
        ren = GetComponent<SpriteRenderer>();
        state = BossState.Sleep;
        // base.Start has just set health to maxHealth, so the first threshold sits 50 below full.
        nextCycleHealth = health - healthPerCycle;
    }

    public void Update() {
        // Checked every frame, so the head re-notices the player even after Enemy.FixedUpdate
        // drops the target beyond lookLockRadius.
        if (GameManager.main.bossDoorOpened) {
            NoticePlayer();
            // Moves StartPos.main to a fixed point and keeps its z.
            StartPos.main.transform.position = new Vector3(-453, -481, StartPos.main.transform.position.z);
        }
    }

    public override void DoIdle() {
        rb2d.velocity = Vector2.zero;
    }

    public override void NoticePlayer() {
        hasTarget = true;
        if (state == BossState.Sleep) state = BossState.WakeUp;
    }

    /// <summary>
    /// Unlike Enemy.TakeDamage, this plays no hit sound and rejects all damage while protecting,
    /// returning false.
    /// </summary>
    public override bool TakeDamage(float amount, Transform dealer) {
        if (state != BossState.Protect) {
            NoticePlayer();
            lastDamaged = Time.time;
            health = Mathf.Clamp(health - amount, 0, maxHealth);
            // Only one threshold is used per hit. With nextCycleHealth 150, a hit taking health
            // from 160 to 90 enters Protect and moves the threshold to 100, not 50.
            if (health <= nextCycleHealth) {
                nextCycleHealth -= healthPerCycle;
                state = BossState.Protect;
                // Picks one remaining statue at random to become damageable.
                if (statues.Count > 0) statues[UnityEngine.Random.Range(0, statues.Count)].Activate();
            }
            if (health <= 0) Die();
            return true;
        }
        return false;
    }

    public override void Die() {
        // Deactivating runs Enemy.OnDisable, which removes the head from Enemy.enemies; the body's
        // death chain starts 0.5 s later.
        gameObject.SetActive(false);
        Invoke(nameof(DoDeath), 0.5f);
    }

    void DoDeath() {
        firstSegment.ParentDead();
    }
    
    public override void DoMovement() {
        // Only Charge uses diff and norm.
        Vector2 diff = PlayerController.main.transform.position - transform.position;
        Vector2 norm = diff.normalized;
        switch (state) {
            case BossState.WakeUp:
                state = BossState.Wait;
                stateTimer = 2f;
                break;
            case BossState.Wait:
                rb2d.velocity *= 0.9f;
                stateTimer -= Time.deltaTime;
                if (stateTimer <= 0) {
                    stateTimer = 0;
                    // stateTimer stays at 0, so Charge and Ring count their five seconds up from
                    // zero.
                    state = attacks[UnityEngine.Random.Range(0, attacks.Length)];
                }
                break;
            case BossState.Charge:
                stateTimer += Time.deltaTime;
                if (stateTimer < 5) {
                    rb2d.velocity = norm * moveSpeed;
                    // Adds a sideways wobble, perpendicular to the heading, of up to half of
                    // moveSpeed at 6 rad/s.
                    rb2d.velocity += new Vector2(norm.y, -norm.x) * Mathf.Sin(Time.time * 6f) * moveSpeed * 0.5f;
                }
                else {
                    // Sets a one-second pause, which Wait counts down.
                    stateTimer = 1f;
                    state = BossState.Wait;
                }
                break;
            case BossState.Ring:
                stateTimer += Time.deltaTime;
                Vector2 target = Vector2.zero;
                // Aims at a point circling the player at radius 4 and 3 rad/s, so the head orbits
                // the player.
                target.Set(Mathf.Cos(Time.time * 3f) * 4f, Mathf.Sin(Time.time * 3f) * 4);
                target += (Vector2)PlayerController.main.transform.position;
                Vector2 diff2 = target - (Vector2)transform.position;
                diff2.Normalize();
                rb2d.velocity = diff2 * moveSpeed;
                rb2d.velocity += new Vector2(diff2.y, -diff2.x) * Mathf.Sin(Time.time * 6f) * moveSpeed * 0.5f;
                if (stateTimer > 5) {
                    stateTimer = 1f;
                    state = BossState.Wait;
                }
                break;
            case BossState.Protect:
                Vector2 tgt = Vector2.zero;
                // Orbits protectPos at radius 1.5 until StatueDestroyed ends the state.
                tgt.Set(Mathf.Cos(Time.time * 3f) * 1.5f, Mathf.Sin(Time.time * 3f) * 1.5f);
                tgt += protectPos;
                Vector2 diff3 = tgt - (Vector2)transform.position;
                diff3.Normalize();
                rb2d.velocity = diff3 * moveSpeed;
                break;
            case BossState.Sleep:
                break;
        }

        // Exponential smoothing: each step keeps 90% of the old average, so a brief velocity flip
        // does not swap the sprite.
        averageVel = averageVel * 0.9f + rb2d.velocity * 0.1f;
        ren.flipX = averageVel.x < 0;
        // sprites[0] is used when horizontal motion dominates; otherwise index 2 is used when
        // moving up and 1 when moving down or still. flipX mirrors leftward motion.
        if (Mathf.Abs(averageVel.x) > Mathf.Abs(averageVel.y)) ren.sprite = sprites[0];
        else ren.sprite = sprites[averageVel.y > 0 ? 2 : 1];

        // Moves the whole body chain once per physics step, starting from the first segment.
        firstSegment.UpdatePosition();
    }
}

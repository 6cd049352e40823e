/*
 * Drives the player: movement and dashing, health and death through IDamagable, and the reset at
 * the start of each cycle. Awake saves the starting damage and scale and sets the static main.
 * Start and later reset calls restore that state, move the player to the Start Position object and
 * play an intro. The intro locks input, the camera and the timer. FixedUpdate applies input or
 * dash velocity, Update starts dashes, and Die resets the cycle one second later.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour, IDamagable
{
    public static PlayerController main;

    public float speed = 6;

    public float dashSpeed = 12;
    public float dashTime = 0.25f;

    public float dashCoolDown = 2;

    public float moveDirY;
    public float moveDirX;

    public bool allowDashing;
    public bool allowEnteringDoors;

    float lastDashed;

    public bool isDashing;
    Vector2 dashDir = Vector2.zero;

    public bool isMoving;

    public bool isDead;

    public float invulnTime = 1f;
    /// <summary>
    /// Negative infinity makes TestInvuln false before the first hit.
    /// </summary>
    float lastDamaged = float.NegativeInfinity;

    public float maxHealth = 100;
    public float health = 100;
    public float damage = 10;
    float startDamage;

    public bool lockInput;
    public bool lockWeapon;

    public Rigidbody2D rb2d;

    public Vector3 plPos;
    public ParticleSystem dashParticles;

    public ParticleSystem deathParticles;

    Vector3 startScl;
    private void Awake()
    {
        // startDamage keeps the starting value so ResetFromCycle can undo damage multipliers.
        startDamage = damage;
        startScl = transform.localScale;
        main = this;
    }
    void Start()
    {
        ResetFromCycle();
    }

    /// <summary>
    /// Classic reset thing. 
    /// </summary>
    public void ResetFromCycle()
    {
        lockWeapon = false;
        GetComponent<SpriteRenderer>().enabled = true;
        deathParticles.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        damage = startDamage;
        health = maxHealth;
        allowEnteringDoors = false;
        allowDashing = false;
        isDead = false;
        transform.localScale = startScl;
        transform.localRotation = Quaternion.identity;
        transform.position = GameObject.FindWithTag("Start Position").transform.position;
        StartCoroutine(DoStartAnim());
    }


    /// <summary>
    /// Does the fancy start animation
    /// </summary>
    /// <returns>Coroutines???</returns>
    IEnumerator DoStartAnim()
    {
        // The collider stays off for the whole intro, so nothing collides with the player while it
        // descends.
        GetComponent<BoxCollider2D>().enabled = false;

        lockInput = true;
        CameraController cam = FindObjectOfType<CameraController>();
        Vector3 startPos = transform.position;
        cam.transform.position = new Vector3(startPos.x, startPos.y, cam.transform.position.z);
        cam.lockPosition = true;
        TimerMain.main.pause = true;

        GetComponent<Animator>().SetBool("walking", false);

        // Over two seconds the player drops from 6 units above the start while turning about y. At
        // timeLeft 1 it is 3 units up and turned 360 degrees.
        for (float timeLeft = 2; timeLeft >= 0; timeLeft -= Time.deltaTime)
        {
            transform.position = startPos + Vector3.up * timeLeft * 3;

            transform.localEulerAngles = Vector3.up * timeLeft * 360;
            yield return null;
        }

        // The loop ends with timeLeft just below zero, so the final pose is set exactly here.
        transform.position = startPos;
        transform.localRotation = Quaternion.identity;
        lockInput = false;
        cam.lockPosition = false;
        TimerMain.main.pause = false;
        
        GetComponent<BoxCollider2D>().enabled = true;

        yield break;
    }

    /// <summary>
    /// Physics stuff
    /// </summary>
    void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }
        if (lockInput)
        {
            return;
        }
        //Dash movement
        if (isDashing)
        {
            rb2d.velocity = dashDir * dashSpeed;
            return;
        }

        //NormalMovement
        moveDirX = Input.GetAxis("Horizontal");
        moveDirY = Input.GetAxis("Vertical");

        Vector2 distOut = rb2d.velocity;

        // Input replaces an axis only when it asks for more speed than the body already has, so
        // faster motion, such as the end of a dash, is kept. Example with speed 6 and input 0.5:
        // an x velocity of 8 stays 8, while 2 becomes 3.
        if (Mathf.Abs(moveDirX * speed) > Mathf.Abs(rb2d.velocity.x))
            distOut.x = moveDirX * speed;

        if (Mathf.Abs(moveDirY * speed) > Mathf.Abs(rb2d.velocity.y))
            distOut.y = moveDirY * speed;

        rb2d.velocity = distOut;

        //Anim
        if (moveDirX < -0.1)
        {
            GetComponent<Animator>().SetBool("walking", true);
            transform.eulerAngles = new Vector3(transform.rotation.x, 180, transform.rotation.z);
        }
        if (moveDirX > 0.1)
        {
            GetComponent<Animator>().SetBool("walking", true);
            transform.eulerAngles = new Vector3(transform.rotation.x, 0, transform.rotation.z);
        }
        if (moveDirY < -0.1 || moveDirY > 0.1)
        {
            GetComponent<Animator>().SetBool("walking", true);
        }
        // Walking stops only when both axes are exactly zero, so input between -0.1 and 0.1 but
        // not zero keeps the previous state.
        if (moveDirX == 0 && moveDirY == 0)
        {
            GetComponent<Animator>().SetBool("walking", false);
        }
    }

    /// <summary>
    /// Dash input and camera shake stuff
    /// </summary>
    void Update()
    {
        if (isDead)
        {
            return;
        }
        if (lockInput)
        {
            return;
        }
        // A dash needs the dash permission and more than dashCoolDown seconds since the last dash.
        // With no direction held, Space does nothing and the cooldown is not spent.
        if (Time.time - lastDashed > dashCoolDown && allowDashing)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                dashDir.Set(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

                if (dashDir.sqrMagnitude > 0)
                {
                    dashDir.Normalize();
                    lastDashed = Time.time;

                    dashParticles.transform.position = transform.position;
                    dashParticles.Play();

                    isDashing = true;
                    Camera.main.GetComponent<CameraShake>().enabled = true;
                    // Invoke calls by name: the shake stops after 0.25 seconds and the dash after
                    // dashTime.
                    Invoke("StopCamShake", 0.25f);
                    Invoke("StopDash", dashTime);
                }
            }
        }
    }

    void StopCamShake()
    {
        Camera.main.GetComponent<CameraShake>().enabled = false;
    }

    void StopDash()
    {
        isDashing = false;
    }

    public bool TakeDamage(float amount, Transform dealer)
    {
        lastDamaged = Time.time;
        // Health is clamped to 0..maxHealth, so a negative amount heals without passing the
        // maximum. The hit time recorded above is what TestInvuln reads.
        health = Mathf.Clamp(health - amount, 0, maxHealth);
        if(amount > 0)
        {
            Camera.main.GetComponent<CameraShake>().enabled = true;
            // Cancelling the pending stop restarts the 0.25-second shake on every hit.
            CancelInvoke("StopCamShake");
            Invoke("StopCamShake", 0.25f);
        }
        if (health <= 0)
        {
            Die();
        }

        return true;
    }

    public bool Kill(Transform killer)
    {
        Die();
        return true;
    }

    public bool TestInvuln(Transform dealer)
    {
        // True for invulnTime seconds after the last TakeDamage call: a hit at 10.0 with
        // invulnTime 1 gives true until 11.0.
        return Time.time - lastDamaged < invulnTime;
    }

    public bool TestDamageRadius(float radius, Vector3 point)
    {
        if(Vector3.Distance(transform.position, point) < radius)
        {
            return true;
        }

        return false;
    }

    public void Die()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        deathParticles.transform.position = transform.position;
        deathParticles.Play();
        rb2d.velocity = Vector2.zero;
        isDead = true;

        // The one-second delay lets the death particles play before the cycle resets.
        Invoke("DieResetCycle", 1f);
    }

    void DieResetCycle()
    {
        GameManager.ResetCycle();
    }
}

/*
 * Moves a custom cursor to the mouse, records the stroke drawn while the left button emits
 * particles, and on release tests whether the points form a circle. A circle damages every
 * registered enemy within its radius and starts a camera shake, which Update stops after
 * maxShakeCounter seconds. Escape toggles the pause overlay and time scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomCursor : MonoBehaviour {
    /// <summary>
    /// Each stroke point lives this many seconds; the same value also serves as the minimum point
    /// count for evaluating a stroke.
    /// </summary>
    public const float maxDrawTime = 4f;
    public const float pointDist = 0.25f;

    public const float maxCircleSize = 3f;
    public const float minCircleSize = 1f;
    /// <summary>
    /// Allowed deviation from the mean radius, as a fraction: ±65%.
    /// </summary>
    public const float maxPointDist = 0.65f;

    public const int clipEndPoints = 3; // The number of points to clip off the start and end of a stroke; the points you draw to start the stroke aren't reliable

    [SerializeField]
    List<Vector3> circlePoints = new List<Vector3>();
    [SerializeField]
    List<float> dieTime = new List<float>();

    public bool startShakeCounter;
    public float shakeCounter;
    public float maxShakeCounter;

    [HideInInspector]
    public Vector3 lastPoint;
    public ParticleSystem cursorParticles;

    public GameObject circlePrefab;

    public Hit hit;

    public Transform relativeTransform;

    public bool paused;

    public GameObject pauseUI;

    void Start() {
        // FindGameObjectWithTag returns only active objects, so the overlay must be active when
        // Start runs.
        pauseUI = GameObject.FindGameObjectWithTag("PauseUI");
        pauseUI.SetActive(false);
    }

    void Update() {

        Cursor.visible = false;

        // Converting to Vector2 drops z, so the cursor sits at z = 0.
        Vector2 cursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = cursorPos;



        if (Input.GetMouseButtonDown(0)) {
            // Drawing starts only with no player, or with the player's weapon and input both
            // unlocked; FixedUpdate treats emission as "drawing".
            if (!PlayerController.main || (!PlayerController.main.lockWeapon && !PlayerController.main.lockInput))
                cursorParticles.Play();
        }
        if (Input.GetMouseButtonUp(0)) {
            // StopEmitting lets live particles fade; the end of emission is what ends the stroke
            // in FixedUpdate.
            cursorParticles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        }


        if (startShakeCounter) {
            // Scaled delta time, so the shake timer also stops while paused.
            shakeCounter += 1f * Time.deltaTime;
        }

        if (shakeCounter > maxShakeCounter) {
            startShakeCounter = false;
            shakeCounter = 0f;

            Camera.main.GetComponent<CameraShake>().enabled = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            paused = !paused;
        }

        if (paused) {
            pauseUI.SetActive(true);
            // At time scale 0 FixedUpdate does not run, so strokes are neither recorded nor judged
            // while paused.
            Time.timeScale = 0;
        }
        else {
            pauseUI.SetActive(false);
            Time.timeScale = 1;
        }



    }

    void FixedUpdate() {

        // Points are stored relative to relativeTransform, so moving it mid-stroke keeps the
        // shape; DoCircle adds its position back.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - (relativeTransform ? relativeTransform.position : Vector3.zero);
        if (cursorParticles.isEmitting) {
            if (!PlayerController.main || (!PlayerController.main.isDead && !PlayerController.main.lockInput && !PlayerController.main.lockWeapon)) {
                // Adds a point only after the mouse has moved more than 0.25 units.
                if (Vector3.Distance(lastPoint, mousePos) > pointDist) {
                    lastPoint = mousePos;
                    circlePoints.Add(lastPoint);
                    dieTime.Add(Time.time + maxDrawTime);
                }
                // The lists are in time order, so expired points are always at the front.
                while (dieTime.Count > 0 && dieTime[0] < Time.time) {
                    dieTime.RemoveAt(0);
                    circlePoints.RemoveAt(0);
                }
                // Returns while drawing, so a stroke is judged only after emission stops or the
                // player locks or dies.
                return;
            }
        }
        // More than four points are needed, so at least two remain after three are dropped and the
        // averages never divide by zero.
        if (dieTime.Count > maxDrawTime) {
            dieTime.RemoveRange(0, clipEndPoints);
            circlePoints.RemoveRange(0, clipEndPoints);

            Vector3 avgPos = Vector3.zero;
            for (int i = 0; i < circlePoints.Count; i++) avgPos += circlePoints[i];
            avgPos /= circlePoints.Count;

            float avgDist = 0;
            for (int i = 0; i < circlePoints.Count; i++) avgDist += Vector3.Distance(circlePoints[i], avgPos);
            avgDist /= circlePoints.Count;

            bool isCircle = true;
            // With avgDist 2, every point must lie between 0.7 and 3.3 from the centroid.
            float minFitDist = avgDist * (1f - maxPointDist);
            float maxFitDist = avgDist * (1f + maxPointDist);
            for (int i = 0; i < circlePoints.Count; i++) {
                float dist = Vector3.Distance(circlePoints[i], avgPos);
                if (dist < minFitDist || dist > maxFitDist) { // does not fit circle average
                    isCircle = false;
                    break;
                }
            }
            // The mean radius must also be under 3.
            isCircle &= avgDist < maxCircleSize; // fits within circle average

            if (isCircle) {
                DoCircle(avgDist, avgPos + (relativeTransform ? relativeTransform.position : Vector3.zero));
            }

            // The stroke is cleared whether or not it passed, so every release starts fresh.
            dieTime.Clear();
            circlePoints.Clear();
        } else if (dieTime.Count > 0) {
            dieTime.Clear();
            circlePoints.Clear();
        }
    }

    public void DoCircle(float avgDist, Vector3 center) {
        hit.PlaySound();
        center.z = transform.position.z;
        // Floors the radius at 1, for both the effect's scale and the damage test.
        avgDist = Mathf.Max(minCircleSize, avgDist);

        GameObject circleInst = Instantiate(circlePrefab);
        circleInst.transform.position = center;
        circleInst.transform.localScale = Vector3.one * avgDist;

        // Iterates backwards because a hit can disable an enemy, and OnDisable removes it from the
        // list during the loop.
        for (int i = Enemy.enemies.Count - 1; i >= 0; i--) {
            Enemy cEnemy = Enemy.enemies[i];
            if (cEnemy.TestDamageRadius(avgDist, center)) {
                if (!cEnemy.TestInvuln(PlayerController.main ? PlayerController.main.transform : this.transform)) {
                    // Without a player, each hit deals 1 and the cursor counts as the dealer.
                    cEnemy.TakeDamage(PlayerController.main ? PlayerController.main.damage : 1, PlayerController.main ? PlayerController.main.transform : this.transform);
                }
            }
        }
        CameraShake cam = Camera.main.GetComponent<CameraShake>();
        if (cam) {
            cam.enabled = true;
            startShakeCounter = true;
        }
    }
}

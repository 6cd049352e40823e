/*
 * Turns menu buttons into enemies so a drawn circle can press them. A Start hit darkens the
 * screen, fades the music and hides the brush, then LoadNext swaps the menu for the Persistant and
 * Tutorial scenes. Other button types only log.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuEnemy : Enemy {

    public enum ButtonType { Start, Credits, TestButton }

    public bool clicked;
    public bool boolLoadNext;
    public ButtonType type;
    public float counter;
    public float counterMax;
    public GameObject darkness;
    public GameObject cursorBrush;
    public AudioSource music;

    /// <summary>
    /// Returns true for every type, and no health is changed.
    /// </summary>
    public override bool TakeDamage(float amount, Transform dealer) {

        switch (type) {
            case ButtonType.TestButton:
                Debug.Log("Test button hit!");
                break;

            case ButtonType.Start:
                // clicked makes the start sequence run only once.
                if (!clicked) {
                    clicked = true;
                    boolLoadNext = true;
                }
                break;

            case ButtonType.Credits:
                Debug.Log("Credits button hit!");
                break;
        }

        return true;
    }

    void Update() {
        if (boolLoadNext) {
            counter += 1f * Time.deltaTime;
            cursorBrush.SetActive(false);
            // Moves darkness down 5 units per second and lowers music volume by 0.4 per second
            // until counterMax.
            darkness.transform.position = darkness.transform.position - (new Vector3(0, 5, 0) * Time.deltaTime);
            music.volume -= 0.4f * Time.deltaTime;
        }
        // counter is reset, so LoadNext starts once.
        if (counter > counterMax) {
            boolLoadNext = false;
            counter = 0f;
            StartCoroutine(LoadNext());
        }
    }

    IEnumerator LoadNext() {
        // Persistant is loaded first and waited for, so it exists before the menu is torn down.
        AsyncOperation loadOp = SceneManager.LoadSceneAsync("Persistant", LoadSceneMode.Additive);
        yield return loadOp;


        GameObject[] rootObjects = gameObject.scene.GetRootGameObjects();
        foreach (GameObject go in rootObjects) {
            // Deactivates every menu root, this button included, before unloading the menu scene.
            go.SetActive(false);
        }
        SceneManager.UnloadSceneAsync(gameObject.scene);

        AsyncOperation tutorialLoadOp = SceneManager.LoadSceneAsync("Tutorial", LoadSceneMode.Additive);
        yield return tutorialLoadOp;
    }

    /// <summary>
    /// These empty overrides keep the button still and undying.
    /// </summary>
    public override void DoMovement() { }

    public override void Die() { }

    public override void FixedUpdate() { }

    public override bool TestInvuln(Transform dealer) {
        // Never invulnerable, so every circle hit counts.
        return false;
    }
}

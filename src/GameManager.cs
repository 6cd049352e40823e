/*
 * Runs one full reset as a coroutine on the singleton. It fades in a black overlay and a loading
 * icon and unloads every scene but its own. It then spins the icon, reloads the listed scenes,
 * broadcasts ResetFromCycle and fades back out. lockResetting blocks a second reset until the last
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    public static GameManager main;
    public bool lockResetting;

    [Header("UI Control")]

    public Image fadeOut;
    public Image loadingIcon;

    public bool bossDoorOpened;

    public List<string> loadScenesOnReset = new List<string>();

    public void Awake() {
        main = this;
    }

    public static void ResetCycle() {
        // Keeps overlapping resets from starting more coroutines.
        if (main.lockResetting) return;
        main.lockResetting = true;
        main.StartCoroutine(main.ResetCycleCoR());
    }

    public IEnumerator ResetCycleCoR() {
        // Also set here, so starting the coroutine directly still locks.
        lockResetting = true;
        loadingIcon.gameObject.SetActive(true);
        fadeOut.gameObject.SetActive(true);
        float fadeTime = 0.5f;
        Color col = fadeOut.color;
        while (fadeTime >= 0) {
            fadeTime -= Time.deltaTime;
            // Alpha rises from 0 to 1 over 0.5 s, e.g. 0.5 after 0.25 s; Min holds it at 1 once
            // fadeTime goes negative.
            col.a = Mathf.Min(1 - fadeTime / 0.5f, 1);
            fadeOut.color = col;
            yield return null;
        }
        fadeTime = 0.5f;
        col = loadingIcon.color;
        loadingIcon.rectTransform.rotation = Quaternion.identity;
        while (fadeTime >= 0) {
            fadeTime -= Time.deltaTime;
            col.a = Mathf.Min(1 - fadeTime / 0.5f, 1);
            loadingIcon.color = col;
            yield return null;
        }


        int sceneCount = SceneManager.sceneCount;
        AsyncOperation[] unloadOps = new AsyncOperation[sceneCount];
        for (int i = sceneCount - 1; i >= 0; i--) {
            Scene cscene = SceneManager.GetSceneAt(i);
            // The manager's own scene stays loaded, and its slot stays null.
            if (cscene != gameObject.scene) {
                unloadOps[i] = SceneManager.UnloadSceneAsync(cscene);
            }
        }
        // Waits for each unload in turn before continuing.
        for (int i = 0; i < sceneCount; i++) if (unloadOps[i] != null) yield return unloadOps[i];


        fadeTime = 1f;
        while (fadeTime >= 0) {
            fadeTime -= Time.deltaTime;
            // Eases the icon from 0 to 180 degrees over one second.
            loadingIcon.rectTransform.eulerAngles = Vector3.forward * Mathf.SmoothStep(0, 180, Mathf.Min(1 - fadeTime / 1f, 1));
            yield return null;
        }

        // Additive loads finish on a later frame, so the broadcast below reaches only the
        // manager's own scene.
        foreach (string str in loadScenesOnReset) SceneManager.LoadScene(str, LoadSceneMode.Additive);

        GameObject[] rootObjects = gameObject.scene.GetRootGameObjects();
        foreach (GameObject go in rootObjects) {
            go.BroadcastMessage("ResetFromCycle", SendMessageOptions.DontRequireReceiver);
        }

        fadeTime = 0.5f;
        col = loadingIcon.color;
        while (fadeTime >= 0) {
            fadeTime -= Time.deltaTime;
            // Alpha falls from 1 to 0 over 0.5 s.
            col.a = Mathf.Max(fadeTime / 0.5f, 0);
            loadingIcon.color = col;
            yield return null;
        }

        fadeTime = 0.5f;
        col = fadeOut.color;
        while (fadeTime >= 0) {
            fadeTime -= Time.deltaTime;
            col.a = Mathf.Max(fadeTime / 0.5f, 0);
            fadeOut.color = col;
            yield return null;
        }

        // The overlays are hidden a frame later, then the lock is cleared.
        yield return null;
        loadingIcon.gameObject.SetActive(false);
        fadeOut.gameObject.SetActive(false);
        lockResetting = false;
    }
}

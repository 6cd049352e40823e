/*
 * Chooses background music by scene and by boss state. Start runs OnSceneLoaded for every scene
 * already loaded, and while enabled it runs on each later load: Tutorial keeps only m1 playing,
 * Main only m2. Once BossHead.main exists and has a target, it switches to m3 and plays the
 * enterBoss sting a single time per cycle. When the boss's health drops below 1, it stops all
 * three tracks and plays bossDead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicHandler : MonoBehaviour
{
    public AudioSource m1;
    public AudioSource m2;
    public AudioSource m3;
    public AudioSource enterBoss;
    public AudioSource bossDead;

    public bool allowDead = true;
    
    public Scene currentScene;

    public bool hasPlayedBossSting = false;

    public static MusicHandler main;

    void Start()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            // The first loaded scene is passed as Single and the rest as Additive, though
            // OnSceneLoaded does not read the mode.
            OnSceneLoaded(SceneManager.GetSceneAt(i), i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive);
        }
        main = this;
    }

    void OnEnable()
    {
        //Start listening for scene changes as soon as this script is enabled.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        //Stop listening for scene changes as soon as this script is disabled.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    { 
        switch (scene.name)
        {
            case "Tutorial":
                if (!m1.isPlaying)
                {
                    m1.Play();
                }
                if (m2.isPlaying)
                {
                    m2.Stop();
                }
                if (m3.isPlaying)
                {
                    m3.Stop();
                }
                break;
            case "Main":
                if (!m2.isPlaying)
                {
                    m2.Play();
                }
                if (m1.isPlaying)
                {
                    m1.Stop();
                }
                if (m3.isPlaying)
                {
                    m3.Stop();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the sting flag so a later boss target switches the music again, and stops a sting
    /// that is still playing.
    /// </summary>
    void ResetFromCycle()
    {
        hasPlayedBossSting = false;
        if (enterBoss.isPlaying)
        {
            enterBoss.Stop();
        }
    }

    void Update()
    {
        if (!hasPlayedBossSting && BossHead.main)
        {
            if (BossHead.main.hasTarget)
            {
                hasPlayedBossSting = true;
                if (!m3.isPlaying)
                {
                    m3.Play();
                }
                if (m1.isPlaying)
                {
                    m1.Stop();
                }
                if (m2.isPlaying)
                {
                    m2.Stop();
                }
                if (!enterBoss.isPlaying)
                {
                    enterBoss.Play();
                }
            }
        }

        // Clearing allowDead makes this run on one frame only, instead of restarting bossDead
        // every frame.
        if (BossHead.main && BossHead.main.health < 1 && allowDead)
        {
            m1.Stop();
            m2.Stop();
            m3.Stop();
            bossDead.Play();

            allowDead = false;
        }
    }
}

/*
 * Each frame the attached audio is at full volume only while GameManager.main.lockResetting is
 * set, and muted otherwise.
 */
using UnityEngine;

public class ResetCycle : MonoBehaviour
{
	AudioSource audioData;
    void Start()
    {
        audioData = GetComponent<AudioSource> ();
    }
    void Update()
    {
        if (GameManager.main.lockResetting)
        {
            audioData.volume = 1;
        }
        else
        {
            audioData.volume = 0;
        }
    }
}

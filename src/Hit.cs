/*
 * PlaySound looks up the attached AudioSource on each call and plays it at a random pitch from 0.8
 * to 1.2.
 */
using UnityEngine;

public class Hit : MonoBehaviour
{
    AudioSource audioData;
    // Touched. Play the sound.
    public void PlaySound()
    {
        audioData = GetComponent<AudioSource>();
        audioData.pitch = Random.Range(0.8f, 1.2f);
        audioData.Play(0);
    }
}

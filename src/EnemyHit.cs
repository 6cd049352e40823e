/*
 * PlaySound plays the attached sound at a random pitch between 0.8 and 1.2. The last instance to
 * wake becomes the static main.
 */
using UnityEngine;

public class EnemyHit : MonoBehaviour
{
    AudioSource audioData;
    public static EnemyHit main;
    void Awake()
    {
        main = this;
    }
    // Touched. Play the sound.
    public void PlaySound()
    {
        audioData = GetComponent<AudioSource>();
        audioData.pitch = Random.Range(0.8f, 1.2f);
        audioData.Play(0);
    }
}

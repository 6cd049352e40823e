/*
 * PlaySound plays the attached sound. Each frame the sound is muted while
 * GameManager.main.lockResetting is set and at full volume otherwise. Awake makes the latest
 * instance main.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
	AudioSource audioData ;
    public static PowerUp main;
    void Awake()
    {
        main = this;
        audioData = GetComponent<AudioSource> ();
    }
    // Touched. Play the sound.
    public void PlaySound()
    {
        audioData.Play(0);
    }

    private void Update()
    {
        if (GameManager.main.lockResetting){
            audioData.volume = 0;
        }
        else{
            audioData.volume = 1;
        }
    }
}

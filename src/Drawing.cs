/*
 * Plays the attached audio at half volume while the left mouse button is held, and mutes it
 * otherwise.
 */
using UnityEngine;

public class Drawing : MonoBehaviour
{
	AudioSource audioData ;
    void Start()
    {
        audioData = GetComponent<AudioSource> ();
    }
	void Update () 
	{

	if (Input.GetMouseButton(0)) 
		{
		audioData.volume = 0.5f;
		}
		else
		{
		audioData.volume = 0;
		}
	}

}

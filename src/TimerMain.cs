/*
 * Counts down from timeBeforeReset. When the count falls below zero it resets the cycle and starts
 * again from the current limit, and pause stops the count. Awake saves the starting limit so
 * ResetFromCycle can undo changes to it.
 */
using UnityEngine;

public class TimerMain : MonoBehaviour
{	
	public float timeBeforeReset = 30;
    private float startTBR;

	public float counter;
    public bool pause;
    public static TimerMain main;

	void Awake ()
	{
        startTBR = timeBeforeReset;
        main = this;
	}
	void Start ()
	{
		counter = timeBeforeReset;
	}

    public void ResetFromCycle()
    {
        timeBeforeReset = startTBR;
        counter = timeBeforeReset;
    }

	void Update ()
	{
        if (!pause)
        {
            counter -= 1 * Time.deltaTime;
        }
		
		if(counter < 0)
		{
            GameManager.ResetCycle();
			counter = timeBeforeReset;
		}
	}
}

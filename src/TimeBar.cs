/*
 * Sets the bar's x scale to the share of time left before the reset, so counter 15 of 30 gives
 * 0.5. An infinite limit shows a full bar.
 */
using UnityEngine;

public class TimeBar : MonoBehaviour
{
	RectTransform barRect ;

	void Start ()
	{
		barRect = GetComponent<RectTransform> ();
	}
	
	void LateUpdate ()
	{
		Vector3 scl = barRect.localScale;
        if(TimerMain.main.timeBeforeReset < Mathf.Infinity)
        {
            scl.x = TimerMain.main.counter / TimerMain.main.timeBeforeReset;
        }
        else
        {
            scl.x = 1;
        }
		barRect.localScale = scl;
	}
	
}

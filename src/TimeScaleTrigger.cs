/*
 * On first contact with the player, scales the time limit and the remaining time by scale and then
 * destroys itself. If refillTime is set, the remaining time becomes the new limit. Example: scale
 * 2 on a limit of 30 with 10 left gives 60 and 20, or 60 and 60 with refill.
 */
using UnityEngine;

public class TimeScaleTrigger : MonoBehaviour {

    public float scale;
    public bool refillTime;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject == PlayerController.main.gameObject)
        {
            TimerMain.main.counter *= scale;
            TimerMain.main.timeBeforeReset *= scale;

            if (refillTime)
            {
                TimerMain.main.counter = TimerMain.main.timeBeforeReset;
            }
            Destroy(gameObject);
        }
    }
}

/*
 * OpenChest stretches both the time limit and the remaining time by 40%, so 30 and 12 become 42
 * and 16.8.
 */
using UnityEngine;

public class TimePowerup : MonoBehaviour {

    public void OpenChest()
    {
        TimerMain.main.timeBeforeReset *= 1.4f;
        TimerMain.main.counter *= 1.4f;
    }
}

/*
 * OpenChest lets the player dash, and PlayerController's ResetFromCycle turns this off again.
 */
using UnityEngine;

public class DashPowerup : MonoBehaviour
{
    public void OpenChest()
    {
        PlayerController.main.allowDashing = true;
    }
}

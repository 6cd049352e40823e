/*
 * OpenChest gives the player permission to enter doors. A Door with deleteKey spends it, and
 * ResetFromCycle clears it.
 */
using UnityEngine;

public class KeyPowerup : MonoBehaviour
{

    private void OpenChest()
    {
        PlayerController.main.allowEnteringDoors = true;
    }
}

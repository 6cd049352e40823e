/*
 * Locks the player's weapon once, through a zero-delay Invoke that runs after this Start.
 * OpenChest unlocks it again.
 */
using UnityEngine;

public class WeaponPowerup : MonoBehaviour
{

    private void Start()
    {
        Invoke("LockWeapon", 0f);
    }

    void LockWeapon()
    {
        PlayerController.main.lockWeapon = true;
    }

    private void OpenChest()
    {
        PlayerController.main.lockWeapon = false;
    }
}

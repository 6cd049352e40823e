/*
 * Each OpenChest call multiplies the player's damage by dmgMultiplier, so repeated calls compound.
 */
using UnityEngine;

public class DamagePowerup : MonoBehaviour {

	public float dmgMultiplier;

    public void OpenChest()
    {
        PlayerController.main.damage *= dmgMultiplier;
    }
}

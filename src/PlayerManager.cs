/*
 * Holds a player object reference, reached through the static instance set in Awake.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;
    public GameObject player;
    void Awake()
    {
        instance = this;
    }
}

/*
 * Acts as a health pickup. When the Player-tagged object is closer than maxRange but farther than
 * minRange, the heart deactivates itself. It then heals the assigned player by 5, up to maxHealth.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
    public GameObject target;
    public float maxRange ;
    public float minRange ;
    public PlayerController player;
    Vector3 targetPos;

    /// <summary>
    /// targetPos is stored but never read.
    /// </summary>
    void Start()
    {
        target = GameObject.FindWithTag("Player");
        targetPos = target.transform.position;
    }

    void Update()
    {
        if (Vector3.Distance(transform.position, target.transform.position) < maxRange && Vector3.Distance(transform.position, target.transform.position) > minRange)
        {
            // This Update still runs to its end, but a deactivated object gets no further Updates,
            // so the heal happens once.
            gameObject.SetActive(false);
            // Plus 5, capped at maxHealth, so 98 becomes 100.
            if (player.health < player.maxHealth)
            {
                player.health = Mathf.Min(player.health + 5, player.maxHealth);
            }
        }
    }
}

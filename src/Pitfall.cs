/*
 * Drops things into a pit. Whatever stays in the trigger falls: the player if alive and not
 * dashing, or any other IDamagable. A falling object shrinks to nothing and spins twice over two
 * seconds, held at its position. The player's fall then resets the cycle, and other objects are
 * killed with the pit as killer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Pitfall : MonoBehaviour
{
    private List<Transform> falling = new List<Transform>();

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamagable cDamagable = collision.GetComponent<IDamagable>();
        PlayerController ply = collision.GetComponent<PlayerController>();
        if (ply)
        {
            if (!ply.isDashing && !ply.isDead)
            {
                // Marking the player dead at once stops its movement and keeps later trigger
                // frames from starting a second fall.
                ply.isDead = true;
                ply.health = 0;
                StartCoroutine(ObjectFall(ply.transform, true));
            }
        }else if(cDamagable != null)
        {
            // The falling list keeps one object from starting more than one fall across later
            // trigger frames.
            if (!falling.Contains(collision.transform))
            {
                falling.Add(collision.transform);
                StartCoroutine(ObjectFall(collision.transform, false));
            }
        }
    }

    IEnumerator ObjectFall(Transform obj, bool isPlayer)
    {
        Vector3 startScl = obj.localScale;
        Vector3 startPos = obj.position;

        for (float i = 0; i < 1; i += (Time.deltaTime / 2))
        {
            obj.localScale = startScl * (1-i);
            obj.localEulerAngles = Vector3.forward * i * 360 * 2;
            obj.position = startPos;
            yield return null;
        }

        if (isPlayer)
        {
            GameManager.ResetCycle();
        }
        else
        {
            obj.GetComponent<IDamagable>().Kill(transform);
        }
    }
}

/*
 * Moves the player through a door. When the player is in the trigger, holds door-entry permission
 * and presses Interact while not dashing or input-locked, Update starts MovePlayer. MovePlayer
 * locks input and walks the sprite to the near side. It then shows the open-door sprite, fades the
 * player out, moves it to the far side, fades it back in and unlocks. movingPlayer blocks a second
 * start meanwhile, and doorWasOpened stays true afterwards.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour
{
    public bool isTouchingPlayer;
    public bool movingPlayer;
    public SpriteRenderer openDoorSprite;
    public bool deleteKey;
    public bool doorWasOpened;
    private void Awake()
    {
        isTouchingPlayer = false;
    }
    void Update()
    {
        if (PlayerController.main.allowEnteringDoors && Input.GetButtonDown("Interact") && !movingPlayer && isTouchingPlayer && !PlayerController.main.lockInput && !PlayerController.main.isDashing)
        {
            // OpenDoor goes to this object and its children, and no receiver is required.
            BroadcastMessage("OpenDoor", SendMessageOptions.DontRequireReceiver);
            movingPlayer = true;
            // With deleteKey, this use spends the door-entry permission, so it must be granted
            // again before another door opens.
            if (deleteKey)
            {
                PlayerController.main.allowEnteringDoors = false;
            }
            StartCoroutine(MovePlayer());
        }
    }

    IEnumerator MovePlayer()
    {

        PlayerController.main.lockInput = true;

        SpriteRenderer plySprite = PlayerController.main.GetComponent<SpriteRenderer>();
        Vector3 startPos = plySprite.transform.position; 
        // A player below the door walks to 0.5 below it and exits 1.5 above it. Otherwise the
        // player walks to 1.5 above and exits 0.5 below.
        Vector3 thisSide = transform.position + Vector3.up * (((startPos.y - transform.position.y) < 0) ? -0.5f : 1.5f);
        Vector3 thatSide = transform.position + Vector3.up * (((startPos.y - transform.position.y) < 0) ? 1.5f : -0.5f);

        plySprite.GetComponent<Animator>().SetBool("walking", true);

        // Each phase lasts about a third of a second, as time climbs toward 1 at three times the
        // frame time.
        for (float time = 0; time < 1; time += Time.deltaTime * 3)
        {
            plySprite.transform.position = Vector3.Lerp(startPos, thisSide, Mathf.SmoothStep(0, 1, time));
            yield return null;
        }

        openDoorSprite.enabled = true;

        // The walk loop ends just short of time 1, so the exact near-side spot is set here.
        plySprite.transform.position = thisSide;
        plySprite.GetComponent<Animator>().SetBool("walking", false);

        Color col = plySprite.color;

        for (float time = 0; time < 1; time += Time.deltaTime * 3)
        {
            col.a = Mathf.Lerp(1, 0, time);
            plySprite.color = col;
            yield return null;
        }

        col.a = 0;
        plySprite.color = col;

        plySprite.transform.position = thatSide;

        for (float time = 0; time < 1; time += Time.deltaTime * 3)
        {
            col.a = Mathf.Lerp(0, 1, time);
            plySprite.color = col;
            yield return null;
        }

        // The loop stops before time reaches 1, so full alpha is set here.
        col.a = 1;
        plySprite.color = col;

        openDoorSprite.enabled = false;

        movingPlayer = false;
        PlayerController.main.lockInput = false;

        doorWasOpened = true;

        yield break;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform == PlayerController.main.transform)
        {
            isTouchingPlayer = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.transform == PlayerController.main.transform)
        {
            isTouchingPlayer = false;
        }
    }
}

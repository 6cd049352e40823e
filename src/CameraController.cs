/*
 * Makes the camera follow the player in LateUpdate, after the frame's movement. It pulls the
 * camera to within playerMaxDist of the player, then eases it toward the player with SmoothDamp.
 * Setting lockPosition skips all of this.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float playerMaxDist;
    public float timeToCenter;

    public bool lockPosition;

    [SerializeField, HideInInspector]
    Vector2 cameraVelocity;
    void Start()
    {

    }

    void LateUpdate()
    {
        if (lockPosition)
        {
            return;
        }
        GameObject ply = PlayerController.main.gameObject;

        float zIg = transform.position.z;

        if (Vector2.Distance(transform.position, ply.transform.position) > playerMaxDist)
        {
            // Example: with playerMaxDist 3 and the player at the origin, a camera at (6,0) is
            // first moved to (3,0).
            transform.position = ((Vector2)transform.position - (Vector2)ply.transform.position).normalized * playerMaxDist + (Vector2)ply.transform.position;
        }

        transform.position = Vector2.SmoothDamp(transform.position, ply.transform.position, ref cameraVelocity, timeToCenter);

        // Assigning a Vector2 to the position zeroes z, so the saved depth is added back here.
        transform.position += (Vector3.forward * zIg);
    }
}

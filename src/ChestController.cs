/*
 * Opens a chest when Interact is pressed within maxRange of the player. It saves the opened state
 * under the object's name and restores it on Start. Damage, Dash, Key and TimeUp poll opened.
 */
using UnityEngine;

public class ChestController : MonoBehaviour {
    public float maxRange = 2f;

    public bool opened = false;
    public Sprite openChest;
    public GameObject itemDesc;
    public SpriteRenderer chestRenderer;

    private void Start() {
        // A missing key leaves pickupVal at 0; chests with the same name share one saved state.
        SaveController.ints.TryGetValue("Pickup: " + gameObject.name, out var pickupVal);
        opened = opened || pickupVal > 0;
        if (opened) {
            Open();
        }
    }

    private void Update() {
        if (opened) return;
        if (Input.GetButtonDown("Interact")) {
            if (Vector3.Distance(transform.position, PlayerController.main.transform.position) < maxRange) {
                // The save entry is written before Open, so the chest restores as opened on later
                // loads.
                SaveController.ints["Pickup: " + gameObject.name] = 1;
                Open();
            }
        }
    }

    void Open() {
        PowerUp.main.PlaySound();
        chestRenderer.sprite = openChest;
        itemDesc.SetActive(true);
        opened = true;
        // Lets child components react to the opening; no receiver is required.
        gameObject.BroadcastMessage("OpenChest", SendMessageOptions.DontRequireReceiver);
    }
}

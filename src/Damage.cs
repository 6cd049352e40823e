using UnityEngine;

/// <summary>
/// The Damage power-up is marked as got once its chest is opened.
/// </summary>
public class Damage : MonoBehaviour {
    public static Damage main;

    public bool got;

    public ChestController chest;

    // Start is called before the first frame update
    void Start() {
        main = this;
    }

    // Update is called once per frame
    void Update() {
        if (chest.opened) {
            got = true;
        }
    }
}

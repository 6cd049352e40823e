/*
 * Switches the font's texture to point filtering, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelateFont : MonoBehaviour {
    public Font font;
    void Start() {
        font.material.mainTexture.filterMode = FilterMode.Point;
    }
}

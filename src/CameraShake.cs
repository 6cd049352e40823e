/*
 * Jitters the transform by a random offset every physics step while enabled; CustomCursor turns it
 * on and off around circle hits.
 */
using UnityEngine;


public class CameraShake : MonoBehaviour {

    public float RandX;
    public float RandY;
    public float divider;
    private Vector3 startPos;

    void Start () {
        
    }

    // Update is called once per frame
    void Update () {

        // The integer Range excludes 21, so values run from 0 to 20 and each offset spans
        // ±10/divider, e.g. ±0.1 with divider 100.
        RandX = UnityEngine.Random.Range(0, 21);
        RandY = UnityEngine.Random.Range(0, 21);
    }

    void FixedUpdate()
    {
        startPos = transform.position;

        transform.position += new Vector3((RandX - 10) / divider, (RandY - 10) / divider, 0);
    }
}

/*
 * Once MusicHandler.main.allowDead turns false, it lowers wall at 5 units per second and hides the
 * cursor brush. After counterMax seconds it switches to the Credits scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditSwitcher : MonoBehaviour
{
    public float counter = 0;
    public float counterMax = 3;
    public bool startCounter = false;
    public GameObject wall;
    public GameObject cursorBrush;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!MusicHandler.main.allowDead)
        {
            // startCounter is never cleared here before the scene loads, so the sequence continues
            // even if allowDead changes back.
            startCounter = true;
        }

        if (startCounter)
        {
            counter += 1f * Time.deltaTime;
            cursorBrush.SetActive(false);
            wall.transform.position = wall.transform.position - (new Vector3(0,5,0) * Time.deltaTime);
        }

        if (counter > counterMax)
        {
            startCounter = false;
            counter = 0;
            SceneManager.LoadScene("Credits");
        } 
    }
}

/*
 * Scrolls the credits up at speed units per second and hides the system cursor. It loads Menu
 * after counterMax seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditText : MonoBehaviour
{
    public float counter;
    public float counterMax = 30;
    public bool startCounter = true;
    public bool moveWall = true;
    public bool musicGetLow = false;
    public float speed;
    public AudioSource music;

    // Update is called once per frame
    void Update()
    {
        Cursor.visible = false;
        
        if (startCounter)
        {
            counter += 1f * Time.deltaTime;

            if (moveWall)
            {
                transform.position += new Vector3(0, speed, 0) * Time.deltaTime;
            }
          

        }
        if (musicGetLow)
        {
            music.volume -= 0.3f * Time.deltaTime;
        }
        // After 47 s, scrolling stops and the music fades by 0.3 per second. This happens only
        // when counterMax is set above 47.
        if (counter > 47)
        {
            moveWall = false;
            musicGetLow = true;
        }
        
        if (counter > counterMax)
        {
            startCounter = false;
            counter = 0;
            SceneManager.LoadScene("Menu");
        }
    }
}

/*
 * Copies the linked door's opened flag into GameManager every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BoosDoor : MonoBehaviour
{
    public Door door;

    void Update()
    {
        GameManager.main.bossDoorOpened = door.doorWasOpened;
    }
}

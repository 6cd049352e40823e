/*
 * Registers itself as the static main in Start, so main is not set by this instance before Start
 * runs.
 */
using UnityEngine;

public class StartPos : MonoBehaviour
{

    public static StartPos main;
	void Start ()
	{
        main = this;
	}
}

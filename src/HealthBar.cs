/*
 * Sets the bar's x scale to the player's health fraction each frame, so 50 of 100 health gives
 * 0.5.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	RectTransform barRect ;

	void Start ()
	{
		barRect = GetComponent<RectTransform> ();
	}
	
	void LateUpdate ()
	{
		Vector3 scl = barRect.localScale;
		scl.x = PlayerController.main.health/PlayerController.main.maxHealth;
		barRect.localScale = scl;
	}
}

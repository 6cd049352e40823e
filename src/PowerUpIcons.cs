using UnityEngine;

/// <summary>
/// Shows the icon of each granted power-up and leaves it on.
/// </summary>
public class PowerUpIcons : MonoBehaviour
{

	public GameObject timeIcon;
	public GameObject dashIcon;
	public GameObject damageIcon;
	public GameObject keyIcon;
	
	void Start ()
	{
		timeIcon.SetActive(false);
		keyIcon.SetActive(false);
		dashIcon.SetActive(false);
		damageIcon.SetActive(false);
	}
	
	void Update ()
	{
		if(TimeUp.main.got)
		{
			timeIcon.SetActive(true);
		}
		if(Dash.main.got)
		{
			dashIcon.SetActive(true);
		}
		if(Damage.main.got)
		{
			damageIcon.SetActive(true);
		}
		if(Key.main.got)
		{
			keyIcon.SetActive(true);
		}
	}
}

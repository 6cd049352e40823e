using UnityEngine;

/// <summary>
/// Shows one power-up icon a frame and leaves it on; the first granted item in this order wins that
/// frame.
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
		}else if(Dash.main.got)
		{
			dashIcon.SetActive(true);
		}else if(Damage.main.got)
		{
			damageIcon.SetActive(true);
		}else if(Key.main.got)
		{
			keyIcon.SetActive(true);
		}
	}
}

using System;

[System.Serializable]
public class TutorialStart : UnityEngine.MonoBehaviour
{
	public TutorialScript tutorial;

	public TutorialStart()
	{
	}

	public virtual void OnTriggerEnter(UnityEngine.Collider col)
	{
		// Only a layer 8 collider starts the slide, turns off this trigger and sets its health to 90.
		if (col.gameObject.layer == 8)
		{
			tutorial.StartFirstSlide();
			gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
			col.gameObject.GetComponent<PlayerDamageReciever>().health = 90;
		}
	}

	public virtual void Main()
	{
	}
}

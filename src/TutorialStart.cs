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
		bool flag = ((UnityEngine.Component)col).gameObject.layer == 8;
		if (flag)
		{
			tutorial.StartFirstSlide();
			UnityEngine.GameObject gameObject = ((UnityEngine.Component)this).gameObject;
			UnityEngine.Collider component = gameObject.GetComponent<UnityEngine.Collider>();
			component.enabled = false;
			gameObject = ((UnityEngine.Component)col).gameObject;
			PlayerDamageReciever component2 = gameObject.GetComponent<PlayerDamageReciever>();
			component2.health = 90;
		}
	}

	public virtual void Main()
	{
	}
}

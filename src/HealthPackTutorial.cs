/*
 * When a layer 8 collider enters, this starts the tutorial's health slide and deactivates its own
 * object so it triggers only once.
 */
using System;

[System.Serializable]
public class HealthPackTutorial : UnityEngine.MonoBehaviour
{
	public TutorialScript tutorial;

	public HealthPackTutorial()
	{
	}

	public virtual void OnTriggerEnter(UnityEngine.Collider col)
	{
		if (col.gameObject.layer == 8)
		{
			tutorial.StartHealthSlide();
			gameObject.SetActive(false);
		}
	}

	public virtual void Main()
	{
	}
}

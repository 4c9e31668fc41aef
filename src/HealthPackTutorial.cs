using System;

[System.Serializable]
public class HealthPackTutorial : UnityEngine.MonoBehaviour
{
	public TutorialScript tutorial;

	public HealthPackTutorial()
	{
	}

	/// <summary>
	/// Only layer 8 starts the health slide; the pickup then turns itself off, so it fires once.
	/// </summary>
	public virtual void OnTriggerEnter(UnityEngine.Collider col)
	{
		bool a = ((UnityEngine.Component)col).gameObject.layer == 8;
		if (a)
		{
			tutorial.StartHealthSlide();
			((UnityEngine.Component)this).gameObject.SetActive(false);
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Any collider entering this trigger deactivates it and starts the tutorial's pistol slide, so the
 * slide starts once.
 */
using System;

[System.Serializable]
public class PistolTutorial : UnityEngine.MonoBehaviour
{
	public TutorialScript tutorial;

	public PistolTutorial()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnTriggerEnter(UnityEngine.Collider col)
	{
		gameObject.SetActive(false);
		tutorial.StartPistolSlide();
	}

	public virtual void Main()
	{
	}
}

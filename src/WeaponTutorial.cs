/*
 * Any collider entering this trigger deactivates it and starts the tutorial's weapon-change slide.
 */
using System;

[System.Serializable]
public class WeaponTutorial : UnityEngine.MonoBehaviour
{
	public TutorialScript tutorial;

	public WeaponTutorial()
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
		tutorial.StartChangeWeaponSlide();
	}

	public virtual void Main()
	{
	}
}

/*
 * Drives timed tutorial slides as a small state machine. Update calls the currentAction delegate
 * every frame once updateSlide is set, and each Start method resets the timer and sets an Await
 * step. After more than a second, that step reveals its slide with translated labels, and a
 * matching Update step hides the slide after four or six seconds, re-allows pausing and returns to
 * the empty Wait. Start must run before any Start method, since it creates the timer.
 */
using System;

[System.Serializable]
public class TutorialScript : UnityEngine.MonoBehaviour
{
	public bool updateSlide;

	public Timer updateTimer;

	[NonSerialized]
	public Action currentAction;

	public UnityEngine.GUITexture blackScreen;

	public UnityEngine.Transform aimwalkSlide;

	public UnityEngine.Transform pistolSlide;

	public UnityEngine.Transform weaponSelectSlide;

	public UnityEngine.Transform healthSlide;

	public TutorialScript()
	{
		// Wait is the idle state. Setting it here means currentAction is never null when Update
		// first calls it.
		currentAction = Wait;
	}

	public virtual void Wait()
	{
	}

	public virtual void Start()
	{
		updateTimer = new Timer();
		UnityEngine.GameObject globalObject = UnityEngine.GameObject.Find("_global");
		blackScreen = globalObject.transform.Find("BlackScreen").GetComponent<UnityEngine.GUITexture>();
	}

	public virtual void Update()
	{
		if (updateSlide)
		{
			// updateSlide is never cleared, so after the first slide Wait keeps being called every
			// frame between slides.
			currentAction();
		}
	}

	public virtual void StartFirstSlide()
	{
		LevelControl.allowPause = false;
		updateSlide = true;
		updateTimer.Reset();
		currentAction = AwaitFirstSlide;
		// Only the first slide also plays a full-screen cutscene. The one-second wait is timed
		// from this call.
		UnityEngine.Handheld.PlayFullScreenMovie("StartCutscene.mp4", UnityEngine.Color.black, UnityEngine.FullScreenMovieControlMode.Hidden, UnityEngine.FullScreenMovieScalingMode.AspectFit);
	}

	public virtual void AwaitFirstSlide()
	{
		if (updateTimer.Seconds() > 1)
		{
			RevealAimTutorial();
		}
	}

	public virtual void RevealAimTutorial()
	{
		// Only the aim slide hides the game GUI. WalkSlideUpdate and PistolSlideUpdate turn it
		// back on, while the health and weapon slides leave it unchanged.
		LevelControl.guiHolder.gameObject.SetActive(false);
		UnityEngine.UI.Text[] labels = aimwalkSlide.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>(true);
		foreach (UnityEngine.UI.Text label in labels)
		{
			// Each label's current text serves as the translation key. Inactive labels are
			// included, and a null result keeps the original text.
			string translated = LevelControl.gameGui.GetMenuTranslatedString(label.text);
			if (translated != null)
			{
				label.text = translated;
			}
		}
		aimwalkSlide.gameObject.SetActive(true);
		updateTimer.Reset();
		currentAction = WalkSlideUpdate;
	}

	public virtual void WalkSlideUpdate()
	{
		// Timer readings above 4 s end the slide, so a reading of exactly 4 s still keeps it
		// shown.
		if (!(updateTimer.Seconds() <= 4))
		{
			LevelControl.allowPause = true;
			LevelControl.guiHolder.gameObject.SetActive(true);
			aimwalkSlide.gameObject.SetActive(false);
			currentAction = Wait;
		}
	}

	public virtual void StartPistolSlide()
	{
		LevelControl.allowPause = false;
		updateSlide = true;
		updateTimer.Reset();
		currentAction = AwaitSecondSlide;
	}

	public virtual void AwaitSecondSlide()
	{
		if (!(updateTimer.Seconds() <= 1))
		{
			RevealPistolTutorial();
		}
	}

	public virtual void RevealPistolTutorial()
	{
		UnityEngine.UI.Text[] labels = pistolSlide.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>(true);
		foreach (UnityEngine.UI.Text label in labels)
		{
			string translated = LevelControl.gameGui.GetMenuTranslatedString(label.text);
			if (translated != null)
			{
				label.text = translated;
			}
		}
		pistolSlide.gameObject.SetActive(true);
		updateTimer.Reset();
		currentAction = PistolSlideUpdate;
	}

	public virtual void PistolSlideUpdate()
	{
		// The pistol slide stays up longer than the others, ending after 6 s.
		if (!(updateTimer.Seconds() <= 6))
		{
			LevelControl.allowPause = true;
			LevelControl.guiHolder.gameObject.SetActive(true);
			pistolSlide.gameObject.SetActive(false);
			currentAction = Wait;
		}
	}

	public virtual void StartHealthSlide()
	{
		LevelControl.allowPause = false;
		updateSlide = true;
		updateTimer.Reset();
		currentAction = AwaitThirdSlide;
	}

	public virtual void AwaitThirdSlide()
	{
		if (!(updateTimer.Seconds() <= 1))
		{
			RevealHealthTutorial();
		}
	}

	public virtual void RevealHealthTutorial()
	{
		UnityEngine.UI.Text[] labels = healthSlide.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>(true);
		foreach (UnityEngine.UI.Text label in labels)
		{
			string translated = LevelControl.gameGui.GetMenuTranslatedString(label.text);
			if (translated != null)
			{
				label.text = translated;
			}
		}
		healthSlide.gameObject.SetActive(true);
		updateTimer.Reset();
		currentAction = HealthSlideUpdate;
	}

	public virtual void HealthSlideUpdate()
	{
		if (!(updateTimer.Seconds() <= 4))
		{
			LevelControl.allowPause = true;
			healthSlide.gameObject.SetActive(false);
			currentAction = Wait;
		}
	}

	public virtual void StartChangeWeaponSlide()
	{
		LevelControl.allowPause = false;
		updateSlide = true;
		updateTimer.Reset();
		currentAction = AwaitFourthSlide;
	}

	public virtual void AwaitFourthSlide()
	{
		if (!(updateTimer.Seconds() <= 1))
		{
			RevealWeaponTutorial();
		}
	}

	public virtual void RevealWeaponTutorial()
	{
		UnityEngine.UI.Text[] labels = weaponSelectSlide.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>(true);
		foreach (UnityEngine.UI.Text label in labels)
		{
			string translated = LevelControl.gameGui.GetMenuTranslatedString(label.text);
			if (translated != null)
			{
				label.text = translated;
			}
		}
		weaponSelectSlide.gameObject.SetActive(true);
		updateTimer.Reset();
		currentAction = WeaponSlideUpdate;
	}

	public virtual void WeaponSlideUpdate()
	{
		if (!(updateTimer.Seconds() <= 4))
		{
			LevelControl.allowPause = true;
			weaponSelectSlide.gameObject.SetActive(false);
			currentAction = Wait;
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Shows a full-screen splash image and fades it between opaque and transparent, blocking pause
 * while it fades. Update runs the current delegate. TurnSplashOn starts a 2 s fade out at scene
 * start, while ShowRestartSplash or ShowNextLevelSplash start a 1 s fade in that leaves the splash
 * showing. The picture comes from levelSplashes by scene index unless loadSpecialScreen selects a
 * fixed entry.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SplashScreen : MonoBehaviour
{
	[System.NonSerialized]
	public  int fadeTime = 2;
	[System.NonSerialized]
	public Timer fadeTimer;
	public Transform black;
	public Image blackImg;
	public Image picture;
	public Text text;
	/// <summary>
	/// Set to Wait in the constructor; each state change swaps in the next step.
	/// </summary>
	public System.Action currentAction;
	[System.NonSerialized]
	public float currentA = 1.0f;
	public int loadSpecial = 0;
	public bool loadSpecialScreen = false;
	public Sprite[] levelSplashes;

	public SplashScreen ()
	{
		currentAction = new System.Action (Wait);
	}

	public virtual void Wait ()
	{
	}

	// Use this for initialization
	public virtual void Awake ()
	{
		black = transform.Find ("Black");
		fadeTimer = new Timer ();

		if (!loadSpecialScreen) {
			// levelSplashes needs an entry for every scene index that uses this splash.
			picture.sprite = levelSplashes [Application.loadedLevel];
		} else {
			picture.sprite = levelSplashes [loadSpecial];
		}

	}
	
	public virtual void Start ()
	{
		text.text = LevelControl.gameGui.GetMenuTranslatedString ("LOADSCREEN");
		TurnSplashOn ();
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		currentAction ();
	}

	public virtual void TurnSplashOn ()
	{
		LevelControl.allowPause = false;
		fadeTime = 2;
		black.gameObject.SetActive (true);
		fadeTimer.Reset ();
		currentAction = new System.Action (FadeOut);
		currentA = 1;
	}

	public virtual void FadeOut ()
	{
		if (fadeTimer.Seconds () < fadeTime) {
			// Alpha falls linearly and is applied to the black overlay, picture and text alike;
			// for example, 0.5 s into a 2 s fade gives 0.75.
			currentA = 1 - (fadeTimer.Seconds () / fadeTime);
			Color blackColor = blackImg.color;
			blackColor.a = currentA;
			blackImg.color = blackColor;
			Color pictureColor = picture.color;
			pictureColor.a = currentA;
			picture.color = pictureColor;
			Color textColor = text.color;
			textColor.a = currentA;
			text.color = textColor;
		} else {
			// The black overlay is hidden only once fully faded, and then pausing is allowed
			// again.
			black.gameObject.SetActive (false);
			LevelControl.allowPause = true;
			currentAction = new System.Action (Wait);
		}
	}

	public virtual void ShowRestartSplash ()
	{
		fadeTime = 1;
		LevelControl.gameGui.CloseMenu ();
		black.gameObject.SetActive (true);
		LevelControl.allowPause = false;
		fadeTimer.Reset ();
		currentAction = new System.Action (FadeIn);
		// Alpha starts at zero so the overlay fades in over the current view.
		currentA = 0;
	}

	public virtual void ShowNextLevelSplash (int next)
	{
		fadeTime = 1;
		LevelControl.allowPause = false;
		LevelControl.gameGui.CloseMenu ();
		black.gameObject.SetActive (true);
		picture.sprite = levelSplashes [next];
		fadeTimer.Reset ();
		currentAction = new System.Action (FadeIn);
		currentA = 0;
	}

	public virtual void FadeIn ()
	{
		if (fadeTimer.Seconds () < fadeTime) {
			// Alpha rises linearly, so 0.25 s into a 1 s fade gives 0.25. When the fade ends, the
			// overlay stays active and pausing is allowed again.
			currentA = fadeTimer.Seconds () / fadeTime;
			Color blackColor = blackImg.color;
			blackColor.a = currentA;
			blackImg.color = blackColor;
			Color pictureColor = picture.color;
			pictureColor.a = currentA;
			picture.color = pictureColor;
			Color textColor = text.color;
			textColor.a = currentA;
			text.color = textColor;
		} else {
			LevelControl.allowPause = true;
			currentAction = new System.Action (Wait);
		}
	}
}

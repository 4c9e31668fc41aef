/*
 * Drives a full-screen black overlay with a level picture and loading text through a state
 * delegate. Update calls currentAction every frame, and the delegate is one of Wait, FadeOut or
 * FadeIn. Start fades the overlay from opaque to clear over 2 seconds, then allows pausing again.
 * ShowRestartSplash and ShowNextLevelSplash fade it back in over 1 second and then idle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SplashScreenMenu : MonoBehaviour {
	[System.NonSerialized]
	public int fadeTime =  2 ; 
	[System.NonSerialized]
	public Timer fadeTimer ; 
	public Transform black ; 
	public  Image blackImg ; 
	public  Image picture ; 
	public  Text text ; 
	public System.Action currentAction ; 
	[System.NonSerialized]
	public float currentA =  1f; 
	public  Sprite[] levelSplashes ;

	public SplashScreenMenu ()
	{
		// Assigning Wait here gives Update a delegate to call before TurnSplashOn runs.
		currentAction =  new System.Action ( Wait);
	}

	public virtual void Wait ()
	{
	}

	public virtual void Awake ()
	{
		black = transform.Find ( "Black");
		fadeTimer =  new Timer();
		// The starting picture is indexed by the loaded scene's build index, so levelSplashes
		// needs an entry for each such index.
		picture.sprite =  levelSplashes[ Application.loadedLevel];
	}

	public virtual void Start ()
	{
		text.text =  MainMenu.GetMenuTranslatedString ( "LOADSCREEN");
		TurnSplashOn();// show
	}

	public virtual void Update ()
	{
		currentAction();
	}
	// start black screen before
	virtual public void TurnSplashOn ()
	{
		LevelControl.allowPause =  false;
		fadeTime =  2;
		black.gameObject.SetActive ( true);
		fadeTimer.Reset();
		currentAction =  new System.Action ( FadeOut);
		currentA =  1;
	}
	virtual public void FadeOut ()
	{
		if ( fadeTimer.Seconds() < fadeTime)
		{
			// Alpha falls linearly. At 0.5 s of a 2 s fade it is 1 - 0.25 = 0.75, and at 1.5 s it
			// is 0.25.
			currentA =  1 - ( fadeTimer.Seconds() / fadeTime);
			blackImg.color = new Color ( blackImg.color.r, blackImg.color.g, blackImg.color.b, currentA);
			picture.color = new Color ( picture.color.r, picture.color.g, picture.color.b, currentA);
			text.color = new Color ( text.color.r, text.color.g, text.color.b, currentA);
		}
		else
		{
			// Hiding the overlay at the end avoids leaving a near-transparent image covering the
			// scene.
			black.gameObject.SetActive ( false);
			LevelControl.allowPause =  true;
			currentAction =  new System.Action ( Wait);
		}
	}

	virtual public void ShowRestartSplash ()
	{
		fadeTime =  1;
		LevelControl.gameGui.CloseMenu();
		black.gameObject.SetActive ( true);
		LevelControl.allowPause =  false;
		fadeTimer.Reset();
		currentAction =  new System.Action ( FadeIn);
		currentA =  0;
	}
	// start black screen before loading nextlevel
	virtual public void ShowNextLevelSplash ( int next)
	{
		fadeTime =  1;
		black.gameObject.SetActive ( true);
		// The picture is swapped to the target level's splash before it fades in.
		picture.sprite =  levelSplashes[ next];
		fadeTimer.Reset();
		currentAction =  new System.Action ( FadeIn);
		currentA =  0;
	}

	virtual public void FadeIn ()
	{
		if ( fadeTimer.Seconds() < fadeTime)
		{
			// At 0.5 s of a 1 s fade, alpha is 0.5.
			currentA =  fadeTimer.Seconds() / fadeTime;
			blackImg.color = new Color ( blackImg.color.r, blackImg.color.g, blackImg.color.b, currentA);
			picture.color = new Color ( picture.color.r, picture.color.g, picture.color.b, currentA);
			text.color = new Color ( text.color.r, text.color.g, text.color.b, currentA);
		}
		else
		{
			// black stays active with its last alpha just under 1, so the screen remains covered
			// until the next scene loads.
			currentAction =  new System.Action ( Wait);
		}
	}
}

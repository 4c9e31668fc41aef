/*
 * Main menu controller. Awake picks the first panel: language selection when no language is
 * stored, otherwise the main menu, translated and at the stored screen size. The start button
 * either continues the last played level or opens difficulty selection for a new game. Chapter and
 * arena choices set levelToContinue. Each path shows the splash fade and loads the scene once it
 * ends. PlayerPrefs holds the save state: last level, difficulty, resolution scale, original
 * screen size and a DryStart flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

[System.Serializable]
public class MainMenu : MonoBehaviour {
	[System.NonSerialized]
	public  Vector2 originalScreenSize ; 
	public  Levels[] levelsInOrder ; 
	public  int levelToContinue ; 
	public  SplashScreenMenu splash ; 
	public  Transform startButton ; 
	public  Text startText ; 
	public  Transform firstLanguage ; 
	public  Transform mainPart ; 
	public  Transform diffSelect ; 
	public  Transform resourcesPanel ; 
	public  Text warningText ; 
	[System.NonSerialized]
	public static  TextAsset resFile ; 
	[System.NonSerialized]
	public static  string[] resList ; 
	public  Text chapselTest ; 
	public  Transform chapterWarning ; 
	public  bool startnewGame ; 
	[System.NonSerialized]
	public static  string chosenLanguage =  "English";
	public virtual void Awake ()
	{
		// The resources panel is visible by default. It is hidden only when the first line of the
		// RESTEST settings file reads RESTEST1, or when language selection takes over.
		resourcesPanel.gameObject.SetActive ( true);
		mainPart.gameObject.SetActive ( false);
		Time.fixedDeltaTime =  0.02f;
		Time.timeScale =  1;
		resFile =  (( Resources.Load ( "Settings/RESTEST", typeof ( TextAsset))  as  TextAsset)) ;
		resList =  resFile.text.Split ( '\n');
		// No language stored yet: show the language selection first
		if ( !PlayerPrefs.HasKey ( "Language"))
		{
			resourcesPanel.gameObject.SetActive ( false);
			print ( "lost saves");
			firstLanguage.gameObject.SetActive ( true);
			mainPart.gameObject.SetActive ( false);
		}
		else
		{
			// If this check fails, the resources panel stays shown and mainPart stays hidden,
			// although translation and resolution setup still run.
			if ( resList[0] == "RESTEST1")
			{
				resourcesPanel.gameObject.SetActive ( false);
				mainPart.gameObject.SetActive ( true);
			}
			LoadLanguage();
			TranslateAllMenus();	// Translate menus
			TranslateMainMenu();	// Translate menus
			// This must run before SetResolution so originalScreenSize is filled; otherwise the
			// resolution would be set from a zero vector.
			StoreAndLoadScreenRes();
			Screen.SetResolution (( int)(originalScreenSize.x), ( int)(originalScreenSize.y), true);
		}
	}

	public virtual void LoadLanguage ()
	{
		// chosenLanguage is always reset to English here, whatever the stored Language key holds.
		chosenLanguage =  "English";
	}

	public virtual void TranslateMainMenu ()
	{
		// A saved LastPlayedLevel means "continue". Without it, startnewGame routes StartButton to
		// difficulty selection and play starts at level 1.
		if ( PlayerPrefs.HasKey ( "LastPlayedLevel"))
		{
			levelToContinue =  PlayerPrefs.GetInt ( "LastPlayedLevel");
			startText.GetComponent<Text>().text =  GetMenuTranslatedString ( "CONTINUEGAME");
		}
		else
		{
			startText.GetComponent<Text>().text =  GetMenuTranslatedString ( "STARTNEWGAME");
			startnewGame =  true;
			levelToContinue =  1;
		}
	}

	public static  string GetMenuTranslatedString ( string code)
	{
		// A new TextManager is built on each call. Lookup falls back from the chosen language to
		// English, and then to the code itself, so missing keys show up as their IDs.
		TextManager menuText =  new TextManager ( chosenLanguage);
		string translated =  menuText.GetText ( code);
		if ( !string.IsNullOrEmpty ( translated))
			return translated;
		else	// It couldn't find the string in the selected language (because the language is in development most likely)
		{
			menuText =  new TextManager ( "English");
			translated =  menuText.GetText ( code);
			if ( !string.IsNullOrEmpty ( translated))
				return translated;
			else	// if the text does not exist, the method will just return ID for debugging purporses:
				return code;
		}
	}

	virtual public void StartButton ()
	{
		if ( !startnewGame)
			StartGame();
		else
		{
			mainPart.gameObject.SetActive ( false);
			diffSelect.gameObject.SetActive ( true);
		}
	}

	public virtual void SetDifficultyAndStart ( int diff)
	{
		PlayerPrefs.SetInt ( "Difficulty", diff);
		StartGame();
	}

	virtual public void StartGame ()
	{
		// ShowNextLevelSplash sets splash.fadeTime to 1 before the Invoke reads it. LoadLevel
		// therefore runs 1 second later, when the fade-in has finished.
		splash.ShowNextLevelSplash ( levelToContinue);
		Invoke ( "LoadLevel", splash.fadeTime);
		// StartGame clears the DryStart flag, while ProceedLoadingChapter sets it. This lets the
		// loaded level tell a chapter pick from a normal start.
		DelDryStart();
	}

	virtual public void LoadLevel ()
	{
		float resolutionScale;
		// On first run the scale is stored as 1, so the resolution is left unchanged.
		if ( !PlayerPrefs.HasKey ( "ResolutionSet"))
		{
			resolutionScale =  1;
			PlayerPrefs.SetFloat ( "ResolutionSet", 1);
		}
		else
		{
			resolutionScale =  PlayerPrefs.GetFloat ( "ResolutionSet");
		}
		// Scales of 0.9 or more keep the current resolution. For example, stored 1920x1080 with
		// scale 0.75 becomes 1440x810.
		if ( resolutionScale < 0.9f)
		{
			StoreAndLoadScreenRes();
			Screen.SetResolution (( int)(originalScreenSize.x * resolutionScale), ( int)(originalScreenSize.y * resolutionScale), true);
		}
		Application.LoadLevel ( levelToContinue);
	}

	virtual public void LoadChapter ( int chap)
	{
		// chap indexes levelsInOrder, not build scenes. The warning panel then waits for
		// ProceedLoadingChapter or CancelLoadChapter.
		levelToContinue =  levelsInOrder[chap].levelNumber;
		chapterWarning.gameObject.SetActive ( true);
	}

	public virtual void CancelLoadChapter ()
	{
		// Cancelling restores the same level TranslateMainMenu would pick.
		if ( PlayerPrefs.HasKey ( "LastPlayedLevel"))
			levelToContinue =  PlayerPrefs.GetInt ( "LastPlayedLevel");
		else
			levelToContinue =  1;
		chapterWarning.gameObject.SetActive ( false);
	}

	virtual public void ProceedLoadingChapter ()
	{
		splash.ShowNextLevelSplash ( levelToContinue);
		Invoke ( "LoadLevel", splash.fadeTime);
		DryStart();
	}

	virtual public void LoadArena ( int chap)
	{
		// 7 - arena scene in build settings.
		int next =  7;
		splash.ShowNextLevelSplash ( next);
		levelToContinue =  chap;
		Invoke ( "ActualLoadArena", splash.fadeTime);
	}

	public virtual void ActualLoadArena ()
	{
		Application.LoadLevel ( levelToContinue);
	}

	virtual public void Quit ()
	{
		Application.Quit();
	}
	// Translates everything in GameObject with a Text script
	public virtual void TranslateAllMenus ()
	{
		// Passing true includes inactive children, so hidden panels are translated too. Each
		// Text's current content is used as the lookup code.
		Text[] textFields =  this.gameObject.GetComponentsInChildren<Text>(  true);
		foreach ( Text text in textFields) {
			var stringToTranslate =  text.text;
			var translated =  GetMenuTranslatedString ( stringToTranslate); 
			if ( translated != null)
				text.text =  translated;
			else{
				print ( stringToTranslate + " not found in translation");
			}
		}
		Dropdown[] drops =  gameObject.GetComponentsInChildren<Dropdown>(  true);
		foreach ( Dropdown drop in drops) {
			string stringToTranslate =  null;
			string translated =  null;
			// Every dropdown option label is also treated as a code and replaced.
			for ( int i =  0; i < drop.options.Count; i++) {
				stringToTranslate =  drop.options[ i].text;
				translated =  GetMenuTranslatedString ( stringToTranslate);
				drop.options[ i].text =  translated;
			}
		}
	}

	public virtual void StoreAndLoadScreenRes ()
	{
		// The first call records the screen size of that moment. Later calls reuse it, so scaling
		// always starts from that size and never compounds: 0.5 gives 960x540 every time from
		// 1920x1080.
		if ( !PlayerPrefs.HasKey ( "OrigSceenWidth"))
		{
			PlayerPrefs.SetInt ( "OrigSceenWidth", Screen.width);
			PlayerPrefs.SetInt ( "OrigSceenHeight", Screen.height);
			originalScreenSize = new Vector2 ( Screen.width, Screen.height);
		}
		else
			originalScreenSize = new Vector2 ( PlayerPrefs.GetInt ( "OrigSceenWidth"), PlayerPrefs.GetInt ( "OrigSceenHeight"));
	}

	virtual public void DryStart ()
	{
		PlayerPrefs.SetInt ( "DryStart", 1);
	}

	virtual public void DelDryStart ()
	{
		PlayerPrefs.DeleteKey ( "DryStart");
	}

	public virtual void Update ()
	{
		if ( Input.GetKeyDown ( "d"))
		{
			// Wiping all PlayerPrefs makes the next Awake behave like a first run and show
			// language selection.
			PlayerPrefs.DeleteAll();
		}
	}

	virtual public void RateUs ()
	{
		Application.OpenURL ( "market://details?id=com.example.game");
	}

	virtual public void VkGroup ()
	{
		Application.OpenURL ( "https://vk.com/examplestudio");
	}

	virtual public void FbGroup ()
	{
		Application.OpenURL ( "https://www.facebook.com/groups/ExampleStudio");
	}

	virtual public void OpenResourcesFail ()
	{
		resourcesPanel.gameObject.SetActive ( true);
		mainPart.gameObject.SetActive ( false);
		// Only English and Russian set a message; any other language leaves warningText unchanged.
		if ( chosenLanguage ==  "English")
			warningText.text =  "Game resources not found.\nIt looks like you did not give permission to read the game files from your device.\nPlease go to system settings - application manager - Slaughter 2 - permission. Enable permission to read data and restart the game.";
		else if ( chosenLanguage ==  "Russian")
			warningText.text =  "Файлы игры не найдены.\nПохоже, что вы не дали разрешение на чтение файлов игры.\nПожалуйста, зайдите в настройки системы - приложения - Slaughter 2 - разрешения. Включите разрешение на чтение памяти и перезапустите игру.";
	}
}

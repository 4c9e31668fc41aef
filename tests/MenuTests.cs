using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu as the example builds it; the scenes it loads are only recorded here.
public class MenuTests : EngineTest
{
	/// <summary>
	/// One frame's length, used for every single-frame step.
	/// </summary>
	const float Step = 0.02f;

	static void StartMenu(bool languageStored = true)
	{
		Scenes.Register();
		// Every scene number from 1 up to the arena is registered by name with no content, so a
		// load only changes Application.loadedLevel.
		for (int i = 1; i <= Scenes.Arena; i++) Host.RegisterScene(i, "Level" + i, null);
		// Without a stored language the menu starts in its first-run state.
		if (languageStored) PlayerPrefs.SetString("Language", "English");
		Host.LoadScene(Scenes.Menu);
		Host.Frame(Step);
	}

	static void Click(string path)
	{
		Commands.Click(path);
		// The frame after a click lets the menu apply the panel changes the click made.
		Host.Frame(Step);
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so false means hidden or absent.
	/// </summary>
	static bool Shown(string path) { return GameObject.Find(path) != null; }

	static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	static T At<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

	/// <summary>
	/// Looked up on every use, because reloading the menu scene replaces the MainMenu object.
	/// </summary>
	static MainMenu Menu { get { return GameObject.Find("MainMenu").GetComponent<MainMenu>(); } }

	[Fact]
	public void FirstRunShowsOnlyTheLanguageChoiceWhichStoresTheLanguageAndReloads()
	{
		StartMenu(languageStored: false);
		Assert.True(Shown("MainMenu/FirstLanguage"));
		Assert.False(Shown("MainMenu/MainPart"));
		Assert.False(Shown("MainMenu/ResourcesPanel"));

		// Clicking this button leaves "English" stored, and the menu switches from the first-run
		// panel to the main part.
		Click("MainMenu/FirstLanguage/Russian");

		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Assert.True(Shown("MainMenu/MainPart"));
		Assert.False(Shown("MainMenu/FirstLanguage"));
	}

	[Fact]
	public void LaterRunsTranslateEveryLabelAndOfferANewGameOrTheLastLevel()
	{
		StartMenu();
		Assert.True(Shown("MainMenu/MainPart"));
		Assert.Equal("New game", TextAt("MainMenu/MainPart/Start/Text"));
		Assert.Equal("Arena", TextAt("MainMenu/MainPart/Arena/Text"));
		Assert.Equal("Hard", At<Dropdown>("MainMenu/MainPart/Settings/Difficulty").options[2].text);
		// With nothing stored, Continue targets level 1; once LastPlayedLevel is stored, the
		// reloaded menu relabels the button and targets that level.
		Assert.Equal(1, Menu.levelToContinue);

		PlayerPrefs.SetInt("LastPlayedLevel", 4);
		Host.LoadScene(Scenes.Menu);
		Host.Frame(Step);
		Assert.Equal("Continue", TextAt("MainMenu/MainPart/Start/Text"));
		Assert.Equal(4, Menu.levelToContinue);
	}

	[Fact]
	public void ResourcesThatFailTheCheckKeepTheMenuBehindTheWarning()
	{
		// A throwaway resources folder holds only the English language file and a one-line
		// Settings file. The menu's resource check fails on it, so it shows the warning and not
		// the main part.
		string resources = Path.Combine(Path.GetTempPath(), "res-" + System.Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(resources, "Settings"));
		Directory.CreateDirectory(Path.Combine(resources, "Languages"));
		File.Copy(Path.Combine(Host.resourcesPath, "Languages/English.txt"), Path.Combine(resources, "Languages/English.txt"));
		File.WriteAllText(Path.Combine(resources, "Settings/RESTEST.txt"), "RESTEST1\r\n");
		// The shipped path is restored and the folder deleted in finally, so later tests see the
		// real resources even when an assertion fails.
		string shipped = Host.resourcesPath;
		Host.resourcesPath = resources;
		try
		{
			StartMenu();
			Assert.True(Shown("MainMenu/ResourcesPanel"));
			Assert.False(Shown("MainMenu/MainPart"));
		}
		finally
		{
			Host.resourcesPath = shipped;
			Directory.Delete(resources, true);
		}
	}

	[Fact]
	public void NewGameAsksTheDifficultyFadesInAndLoadsTheFirstLevelAtTheStoredScale()
	{
		PlayerPrefs.SetInt("DryStart", 1);
		PlayerPrefs.SetFloat("ResolutionSet", 0.5f);
		StartMenu();
		Host.Run(2.1f);

		Click("MainMenu/MainPart/Start");
		Assert.True(Shown("MainMenu/DiffSelect"));
		Assert.False(Shown("MainMenu/MainPart"));

		Click("MainMenu/DiffSelect/Hard");
		Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
		// Choosing Hard stores difficulty 2 and deletes DryStart, so a new game never starts dry.
		Assert.False(PlayerPrefs.HasKey("DryStart"));
		Host.Run(0.5f);
		Image black = At<Image>("SplashCanvas/Black");
		// Halfway through the roughly one-second fade the black is near 0.5 alpha and the menu is
		// still loaded. Level 1 follows after it.
		Assert.InRange(black.color.a, 0.4f, 0.6f);
		Assert.Equal(0, Application.loadedLevel);

		Host.Run(0.6f);
		Assert.Equal(1, Application.loadedLevel);
		// The stored scale 0.5 halves the 1280-pixel width to 640.
		Assert.Equal(640, Screen.width);
	}

	[Fact]
	public void ContinueLoadsTheLastLevelWithoutAskingAndKeepsAScaleFromNineTenths()
	{
		PlayerPrefs.SetInt("LastPlayedLevel", 3);
		PlayerPrefs.SetFloat("ResolutionSet", 0.9f);
		StartMenu();
		Click("MainMenu/MainPart/Start");
		Assert.False(Shown("MainMenu/DiffSelect"));
		Host.Run(1.1f);
		Assert.Equal(3, Application.loadedLevel);
		// A stored scale of 0.9 keeps the full 1280 width instead of 1152.
		Assert.Equal(1280, Screen.width);
	}

	[Fact]
	public void OpenedChaptersShowAndProceedingLoadsTheChapterAsADryStart()
	{
		PlayerPrefs.SetInt("Level3IsOpened", 1);
		PlayerPrefs.SetInt("LastPlayedLevel", 2);
		StartMenu();
		// Chapter 3 shows because it is marked opened. Chapter 2 is not, so it stays hidden.
		Assert.True(Shown("MainMenu/MainPart/Chapters/Chapter1"));
		Assert.False(Shown("MainMenu/MainPart/Chapters/Chapter2"));
		Assert.True(Shown("MainMenu/MainPart/Chapters/Chapter3"));

		Click("MainMenu/MainPart/Chapters/Chapter3");
		Assert.True(Shown("MainMenu/ChapterWarning"));
		// Picking a chapter retargets Continue to it. Cancel goes back to the stored
		// LastPlayedLevel, 2.
		Assert.Equal(3, Menu.levelToContinue);
		Click("MainMenu/ChapterWarning/Cancel");
		Assert.False(Shown("MainMenu/ChapterWarning"));
		Assert.Equal(2, Menu.levelToContinue);

		Click("MainMenu/MainPart/Chapters/Chapter3");
		Click("MainMenu/ChapterWarning/Proceed");
		// Proceeding marks the start as dry, then loads the chapter after the splash fade.
		Assert.Equal(1, PlayerPrefs.GetInt("DryStart"));
		Host.Run(1.1f);
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void TheArenaButtonShowsTheArenaSplashAndLoadsTheArena()
	{
		StartMenu();
		Click("MainMenu/MainPart/Arena");
		Assert.Equal("Splash7", At<Image>("SplashCanvas/Black/Picture").sprite.name);
		Host.Run(1.1f);
		Assert.Equal(Scenes.Arena, Application.loadedLevel);
	}

	[Fact]
	public void TheSplashFadesOutOverTwoSecondsWithPauseBlocked()
	{
		StartMenu();
		Assert.False(LevelControl.allowPause);
		Host.Run(1f);
		// The splash is half faded after 1 s and gone after about 2 s; pause stays blocked until
		// then.
		Assert.InRange(At<Image>("SplashCanvas/Black").color.a, 0.45f, 0.55f);
		Host.Run(1.1f);
		Assert.False(Shown("SplashCanvas/Black"));
		Assert.True(LevelControl.allowPause);
	}

	[Fact]
	public void SettingsShowTheirDefaultsThenStoreAndApplyNewValues()
	{
		StartMenu();
		const string settings = "MainMenu/MainPart/Settings/";
		// These are the values a fresh install shows, with nothing stored beyond the language.
		Assert.Equal(1f, At<Slider>(settings + "AimSens").value);
		Assert.Equal(2f, At<Slider>(settings + "LookSens").value);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(1, At<Dropdown>(settings + "Difficulty").value);
		Assert.Equal(40, PlayerPrefs.GetInt("LimFPS"));
		Assert.False(At<Toggle>(settings + "ShowFPS").isOn);
		Assert.Equal(1, QualitySettings.GetQualityLevel());

		At<Slider>(settings + "AimSens").value = 2.5f;
		At<Slider>(settings + "LookSens").value = 3f;
		At<Slider>(settings + "GlobalVolume").value = 0.4f;
		At<Slider>(settings + "MusicVolume").value = 0.6f;
		At<Slider>(settings + "Resolution").value = 0.7f;
		At<Dropdown>(settings + "Difficulty").value = 2;
		// Turning the frame limit off stores 60 rather than deleting the key. Turning quality off
		// applies level 0 at once.
		At<Toggle>(settings + "LimitFPS").isOn = false;
		At<Toggle>(settings + "ShowFPS").isOn = true;
		At<Toggle>(settings + "Quality").isOn = false;

		Assert.Equal(2.5f, PlayerPrefs.GetFloat("AimSens"));
		Assert.Equal(3f, PlayerPrefs.GetFloat("LookSens"));
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("GlobalVolume"));
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("MusicVolume"));
		// The global volume slider is applied straight to the audio listener as well as stored.
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("ResolutionSet"));
		Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
		Assert.Equal(60, PlayerPrefs.GetInt("LimFPS"));
		Assert.Equal(1, PlayerPrefs.GetInt("ShowFPS"));
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		// Reloading the menu shows the stored values rather than the defaults.
		Host.LoadScene(Scenes.Menu);
		Host.Frame(Step);
		Assert.Equal(2.5f, At<Slider>(settings + "AimSens").value);
		Assert.Equal(0.6f, At<Slider>(settings + "MusicVolume").value);
		Assert.Equal(2, At<Dropdown>(settings + "Difficulty").value);
		Assert.False(At<Toggle>(settings + "LimitFPS").isOn);
		Assert.True(At<Toggle>(settings + "ShowFPS").isOn);
		Assert.False(At<Toggle>(settings + "Quality").isOn);
	}

	[Fact]
	public void TheLanguageDropdownIgnoresItsOwnSettingThenStoresEnglishAndReloads()
	{
		StartMenu();
		PlayerPrefs.DeleteKey("Language");
		// A change made in the first frames of the menu is not stored. After 1.1 s a change stores
		// English and resets the dropdown to 0.
		At<Dropdown>("MainMenu/MainPart/Settings/Language").value = 1;
		Host.Frame(Step);
		Assert.False(PlayerPrefs.HasKey("Language"));

		Host.Run(1.1f);
		At<Dropdown>("MainMenu/MainPart/Settings/Language").value = 2;
		Host.Frame(Step);
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Assert.Equal(0, At<Dropdown>("MainMenu/MainPart/Settings/Language").value);
	}

	[Fact]
	public void QuitLinksAndTheResourcesFailureTextGoOutOfTheGame()
	{
		var said = new StringWriter();
		Host.output = said;
		StartMenu();
		// The rate button is hidden off the phone platform but still works when called directly;
		// each link shows up as an "open URL" line in the host output.
		Assert.False(Shown("MainMenu/MainPart/RateUs"));
		Click("MainMenu/MainPart/VkGroup");
		Click("MainMenu/MainPart/FbGroup");
		Menu.RateUs();
		Assert.Contains("open URL https://vk.com/examplestudio", said.ToString());
		Assert.Contains("open URL https://www.facebook.com/groups/ExampleStudio", said.ToString());
		Assert.Contains("open URL market://details?id=com.example.game", said.ToString());

		Click("MainMenu/MainPart/Quit");
		Assert.True(Host.quitRequested);

		// The warning panel can also be opened directly, after the main menu is already showing.
		Menu.OpenResourcesFail();
		Assert.True(Shown("MainMenu/ResourcesPanel"));
		Assert.StartsWith("Game resources not found.", TextAt("MainMenu/ResourcesPanel/Warning"));
	}

	[Fact]
	public void TheDKeyWipesEveryStoredPreference()
	{
		PlayerPrefs.SetInt("LastPlayedLevel", 2);
		StartMenu();
		Input.PressKey("d");
		Host.Frame(Step);
		Assert.False(PlayerPrefs.HasKey("LastPlayedLevel"));
		// The key clears all stored preferences, including the language.
		Assert.False(PlayerPrefs.HasKey("Language"));
	}

	[Fact]
	public void TheMenuHelpersAnswerTheirKeysAndThePlatform()
	{
		Application.platform = RuntimePlatform.Android;
		StartMenu();
		Assert.True(Shown("MainMenu/MainPart/RateUs"));
		Assert.Equal("ver: 1.0", TextAt("MainMenu/MainPart/Version"));
		Assert.True(Cursor.visible);
		Input.PressKey("c");
		Host.Frame(Step);
		// The cursor is hidden only after a second frame.
		Host.Frame(Step);
		Assert.False(Cursor.visible);
		Input.PressKey("m");
		Host.Frame(Step);
		Assert.Equal(10, GameObject.Find("Test").GetComponent<Test>().number);

		Click("MainMenu/MainPart/Sound");
		Assert.True(At<AudioSource>("MainMenu/MainPart/Sound").isPlaying);

		Transform camera = GameObject.Find("MenuCamera").transform;
		float x = camera.position.x;
		Host.Run(1f);
		// The menu camera drifts about one unit per second along x.
		Assert.InRange(camera.position.x - x, 0.95f, 1.05f);

		string shots = Path.Combine(Directory.GetCurrentDirectory(), "Screenshots");
		// The screenshot folder is cleared first, so exactly one file from this key press is
		// found.
		if (Directory.Exists(shots)) Directory.Delete(shots, true);
		Input.PressKey("b");
		Host.Frame(Step);
		Assert.Single(Directory.GetFiles(shots, "screenshot_*.png"));

		Click("MainMenu/MainPart/BetaRestart");
		Assert.Equal(1, PlayerPrefs.GetInt("DryStart"));
		// The restart button marks a dry start and loads level 1 within the same frame, with no
		// splash delay.
		Assert.Equal(1, Application.loadedLevel);
	}
}

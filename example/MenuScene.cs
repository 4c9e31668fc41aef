/*
 * Build creates the whole menu scene through the Ui helpers and wires each button, slider,
 * dropdown and toggle to MainMenu or to a settings script added on the widget's own object. The
 * splash comes first because MainMenu keeps a reference to it. MainMenu is added before its panels
 * so the callbacks can close over it. The panels follow in a fixed order: first language,
 * resources warning, main part with chapters and settings, difficulty choice, chapter warning.
 */
using UnityEngine;
using UnityEngine.UI;

// The main menu scene: MainMenu with its panels (language choice, resources warning, main part with the
// settings and chapters, difficulty choice, chapter warning), the loading splash, and the small helpers.
// Every Text under MainMenu holds a translation code, as the scene stores them.
public static class MenuScene
{
	/// <summary>
	/// Sets both the length of levelsInOrder and the number of chapter buttons.
	/// </summary>
	public const int Chapters = 6;

	public static void Build()
	{
		ScreenReport.extra = null;
		Ui.Object("MenuCamera", null, typeof(Camera), typeof(AudioListener), typeof(Qtest), typeof(cameraMoveX));
		Ui.Object("Cursor", null, typeof(Cur)).GetComponent<Cur>().hideState = true;
		Ui.Object("Screener", null, typeof(Screener));
		Ui.Object("Test", null, typeof(Test));

		// Built before MainMenu because menu.splash must point at it.
		SplashScreenMenu splash = BuildSplash();

		GameObject root = Ui.Object("MainMenu", null, typeof(RectTransform));
		var menu = root.AddComponent<MainMenu>();
		Transform t = root.transform;
		menu.splash = splash;

		menu.firstLanguage = Ui.Panel("FirstLanguage", t, false);
		var first = menu.firstLanguage.gameObject.AddComponent<LangSetFirst>();
		// Shown before any language is stored, so these labels are never translated: plain text.
		Ui.Label("Title", menu.firstLanguage, "Choose your language");
		// The buttons capture first, so a click calls SetNewLang on the panel's own LangSetFirst,
		// with 0 for English and 1 for Russian.
		Ui.Button("English", menu.firstLanguage, "English", () => first.SetNewLang(0));
		Ui.Button("Russian", menu.firstLanguage, "Russian", () => first.SetNewLang(1));

		menu.resourcesPanel = Ui.Panel("ResourcesPanel", t, false);
		menu.warningText = Ui.Label("Warning", menu.resourcesPanel, "RESOURCESWARNING");

		menu.mainPart = Ui.Panel("MainPart", t, false);
		Transform main = menu.mainPart;
		// The start button gets no label text of its own. Its label is a separate Text child, and
		// MainMenu keeps a reference to it in startText.
		menu.startButton = Ui.Button("Start", main, null, menu.StartButton).transform;
		menu.startText = Ui.Label("Text", menu.startButton, "STARTNEWGAME");
		Ui.Button("Arena", main, "ARENA", () => menu.LoadArena(Scenes.Arena));
		Ui.Button("Quit", main, "QUIT", menu.Quit);
		Ui.Button("RateUs", main, "RATEUS", menu.RateUs).gameObject.AddComponent<ar>();
		Ui.Button("VkGroup", main, "VKGROUP", menu.VkGroup);
		Ui.Button("FbGroup", main, "FBGROUP", menu.FbGroup);
		Ui.Label("Version", main, "VERSION").gameObject.AddComponent<VerLoader>();
		Button sound = Ui.Button("Sound", main, "SOUNDTEST", null);
		// The click sound is wired by hand. An AudioSource with playOnAwake off and an empty clip
		// named MenuClick is stored in ao.ssrc, and the button's click calls ao.PlaySound.
		var ao = sound.gameObject.AddComponent<ao>();
		ao.ssrc = sound.gameObject.AddComponent<AudioSource>();
		ao.ssrc.playOnAwake = false;
		ao.ssrc.clip = new AudioClip { name = "MenuClick" };
		sound.onClick.AddListener(ao.PlaySound);
		var beta = main.gameObject.AddComponent<BetaLoader>();
		Ui.Button("BetaLoad", main, "BETALOAD", () => beta.LoadLevel(1));
		Ui.Button("BetaRestart", main, "BETARESTART", () => beta.RestartLevel(1));

		BuildChapters(menu, main);
		BuildSettings(Ui.Panel("Settings", main));

		menu.diffSelect = Ui.Panel("DiffSelect", t, false);
		Ui.Label("Title", menu.diffSelect, "DIFFICULTY");
		// Indices 0, 1 and 2 follow the same order as the Difficulty dropdown in the settings.
		Ui.Button("Easy", menu.diffSelect, "EASY", () => menu.SetDifficultyAndStart(0));
		Ui.Button("Normal", menu.diffSelect, "NORMAL", () => menu.SetDifficultyAndStart(1));
		Ui.Button("Hard", menu.diffSelect, "HARD", () => menu.SetDifficultyAndStart(2));

		menu.chapterWarning = Ui.Panel("ChapterWarning", t, false);
		Ui.Label("Text", menu.chapterWarning, "CHAPTERWARNING");
		Ui.Button("Cancel", menu.chapterWarning, "CANCEL", menu.CancelLoadChapter);
		Ui.Button("Proceed", menu.chapterWarning, "PROCEED", menu.ProceedLoadingChapter);
	}

	static SplashScreenMenu BuildSplash()
	{
		GameObject canvas = Ui.Object("SplashCanvas", null, typeof(RectTransform));
		var splash = canvas.AddComponent<SplashScreenMenu>();
		Ui.SplashPanel(canvas.transform, out splash.blackImg, out splash.picture, out splash.text);
		splash.levelSplashes = Ui.Splashes();
		return splash;
	}

	static void BuildChapters(MainMenu menu, Transform main)
	{
		Transform chapters = Ui.Panel("Chapters", main);
		menu.levelsInOrder = new Levels[Chapters];
		for (int i = 0; i < Chapters; i++)
		{
			// Each lambda needs its own copy of the index. The for loop's i is one shared
			// variable, so capturing it would make every button call LoadChapter(6), its final
			// value.
			int chapter = i;
			// levelsInOrder is zero-based, while names and numbers are one-based: entry 0 is
			// Level1 with levelNumber 1.
			menu.levelsInOrder[i] = new Levels { levelName = "Level" + (i + 1), levelNumber = i + 1 };
			Button b = Ui.Button("Chapter" + (i + 1), chapters, "CHAPTER" + (i + 1), () => menu.LoadChapter(chapter));
			var hider = b.gameObject.AddComponent<ChapterHider>();
			hider.chapterLevelIndex = i + 1;
			// Only the first chapter is marked always open. Every chapter carries its one-based
			// index, 1 to 6.
			hider.chapterAlwaysOpen = i == 0;
		}
	}

	// The settings widgets: each script reads its widget from its own object, and the widget's change
	// event is wired to the script's setter, as the scene wires them.
	static void BuildSettings(Transform settings)
	{
		Slider aim = Ui.Slider("AimSens", settings, 0.1f, 5f);
		aim.onValueChanged.AddListener(aim.gameObject.AddComponent<AimSensSet>().SetNewValue);
		Slider look = Ui.Slider("LookSens", settings, 0.1f, 5f);
		look.onValueChanged.AddListener(look.gameObject.AddComponent<LookSensSet>().SetNewValue);
		Slider volume = Ui.Slider("GlobalVolume", settings, 0f, 1f);
		volume.onValueChanged.AddListener(volume.gameObject.AddComponent<GlobalVolumePan>().SetNewVolume);
		Slider music = Ui.Slider("MusicVolume", settings, 0f, 1f);
		music.onValueChanged.AddListener(music.gameObject.AddComponent<MusicVolumePan>().SetNewVolume);
		Slider resolution = Ui.Slider("Resolution", settings, 0.5f, 1f);
		resolution.onValueChanged.AddListener(resolution.gameObject.AddComponent<ResolutionSet>().SetNewRes);

		Dropdown difficulty = Ui.Dropdown("Difficulty", settings, "EASY", "NORMAL", "HARD");
		difficulty.onValueChanged.AddListener(difficulty.gameObject.AddComponent<DifficultySet>().SetNewDiff);
		// The option order gives the index passed to SetNewLang: 0 English, 1 Russian, 2
		// Brazilian. The first-language buttons also use 0 for English and 1 for Russian.
		Dropdown language = Ui.Dropdown("Language", settings, "ENGLISH", "RUSSIAN", "BRAZILIAN");
		language.onValueChanged.AddListener(language.gameObject.AddComponent<LangSet>().SetNewLang);

		Toggle limit = Ui.Toggle("LimitFPS", settings, "LIMITFPS");
		limit.onValueChanged.AddListener(limit.gameObject.AddComponent<LimFPSSet>().SetLimit);
		Toggle showFps = Ui.Toggle("ShowFPS", settings, "SHOWFPS");
		showFps.onValueChanged.AddListener(showFps.gameObject.AddComponent<ShowFpsSet>().SetLimit);
		Toggle quality = Ui.Toggle("Quality", settings, "QUALITY");
		quality.onValueChanged.AddListener(quality.gameObject.AddComponent<QualitySet>().SetQuality);

		// Each heading uses its translation code as both its object name and its text.
		foreach (string label in new[] { "SETTINGS", "AIMSENS", "LOOKSENS", "VOLUME", "MUSICVOLUME", "RESOLUTION", "DIFFICULTY", "LANGUAGE" })
			Ui.Label(label, settings, label);
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;

// "_global" of a level scene: LevelControl, InGameGUI, ObjectPools and an AudioSource on the object
// itself; below it the legacy HUD "Gui" (GUITexture/GUIText under "Gui/Onscreen", the on-screen joystick
// "Gui/Joystick"), the music player "Music", the fade "BlackScreen" and the UI canvas "Menu Canvas" with
// the pause menu and its panels, the death and arena-end panels, the diary page, the skip button, the
// boss bar and the arena HUD. Every path is one InGameGUI, UniversalJoystick, PlayerStateMachine,
// WeaponController, CutsceneManager or LevelControl finds. Positions are pixels of a 1280x800 screen
// (Resize scales them from there). Every Text holds a translation code, as the scene stores them.
public static class LevelGui
{
	/// <summary>Builds "_global". The player should stand already (see LevelPlayer.Build).</summary>
	public static GameObject BuildGlobal()
	{
		var global = new GameObject("_global");
		var levelControl = global.AddComponent<LevelControl>();
		var gameGui = global.AddComponent<InGameGUI>();
		global.AddComponent<ObjectPools>();
		global.AddComponent<AudioSource>().playOnAwake = false;
		gameGui.menuNotesTexture = Texture("MenuNotes");
		gameGui.menuSmsTexture = Texture("MenuSms");
		gameGui.healthSimpleTexture = Texture("HealthSimple");
		gameGui.healthPackTexture = Texture("HealthPack");
		gameGui.notificationSound = new AudioClip { name = "Notification" };

		Transform gui = Ui.Object("Gui", global.transform).transform;
		Transform onscreen = BuildHud(gui);
		onscreen.Find("MenuIcon").GetComponent<GUITexture>().texture = gameGui.menuNotesTexture;
		onscreen.Find("HealthBar").GetComponent<GUITexture>().texture = gameGui.healthSimpleTexture;
		BuildJoystick(gui);
		BuildMusic(global.transform);
		GameObject black = Ui.Object("BlackScreen", global.transform, typeof(GUITexture));
		Gui(black, new Rect(0, 0, 1280, 800), new Color(0, 0, 0, 0));
		BuildMenuCanvas(global.transform, gameGui, levelControl);
		return global;
	}

	/// <summary>The legacy HUD under Gui/Onscreen.</summary>
	public static Transform BuildHud(Transform gui)
	{
		Transform onscreen = Ui.Object("Onscreen", gui).transform;
		GuiTexture("Cross", onscreen, new Rect(615, 375, 50, 50)).enabled = false;
		GuiTexture("ScreenBlood", onscreen, new Rect(0, 0, 1280, 800), new Color(0.5f, 0, 0, 0));
		GuiTexture("ScreenHeal", onscreen, new Rect(0, 0, 1280, 800), new Color(0, 0.5f, 0, 0));
		Transform ring = Ui.Object("DamageRingCanvas", onscreen, typeof(RectTransform)).transform;
		Image damageRing = Ui.Image("DamageRing", ring);
		damageRing.color = new Color(1, 0, 0, 0);
		// the scripts never show this label (the health text blinks instead)
		Ui.Label("CoverText", ring, "FINDCOVER").enabled = false;
		GuiTexture("WeaponIcon", onscreen, new Rect(1080, 20, 160, 80));
		GuiText("WeaponIconText", onscreen, new Vector2(1150, 120), 24);
		GuiTexture("MenuIcon", onscreen, new Rect(20, 720, 60, 60));
		GuiTexture("GrenadeIcon", onscreen, new Rect(990, 20, 60, 60)).enabled = false;
		GUIText grenades = GuiText("GrenadeIconText", onscreen, new Vector2(1020, 100), 20);
		grenades.text = "0";
		grenades.enabled = false;
		GuiTexture("HealthBar", onscreen, new Rect(20, 20, 220, 50));
		GuiText("HealthText", onscreen, new Vector2(40, 55), 24);
		GuiTexture("MessageBar", onscreen, new Rect(440, 140, 400, 50)).gameObject.SetActive(false);
		GuiText("Message", onscreen, new Vector2(460, 172), 20);
		GuiTexture("LogBar", onscreen, new Rect(390, 700, 500, 50), new Color(0, 0, 0, 0));
		GuiText("LogMessage", onscreen, new Vector2(410, 732), 20).color = new Color(1, 1, 1, 0);
		return onscreen;
	}

	/// <summary>The on-screen joystick under Gui/Joystick: the stick, the touch areas and the buttons.</summary>
	public static UniversalJoystick BuildJoystick(Transform gui)
	{
		GameObject go = Ui.Object("Joystick", gui);
		var joystick = go.AddComponent<UniversalJoystick>();
		joystick.controlKeys.healKey.keyboardKey = "h";
		joystick.controlKeys.menuKey.keyboardKey = "escape";
		joystick.controlKeys.resetView.keyboardKey = "t";
		Transform t = go.transform;
		GuiTexture("JoystickFrame", t, new Rect(60, 60, 200, 200)).enabled = false;
		GuiTexture("JoystickButton", t, new Rect(120, 120, 80, 80)).enabled = false;
		GuiTexture("JoystickArea", t, new Rect(0, 0, 560, 500), new Color(0, 0, 0, 0));
		GuiTexture("AimArea", t, new Rect(640, 0, 640, 800), new Color(0, 0, 0, 0));
		GuiTexture("AimButton", t, new Rect(1100, 150, 120, 120)).texture = Texture("AimButton");
		GuiTexture("ActionButton", t, new Rect(960, 60, 110, 110)).enabled = false;
		GuiTexture("ActionArea", t, new Rect(940, 40, 150, 150), new Color(0, 0, 0, 0));
		GuiTexture("GrenadeButton", t, new Rect(1130, 320, 90, 90)).enabled = false;
		joystick.aimButtonGui = t.Find("AimButton").GetComponent<GUITexture>();
		return joystick;
	}

	/// <summary>The music player: its AudioSource plays the scene's level and action music.</summary>
	public static MusicPlayer BuildMusic(Transform global)
	{
		GameObject go = Ui.Object("Music", global, typeof(AudioSource));
		var source = go.GetComponent<AudioSource>();
		source.loop = true;
		source.playOnAwake = false;
		return go.AddComponent<MusicPlayer>();
	}

	/// <summary>"Menu Canvas": the pause menu and the panels the scripts switch.</summary>
	public static Transform BuildMenuCanvas(Transform global, InGameGUI gameGui, LevelControl levelControl)
	{
		Transform canvas = Ui.Panel("Menu Canvas", global);
		BuildPauseMenu(canvas, gameGui, levelControl);

		Transform diary = Ui.Panel("DiaryPanel", canvas, false);
		diary.gameObject.AddComponent<Image>();
		Transform view = Ui.Panel("Scroll View", diary);
		Ui.Panel("Content", Ui.Panel("Viewport", view));
		// StandardNoteElement.Init wires the back button to DiaryHelper.CloseDiary
		Ui.Button("BackButton", diary, "BACK", null);

		Transform skip = Ui.Button("SkipButton", canvas, "SKIP", gameGui.SkipCutscene).transform;
		skip.gameObject.SetActive(false);

		Transform death = Ui.Panel("DeathPanel", canvas, false);
		Ui.Label("Title", death, "YOUDIED");
		Ui.Button("Restart", death, "RESTART", gameGui.RestartLevel);
		Ui.Button("Quit", death, "QUITTOMENU", gameGui.Quit);

		Transform arenaEnd = Ui.Panel("ArenaEndPanel", canvas, false);
		Ui.Label("Title", arenaEnd, "ARENAWON");
		Ui.Button("Restart", arenaEnd, "RESTART", gameGui.RestartLevel);
		Ui.Button("Quit", arenaEnd, "QUITTOMENU", gameGui.Quit);

		Transform boss = Ui.Panel("Panel", Ui.Panel("BossHealth", canvas), false);
		Ui.Image("BossFace", boss);
		Ui.Label("BossName", boss, "");
		Ui.Image("HealthBar", boss);

		BuildArenaHud(canvas);
		return canvas;
	}

	/// <summary>The pause menu "MainPanel": the buttons, the level description and the panels under
	/// MenuDescription (SMS, Notes, Settings, Debug) that InGameGUI shows one at a time.</summary>
	static void BuildPauseMenu(Transform canvas, InGameGUI gameGui, LevelControl levelControl)
	{
		Transform main = Ui.Panel("MainPanel", canvas, false);
		Ui.Label("Title", main, "PAUSED");
		Ui.Label("LevelDescription", main, "LEVELDESCR");
		Transform buttons = Ui.Panel("Buttons", main);
		Ui.Button("Resume", buttons, "RESUME", gameGui.CloseMenu);
		Ui.Button("Messages", buttons, "MESSAGES", gameGui.ShowSMSPanel);
		Ui.Button("Settings", buttons, "SETTINGS", gameGui.ShowSettingsPanel);
		Ui.Button("Debug", buttons, "DEBUG", gameGui.ShowDebugPanel);
		Ui.Button("Restart", buttons, "RESTART", gameGui.RestartLevel);
		Ui.Button("Quit", buttons, "QUITTOMENU", gameGui.Quit);

		Transform panels = Ui.Panel("MenuDescription", main);
		Transform sms = Ui.Panel("SMS", panels);
		Ui.Panel("ScrollContent", Ui.Panel("ObjectivesPanel", sms));
		Ui.Button("RemoveAll", sms, "REMOVEALL", gameGui.RemoveAllMessages);
		Transform notes = Ui.Panel("Notes", panels, false);
		Ui.Panel("ScrollContent", Ui.Panel("ObjectivesPanel", notes));

		Transform settings = Ui.Panel("Settings", panels, false);
		Transform content = Ui.Panel("ScrollContent", settings);
		// UniversalJoystick stands below _global/Gui, built before the canvas
		UniversalJoystick joystick = canvas.parent.GetComponentInChildren<UniversalJoystick>();
		Ui.Label("LookLabel", content, "LOOKSENS");
		Slider look = Ui.Slider("LookSlider", content, 0.1f, 5f);
		look.onValueChanged.AddListener(joystick.SetLookSensivity);
		Ui.Label("AimLabel", content, "AIMSENS");
		Slider aim = Ui.Slider("AimSlider", content, 0.1f, 5f);
		aim.onValueChanged.AddListener(joystick.SetAimSensivity);
		Ui.Label("MusicLabel", content, "MUSICVOLUME");
		MusicPlayer music = canvas.parent.GetComponentInChildren<MusicPlayer>();
		// the loaders set the widgets from the stored values when the panel first shows
		Slider musicVolume = Ui.Slider("MusicSlider", content, 0f, 1f);
		musicVolume.gameObject.AddComponent<MusicVolumePan>();
		musicVolume.onValueChanged.AddListener(music.SetNewVolume);
		Toggle trigger = Ui.Toggle("TriggerMode", content, "TRIGGERMODE");
		trigger.isOn = true;
		trigger.gameObject.AddComponent<TriggerModeLoader>();
		trigger.onValueChanged.AddListener(gameGui.TurnTriggerMode);
		Toggle fps = Ui.Toggle("FPSMode", content, "FPSMODE");
		fps.isOn = false;
		fps.gameObject.AddComponent<FPSModeLoader>();
		fps.onValueChanged.AddListener(gameGui.TurnFPSMode);

		Transform debug = Ui.Panel("Debug", panels, false);
		Transform debugContent = Ui.Panel("ScrollContent", debug);
		Toggle autoload = Ui.Toggle("ALToggle", debugContent, "AUTOLOAD");
		autoload.onValueChanged.AddListener(levelControl.AutoloadSwitch);
		// sector 1 is the second sector module (the level starts in sector 0)
		Ui.Button("StartSector2", debugContent, "STARTSECTOR2", () => levelControl.SetStartingSector(1));
		Toggle immortal = Ui.Toggle("Immortal", debugContent, "IMMORTAL");
		immortal.isOn = false;
		PlayerDamageReciever damage = LevelScene.player != null ? LevelScene.player.GetComponent<PlayerDamageReciever>() : null;
		if (damage != null) immortal.onValueChanged.AddListener(damage.InvSet);
	}

	/// <summary>The arena HUD InGameGUI sets up when SceneParams.levelIsArena: the kill messages (each
	/// with a "TextFade" clip), the stats and the wave banner (with its two clips). Inactive until used.</summary>
	public static void BuildArenaHud(Transform canvas)
	{
		Transform messages = Ui.Panel("Messages", canvas);
		for (int i = 0; i < 3; i++)
		{
			Text text = Ui.Label("Message" + i, messages, "");
			var fade = text.gameObject.AddComponent<Animation>();
			fade.clip = LevelPlayer.Clip("TextFade", 2f, WrapMode.Once);
			fade.clips = new[] { fade.clip };
			fade.playAutomatically = false;
			text.gameObject.SetActive(false);
		}
		Transform stats = Ui.Panel("ArenaStats", canvas, false);
		Ui.Label("Cache", stats, "");
		Ui.Label("Enemies", stats, "");
		Ui.Label("Wave", stats, "");
		Ui.Image("ExpBar", stats);
		Transform banner = Ui.Panel("MessagePanel", canvas, false);
		var bannerAnimation = banner.gameObject.AddComponent<Animation>();
		bannerAnimation.clips = new[]
		{
			LevelPlayer.Clip("ArenaMessageNextwave", 3f, WrapMode.Once),
			LevelPlayer.Clip("ArenaMessageLevelup", 3f, WrapMode.Once),
		};
		bannerAnimation.playAutomatically = false;
		Ui.Label("WaveMessage", banner, "");
	}

	// ---- helpers ----

	public static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }

	public static GUITexture GuiTexture(string name, Transform parent, Rect inset)
	{
		return GuiTexture(name, parent, inset, new Color(0.5f, 0.5f, 0.5f, 0.5f));
	}

	public static GUITexture GuiTexture(string name, Transform parent, Rect inset, Color color)
	{
		return Gui(Ui.Object(name, parent, typeof(GUITexture)), inset, color);
	}

	static GUITexture Gui(GameObject go, Rect inset, Color color)
	{
		var gui = go.GetComponent<GUITexture>();
		gui.pixelInset = inset;
		gui.color = color;
		gui.texture = Texture(go.name);
		return gui;
	}

	public static GUIText GuiText(string name, Transform parent, Vector2 offset, int fontSize)
	{
		var text = Ui.Object(name, parent, typeof(GUIText)).GetComponent<GUIText>();
		text.pixelOffset = offset;
		text.fontSize = fontSize;
		return text;
	}
}

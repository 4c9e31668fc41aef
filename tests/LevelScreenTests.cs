/*
 * Tests drive a started story level through the shared level fixture and check what the player
 * sees: the log bar, hit and heal overlays, the boss panel, the low-health blink, the death, win,
 * pause and diary screens, and the inbox. Each test calls StartLevel, then advances simulated time
 * with Run, Press and Walk. It checks GUI state the game's own code sets, mostly through the Gui,
 * LevelControl and Find helpers. Most tests end by asserting that the host logged no errors.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What a story level shows: the HUD, the pause menu, the inbox and the diary (the level as in LevelTest).
public class LevelScreenTests : LevelTest
{
	// a hit from 5 units to the right of the camera
	static void Hit(float damage)
	{
		// The shooter is a bare object placed 5 units along the camera's right axis. The damage
		// code can then work out the hit direction from its position, which the ring rotation
		// below checks.
		var source = new GameObject("Shooter").transform;
		Transform camera = LevelControl.playerCamera.transform;
		source.position = camera.position + camera.right * 5;
		LevelControl.player.SendMessage("GetDamage", new DamageParams(source, Player.position, 10, damage));
	}

	/// <summary>
	/// Looks up a HUD texture by name under the on-screen GUI root. It is called fresh each time,
	/// so it always reads the live object.
	/// </summary>
	static GUITexture Hud(string name) { return Find("_global/Gui/Onscreen/" + name).GetComponent<GUITexture>(); }

	[Fact]
	public void TheHudShowsTheLogHitsTheRingCriticalBlinkingHealingTheBossAndTheDeathScreen()
	{
		StartLevel();
		// the objective's "New message" slides in and out with the log bar
		Run(0.2f);
		// A log message that arrives while the bar is still showing does not replace the current
		// text.
		Assert.Equal("New message", Gui.logMessageGui.text);
		Assert.Equal(Gui.logShowingPosY, Gui.logBarGui.pixelInset.y, 1);
		Gui.LogMessage("HEALTHPICK", 2, false);
		Assert.Equal("New message", Gui.logMessageGui.text);
		Run(7);
		// After 7 seconds the bar has slid back to its hidden height and nothing is queued.
		Assert.Equal(Gui.logHiddenPosY, Gui.logBarGui.pixelInset.y, 1);
		Assert.False(Gui.logIsUpdating);

		// a hit from the right: half its damage, blood, the ring turned to the right, both fading
		Hit(30);
		// Only half of a 30-point hit lands: 100 - 15 = 85.
		Assert.Equal("hp: 85", Gui.healthTextGui.text);
		Assert.Equal(0.5f, Hud("ScreenBlood").color.a);
		Run(1);
		Assert.Equal(0, Hud("ScreenBlood").color.a);
		// The ring is still at half alpha after 1 s and fully clear after 2.1 s, so it fades over
		// about two seconds. Blood clears within one second.
		Assert.Equal(0.5f, Gui.damageRing.color.a, 1);
		// A hit from the camera's right turns the ring to 270 degrees about z.
		Assert.Equal(270, Gui.damageRing.rectTransform.eulerAngles.z, 0);
		Run(1.1f);
		Assert.Equal(0, Gui.damageRing.color.a);

		// the health pack: its bar, then the heal flash when the needle goes in ("h")
		Weapons.AddHealthPack();
		// Holding a health pack swaps the bar texture. Using it with "h" restores full health and
		// swaps the texture back.
		Assert.Equal("HealthPack", Hud("HealthBar").texture.name);
		Press("h", 1.3f);
		Assert.Equal("hp: 100", Gui.healthTextGui.text);
		Assert.Equal("HealthSimple", Hud("HealthBar").texture.name);
		Assert.True(Hud("ScreenHeal").color.a > 0.4f);
		Run(1);
		Assert.Equal(0, Hud("ScreenHeal").color.a);

		// a gangster boss: its face, name and health bar
		GameObject boss = Spawn("Thug/Ubot", new Vector3(0, 0, 15), 0);
		// Boss settings are added after spawning, and a frame runs before the boss is hurt, so the
		// panel picks them up.
		var settings = boss.AddComponent<BossSettings>();
		settings.bossNameCode = "BOSS";
		settings.bossImage = Ui.Sprite("BossFace");
		Run(0.1f);
		boss.SendMessage("Hurt", 25f);
		Run(0.1f);
		Assert.Equal("The gangster", Find("_global/Menu Canvas/BossHealth/Panel/BossName").GetComponent<Text>().text);
		// 25 damage leaves the bar at 0.75, which fits a boss with 100 health. A further 100
		// damage kills it and hides the panel.
		Assert.Equal(0.75f, Gui.bossHealth.fillAmount);
		boss.SendMessage("Hurt", 100f);
		Run(0.1f);
		Assert.False(Gui.bossPanel.gameObject.activeSelf);

		// a heavy hit is held at 5 (the health text blinks); the next one, once the grace is over, kills
		Hit(300);
		// A 300-point hit leaves 5 hp instead of killing. The health text then toggles every 0.22
		// s: hidden at 0.22 s, shown again at 0.44 s.
		Run(0.22f);
		Assert.Equal("hp: 5", Gui.healthTextGui.text);
		Assert.Equal(0, Gui.healthTextGui.color.a);
		Run(0.22f);
		Assert.Equal(1, Gui.healthTextGui.color.a);
		Run(2);
		// After the 2 s grace another heavy hit kills: the HUD holder hides at once, and the death
		// panel appears about 2 seconds later.
		Hit(300);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Run(2.1f);
		Assert.True(Gui.deathPanel.gameObject.activeSelf);
		Assert.Equal("You died", Find("_global/Menu Canvas/DeathPanel/Title").GetComponent<Text>().text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheWinScreenFollowsTheBlackout()
	{
		StartLevel();
		// The win screen is a coroutine. After 1 s the blackout is only partly faded in, at about
		// 0.2 alpha, and the end panel waits until after about 2 s.
		Gui.StartCoroutine(Gui.SetWinScreen());
		Run(1);
		Assert.False(Gui.arenaEndPanel.gameObject.activeSelf);
		Assert.Equal(0.2f, Gui.blackScreenGui.color.a, 1);
		Run(1.1f);
		Assert.True(Gui.arenaEndPanel.gameObject.activeSelf);
	}

	[Fact]
	public void ThePauseMenuAppliesTheStoredSettingsAtTheStartSwitchesPanelsAndSettingsAndQuits()
	{
		// Stored preferences are written before the level starts, because the level applies them
		// only at startup.
		PlayerPrefs.SetInt("Quality", 0);
		PlayerPrefs.SetInt("LimFPS", 30);
		PlayerPrefs.SetInt("triggermode", 0);
		PlayerPrefs.SetInt("fpsmode", 1);
		StartLevel();
		PlayerStateMachine state = LevelControl.playerStateMachine;
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(30, Application.targetFrameRate);
		Assert.False(state.triggerIsOn);
		Assert.True(state.motion.fpsMode);

		Run(2.1f);
		Press("escape");
		// Pausing slows time to 0.01 rather than 0, shows the cursor, hides the HUD and opens the
		// message panel first.
		Assert.Equal(0.01f, Time.timeScale);
		Assert.True(Cursor.visible);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(Gui.smsPanel.gameObject.activeSelf);
		Commands.Click("_global/Menu Canvas/MainPanel/Buttons/Settings");
		// One 0.02 s frame lets the panel switch from messages to settings take effect.
		Run(0.02f);
		Assert.False(Gui.smsPanel.gameObject.activeSelf);
		string settings = "_global/Menu Canvas/MainPanel/MenuDescription/Settings/ScrollContent/";
		Assert.True(GameObject.Find(settings + "FPSMode").GetComponent<Toggle>().isOn); // the stored values
		Assert.False(GameObject.Find(settings + "TriggerMode").GetComponent<Toggle>().isOn);
		Commands.Click(settings + "QualityHigh");
		Commands.Click(settings + "Fps60");
		Commands.Run("toggle " + settings + "FPSMode off");
		Commands.Run("toggle " + settings + "TriggerMode on");
		// The high-quality button stores and applies quality level 3. The 60 fps button sets the
		// frame cap at once, without a frame passing.
		Assert.Equal(3, PlayerPrefs.GetInt("Quality"));
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(0, PlayerPrefs.GetInt("fpsmode"));
		Assert.False(state.motion.fpsMode);
		Assert.Equal(1, PlayerPrefs.GetInt("triggermode"));
		Assert.True(state.triggerIsOn);

		// A second escape resumes at full time scale. A third escape reopens the menu so the Quit
		// button can be clicked; Quit loads scene 0.
		Press("escape");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Gui.pauseStatus);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		Press("escape");
		Commands.Click("_global/Menu Canvas/MainPanel/Buttons/Quit");
		Run(0.02f);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MessagesAndNotesReachTheInboxTranslatedBlinkTheMenuIconAndNotesAreRemovedByCode()
	{
		StartLevel();
		// Walking right for 1.55 s brings the player within reach of the note, and the action key
		// picks it up.
		Run(2);
		Walk("d", 1.55f);
		Run(0.3f);
		Press("f", 1.1f);

		string photo = "This is the man you are looking for.\nHe was seen near the gates.";
		string sms = "Hi, it's me. Call me when you get out of there.";
		string objective = "Reach the second sector.\nThe door ahead is open.";
		// The inbox lists the newest item first: the picked-up note comes before the photo
		// message, the SMS and the objective given at the start.
		Assert.Equal(new[] { "The note says the key is kept behind the gates.", photo, sms, objective }, Inbox());
		Assert.NotNull(Gui.messagesScroll.GetChild(1).GetComponent<MmsItem>().mmsPic.sprite);
		Assert.Equal("MenuSms", Gui.menuButtonGui.texture.name);
		// Each of the four items played its own notification sound.
		Assert.Equal(4, LevelScene.global.GetComponent<AudioSource>().played.FindAll(c => c.name == "Notification").Count);
		bool shown = Gui.menuButtonGui.enabled;
		Run(0.52f);
		// The menu icon blinks: its enabled state flips within about half a second.
		Assert.NotEqual(shown, Gui.menuButtonGui.enabled);

		// Removing the objective note by its code and then all notes leaves only the photo message
		// and the SMS, so messages are not notes.
		NoteHelper.RemoveNote("OBJSTART");
		Run(0.02f);
		Assert.Equal(new[] { "The note says the key is kept behind the gates.", photo, sms }, Inbox());
		NoteHelper.RemoveAllNotes();
		Run(0.02f);
		Assert.Equal(new[] { photo, sms }, Inbox());

		// Stepping to z = 7 fires a trigger whose note goes to the top of the inbox.
		Player.position = new Vector3(0, 0, 7);
		Run(0.1f);
		Assert.Equal("The passage ahead leads to the next sector. Your progress is saved when you cross it.", Inbox()[0]);
		Press("escape");
		// Opening the menu switches the icon to the notes image and stops the blinking.
		Assert.Equal("MenuNotes", Gui.menuButtonGui.texture.name);
		Assert.False(Gui.blink);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheDiaryOpensItsPageOnItsBackgroundAndBackClosesIt()
	{
		StartLevel();
		Run(2);
		// The diary sits within reach of x = 10.5, and the action key opens it.
		Player.position = new Vector3(10.5f, 0, 0);
		Press("f", 1.1f);

		Assert.True(Gui.diaryPanel.gameObject.activeSelf);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.Equal("NoteBackground", Gui.diaryPic.sprite.name);
		Assert.Equal(1, Gui.diaryContent.childCount);
		Assert.StartsWith("Day 1. The doors of the ward", Gui.diaryContent.GetChild(0).GetComponent<Text>().text);
		// The HUD hides while the diary is open, but the character controller stays controllable.
		Assert.True(LevelControl.playerStateMachine.charMot.canControl);
		Commands.Click("_global/Menu Canvas/DiaryPanel/BackButton");
		Assert.False(Gui.diaryPanel.gameObject.activeSelf);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);

		// Reopening after changing the picture type still yields one page, so the content is
		// rebuilt rather than added to. The background sprite follows the new type.
		Find("Sector1/Diary").GetComponent<ReadDiary>().diaryPic = diaryPicType.tsanta;
		Press("f", 1.1f);
		Assert.Equal(1, Gui.diaryContent.childCount);
		Assert.Equal("NoteBackgroundTsantsa", Gui.diaryPic.sprite.name);
		Assert.Empty(Host.errors);
	}
}

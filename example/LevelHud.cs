/*
 * Lines builds a fresh report on every call from the live objects under the static
 * LevelControl.gameGui. It adds one "[hud]" line per visible element, then the "[level]" lines
 * from Level, the lines of LevelProps, AmbushParts and LevelEastWing, and last a note if the HUD
 * holder is hidden. Faded overlays are dropped below an alpha of 0.01. Every number goes through
 * Number, so the text reads the same under any culture.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// What "show" adds while a level is loaded: the legacy HUD that ScreenReport's UI texts do not cover
// (health, ammunition, grenades, the prompt, the log line), the messages in the inbox, the boss bar
// and the state of the pause menu, read from InGameGUI where the scripts keep them.
public static class LevelHud
{
	public static IEnumerable<string> Lines()
	{
		var lines = new List<string>();
		InGameGUI gui = LevelControl.gameGui;
		// When there is no HUD, the method returns an empty list rather than null, so callers can
		// always enumerate the result. A missing health text stands for a missing HUD.
		if (gui == null || gui.healthTextGui == null) return lines;

		lines.Add("[hud] health: " + gui.healthTextGui.text);
		WeaponController weapons = LevelControl.playerWeapon;
		// The weapon name is appended only when currentWeapon indexes a non-null entry. With three
		// weapons and currentWeapon 3, the suffix stays empty.
		string weapon = weapons != null && weapons.weapons != null && weapons.currentWeapon < weapons.weapons.Length && weapons.weapons[weapons.currentWeapon] != null
			? " (" + weapons.weapons[weapons.currentWeapon].name + ")" : "";
		lines.Add("[hud] ammo: " + Shown(gui.weaponIconTextGui, gui.weaponIconTextGui.text) + weapon);
		lines.Add("[hud] grenades: " + Shown(gui.grenadeIconTextGui, gui.grenadeIconTextGui.text));
		if (gui.messageBar != null && gui.messageBar.gameObject.activeInHierarchy && gui.messageTextGui.text.Length > 0)
			lines.Add("[hud] prompt: " + gui.messageTextGui.text);
		// The log text alone does not show whether it is visible, so an alpha of 0.01 or below
		// counts as faded out.
		if (gui.logMessageGui != null && gui.logMessageGui.text.Length > 0 && gui.logMessageGui.color.a > 0.01f)
			lines.Add("[hud] log: " + gui.logMessageGui.text);
		if (gui.menuButtonGui != null)
			lines.Add("[hud] menu icon: " + gui.menuButtonGui.texture.name + (gui.blink ? " (blinking)" : ""));
		Flash(lines, "blood", gui.screenBloodGui != null ? gui.screenBloodGui.color.a : 0);
		Flash(lines, "heal", gui.screenHealGui != null ? gui.screenHealGui.color.a : 0);
		if (gui.damageRing != null && gui.damageRing.color.a > 0.01f)
			lines.Add("[hud] damage ring: " + Number(gui.damageRing.color.a) + ", turned " + Number(gui.damageRing.rectTransform.rotation.eulerAngles.z));
		Flash(lines, "black screen", gui.blackScreenGui != null ? gui.blackScreenGui.color.a : 0);
		if (gui.messagesScroll != null)
			for (int i = 0; i < gui.messagesScroll.childCount; i++)
			{
				GameObject item = gui.messagesScroll.GetChild(i).gameObject;
				Text text = item.GetComponentInChildren<Text>(true);
				SmsItem sms = item.GetComponent<SmsItem>();
				// A child without SmsItem counts as mms, an SmsItem whose picture shows its
				// noteIcon is a note, and any other is an sms. Line breaks become " / " so each
				// message stays on one line.
				string kind = sms == null ? "mms" : sms.pic != null && sms.pic.sprite == sms.noteIcon ? "note" : "sms";
				lines.Add("[hud] inbox " + (i + 1) + " (" + kind + "): " + (text != null ? text.text.Replace("\n", " / ") : ""));
			}
		if (gui.bossPanel != null && gui.bossPanel.gameObject.activeInHierarchy && gui.bossHealth != null)
		{
			Text name = gui.bossPanel.Find("BossName").GetComponent<Text>();
			lines.Add("[hud] boss: " + name.text + " " + gui.bossHealth.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
		}
		if (gui.pauseStatus)
		{
			string panel = "";
			if (gui.menuDescriptions != null)
				for (int i = 0; i < gui.menuDescriptions.childCount; i++)
					if (gui.menuDescriptions.GetChild(i).gameObject.activeSelf) panel = gui.menuDescriptions.GetChild(i).name;
			lines.Add("[hud] pause menu: open" + (panel.Length > 0 ? ", panel " + panel : "") + " (time scale " + Number(Time.timeScale)
				+ ", quality " + QualitySettings.GetQualityLevel() + ", frame rate cap " + Application.targetFrameRate + ")");
		}
		else lines.Add("[hud] pause menu: closed");
		if (gui.deathPanel != null && gui.deathPanel.gameObject.activeInHierarchy) lines.Add("[hud] death screen");
		if (gui.diaryPanel != null && gui.diaryPanel.gameObject.activeInHierarchy)
			lines.Add("[hud] diary page on " + (gui.diaryPic.sprite != null ? gui.diaryPic.sprite.name : "no background"));
		if (gui.arenaEndPanel != null && gui.arenaEndPanel.gameObject.activeInHierarchy) lines.Add("[hud] win screen");
		lines.AddRange(Level(gui.levelControl));
		lines.AddRange(LevelProps.Lines());
		lines.AddRange(AmbushParts.Lines());
		lines.AddRange(LevelEastWing.Lines());
		if (gui.guiHolder != null && !gui.guiHolder.gameObject.activeInHierarchy) lines.Add("[hud] (HUD hidden)");
		return lines;
	}

	/// <summary>The level's state: the sector, its enemies, the music, the camera in use.</summary>
	static IEnumerable<string> Level(LevelControl level)
	{
		var lines = new List<string>();
		if (level == null || level.enemiesOnSector == null) return lines;
		var enemies = new List<string>();
		foreach (Transform enemy in level.enemiesOnSector)
			if (enemy != null)
				enemies.Add(enemy.name + (enemy.GetComponent<MainDamageReciever>().dead ? " (dead)" : "") + " at " + Position(enemy.position));
		lines.Add("[level] sector " + level.currentSector + ", enemies: " + (enemies.Count > 0 ? string.Join(", ", enemies) : "none"));
		if (LevelControl.player != null) lines.Add("[level] player at " + Position(LevelControl.player.transform.position) + (LevelControl.player.activeSelf ? "" : " (hidden)"));
		AudioSource music = MusicPlayer.aud;
		if (music != null && music.clip != null)
			lines.Add("[level] music: " + music.clip.name + (music.isPlaying ? "" : " (stopped)") + ", volume " + Number(music.volume));
		foreach (GameObject go in Host.AllObjects())
			if (go.activeInHierarchy && go.GetComponent<SupportBot>() is SupportBot ally)
				lines.Add("[level] ally " + ally.name + " at " + Position(ally.transform.position) + (ally.turretMode ? ", holding its ground in turret mode" : ", following the player"));
		// A second pass over all objects keeps allies listed before cameras. It skips the camera
		// object named PlayerCameraRigth.
		foreach (GameObject go in Host.AllObjects())
			if (go.activeInHierarchy && go.GetComponent<Camera>() != null && go.GetComponent<Camera>().enabled && go.name != "PlayerCameraRigth")
				lines.Add("[level] camera: " + ScreenReport.PathOf(go) + " at " + Position(go.transform.position));
		return lines;
	}

	static void Flash(List<string> lines, string name, float alpha)
	{
		if (alpha > 0.01f) lines.Add("[hud] " + name + ": " + Number(alpha));
	}

	/// <summary>
	/// Values under 0.005 in magnitude print as "0" whatever their sign. Others keep at most two
	/// decimals with a dot, so 2.5 gives "2.5" and 0.12345 gives "0.12".
	/// </summary>
	static string Number(float value) { return (Mathf.Abs(value) < 0.005f ? 0f : value).ToString("0.##", CultureInfo.InvariantCulture); }

	static string Position(Vector3 p) { return Number(p.x) + "," + Number(p.y) + "," + Number(p.z); }

	static string Shown(GUIText text, string value)
	{
		return text.enabled ? value : value + " (hidden)";
	}
}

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
		if (gui == null || gui.healthTextGui == null) return lines;

		lines.Add("[hud] health: " + gui.healthTextGui.text);
		WeaponController weapons = LevelControl.playerWeapon;
		string weapon = weapons != null && weapons.weapons != null && weapons.currentWeapon < weapons.weapons.Length && weapons.weapons[weapons.currentWeapon] != null
			? " (" + weapons.weapons[weapons.currentWeapon].name + ")" : "";
		lines.Add("[hud] ammo: " + Shown(gui.weaponIconTextGui, gui.weaponIconTextGui.text) + weapon);
		lines.Add("[hud] grenades: " + Shown(gui.grenadeIconTextGui, gui.grenadeIconTextGui.text));
		if (gui.messageBar != null && gui.messageBar.gameObject.activeInHierarchy && gui.messageTextGui.text.Length > 0)
			lines.Add("[hud] prompt: " + gui.messageTextGui.text);
		if (gui.logMessageGui != null && gui.logMessageGui.text.Length > 0 && gui.logMessageGui.color.a > 0.01f)
			lines.Add("[hud] log: " + gui.logMessageGui.text);
		if (gui.messagesScroll != null)
			for (int i = 0; i < gui.messagesScroll.childCount; i++)
			{
				GameObject item = gui.messagesScroll.GetChild(i).gameObject;
				Text text = item.GetComponentInChildren<Text>(true);
				string kind = item.GetComponent<MmsItem>() != null ? "mms" : "sms";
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
			lines.Add("[hud] pause menu: open" + (panel.Length > 0 ? ", panel " + panel : ""));
		}
		else lines.Add("[hud] pause menu: closed");
		if (gui.deathPanel != null && gui.deathPanel.gameObject.activeInHierarchy) lines.Add("[hud] death screen");
		if (gui.guiHolder != null && !gui.guiHolder.gameObject.activeInHierarchy) lines.Add("[hud] (HUD hidden)");
		return lines;
	}

	static string Shown(GUIText text, string value)
	{
		return text.enabled ? value : value + " (hidden)";
	}
}

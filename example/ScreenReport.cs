using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// "show": what a player would see: the scene loaded, every active UI text with its object path, the
// widgets' values, and the lines a scene adds (a level's HUD).
public static class ScreenReport
{
	/// <summary>Lines a scene adds to the report while it is loaded.</summary>
	public static Func<IEnumerable<string>> extra;

	public static void Show()
	{
		foreach (string line in Lines()) Host.Say(line);
	}

	public static List<string> Lines()
	{
		var lines = new List<string> { "[screen] scene " + Application.loadedLevel + " " + Application.loadedLevelName };
		foreach (GameObject go in GameObjects())
		{
			if (!go.activeInHierarchy) continue;
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && text.text.Length > 0) lines.Add(PathOf(go) + ": " + text.text.Replace("\n", " / "));
			Dropdown drop = go.GetComponent<Dropdown>();
			if (drop != null && drop.options.Count > 0) lines.Add(PathOf(go) + " [" + drop.options[drop.value].text + "]");
			Slider slider = go.GetComponent<Slider>();
			if (slider != null) lines.Add(PathOf(go) + " [" + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "]");
			Toggle toggle = go.GetComponent<Toggle>();
			if (toggle != null) lines.Add(PathOf(go) + " [" + (toggle.isOn ? "on" : "off") + "]");
		}
		if (extra != null) lines.AddRange(extra());
		return lines;
	}

	static IEnumerable<GameObject> GameObjects()
	{
		return Host.AllObjects();
	}

	public static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}

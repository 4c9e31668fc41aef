using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The input commands, one a line:
//   wait <seconds>            run frames for that long
//   key <name>                press a key (Unity's names: f, space, escape, left shift...) for one frame
//   hold <name> / release <name>
//   click <object path>       click the button at that path ("MainMenu/MainPart/Start")
//   pick <object path> <n>    choose entry n of a dropdown
//   slide <object path> <v>   move a slider to v
//   toggle <object path> on|off
//   show                      print the screen: the scene and the active texts (and a level's HUD)
//   mouse <dx> <dy>           move the mouse for one frame (the axes "Mouse X" and "Mouse Y"); its buttons
//                             are the keys "mouse 0" (left) and "mouse 1" (right): hold mouse 1, release mouse 1
//   axis <name> <value>|off   hold an input axis ("Horizontal", "Vertical") at a value, or let it go
//   touch <id> <phase> <x> <y>  a finger on the screen (pixels from the bottom left): began, moved, stationary, ended
//   player                    print the player in a level: where, camera, weapons and ammunition, health
//   send <object path> <method>  a message from outside the program (the platform's): calls the method of
//                             the object's scripts (SendMessage), e.g. send MainMenu OpenResourcesFail
// Blank lines and lines starting with # are skipped.
public static class Commands
{
	public const float Step = 0.02f;

	public static void Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait": Host.Run(Number(arg), Step); return;
			case "key": Input.PressKey(arg); break;
			case "hold": Input.HoldKey(arg); break;
			case "release": Input.ReleaseKey(arg); break;
			case "click": Click(arg); break;
			case "pick": With<Dropdown>(Path(arg), d => d.value = (int)Number(Last(arg))); break;
			case "slide": With<Slider>(Path(arg), s => s.value = Number(Last(arg))); break;
			case "toggle": With<Toggle>(Path(arg), t => t.isOn = Last(arg) == "on"); break;
			case "show": ScreenReport.Show(); return;
			case "mouse": Input.SetAxis("Mouse X", Number(Word(arg, 0))); Input.SetAxis("Mouse Y", Number(Word(arg, 1))); break;
			case "axis": if (Last(arg) == "off") Input.ClearAxis(Path(arg)); else Input.SetAxis(Path(arg), Number(Last(arg))); break;
			case "touch": Finger(arg); break;
			case "player": PlayerReport.Show(); return;
			case "send": With<Transform>(Path(arg), t => t.gameObject.SendMessage(Last(arg))); break;
			default: Host.Say("[host] unknown command: " + line); return;
		}
		Host.Frame(Step);
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static string Path(string arg) { return arg.Substring(0, arg.LastIndexOf(' ')); }

	static string Last(string arg) { return arg.Substring(arg.LastIndexOf(' ') + 1); }

	static string Word(string arg, int n) { return arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[n]; }

	/// <summary>Puts finger id on the screen, moves it (the move since its last place) or lifts it.</summary>
	static void Finger(string arg)
	{
		int id = (int)Number(Word(arg, 0));
		var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), Word(arg, 1), true);
		var position = new Vector2(Number(Word(arg, 2)), Number(Word(arg, 3)));
		Vector2 last = position;
		foreach (Touch t in Input.touches)
			if (t.fingerId == id) last = t.position;
		Input.SetTouch(new Touch { fingerId = id, phase = phase, position = position, deltaPosition = position - last, deltaTime = Step, tapCount = 1 });
	}

	/// <summary>Clicks the button at that path, as a player's click would reach it.</summary>
	public static void Click(string path)
	{
		With<Button>(path, b =>
		{
			if (b.interactable) b.onClick.Invoke();
			else Host.Say("[host] " + path + " is not interactable");
		});
	}

	static void With<T>(string path, Action<T> act) where T : Component
	{
		GameObject go = GameObject.Find(path);
		T widget = go != null ? go.GetComponent<T>() : null;
		if (widget == null) Host.Say("[host] no active " + typeof(T).Name + " at " + path);
		else act(widget);
	}
}

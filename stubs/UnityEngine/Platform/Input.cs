// Stand-in for the Unity engine: Input, fed by the host. Keys go by Unity's names ("f", "space", "left shift",
// "escape", "mouse 0"); a pressed key is down for one frame, held until released; touches move from Began to
// Stationary and Ended touches go away after their frame; mouse movement lasts one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, LeftShift = 304, Joystick1Button1 = 351, Joystick1Button10 = 360
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		static readonly HashSet<string> up = new HashSet<string>();
		static readonly HashSet<string> tapped = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touchList = new List<Touch>();

		static string Name(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.Escape: return "escape";
				case KeyCode.LeftShift: return "left shift";
				default:
					string s = key.ToString();
					return s.StartsWith("Joystick1Button") ? "joystick 1 button " + s.Substring(15) : s.ToLowerInvariant();
			}
		}

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }
		public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }

		// Axes: a value the host set, else the keys Unity's default input settings give them.
		public static float GetAxis(string axisName)
		{
			if (axes.TryGetValue(axisName, out float v)) return v;
			switch (axisName)
			{
				case "Horizontal": return KeyAxis("d", "right", "a", "left");
				case "Vertical": return KeyAxis("w", "up", "s", "down");
				default: return 0f;
			}
		}

		static float KeyAxis(string pos, string pos2, string neg, string neg2)
		{
			return (held.Contains(pos) || held.Contains(pos2) ? 1f : 0f) - (held.Contains(neg) || held.Contains(neg2) ? 1f : 0f);
		}

		public static Touch[] touches { get { return touchList.ToArray(); } }

		// ---- the host's side ----

		/// <summary>Presses a key: down this frame, released at the end of it.</summary>
		public static void PressKey(string name)
		{
			HoldKey(name);
			tapped.Add(name);
		}

		public static void HoldKey(string name)
		{
			if (held.Add(name)) down.Add(name);
		}

		public static void ReleaseKey(string name)
		{
			if (held.Remove(name)) up.Add(name);
		}

		/// <summary>Sets an axis ("Horizontal", "Mouse X"...); "Mouse X" and "Mouse Y" last one frame.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void ClearAxis(string axisName) { axes.Remove(axisName); }

		/// <summary>Puts a touch on the screen, or moves or lifts the touch with that finger id.</summary>
		public static void SetTouch(Touch touch)
		{
			int i = touchList.FindIndex(t => t.fingerId == touch.fingerId);
			if (i >= 0) touchList[i] = touch;
			else touchList.Add(touch);
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			foreach (string key in tapped)
				if (held.Remove(key)) up.Add(key);
			tapped.Clear();
			axes.Remove("Mouse X");
			axes.Remove("Mouse Y");
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touchList[i] = t;
			}
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			tapped.Clear();
			axes.Clear();
			touchList.Clear();
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}
}

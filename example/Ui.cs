using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Builds scene objects in code as a scene file would hold them: UI objects carry a RectTransform,
// a widget's label is a child Text, and buttons are wired to the scripts' methods.
public static class Ui
{
	public static GameObject Object(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Object(name, parent, typeof(RectTransform)).AddComponent<T>();
	}

	public static Transform Panel(string name, Transform parent, bool active = true)
	{
		GameObject go = Object(name, parent, typeof(RectTransform));
		go.SetActive(active);
		return go.transform;
	}

	public static Text Label(string name, Transform parent, string text)
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		return Add<Image>(name, parent);
	}

	public static Button Button(string name, Transform parent, string label, UnityAction onClick)
	{
		Button b = Add<Button>(name, parent);
		if (label != null) Label("Text", b.transform, label);
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Slider Slider(string name, Transform parent, float min, float max)
	{
		Slider s = Add<Slider>(name, parent);
		s.minValue = min;
		s.maxValue = max;
		return s;
	}

	public static Toggle Toggle(string name, Transform parent, string label)
	{
		Toggle t = Add<Toggle>(name, parent);
		Label("Label", t.transform, label);
		return t;
	}

	public static Dropdown Dropdown(string name, Transform parent, params string[] options)
	{
		Dropdown d = Add<Dropdown>(name, parent);
		foreach (string o in options) d.options.Add(new Dropdown.OptionData(o));
		return d;
	}

	/// <summary>A loading splash's "Black" panel: the black image, the level's picture and the loading text.</summary>
	public static void SplashPanel(Transform canvas, out Image black, out Image picture, out Text text)
	{
		Transform panel = Panel("Black", canvas);
		black = panel.gameObject.AddComponent<Image>();
		black.color = Color.black;
		picture = Image("Picture", panel);
		text = Label("Text", panel, "");
	}

	/// <summary>The splash pictures, one per build index.</summary>
	public static Sprite[] Splashes()
	{
		var splashes = new Sprite[Scenes.FinalMovie + 1];
		for (int i = 0; i < splashes.Length; i++) splashes[i] = Sprite("Splash" + i);
		return splashes;
	}

	/// <summary>A blank placeholder for art the scene would hold.</summary>
	public static Sprite Sprite(string name) { return new Sprite { name = name }; }
}

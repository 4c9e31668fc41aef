using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh stand-in engine for each test: no objects, time at zero, PlayerPrefs in a file of its own, and
// the scripts' and scene builders' static fields as a new start of the program has them.
public abstract class EngineTest : System.IDisposable
{
	static List<KeyValuePair<FieldInfo, object>> startStatics;

	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid() + ".txt");

	protected EngineTest()
	{
		Host.Reset();
		RestoreStatics();
		Host.output = TextWriter.Null;
		Host.prefsFile = prefsFile;
	}

	static void RestoreStatics()
	{
		if (startStatics == null)
		{
			startStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Assembly assembly in new[] { typeof(LevelControl).Assembly, typeof(Scenes).Assembly })
				foreach (System.Type type in assembly.GetTypes())
					if (!type.ContainsGenericParameters)
						foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsLiteral && !f.IsInitOnly)
								startStatics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
			return;
		}
		foreach (var start in startStatics) start.Key.SetValue(null, start.Value);
	}

	protected static void Run(float seconds) { Host.Run(seconds, 0.02f); }

	/// <summary>Loads the scene (a story level unless told; with the spec, built from it) and runs 0.1 s;
	/// beforeStart runs once the scene stands, before its first frame.</summary>
	protected static void StartLevel(System.Action beforeStart = null, int scene = 1, LevelSpec spec = null)
	{
		Scenes.Register();
		if (spec != null) Host.RegisterScene(scene, "Level" + scene, () => LevelScene.Build(spec));
		Host.LoadScene(scene);
		beforeStart?.Invoke();
		Run(0.1f);
	}

	/// <summary>An enemy made from its prefab under Resources/Prefabs/Enemies.</summary>
	protected static GameObject Spawn(string kind, Vector3 position, float yaw = 180)
	{
		var prefab = (GameObject)Resources.Load("Prefabs/Enemies/" + kind, typeof(GameObject));
		return (GameObject)Object.Instantiate(prefab, position, Quaternion.Euler(0, yaw, 0));
	}

	protected static void PlacePlayer(Vector3 position, float yaw = 0)
	{
		LevelControl.player.transform.position = position;
		LevelControl.player.transform.rotation = Quaternion.Euler(0, yaw, 0);
	}

	/// <summary>Runs the body where the current culture writes a decimal comma (and a dot between thousands),
	/// then puts the culture back.</summary>
	protected static void WithDecimalComma(System.Action body)
	{
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		System.Globalization.CultureInfo.CurrentCulture = comma;
		try { body(); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	/// <summary>Runs the body with a text file of its own at that path under Resources, removed after.</summary>
	protected static void WithResourceFile(string path, string text, System.Action body)
	{
		string file = Path.Combine(Host.resourcesPath, path);
		File.WriteAllText(file, text);
		try { body(); }
		finally { File.Delete(file); }
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefsFile);
	}
}

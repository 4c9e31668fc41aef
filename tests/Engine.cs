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

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefsFile);
	}
}

using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh stand-in engine for each test: no objects, time at zero, PlayerPrefs in a file of its own.
public abstract class EngineTest : System.IDisposable
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid() + ".txt");

	protected EngineTest()
	{
		Host.Reset();
		Host.output = TextWriter.Null;
		Host.prefsFile = prefsFile;
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefsFile);
	}
}

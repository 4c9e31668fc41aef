using System;
using UnityEngine;

// The start: builds the scene the engine would load first (the main menu), runs frames and takes its
// input from standard input, one command a line (see Commands). The PLATFORM environment variable names
// the platform (Application.platform) the program plays, e.g. Android.
public static class Program
{
	public static int Main(string[] args)
	{
		Host.output = Console.Out;
		Scenes.Register();
		RuntimePlatform platform;
		if (Enum.TryParse(Environment.GetEnvironmentVariable("PLATFORM"), out platform)) Application.platform = platform;
		Host.LoadScene(Scenes.Menu);
		Host.Frame(Commands.Step);
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
			Commands.Run(line);
		return 0;
	}
}

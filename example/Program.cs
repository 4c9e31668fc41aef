using System;
using UnityEngine;

// The start: builds the scene the engine would load first (the main menu), runs frames and takes its
// input from standard input, one command a line (see Commands).
public static class Program
{
	public static int Main(string[] args)
	{
		Host.output = Console.Out;
		Scenes.Register();
		Host.LoadScene(Scenes.Menu);
		Host.Frame(Commands.Step);
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
			Commands.Run(line);
		return 0;
	}
}

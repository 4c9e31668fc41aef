using UnityEngine;

// The build settings: the scenes the scripts load by index, and the builders this host has for them.
public static class Scenes
{
	public const int Menu = 0;
	public const int Arena = 7;
	public const int FinalMovie = 8;

	public static void Register()
	{
		Host.RegisterScene(Menu, "MainMenu", MenuScene.Build);
		for (int level = 1; level <= 6; level++)
			Host.RegisterScene(level, "Level" + level, LevelScene.Build);
		Host.RegisterScene(Arena, "Arena", ArenaScene.Build);
		Host.RegisterScene(FinalMovie, "FinalMovie", BuildFinalMovie);
	}

	/// <summary>The scene the last level's end loads: a camera with MoviePlayer, which plays the final
	/// movie and goes back to the menu.</summary>
	public static void BuildFinalMovie()
	{
		ScreenReport.extra = null;
		Ui.Object("MovieCamera", null, typeof(Camera), typeof(AudioListener), typeof(MoviePlayer));
	}
}

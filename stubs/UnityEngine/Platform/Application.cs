// Stand-in for the Unity engine: Application, Screen, Cursor, QualitySettings and Handheld. What would reach
// the device (a URL, a movie, a screenshot, quitting) is printed to the host's output instead.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// A settable field fixed at LinuxPlayer here; in Unity, platform is read-only and reports
		/// the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
		public static string version { get; set; } = "1.0";
		public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(int index) { Host.RequestLoad(index); }

		public static void Quit()
		{
			Host.Say("[app] quit");
			Host.quitRequested = true;
		}

		public static void OpenURL(string url) { Host.Say("[app] open URL " + url); }

		public static void CaptureScreenshot(string filename, int superSize)
		{
			Host.Say("[app] screenshot " + filename + " (size x" + Math.Max(1, superSize) + ", a blank image)");
			try
			{
				string dir = Path.GetDirectoryName(filename);
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				File.WriteAllBytes(filename, new byte[0]);
			}
			catch (Exception e)
			{
				Host.Say("[app] screenshot not written: " + e.Message);
			}
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 800;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen argument is ignored here; Unity also switches fullscreen mode.
			Screen.width = width;
			Screen.height = height;
			Host.Say("[screen] resolution " + width + "x" + height);
		}
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class QualitySettings
	{
		static int level = 1;

		public static int GetQualityLevel() { return level; }

		/// <summary>
		/// Stores any index as given and ignores applyExpensiveChanges, so no quality settings
		/// change.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public enum FullScreenMovieControlMode { Full = 0, Hidden = 3 }

	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Host.Say("[movie] " + path + " (no video here)");
			return true;
		}
	}
}

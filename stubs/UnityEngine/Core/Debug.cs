// Stand-in for the Unity engine: Debug, which writes to the host's output; errors are also kept for tests.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.Say(Text(message)); }

		public static void LogWarning(object message) { Host.Say("Warning: " + Text(message)); }

		public static void LogError(object message)
		{
			Host.errors.Add(Text(message));
			Host.Say("Error: " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Host.errors.Add(exception.GetType().Name + ": " + exception.Message);
			Host.Say("Exception: " + exception);
		}

		/// <summary>
		/// The DrawLine and DrawRay methods are empty here; Unity draws these lines in the Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		public static void Break() { Host.Say("[debug] Debug.Break: the editor would pause here"); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}

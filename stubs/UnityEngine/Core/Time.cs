// Stand-in for the Unity engine: Time, advanced by the host in steps of its choosing so that runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		static float scaledTime, unscaledTime, fixedTimeValue, frameDelta, fixedStep;
		static bool inFixed;

		public static float time { get { return inFixed ? fixedTimeValue : scaledTime; } }
		public static float deltaTime { get { return inFixed ? fixedStep : frameDelta * timeScale; } }
		/// <summary>
		/// This advances only by the host's frame steps, not by wall-clock time as in Unity, so
		/// runs repeat exactly.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void BeginFrame(float dt)
		{
			frameDelta = dt;
			unscaledTime += dt;
			scaledTime += dt * timeScale;
			frameCount++;
		}

		internal static void BeginFixed(float step)
		{
			inFixed = true;
			fixedStep = step;
			fixedTimeValue += step;
		}

		internal static void EndFixed() { inFixed = false; }

		internal static void Reset()
		{
			scaledTime = unscaledTime = fixedTimeValue = frameDelta = 0f;
			inFixed = false;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}

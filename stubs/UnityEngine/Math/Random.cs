// Stand-in for the Unity engine: Random, a seedable random source. Only the members the game scripts call.
namespace UnityEngine
{
	// Starts from seed 0 so that runs repeat; InitState reseeds.
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) => rng = new System.Random(seed);

		// Both ends may come out.
		public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();

		// max is left out; when max < min the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (max > min) return rng.Next(min, max);
			if (max == min) return min;
			return max + 1 + rng.Next(0, min - max);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}

// Stands in for the Unity engine: Random, on System.Random.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_Random = new System.Random();

		// A float in [min, max] (both ends included, as the engine's).
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }

		// An int in [min, max) (max excluded, as the engine's); min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
	}
}

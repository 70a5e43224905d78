// Stands in for the Unity engine: Random (a seeded System.Random).
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_Random = new System.Random();

		public static int seed
		{
			set { s_Random = new System.Random(value); }
		}

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		// A float in [min, max] (both ends included, as the engine's).
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }

		// An int in [min, max) (max excluded, as the engine's); min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

		public static float value { get { return (float)s_Random.NextDouble(); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}

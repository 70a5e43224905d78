// Stands in for the Unity engine: Time. The frame loop (EngineHost.Frame) advances it by a fixed step; timeScale
// scales time and deltaTime, the unscaled values and realtimeSinceStartup follow the step unscaled.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static float s_Time;
		internal static float s_UnscaledTime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_FixedTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float step)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = step;
			s_UnscaledTime += step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}
	}
}

// Stands in for the Unity engine: Input. There is no device here: no key or button is ever down and the axes rest
// at zero. The touches are the ones that the host puts on the screen (EngineHost.SetTouches: the Player's finger).
// Input.location is the phone's location service (SystemInfo.cs), whose location the host's user sets (the
// Player's `location`).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		internal static Touch[] s_Touches = new Touch[0];

		public static bool GetKeyUp(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) throw new System.ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static LocationService location { get; } = new LocationService();
	}
}

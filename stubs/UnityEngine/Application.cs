// Stands in for the Unity engine: Application (paths under the data folder that EngineHost sets, LoadLevel that
// empties the scene but for DontDestroyOnLoad objects since scenes are not written, Quit that sets a flag that the
// Player reads, the log callbacks) and Screen.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_Handler;
		internal static bool s_Quit;

		public static void RegisterLogCallback(LogCallback handler) { s_Handler = handler; }

		internal static void Report(string condition, string stack, LogType type)
		{
			LogCallback h = s_Handler;
			if (h != null) h(condition, stack, type);
		}

		internal static string Folder(string sub)
		{
			string p = Path.Combine(EngineHost.DataFolder, sub);
			Directory.CreateDirectory(p);
			return p;
		}

		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("data"); } }
		public static string streamingAssetsPath { get { return Folder("streaming"); } }

		// This machine: a desktop player, not the editor.
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string absoluteURL { get { return ""; } }
		public static int targetFrameRate { get; set; } = -1;

		// No browser here: the URL goes to the log.
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit() { s_Quit = true; }

		public static void LoadLevel(string name) { Scene.UnloadLevel(); }

		// The level is loaded at the end of the frame on which it was asked for; the operation is then done.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.AtEndOfFrame(delegate
			{
				Scene.UnloadLevel();
				op.Complete();
				return true;
			});
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3,
		AutoRotation = 5
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}
}

// Stands in for the Unity engine: Application (paths under the data folder that EngineHost sets, LoadLevel that
// empties the scene but for DontDestroyOnLoad objects since scenes are not written, Quit that sets a flag that the
// Player reads, the log callbacks) and Screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21,
		Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
		Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
		Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
		Unknown = 42
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_Handler;
		internal static bool s_Quit;
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel;

		public static event LogCallback logMessageReceived;

		public static void RegisterLogCallback(LogCallback handler) { s_Handler = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_Handler = handler; }

		internal static void Report(string condition, string stack, LogType type)
		{
			LogCallback h = s_Handler;
			if (h != null) h(condition, stack, type);
			LogCallback e = logMessageReceived;
			if (e != null) e(condition, stack, type);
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

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get; internal set; }
		public static bool isFocused { get { return true; } }
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseTraditional;
		public static string version { get; set; } = "1.0";
		public static string absoluteURL { get { return ""; } }
		public static string unityVersion { get { return "4.6.0"; } }
		public static string bundleIdentifier { get; set; } = "com.example.game";
		public static string identifier { get { return bundleIdentifier; } }
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static int levelCount { get { return 1; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return false; } }

		// The URLs that the code opens are kept, in order, for the host to read.
		internal static readonly List<string> s_OpenedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			s_OpenedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit() { s_Quit = true; }

		public static void CancelQuit() { s_Quit = false; }

		static void Loaded(string name, int index)
		{
			Scene.UnloadLevel();
			s_LoadedLevelName = name ?? "";
			s_LoadedLevel = index;
			Time.s_LevelLoadTime = Time.time;
		}

		public static void LoadLevel(string name) { Loaded(name, 0); }
		public static void LoadLevel(int index) { Loaded(index.ToString(), index); }

		public static void LoadLevelAdditive(string name) { }
		public static void LoadLevelAdditive(int index) { }

		// The level is loaded at the end of the frame on which it was asked for; the operation is then done.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			isLoadingLevel = true;
			EngineHost.AtEndOfFrame(delegate
			{
				if (!op.allowSceneActivation) return false;
				Loaded(name, 0);
				isLoadingLevel = false;
				op.Complete();
				return true;
			});
			return op;
		}

		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(index.ToString()); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }

		public static void ExternalCall(string functionName, params object[] args) { }

		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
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
		public static float dpi { get; set; } = 160f;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}

		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
	}
}

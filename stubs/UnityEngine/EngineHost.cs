// Stands in for the Unity engine: the host's side of the engine. The Player and the tests drive the engine only
// through this class: they set the folders, run frames, put fingers on the screen, read the quit flag, look at the
// scene's root objects, and reset the engine between tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<Func<bool>> s_EndOfFrame = new List<Func<bool>>();
		static bool s_QuitSent;

		// The data folder: Application.persistentDataPath (DataFolder/persistent), temporaryCachePath
		// (DataFolder/cache), dataPath and streamingAssetsPath live under it, and PlayerPrefs' file PlayerPrefs.txt.
		public static string DataFolder { get; set; } = Path.Combine(Path.GetTempPath(), "engine-data");

		// The folder that Resources.Load reads: the project's src/Assets/Resources.
		public static string ResourcesFolder { get; set; } = "";

		// Seconds of game time that one Frame() adds (before timeScale).
		public static float FrameStep { get; set; } = 1f / 30f;

		// Debug.Log and the engine's own messages go to the console's error stream while this is on.
		public static bool LogEnabled { get; set; } = true;

		// Set by Application.Quit; at the end of that frame every behaviour hears OnApplicationQuit.
		public static bool QuitRequested { get { return Application.s_Quit; } }

		// The root objects of the scene, in the order they became roots (made, or taken from their parent).
		public static GameObject[] RootObjects() { return Scene.Roots().ToArray(); }

		// Runs one frame: Time advances by FrameStep, then Start for new behaviours, FixedUpdate per fixed step, the
		// trigger messages, Update, due Invokes, coroutines, LateUpdate, end-of-frame coroutines, end-of-frame engine
		// work (level loads) and the destroys.
		public static void Frame()
		{
			Time.Advance(FrameStep);
			Scene.RunFrame();
			foreach (Func<bool> f in s_EndOfFrame.ToArray())
			{
				bool done;
				try { done = f(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; }
				if (done) s_EndOfFrame.Remove(f);
			}
			Scene.RunDestroys();
			if (Application.s_Quit && !s_QuitSent)
			{
				s_QuitSent = true;
				Scene.SendQuit();
			}
		}

		// Runs n frames.
		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		// Back to an empty scene at time zero: every object destroyed (with OnDisable/OnDestroy), coroutines, Invokes,
		// trigger contacts, touches and pending loads dropped, the quit flag cleared, PlayerPrefs read again from the
		// data folder on next use.
		public static void Reset()
		{
			s_EndOfFrame.Clear();
			Scene.Reset();
			Triggers.Reset();
			Time.Reset();
			Application.s_Quit = false;
			s_QuitSent = false;
			Input.s_Touches = new Touch[0];
			PlayerPrefs.Forget();
			Resources.Forget();
		}

		// The fingers on the screen: what Input reports (touchCount, GetTouch) from the next frame on, until set again
		// (none: no finger on the screen).
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }

		// Engine work to do at the end of each frame until it answers true (level loads, downloads finishing).
		internal static void AtEndOfFrame(Func<bool> work) { s_EndOfFrame.Add(work); }
	}
}

// Stands in for the Unity player, the host program: it makes the objects that the start scene holds (the scene
// itself is not written), runs the engine's frames in real time until told to quit, and takes the user's input a
// line at a time, from the console or from a file (--input FILE):
//   screen                      each visible UI under the UI root, with the text of its active labels and inputs
//   click UIName.Method path    a tap on the object at path under that UI: refused (a line starting with "!") when
//                               it is missing, hidden or not wired to Method; else it runs the object's wiring as
//                               NGUI does on a tap (see Click)
//   type UIName.path text       sets the value of the input at path under that UI
//   drag UIName.path dx dy      a finger drag of the draggable object (UIDragObject) at path under that UI: it
//                               moves by dx, dy when its UIDragObject is enabled
//   location LAT LON            the phone's location is on, at these degrees (Input.location); `location off`
//                               turns it off (a fix being taken then fails)
//   wait N                      lets N frames pass
//   quit
// A few frames pass after each command, so that what it started goes on. End of input quits too.
// Settings: --patch URL (the patch host, RMSGlobal.HTTP_PATH), --data DIR (persistentDataPath and the
// PlayerPrefs file), --resources DIR (what Resources.Load reads; default src/Assets/Resources of this tree).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	const int FramesAfterCommand = 3;

	static Transform uiRoot;

	public static int Main(string[] args)
	{
		string patch = "http://127.0.0.1:8100/";
		string data = Path.Combine(Path.GetTempPath(), "player-data");
		string resources = null;
		string input = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--patch": patch = args[i + 1]; break;
				case "--data": data = args[i + 1]; break;
				case "--resources": resources = args[i + 1]; break;
				case "--input": input = args[i + 1]; break;
				default: Console.Error.WriteLine("Player: unknown setting " + args[i]); return 2;
			}
		}
		if (args.Length % 2 != 0)
		{
			Console.Error.WriteLine("usage: Player [--patch URL] [--data DIR] [--resources DIR] [--input FILE]");
			return 2;
		}
		Console.OutputEncoding = Encoding.UTF8;

		RMSGlobal.HTTP_PATH = patch.EndsWith("/") ? patch : patch + "/";
		Directory.CreateDirectory(data);
		EngineHost.DataFolder = Path.GetFullPath(data);
		EngineHost.ResourcesFolder = Path.GetFullPath(resources ?? FindResources());

		MakeStartScene();

		BlockingCollection<string> commands = new BlockingCollection<string>();
		TextReader reader = input != null ? new StreamReader(input, Encoding.UTF8) : Console.In;
		Thread readerThread = new Thread(() =>
		{
			string line;
			while ((line = reader.ReadLine()) != null)
				commands.Add(line);
			commands.Add("quit");
		});
		readerThread.IsBackground = true;
		readerThread.Start();

		// Frames run in real time: the engine's clock (timeouts, WaitForSeconds) keeps pace with the downloads and
		// the game server, which run on their own threads.
		Stopwatch clock = Stopwatch.StartNew();
		int framesToWait = 0;
		while (!EngineHost.QuitRequested)
		{
			string line;
			if (framesToWait == 0 && commands.TryTake(out line))
			{
				if (!Run(line.Trim(), ref framesToWait))
					break;
			}
			double ahead = Time.unscaledTime - clock.Elapsed.TotalSeconds;
			if (ahead > 0)
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
			EngineHost.Frame();
			if (framesToWait > 0)
				framesToWait--;
		}
		return 0;
	}

	/// <summary>src/Assets/Resources of the tree that holds this program (found from its folder upwards).</summary>
	static string FindResources()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string path = Path.Combine(dir.FullName, "src", "Assets", "Resources");
			if (Directory.Exists(path))
				return path;
		}
		return Path.Combine("src", "Assets", "Resources");
	}

	/// <summary>
	/// What the start scene holds: the UI root (UIRoot with the UI camera, and UIs, which keeps the root across
	/// scene loads and parents the UIs that it loads to UIRoot.list[0]), the main camera, the model builders and
	/// Main with its two logo textures. Scenes are not written, so the main camera that each scene would bring is
	/// kept across loads.
	/// </summary>
	static void MakeStartScene()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject uiCamera = new GameObject("Camera");
		uiCamera.transform.parent = root.transform;
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		root.AddComponent<UIs>();
		uiRoot = root.transform;

		GameObject logoBG = new GameObject("texture_LogoBG");
		logoBG.transform.parent = root.transform;
		GameObject logo = new GameObject("texture_Logo");
		logo.transform.parent = root.transform;

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		UnityEngine.Object.DontDestroyOnLoad(camera);

		// The model builders, which keep themselves across loads: CombineManager (its object holds the combined
		// models) and HepAtlas (its camera draws the parts' textures into one atlas, with copies of its module).
		new GameObject("CombineManager").AddComponent<CombineManager>();
		GameObject atlas = new GameObject("HepAtlas");
		GameObject atlasCamera = new GameObject("Camera");
		atlasCamera.transform.parent = atlas.transform;
		GameObject module = new GameObject("TextureModule");
		module.transform.parent = atlas.transform;
		module.AddComponent<MeshFilter>();
		module.AddComponent<MeshRenderer>();
		module.SetActive(false);
		HepAtlas hepAtlas = atlas.AddComponent<HepAtlas>();
		hepAtlas.myCamera = atlasCamera.AddComponent<Camera>();
		hepAtlas.textureModule = module.transform;

		GameObject main = new GameObject("Main");
		Main component = main.AddComponent<Main>();
		component.texture_LogoBG = logoBG.AddComponent<UITexture>();
		component.texture_Logo = logo.AddComponent<UITexture>();
	}

	/// <summary>Runs one command; false for quit.</summary>
	static bool Run(string line, ref int framesToWait)
	{
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		framesToWait = FramesAfterCommand;
		try
		{
			switch (words[0])
			{
				case "screen":
					ShowScreen();
					break;
				case "click":
					Click(rest);
					break;
				case "type":
					TypeText(rest);
					break;
				case "drag":
					Drag(rest);
					break;
				case "location":
					SetLocation(rest);
					break;
				case "wait":
					int frames;
					if (!int.TryParse(rest, out frames) || frames < 0)
						throw new ArgumentException("wait takes a number of frames");
					framesToWait = frames;
					break;
				case "quit":
					return false;
				default:
					throw new ArgumentException("unknown command " + words[0] + " (screen, click, type, drag, location, wait, quit)");
			}
		}
		catch (Exception e)
		{
			Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			Console.WriteLine("! " + inner.GetType().Name + ": " + inner.Message);
		}
		Console.Out.Flush();
		return true;
	}

	static void ShowScreen()
	{
		Console.WriteLine("-- screen (frame " + Time.frameCount + ")");
		for (int i = 0; i < uiRoot.childCount; i++)
		{
			Transform ui = uiRoot.GetChild(i);
			if (!ui.gameObject.activeInHierarchy || ui.GetComponent<UIController>() == null)
				continue;
			Console.WriteLine("[" + ui.name + "]");
			foreach (UILabel label in ui.GetComponentsInChildren<UILabel>())
			{
				if (!string.IsNullOrEmpty(label.text))
					Console.WriteLine("  " + PathOf(label.transform, ui) + ": " + label.text.Replace("\n", "\n    "));
			}
			foreach (UIInput field in ui.GetComponentsInChildren<UIInput>())
				Console.WriteLine("  " + PathOf(field.transform, ui) + " = \"" + field.value + "\"");
			StringBuilder actions = new StringBuilder();
			Component controller = ui.GetComponent(ui.name);
			if (controller != null)
			{
				foreach (MethodInfo method in controller.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (method.ReturnType == typeof(void) && method.GetParameters().Length == 0 && !method.IsSpecialName)
						actions.Append(' ').Append(method.Name);
				}
			}
			if (actions.Length > 0)
				Console.WriteLine("  (methods:" + actions + ")");
		}
		Console.WriteLine("-- end");
	}

	static string PathOf(Transform t, Transform top)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null && p != top; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}

	/// <summary>The UI object under the root (UIs names each after its controller type), and its controller.</summary>
	static Transform FindUI(string name, out Component controller)
	{
		Transform ui = uiRoot.Find(name);
		if (ui == null)
			throw new ArgumentException("no UI " + name + " under the UI root");
		controller = ui.GetComponent(name);
		if (controller == null)
			throw new ArgumentException(name + " has no " + name + " component");
		return ui;
	}

	/// <summary>
	/// A tap on the object at path under the UI, as NGUI's UICamera makes it: refused when the object is missing,
	/// hidden, or its wiring calls no method of that name; else the object gets OnPress(true), OnPress(false) and
	/// OnClick, as each of its components takes them (UIEventTrigger, UIButton and UIToggle run their event lists
	/// with their current set; an object with its own OnClick gets the message). An input's tap is its submit.
	/// </summary>
	static void Click(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length > 0 ? words[0].IndexOf('.') : -1;
		if (dot <= 0 || words.Length != 2)
			throw new ArgumentException("click UIName.Method path");
		Component controller;
		Transform ui = FindUI(words[0].Substring(0, dot), out controller);
		string methodName = words[0].Substring(dot + 1);
		Transform target = ui.Find(words[1]);
		if (target == null)
			throw new ArgumentException("no " + words[1] + " under " + ui.name);
		if (!target.gameObject.activeInHierarchy)
			throw new ArgumentException(words[1] + " under " + ui.name + " is hidden");
		UIInput field = target.GetComponent<UIInput>();
		if (field != null && Calls(field.onSubmit, methodName))
		{
			field.Submit();
			return;
		}
		if (!Wired(target, methodName))
			throw new ArgumentException(words[1] + " under " + ui.name + " is not wired to " + methodName);
		Send(target, "OnPress", true);
		Send(target, "OnPress", false);
		Send(target, "OnClick", null);
	}

	/// <summary>Whether what a tap on the object runs calls the method.</summary>
	static bool Wired(Transform target, string method)
	{
		foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
		{
			if (!c.isActiveAndEnabled)
				continue;
			UIEventTrigger trigger = c as UIEventTrigger;
			UIButton button = c as UIButton;
			UIToggle toggle = c as UIToggle;
			if (trigger != null ? Calls(trigger.onClick, method) || Calls(trigger.onPress, method) || Calls(trigger.onRelease, method)
				: button != null ? button.isEnabled && Calls(button.onClick, method)
				: toggle != null ? Calls(toggle.onChange, method)
				: (method == "OnClick" || method == "OnPress") && c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) != null)
				return true;
		}
		return false;
	}

	/// <summary>Whether a delegate of the list calls the method (by name, or a lambda written in it).</summary>
	static bool Calls(System.Collections.Generic.List<EventDelegate> list, string method)
	{
		return list.Exists(d => d != null && d.methodName != null && (d.methodName == method || d.methodName.StartsWith("<" + method + ">")));
	}

	/// <summary>The message to each component of the object that has a method of that name.</summary>
	static void Send(Transform target, string message, object argument)
	{
		foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m != null && m.GetParameters().Length == (argument == null ? 0 : 1) && c != null)
				m.Invoke(c, argument == null ? null : new[] { argument });
		}
	}

	static void Drag(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length == 3 ? words[0].IndexOf('.') : -1;
		float dx, dy;
		if (dot <= 0 || !float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dx) || !float.TryParse(words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dy))
			throw new ArgumentException("drag UIName.path dx dy");
		Component controller;
		Transform ui = FindUI(words[0].Substring(0, dot), out controller);
		Transform target = ui.Find(words[0].Substring(dot + 1));
		UIDragObject drag = target != null ? target.GetComponent<UIDragObject>() : null;
		if (drag == null)
			throw new ArgumentException("nothing draggable at " + words[0].Substring(dot + 1) + " under " + ui.name);
		if (drag.enabled)
			target.localPosition += new Vector3(dx, dy, 0);
	}

	static void SetLocation(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float latitude, longitude;
		if (words.Length == 1 && words[0] == "off")
			Input.location.TurnOff();
		else if (words.Length == 2 && float.TryParse(words[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out latitude) && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out longitude))
			Input.location.SetLocation(latitude, longitude);
		else
			throw new ArgumentException("location LAT LON | location off");
	}

	static void TypeText(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length > 0 ? words[0].IndexOf('.') : -1;
		if (dot <= 0)
			throw new ArgumentException("type UIName.path text");
		Component controller;
		Transform ui = FindUI(words[0].Substring(0, dot), out controller);
		string path = words[0].Substring(dot + 1);
		Transform target = ui.Find(path);
		UIInput field = target != null ? target.GetComponent<UIInput>() : null;
		if (field == null)
			throw new ArgumentException("no input at " + path + " under " + ui.name);
		field.value = words.Length > 1 ? words[1] : string.Empty;
	}
}

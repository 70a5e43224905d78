// Stands in for the Unity player, the host program: it makes the objects that the start scene holds (the scene
// itself is not written), runs the engine's frames in real time until told to quit, and takes the user's input a
// line at a time, from the console or from a file (--input FILE):
//   screen                      each visible UI under the UI root, with the text of its active labels and inputs
//   click UIName.Method [path]  what a tap on the prefab's wiring does: the trigger or button at path under that UI
//                               is made current (UIEventTrigger.current / UIButton.current) and the UI's public
//                               method runs; a method of one parameter gets what the wiring passes (see ArgumentOf),
//                               or its default value when it has one (as an unset event parameter)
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

	static void Click(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length > 0 ? words[0].IndexOf('.') : -1;
		if (dot <= 0)
			throw new ArgumentException("click UIName.Method [path]");
		Component controller;
		Transform ui = FindUI(words[0].Substring(0, dot), out controller);
		string methodName = words[0].Substring(dot + 1);
		MethodInfo method = controller.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
		if (method == null)
			method = Array.Find(controller.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance), m => m.Name == methodName && m.GetParameters().Length == 1 && (words.Length > 1 || m.GetParameters()[0].IsOptional));
		if (method == null)
			throw new ArgumentException(controller.GetType().Name + " has no public method " + methodName + "()");

		UIEventTrigger trigger = null;
		UIButton button = null;
		if (words.Length > 1)
		{
			Transform target = ui.Find(words[1].Trim());
			if (target == null)
				throw new ArgumentException("no " + words[1].Trim() + " under " + ui.name);
			trigger = target.GetComponent<UIEventTrigger>();
			button = target.GetComponent<UIButton>();
			if (trigger == null && button == null)
				throw new ArgumentException(words[1].Trim() + " has no UIEventTrigger or UIButton");
		}
		UIEventTrigger previousTrigger = UIEventTrigger.current;
		UIButton previousButton = UIButton.current;
		UIEventTrigger.current = trigger;
		UIButton.current = button;
		try
		{
			ParameterInfo[] parameters = method.GetParameters();
			method.Invoke(controller, parameters.Length == 0 ? null : new[] { parameters[0].IsOptional ? parameters[0].DefaultValue : ArgumentOf(ui.Find(words[1].Trim()), parameters[0].ParameterType, controller.GetType().Assembly) });
		}
		finally
		{
			UIEventTrigger.current = previousTrigger;
			UIButton.current = previousButton;
		}
	}

	/// <summary>
	/// The argument that the prefab's wiring passes (an event delegate's parameter naming a component or its
	/// field): from the tapped object up, the first component of the parameter's type, or the value of the first
	/// public field or property of that type of a component of the game's own classes.
	/// </summary>
	static object ArgumentOf(Transform target, Type type, Assembly game)
	{
		for (Transform t = target; t != null; t = t.parent)
		{
			foreach (Component c in t.GetComponents<Component>())
			{
				if (type.IsInstanceOfType(c))
					return c;
				if (c.GetType().Assembly != game)
					continue;
				foreach (MemberInfo member in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
				{
					if (member is FieldInfo && ((FieldInfo)member).FieldType == type)
						return ((FieldInfo)member).GetValue(c);
					if (member is PropertyInfo && ((PropertyInfo)member).PropertyType == type && ((PropertyInfo)member).GetIndexParameters().Length == 0)
						return ((PropertyInfo)member).GetValue(c);
				}
			}
		}
		throw new ArgumentException("nothing at " + target.name + " or above holds a " + type.Name);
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

// Stands in for the Unity player, the host program: it makes the objects that the start scene holds (the scene
// itself is not written), runs the engine's frames in real time until told to quit, and takes the user's input a
// line at a time, from the console or from a file (--input FILE):
//   screen                      each visible UI under the UI root, with the text of its active labels, inputs and
//                               popup lists (their items); a role's name over its head (UIHUD) shows the screen
//                               point of the role's body, "@ X Y", where a tap hits the role
//   click UIName.Method path [X Y]  a tap on the object at path under that UI, at the screen point X Y (pixels from
//                               the bottom left; without them, the object's own point): refused (a line starting with
//                               "!") when it is missing, hidden or not wired to Method; else it runs the object's
//                               wiring as NGUI does on a tap (see Click)
//   type UIName.path text       sets the value of the input at path under that UI; on a popup list, picks the item
//                               of that text (refused when it has none) and runs its onChange
//   drag UIName.path dx dy      a finger drag of the draggable object (UIDragObject) at path under that UI: it is
//                               pressed, moves by dx, dy when its UIDragObject is enabled and is released; on an
//                               object with none, a finger on the screen (Input's touch) that begins on it, moves by
//                               dx, dy pixels over a few frames and is lifted, with NGUI's press, drag, release and
//                               drop (see Drag)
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
	const int FingerMoveFrames = 10;

	static Transform uiRoot;
	// The finger's touch on each coming frame (Drag), the object that it went down on and whether it moves.
	static readonly System.Collections.Generic.Queue<Touch> finger = new System.Collections.Generic.Queue<Touch>();
	static GameObject pressed;
	static bool fingerMoves;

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
			MoveFinger();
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
		// The UI is laid out in pixels of its root's size, the centre at the root: the camera shows that rectangle, from
		// 10 before the root to 10 past it, and the UI layer only (as NGUI makes its UI camera).
		Camera camera2D = uiCamera.AddComponent<Camera>();
		camera2D.orthographic = true;
		camera2D.orthographicSize = root.GetComponent<UIRoot>().manualHeight * 0.5f;
		camera2D.nearClipPlane = -10f;
		camera2D.farClipPlane = 10f;
		camera2D.cullingMask = 1 << LayerMask.NameToLayer("UI");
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
					Drag(rest, ref framesToWait);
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
			Report(e);
		}
		Console.Out.Flush();
		return true;
	}

	/// <summary>What a command (or what it ran) threw, on a line starting with "!".</summary>
	static void Report(Exception e)
	{
		Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
		Console.WriteLine("! " + inner.GetType().Name + ": " + inner.Message);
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
					Console.WriteLine("  " + PathOf(label.transform, ui) + ": " + label.text.Replace("\n", "\n    ") + RolePoint(label));
			}
			foreach (UIInput field in ui.GetComponentsInChildren<UIInput>())
				Console.WriteLine("  " + PathOf(field.transform, ui) + " = \"" + field.value + "\"");
			foreach (UIPopupList list in ui.GetComponentsInChildren<UIPopupList>())
				Console.WriteLine("  " + PathOf(list.transform, ui) + " = \"" + list.value + "\" (items: " + string.Join(", ", list.items) + ")");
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

	/// <summary>
	/// Beside a role's name over its head: " @ X Y", the screen point (through the main camera) of the middle of the
	/// role's body (its CharacterController), when it is on the screen.
	/// </summary>
	static string RolePoint(UILabel label)
	{
		HUDController hud = null;
		for (Transform t = label.transform; t != null && hud == null; t = t.parent)
			hud = t.GetComponent<HUDController>();
		Camera camera = Camera.main;
		if (hud == null || hud.label_Name != label || hud.self == null || camera == null)
			return string.Empty;
		CharacterController body = hud.self.GetComponent<CharacterController>();
		Vector3 point = camera.WorldToScreenPoint(hud.self.transform.TransformPoint(body != null ? body.center : Vector3.zero));
		if (point.z <= 0 || point.x < 0 || point.x > Screen.width || point.y < 0 || point.y > Screen.height)
			return string.Empty;
		return " @ " + Mathf.RoundToInt(point.x) + " " + Mathf.RoundToInt(point.y);
	}

	/// <summary>The object's own screen point: its position through the UI camera.</summary>
	static Vector2 ScreenPoint(Transform target)
	{
		Vector3 point = UICamera.currentCamera.WorldToScreenPoint(target.position);
		return new Vector2(point.x, point.y);
	}

	static float Number(string word, string usage)
	{
		float value;
		if (!float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
			throw new ArgumentException(usage);
		return value;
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
	/// hidden, or its wiring calls no method of that name; else the touch is at the screen point (given, or the
	/// object's own: UICamera.currentTouch.pos and lastTouchPosition) and the object gets OnPress(true),
	/// OnPress(false) and OnClick, as each of its components takes them (UIEventTrigger, UIButton and UIToggle run
	/// their event lists with their current set; an object with its own OnClick gets the message). An input's tap is
	/// its submit.
	/// </summary>
	static void Click(string rest)
	{
		const string usage = "click UIName.Method path [X Y]";
		string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length > 0 ? words[0].IndexOf('.') : -1;
		if (dot <= 0 || (words.Length != 2 && words.Length != 4))
			throw new ArgumentException(usage);
		Vector2 point = words.Length == 4 ? new Vector2(Number(words[2], usage), Number(words[3], usage)) : Vector2.zero;
		Component controller;
		Transform ui = FindUI(words[0].Substring(0, dot), out controller);
		string methodName = words[0].Substring(dot + 1);
		Transform target = ui.Find(words[1]);
		if (target == null)
			throw new ArgumentException("no " + words[1] + " under " + ui.name);
		if (!target.gameObject.activeInHierarchy)
			throw new ArgumentException(words[1] + " under " + ui.name + " is hidden");
		UICamera.currentTouch.pos = UICamera.lastTouchPosition = words.Length == 4 ? point : ScreenPoint(target);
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

	/// <summary>
	/// A drag of the object at path under the UI. One with a UIDragObject gets NGUI's press, moves by dx, dy (when it is
	/// enabled) and gets its release. On any other (refused when missing or hidden), a finger on the screen: Input
	/// reports a touch that begins at the object's own screen point with the object under it (UICamera.hoveredObject),
	/// moves by dx, dy pixels over FingerMoveFrames frames and ends on the next; the next command waits for it. The
	/// object gets NGUI's press and release as the finger goes down and is lifted (see MoveFinger).
	/// </summary>
	static void Drag(string rest, ref int framesToWait)
	{
		const string usage = "drag UIName.path dx dy";
		string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length == 3 ? words[0].IndexOf('.') : -1;
		if (dot <= 0)
			throw new ArgumentException(usage);
		Vector2 move = new Vector2(Number(words[1], usage), Number(words[2], usage));
		Component controller;
		Transform ui = FindUI(words[0].Substring(0, dot), out controller);
		string path = words[0].Substring(dot + 1);
		Transform target = ui.Find(path);
		if (target == null)
			throw new ArgumentException("no " + path + " under " + ui.name);
		UIDragObject drag = target.GetComponent<UIDragObject>();
		if (drag != null)
		{
			Send(target, "OnPress", true);
			if (drag.enabled)
				target.localPosition += new Vector3(move.x, move.y, 0);
			Send(target, "OnPress", false);
			return;
		}
		if (!target.gameObject.activeInHierarchy)
			throw new ArgumentException(path + " under " + ui.name + " is hidden");
		Vector2 start = ScreenPoint(target);
		finger.Clear();
		finger.Enqueue(new Touch { position = start, phase = TouchPhase.Began });
		for (int i = 1; i <= FingerMoveFrames; i++)
			finger.Enqueue(new Touch { position = start + move * ((float)i / FingerMoveFrames), phase = TouchPhase.Moved });
		finger.Enqueue(new Touch { position = start + move, phase = TouchPhase.Ended });
		UICamera.hoveredObject = pressed = target.gameObject;
		fingerMoves = move != Vector2.zero;
		framesToWait = finger.Count + FramesAfterCommand;
	}

	/// <summary>
	/// Before each frame: the finger's touch of that frame; once it is lifted, no touch and nothing under the pointer.
	/// As NGUI's UICamera does, the object that the finger went down on gets OnPress(true) then, OnDrag(the move) as
	/// it moves (UICamera.currentTouch is where it is), and OnPress(false) as it is lifted; a finger that moved is
	/// dropped on the object under it (UICamera.Raycast), which gets OnDrop(the pressed object).
	/// </summary>
	static void MoveFinger()
	{
		if (finger.Count > 0)
		{
			Touch touch = finger.Dequeue();
			EngineHost.SetTouches(touch);
			Vector2 delta = touch.position - UICamera.currentTouch.pos;
			UICamera.currentTouch.pos = touch.position;
			try
			{
				if (touch.phase == TouchPhase.Began && pressed != null)
					Send(pressed.transform, "OnPress", true);
				else if (touch.phase == TouchPhase.Moved && pressed != null)
					Send(pressed.transform, "OnDrag", delta);
				else if (touch.phase == TouchPhase.Ended && pressed != null)
				{
					Send(pressed.transform, "OnPress", false);
					if (fingerMoves && UICamera.Raycast(touch.position))
						Send(UICamera.hoveredObject.transform, "OnDrop", pressed);
				}
			}
			catch (Exception e)
			{
				Report(e);
			}
		}
		else if (Input.touchCount > 0)
		{
			EngineHost.SetTouches();
			UICamera.hoveredObject = null;
		}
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

	/// <summary>
	/// Sets the value of the input at path under the UI; on a popup list, picks the item of that text as a finger
	/// does (its value, which runs its onChange), refused when it is hidden or has no such item.
	/// </summary>
	static void TypeText(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		int dot = words.Length > 0 ? words[0].IndexOf('.') : -1;
		if (dot <= 0)
			throw new ArgumentException("type UIName.path text");
		Component controller;
		Transform ui = FindUI(words[0].Substring(0, dot), out controller);
		string path = words[0].Substring(dot + 1);
		string text = words.Length > 1 ? words[1] : string.Empty;
		Transform target = ui.Find(path);
		UIPopupList list = target != null ? target.GetComponent<UIPopupList>() : null;
		if (list != null)
		{
			if (!target.gameObject.activeInHierarchy)
				throw new ArgumentException(path + " under " + ui.name + " is hidden");
			if (!list.items.Contains(text))
				throw new ArgumentException("no item " + text + " in the popup list " + path + " under " + ui.name);
			list.value = text;
			return;
		}
		UIInput field = target != null ? target.GetComponent<UIInput>() : null;
		if (field == null)
			throw new ArgumentException("no input at " + path + " under " + ui.name);
		field.value = text;
	}
}

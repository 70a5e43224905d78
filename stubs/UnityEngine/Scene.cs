// Stands in for the Unity engine: the scene (its root objects, the live behaviours, pending destroys and Invokes)
// and the frame loop that EngineHost.Frame runs: Start of new behaviours, Update, Invokes, coroutines,
// LateUpdate, end-of-frame coroutines, then the destroys. FixedUpdate runs before Update once per fixed step
// (Time.fixedDeltaTime) of game time that passed; the trigger messages (Triggers in Physics.cs) follow it once a frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float rate;
		}

		internal static void AddRoot(GameObject go)
		{
			if (!s_Roots.Contains(go)) s_Roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

		internal static List<GameObject> Roots()
		{
			s_Roots.RemoveAll(g => g.m_Destroyed);
			return new List<GameObject>(s_Roots);
		}

		internal static void Register(MonoBehaviour mb)
		{
			if (mb.m_Registered) return;
			mb.m_Registered = true;
			s_Behaviours.Add(mb);
		}

		internal static void Forget(MonoBehaviour mb)
		{
			mb.m_Registered = false;
			s_Behaviours.Remove(mb);
			Coroutines.StopOwner(mb);
			s_Invokes.RemoveAll(i => i.owner == (object)mb);
		}

		// Runs change (which may activate, deactivate or move the object) and then sends Awake/OnEnable to what became
		// live and OnDisable to what stopped being live, parents first, as the engine does.
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> objs = go.m_Transform.SubtreeObjects();
			bool[] before = new bool[objs.Count];
			for (int i = 0; i < objs.Count; i++) before[i] = objs[i].IsLive;
			change();
			for (int i = 0; i < objs.Count; i++)
			{
				GameObject g = objs[i];
				bool now = g.IsLive;
				if (before[i] == now) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed || mb.m_GameObject != g) continue;
					if (now)
					{
						if (!g.IsLive) break;
						mb.CallAwake();
						if (mb.m_Enabled && !mb.m_Destroyed && g.IsLive) Messages.Call(mb, "OnEnable");
					}
					else
					{
						if (g.IsLive) break;
						if (mb.m_Awoken && mb.m_Enabled) Messages.Call(mb, "OnDisable");
						Coroutines.StopOwner(mb);
					}
				}
			}
		}

		// Objects of a type among the live (active) objects of the scene.
		internal static List<Object> FindObjects(Type type, bool activeOnly)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject root in Roots())
				foreach (GameObject g in root.m_Transform.SubtreeObjects())
				{
					if (activeOnly && !g.activeInHierarchy) continue;
					if (type.IsInstanceOfType(g)) r.Add(g);
					foreach (Component c in g.m_Components)
						if (type.IsInstanceOfType(c)) r.Add(c);
				}
			return r;
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return s_Invokes.Exists(i => i.owner == (object)mb && (method == null || i.method == method));
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject != null && mb.m_GameObject.IsLive;
		}

		// One frame of the loop.
		internal static void RunFrame()
		{
			// Start before the first Update, also for behaviours that another Start made.
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !Live(mb)) continue;
					mb.m_Started = true;
					any = true;
					Messages.Call(mb, "Start");
				}
				if (!any) break;
			}
			// FixedUpdate as many times as fixed steps fit in the time that passed.
			for (int steps = 0; Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time && steps < 50; steps++)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && Live(mb)) Messages.Call(mb, "FixedUpdate");
			}
			if (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time) Time.s_FixedTime = Time.s_Time;
			Triggers.Step();
			MonoBehaviour[] list = s_Behaviours.ToArray();
			foreach (MonoBehaviour mb in list)
				if (mb.m_Started && Live(mb)) Messages.Call(mb, "Update");
			RunInvokes();
			Coroutines.RunFrame();
			foreach (MonoBehaviour mb in list)
				if (mb.m_Started && Live(mb)) Messages.Call(mb, "LateUpdate");
			Coroutines.RunEndOfFrame();
			RunDestroys();
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_Invokes.ToArray())
			{
				if (i.time > Time.time || !s_Invokes.Contains(i)) continue;
				MonoBehaviour mb = i.owner;
				if (mb.m_Destroyed) { s_Invokes.Remove(i); continue; }
				if (mb.m_GameObject == null || !mb.m_GameObject.IsLive) continue;
				if (i.rate >= 0f) i.time += Mathf.Max(i.rate, 0.0001f);
				else s_Invokes.Remove(i);
				MethodInfo m = Messages.Find(mb.GetType(), i.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + i.method + " couldn't be called.");
				else Messages.Invoke(mb, m, null);
			}
		}

		internal static void RunDestroys()
		{
			for (int guard = 0; guard < 100 && s_Destroys.Count > 0; guard++)
			{
				List<KeyValuePair<Object, float>> due = s_Destroys.FindAll(d => d.Value <= Time.time);
				if (due.Count == 0) break;
				s_Destroys.RemoveAll(d => d.Value <= Time.time);
				foreach (KeyValuePair<Object, float> d in due)
					if (!Object.IsNull(d.Key)) d.Key.DestroyNow();
			}
		}

		// Application.Quit: every behaviour hears OnApplicationQuit.
		internal static void SendQuit()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed) Messages.Call(mb, "OnApplicationQuit");
		}

		// LoadLevel: everything goes but the objects kept with DontDestroyOnLoad.
		internal static void UnloadLevel()
		{
			foreach (GameObject g in Roots())
				if (!g.m_DontDestroyOnLoad) g.DestroyNow();
		}

		internal static void Reset()
		{
			foreach (GameObject g in Roots()) g.DestroyNow();
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Destroys.Clear();
			s_Invokes.Clear();
			Coroutines.Clear();
		}
	}

	// Finds a type by its short or full name in every loaded assembly (component names in prefabs and
	// GetComponent/AddComponent by name).
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

		internal static Type Find(string name)
		{
			Type found;
			if (s_Cache.TryGetValue(name, out found) && found != null) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException ex) { types = ex.Types; }
				foreach (Type t in types)
				{
					if (t == null) continue;
					if (t.FullName == name || (t.Name == name && found == null)) found = t;
					if (t.FullName == name) break;
				}
			}
			if (found != null) s_Cache[name] = found;
			return found;
		}
	}
}

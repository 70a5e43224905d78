// Stands in for the Unity engine: MonoBehaviour, the game's scripts. The engine calls their message methods
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy: any access, found by reflection) and runs
// their coroutines and Invokes from the frame loop in Scene.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_Registered;

		internal void CallAwake()
		{
			if (m_Awoken) return;
			m_Awoken = true;
			Scene.Register(this);
			Messages.Call(this, "Awake");
		}

		// Coroutines.

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		// Invoke: a method of this behaviour by name, after a time (scaled), once or repeating.

		public void Invoke(string methodName, float time) { Scene.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Scene.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Scene.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { Scene.CancelInvoke(this, methodName); }

		public bool IsInvoking(string methodName) { return Scene.IsInvoking(this, methodName); }
	}

	// Finds and calls the message methods by name (cached per type), logging what they throw.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		// A method of that name with at most maxParams parameters, in the type or its bases (any access).
		internal static MethodInfo Find(Type type, string name, int maxParams)
		{
			(Type, string, int) key = (type, name, maxParams);
			MethodInfo found;
			if (s_Cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > maxParams) continue;
					if (found == null || n > found.GetParameters().Length) found = m;
				}
			}
			s_Cache[key] = found;
			return found;
		}

		// Calls a message with no argument; a Start that is a coroutine runs as one.
		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(mb, m, null);
			IEnumerator e = r as IEnumerator;
			if (e != null && name == "Start" && mb.m_GameObject != null && mb.m_GameObject.IsLive) Coroutines.Start(mb, e);
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			catch (ArgumentException ex)
			{
				Debug.LogException(ex);
			}
			return null;
		}

		// SendMessage to one object: every MonoBehaviour with the method gets it. True when one had it.
		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = Find(mb.GetType(), name, 1);
				if (m == null) continue;
				any = true;
				object r = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				IEnumerator e = r as IEnumerator;
				if (e != null && go.IsLive) Coroutines.Start(mb, e);
			}
			return any;
		}
	}
}

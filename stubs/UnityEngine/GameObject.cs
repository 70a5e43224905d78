// Stands in for the Unity engine: GameObject, an object of the scene holding its components (Transform first),
// with SetActive (Awake/OnEnable/OnDisable in Unity's order), component lookups by type and by name, and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Capsule = 1,
		Cylinder = 2,
		Cube = 3
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		internal bool m_DontDestroyOnLoad;
		internal Transform m_Transform;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		// An object made outside the scene (a prefab's or an asset bundle's template) runs no messages.
		internal GameObject(string name, bool inScene)
		{
			m_Name = name ?? "";
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_InScene = inScene;
			if (inScene) Scene.AddRoot(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// This stub keeps any int, while Unity takes only layers 0 to 31 and reports an error for
		/// others.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			// Any string is taken as a tag here, with null turned into Untagged, while Unity
			// rejects a tag that is not defined in its tag list.
			set { m_Tag = value ?? "Untagged"; }
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		// Active itself and all of its parents (a template outside the scene answers the same way).
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		// Active in the scene: what runs messages.
		internal bool IsLive { get { return m_InScene && !m_Destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			Scene.ChangeActivation(this, delegate { m_ActiveSelf = value; });
		}

		// Components.

		public Component AddComponent(Type componentType)
		{
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type t = ((RequireComponent)a).m_Type;
				if (t != null && GetComponent(t) == null) AddComponent(t);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && IsLive)
			{
				mb.CallAwake();
				if (mb.m_Enabled && !mb.m_Destroyed && IsLive) Messages.Call(mb, "OnEnable");
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = TypeFinder.Find(className);
			return t == null ? null : AddComponent(t);
		}

		internal void RemoveComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_Awoken && mb.m_Enabled && IsLive) Messages.Call(mb, "OnDisable");
				if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
				Scene.Forget(mb);
			}
			m_Components.Remove(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		// By the type's name (its short or full name), as the engine's string lookup does.
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					if (t.Name == type || t.FullName == type) return c;
			return null;
		}

		// Also what Component.GetComponents<T> hands on to.
		internal T[] GetComponents<T>()
		{
			// This method is internal in this stub, while Unity's GameObject.GetComponents<T> is
			// public, so code outside the stub reaches it only through a component.
			List<T> r = new List<T>();
			foreach (Component c in m_Components)
				if (c is T) r.Add((T)(object)c);
			return r.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in m_Transform.SubtreeObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components)
					if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (GameObject g in m_Transform.SubtreeObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components)
					if (type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			foreach (GameObject g in m_Transform.SubtreeObjects())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components)
					if (c is T) r.Add((T)(object)c);
			}
			return r.ToArray();
		}

		// The old engine's shortcuts to a component.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Messages: each MonoBehaviour of the object that has a method of that name (any access) gets the call.

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			if (!Messages.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// To this object and every active one below it.
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }

		public void BroadcastMessage(string methodName, object parameter)
		{
			bool any = false;
			foreach (GameObject g in m_Transform.SubtreeObjects())
				if (g.activeInHierarchy && Messages.Send(g, methodName, parameter)) any = true;
			if (!any) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// Finding objects of the scene (active ones only, as the engine does).

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			string first = path, rest = null;
			int slash = path.IndexOf('/');
			if (slash >= 0) { first = path.Substring(0, slash); rest = path.Substring(slash + 1); }
			foreach (GameObject root in Scene.Roots())
			{
				foreach (GameObject g in root.m_Transform.SubtreeObjects())
				{
					if (rooted && g != root) break;
					if (g.m_Name != first || !g.activeInHierarchy) continue;
					if (rest == null) return g;
					Transform t = g.m_Transform.Find(rest);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// The mesh is empty here, unlike Unity's primitives, which carry the shape's geometry.
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder) go.AddComponent<CapsuleCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			List<GameObject> all = m_Transform.SubtreeObjects();
			bool live = IsLive;
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && live && g.IsLive && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed) Messages.Call(mb, "OnDisable");
				}
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
				}
			Transform parent = m_Transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(m_Transform);
			m_Transform.m_Parent = null;
			Scene.RemoveRoot(this);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour) Scene.Forget((MonoBehaviour)c);
				}
				g.m_Destroyed = true;
			}
		}
	}
}

// Stands in for the Unity engine: Instantiate. A GameObject (or a component's GameObject) is copied with its whole
// tree; each component's fields are copied: a reference to an object inside the copied tree points at its copy,
// other engine objects are shared; arrays and List<T> get a new container with their elements copied by the same
// rule; [Serializable] classes (not the system's) are copied field by field, as the engine's serializer does;
// a delegate whose target is inside the tree is bound to the copy; anything else is copied shallowly. The copy
// then joins the scene (Awake/OnEnable when active). Another engine object (material, texture, ...) is copied
// shallowly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject src = original as GameObject ?? (comp != null ? comp.m_GameObject : null);
			if (src == null)
			{
				Object copy = original.ShallowCopy();
				copy.m_Name = original.m_Name + "(Clone)";
				Material m = original as Material;
				if (m != null) return new Material(m) { name = original.m_Name + "(Clone)" };
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, map);
			root.m_Name = src.m_Name + "(Clone)";
			foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			Transform srcT = src.m_Transform, t = root.m_Transform;
			Vector3 wp = srcT.position;
			Quaternion wr = srcT.rotation;
			Scene.ChangeActivation(root, delegate
			{
				foreach (GameObject g in t.SubtreeObjects()) g.m_InScene = true;
				Scene.AddRoot(root);
				t.position = setPose ? position : wp;
				t.rotation = setPose ? rotation : wr;
			});
			if (comp != null) return (Object)map[comp];
			return root;
		}

		// A copy of the tree, outside the scene, with new components (their constructors run) and the transforms' values.
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.m_Name, false);
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			Transform st = src.m_Transform, t = go.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				if (c is Behaviour) ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cg = CopyTree(child.m_GameObject, map);
				cg.m_Transform.m_Parent = t;
				t.m_Children.Add(cg.m_Transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		// The instance fields of a type and its bases, but for those of the engine's own base classes.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] r;
			if (s_Fields.TryGetValue(type, out r)) return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					list.Add(f);
			}
			r = list.ToArray();
			s_Fields[type] = r;
			return r;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static bool IsSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsArray || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (!t.IsDefined(typeof(SerializableAttribute), false)) return false;
			string ns = t.Namespace ?? "";
			return !(ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft"));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			Object o = v as Object;
			if (o != null) return map.TryGetValue(o, out mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (map.TryGetValue(v, out mapped)) return mapped;
			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1) return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (object e in (IList)v) l.Add(CopyValue(e, map));
				return l;
			}
			Delegate d = v as Delegate;
			if (d != null) return Rebind(d, map);
			if (IsSerializableClass(t))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}

		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				object target;
				Delegate p = part;
				if (part.Target != null && map.TryGetValue(part.Target, out target))
					p = Delegate.CreateDelegate(part.GetType(), target, part.Method, false) ?? part;
				result = Delegate.Combine(result, p);
			}
			return result;
		}
	}
}

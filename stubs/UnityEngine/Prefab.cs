// Stands in for the Unity engine: prefab files. A prefab is a UTF-8 text file <Name>.prefab (in the Resources
// folder, or an entry of an asset bundle zip); loading one makes a template GameObject tree outside the scene, which
// Instantiate copies into the scene.
//
// The format, one statement a line; blank lines and lines starting with '#' are skipped:
//   path: Type, Type, ...
//       Makes the object at path with those components (type names, short or full, found in any loaded assembly;
//       Transform is always there). The first such line makes the root, named by its path. Later paths are relative
//       to the root, names joined by '/' (they may also start with the root's name); '.' is the root itself. Objects
//       on the way are made as needed. A path made again gets the further components. `path:` makes a bare object.
//   set path Type.member = value
//       Sets a field or property (any access) of the object's component of that type; the set lines run after
//       every object of the file is made, in their order. Type GameObject sets the object's own `active`
//       (activeSelf), `layer`, `tag` and `name`. `member.N` (or `member[N]`) sets element N of an array or List,
//       growing it as needed. The value, by the member's type:
//         numbers; true/false; enum names (or numbers); text to the line's end for strings (\n is a new line,
//         \\ a backslash); vectors, quaternions (x y z w, or three Euler angles), rects and colours as numbers parted
//         by spaces or commas (a colour may also be #RRGGBB or #RRGGBBAA); a byte array as base64; `null`;
//         for an art asset (Texture, Material, Mesh, ...) a name: a blank asset of that name (the missing art);
//         `ref otherPath`: that object, its Transform, or its component of the member's type (for an array or list
//         element: of the element's type);
//         `call otherPath Type.Method`: adds a callback to an event list (a List of a class with a constructor
//         (MonoBehaviour, string), such as NGUI's EventDelegate) naming Method of otherPath's component Type;
//         `call otherPath Type.Method argPath [Type2.member]` hands Method the object at argPath as its argument
//         (its parameter's obj), or the member of its component Type2, read when the call runs; a method of more
//         parameters gets one such `argPath [Type2.member]` for each, in order.
//
// After the lines, as the engine's serializer would have left them, each component named in the file gets: a null
// string field "" and a null array or List field an empty one (serialized fields: public and not [NonSerialized],
// or [SerializeField]); and each null serialized field (or null array/List element) that holds a Component or a
// GameObject gets a blank placeholder: a child object named after the field (`field[i]` for an element) holding a
// component of the field's type (a concrete one for an abstract type); a null field (or element) of an art asset
// type (Texture, Material, AudioClip, Mesh, Shader, AnimationClip, ...) gets a blank asset named after the field.
// That stands in for the missing art. The placeholders' own fields are not filled in the same way, but their null
// strings become "", and a null `text` property of theirs (a UI label's) starts as "".
//
// An asset that is a ScriptableObject is a UTF-8 text file <Name>.asset of the same form, loaded (from the Resources
// folder or an asset bundle) as the asset itself:
//   Name: TypeName
//       The first object line: ScriptableObject.CreateInstance of that type, named Name (there are no others).
//   set . TypeName.member = value
//       As above, on the asset (path '.'); `ref` and `call` have no objects to name here.
// Then its null serialized strings become "", null arrays and Lists empty ones, and null fields (or elements) of an
// art asset type blank assets; fields that hold a Component or a GameObject stay null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	internal static class Prefab
	{
		internal static GameObject Parse(string name, byte[] data)
		{
			string text = Encoding.UTF8.GetString(data);
			if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
			return Parse(name, text);
		}

		internal static GameObject Parse(string name, string text)
		{
			GameObject root = null;
			List<Component> declared = new List<Component>();
			List<KeyValuePair<int, string>> sets = new List<KeyValuePair<int, string>>();
			int lineNo = 0;
			foreach (string raw in text.Split('\n'))
			{
				lineNo++;
				string line = raw.TrimEnd('\r').Trim();
				if (line.Length == 0 || line[0] == '#') continue;
				if (line.StartsWith("set "))
				{
					sets.Add(new KeyValuePair<int, string>(lineNo, line.Substring(4)));
					continue;
				}
				try
				{
					int colon = line.IndexOf(':');
					if (colon < 0) throw new FormatException("neither `path: components` nor `set`");
					string path = line.Substring(0, colon).Trim();
					GameObject go;
					if (root == null)
					{
						root = new GameObject(path, false);
						go = root;
					}
					else go = Make(root, path);
					foreach (string part in line.Substring(colon + 1).Split(','))
					{
						string tn = part.Trim();
						if (tn.Length == 0 || tn == "Transform") continue;
						Type t = TypeFinder.Find(tn);
						if (t == null || !typeof(Component).IsAssignableFrom(t))
						{
							Debug.LogWarning("Prefab " + name + " line " + lineNo + ": no component type " + tn);
							continue;
						}
						declared.Add(go.AddComponent(t));
					}
				}
				catch (Exception ex)
				{
					Debug.LogWarning("Prefab " + name + " line " + lineNo + ": " + ex.Message);
				}
			}
			// The set lines run once every object is made, in their order.
			foreach (KeyValuePair<int, string> set in sets)
			{
				try
				{
					if (root == null) throw new FormatException("set with no object");
					SetLine(root, set.Value);
				}
				catch (Exception ex)
				{
					Debug.LogWarning("Prefab " + name + " line " + set.Key + ": " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException.Message : ex.Message));
				}
			}
			if (root == null) root = new GameObject(name, false);
			foreach (Component c in declared) FillSerialized(c, true);
			return root;
		}

		internal static ScriptableObject ParseAsset(string name, byte[] data)
		{
			string text = Encoding.UTF8.GetString(data);
			if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
			ScriptableObject asset = null;
			int lineNo = 0;
			foreach (string raw in text.Split('\n'))
			{
				lineNo++;
				string line = raw.TrimEnd('\r').Trim();
				if (line.Length == 0 || line[0] == '#') continue;
				try
				{
					if (line.StartsWith("set "))
					{
						if (asset == null) throw new FormatException("set before `Name: TypeName`");
						SetAssetLine(asset, line.Substring(4));
						continue;
					}
					int colon = line.IndexOf(':');
					if (colon < 0 || asset != null) throw new FormatException("an asset is one `Name: TypeName` line and `set` lines");
					Type t = TypeFinder.Find(line.Substring(colon + 1).Trim());
					if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract) throw new FormatException("no ScriptableObject type " + line.Substring(colon + 1).Trim());
					asset = ScriptableObject.CreateInstance(t);
					asset.m_Name = line.Substring(0, colon).Trim();
				}
				catch (Exception ex)
				{
					Debug.LogWarning("Asset " + name + " line " + lineNo + ": " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException.Message : ex.Message));
				}
			}
			if (asset == null)
			{
				Debug.LogWarning("Asset " + name + ": no `Name: TypeName` line");
				return null;
			}
			FillSerialized(asset, true);
			return asset;
		}

		static string Relative(GameObject root, string path)
		{
			path = path.Trim();
			if (path == "." || path == root.m_Name || path.Length == 0) return "";
			if (path.StartsWith("./")) return path.Substring(2);
			if (path.StartsWith(root.m_Name + "/") && root.m_Transform.Find(root.m_Name) == null) return path.Substring(root.m_Name.Length + 1);
			return path;
		}

		static GameObject Find(GameObject root, string path)
		{
			string rel = Relative(root, path);
			if (rel.Length == 0) return root;
			Transform t = root.m_Transform.Find(rel);
			if (t == null) throw new FormatException("no object " + path);
			return t.m_GameObject;
		}

		static GameObject Make(GameObject root, string path)
		{
			Transform t = root.m_Transform;
			foreach (string part in Relative(root, path).Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (c.m_GameObject.m_Name == part) { next = c; break; }
				if (next == null)
				{
					GameObject g = new GameObject(part, false);
					g.m_Transform.m_Parent = t;
					t.m_Children.Add(g.m_Transform);
					next = g.m_Transform;
				}
				t = next;
			}
			return t.m_GameObject;
		}

		// "path Type.member[.N] = value"
		static void SetLine(GameObject root, string rest)
		{
			int eq = rest.IndexOf(" =");
			if (eq < 0) throw new FormatException("no ` = `");
			string left = rest.Substring(0, eq).Trim();
			string value = rest.Substring(eq + 2);
			if (value.StartsWith(" ")) value = value.Substring(1);
			int sp = left.LastIndexOf(' ');
			if (sp < 0) throw new FormatException("no path");
			GameObject go = Find(root, left.Substring(0, sp));
			string typeName;
			string[] members = Members(left.Substring(sp + 1), out typeName);
			if (typeName == "GameObject")
			{
				SetGameObject(go, members[0], value);
				return;
			}
			object comp = go.GetComponent(typeName);
			if (comp == null) throw new FormatException("no component " + typeName + " on " + go.m_Name);
			SetOn(root, comp, typeName, members, value);
		}

		// "Type.member[.N]": the type's name, and the member with its index if there is one.
		static string[] Members(string target, out string typeName)
		{
			target = target.Replace("[", ".").Replace("]", "");
			int dot = target.IndexOf('.');
			if (dot < 0) throw new FormatException("no Type.member");
			typeName = target.Substring(0, dot);
			return target.Substring(dot + 1).Split('.');
		}

		// ". Type.member[.N] = value" of an asset.
		static void SetAssetLine(ScriptableObject asset, string rest)
		{
			int eq = rest.IndexOf(" =");
			if (eq < 0) throw new FormatException("no ` = `");
			string left = rest.Substring(0, eq).Trim();
			string value = rest.Substring(eq + 2);
			if (value.StartsWith(" ")) value = value.Substring(1);
			int sp = left.LastIndexOf(' ');
			if (sp < 0 || left.Substring(0, sp).Trim() != ".") throw new FormatException("an asset's set lines name it as `.`");
			string typeName;
			string[] members = Members(left.Substring(sp + 1), out typeName);
			bool named = false;
			for (Type t = asset.GetType(); t != null && !named; t = t.BaseType) named = t.Name == typeName || t.FullName == typeName;
			if (!named) throw new FormatException("the asset is no " + typeName);
			if (value.Trim().StartsWith("ref ") || value.StartsWith("call ")) throw new FormatException("an asset has no objects for ref or call");
			SetOn(null, asset, typeName, members, value);
		}

		static void SetOn(GameObject root, object comp, string typeName, string[] members, string value)
		{
			string member = members[0];
			int index = -1;
			if (members.Length > 1 && !int.TryParse(members[1], out index)) throw new FormatException("bad index " + members[1]);
			Type mt = MemberType(comp.GetType(), member);
			if (mt == null) throw new FormatException("no member " + typeName + "." + member);
			if (value.StartsWith("call "))
			{
				AddCall(root, comp, member, mt, value.Substring(5).Trim());
				return;
			}
			if (index < 0)
			{
				SetMember(comp, member, Convert(root, value, mt));
				return;
			}
			object list = GetMember(comp, member);
			if (mt.IsArray)
			{
				Array a = (Array)list ?? Array.CreateInstance(mt.GetElementType(), 0);
				if (a.Length <= index)
				{
					Array na = Array.CreateInstance(mt.GetElementType(), index + 1);
					Array.Copy(a, na, a.Length);
					a = na;
				}
				a.SetValue(Convert(root, value, mt.GetElementType()), index);
				SetMember(comp, member, a);
			}
			else if (typeof(IList).IsAssignableFrom(mt) && mt.IsGenericType)
			{
				Type et = mt.GetGenericArguments()[0];
				IList l = (IList)list ?? (IList)Activator.CreateInstance(mt);
				while (l.Count <= index) l.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
				l[index] = Convert(root, value, et);
				SetMember(comp, member, l);
			}
			else throw new FormatException(member + " is not an array or list");
		}

		static void SetGameObject(GameObject go, string member, string value)
		{
			switch (member)
			{
				case "active":
				case "activeSelf": go.m_ActiveSelf = bool.Parse(value.Trim()); break;
				case "layer": go.layer = int.Parse(value.Trim(), CultureInfo.InvariantCulture); break;
				case "tag": go.tag = value; break;
				case "name": go.m_Name = value; break;
				default: throw new FormatException("no GameObject." + member);
			}
		}

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static FieldInfo Field(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}

		static PropertyInfo Property(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static Type MemberType(Type t, string name)
		{
			FieldInfo f = Field(t, name);
			if (f != null) return f.FieldType;
			PropertyInfo p = Property(t, name);
			return p != null ? p.PropertyType : null;
		}

		static object GetMember(object o, string name)
		{
			FieldInfo f = Field(o.GetType(), name);
			if (f != null) return f.GetValue(o);
			return Property(o.GetType(), name).GetValue(o, null);
		}

		static void SetMember(object o, string name, object value)
		{
			FieldInfo f = Field(o.GetType(), name);
			if (f != null)
			{
				f.SetValue(o, value);
				return;
			}
			PropertyInfo p = Property(o.GetType(), name);
			if (p.GetSetMethod(true) == null) throw new FormatException(name + " cannot be set");
			p.SetValue(o, value, null);
		}

		static void AddCall(GameObject root, object comp, string member, Type listType, string spec)
		{
			string[] parts = spec.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2 || parts[1].IndexOf('.') < 0) throw new FormatException("call wants `otherPath Type.Method [argPath [Type.member]]...`");
			GameObject target = Find(root, parts[0]);
			string tn = parts[1].Substring(0, parts[1].LastIndexOf('.'));
			string method = parts[1].Substring(parts[1].LastIndexOf('.') + 1);
			Component c = target.GetComponent(tn);
			if (c == null) throw new FormatException("no component " + tn + " on " + target.m_Name);
			if (!listType.IsGenericType || !typeof(IList).IsAssignableFrom(listType)) throw new FormatException(member + " is not a list");
			Type et = listType.GetGenericArguments()[0];
			ConstructorInfo ctor = null;
			foreach (ConstructorInfo ci in et.GetConstructors())
			{
				ParameterInfo[] ps = ci.GetParameters();
				if (ps.Length == 2 && ps[1].ParameterType == typeof(string) && ps[0].ParameterType.IsAssignableFrom(c.GetType())) ctor = ci;
			}
			if (ctor == null) throw new FormatException(et.Name + " has no constructor (MonoBehaviour, string)");
			IList l = (IList)GetMember(comp, member);
			if (l == null)
			{
				l = (IList)Activator.CreateInstance(listType);
				SetMember(comp, member, l);
			}
			object call = ctor.Invoke(new object[] { c, method });
			// The method's arguments, one for each parameter: the object at argPath (its component Type, whose member is
			// read when the call runs).
			IList args = (IList)GetMember(call, "parameters");
			int n = 0;
			for (int i = 2; i < parts.Length; i++, n++)
			{
				GameObject arg = Find(root, parts[i]);
				Object argObj = arg;
				string field = null;
				if (i + 1 < parts.Length && parts[i + 1] != "." && parts[i + 1].IndexOf('.') > 0 && parts[i + 1].IndexOf('/') < 0)
				{
					int dot = parts[++i].LastIndexOf('.');
					argObj = arg.GetComponent(parts[i].Substring(0, dot));
					if (argObj == null) throw new FormatException("no component " + parts[i].Substring(0, dot) + " on " + arg.m_Name);
					field = parts[i].Substring(dot + 1);
				}
				if (n >= args.Count) throw new FormatException(method + " takes " + args.Count + " arguments");
				SetMember(args[n], "obj", argObj);
				SetMember(args[n], "field", field);
			}
			if (n > 0 && n != args.Count) throw new FormatException(method + " takes " + args.Count + " arguments");
			l.Add(call);
		}

		static float[] Numbers(string value)
		{
			string[] parts = value.Replace("(", " ").Replace(")", " ").Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			float[] r = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++) r[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
			return r;
		}

		static float N(float[] n, int i, float def) { return i < n.Length ? n[i] : def; }

		static object Convert(GameObject root, string value, Type t)
		{
			string v = value.Trim();
			if (v.StartsWith("ref "))
			{
				GameObject go = Find(root, v.Substring(4));
				if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object)) return go;
				if (typeof(Component).IsAssignableFrom(t) || t.IsInterface)
				{
					foreach (Component c in go.m_Components)
						if (t.IsInstanceOfType(c)) return c;
					throw new FormatException(go.m_Name + " has no " + t.Name);
				}
				throw new FormatException("ref for a " + t.Name);
			}
			if (v == "null" && !t.IsValueType) return null;
			if (t == typeof(string)) return Unescape(value);
			if (IsArt(t) && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Assets.Blank(Unescape(value).Trim(), t);
			if (t == typeof(byte[])) return System.Convert.FromBase64String(v);
			if (t == typeof(bool)) return bool.Parse(v);
			if (t.IsEnum)
			{
				long n;
				if (long.TryParse(v, out n)) return Enum.ToObject(t, n);
				return Enum.Parse(t, v, true);
			}
			if (t == typeof(char)) return value.Length > 0 ? value[0] : '\0';
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
			if (t == typeof(Color) || t == typeof(Color32))
			{
				Color c;
				if (v.StartsWith("#"))
				{
					uint x = uint.Parse(v.Substring(1), NumberStyles.HexNumber);
					if (v.Length == 7) x = (x << 8) | 0xff;
					c = new Color(((x >> 24) & 255) / 255f, ((x >> 16) & 255) / 255f, ((x >> 8) & 255) / 255f, (x & 255) / 255f);
				}
				else
				{
					float[] n = Numbers(v);
					c = new Color(N(n, 0, 0f), N(n, 1, 0f), N(n, 2, 0f), N(n, 3, 1f));
				}
				if (t == typeof(Color32)) return (Color32)c;
				return c;
			}
			if (t == typeof(Vector2)) { float[] n = Numbers(v); return new Vector2(N(n, 0, 0f), N(n, 1, 0f)); }
			if (t == typeof(Vector3)) { float[] n = Numbers(v); return new Vector3(N(n, 0, 0f), N(n, 1, 0f), N(n, 2, 0f)); }
			if (t == typeof(Vector4)) { float[] n = Numbers(v); return new Vector4(N(n, 0, 0f), N(n, 1, 0f), N(n, 2, 0f), N(n, 3, 0f)); }
			if (t == typeof(Rect)) { float[] n = Numbers(v); return new Rect(N(n, 0, 0f), N(n, 1, 0f), N(n, 2, 0f), N(n, 3, 0f)); }
			if (t == typeof(Quaternion))
			{
				float[] n = Numbers(v);
				if (n.Length == 3) return Quaternion.Euler(n[0], n[1], n[2]);
				return new Quaternion(N(n, 0, 0f), N(n, 1, 0f), N(n, 2, 0f), N(n, 3, 1f));
			}
			throw new FormatException("cannot read a " + t.Name + " from `" + v + "`");
		}

		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsArt(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Texture) || t == typeof(Texture2D)
				|| t == typeof(Material) || t == typeof(Shader) || t == typeof(AudioClip) || t == typeof(AnimationClip) || t == typeof(Mesh)
				|| t == typeof(RuntimeAnimatorController);
		}

		// The serializer's defaults, and the placeholders for missing art (see the top of the file).
		// c is a component, or an asset (whose Component/GameObject fields stay null: it has no object to hang them on).
		static void FillSerialized(Object c, bool placeholders)
		{
			if (c == null || c.m_Destroyed) return;
			Component owner = c as Component;
			foreach (FieldInfo f in Cloner.Fields(c.GetType()))
			{
				if (!IsSerialized(f)) continue;
				Type t = f.FieldType;
				object v = f.GetValue(c);
				if (t == typeof(string))
				{
					if (v == null) f.SetValue(c, "");
					continue;
				}
				if (!placeholders) continue;
				if (IsArt(t))
				{
					if (Object.IsNull((Object)v) && Fillable(owner, t)) f.SetValue(c, Placeholder(owner, f.Name, t));
				}
				else if (t.IsArray && t.GetArrayRank() == 1)
				{
					Array a = (Array)v;
					if (a == null) f.SetValue(c, a = Array.CreateInstance(t.GetElementType(), 0));
					if (IsArt(t.GetElementType()) && Fillable(owner, t.GetElementType()))
						for (int i = 0; i < a.Length; i++)
							if (Object.IsNull((Object)a.GetValue(i))) a.SetValue(Placeholder(owner, f.Name + "[" + i + "]", t.GetElementType()), i);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList l = (IList)v;
					if (l == null) f.SetValue(c, l = (IList)Activator.CreateInstance(t));
					Type et = t.GetGenericArguments()[0];
					if (IsArt(et) && Fillable(owner, et))
						for (int i = 0; i < l.Count; i++)
							if (Object.IsNull((Object)l[i])) l[i] = Placeholder(owner, f.Name + "[" + i + "]", et);
				}
			}
		}

		// An asset (no owner) gets blank art assets only.
		static bool Fillable(Component owner, Type t)
		{
			return owner != null || (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t));
		}

		static Object Placeholder(Component ownerComponent, string name, Type t)
		{
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Assets.Blank(name, t);
			GameObject owner = ownerComponent.m_GameObject;
			GameObject g = new GameObject(name, false);
			g.m_Transform.m_Parent = owner.m_Transform;
			owner.m_Transform.m_Children.Add(g.m_Transform);
			if (t == typeof(GameObject)) return g;
			if (t == typeof(Transform)) return g.m_Transform;
			Type ct = Concrete(t);
			if (ct == null) return null;
			Component c = g.GetComponent(ct) ?? g.AddComponent(ct);
			FillSerialized(c, false);
			PropertyInfo text = Property(c.GetType(), "text");
			if (text != null && text.PropertyType == typeof(string) && text.CanRead && text.GetSetMethod() != null && text.GetValue(c, null) == null)
				text.SetValue(c, "", null);
			return c;
		}

		static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

		// The type itself, or for an abstract type or interface the first concrete component type (by name) that is one.
		static Type Concrete(Type t)
		{
			if (!t.IsAbstract && !t.IsInterface) return t;
			Type found;
			if (s_Concrete.TryGetValue(t, out found)) return found;
			List<Type> all = new List<Type>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException ex) { types = ex.Types; }
				foreach (Type x in types)
					if (x != null && !x.IsAbstract && t.IsAssignableFrom(x) && typeof(Component).IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null) all.Add(x);
			}
			all.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
			found = all.Count > 0 ? all[0] : null;
			s_Concrete[t] = found;
			return found;
		}
	}
}

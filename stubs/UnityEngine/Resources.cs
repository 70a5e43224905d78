// Stands in for the Unity engine: Resources, loading from the folder that EngineHost.ResourcesFolder names (the
// project's src/Assets/Resources). A path is the file's path under it without the extension. What a file loads as
// goes by its extension (see Assets.Load): .prefab a GameObject template (Prefab.cs), .asset a ScriptableObject (its
// text form, Prefab.cs), .bytes/.txt and other text a TextAsset, art a blank placeholder of the asked type. A missing
// file asked for as art (Texture, Material, AudioClip, ...) also gives a blank placeholder; a missing prefab or text
// gives null. Loads are cached by path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void Forget() { s_Cache.Clear(); }

		static string FindFile(string path)
		{
			string root = EngineHost.ResourcesFolder;
			if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(path)) return null;
			string full = Path.Combine(root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, name + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
			string key = path + "|" + systemTypeInstance.FullName;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && !Object.IsNull(o)) return o;
			string file = FindFile(path);
			if (file != null) o = Assets.Load(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), systemTypeInstance);
			else o = Assets.Blank(Path.GetFileName(path), systemTypeInstance);
			if (o != null && !systemTypeInstance.IsInstanceOfType(o)) o = null;
			if (o != null) s_Cache[key] = o;
			return o;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type);
			r.Complete();
			return r;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> p in new List<KeyValuePair<string, Object>>(s_Cache))
				if (ReferenceEquals(p.Value, assetToUnload)) s_Cache.Remove(p.Key);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	// What a file of an asset becomes, by its extension, and the blank placeholders for missing art.
	internal static class Assets
	{
		static readonly string[] s_TextExt = { ".bytes", ".txt", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".exr" };
		static readonly string[] s_AudioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

		internal static Object Load(string name, string ext, byte[] data, Type type)
		{
			ext = (ext ?? "").ToLowerInvariant();
			if (ext == ".prefab") return Prefab.Parse(name, data);
			if (ext == ".asset") return Prefab.ParseAsset(name, data);
			if (Array.IndexOf(s_ImageExt, ext) >= 0)
			{
				Type t = type != null && typeof(Texture).IsAssignableFrom(type) ? type : typeof(Texture2D);
				Object o = Blank(name, t);
				Texture2D tex = o as Texture2D;
				int w, h;
				if (tex != null && PngSize(data, out w, out h)) tex.Resize(w, h);
				return o;
			}
			if (Array.IndexOf(s_AudioExt, ext) >= 0) return Blank(name, typeof(AudioClip));
			if (ext == ".mat") return Blank(name, typeof(Material));
			if (ext == ".anim") return Blank(name, typeof(AnimationClip));
			if (ext == ".shader") return Blank(name, typeof(Shader));
			if (type != null && type != typeof(Object) && type != typeof(TextAsset) && typeof(Object).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				Object blank = Blank(name, type);
				if (blank != null) return blank;
			}
			return new TextAsset(name, data);
		}

		static bool PngSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != (byte)'P') return false;
			w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
			h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
			return true;
		}

		// A blank asset of an art type (texture, material, sound, ...); null for other types.
		internal static Object Blank(string name, Type type)
		{
			Object o = null;
			if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(Shader)) o = new Shader();
			else if (type == typeof(AudioClip)) o = new AudioClip();
			else if (type == typeof(AnimationClip)) o = new AnimationClip();
			else if (type == typeof(Mesh)) o = new Mesh();
			else if (type == typeof(RuntimeAnimatorController)) o = new RuntimeAnimatorController();
			else if (type != null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) o = ScriptableObject.CreateInstance(type);
			if (o != null) o.m_Name = name;
			return o;
		}
	}
}

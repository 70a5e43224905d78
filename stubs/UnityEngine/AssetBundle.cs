// Stands in for the Unity engine: AssetBundle, in its plainest form: a zip file whose entries are the assets,
// named "<AssetName>.<ext>" (in any folder of the zip). An asset is asked for by its name without the extension
// (case is ignored); what an entry loads as goes by its extension as for Resources (.prefab a GameObject template,
// .asset a ScriptableObject, .bytes/.txt a TextAsset, art a blank placeholder).
// Loaded assets are kept per bundle, so the same name gives the same object until Unload.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, string> m_Ext = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly List<string> m_Order = new List<string>();
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		AssetBundle() { }

		internal static AssetBundle FromBytes(byte[] data, string from)
		{
			try
			{
				AssetBundle b = new AssetBundle();
				b.m_Name = Path.GetFileNameWithoutExtension(from ?? "");
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						string name = Path.GetFileNameWithoutExtension(e.Name);
						using (Stream s = e.Open())
						{
							MemoryStream m = new MemoryStream();
							s.CopyTo(m);
							if (!b.m_Entries.ContainsKey(name)) b.m_Order.Add(name);
							b.m_Entries[name] = m.ToArray();
							b.m_Ext[name] = Path.GetExtension(e.Name);
						}
					}
				}
				return b;
			}
			catch (InvalidDataException)
			{
				Debug.LogError("The AssetBundle '" + from + "' can't be loaded because it was not built with the right version or build target.");
				return null;
			}
		}

		public Object Load(string name, Type type)
		{
			if (m_Destroyed || name == null) return null;
			string key = Path.GetFileNameWithoutExtension(name);
			byte[] data;
			if (!m_Entries.TryGetValue(key, out data)) return null;
			Object o;
			if (!m_Loaded.TryGetValue(key, out o) || Object.IsNull(o) || (type != null && !type.IsInstanceOfType(o)))
			{
				o = Assets.Load(key, m_Ext[key], data, type);
				m_Loaded[key] = o;
			}
			return type == null || type.IsInstanceOfType(o) ? o : null;
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.m_Asset = Load(name, type);
			r.Complete();
			return r;
		}

		public Object[] LoadAll()
		{
			List<Object> r = new List<Object>();
			foreach (string n in m_Order)
			{
				Object o = Load(n, typeof(Object));
				if (o != null) r.Add(o);
			}
			return r.ToArray();
		}

		// Drops the bundle; with true also destroys the assets loaded from it.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Loaded.Values)
					if (!Object.IsNull(o)) o.DestroyNow();
			m_Loaded.Clear();
			m_Entries.Clear();
			m_Order.Clear();
			m_Destroyed = true;
		}
	}
}

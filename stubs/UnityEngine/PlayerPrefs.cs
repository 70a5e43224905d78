// Stands in for the Unity engine: PlayerPrefs, kept in the file PlayerPrefs.txt under the data folder that
// EngineHost sets. Each line is `kind<TAB>key<TAB>value` (kind i or s; tab, newline and backslash escaped with a
// backslash). The file is written on Save and on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null || s_LoadedFrom != FilePath) Load();
				return s_Values;
			}
		}

		internal static void Forget() { s_Values = null; }

		static void Load()
		{
			s_Values = new Dictionary<string, object>();
			s_LoadedFrom = FilePath;
			if (!File.Exists(s_LoadedFrom)) return;
			foreach (string line in File.ReadAllLines(s_LoadedFrom, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), value = Unescape(p[2]);
				if (p[0] == "i") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else s_Values[key] = value;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else b.Append(c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			Dictionary<string, object> v = Values;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in v)
			{
				string kind = p.Value is int ? "i" : "s";
				string val = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				b.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(val)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Writes the whole file on every change, unlike Unity, which keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}

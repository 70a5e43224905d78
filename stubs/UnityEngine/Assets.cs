// Stands in for the Unity engine: the asset types (TextAsset, Texture, Texture2D, Material, Shader, AudioClip,
// ScriptableObject). They hold what the code sets and reads back; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			m_Name = name;
			m_Bytes = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return m_Bytes; } }

		/// <summary>
		/// This stub returns the asset's name, while Unity's TextAsset.ToString returns the asset's
		/// text.
		/// </summary>
		public override string ToString() { return m_Name; }
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}

	public enum TextureWrapMode
	{
		/// <summary>
		/// Only Clamp is declared here, and Unity's Repeat (0) is missing, though 0 is the wrapMode
		/// a new texture starts with in this stub, as Repeat is Unity's default.
		/// </summary>
		Clamp = 1
	}

	public class Texture : Object
	{
		internal Texture() { }

		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	// Pixels are kept, so what the code writes it reads back.
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;

		// A new texture starts as the engine fills it: light grey, partly transparent.
		public Texture2D(int width, int height)
		{
			Resize(width, height);
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(205, 205, 205, 205);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels()
		{
			Color[] r = new Color[m_Pixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = m_Pixels[i];
			return r;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
			return r;
		}

		public void SetPixels(Color[] colors)
		{
			for (int i = 0; i < colors.Length && i < m_Pixels.Length; i++) m_Pixels[i] = colors[i];
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		/// <summary>
		/// This does nothing here, where Unity uploads the pixels to the graphics card; the pixels
		/// read back the same with or without it.
		/// </summary>
		public void Apply() { }

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[Math.Max(0, width * height)];
			return true;
		}

		// Image data is not decoded: the texture keeps its size (a blank placeholder) and reports success.
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }

		/// <summary>
		/// This stub always gives an empty array, while Unity returns the texture encoded as PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public class Shader : Object
	{
		internal Shader() { }

		/// <summary>
		/// This stub makes a shader for any name, while Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { m_Name = name }; }
	}

	// Properties are kept by name, so what is set is read back.
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		internal bool m_RendererInstance;

		public Material(Shader shader) { this.shader = shader; }

		internal Material(Material source)
		{
			if (source == null) return;
			shader = source.shader;
			m_Name = source.m_Name;
			foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value;
		}

		public Shader shader { get; set; }

		public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { m_Props["_MainTex_Offset"] = value; } }

		T Get<T>(string name, T def)
		{
			object v;
			return m_Props.TryGetValue(name, out v) && v is T ? (T)v : def;
		}

		public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
		public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
	}

	public class AudioClip : Object
	{
		internal AudioClip() { }

		/// <summary>
		/// This stub always gives 0, while Unity gives the clip's length in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class ScriptableObject : Object
	{
		internal static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.m_Name = "";
			return o;
		}
	}
}

// Stands in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin). OnGUI is never
// called here and nothing is drawn: buttons are never pressed, scroll views keep their position, what is set is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!m_Styles.TryGetValue(styleName, out s)) m_Styles[styleName] = s = new GUIStyle();
			return s;
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUI
	{
		static GUISkin s_Skin;

		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = (GUISkin)ScriptableObject.CreateInstance(typeof(GUISkin))); }
			set { s_Skin = value; }
		}

		public static Color color { get; set; } = Color.white;

		public static bool Button(Rect position, string text) { return false; }
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
	}
}

/*
 * Shared color palette plus helpers that wrap text in color markup of the form [rrggbb]text[-].
 */
using UnityEngine;

public static class ColorUtil
{
    const string END_COLOR = "[-]";
    /// <summary>
    /// Components are written as 0–255 values and divided by 255 into Unity's 0–1 range.
    /// </summary>
    public static Color White = new Color(255f, 255f, 255f, 255f) / 255f;
    public static Color OffWhite = new Color(247f, 242f, 212f, 255f) / 255f;
    public static Color Black = new Color(33f, 27f, 20f, 255f) / 255f;
    public static Color Red = new Color(212f, 84f, 82f, 255f) / 255f;
    public static Color Yellow = new Color(254f, 244f, 138f, 255f) / 255f;
    public static Color Brown = new Color(209f, 185f, 143f, 255f) / 255f;
    public static Color Orange = new Color(255f, 206f, 0f, 255f) / 255f;
    public static Color Green = new Color(76f, 170f, 50f, 255f) / 255f;
    public static Color Blue = new Color(96f, 191f, 234f, 255f) / 255f;
    public static Color Purple = new Color(232f, 123f, 249f, 255f) / 255f;

    public static string WithColor(this string context, Color clr)
    {
        return string.Format("[{0}]{1}{2}", clr.ToHex(), context, END_COLOR);
    }

    /// <summary>
    /// Clamps each channel at 255 and writes two lowercase hex digits per channel, ignoring alpha;
    /// White gives "ffffff".
    /// </summary>
    public static string ToHex(this Color clr)
    {
        byte r = (byte)System.Math.Min(clr.r * 255, 255);
        byte g = (byte)System.Math.Min(clr.g * 255, 255);
        byte b = (byte)System.Math.Min(clr.b * 255, 255);
        return string.Format("{0:x2}{1:x2}{2:x2}", r, g, b);
    }
}

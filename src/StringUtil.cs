/*
 * String, number and byte helpers, mostly extension methods, for money display, text encoding, MD5
 * hex digests and lenient parsing.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

public static class StringUtil
{
    #region 拓展方法

    /// <summary>
    /// Groups thousands with commas, so 1234567 gives "1,234,567". Zero and negatives return "0";
    /// the guard matters because "#,#" formats zero as an empty string.
    /// </summary>
    public static string ToMoneyString(this long value)
    {
        return (value > 0) ? value.ToString("#,#", CultureInfo.InvariantCulture) : "0";
    }

    public static string ToMoneyString(this ulong value)
    {
        return (value > 0) ? value.ToString("#,#", CultureInfo.InvariantCulture) : "0";
    }

    public static string ToMoneyString(this int value)
    {
        return (value > 0) ? value.ToString("#,#", CultureInfo.InvariantCulture) : "0";
    }

    public static string ToMoneyString(this uint value)
    {
        return (value > 0) ? value.ToString("#,#", CultureInfo.InvariantCulture) : "0";
    }

    /// <summary>
    /// Pads to at least totalwidth without truncating: 7 with width 3 gives "007".
    /// </summary>
    public static string PadLeftZero(int num, byte totalwidth)
    {
        return num.ToString().PadLeft(totalwidth, '0');
    }

    /// <summary>
    /// Encodes as UTF-16 little-endian, two bytes per char; ToUnicodeString reverses it.
    /// </summary>
    public static byte[] ToBytes(this string value)
    {
        return Encoding.Unicode.GetBytes(value);
    }

    public static byte[] ToUTF8Bytes(this string value)
    {
        return Encoding.UTF8.GetBytes(value);
    }

    public static string ToUnicodeString(this byte[] value)
    {
        return Encoding.Unicode.GetString(value, 0, value.Length);
    }

    public static string ToMD5(this string value)
    {
        return value.ToUTF8Bytes().ToMD5();
    }

    /// <summary>
    /// Each of the 16 hash bytes becomes two uppercase hex digits, so 10 becomes "0A" and the
    /// result is 32 characters.
    /// </summary>
    public static string ToMD5(this byte[] original)
    {
        MD5CryptoServiceProvider MD5CSP = new MD5CryptoServiceProvider();
        byte[] t = MD5CSP.ComputeHash(original);
        string md5String = string.Empty;
        for (int i = 0; i < t.Length; i++)
            md5String += Convert.ToString(t[i], 16).ToUpper().PadLeft(2, '0');

        return md5String.PadLeft(32, '0');
    }

    /// <summary>
    /// Throws when the string is shorter than eight characters.
    /// </summary>
    public static string Get8Char(this string value)
    {
        return value.Substring(0, 8);
    }

    public static string GetLengthCharFromEnd(this string value, int length)
    {
        // Keeps the last length characters: "abcdef" with 3 gives "def". A shorter string comes
        // back whole.
        return (value.Length >= length) ? value.Substring(value.Length - length, length) : value.Substring(0, value.Length);
    }

    /// <summary>
    /// Null parses to 0, and any format or overflow failure is caught and also gives 0, so "12x"
    /// and "0" cannot be told apart.
    /// </summary>
    public static int ToInt(this string value)
    {
        try
        {
            return Convert.ToInt32(value);
        }
        catch
        {
            return 0;
        }
    }

    #endregion
}

/*
 * Validates user-entered text against the regex constants here. Length counts each character
 * outside the 0x00-0xFF range twice, so a full-width character weighs as much as two half-width
 * ones.
 */
using System.Text.RegularExpressions;

public class TextChecker
{
    public const string FullWidth = @"[^\x00-\xFF]"; //全角字元
    /// <summary>
    /// 字母數字 英数字のみ
    /// </summary>
    public const string AlphaNumeric = "^[a-zA-Z0-9]*$";

    public const string Alphabetic = "^[a-zA-Z]*$";
    public const string Digits = "^[0-9]*$";
    public const string Emails = "^([a-zA-Z0-9._%-]+@[a-zA-Z0-9.-]+\\.[a-zA-Z]{2,4})*$";
    public const string IPAddress = "^((?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))*$";
    public const string Chinese = @"[\u4E00-\u9FA5]";
    public const string Account = @"^\w*$";
    public const string Passwords = @"^\w*$";
    /// <summary>
    /// 姓名(數字，大小寫，中文) 名前（数字、大文字・小文字、日本語）
    /// </summary>
    public const string Name = @"^[\u4E00-\u9FA5a-zA-Z0-9_]*$";

    public static bool Check(string input, string pattern, int minLength = 0, int maxLength = 0)
    {
        // For example, "ab中" has Length 3 and one match outside 0x00-0xFF, giving 4. A limit of 0
        // disables that bound, and patterns ending in * also accept an empty string.
        int inputLength = input.Length + Regex.Matches(input, FullWidth).Count;
        if (minLength > 0 && inputLength < minLength)
            return false;

        if (maxLength > 0 && inputLength > maxLength)
            return false;

        return Regex.IsMatch(input, pattern);
    }

    /// <summary>
    /// 文字列の長さを調べる、全角文字を含めた長さを返す
    /// </summary>
    public static int GetLength(string text)
    {
        return text.Length + Regex.Matches(text, FullWidth).Count;
    }
}

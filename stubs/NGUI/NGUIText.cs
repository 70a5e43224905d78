// Stands in for NGUI: NGUIText, the text helpers; here only the removal of NGUI's markup.
using System.Text.RegularExpressions;

public static class NGUIText
{
	// [rrggbb], [rrggbbaa], [-], [b] [i] [u] [s] [c] [sub] [sup] and their closing tags, [url=...] and [/url].
	static readonly Regex sSymbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[biusc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	/// <summary>The text without its markup; "[[" stays as written.</summary>
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		return sSymbols.Replace(text, "");
	}
}

// Stands in for NGUI: UILabel, a widget that shows text (with NGUI's colour and link markup). It holds the text,
// its font and colours; nothing is drawn. The text starts empty.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	UIFont mFont;
	[SerializeField] int mFontSize = 16;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] int mSpacingY = 0;

	UIAtlas mEmojiAtlas;

	/// <summary>The atlas that the label's emoji symbols come from.</summary>
	public UIAtlas emojiAtlas
	{
		get { return mEmojiAtlas; }
		set { mEmojiAtlas = value; }
	}

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set { mSpacingY = value; }
	}

	static readonly Regex sUrl = new Regex(@"\[url=([^\]]*)\]");

	/// <summary>
	/// The link ([url=...]) under the given world position. Glyphs are not laid out here, so the label is one
	/// region: a position on the label gives its first link.
	/// </summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Match m = sUrl.Match(mText);
		return m.Success ? m.Groups[1].Value : null;
	}
}

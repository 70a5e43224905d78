/*
 * Central text and color helpers for the UI. Get looks up a text id in the loaded table and runs
 * ParseText on it. ParseText repeatedly finds %id% or %id=arg% tags and replaces each with what
 * GetParseText returns, such as the role's name, a gender-dependent phrase, or a looked-up npc or
 * item name. DrawText, DrawSubText and ColorText wrap values in [hex]...[-] color markup, though
 * the first two leave white unwrapped. The extension methods mask or detect entries from the
 * illegalNames and dirtyWords lists, which must be assigned before those methods are called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class Text
{
	/// <summary>
	/// Text table ids under names. The ones shared with other screens keep those screens' ids; the
	/// mission screen's own texts are numbered from 39701.
	/// </summary>
	public static class Key
	{
		public const uint Common_Sure = 801;
		public const uint Common_Cancel = 802;
		public const uint Activity_Achieve = 39701;
		public const uint Activity_Done = 39702;
		public const uint Common_Button_Doing = 39703;
		public const uint Common_Button_Go = 39704;
		public const uint Common_Button_Receive = 39705;
		public const uint Common_Button_Sure = 39706;
		public const uint Common_Doing = 39707;
		public const uint Common_Done = 39708;
		public const uint Common_LimitTime = 39709;
		public const uint Common_NoChance = 39710;
		public const uint Common_Open_Daily = 39711;
		public const uint Common_Open_Guild = 39712;
		public const uint Consume_Special = 39713;
		public const uint Daily_Complete = 39714;
		public const uint Daily_Over = 39715;
		public const uint Daily_Receive = 39716;
		public const uint Daily_Refresh = 39717;
		public const uint Daily_RefreshMission = 39718;
		public const uint Daily_ResetChance = 39719;
		public const uint Daily_ResetMission = 39720;
		public const uint Guild_Compelete = 39721;
		public const uint Guild_Receive = 39722;
		public const uint Mission_EventHint = 39723;
		public const uint Mission_NoMissionDone = 39724;
		public const uint Mission_Rewawd = 39725;
		public const uint Mission_VIPHint = 39726;
		public const uint Mission_NoSpace = 39727;
		public const uint Role_VipError = 50628;
		public const uint Common_Charge = 52204;
		public const uint Consume_VIPEnable = 52207;
	}

	/// %編號=參數%
	public const string TAG_MATCH_PATTERN = "%";

	/// <summary>
	/// These literals do not go through Get, so they still display while the text table is empty.
	/// </summary>
	public const string RetryInternet = "目前偵測不到網路，請連接網路後再重試";
	public const string Retry = "重試";
	public const string FirstDownload = "若少俠您是首次進入江湖所需下載的檔案量較大，請您耐心等待";
	public const string RMSCheck = "檢查資源中…";
	public const string RMSDownload = "下載資源中…";
	public const string GameVersionError = "遊戲版本不符，請重新下載";
	public const string DataVersionError = "遊戲資源更新，需重新下載";
    public const string FTPCheckError = "FTP連接失敗，請確認網路狀況後，重新啟動遊戲！";
    public const string LoadCheckError = "大俠~您的資源載入發生錯誤，請重新啟動遊戲！";
	public const string SaveDataError = "容量不足，煩請整理手持裝置的容量後，再重新下載資源，感謝";
	public const string Determine = "確定";

	/// 顏色
	public static Color white = new Color(235f / 255f, 230f / 255f, 215f / 255f);
	/// <summary>
	/// The color fields are static and writable, so assigning one changes it for every later
	/// caller. DrawText and DrawSubText compare against white to decide whether to add markup.
	/// </summary>
	public static Color gray = new Color(150f / 255f, 150f / 255f, 150f / 255f);
	public static Color lightyellow = new Color(210f / 255f, 190f / 255f, 135f / 255f);
	public static Color yellow = new Color(220f / 255f, 180f / 255f, 45f / 255f); // 淺金
	public static Color orange = new Color(235f / 255f, 140f / 255f, 45f / 255f);
	public static Color red = new Color(230f / 255f, 85f / 255f, 85f / 255f);
	public static Color green = new Color(60f / 255f, 170f / 255f, 70f / 255f);
	public static Color blue = new Color(80f / 255f, 135f / 255f, 255f / 255f);
	public static Color purple = new Color(190f / 255f, 85f / 255f, 205f / 255f);
	public static Color black = new Color(20f / 255f, 10f / 255f, 5f / 255f);
	/// 深色
	public static Color darkgray = new Color(85f / 255f, 85f / 255f, 85f / 255f);
	public static Color darkyellow = new Color(105f / 255f, 85f / 255f, 10f / 255f); // 暗黃
	public static Color darkorange = new Color(135f / 255f, 70f / 255f, 5f / 255f);
	public static Color darkred = new Color(135f / 255f, 25f / 255f, 25f / 255f);
	public static Color brown = new Color(90f / 255f, 50f / 255f, 20f / 255f); //褐色
	public static Color darkgreen = new Color(30f / 255f, 85f / 255f, 40f / 255f);
	public static Color darkblue = new Color(35f / 255f, 60f / 255f, 110f / 255f);
	public static Color darkpurple = new Color(105f / 255f, 55f / 255f, 105f / 255f);
	public static Color darkgold = new Color(171f / 255f, 155f / 255f, 128f / 255f);
	//combo
	public static Color soul_Green = new Color32(139,221,144,255);//#8bdd90ff
	public static Color soul_Red = new Color32(232,102,102,255);//#e86666ff
	public static Color soul_Blue = new Color32(94,165,245,255);//#5ea5f5ff
	public static Color soul_Yellow = new Color32(247,216,132,255);//#f7d884ff
	public static Color soul_Purple = new Color32(191,132,241,255);//#bf84f1ff
	public static Color soul_Orange = new Color32(247,173,133,255);//#f7ad85ff
	
	/// <summary>
	/// 取得文字(有依照參數直接解析)
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="key">Key.</param>
	public static string Get(uint key)
	{
		// An unloaded or empty table yields an empty string with a warning, so callers get an
		// empty string rather than null here.
		if (Singleton<Data>.Inst.textDictionary == null || Singleton<Data>.Inst.textDictionary.Count <= 0) 
		{
			Debug.LogWarning("Text is not loaded.");
			return string.Empty;
		}
		
		if (!Singleton<Data>.Inst.textDictionary.ContainsKey(key)) 
		{
			// Key 0 counts as "no text", so a missing key 0 returns empty without logging a
			// warning.
			if (key > 0)
			{
				Debug.LogWarning("Text[" + key + "] is empty.");
			}
			return string.Empty;
		}
		
		return ParseText(Singleton<Data>.Inst.textDictionary[key]);
	}


	/// <summary>
	/// 解析特殊文字
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="firstIndex">First index.</param>
	/// <param name="secondIndex">Second index.</param>
	public static string ParseText(string text, int firstIndex = -1, int secondIndex = -1)
	{
		// The default secondIndex of -1 makes the first search begin at position 0. Each recursive
		// call passes the end of the inserted value, so scanning resumes after it and text placed
		// by a replacement is not parsed again.
		if (secondIndex >= text.Length)
		{
			return text;
		}
			
		firstIndex = text.IndexOf(TAG_MATCH_PATTERN[0], secondIndex + 1);
		if (firstIndex == -1)
		{
			return text;
		}
		secondIndex = text.IndexOf(TAG_MATCH_PATTERN[0], firstIndex + 1);
		if (secondIndex == -1)
		{
			return text;
		}
		// An '=' between the two '%' signs splits the tag into an id and an argument. Without it,
		// the whole inside is the id and the argument stays 0. Example: %101=5% gives p1 101 and
		// p2 5.
		int deviderIndex = text.IndexOf('=', firstIndex + 1, secondIndex - (firstIndex + 1));
		int p1 = StringUtil.ToInt(text.Substring(firstIndex + 1, deviderIndex != -1 ? deviderIndex - (firstIndex + 1) : secondIndex - (firstIndex + 1)));
		int p2 = 0;
		if (deviderIndex != -1)
		{
			p2 = StringUtil.ToInt(text.Substring(deviderIndex + 1, secondIndex - (deviderIndex + 1)));
		}
		string result = GetParseText(p1, p2);
		// When a tag yields nothing, the text is returned as it is, and any later tags in it also
		// stay unparsed.
		if (string.IsNullOrEmpty(result))
		{
			return text;
		}
		// Replace swaps every copy of this exact tag, not only the one found. Example: "Hi %1%!"
		// with the name Ann becomes "Hi Ann!", and the next search starts at index 3+3-1+1 = 6.
		return ParseText(text.Replace(text.Substring(firstIndex, secondIndex - firstIndex + 1), result), firstIndex, firstIndex + result.Length - 1);
	}

	private static string GetParseText(int parameter1, int parameter2)
	{
		// Ids 1 to 15 read role or server data, and ids 101 to 108 look up an entry by parameter2.
		// Each gender case picks the first text id for boys and the second otherwise. Ids 11, 13,
		// 104, 106 and 108, and any unknown id, give an empty string, which makes ParseText stop.
		switch (parameter1)
		{
			//角色姓名
			case 1:
				return Singleton<Role>.Inst.appearanceData.name;
			//性別本少女
			case 2:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(822) : Text.Get(823);
			//性別本年輕
			case 3:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(824) : Text.Get(825);
			//性別本姑娘
			case 4:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(826) : Text.Get(827);
			//性別本公子
			case 5:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(828) : Text.Get(829);
			//性別本千金
			case 6:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(830) : Text.Get(831);
			//性別本少爺
			case 7:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(832) : Text.Get(833);
			//性別本女俠
			case 8:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(834) : Text.Get(835);
			//性別本男俠
			case 9:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(836) : Text.Get(837);
			// 目前的伺服器名稱
			case 10:
				// An unknown login server yields an empty string instead of throwing.
				return Singleton<Data>.Inst.serverData.ContainsKey((int)Singleton<Role>.Inst.loginServerId) ? Singleton<Data>.Inst.serverData[(int)Singleton<Role>.Inst.loginServerId].name : string.Empty;
			//當前的伺服器名稱
			case 11:
				return string.Empty;
			//日期
			case 12:
				return Singleton<Role>.Inst.serverDateTime.ToLongDateString();
			//現在時間 時分
			case 13:
				return string.Empty;
			//性別本大哥
			case 14:
				return Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Text.Get(838) : Text.Get(839);
			//現在時間 時分秒
			case 15:
				return Singleton<Role>.Inst.serverDateTime.ToLongTimeString();
			//人物名稱
			case 101:
				// parameter2 is cast to ushort for every lookup, so an argument above 65535 wraps
				// around.
				return Function.GetNpcName((ushort)parameter2, false);
			//物品名稱
			case 102:
				return (Singleton<Data>.Inst.itemData.ContainsKey((ushort)parameter2) ? Function.GetItemName((ushort)parameter2, false) : string.Empty);
			//技能名稱
			case 103:
				return (Singleton<Data>.Inst.skillData.ContainsKey((ushort)parameter2) ? Text.Get(Singleton<Data>.Inst.skillData[(ushort)parameter2].name) : string.Empty);
			//技能詳述
			case 104:
				return string.Empty;
			//劇情名稱
			case 105:
				return Singleton<Data>.Inst.stageData.ContainsKey((ushort)parameter2) ? Text.Get(Singleton<Data>.Inst.stageData[(ushort)parameter2].name) : string.Empty;
			//劇情詳述
			case 106:
				return string.Empty;
			//任務標題
			case 107:
				return Singleton<Data>.Inst.missionData.ContainsKey((ushort)parameter2) ? Text.Get(Singleton<Data>.Inst.missionData[(ushort)parameter2].name) : string.Empty;
			//任務詳述
			case 108:
				return string.Empty;
			default:
				break;
		}
		return string.Empty;
	}

	public static string DrawSubText(string source, string value, Color color, string symbol = " ")
	{
		// The separator goes in only between pieces, so a call on an empty source adds just the
		// value.
		if (!string.IsNullOrEmpty(source))
		{
			source += symbol;
		}
		// White text is added without markup; any other color is wrapped as [hex]value[-].
		if (color == Text.white)
		{
			source += value;
		}
		else
		{
			source += ("[" + ColorUtil.ToHex(color) + "]" + value + "[-]");
		}
		return source;
	}
	
	public static string DrawText(string source, string value, Color color)
	{
		// The newline is added even when value is empty, which leaves a trailing line break on a
		// non-empty source.
		if (!string.IsNullOrEmpty(source))
		{
			source += "\n";
		}
		if (!string.IsNullOrEmpty(value))
		{
			if (color == Text.white)
			{
				source += value;
			}
			else
			{
				source += ("[" + ColorUtil.ToHex(color) + "]" + value + "[-]");
			}
		}
		return source;
	}

	public static string ColorText(string text, Color color)
	{
		// Always wraps the text, white included, unlike DrawText and DrawSubText.
		return string.Format ("[{0}]{1}[-]", ColorUtil.ToHex (color), text);
	}

	/// <summary>
	/// 名稱中不允許使用的字串
	/// </summary>
	public static List<string> illegalNames;
	/// <summary>
	/// 需遮蔽的不雅字詞
	/// </summary>
	public static List<string> dirtyWords;

	/// <summary>
	/// 將文字內不允許的字串皆以"*"遮蔽後回傳
	/// </summary>
	public static string ParseIllegalName(this string text)
	{
		// replacement[i] holds i+1 asterisks, giving *, **, *** and ****.
		const int MAX_COUNT = 4;

		string[] replacement = new string[MAX_COUNT];
		for (int i = 0; i < MAX_COUNT; ++i)
		{
			replacement[i] = string.Empty;
			for(int j = 0; j <= i; ++j)
			{
				replacement[i] += "*";
			}
		}
		for (int i = 0; i < illegalNames.Count; ++i)
		{
			// A match is masked with as many asterisks as its length, capped at four: a two-letter
			// entry becomes ** and a six-letter entry becomes ****. Empty entries give an index of
			// -1 and are skipped.
			int index = Mathf.Min(illegalNames[i].Length, MAX_COUNT) - 1;
			if (index >= 0)
			{
				// Entries are applied in list order to the already-masked text, so a later entry
				// only matches what earlier entries left.
				text = text.Replace(illegalNames[i], replacement[index]);
			}
		}
		return text;
	}

	/// <summary>
	/// 文字內沒有不允許字串時傳回true
	/// </summary>
	public static bool IsIllegalName(this string text)
	{
		// Returns false at the first list entry found anywhere in the text, and true when none is
		// found. An empty entry would match at index 0.
		for (int i = 0; i < illegalNames.Count; ++i)
		{
			if (text.IndexOf(illegalNames[i]) >= 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 將文字內不允許的字串皆以"*"遮蔽後回傳
	/// </summary>
	public static string ParseDirtyWord(this string text)
	{
		// Uses the same masking as ParseIllegalName, applied with the dirtyWords list.
		const int MAX_COUNT = 4;

		string[] replacement = new string[MAX_COUNT];
		for (int i = 0; i < MAX_COUNT; ++i)
		{
			replacement[i] = string.Empty;
			for (int j = 0; j <= i; ++j)
			{
				replacement[i] += "*";
			}
		}
		for (int i = 0; i < dirtyWords.Count; ++i)
		{
			// For example, a three-letter dirty word becomes *** and any longer word becomes ****.
			int index = Mathf.Min(dirtyWords[i].Length, MAX_COUNT) - 1;
			if (index >= 0)
			{
				text = text.Replace(dirtyWords[i], replacement[index]);
			}
		}
		return text;
	}
}

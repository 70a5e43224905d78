/*
 * Plain data records for table rows and client state: leaderboard and announcement schedules,
 * guild, inn, VIP, role, player-inspection, tutorial, bone, PvP and battlefield info. Most types
 * only hold fields. The few with logic build dates from byte fields, check time windows, or test
 * bits through Function.GetFlag. The schedule checks take a server start time and a current time
 * from the caller. The guild activity check reads the server time from the Role singleton, and
 * RoleData's experience cap reads level data from the Data singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public struct LeaderboardData
{
	//1
	public byte Id;

	//2
	public ELeaderboardGroup group;

	//3
	public uint name;

	//4
	public uint condition;

	//5
	public uint description;

	//6-7
	public byte startYear;
	public byte startMonth;

	//8
	public byte startDay;
	public byte startHour;
	public byte startMinute;//10

	//11-12
	public byte endYear;
	public byte endMonth;
	
	//13
	public byte endDay;
	public byte endHour;
	public byte endMinute;//15

	//16
	public byte startDays;
	public byte durationDays;

	//18
	public byte extraDays;

	// helper
	public System.DateTime startDate
	{
		get
		{
			// The year byte is an offset from 2000. For example, startYear 15, month 3, day 1,
			// hour 10, minute 30 gives 2015-03-01 10:30. A month or day of zero makes the DateTime
			// constructor throw ArgumentOutOfRangeException.
			return new System.DateTime(2000 + startYear, startMonth, startDay).AddHours(startHour).AddMinutes(startMinute);
		}
	}

	public System.DateTime endDate
	{
		get
		{
			// Unlike the start, the end is pushed back by extraDays after hours and minutes are
			// added. For example, an end of 2015-03-07 23:59 with extraDays 2 becomes 2015-03-09
			// 23:59.
			return new System.DateTime(2000 + endYear, endMonth, endDay).AddHours(endHour).AddMinutes(endMinute).AddDays(extraDays);
		}
	}

	/// <summary>
	/// Returns true only when both checks pass: the optional day range counted from server start,
	/// and the inclusive absolute window from startDate to endDate.
	/// </summary>
	public bool CheckInTime(System.DateTime serverStartTime, System.DateTime now)
	{
		// With durationDays zero, the server-relative check is skipped and only the absolute
		// window applies.
		if (durationDays > 0)
		{
			var serverStart = serverStartTime.AddDays(startDays);
			serverStart = new System.DateTime(serverStart.Year, serverStart.Month, serverStart.Day);

			// Both bounds are cut to midnight, so whole calendar days count. For example, a server
			// start of 2015-03-01 18:00 with startDays 2 and durationDays 3 gives the days
			// 2015-03-03 to 2015-03-05. A now of 2015-03-05 23:00 passes this check; 2015-03-06
			// 00:10 fails it.
			var serverEnd = serverStartTime.AddDays(startDays).AddDays(durationDays - 1);
			serverEnd = new System.DateTime(serverEnd.Year, serverEnd.Month, serverEnd.Day);

			// Now is also cut to its date, so the time of day never decides the day-range
			// comparison.
			var day = new System.DateTime(now.Year, now.Month, now.Day);
			if (day < serverStart || day > serverEnd)
				return false;
		}

		return now >= startDate && now <= endDate;
	}
}

/// <summary>
/// Same schedule layout as LeaderboardData, but it has no extraDays field, so its end time is
/// exactly the stored end.
/// </summary>
public struct AnnouncementData
{
	//1-2
	public ushort Id;
	public byte kind;//EAnnouncementKind

	//3
	public bool isNew;

	//4,5
	public uint title;
	public uint content;

	//6
	public string url;

	//7-8
	public byte startYear;
	public byte startMonth;

	//9
	public byte startDay;
	public byte startHour;
	public byte startMinute;

	//12-13
	public byte endYear;
	public byte endMonth;
	
	//14
	public byte endDay;
	public byte endHour;

	//16
	public byte endMinute;

	//17
	public byte startDays;
	public byte durationDays;

	// helper
	public System.DateTime startDate
	{
		get
		{
			return new System.DateTime(2000 + startYear, startMonth, startDay).AddHours(startHour).AddMinutes(startMinute);
		}
	}

	public System.DateTime endDate
	{
		get
		{
			return new System.DateTime(2000 + endYear, endMonth, endDay).AddHours(endHour).AddMinutes(endMinute);
		}
	}

	/// <summary>
	/// Same two-stage check as LeaderboardData.CheckInTime: the day range from server start when
	/// durationDays is above zero, then the inclusive startDate to endDate window.
	/// </summary>
	public bool CheckInTime(System.DateTime serverStartTime, System.DateTime now)
	{
		if (durationDays > 0)
		{
			var serverStart = serverStartTime.AddDays(startDays);
			serverStart = new System.DateTime(serverStart.Year, serverStart.Month, serverStart.Day);

			var serverEnd = serverStartTime.AddDays(startDays).AddDays(durationDays - 1);
			serverEnd = new System.DateTime(serverEnd.Year, serverEnd.Month, serverEnd.Day);

			var day = new System.DateTime(now.Year, now.Month, now.Day);
			if (day < serverStart || day > serverEnd)
				return false;
		}

		return now >= startDate && now <= endDate;
	}

}

/// <summary>
/// The two lists start empty, so callers can add to them without null checks. GuildMember and
/// RunAnnceNum are separate counters that this class does not tie to the list lengths.
/// </summary>
public class PlayerGuildInfo
{
	public uint GuildId;
	public string GuildName;
	public ushort GuildLv;
	public uint GuildDevelope;
	public uint GuildMoney;
	public uint GuildContribute;
	public string GuildAnnce;
	public string GuildShortInfo;
	public List<GuildMemberData> GuildMemberList = new List<GuildMemberData>();
	public List<RunAnnceData> GuildRunAnnceList = new List<RunAnnceData>();
	public ushort GuildMember;
	public byte RunAnnceNum;
	public bool NeedChangeGuildName;
}

public class GuildMemberData
{
	public byte Index;
	public EGuildCareer GuildCareer;
	public uint CountContribute;
	/// <summary>
	/// Each member gets its own FriendSaveData instance, so no two members share one.
	/// </summary>
	public FriendSaveData FriendData = new FriendSaveData();
}

public class RunAnnceData
{
	public string PlayerName;
	public uint StrNo;
	public uint Value;
}

public class SeverGuildData
{
	public ushort Index = 0;
	public uint GuildID;
	public string GuildName;
	public ushort GuildLv;
	public string BossName;
	public byte MemberNum;
	public string ShortInfo;
}

public class GuildCheckApplyData
{
	public byte Index = 0;
	public FriendSaveData FriendData = new FriendSaveData();
}

/// <summary>
/// 公会运镖
/// </summary>
public struct GuildActivityRewardData
{
	public byte id;
	public EGuildActivityRewardKind activityRewardKind;
	public byte openTime;
	public EGuildActivityRewardConditionKind conditionKind;
	[ArrayAttribute(2)]
	public uint[] condition;
	[ArrayAttribute(2)]
	public RewardData[] rewardData;
	public uint icon;
	public uint rewardString;

	/// <summary>
	/// DayOfWeek runs from Sunday = 0 to Saturday = 6, so day goes from 1 to 7. For example,
	/// Wednesday gives 4, and that index is tested in the openTime bits through Function.GetFlag.
	/// </summary>
	public bool isOpen()
	{
		int day = (int)Singleton<Role>.Inst.serverDateTime.DayOfWeek + 1;
		return Function.GetFlag(openTime, day);
	}
}

public class GuildMessageBoardData
{
	public uint roleId;
	public string name;
	public string content;
	public double time;
}

public class GuildHourseCarData
{
	public byte index = 0;
	public uint guildId;
	public string guildName;
	public ushort guildLv;
	/// <summary>
	/// The colour is kept as a raw byte. The isRob flag starts false.
	/// </summary>
	public byte hourseCarColor;
	public bool isRob = false;
	public PlayerTeamInfo protectPeopleData;
}

public class RobTransportHistoryData
{
	public byte result;
	public string guildName;
	public ushort guildLv;
	public string playerName;
	public uint playerScore;
}

/// <summary>
/// 客棧信息(暫時放這)
/// </summary>
public class InnInfoData
{
	//1
	public byte Level = 0;
	//2
	public byte TitleLevel = 0;
	//3-6
	public uint Develope = 0;
	//7
	public byte GetCustomCount = 0;
	//5-10
	public ushort[] WineCount = new ushort[3];
	//11-16
	public ushort[] EatCount = new ushort[3];
	//17
	public byte HotSpringCount = 0;
	//18-21
	public Dictionary<byte, System.DateTime> HotSpring = new Dictionary<byte, System.DateTime>(); //key 0~2
	//22-41 美女
	public List<BeautySlot> EquipBeauty = new List<BeautySlot>();
	//42 單日花費鴛鴦湯池次數
	public byte CostHotSpringCount = 0;
	//43 本日拜訪朋友次數
	public byte VisitFriendCount = 0;
}

/// <summary>
/// 朋友來訪資訊(暫時放這)
/// </summary>
public class FriendComeSave
{
	public string name;
	public double time;
	public uint develope;
	public uint money;
}

/// <summary>
/// VIP
/// </summary>
public struct VipData
{
	public byte Id;
	public uint require;
	public ushort uniqueReward;
	public ushort uniqueGoods;
	public ushort uniqueGoodsprice;
	public ushort uniqueGoodspriceForShow;
	//限制數字
	public byte friendLimit;
	public byte energyBuyLimit;
	public byte activityAmbushBuyLimit;
	public byte activityWarriorBuyLimit;
	public byte activityThroughStageBuyLimit;
	public byte dailyStagePassLimit;
	public byte dailyMissionResetLimit;
	public byte blackStoreBonus;
	//數字s
	public byte stageRewardDoubleRate;

	public ushort loginRewardMin;
	public byte loginRewardMax;
	public byte loginRewardDoubleRate;
	public byte littleMaryFreeTime;
	[ArrayAttribute(2)]
	public byte[] flag;
	public uint description;
	//flag
	public bool moneyTreeVipCanUse
	{
		get
		{
			// Each flag property tests one fixed index (6, 8, 9 or 12) in the two-byte flag array
			// through Function.GetFlag.
			return Function.GetFlag(flag, 6);
		}
	}
	public bool innVipCanUse
	{
		get
		{
			return Function.GetFlag(flag, 8);
		}
	}
	public bool missionDoneEnable
	{
		get
		{
			return Function.GetFlag(flag, 9);
		}
	}
	public bool beautyTalkNoCd
	{
		get
		{
			return Function.GetFlag(flag, 12);
		}
	}
}

/// <summary>
/// 玩家
/// </summary>
public class RoleData
{
public ItemSaveData[] gear = new ItemSaveData[10];									//84
public ushort[] gearLv = new ushort[10];
public byte[] gemLv = new byte[6];
public ushort[] gem = new ushort[6];
public uint exp;
public ushort level;
/// <summary>
/// Looks up the level data for level + 1. It returns 0 when the table is null or has no entry for
/// that level. The ushort cast wraps level 65535 to 0.
/// </summary>
public uint maxExp{get{return Singleton<Data>.Inst.lvData != null && Singleton<Data>.Inst.lvData.ContainsKey((ushort)(level+1)) ? Singleton<Data>.Inst.lvData[(ushort)(level+1)].requireExp : 0;}}
/// <summary>
/// Guards against the zero cap by returning 1 instead of dividing. For example, exp 250 with maxExp
/// 1000 gives 0.25.
/// </summary>
public float expRate{get{return maxExp!=0 ? (float)exp / (float)maxExp : 1;}}
public uint money;
public uint cash;
public byte vip;
public ushort energy;
public ushort energyLimit;
public ushort energyRestoreTime;
public byte[] gearLvDown = new byte[10];		                                  	//114    
public byte[] gem2Lv = new byte[6];		                                          	//120  等级宝石， 与gemLv 区分开
public byte[] gem2 = new byte[6]; // Gem2 										//144
public byte[] retention = new byte[1];
public uint gem3Lv; // 2015/10/12新增
public string giftCode = "";
public uint prestige;

public double createOADate;													//164
/// <summary>
/// Recomputed from createOADate on every read. Nothing is cached.
/// </summary>
public System.DateTime createDateTime{get{return DateTimeHelper.FromOADate(createOADate);}}
public uint activitySavePoint = 0;
public uint activitySpendPoint = 0;
public bool firstSavePoint;
public uint activitySavePointPart2 = 0;
public uint activitySpendPointPart2 = 0;
public uint activitySavePointPart3 = 0;
public byte[] savePoiteGetRewardCount = new byte[10];
public uint[] ActivitiesCoins = new uint[5];
// PVP cash
public ushort cashWeapon = 0;
public ushort cashClothes = 0;
	public RoleData() {
	}
}

/// <summary>
/// 查看資料
/// </summary>
public class CheckOtherPlayer
{
	//1
	public byte index = 0;
	//4
public byte job = 0;
public byte sex;
public byte hairstyle;
public byte hairColor;
	//8~11
public ushort playerLv = 0;
	//12~15
public uint power = 0;
	//16~? 可變string長度
public string playerName = string.Empty;
	//20
public ushort[] itemLv = new ushort[10]; //2*10=20
	//32
public byte[] gemLv = new byte[6]; //1*6=6
	//32+10*26=292
public ItemSaveData[] itemData = new ItemSaveData[10]; //26*10=260
	//295
public ushort[] gem = new ushort[6]; //2*6=12
	//295+4*12 = 343
public ItemSaveData[] itemData_Special = new ItemSaveData[4]; //12*4 = 48
	//343 + 1 = 344
public byte npcNum = 0;
	//+5*3 = 15
public byte[] npcIndex = new byte[5];
	//+5*2 = 10
public ushort[] npcId = new ushort[5];
	//+5*2 = 10
public ushort[] npcLv = new ushort[5];
	//皮肤 +4
public ushort npcId_ForNpc = 0;
	//觉醒等级 +2
public byte enhanceLevel = 0;
	//幻境等级  +2
public byte flyLevel = 0;
	
	/// <summary>
	/// Sets the same values as the field initializers and allocates fresh arrays again, so a new
	/// instance holds zeroed arrays of 10, 6, 10, 6, 4, 5, 5 and 5 elements. sex, hairstyle and
	/// hairColor are not touched and stay 0.
	/// </summary>
	public CheckOtherPlayer()
	{
		index           = 0;
		job             = 0;
		playerLv        = 0;
		power           = 0;
		playerName      = string.Empty;
		itemLv          = new ushort[10];
		gemLv           = new byte[6];
		// Array slots hold ItemSaveData values as declared. For a reference type each slot starts
		// null, so readers must fill or check them.
		itemData        = new ItemSaveData[10];
		gem = new ushort[6];
		itemData_Special= new ItemSaveData[4];
		npcNum          = 0;
		npcIndex        = new byte[5];
		npcId           = new ushort[5];
		npcLv           = new ushort[5];
		npcId_ForNpc	= 0;
		enhanceLevel	= 0;
		flyLevel		= 0;
	}
}

public struct TeachFingerInfo
{
	public ushort id;
	public byte fingerDir;
	public uint messageNo;
	public int messageX;
	public int messageY;
	public int messageW;
	public int messageH;
	public int startFingerX;
	public int startFingerY;
	public int endFingerX;
	public int endFingerY;
	public int maskX;
	public int maskY;
	public int maskW;
	public int maskH;

	public int frameW;
	public int frameH;

	public ushort nextID;

	public byte conditionKind;
	public string V1;
	public string V2;
	public string V3;
	public string V4;
	public string V5;
	public string V6;
	public string V7;
	public string V8;
	public string V9;
	public string V10;
	/// <summary>
	/// Builds a new array on each call, with V1 at index 0 through V10 at index 9. Unset fields
	/// come through as null, because string fields of a struct default to null.
	/// </summary>
	public string[] GetValue()
	{
		return new string[] { V1, V2, V3, V4 ,V5, V6, V7, V8, V9, V10 };
	}
}

public struct ModelBoneData
{
	public ushort Id;
	public string Bip01Spine;
	public string Bip01Hand;
	public string Bip01BW;
	public string Bip01Footsteps;
	public string Bip01LHand;
	public string Bip01RHand;
	public string Bip01LFoot;
	public string Bip01RFoot;
	/// <summary>
	/// Returns the eight bone names in a fixed order, starting with spine at index 0 and ending
	/// with right foot at index 7. Readers index into the result by this order.
	/// </summary>
	public string[] BoneAy()
	{
		return new string[] { Bip01Spine, Bip01Hand, Bip01BW, Bip01Footsteps, Bip01LHand, Bip01RHand, Bip01LFoot, Bip01RFoot };
	}

}

/// <summary>
/// 关卡展示信息
/// </summary>
public class StageShow 
{
	public EStageShow kind;
	public object[] parameters;
	/// <summary>
	/// The params list collects the trailing arguments. With no extra arguments, parameters is an
	/// empty array rather than null. A single object[] argument is used as the array itself.
	/// </summary>
	public StageShow(EStageShow kind, params object[] paramList)
	{
		this.kind = kind;
		this.parameters = paramList;
	}
}

public class WarriorExtraSkill
{
	public ushort skillId = 0;
	public byte skillLv = 0;
	public byte stack = 0;

}
/// <summary>
/// 战场占点
/// </summary>
public class ArathiBasinStageInfo
{
	//血
	public uint 	guildId = 0;
	/// <summary>
	/// Three role id slots, all zero until filled.
	/// </summary>
	public uint[] 	roleId = new uint[3];
}

public class PlayerTeamInfo
{
	public uint roleId = 0;
	public string name = string.Empty;
	public ushort level = 0;
	public uint score = 0;
	public ECareer career;
	public EWeapon weapon = EWeapon.None;
	/// <summary>
	/// warrior and warriorLv both have five slots.
	/// </summary>
	public ushort[] warrior = new ushort[5];
	public ushort[] warriorLv = new ushort[5];

}
/// <summary>
/// 战场占点防守
/// </summary>
public class ArathiBasinDefenseInfo
{
	public ushort 	activityId = 0;
	public ushort 	stageId = 0;
	public string 	guildName = string.Empty;
	public List<PlayerTeamInfo> playerInfo = new List<PlayerTeamInfo>();
}
/// <summary>
/// 敵人戰場挑戰紀錄戰績
/// </summary>
public class ArathiBasinRecordData
{
	public uint 	score = 0;
	public byte 	guildLv = 0;
	public uint 	guildScore = 0;
	public byte 	pointCount = 0;
	public string 	guildName = string.Empty;
}

/// <summary>
/// Arathi Basin
/// </summary>
public class ArathiBasinInfo
{
	// 公會分數
	public uint 		guildScore = 0;
	// 戰報高分
	public uint 		guildTopScore = 0;
	// 會長職業
	public ECareer		leaderCareer = 0;
	// 會長武器
	public EWeapon		leaderWeapon = 0;
	// 公會名
	public string 		guildName = string.Empty;
	// 會長名
	public string 		leaderName = string.Empty;
	// 個人積分
	public uint			selfScore = 0;
	// 當前佔領資源
	public byte			currentResource = 0;
	
}


public class WardrobeData
{
	public EItem kind = EItem.None;
	public ushort itemId = 0;
}

/// <summary>
/// 对手信息
/// </summary> 
public class PVPEnemyInfo
{
	// 服务器ID
	public ushort serverId;
	public string name = string.Empty;
	public ushort level = 0;
	public uint score = 0;
	public ECareer career;
	public EWeapon weapon = EWeapon.None;

	public struct PVPEnemyWarriorInfo
	{
		public ushort npcId;
		public ushort level;
		public byte flyLevel;
		public byte star;
		public uint score;
	}

	/// <summary>
	/// The entries are structs, so all five slots exist at once, zeroed, with no null checks
	/// needed.
	/// </summary>
	public PVPEnemyWarriorInfo[] warriors = new PVPEnemyWarriorInfo[5];
}

public class DropEquipInfo
{
	public byte townId = 0;
	public byte puzzleId = 0;
	/// <summary>
	/// The difficulty starts at None until it is set.
	/// </summary>
	public EStageDifficulty difficulty = EStageDifficulty.None;

	public ushort stageId = 0;
	public byte rewardIndex = 0;
}

public class ThinkExp
{
	/// <summary>
	/// Six experience values, all starting at zero.
	/// </summary>
	public uint[] exp = new uint[6];
}

public class UseThinkGemInfo
{
	public ushort	gemBagIndex = 0;
	public ushort	gemId = 0;
	public ushort	useCount = 0;

}

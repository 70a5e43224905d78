using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void InputBoxCallback(EInputResult result, string value, string checkValue);
public delegate void TDebugEvent(object value);

/// <summary>
/// Bits of Role.commonFlag that the server sets for one player (1-based, as Function.GetFlag).
/// </summary>
public enum EVariableFlag : byte
{
    CanChangePlayerName = 8,
}

/// <summary>
/// RequestComplete and InitializeComplete are Normal: the version check and the asset load
/// leave the state Normal when they succeed, and Main waits for those two names.
/// </summary>
public enum EVersionState : byte
{
    Normal = 0,
    RequestComplete = Normal,
    InitializeComplete = Normal,
    FTPCheckError,
    GameVersionError,
    DataVersionError,
    LoadCheckError,
    SaveDataError,
}

/// <summary>
/// Bit of VipData.flag that allows enhancing all gear at once.
/// </summary>
public enum EVipEnhabceAll : byte
{
    EnhabceAll = 10,
}

/// <summary>
/// Bit of VipData.flag that allows enhancing ten times at once.
/// </summary>
public enum EVipUnluckyDeny : byte
{
    EnhabceTen = 11,
}

public enum EWarriorLineType : byte
{
    None = 0,
    SelfMaster,
}

/// <summary>
/// A warrior's passive skill slots are Start + 1 to Max; NpcData.passiveSkill holds six.
/// </summary>
public enum EWarriorPassiveSkillIndex : byte
{
    Start = 0,
    Max = 6,
}

/// <summary>
/// Where a warrior can be had. value is a stage id for Stage and Dungeon, an EActivity for
/// ActivityKind, a store tab for Store, an inn level for Inn, an achievement id, a save point
/// kind, a login award kind, an activity id or a text id for CrossPromotion.
/// </summary>
public enum EWarriorSource : byte
{
    None = 0,
    Stage,
    Dungeon,
    ActivityKind,
    Store,
    Inn,
    Achivement,
    SavePoint,
    LoginAward,
    ActivityId,
    CrossPromotion,
}

/// <summary>
/// Same order as the weapon kinds of EItem (Knife 10 to Stick 13), one lower than 1 to 4.
/// </summary>
public enum EWeapon : byte
{
    None = 0,
    Knife = 1,
    Sword = 2,
    Fist = 3,
    Stick = 4,
}

public struct EatCookieData
{
    public byte id;
    public byte startTime;
    public byte endTime;
}

public struct EffectInfo
{
    public ushort kind;
    public ushort value;
}

public struct EmojiData
{
    public ushort Id;
    public string name;
}

public struct EnhanceEffectData
{
    public byte Id;
    public ushort knifeParticleId;
    public ushort swordParticleId;
    public ushort fistParticleId;
    public ushort stickParticleId;
}

/// <summary>
/// One line of the enhance result: a gear slot's level before and after and what it cost.
/// </summary>
public class EnhanceResult
{
    public EGear gearKind;
    public string caption = string.Empty;
    public int beforeLv;
    public byte enhanceLv;
    public ushort currentLv;
    public uint costMoney;
    public List<ItemInfo> costItemList = new List<ItemInfo>();

    public struct ItemInfo
    {
        public ushort ItemId;
        public uint ItemNum;
    }
}

/// <summary>
/// Which evolution the item hint repeats after a result comes back.
/// </summary>
public enum EvolutionDoAngin : byte
{
    None = 0,
    LvUp,
    Mosaic,
    ChangeValue,
}

public struct ExchangePageData
{
    public byte Id;
    public byte mallNo;
    public uint tabName;
    public uint context;
    public uint picName;
    public byte openYear;
    public byte openMonth;
    public byte openDay;
    public byte openHour;
    public byte closeYear;
    public byte closeMonth;
    public byte closeDay;
    public byte closeHour;
}

/// <summary>
/// The bag filter's lists; the chosen entry of each is stored at FilterTag - 1.
/// </summary>
public enum FilterTag : byte
{
    None = 0,
    Level,
    Rank,
    Quality,
}

public struct FiveElementData
{
    public EGear Id;
    public EGear linkId;
    [ArrayAttribute(2)]
    public RandomEffectData[] effects;
    public EGear linkId2;
    [ArrayAttribute(2)]
    public RandomEffectData[] effects2;
}

public struct FormationData
{
    public ushort index;
    public ushort openLv;
    public byte effect;
    public ushort value;
    public ushort itemCost;
    public ushort moneyCost;
    public byte maxEnchanse;
    public uint nameStr;
}

public struct FormulaData
{
    public ushort Id;
    public byte formulaNo;
    public ushort A;
    public ushort B;
    public ushort C;
    public ushort D;
    public ushort E;
    public ushort F;
    public ushort G;
    public ushort H;
}

/// <summary>
/// A friend, assistant or guild member as the server sends it. offLineDate is when the player
/// last left the game.
/// </summary>
public class FriendSaveData
{
    public uint roleId;
    public string name = string.Empty;
    public ECareer career;
    public ushort level;
    public uint score;
    public bool isOnline;
    public DateTime offLineDate;

    public int offlineMonth
    {
        get { return offLineDate.Month; }
    }

    public int offlineDay
    {
        get { return offLineDate.Day; }
    }
}

public struct FunctionUIData
{
    public byte Id;
    public EUIFunction kind;
    public byte group;
    public uint name;
    public string spriteName;
    public EFunctionUICondition conditionKind;
    public ushort conditionValue;
    public bool isHotkey;
    public byte redDotKind;
    public bool showCircling;
}

public struct FurnacePageData
{
    public byte index;
    public uint pageNameId;
    public byte pageValue;
    public uint CoinNameId;
    public uint CoinPicId;
}

/// <summary>
/// The fight point with the worn gear and with the gear being compared.
/// </summary>
public struct GearInfo
{
    public int currentScore;
    public int newScore;
}

/// <summary>
/// The count of each gem in one gem bag, in id order from the bag's first gem.
/// </summary>
public struct GemBag
{
    [ArrayAttribute(220)]
    public ushort[] gemNum;
}

public struct GemData
{
    public ushort index;
    public ushort id;
    public ushort effectId1;
    public ushort value1;
    public ushort effectId2;
    public ushort value2;
    public ushort nextId;
    public uint needMoney;
    public ushort needGemId;
    public ushort needGemValue;
    public ushort needSpecialId;
    public ushort needSpecialValue;
    public ushort lvPicture;
    public byte gemPart;
    public ushort thinkExp;
}

public struct GemManasData
{
    public ushort ManasLv;
    public uint ManasName;
    [ArrayAttribute(6)]
    public GemManasEffectData[] effects;
    public uint ThinkExp_Require;
}

public struct GemManasEffectData
{
    public byte effectId1;
    public ushort effectValue1;
    public byte effectId2;
    public ushort effectValue2;
}

public struct GuildActivityData
{
    public EGuildActivity activity;
    public ushort openLv;
    public EGuildActivityTabKind tabKind;
    public uint stringNo;
}

public class GuildFireActivityData
{
    public bool TodayIsUse;
    public bool TodayIsWorship;
    public DateTime CD;
    public string OpenName = string.Empty;
}

/// <summary>
/// LocationX and LocationY are the place in thousandths of a degree of longitude and latitude.
/// </summary>
public class GuildLocationActivityData
{
    public bool IsInLocation;
    public int LocationX;
    public int LocationY;
    public ushort Self;
    public uint Guild;
    public DateTime CD;
    public string OpenName = string.Empty;
}

public class GuildMoneyActivityData
{
    public byte Index;
    public byte NpcKind;
    public bool HaveGet;
}

/// <summary>
/// A position as the server sends it: centimetres in whole numbers.
/// </summary>
public struct HEVector3
{
    public int x;
    public int y;
    public int z;

    public static HEVector3 zero
    {
        get { return new HEVector3(); }
    }

    public HEVector3(Vector3 vector)
    {
        x = Mathf.RoundToInt(vector.x * 100f);
        y = Mathf.RoundToInt(vector.y * 100f);
        z = Mathf.RoundToInt(vector.z * 100f);
    }

    public Vector3 vector3
    {
        get { return new Vector3(x * 0.01f, y * 0.01f, z * 0.01f); }
    }
}

/// <summary>
/// Hint text being built: source holds the text, lineCount the lines so far, width and size the
/// label's width and font size used to guess where lines wrap.
/// </summary>
public struct HintInfo
{
    public string source;
    public int width;
    public int size;
    public int lineCount;
}

/// <summary>
/// A player of the 3v3 hire list or fight. The price follows only in the hire list.
/// </summary>
public class HirePlayerInfo
{
    public uint roleId;
    public string name = string.Empty;
    public ECareer career;
    public EWeapon weapon;
    public ushort level;
    public uint score;
    public ushort[] warrior = new ushort[2];
    public ushort[] warriorLv = new ushort[2];
    public uint price;

    public HirePlayerInfo()
    {
    }

    public HirePlayerInfo(ref Packet packet, bool withPrice)
    {
        roleId = packet.Get<uint>(0);
        name = packet.Get<string>(string.Empty);
        career = packet.Get<ECareer>(ECareer.None);
        ushort weaponId = packet.Get<ushort>(0);
        weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponId]) : EWeapon.None;
        level = packet.Get<ushort>(0);
        score = packet.Get<uint>(0);
        for (int i = 0; i < warrior.Length; i++)
        {
            warrior[i] = packet.Get<ushort>(0);
            warriorLv[i] = packet.Get<ushort>(0);
        }
        if (withPrice)
            price = packet.Get<uint>(0);
    }
}

/// <summary>
/// How a hit landed, one bit each: 1 critical, 2 dodged, 3 blocked, 4 immune.
/// </summary>
public struct HitFlag
{
    public byte flag;

    public bool Critical
    {
        get { return Function.GetFlag(flag, 1); }
    }

    bool Dodge
    {
        get { return Function.GetFlag(flag, 2); }
    }

    bool Block
    {
        get { return Function.GetFlag(flag, 3); }
    }

    bool Immune
    {
        get { return Function.GetFlag(flag, 4); }
    }

    /// <summary>
    /// The word shown over the number; empty when the hit needs none.
    /// </summary>
    public string spriteName
    {
        get
        {
            if (Dodge)
                return "hud_dodge";
            if (Block)
                return "hud_block";
            if (Immune)
                return "hud_immune";
            if (Critical)
                return "hud_critical";
            return string.Empty;
        }
    }
}

public struct IAGoldData
{
    public byte Id;
    public byte buyFlag;
    public byte prePaidKind;
    public byte currency;
    public uint price;
    public byte currency2;
    public uint price2;
    public ushort gold_Lv40;
    public ushort gold_Lv50;
    public ushort gold_Lv60;
    public ushort gold_Lv70;
    public ushort gold_Lv80;
    public ushort gold_Lv90;
    public ushort gold_Lv100;
    public ushort showPrice;
    public ushort bonusPrice;
    public uint bonusTag;
    public uint iconName;
    public uint iconForIA;
    public byte prePaidId;
}

public struct IllegalNameData
{
    public ushort Id;
    public string Text;
}

public struct ImproveData
{
    public byte Id;
    public EImprove kind;
    public string spriteName;
    public uint name;
    public uint description;
}

/// <summary>
/// A guest in the inn: Index is the server's id for it.
/// </summary>
public class InnComstomData
{
    public byte Index;
    public EInnCostom CostomKind;
    public byte ComstomRare;
}

/// <summary>
/// Which inn value an inn update carries.
/// </summary>
public enum InnInfoType : byte
{
    Develope = 1,
    TitleLevel,
    KissNum,
    VisitFriendCount,
    TimesForWine,
    TimesForEat,
    HotSpringSite,
}

/// <summary>
/// Requests of the battle stage: transforming (group 7) and escaping (group 10).
/// </summary>
public static class InstanceService
{
    public enum EMsgID : byte
    {
        TransformReq = 5,
        EscapeReq = 9,
    }
}

public struct ItemData
{
    public ushort Id;
    public uint name;
    public bool available;
    public EItem kind;
    public uint kindName;
    public ushort icon;
    public byte modelType;
    public ushort stackLimit;
    public ushort value;
    public uint price;
    public ushort requireLv;
    public EItemColor color;
    public ushort scale;
    public ECareer requireCareer;
    public byte clothesId;
    [ArrayAttribute(3)]
    public ItemEffectData[] effects;
    [ArrayAttribute(3)]
    public RandomEffectData[] randomEffects;
    public ushort closet;
    public byte limitFlag;
    public bool shine;
    [ArrayAttribute(5)]
    public ModelInfo[] modelInfo;
    public ushort evolution_GrowUpIndex;
    public ushort evolution_ValueIndex;
    public uint tip;
    public uint description;
    public byte tranformSpecial;
    public byte furnaceType;
    public ushort furnaceValue;
    public ushort requireTopLv;
    [ArrayAttribute(2)]
    public byte[] mosaicKind;

    public struct ModelInfo
    {
        public ushort meshId;
        public byte materialId;
    }
}

public struct ItemEffectData
{
    public ushort kind;
    public ushort value;
}

public struct ItemEvolutionData
{
    public ushort index;
    [ArrayAttribute(12)]
    public ItemEvolutionInfo[] itemEvolutionInfo;
}

public struct ItemEvolutionInfo
{
    public ushort rate;
    public uint money;
    public ushort itemId;
    public ushort itemNeedNum;
    public ushort multiple;
}

/// <summary>
/// An item the player holds. A default ItemSaveData has no arrays; one read from a packet, or made
/// here, has randomValues, specialEffects and mosaicEffects sized by their ArrayAttribute (an item
/// made here has no special effect: each kind 0).
/// </summary>
public struct ItemSaveData
{
    public ushort itemId;
    public ushort stackCount;
    public uint serialNumber;
    public byte rank;
    public byte evolutionLv;
    public ushort evolutionValue;
    public ushort growValue;
    public byte suit;
    [ArrayAttribute(Consts.COP_RandomValues)]
    public ushort[] randomValues;
    [ArrayAttribute(Consts.COP_SpecialEffect)]
    public SpecialEffect[] specialEffects;
    [ArrayAttribute(2)]
    public MosaicEffect[] mosaicEffects;

    public ItemSaveData(ushort itemId, ushort stackCount, byte evolutionLv)
    {
        this = new ItemSaveData();
        this.itemId = itemId;
        this.stackCount = stackCount;
        this.evolutionLv = evolutionLv;
        this.randomValues = new ushort[Consts.COP_RandomValues];
        this.specialEffects = new SpecialEffect[Consts.COP_SpecialEffect];
        this.mosaicEffects = new MosaicEffect[2];
    }

    public string name
    {
        get { return Singleton<Hint>.Inst.Get_ItemName(this); }
    }

    /// <summary>
    /// The name as a chat link, which opens the item's hint when tapped.
    /// </summary>
    public string chatURL
    {
        get { return "[url=Item]" + name + "[/url]"; }
    }

    /// <summary>
    /// A copy that shares no array with this one.
    /// </summary>
    public ItemSaveData Copy()
    {
        ItemSaveData copy = this;
        copy.randomValues = randomValues == null ? null : (ushort[])randomValues.Clone();
        copy.specialEffects = specialEffects == null ? null : (SpecialEffect[])specialEffects.Clone();
        copy.mosaicEffects = mosaicEffects == null ? null : (MosaicEffect[])mosaicEffects.Clone();
        return copy;
    }

    /// <summary>
    /// kind is the five element of the slot (an EFiveElement), effect and value its bonus.
    /// </summary>
    public struct SpecialEffect
    {
        public byte kind;
        public byte effect;
        public ushort value;
    }

    /// <summary>
    /// An empty mosaic slot as the item screens make it.
    /// </summary>
    public struct Mosaic
    {
        public ushort mosaicId;
        public byte mosaicLv;

        public static implicit operator MosaicEffect(Mosaic mosaic)
        {
            return new MosaicEffect { mosaicId = mosaic.mosaicId, mosaicLv = mosaic.mosaicLv };
        }
    }
}

/// <summary>
/// Where an item lies: bag and slot (for gems the gem bag and id), and how many are meant.
/// </summary>
public class ItemSaveInfo
{
    public ushort bagIndex;
    public ushort itemIndex;
    public ushort stackCount;

    public ItemSaveInfo(ushort bagIndex, ushort itemIndex, ushort stackCount)
    {
        this.bagIndex = bagIndex;
        this.itemIndex = itemIndex;
        this.stackCount = stackCount;
    }
}

public struct LVData
{
    public ushort level;
    public uint requireExp;
    public byte dungeonLimit;
    public uint enhanceMoney;
    public ushort enhanceItem;
    public ushort enhanceCount;
    public byte enhanceRate;
    public uint activityExp;
    public ushort dailyMissionReward;
    public ushort guildMissionDevelope;
}

public struct LVUpData
{
    public ushort level;
    public uint levelStarStr;
    [ArrayAttribute(6)]
    public uint[] countUp;
    [ArrayAttribute(4)]
    public uint[] nextLvOpen;
    [ArrayAttribute(4)]
    public uint[] curLvOpen;
}

/// <summary>
/// A winner on a leaderboard: a guild (guildName set), an npc (npcId set) or a player drawn from
/// appearance.
/// </summary>
public class LeaderboardAppearanceData
{
    public ushort serverId;
    public uint roleId;
    public uint score;
    public string guildName = string.Empty;
    public ushort npcId;
    public byte flyLevel;
    public AppearanceData appearance = new AppearanceData();
}

/// <summary>
/// Leaderboard requests (EProtocolGroup.Leaderboard): Change is answered with the board's
/// winners, Member with its other players.
/// </summary>
public enum LeaderboardProtocol : byte
{
    Change = 1,
    Member = 2,
}

public class LeaderboardSaveData
{
    public ushort serverId;
    public uint roleId;
    public string name = string.Empty;
    public ECareer career;
    public uint score;
    public ushort npcId;
    public byte flyLevel;
}

/// <summary>
/// A win shown on the lucky wheel's board: a warrior when npcId is set, else an item.
/// </summary>
public class LittleMaryBillBoard
{
    public string name = string.Empty;
    public ushort itemId;
    public ushort npcId;
    public int count;
    public Color color;
}

public struct LoadingData
{
    public byte Id;
    public ushort picture;
    public string title;
    public string description;
}

public struct LoginRewareData
{
    public ushort Id;
    public ELoginreward kind;
    public uint activityId;
    public uint activityTab;
    public uint activityHint;
    public ushort activityYear;
    public byte activityMonth;
    public byte activityDay;
    public byte day;
    public RewardData rewardData;
}

public struct LuckyBagData
{
    public ushort Id;
    public uint name;
    public bool available;
    public ELuckyBag kind;
    public byte broadcastIndex;
    [ArrayAttribute(20)]
    public RewardData[] rewards;
}

public struct MCGoldData
{
    public byte Id;
    public byte buyFlag;
    public byte prePaidKind;
    public byte currency;
    public uint price;
    public uint getGold;
    public uint showGetGold;
    public uint bonusPrice;
    public uint bonusTag;
    public uint iconName;
    public uint iconForMC;
    public byte kind;
    public byte prePaidId;
}

/// <summary>
/// Message groups of the team screen's modules.
/// </summary>
public static class MDF
{
    public static class ModuleId
    {
        public const byte Team = 10;
        public const byte Rank = 19;
        public const byte Activity = 20;
    }
}

/// <summary>
/// An opened mail with its content, kept on the device as a local mail.
/// </summary>
public class MailConetent : MailSaveData
{
    public EMail kind;
    public byte index;
    public string name = string.Empty;
    public string content = string.Empty;
    public RewardData reward;
    public ItemSaveData itemSaveData;

    public MailConetent()
    {
    }

    public MailConetent(EMail kind, byte index, MailSaveData mail, string name, string content, RewardData reward, ItemSaveData itemSaveData)
    {
        this.kind = kind;
        this.index = index;
        if (mail != null)
        {
            mailId = mail.mailId;
            stateFlag = mail.stateFlag;
            senderKind = mail.senderKind;
            title = mail.title;
            year = mail.year;
            month = mail.month;
            day = mail.day;
            hour = mail.hour;
            minute = mail.minute;
            second = mail.second;
        }
        this.name = name;
        this.content = content;
        this.reward = reward;
        this.itemSaveData = itemSaveData;
    }
}

/// <summary>
/// A mail in a mail box. year is counted from 2000.
/// </summary>
public class MailSaveData
{
    public uint mailId;
    public byte stateFlag;
    public EMailSender senderKind;
    public string title = string.Empty;
    public byte year;
    public byte month;
    public byte day;
    public byte hour;
    public byte minute;
    public byte second;

    public DateTime sendTime
    {
        get { return new DateTime(2000 + year, Math.Max((int)month, 1), Math.Max((int)day, 1), hour % 24, minute % 60, second % 60); }
    }
}

public struct MallData
{
    public ushort id;
    public byte open;
    public byte kind;
    public uint itemId;
    public uint itemNum;
    public ushort largePic;
    public byte showKind;
    public ushort item3D;
    public byte tag;
    public ushort sort;
    public byte tagPic;
    public byte limitKind;
    public ushort limitNum;
    public ushort limitFlag;
    public byte buyLimitKind;
    public byte limitLv;
    public byte costKind;
    public uint buyByItemId;
    public uint price;
    public uint salePrice;
    public byte timeKind;
    public byte startYear;
    public byte startMonth;
    public byte startDay;
    public byte startHour;
    public byte endYear;
    public byte endMonth;
    public byte endDay;
    public byte endHour;
    public uint direction;
}

/// <summary>
/// A store page: its own row and the rows of its tabs.
/// </summary>
public class MallPage
{
    public MallPageData main;
    public List<MallPageData> list = new List<MallPageData>();
}

public struct MallPageData
{
    public byte id;
    public byte open;
    public byte level;
    public ushort caption;
}

public struct MaterialData
{
    public ushort id;
    public byte qty;
}

public struct MissionData
{
    public ushort Id;
    public uint name;
    public uint description;
    public EMission kind;
    public bool isDailyFlag;
    public ushort flagId;
    public ushort beginNpc;
    public ushort beginStage;
    public byte requireLv;
    public ushort requireMission;
    public EMissionContent contentKind;
    [ArrayAttribute(3)]
    public ushort[] contentParameters;
    public ushort limitTime;
    public ushort doingNpc;
    public ushort doingStage;
    public ushort endNpc;
    public ushort endStage;
    public ushort beginSequencerId;
    public ushort doingSequencerId;
    public ushort doneSequencerId;
    [ArrayAttribute(4)]
    public RewardData[] rewards;
    public bool canDone;
}

/// <summary>
/// A mission by its place: kind, the index under it and the mission id.
/// </summary>
public class MissionInfo
{
    public EMission kind;
    public byte index;
    public ushort Id;

    public MissionInfo(EMission kind, byte index, ushort Id)
    {
        this.kind = kind;
        this.index = index;
        this.Id = Id;
    }
}

/// <summary>
/// A mission the player holds. parameter is the stage or activity it points at (65535 for
/// none) and progress the count done.
/// </summary>
public struct MissionSaveData
{
    public ushort Id;
    public EMissionState state;
    public ushort parameter;
    public ushort progress;

    public MissionSaveData(ushort Id, ushort parameter, ushort progress)
    {
        this.Id = Id;
        this.state = EMissionState.None;
        this.parameter = parameter;
        this.progress = progress;
    }

    /// <summary>
    /// Back to an empty record: no mission, no state.
    /// </summary>
    public void Clear()
    {
        Id = 0;
        state = EMissionState.None;
        parameter = 0;
        progress = 0;
    }
}

public struct MoneyRollData
{
    public byte id;
    public ushort cost;
    public ushort startMoney;
    public ushort endMoney;
}

/// <summary>
/// The monthly cards, as PrepaidKind values.
/// </summary>
public enum MonthlyType
{
    cumulativeCard = (int)PrepaidKind.CumulativeCard,
    thankFortheCard = (int)PrepaidKind.ThanksCard,
}

/// <summary>
/// A gem set into an item: mosaicId is the gem's item id (0 for none), mosaicLv its level.
/// </summary>
public struct MosaicEffect
{
    public ushort mosaicId;
    public byte mosaicLv;
}

public class MyBagItem
{
    public byte bagIndex;
    public byte itemIndex;
    public ItemSaveData item;
}

/// <summary>
/// Inn requests (ECmd.Inn), numbered as the inn replies that answer them.
/// </summary>
public enum NetInn : byte
{
    UseKiss = 3,
    GetComstom = 6,
    HotSpring = 8,
    CleanHotSpring = 9,
    Wine = 10,
    FamousCostom = 11,
    GetMoney = 12,
    Money = 14,
    Eat = 15,
    Visit = 17,
    VisitHotSpring = 18,
    EquipBeauty = 21,
    EquipBeautyDelete = 22,
    CallBack = 25,
}

/// <summary>
/// An npc coming into the stage. npcStageId names its row in the npc stage table; plantId is
/// the 1-based object of the stage plant it stands for, 0 for none.
/// </summary>
public class NpcAppearanceData
{
    public ushort npcStageId;
    public ushort plantId;
    public byte force;
    public ushort level;
    public uint currentHp;
    public uint maxHp;
    public uint ownerId;

    /// <summary>
    /// Reads the npc, then its position and the ids of its status. False when the packet has
    /// nothing left to read.
    /// </summary>
    public static bool AnalysePacket(Packet packet, out NpcAppearanceData data, out List<ushort> status, out Vector3 position)
    {
        data = null;
        status = new List<ushort>();
        position = Vector3.zero;
        if (packet.Length <= 0)
            return false;
        data = packet.Get<NpcAppearanceData>(new NpcAppearanceData());
        position = packet.Get<HEVector3>(HEVector3.zero).vector3;
        byte statusCount = packet.Get<byte>(0);
        for (int i = 0; i < statusCount; i++)
            status.Add(packet.Get<ushort>(0));
        return true;
    }
}

public struct NpcData
{
    public ushort Id;
    public uint name;
    public ENpcKind kind;
    public uint warriorDescription;
    public uint girlDescription;
    public uint warriorIntroduction;
    public ushort warriorImage;
    public short imageX;
    public short imageY;
    public uint hireDescription;
    public ushort hireAudio;
    public ushort sourceId;
    public bool available;
    public byte animator;
    public ushort bodyMesh;
    public byte bodyMaterial;
    public ushort hairMesh;
    public byte hairMaterial;
    public ushort faceMesh;
    public byte faceMaterial;
    public ushort weaponId;
    public NpcFlag flag;
    public byte star;
    public ushort icon;
    public ushort scale;
    public ushort radius;
    public ushort height;
    public EApproach approach;
    public ushort approachParticle;
    public byte chaseDistance;
    public ushort AI;
    public ushort attackSkill;
    public ushort backupSkill;
    public ushort normalSkill;
    [ArrayAttribute(6)]
    public ushort[] passiveSkill;
    public ushort moveSpeed;
    public ushort grow;
    public EWeapon weapon;
    [ArrayAttribute(3)]
    public ushort[] relation;
    public ushort seqId;
    public ENpcColor color;
    public ushort furnaceValue;

    public struct NpcFlag
    {
        public byte flag;

        /// <summary>
        /// Bit 1: the warrior fights from range.
        /// </summary>
        public bool ranger
        {
            get { return Function.GetFlag(flag, 1); }
        }

        /// <summary>
        /// Bit 2: a beauty whose picture is shown on the loading screen.
        /// </summary>
        public bool loading
        {
            get { return Function.GetFlag(flag, 2); }
        }
    }
}

public struct NpcGrowData
{
    public ushort Id;
    public ushort level;
    public uint health;
    public uint attack;
    public uint magic;
    public uint defense;
    public ushort hitRate;
    public ushort dodgeRate;
    public ushort blockRate;
    public ushort antiBlockRate;
    public ushort blockValue;
    public ushort criticalRate;
    public ushort antiCriticalRate;
    public ushort criticalValue;
    public ushort hpRate;
    public ushort attackRate;
    public ushort magicRate;
    public ushort defenseRate;
}

public struct NpcLootData
{
    public ushort Id;
    [ArrayAttribute(8)]
    public RewardData[] loot;
    public ushort nextLoot;
}

public struct NpcRelationData
{
    public ushort Id;
    public uint name;
    [ArrayAttribute(3)]
    public ushort[] relationWith;
    [ArrayAttribute(2)]
    public NpcRelationAttribute[] attribute;

    public struct NpcRelationAttribute
    {
        public EAttribute kind;
        public ushort value;
    }
}

public struct NpcStageData
{
    public ushort Id;
    public ushort npcId;
    public uint name;
    public uint title;
    public ENpcRank rank;
    public ushort levelCorrection;
    public ENpcMode mode;
    public ushort appearMissionId;
    public EMissionState appearMissionState;
    public ushort disappearMissionId;
    public EMissionState disappearMissionState;
    public byte faction;
    public ushort distributionRange;
    public ushort distributionCount;
    public byte hpBarCount;
    public uint hpAlert;
    public byte flag;

    /// <summary>
    /// Bit 1 of flag: the npc is left off the mini map.
    /// </summary>
    public bool hideInMiniMap
    {
        get { return Function.GetFlag(flag, 1); }
    }

    /// <summary>
    /// Bit 2 of flag: the npc shows no blood bar.
    /// </summary>
    public bool hideBlood
    {
        get { return Function.GetFlag(flag, 2); }
    }
}

/// <summary>
/// A player in the OX quiz and the side chosen: ans 1 is the right side.
/// </summary>
public class OXGamePlayerAnsState
{
    public uint roleID;
    public string name = string.Empty;
    public EGender gender;
    public byte ans;

    public bool isRightSide
    {
        get { return ans == 1; }
    }
}

public struct OrganizeData
{
    public ushort GuildLv;
    public uint GuildDevelope;
    public uint GuildMoney;
    public byte GuildSecBossNum;
    public byte GuildMemberNum;
    public byte donateNum;
    public byte buschNum;
    public byte buschMaxNum;
    [ArrayAttribute(2)]
    public byte[] ActivityOpen;
}

/// <summary>
/// Message group of the composite screen.
/// </summary>
public enum PKGType : byte
{
    COMPOSITE = 6,
}

/// <summary>
/// The PVP room the player is in: seats 0 to 2 one side, 3 to 5 the other.
/// </summary>
public class PVPRoomInfo
{
    public byte roomId;
    public ushort stageId;
    public byte leaderIndex;
    public TeamMate[] mates = new TeamMate[6];
}

public class PVPRoomSimpleInfo
{
    public byte roomId;
    public string ownerName = string.Empty;
    public bool started;
    public List<SimpleTeamMate> mates = new List<SimpleTeamMate>();
}

/// <summary>
/// Message groups the main screen asks.
/// </summary>
public enum PacketType : byte
{
    PLAYER_QUERY = 15,
    LEADERBOARD_QUERY = 19,
    ACTIVITY_TASK_INFO = 20,
}

public struct ParticlePart
{
    public byte flag;

    // Each bone the particle plays on is one bit of flag, 1 to 8 in this order. A flag of 0 plays
    // it at the model's position instead.
    public bool Body
    {
        get { return Function.GetFlag(flag, 1); }
        set { flag = Function.SetFlag(flag, 1, value); }
    }

    public bool Head
    {
        get { return Function.GetFlag(flag, 2); }
        set { flag = Function.SetFlag(flag, 2, value); }
    }

    public bool Weapon
    {
        get { return Function.GetFlag(flag, 3); }
        set { flag = Function.SetFlag(flag, 3, value); }
    }

    public bool Floor
    {
        get { return Function.GetFlag(flag, 4); }
        set { flag = Function.SetFlag(flag, 4, value); }
    }

    public bool LeftHand
    {
        get { return Function.GetFlag(flag, 5); }
        set { flag = Function.SetFlag(flag, 5, value); }
    }

    public bool RightHand
    {
        get { return Function.GetFlag(flag, 6); }
        set { flag = Function.SetFlag(flag, 6, value); }
    }

    public bool LeftFoot
    {
        get { return Function.GetFlag(flag, 7); }
        set { flag = Function.SetFlag(flag, 7, value); }
    }

    public bool RightFoot
    {
        get { return Function.GetFlag(flag, 8); }
        set { flag = Function.SetFlag(flag, 8, value); }
    }
}

public struct PartnersListData
{
    public ushort groupIndex;
    public byte index;
    public byte Kind;
    public uint npcId;
    public uint stackCount;
}

/// <summary>
/// The objects placed on a stage, in the order of their 1-based ids.
/// </summary>
public class PlantData
{
    public ushort Id;
    public List<PlantObjectData> objects;

    public PlantData(ushort id)
    {
        Id = id;
        objects = new List<PlantObjectData>();
    }

    public PlantData(ushort id, ushort objectsCount)
    {
        Id = id;
        objects = new List<PlantObjectData>(objectsCount);
    }
}

/// <summary>
/// One object of a stage plant, in the field order of the plant file.
/// </summary>
public class PlantObjectData
{
    public EPlantObject kind;
    public int phase;
    public int parameter;
    public string model = string.Empty;
    public HEVector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 scale = Vector3.one;
    public Vector3 collider;
}

/// <summary>
/// Requests about the player's own role (EProtocolGroup.Player).
/// </summary>
public enum PlayerProtocol : byte
{
    Position = 2,
}

/// <summary>
/// IAGoldData.prePaidKind: plain gold, or one of the cards.
/// </summary>
public enum PrepaidKind : byte
{
    Gold = 0,
    CumulativeCard,
    ThanksCard,
    EternalCard,
}

/// <summary>
/// Message group of the exchange event.
/// </summary>
public static class Protocal
{
    public const byte Activity = 20;
}

/// <summary>
/// Social and mail requests: Type names the message group, the other enums the requests in it,
/// numbered as the mail and social replies that answer them where one matches.
/// </summary>
public static class Protocol
{
    public enum Type : byte
    {
        GetPlayer = 12,
        GetMail = 12,
        GetSocial = 15,
    }

    public enum GetPlayer : byte
    {
        GetMail = 1,
        SubLuckyBag = 3,
    }

    public enum GetMail : byte
    {
        SendMail = 7,
        SendItemMail = 8,
        DeletePackageMail = 6,
        DeleteServerMail = 9,
        RecieveServerMail = 13,
    }

    public enum GetSocial : byte
    {
        AgreeFriendInvite = 3,
        DenyFriendInvite = 4,
        GetFriend = 5,
        GetFriendByName = 7,
        AbandonRelation = 21,
        FBInviteInfo = 31,
        SendFBInvite = 32,
        GetFBInviteReward = 33,
    }
}

public struct QuestionData
{
    public ushort Id;
    public string question;
    public byte ans;
    public byte open;
}

public struct RandomEffectData
{
    public ushort effect;
    public ushort min;
    public ushort maxAdd;
}

public struct RandomEventData
{
    public byte id;
    public byte group;
    public ERandomEventKind kind;
    public ushort param1;
    public ushort param2;
    public ushort param3;
    public ushort param4;
    public ushort param5;
    public uint strName;
    public ushort icon;
    public uint info;
    public uint eventString;
    public uint eventString2;
    public uint eventString3;
}

public struct RandomNameData
{
    public byte groupIndex;
    public bool combineName;
    public string lastName;
    public string firstNameBoySingle;
    public string firstNameGirlSingle;
    public string firstNameBoyDouble;
    public string firstNameGirlDouble;
}

/// <summary>
/// Requests of the rank module (MDF.ModuleId.Rank).
/// </summary>
public enum RankMsg : byte
{
    CSQueryPlayerList = 3,
}

/// <summary>
/// Leaderboard requests of the honor gift (ServerPort.PlayerData).
/// </summary>
public enum Request : byte
{
    GetLeaderboardWinner = 1,
    GetLeaderboardLoser = 2,
}

public struct RewardData
{
    public EReward kind;
    [ArrayAttribute(2)]
    public uint[] parameters;

    public RewardData(EReward kind, uint parameter1 = 0, uint parameter2 = 0)
    {
        this.kind = kind;
        this.parameters = new uint[] { parameter1, parameter2 };
    }

    private uint Parameter(int index)
    {
        return parameters != null && index < parameters.Length ? parameters[index] : 0;
    }

    // parameters[0] names what is given (an item, npc, skill, lucky bag or achievement id; 0 for
    // money and the other currencies) and parameters[1] how many.
    public ushort itemId
    {
        get { return (ushort)Parameter(0); }
    }

    public ushort npcId
    {
        get { return (ushort)Parameter(0); }
    }

    public ushort skillId
    {
        get { return (ushort)Parameter(0); }
    }

    public ushort luckyBagId
    {
        get { return (ushort)Parameter(0); }
    }

    public ushort achievementId
    {
        get { return (ushort)Parameter(0); }
    }

    public ushort stackCount
    {
        get { return (ushort)Parameter(1); }
    }

    bool isNpc
    {
        get
        {
            switch (kind)
            {
                case EReward.Warrior:
                case EReward.WarriorCoin:
                case EReward.BeautyFeel:
                case EReward.BeautyCharm:
                case EReward.NpcSplinter:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Star count of a warrior reward, 0 for anything else.
    /// </summary>
    public byte star
    {
        get
        {
            NpcData npcData;
            return kind == EReward.Warrior && Singleton<Data>.Inst.npcData != null && Singleton<Data>.Inst.npcData.TryGetValue(npcId, out npcData) ? npcData.star : (byte)0;
        }
    }

    public UIs.EAtlas atlas
    {
        get
        {
            if (isNpc)
                return UIs.EAtlas.Npc;
            if (this.IsExtraSkill())
                return UIs.EAtlas.Skill;
            if (this.IsAchieve())
                return UIs.EAtlas.Achievement;
            return UIs.EAtlas.Item;
        }
    }

    /// <summary>
    /// The icon; empty for no reward. Currencies have no id of their own and use the icon of the
    /// item named in parameters[0] when there is one, else the kind's name.
    /// </summary>
    public string spriteName
    {
        get
        {
            if (kind == EReward.None)
                return string.Empty;
            if (isNpc)
                return Function.GetNpcPicture(npcId);
            if (this.IsExtraSkill())
                return Function.GetSkillPicture(skillId);
            if (this.IsAchieve())
                return Function.GetAchievementPicture(achievementId);
            string picture = Function.GetItemPicture(itemId);
            return string.IsNullOrEmpty(picture) ? kind.ToString() : picture;
        }
    }

    public string GetName(bool withColor = false)
    {
        if (kind == EReward.None)
            return string.Empty;
        if (isNpc)
            return Function.GetNpcName(npcId, withColor);
        if (this.IsExtraSkill())
            return withColor ? Text.ColorText(Function.GetSkillName(skillId), GetColor()) : Function.GetSkillName(skillId);
        if (this.IsAchieve())
            return Singleton<Data>.Inst.achievementData.ContainsKey(achievementId) ? Text.Get(Singleton<Data>.Inst.achievementData[achievementId].name) : string.Empty;
        if (kind == EReward.LuckyBag && Singleton<Data>.Inst.luckyBagData.ContainsKey(luckyBagId))
            return Text.Get(Singleton<Data>.Inst.luckyBagData[luckyBagId].name);
        string name = Function.GetItemName(itemId, withColor);
        if (!string.IsNullOrEmpty(name))
            return name;
        // The currencies and scores, named as the other screens name them.
        switch (kind)
        {
            case EReward.Money:
                return Text.Get(581);
            case EReward.Cash:
                return Text.Get(846);
            case EReward.Exp:
                return Text.Get(97100);
            case EReward.ActiveScore:
                return Text.Get(Text.Key.Activity_Achieve);
            case EReward.GuildScore:
                return Text.Get(38735);
            case EReward.Prestige:
                return Text.Get(947);
            case EReward.OfflineEnergy:
                return Text.Get(52556);
            case EReward.GuildDevelop:
                return Text.Get(93400);
        }
        return kind.ToString();
    }

    public Color GetColor()
    {
        if (isNpc)
        {
            NpcData npcData;
            if (Singleton<Data>.Inst.npcData.TryGetValue(npcId, out npcData))
                return Function.GetNpcColor(npcData.color);
            return Text.white;
        }
        if (this.IsExtraSkill())
            return Function.GetSkillColor(skillId);
        ItemData itemData;
        if (Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.TryGetValue(itemId, out itemData))
            return Function.GetItemColor(itemData.color);
        return Text.white;
    }
}

/// <summary>
/// The tabs of the limit reward screen, equal to the EAchievementTag of their achievements.
/// </summary>
public enum RewardTabKind : byte
{
    lv = (byte)EAchievementTag.LimitReward_Lv,
    power = (byte)EAchievementTag.LimitReward_Power,
    build = (byte)EAchievementTag.LimitReward_Build,
    martial = (byte)EAchievementTag.LimitReward_Martial,
}

public struct SPlistData
{
    public byte index;
    public byte warriorKind;
    public byte kind;
    public ushort soulNameId;
    public ushort effectIndex;
    public ushort limit;
    public byte rate;
}

/// <summary>
/// Message groups of the mail and relation requests.
/// </summary>
public enum SelfProto : byte
{
    GC_REQUEST_RECEIVED_MAIL = 12,
    GC_REQUEST_RELATION = 15,
}

/// <summary>
/// Requests of the UI sell items (Sender.SellAndGet).
/// </summary>
public enum Sell : byte
{
    Consume = 90,
    Query = 98,
}

/// <summary>
/// Message groups of the store's requests.
/// </summary>
public enum Sender : byte
{
    Market = 5,
    SellAndGet = 5,
}

/// <summary>
/// The player's role on one server of the list.
/// </summary>
public struct ServerAccountData
{
    public ushort Id;
    public ECareer career;
    public ushort level;
}

/// <summary>
/// Message groups of the honor gift screen.
/// </summary>
public enum ServerPort : byte
{
    PlayerData = 19,
    HonorGift = 24,
}

/// <summary>
/// Shop requests (asInst.Shop).
/// </summary>
public enum ShopSubInst : byte
{
    ProductBuy = 80,
}

public class SimpleTeamMate
{
    public ECareer career;
    public EWeapon weapon;
    public ushort level;
}

public struct SingleTransportData
{
    public ushort goodsId;
    public uint goodsString;
    public uint goodsIcon;
    public byte certainlyGetCount;
    public ushort lvNum;
    public ushort targetLenght;
    public uint targetString;
    public uint bossSayString;
    public uint rewardId;
    public ushort rankId;
    public uint rankString;
    public ushort transportCount;
}

public struct SkillCameraEffect
{
    public byte flag;

    /// <summary>
    /// Bit 1: a hit by the player freezes the game for a moment.
    /// </summary>
    public bool pause
    {
        get { return Function.GetFlag(flag, 1); }
    }
}

public struct SkillData
{
    public ushort Id;
    public uint name;
    public byte kind;
    public ESkillUseKind useKind;
    public ESkillColor skillColor;
    public ESkillAttackKind attackKind;
    public bool isActive;
    public bool targetIsRole;
    public ESkillTarget targetKind;
    public byte targetLimit;
    public ESkillTargetCondition targetCondition;
    public ushort learnLv;
    public ushort learnFormula;
    public ushort skillMaxLv;
    public ushort learnItemId;
    public ushort itemFormula;
    public ushort learnPrice;
    public ushort castDelay;
    public ushort castDelayGlobal;
    public ushort spellTime;
    public bool spellFreeze;
    public bool calculateRadius;
    public ushort maxDistance;
    public ushort minDistance;
    public ushort effectScope;
    public ushort effectAngle;
    public ushort hurtAdd;
    public EHurt hurtKind;
    public ushort hurtValue;
    public byte animation;
    public ushort animationAccelerate;
    public bool animationIgnoreAccelerate;
    public bool animationMove;
    public ushort hitRateAdd;
    public ushort criticalRateAdd;
    public ushort criticalHurtAdd;
    public ushort stealHpAdd;
    public ushort startStatusId;
    [ArrayAttribute(3)]
    public ushort[] statusAdd;
    [ArrayAttribute(3)]
    public SkillAttribute[] attributeAdd;
    [ArrayAttribute(6)]
    public SkillEffect[] effects;
    public ushort roleSoundId;
    public byte soundDelay;
    public SkillCameraEffect cameraEffect;
    public bool weaponVisible;
    public ushort picture;
    public ushort icon;
    public bool blur;
    public byte flyMode;
    public bool flyThrough;
    public ushort curve_percent;
    public ushort curve_minX;
    public ushort curve_maxX;
    public ushort curve_minY;
    public ushort curve_maxY;
    public byte castTimes;
    public ushort nextSkillId;
    public uint description;

    /// <summary>
    /// The flying object's bend, in metres from its straight path: curve_minX..curve_maxX and
    /// curve_minY..curve_maxY hold centimetres, and each throw picks a point in that range.
    /// </summary>
    public float curveX
    {
        get { return UnityEngine.Random.Range((float)curve_minX, (float)curve_maxX) * 0.01f; }
    }

    public float curveY
    {
        get { return UnityEngine.Random.Range((float)curve_minY, (float)curve_maxY) * 0.01f; }
    }

    /// <summary>
    /// Where along the flight the bend peaks, as a fraction: curve_percent holds a percentage.
    /// </summary>
    public float curvePercent
    {
        get { return curve_percent * 0.01f; }
    }

    public struct SkillAttribute
    {
        public EAttribute kind;
        public ushort value;
    }
}

public struct SkillEffect
{
    public ESkillEffectTiming timing;
    public ParticlePart particlePart;
    public ushort particleId;
    public ushort soundId;
    public bool ignoreHide;
}

/// <summary>
/// The skills on the hot keys of one weapon.
/// </summary>
public class SkillHotKey
{
    [ArrayAttribute(4)]
    public ushort[] skillId;
}

/// <summary>
/// Layers that screen effects are drawn in.
/// </summary>
public static class SortingLayerDepth
{
    public const int UIMask_P3 = 5;
}

public struct SoulEffect
{
    public ushort kind;
    public ushort value;
}

public struct SoulpowerData
{
    public ushort index;
    public ushort itemid;
    public byte kind;
    [ArrayAttribute(2)]
    public SoulEffect[] soul;
    public ushort iconIndex;
}

public struct SourceData
{
    public ushort id;
    [ArrayAttribute(9)]
    public WarriorSource[] warriorSource;

    public struct WarriorSource
    {
        public EWarriorSource kind;
        public uint value;
    }
}

public struct SpaOperateData
{
    public byte Level;
    public uint NextDevelope;
    public byte AddRate;
    public byte GetNum;
    public byte GetCustomNum;
    public byte OpenHotSpringNum;
    public byte BeautyGetNum;
    public ushort NpcId;
    public uint NpcDevelope;
    [ArrayAttribute(3)]
    public FamousData[] famousData;

    public struct FamousData
    {
        public ushort StutasAward;
        public uint StutasStr;
    }
}

public struct SpendInfo
{
    public ushort itemId;
    public ushort value;
}

public struct StageData
{
    public ushort Id;
    public ushort sceneId;
    public ushort plantId;
    public uint name;
    public byte cameraAngle;
    public ushort cameraRotation;
    public byte cameraDistance;
    public byte cameraView;
    public uint title;
    public byte titleR;
    public byte titleG;
    public byte titleB;
    public EStage kind;
    public byte townId;
    public byte puzzleId;
    public EStageDifficulty difficulty;
    public ushort enemyLevel;
    public ushort requireLevel;
    public ushort requireEnergy;
    public ushort achieveTime;
    public RewardData achieveReward;
    public ushort stageRewardId;
    [ArrayAttribute(4)]
    public ushort[] dungeonRewards;
    [ArrayAttribute(2)]
    public RewardData[] commonRewards;
    public ushort soldierRewardId;
    public ushort captainRewardId;
    public ushort colonelRewardId;
    public ushort generalRewardId;
    public ushort chestRewardId;
    public ushort commonRewardId;
    public byte flag;
    public uint loadingTip;
    public byte dungeonPicture;
    public uint dungeonTip;
    public byte dungeonFlag;
    public uint dungeonScore;
    public EStagePVP pvpKind;
    public EStageWarrior warriorKind;
    public bool hideMiniMap;
    public bool autoBattle;
    public byte chaseDistance;
    public ushort BGM;
    public ushort generaBGM;
    public EStageBattleInfo battleInfo;
    public bool showOutskirt;
    public ushort mapWidth;
    public ushort mapHeight;
    public ushort doneFlagId;
    public byte passItemCount;

    // The bits of flag, 1 to 6.
    public bool startShow
    {
        get { return Function.GetFlag(flag, 1); }
    }

    public bool endShow
    {
        get { return Function.GetFlag(flag, 2); }
    }

    /// <summary>
    /// A quest stage that can be passed (swept) once cleared, as opposed to an outskirt.
    /// </summary>
    public bool canPass
    {
        get { return Function.GetFlag(flag, 3); }
    }

    public bool deadCanRevive
    {
        get { return Function.GetFlag(flag, 4); }
    }

    public bool deadCheckAllTeam
    {
        get { return Function.GetFlag(flag, 5); }
    }

    public bool deadSendLeaveStage
    {
        get { return Function.GetFlag(flag, 6); }
    }
}

public struct StageLogicData
{
    public ushort Id;
    public ushort phase;
    public ushort sequencerId;
    public ushort achievementId;
    public byte cameraAngle;
    public ushort cameraRotation;
    public byte cameraDistance;
}

public struct StageTriggerData
{
    public ushort Id;
    [ArrayAttribute(2)]
    public byte[] functionFlag;
    public ETriggerEnterSwitch enterSwitch;
    public ETriggerEvent kind;
    [ArrayAttribute(2)]
    public uint[] parameters;
}

public struct StatusData
{
    public ushort Id;
    public EHurt hurtKind;
    public ushort hurtValue;
    [ArrayAttribute(3)]
    public SkillAttribute[] attributeAdd;
    [ArrayAttribute(2)]
    public SkillEffect[] effects;
    public EStatusAnimation roleAnimation;
    public ushort roleScale;
    public byte roleColor;
    public byte roleAlpha;
    public ushort icon;
    public byte priority;

    public struct SkillAttribute
    {
        public EAttribute kind;
        public ushort value;
    }
}

public struct StrEffect
{
    [ArrayAttribute(3)]
    public EffectInfo[] effect;
}

public struct StrEffectData
{
    public ushort index;
    [ArrayAttribute(3)]
    public StrEffect[] evolution;
}

/// <summary>
/// Mail and relation requests (SelfProto), numbered as the replies that answer them.
/// </summary>
public enum SubProtoGc : byte
{
    GC_REQUEST_RECEIVED_MAIL = 2,
    GC_REQUEST_ADD_RELATION = 2,
    GC_REQUEST_GAME_MSG_MAIL = 12,
}

/// <summary>
/// A market tab: main kind, sub kind and distribution (0 for all).
/// </summary>
public class SubTagInfo
{
    public byte mainNo;
    public byte subNo;
    public byte distribution;
}

public struct TeachInfo
{
    public ushort id;
    public byte isOpen;
    public byte teachKind;
    public ushort checkFlag;
    public byte showMissMa;
    public uint titleNo;
    public uint messageNo;
    public ushort fingerNo;
    public ushort soundNo;
    public ushort MissionNo;
}

/// <summary>
/// A formation: the warrior leading it and its level.
/// </summary>
public class TeamFormatSaveData
{
    public ushort npcId;
    public byte level;
}

/// <summary>
/// A dungeon team in the team list. A mateCount of 0 means the team is gone.
/// </summary>
public class TeamInfo
{
    public ushort stageId;
    public string leaderName = string.Empty;
    public byte mateCount;
    public byte mateMax;
}

/// <summary>
/// A seat of a team: empty while serverId and roleId are both 0.
/// </summary>
public struct TeamMate
{
    public ushort serverId;
    public uint roleId;
    public string name;
    public bool ready;
    public uint score;
    public ECareer career;
    public EWeapon weapon;
}

/// <summary>
/// The dungeon team the player is in.
/// </summary>
public class TeamMateInfo
{
    public uint teamId;
    public byte leaderIndex;
    public TeamMate[] mates = new TeamMate[Consts.Stage_TeamMember_Max];
}

/// <summary>
/// Team requests (MDF.ModuleId.Team), numbered as the team replies where one matches.
/// </summary>
public enum TeamMsg : byte
{
    CSCheckPassword = 30,
    CSReady = 34,
    CSFinishDebate = 35,
    CSLeaveTeam = 43,
    CSAcceptInvite = 45,
}

/// <summary>
/// Result code of the activity replies.
/// </summary>
public enum TempServerError : byte
{
    Success = 0,
    NotEnoughEnergy,
    NotEnoughVitality,
    NotEnoughMoney,
    NotStarted,
    Ended,
    NotEnoughCurrency,
    StageAlreadyPassed,
}

public struct TownPuzzleRewardData
{
    public byte Id;
    [ArrayAttribute(5)]
    public AchieveRewardData[] reward;

    public struct AchieveRewardData
    {
        public ushort condition;
        public ushort reward;
        public EStageDifficulty difficulty;
    }
}

/// <summary>
/// A town's progress: the achievement count of each puzzle (from 1) and the bits of the town
/// rewards taken.
/// </summary>
public class TownSaveData
{
    public Dictionary<byte, byte> puzzleAchieves = new Dictionary<byte, byte>();
    public byte rewardFlag;

    public void AddPuzzleAchieve(byte puzzleId, byte achieve)
    {
        puzzleAchieves[puzzleId] = achieve;
    }

    /// <summary>
    /// Stars (0 to 3) of one stage. A puzzle's achieve counts the stars of its Normal, Nightmare
    /// and Hell stages in turn, three each: 3 opens Nightmare and 6 Hell.
    /// </summary>
    public byte GetStageAchieve(ushort stageId)
    {
        StageData stageData;
        byte achieve;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out stageData) || !puzzleAchieves.TryGetValue(stageData.puzzleId, out achieve))
            return 0;
        int stars = achieve - 3 * ((int)stageData.difficulty - (int)EStageDifficulty.Normal);
        return (byte)Mathf.Clamp(stars, 0, 3);
    }
}

/// <summary>
/// Items to use from one bag slot (for gems the gem bag and the gem's index in it).
/// </summary>
public struct TryItemData
{
    public byte bagIndex;
    public ushort itemIndex;
    public ushort itemId;
    public ushort itemNum;
}

public struct TutorialData
{
    public ushort Id;
    public ETutorial kind;
    public uint name;
    public bool available;
    public string content;
}

/// <summary>
/// Names of screens, as UIs keeps them (their class names).
/// </summary>
public static class UIName
{
    public const string uiTeach = "UITeach";
    public const string uiLittleMary = "UILittleMary";
    public const string uiActivity_SingleTransport = "UIActivity_SingleTransport";
    public const string uiItemHint = "UIItemHint";
    public const string uiImprove = "UIImprove";
    public const string uiActivity_Feast = "UIActivity_Feast";
    public const string uiActivity_OOXX = "UIActivity_OOXX";
}

public struct UISellData
{
    public ushort Id;
    public bool available;
    public ECurrency currency;
    public int price;
    public int formulaId;
    public byte buyLimit;
}

public struct UseTextData
{
    public uint idx;
    public string text;
}

public struct VNewsData
{
    public ushort Id;
    public ESavePointActivityKind kind;
    public uint title;
    public uint explain;
    public uint progressText;
    public uint btnText;
    public ushort titleId;
    public ushort textureId;
    public byte openUiId;
    [ArrayAttribute(10)]
    public SavePointData[] savePointData;

    public struct SavePointData
    {
        public ushort targetMoney;
        public ushort luckyBadId;
        public byte getRewardLimitCount;
    }
}

public struct VNewsPageData
{
    public byte Id;
    public byte open;
    public byte parallelismAvtivity;
    public ushort openYear;
    public byte openMonth;
    public byte openDay;
    public byte openHour;
    public ushort closeYear;
    public byte closeMonth;
    public byte closeDay;
    public byte closeHour;
    public uint tabName;
}

public struct ValuePageData
{
    public byte Id;
    public byte isOpen;
    public byte layer;
    public ushort pageName;
}

/// <summary>
/// The VIP level (a VipData_C Id) that a VIP right needs, as Item.CheckVipRights compares it.
/// </summary>
public enum VipKind
{
    CompositBatch = 2,
}

/// <summary>
/// The tabs of the VIP screen.
/// </summary>
public enum VipSwitch : byte
{
    None = 0,
    SavePointActivity,
    Perpaid_MyCard,
    Vip,
    Pinnacle,
    Monthly,
    Monthly_Left,
    Monthly_Right,
    Pinnacle_Left,
    Perpaid_Android,
    Perpaid_IOS,
    perpaid_HK,
    perpaid_Go2Play_MyCard,
    perpaid_Go2Play_PayPal,
    perpaid_PubGame,
    perpaid_CN_MI,
    perpaid_CN_IS,
    perpaid_CN_DL,
    perpaid_CN_360,
    perpaid_CN_UC,
    perpaid_CN_TYSX,
    perpaid_CN_ANFENG,
    perpaid_CN_BAIDU,
    perpaid_CN_EGAME,
    perpaid_CN_TENCENT,
    perpaid_CN_07073,
    perpaid_CN_LONGYU,
    perpaid_CN_HUAWEI,
    Pinnacle_Right,
    Pinnacle_Get,
    Monthly_Left_Get,
    Monthly_Right_Get,
    perpaid_HK_Weixin,
    perpaid_HK_Alipay,
    Perpaid_HK_9Card,
}

public struct VoidStateData
{
    public ushort lv;
    public uint needExp;
    public ushort power;
    [ArrayAttribute(4)]
    public VoidStateEffect[] voidState;
}

public struct VoidStateEffect
{
    public ushort upgradeRequireLv;
    public byte upgradeRequirePower;
    public uint upgradeIndex;
    public ushort upgradeRequireItemId01;
    public ushort upgradeRequireItemNum01;
    public ushort upgradeRequireItemId02;
    public ushort upgradeRequireItemNum02;
}

public class WarriorExtraAttributeValue
{
    public int value;
    public byte num;
}

/// <summary>
/// An extra skill on one of a warrior's three hot keys.
/// </summary>
public struct WarriorHotKeySave
{
    public ushort skillId;
    public byte skillLv;
}

/// <summary>
/// A warrior the player holds. Index 0 is the player, built from RoleData. gem3Lv keeps a 4-bit
/// level per slot.
/// </summary>
public struct WarriorSaveData
{
    public ushort npcId;
    public ushort level;
    public uint exp;
    public byte star;
    public byte flyLevel;
    public uint score;
    [ArrayAttribute(6)]
    public ushort[] skillLv;
    [ArrayAttribute(10)]
    public ushort[] gearLv;
    [ArrayAttribute(10)]
    public byte[] gearLvDown;
    [ArrayAttribute(6)]
    public byte[] gemLv;
    [ArrayAttribute(6)]
    public ushort[] gem;
    [ArrayAttribute(6)]
    public byte[] gem2Lv;
    [ArrayAttribute(6)]
    public byte[] gem2;
    public uint gem3Lv;
    [ArrayAttribute(10)]
    public ItemSaveData[] gear;
    [ArrayAttribute(3)]
    public bool[] relationFlag;
    [ArrayAttribute(3)]
    public WarriorHotKeySave[] hotKey;
    public ushort voidStateLv;
    public uint voidStateExp;
    public ushort voidStatePower;
    [ArrayAttribute(4)]
    public ushort[] voidStateEffect;

    /// <summary>
    /// Warrior coins needed to raise flyLevel by one (formula 20078 of the next level).
    /// </summary>
    public int flyRequireCoin
    {
        get { return Function.GetFormulaResult(20078, flyLevel + 1); }
    }

    /// <summary>
    /// Fly tokens (item 31042) needed to raise flyLevel by one (formula 20079 of the next level).
    /// </summary>
    public int flyRequireItem
    {
        get { return Function.GetFormulaResult(20079, flyLevel + 1); }
    }

    /// <summary>
    /// A copy that shares no array with this one.
    /// </summary>
    public WarriorSaveData Copy()
    {
        WarriorSaveData copy = this;
        copy.skillLv = skillLv == null ? null : (ushort[])skillLv.Clone();
        copy.gearLv = gearLv == null ? null : (ushort[])gearLv.Clone();
        copy.gearLvDown = gearLvDown == null ? null : (byte[])gearLvDown.Clone();
        copy.gemLv = gemLv == null ? null : (byte[])gemLv.Clone();
        copy.gem = gem == null ? null : (ushort[])gem.Clone();
        copy.gem2Lv = gem2Lv == null ? null : (byte[])gem2Lv.Clone();
        copy.gem2 = gem2 == null ? null : (byte[])gem2.Clone();
        copy.relationFlag = relationFlag == null ? null : (bool[])relationFlag.Clone();
        copy.hotKey = hotKey == null ? null : (WarriorHotKeySave[])hotKey.Clone();
        copy.voidStateEffect = voidStateEffect == null ? null : (ushort[])voidStateEffect.Clone();
        if (gear != null)
        {
            copy.gear = new ItemSaveData[gear.Length];
            for (int i = 0; i < gear.Length; i++)
                copy.gear[i] = gear[i].Copy();
        }
        return copy;
    }
}

public struct WarriorStoryData
{
    public ushort npcId;
    public bool isOpen;
    public EStoryKind kind;
    [ArrayAttribute(4)]
    public Book[] books;
    [ArrayAttribute(4)]
    public CollectEffect[] effect;
    [ArrayAttribute(4)]
    public uint[] storyString;
    public bool isNew;

    public struct Book
    {
        [ArrayAttribute(4)]
        public Chapter[] chapters;
    }

    public struct Chapter
    {
        public ushort stageId;
        public ushort flag;
    }
}

public struct WeekFlag
{
    public byte flag;

    // Bit 1 is Sunday through bit 7 Saturday, as DayOfWeek + 1.
    public bool Get(DayOfWeek day)
    {
        return Function.GetFlag(flag, (int)day + 1);
    }

    public bool sunday
    {
        get { return Get(DayOfWeek.Sunday); }
    }

    public bool monday
    {
        get { return Get(DayOfWeek.Monday); }
    }

    public bool tuesday
    {
        get { return Get(DayOfWeek.Tuesday); }
    }

    public bool wednesday
    {
        get { return Get(DayOfWeek.Wednesday); }
    }

    public bool thursday
    {
        get { return Get(DayOfWeek.Thursday); }
    }

    public bool friday
    {
        get { return Get(DayOfWeek.Friday); }
    }

    public bool saturday
    {
        get { return Get(DayOfWeek.Saturday); }
    }
}

/// <summary>
/// Message groups of the skill screen: the player's skills and the warriors'.
/// </summary>
public enum eFunctionKind : byte
{
    AboutSkill = 6,
    AboutWarrior = 8,
}

/// <summary>
/// Skill requests (eFunctionKind): SkillLvUp (6 1, as UIGuild sends it), SetPartHotKey and WarriorSkillLvUp as their replies;
/// the extra skills' as the replies that answer them (Protocol_008_014 closes the hint, 008_015 the level up, 008_017 the
/// break down), since 8 13 is the skill bag's query and 8 16 the flight.
/// </summary>
public enum eFunctionOrder : byte
{
    SetPartHotKey = 2,
    SkillLvUp = 1,
    WarriorSkillLvUp = 5,
    EquiptWarriorExtraSkill = 14,
    WarriorExtraSkillLvUp = 15,
    ExtraSkillBreakDown = 17,
}

/// <summary>
/// Message group of the scratch card.
/// </summary>
public static class protocol
{
    public const byte MsgID = 22;
}

/// <summary>
/// One timing kept by the protocol recorder.
/// </summary>
public struct sTimeRecord
{
    public double recTime;
    public int value1;
    public int value2;
    public int value3;
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raised with the GameObject that collided.
/// </summary>
public delegate void CollisionEventCallback(GameObject sender);
public delegate void CloseVIPCallback();

public enum ConnectionType
{
    Connection = 0,
    ModifyNode = 1,
}

/// <summary>
/// A zeroed ChangeServerData has every count at 0. convertCount tops out at 65535 and convertLimit
/// at 255.
/// </summary>
public struct ChangeServerData
{
    public uint pra1;
    public uint qty;
    public ushort convertCount;
    public byte convertLimit;
}

/// <summary>
/// Slot codes run 0–14 with no gaps. EItem and EGearCostDown reuse many of these names with other
/// numbers, so mapping between them needs a table, not a cast. For example, EGear.Helm is 1 but
/// EItem.Helm is 20.
/// </summary>
public enum EGear : byte
{
    None = 0,
    Normal = None,
    White = None,
    Helm = 1,
    Clothes = 2,
    Belt = 3,
    Pants = 4,
    Boots = 5,
    Weapon = 6,
    Ship = Weapon,
    RightHand = Weapon,
    Wrist = 7,
    Necklace = 8,
    Ring = 9,
    Amulet = 10,
    Badge = Amulet,
    CashClothes = 11,
    PVPGear2 = CashClothes,
    CashWeapon = 12,
    PVPGear1 = CashWeapon,
    CashHear = 13,
    CashMask = 14,
}

/// <summary>
/// A default CollectData leaves parameters and effects null. Code that reads them must fill them
/// first.
/// </summary>
public struct CollectData
{
    public ushort Id;
    public uint targetTitle;
    public uint targetDectail;
    public ECollectKind kind;
    /// <summary>
    /// Marked with a count of 3, the same count as effects below.
    /// </summary>
    [ArrayAttribute(3)]
    public uint[] parameters;
    [ArrayAttribute(3)]
    public CollectEffect[] effects;
}

/// <summary>
/// Same layout as DressEffectData. Both fields are ushort, so each stays within 0–65535.
/// </summary>
public struct CollectEffect
{
    public ushort kind;
    public ushort value;
}

/// <summary>
/// Only 0, 1 and 5 are defined. Values 2–4 have no member, and casting them still compiles.
/// </summary>
public enum ECollectKind : byte
{
    ClothesNum = 0,
    WeaponNum = 1,
    WarriorStory = 5,
}

public struct CompositeData
{
    public ushort id;
    public byte kind;
    public byte secKind;
    public ushort pid;
    /// <summary>
    /// Marked with a count of 6. A default CompositeData holds null here.
    /// </summary>
    [ArrayAttribute(6)]
    public MaterialData[] materialData;
    public ushort skillHint;
    public uint demand;
}

public struct CompositePageData
{
    public byte id;
    public byte open;
    public byte kind;
    public byte secKind;
    public uint textNo;
}

/// <summary>
/// Copying this struct copies the two references, not the GameObject or the renderer. Both copies
/// then point at the same model.
/// </summary>
public struct CopyedModel
{
    public GameObject modelObj;
    public SkinnedMeshRenderer mesh;
}

public struct CountTonicData
{
    public ushort id;
    public uint oder;
    public ushort kind;
    public ushort itemIndex;
    public uint textIndex;
}

/// <summary>
/// Count is 9, one past the last real mode (BothConstant = 8). It works as a length, not as a mode.
/// </summary>
public enum CurveAutoTangentModes
{
    None = 0,
    Smooth = 1,
    Flatten = 2,
    RightLinear = 3,
    RightConstant = 4,
    LeftLinear = 5,
    LeftConstant = 6,
    BothLinear = 7,
    BothConstant = 8,
    Count = 9,
}

/// <summary>
/// Both strings are null in a default DataCompare, not empty.
/// </summary>
public struct DataCompare
{
    public string OldDataVer;

    public string NewDataVer;
}

public enum DebugShowKind
{
    Log,
    Error,
    Warm,
}

public struct DeploySaveData
{
    /// <summary>
    /// guards is marked with a count of 2 and backups with 3. Both start null in a default struct.
    /// </summary>
    [ArrayAttribute(2)]
    public ushort[] guards;

    [ArrayAttribute(3)]
    public ushort[] backups;
}

/// <summary>
/// portrait defaults to 0, which is CurrentTarget, not EPortrait.None (2). A zeroed row therefore
/// asks for the current target's portrait.
/// </summary>
public struct DialogData
{
    public ushort Id;
    public EPortrait portrait;
    public uint name;
    public byte color;
    public uint content;
    public ushort nextDialog;
    public ushort audioId;
}

public struct DismantleGemData
{
    public byte lv;
    public ushort getGemNum;
    public ushort UpgradePropsId;
    public ushort getUpgradePropsNum;
    public uint getMoney;
    public byte buyKind;
    public uint needCash;
}

/// <summary>
/// tryItemData is null until assigned, so check it before enumerating.
/// </summary>
public struct DoEvoLvUpCheck
{
    public List<TryItemData> tryItemData;
    public bool kind;
    public uint needMoney;
}

/// <summary>
/// An entry of the lots board: the draw number, who drew it and the money won.
/// </summary>
public class DrarLotsBillBoard
{
    public uint no;
    public string name = string.Empty;
    public uint money;
}

public struct DrawLotsData
{
    public byte Id;
    public byte Title;
    public string Context;
    public byte IsOpen;
}

public struct DressEffectData
{
    public ushort kind;
    public ushort value;
}

public struct DressSetsData
{
    public byte id;
    public uint name;
    public byte group;
    /// <summary>
    /// Marked with a count of 6. Starts null in a default DressSetsData.
    /// </summary>
    [ArrayAttribute(6)]
    public DressEffectData[] effectDatas;
    public ushort randomItemId;
    public ushort fixedItemId;
}

public struct DropCupData
{
    public ushort nowScore;
    public byte gameType;
    public ushort maxScore;
    public byte addProbability;
    public byte useGoldNum;
    public byte useSilverNum;
    public uint getPrize;
}

public struct DungeonAchievementData
{
    public ushort Id;
    public ushort phase;
    public uint name;
    /// <summary>
    /// Marked with a count of 4.
    /// </summary>
    [ArrayAttribute(4)]
    public uint[] conditions;
}

/// <summary>
/// The dungeon team a chat line invites to.
/// </summary>
public class DungeonInfo
{
    public ushort stageId;
    public ushort activityId;
    public uint teamId;
}

/// <summary>
/// The kind of account a login uses; sent as one byte before the account's fields.
/// </summary>
public enum EAccount : byte
{
    RMS = 0,
    // An account typed in (Normal), a quick guest login (Temp, with an empty account) and the
    // guest account the server then hands out (Guest) all log in as RMS accounts, sending the
    // account and password.
    Normal = RMS,
    Temp = RMS,
    Guest = RMS,
    Facebook = 1,
    RenRen,
    TW71996,
    SelteNor2,
    Jalrodex,
    TWSoldaRex,
    SelteNor3,
    DorrarenThailand,
    SFY,
    BrivenorJP,
    DYTencent,
    SDO,
    Pritera2,
    VelneViaCN,
    UCCN,
    VelneViaEN,
    MOL,
    VelneViaKO,
    Aoyou,
    NQ,
    SelteNor3EN,
    Sohu,
    ValvoDor,
    OldTW,
    WeGames,
    SM,
    VN,
    GO2PLAY,
    Pubgame,
    ChineseMi,
    ChineseIS,
    ChineseDL,
    Chinese360,
    Chinese_TYSX,
    Chinese_EGAME,
    Chinese_ANFENG,
    Chinese_Baidu,
    Chinese_TENCENT,
    Chinese_WX,
    Chinese_07073,
    Chinese_LONGYU,
    Huawei,
    ChineseSDK_Test,
    Chinese_OPPO,
    Chinese_LENOVO,
    Tencent_Wx,
    SoldarexGame,
}

/// <summary>
/// Codes 1–21 form one run and 101–107 a second. The gap 22–100 has no member.
/// </summary>
public enum EAchievement : byte
{
    None = 0,
    PlayerLv = 1,
    WarriorCount = 2,
    MoneyCount = 3,
    CashCount = 4,
    FriendCount = 5,
    GuildLv = 6,
    InnLv = 7,
    VipLv = 8,
    KillCount = 9,
    DeadCount = 10,
    GirlCount = 11,
    ShippingCount = 12,
    GuildScoreCount = 13,
    ComboCount = 14,
    ContinuosLogin = 15,
    DeployScore = 16,
    BlackBoardRank = 17,
    Workout = 18,
    Martial = 19,
    PVPRank = 20,
    InfernoTrial = 21,
    DungeonFlag = 101,
    HaveNpcId = 102,
    GearRank = 103,
    PassStageByGear = 104,
    CashGearItemId = 105,
    CommonFlag = 106,
    EventFlag = 107,
}

/// <summary>
/// The tabs use 0–5, and the LimitReward group starts at 101.
/// </summary>
public enum EAchievementTag : byte
{
    Overview = 0,
    None = Overview,
    Normal = 1,
    Dungeon = 2,
    Challenge = 3,
    Social = 4,
    Special = 5,
    LimitReward_Lv = 101,
    LimitReward_Power = 102,
    LimitReward_Build = 103,
    LimitReward_Martial = 104,
}

/// <summary>
/// Values 10 and 26 are not assigned.
/// </summary>
public enum EActivity : byte
{
    None = 0,
    Warrior = 1,
    Ambush = 2,
    BlackBoard = 3,
    EndlessMaze = 4,
    ThroughStage = 5,
    PublicEnemy = 6,
    TowerDefense = 7,
    BattleField = 8,
    OXGame = 9,
    Feast = 11,
    DropCup = 12,
    Scratch = 13,
    Hotel = 14,
    CommonStage = 15,
    DrawLotsGold = 16,
    BuddhaBecomeAttach = 17,
    SingleTransport = 18,
    DrawLotsMoney = 19,
    EndlessTower = 20,
    ArathiBasin = 21,
    GuildRobTransport = 22,
    PVP = 23,
    TreasureYang = 24,
    BattleShip = 25,
    WarriorStory = 27,
    HonorGift = 28,
    InfernoTrial = 29,
    PVPRoom = 30,
    PVP33 = 31,
}

/// <summary>
/// Requests of the stage activities (ESocketType.Activity).
/// </summary>
public enum EActivityCommand : byte
{
    Start = 1,
    RewardGet = 5,
    Reset = 6,
}

/// <summary>
/// Requests of dungeon teams (ECommand.ActivityDungeon); JoinTeam is answered under 45.
/// </summary>
public enum EActivityDungeon : byte
{
    JoinTeam = 45,
}

public enum EActivityTag : byte
{
    None = 0,
    Fun = 1,
    Daily = 2,
    Limit = 3,
    Resource = 4,
    Guild = 5,
}

public enum EApproach : byte
{
    Immediately = 0,
    Fade = 1,
    Stand = 2,
    UpJump = 3,
    BackJump = 4,
}

/// <summary>
/// For codes 1–25 each Dec member equals its Add member plus 100. For example, HpAdd 1 pairs with
/// HpDec 101, and GeneralDefenseAdd 25 pairs with GeneralDefenseDec 125. Codes 26–35 have no Dec
/// partner, and 30–31 are unused. The 201–213 group is separate.
/// </summary>
public enum EAttribute : byte
{
    None = 0,
    NONE = None,
    HpAdd = 1,
    HpRateAdd = 2,
    PhysicalPowerAdd = 3,
    PhysicalPowerRateAdd = 4,
    MagicPowerAdd = 5,
    MagicPowerRateAdd = 6,
    DefenseAdd = 7,
    DefenseRateAdd = 8,
    HitRateAdd = 9,
    DodgeRateAdd = 10,
    BlockRateAdd = 11,
    AntiBlockRateAdd = 12,
    BlockValueAdd = 13,
    CriticalRateAdd = 14,
    AntiCriticalRateAdd = 15,
    CriticalValueAdd = 16,
    MoveAccelerateAdd = 17,
    CastAccelerateAdd = 18,
    CastDelayAccelerateAdd = 19,
    CureAdd = 20,
    CureRateAdd = 21,
    PVPPowerAdd = 22,
    PVPDefenseAdd = 23,
    GeneralPowerAdd = 24,
    GeneralDefenseAdd = 25,
    StealHp = 26,
    AntiControl = 27,
    AntiPoison = 28,
    AntiWeaken = 29,
    TransformTimeAdd = 32,
    TransformAddRateAdd = 33,
    AngryBarAccelerateRateAdd = 34,
    StageInitAngryBarAdd = 35,
    ResistDeathStateAdd = 36,
    CasterAdvantageRateAttack = 37,
    AttackedAdvantageRateAttack = 38,
    HpDec = 101,
    HpRateDec = 102,
    PhysicalPowerDec = 103,
    PhysicalPowerRateDec = 104,
    MagicPowerDec = 105,
    MagicPowerRateDec = 106,
    DefenseDec = 107,
    DefenseRateDec = 108,
    HitRateDec = 109,
    DodgeRateDec = 110,
    BlockRateDec = 111,
    AntiBlockRateDec = 112,
    BlockValueDec = 113,
    CriticalRateDec = 114,
    AntiCriticalRateDec = 115,
    CriticalValueDec = 116,
    MoveAccelerateDec = 117,
    CastAccelerateDec = 118,
    CastDelayAccelerateDec = 119,
    CureDec = 120,
    CureRateDec = 121,
    PVPPowerDec = 122,
    PVPDefenseDec = 123,
    GeneralPowerDec = 124,
    GeneralDefenseDec = 125,
    BeautyValueAdd = 201,
    EatGetAdd = 202,
    EatRareAdd = 203,
    EatKindAdd = 204,
    WineGetAdd = 205,
    WineRareAdd = 206,
    WineKindAdd = 207,
    HotSpringGetAdd = 208,
    HotSpringCDDec = 209,
    MoneyGetAdd = 210,
    MoneyWinAdd = 211,
    FamousGetAdd = 212,
    FamousAwardAdd = 213,
}

public enum ECanUes : byte
{
    None = 0,
    OnlyRole = 1,
    OnlyWarrior = 2,
    All = 3,
}

/// <summary>
/// Codes 1–3 use single names, 4–9 combine two names and 10–15 combine three.
/// </summary>
public enum ECareer : byte
{
    None = 0,
    Null = None,
    Buddhism = 1,
    Taoism = 2,
    Cult = 3,
    BuddhismTaoism = 4,
    TaoismBuddhism = 5,
    CultBuddhism = 6,
    BuddhismCult = 7,
    TaoismCult = 8,
    CultTaoism = 9,
    BuddhismTaoismCult = 10,
    TaoismBuddhismCult = 11,
    CultBuddhismTaoism = 12,
    BuddhismCultTaoism = 13,
    TaoismCultBuddhism = 14,
    CultTaoismBuddhism = 15,
}

/// <summary>
/// Requests about the player's own data (EProtocol.C_DATA): the rename, answered by Protocol_002_013.
/// </summary>
public enum ECData : byte
{
    RenamePlayer = 13,
}

public enum EChannel : byte
{
    System = 0,
    World = 1,
    Whisper = 2,
    Team = 3,
    Guild = 4,
    Dungeon = 5,
}

/// <summary>
/// Chat requests (ECommand.Chat); a line sent comes back under SendInfo.
/// </summary>
public enum EChat : byte
{
    SendInfo = 1,
}

/// <summary>
/// Requests of the scratch card (protocol.MsgID).
/// </summary>
public enum ECityMessageType : byte
{
    GetUnBindedBingoInfo = 6,
    NoticeUnBindedCanOpen = 7,
    NoticeUnBindedGetReward = 8,
}

/// <summary>
/// Message group of the inn.
/// </summary>
public enum ECmd : byte
{
    Inn = 18,
}

/// <summary>
/// Message groups: chat and dungeon teams.
/// </summary>
public enum ECommand : byte
{
    Chat = 9,
    ActivityDungeon = 10,
}

public enum EConnectError : byte
{
    ConnectError = 0,
    ConnectingError = 1,
    ReceiveMsgError = 2,
    SendMsgError = 3,
}

/// <summary>
/// Bits of Role.commonFlag (1-based, as Function.GetFlag) that open parts of the battle screen.
/// </summary>
public enum ECommonFlag
{
    EAutoBattle = 2,
    EBattleAttack = 3,
    EBattleExit = 4,
    EBattleSkill = 5,
    ETransformTip = 6,
}

public enum ECompare : byte
{
    None = 0,
    Null = None,
    Normal = None,
    False = None,
    Equal = None,
    Upgrade = 1,
    GreaterThan = Upgrade,
    Degrade = 2,
    ERR_Weapon = 3,
    ERR_Level = 4,
    CanNotUse = 5,
    IsLinkElement = 6,
    IsLinkElement_Reverse = 7,
    IsLinkElement_Both = 8,
}

/// <summary>
/// There is no zero member, so default(ECurrency) is 0, which matches no name. Money takes 2.
/// </summary>
public enum ECurrency : byte
{
    Cash = 1,
    Money,
}

public enum EDropCup : byte
{
    No = 0,
    Maybe,
    Yes,
}

/// <summary>
/// Money is the slot of ItemData.effects that holds a refill item's money; the other members are
/// particle ids.
/// </summary>
public enum EEffect : ushort
{
    Money = 0,
    LegendWeaponProtectDisappear = 5003,
}

/// <summary>
/// Hp through Savvy each hold one distinct bit, from 1 up to 16384. Values are int-backed, unlike
/// the byte enums around them.
/// </summary>
public enum EFightFormulaAttribute
{
    None = 0,
    Hp = 1,
    HpRate = 2,
    Atk = 4,
    AtkRate = 8,
    Magic = 16,
    MagicRate = 32,
    Def = 64,
    DefenseRate = 128,
    Hit = 256,
    Avoid = 512,
    Block = 1024,
    AntiBlockRateAdd = 2048,
    Cri = 4096,
    CriDef = 8192,
    Savvy = 16384,
    CriAtk = 32768
}

public enum EFiveElement : byte
{
    None = 0,
    Metal = 1,
    Wood = 2,
    Water = 3,
    Fire = 4,
    Earth = 5
}

/// <summary>
/// Bit of Role.commonFlag that lets the player's skills fire by themselves.
/// </summary>
public enum EFlag
{
    SkillAutoUse = 7,
}

/// <summary>
/// A role's force (side); roles of no force are friendly to everyone.
/// </summary>
public enum EForce : byte
{
    Null = 0,
}

public enum EFunctionUICondition : byte
{
    None = 0,
    Level = 1,
    Vip = 2,
    CommonFlag = 3,
    MainMissionId = 4,
    ServerStart = 5,
    RoleStart = 6,
    FirstSave = 7,
    InActivity = 8,
    InActivityDay = 9,
}

public enum EGameState : byte
{
    None = 0,
    PlayLogo,
    LoadFirstUI,
    LoadText,
    LoadData,
    LoadAssets,
    LoadUI,
    LoadCoimbineInfo,
    Complete,
    ConnectServer = Complete,
}

/// <summary>
/// These are large int codes from 31052 to 31061. Their order differs from EGear; for example,
/// Weapon has the lowest value here but is 6 in EGear.
/// </summary>
public enum EGearCostDown
{
    None = 0,
    Helm = 31053,
    Clothes = 31054,
    Belt = 31057,
    Pants = 31055,
    Boots = 31060,
    Weapon = 31052,
    Wrist = 31058,
    Necklace = 31059,
    Ring = 31056,
    Amulet = 31061,
}

/// <summary>
/// Each GemN equals N + 10. For example, Gem1 is 11 and Gem12 is 22. Values 1–10 are unused.
/// </summary>
public enum EGem : byte
{
    None = 0,
    Gem1 = 11,
    Gem2 = 12,
    Gem3 = 13,
    Gem4 = 14,
    Gem5 = 15,
    Gem6 = 16,
    Gem7 = 17,
    Gem8 = 18,
    Gem9 = 19,
    Gem10 = 20,
    Gem11 = 21,
    Gem12 = 22,
}

public enum EGemBag : byte
{
    None = 0,
    Body = 1,
    /// <summary>
    /// Mouth takes 2 from following Body. Soul (4) is declared before Think (3), so value-sorted
    /// listings such as Enum.GetValues put Think first.
    /// </summary>
    Mouth,
    Soul = 4,
    Think = 3,
}

public enum EGender : byte
{
    Girl = 0,
    Boy,
    Male = Boy,
}

/// <summary>
/// Message groups of the PVP screen.
/// </summary>
public static class EGT
{
    public const byte OpenFunction = 20;
    public const byte Leaderboard = 19;
    public const byte PVPBattle = 24;
}

/// <summary>
/// Starts at 1 with no zero member. A default value matches no name.
/// </summary>
public enum EGuildActivity : byte
{
    Money = 1,
    Location,
    Fire,
    Hotel,
    ArathiBasin,
}

public enum EGuildActivityRewardConditionKind : byte
{
    None = 0,
    GuildLocation,
    SelfLocation,
    UiSell,
}

public enum EGuildActivityRewardKind : byte
{
    None = 0,
    Money,
    Location,
}

/// <summary>
/// Also starts at 1, so 0 matches no name.
/// </summary>
public enum EGuildActivityTabKind : byte
{
    Money = 1,
    Location,
    Fire,
    Ground,
    SelfLocation,
    RobHistory,
    MessageBoard,
}

public enum EGuildCareer : byte
{
    None = 0,
    Boss,
    SecondBoss,
    Normal,
}

public enum EHintFrom : byte
{
    None = 0,
    Bag = 1,
    Gear,
    Gem,
    OtherPlayer,
    Auction,
    Wardrobe,
    Mosaic_Bag_Bag,
    Mosaic_Gear_Bag,
    Mosaic_Bag_Gear,
    Mosaic_Gear_Gear,
}

/// <summary>
/// Each member is a single bit in a uint, so several functions can be ORed into one value. The next
/// free bit is 8388608.
/// </summary>
public enum EHintFunc : uint
{
    None = 0u,
    Sell = 1u,
    Auction = 2u,
    Evolution = 4u,
    Identify = 8u,
    UseItem = 16u,
    Equip = 32u,
    GemLevelUp = 64u,
    OffEquip = 128u,
    EquipGem = 256u,
    OffGem = 512u,
    MakeSuit = 1024u,
    MailItem = 2048u,
    LuckyBagView = 4096u,
    ToUse = 8192u,
    TryOn = 16384u,
    MoveToCashPlace = 32768u,
    ReMoveTryOn = 65536u,
    GemDismantle = 131072u,
    EvolutionTransform = 262144u,
    EvolutionChangeValue = 524288u,
    MosaicLvUp = 1048576u,
    Mosaic = 2097152u,
    MosaicTransform = 4194304u,
    // Names that other screens use for the functions above. UIWarrior's bag item offers GearUp (put on, use on
    // the warrior shown, or go where it is used) and BagEnhance (improve the gear); its worn gear adds BagIn (back
    // into the bag). UIWardrobe's owned piece, not worn, offers OnEquip (put it on).
    GearUp = Equip | UseItem | ToUse,
    OnEquip = Equip,
    BagIn = OffEquip,
    BagEnhance = Evolution | EvolutionTransform | EvolutionChangeValue | Identify | MakeSuit | Mosaic | MosaicLvUp | MosaicTransform,
    BagGemMouth = EquipGem,
    BagGemThink = GemLevelUp,
    // UIWarrior's gem tab learns a level-1 gem (put it on), and levels up or dismantles one above level 1 (BagGemLearn);
    // its soul tab uses a soul jade on the one shown.
    Learn = EquipGem | UseItem,
    BagGemLearn = GemLevelUp | GemDismantle,
    PlugOut = OffGem,
    // UIMosaic: a stone set in a socket (take it off, raise or change it), and a stone of the bag (set it).
    Mosaic_Gear_Equip_Info = OffEquip | MosaicLvUp | MosaicTransform,
    Mosaic_Bag_Equip_Mosaic_Ok = Equip,
}

public enum EHurt : byte
{
    Normal = 0,
    Const,
    Rate,
    None,
    Cure,
    CureRate,
}

public enum EImprove : byte
{
    None = 0,
    undefined = None,
    Stage,
    Gear,
    Enhance,
    Skill,
    PassiveSkill,
    Warrior,
    Gem,
    Beauty,
    MoneyTree,
    Guild,
}

public enum EInnCostom : byte
{
    None = 0,
    HotSpring,
    Wine,
    FamousStateOne,
    Money,
    FamousStateTwo,
    Eat,
    FamousStateThree,
}

public enum EInputResult
{
    True = 0,
    OK = True,
    False,
    Cancel,
}

/// <summary>
/// Whether the player enters a dungeon activity alone or with a team.
/// </summary>
public enum EIsTeam : byte
{
    Single = 0,
    Team = 1,
}

/// <summary>
/// Codes are grouped by tens: weapons 10–13, gear 20–28, cash gear 30–31, skill book 40, and other
/// items 50–64.
/// </summary>
public enum EItem : byte
{
    None = 0,
    Knife = 10,
    Sword = 11,
    Fist = 12,
    Stick = 13,
    Helm = 20,
    Clothes = 21,
    Pants = 22,
    Ring = 23,
    Belt = 24,
    Wrist = 25,
    Necklace = 26,
    Boots = 27,
    Amulet = 28,
    CashWeapon = 30,
    CashClothes = 31,
    SkillBook = 40,
    Normal = 50,
    Consume = Normal,
    Tonic = 51,
    Passive = 52,
    Cash = 53,
    Expand = 54,
    LuckyBag = 55,
    Key = 56,
    WarriorTonic = 57,
    AllCanUseTonic = 58,
    WarriorStatusConvert = 59,
    Gem = 60,
    Gem2 = 61,
    SoulTonic = 62,
    Scrap = 63,
    Mosaic = 64,
    MO = Mosaic,
}

public enum EItemColor : byte
{
    white = 0,
    common = white,
    green,
    blue,
    purple,
    gold,
    red,
}

/// <summary>
/// Bits of ItemData.limitFlag: each one forbids a way of parting with the item (1 auction,
/// 2 mail, 3 delete, 4 selling).
/// </summary>
public enum EItemMove : byte
{
    Trade = 4,
}

/// <summary>
/// Scene layers: Default for plain objects, NonBlock for the roles (Stage puts each on layer 8), which a tap on
/// the world hits.
/// </summary>
public enum ELayer
{
    Default = 0,
    NonBlock = 8,
}

/// <summary>
/// Leaderboard requests (EGT.Leaderboard); Roll asks for a board's leaders (19 1), which opens the leaderboard screen.
/// </summary>
public enum ELeaderboardEvent : byte
{
    Roll = 1,
}

public enum ELeaderboardGroup : byte
{
    None = 0,
    Normal,
    Activity,
    Time,
    Limit,
}

/// <summary>
/// Leaderboard ids (LeaderboardData.Id) that the leaderboard screen treats apart.
/// </summary>
public enum ELeaderboardKind : byte
{
    Player_MountRank = 10,
}

public enum ELoadState
{
    New = 0,
    Loading,
    Ok,
}

public enum ELoadType
{
    Resource = 0,
    Asset,
}

public enum ELogin : byte
{
    ServerList = 0,
    Rigister,
    Login,
    Reconnect,
    Redirect,
    None,
}

public enum ELoginreward : byte
{
    None = 0,
    Daily,
    Month,
    Online,
    Activity,
}

public enum ELuckyBag : byte
{
    DrawOne = 0,
    Roll = DrawOne,
    Random = DrawOne,
    Normal = DrawOne,
    ChooseOne = DrawOne,
    GetAll,
    Stage,
}

public enum EMail : byte
{
    None = 0,
    Package,
    ServerMail,
    LocalMail,
}

public enum EMailSender : byte
{
    System = 0,
    Player,
}

public enum EMission : byte
{
    Main = 0,
    Daily,
    Guild,
    Activity,
    Event,
    Random,
    None = 255,
}

public enum EMissionContent : byte
{
    Dialog = 0,
    Stage,
    Activity,
    Farm,
    UseGem,
    EnhanceGem,
    TownAchieve,
    StageAchieve,
    UISell,
    ActivityWin,
}

/// <summary>
/// How a mission's target is met, read from MissionData.contentKind: Count missions collect from
/// an npc.
/// </summary>
public enum EMissionKind : byte
{
    Count = (byte)EMissionContent.Farm,
}

public enum EMissionState : byte
{
    None = 0,
    Locking = None,
    Doing,
    Done,
    Completed = Done,
}

/// <summary>
/// Mission slots under EMission.Main: Check is the main mission being done.
/// </summary>
public enum EMissionType : byte
{
    Check = 1,
}

public enum EModelCombine : byte
{
    None,
    Combine,
    Complete,
}

public enum EMosaic : byte
{
    None = 0,
    Mosaic_1 = None,
    Mosaic1,
    Mosaic2,
}

public enum EMosaicEffect : byte
{
    None = 0,
    Attack,
    Defense,
    Health,
    Magic,
    AttackAndMagic,
    HealthAndDefense,
    All,
}

public enum EMoveSender : byte
{
    None = 0,
    Player = 1,
    AI = 2,
    Server = 3,
}

public enum ENetStatus : byte
{
    None = 0,
    Connecting = 1,
    Connected = 2,
    CanLogin = 3,
    Disconnecting = 4,
    Disconnected = 5,
    Error = 6,
}

public enum ENpcColor : byte
{
    white = 0,
    purple,
    gold,
    red,
}

public enum ENpcKind : byte
{
    Npc = 0,
    Warrior,
    Beauty,
}

public enum ENpcMode : byte
{
    NoAttack = 0,
    PassiveAttack,
    ActiveAttack,
    NoRevenge,
    NoClick,
}

public enum ENpcRank : byte
{
    Mission = 0,
    Portal,
    Soldier,
    Captain,
    Colonel,
    General,
    Exchange,
    Guard,
    Adornment,
    Outskirt,
    Appraiser,
    Chest,
    Protect,
}

public enum EObject : byte
{
    None = 0,
    Role = None,
    Player,
    Npc,
}

public enum EObjectDisappear : byte
{
    Immediate = 0,
    Dead,
}

public enum EObjectTeleport : byte
{
    None = 0,
    Skill,
    StartPoint,
    WalkObstacle,
}

/// <summary>
/// Layer of the objects of the model preview cameras.
/// </summary>
public enum EObjLayer
{
    Everything = 0,
}

/// <summary>
/// Requests of the activities' group (EGT.OpenFunction): FirstPVP asks for 天下第一's last champion (20 38), whose
/// answer opens the honor gifts.
/// </summary>
public enum EOpenFunctionEvent : byte
{
    FirstPVP = 38,
}

public enum EOpenUI : byte
{
    UI = 0,
    TownUI,
    WaitUI,
}

/// <summary>
/// Reward kinds as the PVP reward list names them: the same values as EReward.
/// </summary>
public static class EPackageKind
{
    public const EReward None = EReward.None;
}

/// <summary>
/// Message group of the mission screen.
/// </summary>
public enum EPacketType : byte
{
    UI = 11,
}

/// <summary>
/// Kinds of goods the OX quiz shop sells.
/// </summary>
public enum EPackType : byte
{
    CommonProp = 1,
    Chip = 2,
}

public enum EPassiveSkillKind : byte
{
    None = 0,
    Buddhism,
    Taoism,
    Cult,
    ReincarnationOne,
    ReincarnationTwo,
    End,
}

public enum EPhaseState : byte
{
    Start = 0,
    End,
}

/// <summary>
/// Value 4 is unused. Teleport is pinned at 5, and Goal and NpcLock follow as 6 and 7.
/// </summary>
public enum EPlantObject : byte
{
    None = 0,
    StartPoint,
    Trigger,
    Npc,
    Teleport = 5,
    Goal,
    NpcLock,
    Guide = 8,
}

/// <summary>
/// None is 2, not 0. The zero value is CurrentTarget.
/// </summary>
public enum EPortrait : byte
{
    CurrentTarget = 0,
    Player,
    None,
    Designation,
}

/// <summary>
/// Message group of the player's own data.
/// </summary>
public enum EProtocol : byte
{
    C_DATA = 2,
}

/// <summary>
/// Message groups: the player's own role and the leaderboards.
/// </summary>
public enum EProtocolGroup : byte
{
    Player = 4,
    Leaderboard = 19,
}

/// <summary>
/// Result byte of the dungeon reset request.
/// </summary>
public enum EProtocolReqDealWithStageType : byte
{
    ResetDunTimes = 1,
}

/// <summary>
/// Result byte of the black board rank reward request.
/// </summary>
public enum EProtocolReqGetRankReward : byte
{
    GetReward = 1,
}

/// <summary>
/// State of the player in the 3v3 event.
/// </summary>
public enum EPvp3SceneInfoState : byte
{
    Ended = 0,
    Joined = 1,
    JoinedAndPairing = 2,
}

/// <summary>
/// PVP requests (EGT.PVPBattle).
/// </summary>
public enum EPvPEvent : byte
{
    ReadyAsk = 11,
    ReadyCancel = 13,
    ReadyEnemyEnd = 17,
}

public enum EQuality : byte
{
    Low = 0,
    Medium,
    High,
}

public enum ERandomEventKind : byte
{
    None = 0,
    AddItem,
    TimeStop,
    NoneEffect,
}

/// <summary>
/// Mission slots under EMission.Random: named is the random mission on offer.
/// </summary>
public enum ERandomTask : byte
{
    named = 1,
}

/// <summary>
/// Which ranking a leaderboard query asks for.
/// </summary>
public enum ERankType : byte
{
    Total = 0,
}

/// <summary>
/// Which screen a leaderboard reply is for.
/// </summary>
public enum EReceivePosition : byte
{
    PlayerBoardUI = 0,
    HonorRevel13 = 1,
}

/// <summary>
/// Requests of the honor gift (ServerPort.HonorGift), and the activity message group.
/// </summary>
public enum ERequest : byte
{
    Activity = 20,
    HonorBet_Set1Page = 66,
    HonorBet_SetFirstPage = 67,
}

/// <summary>
/// Warrior story requests (ERequest.Activity): HappyActivity as the story update reply.
/// </summary>
public enum ERequest_Cmd_Activity : byte
{
    HappyActivity = 69,
    QueryCaptainCopy = 70,
}

/// <summary>
/// The implicit values run up to WarriorGroup = 16, leaving 17 unused. Prestige is pinned at 18,
/// and the run continues to PVPGift = 29. Values 30–33 are skipped, ExtraSkillWithNum is pinned at
/// 34, and FurnaceCoin3 ends at 44. Inserting a member before one of the pinned values shifts every
/// implicit value that follows it.
/// </summary>
public enum EReward : byte
{
    None = 0,
    Exp,
    Money,
    ExpByLv,
    MoneyByLv,
    ExpByPlayerLv,
    MoneyByPlayerLv,
    ExpByPerformance,
    MoneyByPerformance,
    Cash,
    Item,
    WarriorCoin,
    ActiveScore,
    GuildScore,
    Achieve,
    Warrior,
    WarriorGroup,
    Prestige = 18,
    BeautyFeel,
    LuckyBag,
    BeautyCharm,
    GuildDevelop,
    InnWine2,
    InnWine3,
    InnEat2,
    InnEat3,
    Vip,
    InnDevelop,
    PVPGift,
    ExtraSkillWithNum = 34,
    ExtraSkillWithLv,
    ClientItem,
    GuildMoney,
    OfflineEnergy,
    GearSplinter,
    StoneSplinter,
    NpcSplinter,
    FurnaceCoin1,
    FurnaceCoin2,
    FurnaceCoin3,
}

/// <summary>
/// Reward kinds as the activity screen names them: the same values as EReward.
/// </summary>
public static class ERewardType
{
    public const EReward None = EReward.None;
}

/// <summary>
/// Codes below 100 and from 100 up form two separate runs. Static takes 255, the largest byte
/// value.
/// </summary>
public enum ERoleState : byte
{
    None = 0,
    Spell = 1,
    StartAction = 2,
    EndAction = 3,
    Rush = 4,
    FreezeLoopAttack = 5,
    FreezeRemoteAttack = 6,
    LoopAttack = 7,
    ReviveWake = 8,
    Approach = 9,
    ChangeScene = 10,
    FreezeLoopAttack2 = 11,
    Reviving = 12,
    Dead = 13,
    Unknow = 100,
    KnockBack = 101,
    Dizzy = 102,
    KnockDownWake = 103,
    KnockDown = 104,
    KnockUp = 105,
    Static = 255,
}

public enum ESavePointActivityKind : byte
{
    FirstSavePoint = 0,
    SavePoint,
    SpendPoint,
    CycleSavePoint,
    CycleSpendPoint,
    TopCycleSavePoint,
    TopCycleSpendPoint,
    SavePointGetRewardLimitCount,
    SavePointGetRewardNoneLimit,
    SavePointPart2,
    SpendPointPart2,
    CycleSavePointPart2,
    CycleSpendPointPart2,
    TopCycleSavePointPart2,
    TopCycleSpendPointPart2,
    SavePointPart3,
    CycleSavePointPart3,
    TopCycleSavePointPart3,
}

/// <summary>
/// Values of SkillData.kind: Instant skills hit at once, Passive ones only add attributes.
/// </summary>
public static class ESkill
{
    public const byte Instant = 1;
    public const byte Passive = 2;
}

public enum ESkillActiveTarget : byte
{
    None = 0,
    Self,
    Vector,
    Position,
    Role,
}

public enum ESkillAttackKind : byte
{
    Normal = 0,
    Active,
    BackUp,
}

public enum ESkillColor : byte
{
    None = 0,
    Blue,
    Purple,
    Gold,
    Red,
}

public enum ESkillEffectTiming : byte
{
    None = 0,
    Spell,
    ActionStart,
    ActionHit,
    Hurt,
    Object,
    ObjectEnd,
}

/// <summary>
/// Values of SkillData.kind for flying objects: DirArc1 flies on a curve.
/// </summary>
public static class ESkillKind
{
    public const byte DirArc1 = 3;
}

public enum ESkillSave : byte
{
    Attack = 0,
    Normal,
    Career,
    Passive,
    Guild,
}

/// <summary>
/// Enemy is pinned at 11, so 5–10 are unused.
/// </summary>
public enum ESkillTarget : byte
{
    Self = 0,
    Self_Warrior,
    Self_Warrior_Team_TeamWarrior,
    Self_Team,
    Warrior_TeamWarrior,
    Enemy = 11,
}

public enum ESkillTargetCondition : byte
{
    None = 0,
    Near,
    Far,
    LowHP,
    Random,
}

public enum ESkillUiKind : byte
{
    None = 0,
    Weapon,
    Passive,
    Warrior,
    WarriorExtraSkill,
    Guild,
}

public enum ESkillUseKind : byte
{
    None = 0,
    Knife,
    Sword,
    Fist,
    Stick,
    Buddhism,
    Taoism,
    Cult,
    BuddhismPassive,
    TaoismPassive,
    CultPassive,
    Guild,
    Beauty,
    StarTwoSkill,
    StarThreeSkill,
    StarFourSkill,
    StarFiveSkill,
    Lost,
    Secret,
    God,
    FlySkill,
    ReincarnationOne,
    ReincarnationTwo,
}

/// <summary>
/// Message group of the stage activities.
/// </summary>
public enum ESocketType : byte
{
    Activity = 20,
}

/// <summary>
/// Values 7 and 8 are unused. CreateRole takes 255, the top byte value.
/// </summary>
public enum EStage : byte
{
    None = 0,
    Town,
    Quest,
    Dungeon,
    Activity,
    Outskirt,
    NewHand,
    TreasureYang = 9,
    CreateRole = 255,
}

public enum EStageBattleInfo : byte
{
    Hide = 0,
    Phase,
    Enemy,
}

/// <summary>
/// Count is 4, the number of members before it. Real difficulties are 1–3.
/// </summary>
public enum EStageDifficulty : byte
{
    None = 0,
    Normal,
    Nightmare,
    Hell,
    Count,
    Max = Count,
}

public enum EStagePVP : byte
{
    NotAllow = 0,
    AllAllow,
    Faction,
    Guild,
    Alliance,
    AllButParty,
    FactionButParty,
    GuildButParty,
    AllianceButParty,
}

public enum EStageShow : byte
{
    Sequeencer = 0,
    StopSequeencer,
    General,
    StageEnd,
    ActivityEnd,
    StageStartShow,
    StageEndShow,
    Finished,
    CompositeFightEnd,
}

public enum EStageState : byte
{
    None = 0,
    Loading,
    Normal,
    Movie,
    General,
    StartShow,
    EndShow,
    End,
}

public enum EStageWarrior : byte
{
    Hide = 0,
    Show,
    Battle,
    Optional = Battle,
}

public enum EStatusAnimation : byte
{
    None = 0,
    KnockBack,
    KnockDown,
    Dizzy,
    Transform,
}

public enum EStatusGood : byte
{
    None = 0,
    Good,
    Bad,
}

public enum EStatusReplace : byte
{
    None = 0,
    New,
    Duration,
    Hurt,
    Value,
    Stack,
}

public enum EStoryKind : byte
{
    None = 0,
    Tang,
    Legend,
    Qin,
    Cloud,
}

public enum ETeachCondition : byte
{
    None = 0,
    Button,
    Position,
    WaitPhase,
    WaitStage,
    TakeMission,
    EndMission,
    WaitTime,
    WaitUI,
    CloseUI,
    /// <summary>
    /// Close is pinned at 99. The other conditions run 0–9.
    /// </summary>
    Close = 99,
}

public enum ETeachKind : byte
{
    None = 0,
    NewHand,
    Funtion,
    UITag,
    OutskirtBattle,
    GetAchievementFlag,
    OverMission,
    TakeMission,
}

public enum ETeleport : byte
{
    Teleport = 0,
    Jump,
}

/// <summary>
/// There is no zero member. Guild is 1 and SingleTransport is 2.
/// </summary>
public enum ETransportKind : byte
{
    Guild = 1,
    SingleTransport,
    Activity = SingleTransport,
}

/// <summary>
/// None is 255, so a default value reads as Deactive (0), not None.
/// </summary>
public enum ETriggerEnterSwitch : byte
{
    Deactive = 0,
    Active = 1,
    ServerControl = 2,
    None = 255,
}

public enum ETriggerEvent : byte
{
    None = 0,
    Flag,
    Skill,
    EarthQuake,
    CenterMessage,
    Sequencer,
}

/// <summary>
/// Bits of StageTriggerData.functionFlag (1-based, as Function.GetFlag).
/// </summary>
public enum ETriggerFunction
{
    DefaultSwitch = 1,
    StartSwitch,
    EndChange,
    EndSwitch,
    ExitChange,
    ExitSwitch,
    ChangePhaseSwitch,
    EnterEventSwitch,
    IsObstacle,
    IsIgnorePhase,
    ExitEventSwitch,
    IsRepeat,
    IsFloor,
}

public enum ETutorial : byte
{
    Battle = 0,
    Social,
    Item,
    Manage,
    Reward,
}

public enum EUIFunction : byte
{
    None = 0,
    Store,
    Warrior,
    Bag,
    Skill,
    Inn,
    Puzzle,
    Dungeon,
    Activity,
    Guild,
    Achievement,
    Title = Achievement,
    Social,
    Setting,
    Leaderboard,
    Market,
    Mission,
    LoginAward,
    EatCookie,
    Vip,
    NpcGuide,
    LimitReward,
    MoneyCome,
    Composite,
    BlackBoard,
    Beauty,
    SavePointActivity,
    ActivityItemGuide,
    Change,
    ActivityPVP,
    TreasureYang,
    LittleMary,
    BattleShip,
    Warriorstory,
    Furnace,
}

/// <summary>
/// Mission requests (EPacketType.UI): MissionDone and ActivityReward as their replies.
/// </summary>
public enum EUIProtocol : byte
{
    MissionDone = 4,
    ActivityReward = 6,
    MissionRefreshDaily = 10,
    MissionRefreshGuild = 11,
}

/// <summary>
/// This enum is int-backed. The implicit run ends at PublicEnemyEnhance = 19, leaving 20–30 unused,
/// and BuyHotSpring is pinned at 31. Counting on from there, InfernoTrial lands on 90, so 91 is
/// unused before LittleMaryFreeRefresh = 92.
/// </summary>
public enum EUISell
{
    None,
    EnegerAdd,
    Ambush,
    Blows,
    FreeMoneyTree,
    FreeBeautyTalk,
    FreeStealth,
    MoneyRevive,
    CashRevive,
    MeritGoldDonate,
    MeritMoneyDonate,
    GuildGoldDonate,
    GuildMoneyDonate,
    BlackMarketRefresh,
    BeautySendGift1,
    BeautySendGift2,
    BeautyTalk,
    MoneyTree,
    InnGetCustom,
    PublicEnemyEnhance,
    BuyHotSpring = 31,
    BuyBagSpace,
    DailyMissionReset,
    DailyMissionCompelete,
    GuildMissionReset,
    GuildMissionCompelete,
    DungeonReset,
    BlackBoard,
    FreeTrace,
    Stealth,
    Stealth10,
    Trace,
    Trace10,
    TopWarrior,
    InnTitleLv1,
    InnTitleLv2,
    InnTitleLv3,
    GuildMoneyActivityReset,
    GuildFireActivityUse,
    BeautySendGift,
    BuyLoginDay,
    GuildMoneyActivity1,
    GuildMoneyActivity2,
    GuildMoneyActivity3,
    GuildMoneyActivity4,
    InnWineIntermediate,
    InnWineHigh,
    InnGerMoneyAgain,
    InnVip,
    ActivityOOXXGold,
    ActivityOOXXMoney,
    WolrdChat,
    ThroughStage_Ask,
    ThroughStage_Unlock,
    PublicEnemyResetCD,
    HotSpringResetCD,
    BuyDropCupTimes,
    SingleTransPort,
    BuyDropCupTimes2,
    BuyDropCup100Percent,
    DrawLotsGold,
    DrawLotsMoney,
    EndlessTower,
    CompositeFight,
    CompositeTime,
    GuildMoneyActivity5,
    UpdateHourseCarProtectPeople,
    PVPTicket,
    OfflineEnergy,
    LittleMaryFreeOne,
    LittleMaryPayOne,
    LittleMaryPayTen,
    LittleMaryRefresh,
    TreasureYang,
    BattleShipContinue,
    HonorGiftFree,
    HonorGiftMoney,
    HonorGiftGold,
    WarriorStory,
    InfernoTrial,
    LittleMaryFreeRefresh = 92,
}

public enum EUIWarriorKind : byte
{
    Player = 0,
    Warrior
}

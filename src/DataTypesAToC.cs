using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A login remembered on this device. serverList holds the ids of the servers it last entered,
/// most recent first.
/// </summary>
public class AccountData
{
    public string account = string.Empty;
    public string password = string.Empty;
    public EAccount kind = EAccount.Normal;
    public List<ushort> serverList = new List<ushort>();

    /// <summary>
    /// Sprite of the login kind shown beside the account: Facebook accounts have their own, the
    /// others use login_icon07, the sprite the login form shows for a new account.
    /// </summary>
    public string GetLoginPicture()
    {
        return kind == EAccount.Facebook ? "login_icon01" : "login_icon07";
    }
}

public struct AchievementData
{
    public ushort Id;
    public EAchievementTag tagKind;
    public byte rank;
    public ushort icon;
    public uint name;
    public uint description;
    public EAchievement conditionKind;
    [ArrayAttribute(4)]
    public uint[] parameter;
    public ushort title;
    [ArrayAttribute(2)]
    public RewardData[] rewards;
    public bool facebook;
}

/// <summary>
/// An activity opens on the days that all of its set windows allow: the server-relative run
/// (durationDays above 0), the calendar dates (a start date of 0/0/0 sets none) and the weekdays of
/// weekFlag (no bit set allows every day). On an open day it runs from startHour:startMinute to
/// endHour:endMinute; 00:00 to 00:00 means the whole day.
/// </summary>
public struct ActivityData
{
    public ushort Id;
    public bool available;
    public uint name;
    public EActivity activityKind;
    public byte saveIndex;
    public EActivityTag tagKind;
    public uint tagName;
    public ushort guildLv;
    public ushort requireLv;
    public byte uiSellId;
    public byte timesLimit;
    public byte leaderboardId;
    public ushort tutorialId;
    public ushort requireItemId;
    public byte requireItemCount;
    public byte warriorLimit;
    public ushort npcId;
    [ArrayAttribute(5)]
    public ushort[] parameter;
    public bool operatorOR;
    public byte startDays;
    public byte durationDays;
    public byte timeMode;
    public WeekFlag weekFlag;
    public byte startYear;
    public byte startMonth;
    public byte startDay;
    public byte endYear;
    public byte endMonth;
    public byte endDay;
    public byte startHour;
    public byte startMinute;
    public byte endHour;
    public byte endMinute;
    public uint requireText;
    public uint rewardText;
    public uint descriptionText;
    [ArrayAttribute(5)]
    public RewardData[] rewards;

    bool hasDate
    {
        get { return startYear != 0 || startMonth != 0 || startDay != 0; }
    }

    /// <summary>
    /// First day of the calendar window, at midnight. Years are stored from 2000.
    /// </summary>
    public DateTime startDate
    {
        get { return new DateTime(2000 + startYear, Math.Max((int)startMonth, 1), Math.Max((int)startDay, 1)); }
    }

    /// <summary>
    /// The last moment of the calendar window's last day.
    /// </summary>
    public DateTime endDate
    {
        get { return new DateTime(2000 + endYear, Math.Max((int)endMonth, 1), Math.Max((int)endDay, 1)).AddDays(1).AddTicks(-1); }
    }

    public bool CheckInDay(DateTime serverStartTime, DateTime now)
    {
        DateTime day = now.Date;
        if (durationDays > 0)
        {
            DateTime serverStart = serverStartTime.Date.AddDays(startDays);
            DateTime serverEnd = serverStart.AddDays(durationDays - 1);
            if (day < serverStart || day > serverEnd)
                return false;
        }
        if (hasDate && (now < startDate || now > endDate))
            return false;
        if (weekFlag.flag != 0 && !weekFlag.Get(now.DayOfWeek))
            return false;
        return true;
    }

    public bool CheckInTime(DateTime serverStartTime, DateTime now)
    {
        if (!CheckInDay(serverStartTime, now))
            return false;
        int start = startHour * 60 + startMinute;
        int end = endHour * 60 + endMinute;
        if (start == end)
            return true;
        int minute = now.Hour * 60 + now.Minute;
        // An end before the start runs past midnight, so the window is the two ends of the day.
        if (end < start)
            return minute >= start || minute < end;
        return minute >= start && minute < end;
    }

    /// <summary>
    /// The open time as shown to the player: the days of the run or of the calendar window when
    /// either is set, then the hours of the day.
    /// </summary>
    public string GetTimeText(DateTime serverStartTime, DateTime now)
    {
        string text = string.Empty;
        if (durationDays > 0)
        {
            DateTime serverStart = serverStartTime.Date.AddDays(startDays);
            text = serverStart.ToString("yyyy/MM/dd") + "~" + serverStart.AddDays(durationDays - 1).ToString("yyyy/MM/dd") + " ";
        }
        else if (hasDate)
        {
            text = startDate.ToString("yyyy/MM/dd") + "~" + endDate.ToString("yyyy/MM/dd") + " ";
        }
        return text + string.Format("{0:00}:{1:00}~{2:00}:{3:00}", startHour, startMinute, endHour, endMinute);
    }
}

public struct ActivityItemGuideData
{
    public uint nameStrId;
    public uint contentStrId;
    public byte reward1;
    public uint reward1param1;
    public uint reward1param2;
    public byte reward2;
    public uint reward2param1;
    public uint reward2param2;
    public byte reward3;
    public uint reward3param1;
    public uint reward3param2;
    public byte openUIId;
    public ushort subParams;
    public EFunctionUICondition conditionKind;
    public ushort conditionValue;
}

/// <summary>
/// Requests of the PVP room (the activity module, MDF.ModuleId.Activity).
/// </summary>
public enum ActivityMsg : byte
{
    CSViewEnemyFormation = 90,
    CSPVPRReady = 92,
    CSPVPRLeave = 93,
    CSPVPRSwitchStage = 94,
    CSPVPRSwitchForce = 95,
}

/// <summary>
/// Requests of the exchange event (Protocal.Activity), each answered under its own number: ChangeOpen by
/// UIChange.OpenUI, the others by UIChange.UpdateServerData.
/// </summary>
public enum ActivityProtocal : byte
{
    ChangeItem = 55,
    ChangeOpen = 56,
    ChangeItemRemovePlus = 57,
}

/// <summary>
/// Requests of the OX quiz (asInst.Activity).
/// </summary>
public enum ActivitySubInst : byte
{
    OOXXAns = 5,
    OOXXEmote = 6,
    OOXXEndGame = 7,
    OOXXMsg = 11,
}

public struct AnimatorData
{
    public ushort Id;
    public ushort approachTime;
    [ArrayAttribute(10)]
    public AttackTimeData[] attackTime;

    public struct AttackTimeData
    {
        public ushort hitTime;
        public ushort totalTime;
    }
}

/// <summary>
/// What a role in the stage looks like and what it is: an npc (npcId, and npcStageId when it
/// stands in a stage), a player, or the player's own role. Meshes and materials name the model
/// parts; moveSpeed is in hundredths of a metre a second, scale, radius and height in metres.
/// </summary>
public class Appearance : ICloneable
{
    public uint Id;
    public uint ownerId;
    public ushort npcId;
    public ushort npcStageId;
    public ushort plantId;
    public bool invalid;
    public string name = string.Empty;
    public string guildName = string.Empty;
    public ushort achievementId;
    public ushort level;
    public byte force;
    public ECareer career;
    public EGender gender;
    public byte star;
    public byte enhanceLevel;
    public uint currentHp;
    public uint maxHp;
    public float moveSpeed;
    public float scale = 1f;
    public float radius;
    public float height;
    public byte animator;
    public ushort bodyMesh;
    public byte bodyMaterial;
    public ushort faceMesh;
    public byte faceMaterial;
    public ushort hairMesh;
    public byte hairMaterial;
    public EWeapon weapon;
    public ushort weaponId;
    public ushort cashWeaponId;
    public ushort clothesId;
    public ushort mainHandMesh;
    public byte mainHandMaterial;
    public ushort offHandMesh;
    public byte offHandMaterial;

    /// <summary>
    /// Player models share this animator.
    /// </summary>
    const byte PlayerAnimator = 111;
    /// <summary>
    /// Body material of a player in no clothes.
    /// </summary>
    const byte PlayerBodyMaterial = 2;

    public Appearance()
    {
    }

    /// <summary>
    /// An npc: id is the npc's id, or with isNpcStage its row in the npc stage table. An id that
    /// no table holds gives an invalid appearance.
    /// </summary>
    public Appearance(uint roleId, ushort id, bool isNpcStage = false)
    {
        Id = roleId;
        if (isNpcStage)
            SetNpcStage(id);
        else
            SetNpc(id);
    }

    /// <summary>
    /// An npc that the server brings into the stage.
    /// </summary>
    public Appearance(uint roleId, NpcAppearanceData data)
    {
        Id = roleId;
        SetNpcStage(data.npcStageId);
        plantId = data.plantId;
        force = data.force;
        level = data.level;
        currentHp = data.currentHp;
        maxHp = data.maxHp;
        ownerId = data.ownerId;
    }

    /// <summary>
    /// A player, from what the server sends of it.
    /// </summary>
    public Appearance(uint roleId, AppearanceData data)
    {
        Id = roleId;
        name = data.name;
        guildName = data.guildName;
        achievementId = data.achievementId;
        level = data.level;
        force = data.force;
        enhanceLevel = data.enhanceLevel;
        currentHp = data.currentHp;
        maxHp = data.maxHp;
        moveSpeed = data.moveSpeed;
        SetPlayer(data.hairStyle, data.hairColor, data.clothesId, data.weaponId, data.cashWeaponId, data.gender, data.career);
    }

    /// <summary>
    /// Another player's model as the check-player screen shows it.
    /// </summary>
    public Appearance(byte hairStyle, byte hairColor, ushort clothesId, ushort weaponId, ushort cashWeaponId, byte sex, byte job, byte enhanceLevel)
    {
        this.enhanceLevel = enhanceLevel;
        SetPlayer(hairStyle, hairColor, clothesId, weaponId, cashWeaponId, (EGender)sex, (ECareer)job);
    }

    void SetPlayer(byte hairStyle, byte hairColor, ushort clothesId, ushort weaponId, ushort cashWeaponId, EGender gender, ECareer career)
    {
        this.gender = gender;
        this.career = career;
        radius = Consts.Role_Radius;
        height = Consts.Role_Height;
        animator = PlayerAnimator;
        faceMesh = Function.GetPlayerFace(gender);
        faceMaterial = 0;
        hairMesh = Function.GetPlayerHair(gender, hairStyle);
        hairMaterial = hairColor;
        UpdateClothes(clothesId);
        UpdateWeapon(weaponId, cashWeaponId);
    }

    void SetNpcStage(ushort id)
    {
        npcStageId = id;
        NpcStageData npcStageData;
        if (Singleton<Data>.Inst.npcStageData == null || !Singleton<Data>.Inst.npcStageData.TryGetValue(id, out npcStageData))
        {
            invalid = true;
            return;
        }
        SetNpc(npcStageData.npcId);
        force = npcStageData.faction;
        if (npcStageData.name != 0)
            name = Text.Get(npcStageData.name);
    }

    void SetNpc(ushort id)
    {
        npcId = id;
        NpcData npcData;
        if (Singleton<Data>.Inst.npcData == null || !Singleton<Data>.Inst.npcData.TryGetValue(id, out npcData))
        {
            invalid = true;
            return;
        }
        name = Text.Get(npcData.name);
        star = npcData.star;
        animator = npcData.animator;
        bodyMesh = npcData.bodyMesh;
        bodyMaterial = npcData.bodyMaterial;
        faceMesh = npcData.faceMesh;
        faceMaterial = npcData.faceMaterial;
        hairMesh = npcData.hairMesh;
        hairMaterial = npcData.hairMaterial;
        moveSpeed = npcData.moveSpeed;
        scale = npcData.scale * 0.01f;
        radius = npcData.radius * 0.01f;
        height = npcData.height * 0.01f;
        weaponId = npcData.weaponId;
        SetHands(npcData.weaponId);
        weapon = npcData.weapon;
    }

    /// <summary>
    /// Puts on a weapon; a cash weapon, when there is one, is what shows.
    /// </summary>
    public void UpdateWeapon(ushort weaponId, ushort cashWeaponId)
    {
        this.weaponId = weaponId;
        this.cashWeaponId = cashWeaponId;
        ItemData itemData;
        weapon = Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.TryGetValue(weaponId, out itemData) ? ItemUtil.GetItemWeapon(itemData) : EWeapon.None;
        SetHands(cashWeaponId != 0 ? cashWeaponId : weaponId);
    }

    /// <summary>
    /// Puts on clothes; clothes 0, or clothes missing from the item table, show the bare body of
    /// the player's gender and career.
    /// </summary>
    public void UpdateClothes(ushort clothesId)
    {
        this.clothesId = clothesId;
        ItemData itemData;
        if (clothesId != 0 && Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.TryGetValue(clothesId, out itemData) && itemData.modelInfo != null)
        {
            bodyMesh = itemData.modelInfo[0].meshId;
            bodyMaterial = itemData.modelInfo[0].materialId;
        }
        else
        {
            bodyMesh = Function.GetPlayerBody(gender, career);
            bodyMaterial = PlayerBodyMaterial;
        }
    }

    /// <summary>
    /// The weapon item's first model is the main hand, its second the off hand.
    /// </summary>
    void SetHands(ushort itemId)
    {
        ItemData itemData;
        if (itemId != 0 && Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.TryGetValue(itemId, out itemData) && itemData.modelInfo != null)
        {
            mainHandMesh = itemData.modelInfo[0].meshId;
            mainHandMaterial = itemData.modelInfo[0].materialId;
            offHandMesh = itemData.modelInfo[1].meshId;
            offHandMaterial = itemData.modelInfo[1].materialId;
        }
        else
        {
            mainHandMesh = 0;
            mainHandMaterial = 0;
            offHandMesh = 0;
            offHandMaterial = 0;
        }
    }

    public object Clone()
    {
        return MemberwiseClone();
    }
}

/// <summary>
/// How a player's role looks and stands, as the server sends it when the role comes into the
/// stage and in leaderboards. The fields are read in this order.
/// </summary>
public class AppearanceData
{
    public string name = string.Empty;
    public ECareer career;
    public EGender gender;
    public byte hairStyle;
    public byte hairColor;
    public ushort level;
    public ushort weaponId;
    public ushort clothesId;
    public ushort cashWeaponId;
    public ushort achievementId;
    public string guildName = string.Empty;
    public byte force;
    public byte enhanceLevel;
    public ushort moveSpeed;
    public uint currentHp;
    public uint maxHp;

    public AppearanceData()
    {
    }

    public AppearanceData(AppearanceData other)
    {
        name = other.name;
        career = other.career;
        gender = other.gender;
        hairStyle = other.hairStyle;
        hairColor = other.hairColor;
        level = other.level;
        weaponId = other.weaponId;
        clothesId = other.clothesId;
        cashWeaponId = other.cashWeaponId;
        achievementId = other.achievementId;
        guildName = other.guildName;
        force = other.force;
        enhanceLevel = other.enhanceLevel;
        moveSpeed = other.moveSpeed;
        currentHp = other.currentHp;
        maxHp = other.maxHp;
    }

    /// <summary>
    /// Reads a role coming into the stage: its AppearanceData, then its position and the ids of
    /// its status (a byte count and that many UInt16). False when the packet has nothing left to
    /// read.
    /// </summary>
    public static bool AnalysePacket(Packet packet, out AppearanceData appearance, out List<ushort> status, out Vector3 position)
    {
        appearance = null;
        status = new List<ushort>();
        position = Vector3.zero;
        if (packet.Length <= 0)
            return false;
        appearance = packet.Get<AppearanceData>(new AppearanceData());
        position = packet.Get<HEVector3>(HEVector3.zero).vector3;
        byte statusCount = packet.Get<byte>(0);
        for (int i = 0; i < statusCount; i++)
            status.Add(packet.Get<ushort>(0));
        return true;
    }
}

/// <summary>
/// What a dungeon-stage request asks the server (the first byte of its reply).
/// </summary>
public enum APRequestType : byte
{
    QueryStageInfo = 1,
    JoinStage = 2,
}

public struct ArathiBasinData
{
    public byte Id;
    public uint name;
    public byte townId;
    public byte townPicture;
    public uint description;
    public byte limitPlayer;
    public RewardData collectReward;
    public ushort stageId;
    public byte stageCount;
    public RewardData activityReward;
}

/// <summary>
/// Message groups of the OX quiz screen: its activity and the shop it buys from.
/// </summary>
public enum asInst : byte
{
    Shop = 5,
    Activity = 23,
}

public struct AuctionPageData
{
    public byte id;
    public uint pageName;
    public byte groups;
    public byte isOpenSellGem;
}

/// <summary>
/// One beauty's standing with the player: Star and Feel come from feeling updates, CharmStar and
/// Charm from charm updates.
/// </summary>
public struct BeautySaveData
{
    public ushort NpcId;
    public byte Star;
    public uint Feel;
    public byte CharmStar;
    public uint Charm;
}

/// <summary>
/// The beauty sitting in one of the inn's slots.
/// </summary>
public class BeautySlot
{
    public byte slot;
    public ushort beautyId;
}

public struct BeautyTalkData
{
    public ushort Id;
    public byte kind;
    public uint StrNo;
}

/// <summary>
/// An opponent on the black board. warrior and warriorLv always hold five slots.
/// </summary>
public class BlackBoardChallengeData
{
    public uint roleId;
    public uint rank;
    public string name = string.Empty;
    public ushort level;
    public uint score;
    public ECareer career;
    public EWeapon weapon;
    public ushort[] warrior = new ushort[5];
    public ushort[] warriorLv = new ushort[5];
}

/// <summary>
/// Requests of the black board (activity group 20), numbered as their replies where one matches.
/// </summary>
public enum BlackBoardHandleID : byte
{
    GetRankReward = 30,
    Challenge = 32,
    Start = 33,
    Record = 35,
}

/// <summary>
/// One fight in the black board record. kind 0 is a challenge the player made, 1 one made on the
/// player; rank 0 means the rank did not change.
/// </summary>
public class BlackBoardRecordData
{
    public byte kind;
    public bool win;
    public uint rank;
    public uint roleId;
    public string name = string.Empty;
    public ECareer career;
    public ushort level;
    public uint score;
}

/// <summary>
/// The goods of the black store, by mall id.
/// </summary>
public struct BlackGoods
{
    [ArrayAttribute(Consts.BlackGoods_Max)]
    public ushort[] items;
}

public struct ChangeNeedData
{
    public ushort index;
    public ushort rate;
    public uint spend_Money;
    public ushort spend_Cash;
    [ArrayAttribute(2)]
    public SpendInfo[] spendItem;
}

/// <summary>
/// One line of chat. itemSaveData is set when an item is shown with the message, dungeonInfo
/// when the line invites to a dungeon team.
/// </summary>
public class ChatData
{
    public EChannel channel;
    public uint roleId;
    public byte roleVIP;
    public string roleName = string.Empty;
    public string message = string.Empty;
    public ItemSaveData itemSaveData;
    public DungeonInfo dungeonInfo;
}

/// <summary>
/// Bag requests (CommandHeader.Bag), numbered as the bag replies that answer them.
/// </summary>
public enum CommandBag : byte
{
    DeleteItem = 51,
    SellItem = 60,
    GetGemBag = 62,
    SellGem = 70,
}

/// <summary>
/// Furnace requests (CommandHeader.FurnaceBagItem): smelting bag items, answered by 6 61 as UIFurnace's
/// warriors' smelting is (UIFurnace.FurnaceResult).
/// </summary>
public enum CommandFurnaceBagItem : byte
{
    Quest = 61,
}

/// <summary>
/// Message groups of the bag's requests.
/// </summary>
public static class CommandHeader
{
    public const byte Bag = 5;
    public const byte FurnaceBagItem = 6;
}

/// <summary>
/// Bit of Role.commonFlag set once the player has entered a gift code.
/// </summary>
public enum CommonFlag : byte
{
    InputGiftCode = 11,
}

/// <summary>
/// The clips the player holds for one composite: num is how many more times it may be made, clip
/// the pieces collected for each of its six materials.
/// </summary>
public class CompositeClipData
{
    public ushort id;
    public byte num;
    public byte[] clip = new byte[6];
}

/// <summary>
/// CompositeClipData as the server sends it, with the item the last clip came as and how many.
/// </summary>
public struct CompositeClipServerData
{
    public ushort id;
    public byte num;
    [ArrayAttribute(6)]
    public byte[] clip;
    public ushort itemId;
    public ushort count;
}

/// <summary>
/// The widgets of one entry in the composite screen's lists.
/// </summary>
public class CompositeColnum
{
    public UILabel label_Name;
    public UISprite sprite_BG;
    public UISprite sprite_ICON;
    public UIEventTrigger eventTrigger;
}

/// <summary>
/// Requests of the composite screen (PKGType.COMPOSITE), numbered as the replies that answer them.
/// </summary>
public enum CompositeProto : byte
{
    MSG_RECORD = 50,
    MSG_FIGHT = 51,
    MSG_COMPOSITE = 52,
    MSG_OPEN_CHALLENGE = 53,
    MSG_FIGHT_AGAIN = 54,
    MSG_COMPOSITE_COMMIT = 55,
    MSG_MERGE = 60,
}

/// <summary>
/// One entry of the composite fight record. success, grabKind and active are 1 for yes.
/// </summary>
public class CompositeRecord
{
    public byte success;
    public byte grabKind;
    public byte active;
    public ECareer career;
    public string pName = string.Empty;
    public ushort lv;
    public uint score;
    public ushort itemId;
}

/*
 * Handles server packets for the inn (equipping and unequipping beauties, inn stats, friend
 * visits), the leaderboards and the timed activities. The handlers read fields from the packet in
 * the server's order and store them in singletons such as Inn, Activity and Dungeon, or in UI
 * fields. They then refresh the matching panel if it is visible or open it if it is not. Some
 * handlers rely on state set earlier: 018_021 and 018_022 use ids stored when the player clicked,
 * 019_002 accepts losers only for the sort type set by 019_001, and 019_003 and 020_002 share the
 * stored activity id. Reads are sequential, so a branch that returns early or skips a read leaves
 * the later fields unread.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 处理与游戏资源无关的协议
/// </summary>
public partial class ProtocolController
{
    /// <summary>
    /// 上阵美女装备返回
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_018_021(Packet packet)
    {
        // The first byte is a TempServerError code. Only Success changes the equipped list; any
        // other code still falls through to the reset and refresh below.
        byte result = packet.Get<byte>(0);
        D.Log(result);
        switch (result)
        {
            case (byte)TempServerError.Success:
                // originallyEquiptbeautyId is nonzero only when this equip replaces a beauty
                // already in the slot. That beauty is taken out of EquipBeauty so the list does
                // not hold both the old and the new entry.
                if (Singleton<Inn>.Inst.originallyEquiptbeautyId != 0)
                {
                    //如果替换下的美女上阵，那么不应该保存
                    for (int i = 0; i < Singleton<Inn>.Inst.playerInn.EquipBeauty.Count; i++)
                    {
                        // Only the first entry with a matching beautyId is removed, and the loop
                        // stops at once. This keeps the index valid after RemoveAt.
                        if (Singleton<Inn>.Inst.originallyEquiptbeautyId == Singleton<Inn>.Inst.playerInn.EquipBeauty[i].beautyId)
                        {
                            Singleton<Inn>.Inst.playerInn.EquipBeauty.RemoveAt(i);
                            break;
                        }
                    }
                    // Cleared so the next equip reply does not remove this beauty again.
                    Singleton<Inn>.Inst.originallyEquiptbeautyId = 0;
                }
                // A beautyId of 0 marks an empty slot, so nothing is added in that case. The slot
                // object itself is added, which is why a fresh BeautySlot is made below instead of
                // reusing this one.
                if (Singleton<Inn>.Inst.beautySlot.beautyId != 0)
                {
                    Singleton<Inn>.Inst.playerInn.EquipBeauty.Add(Singleton<Inn>.Inst.beautySlot);
                }
                break;
            default:
                break;
        }
        //成功后的操作
        Singleton<Inn>.Inst.beautySlot = new BeautySlot();   //因为点击时临时保存了美女id，所以要重置
        // Runs on every result code, so the inn view is rebuilt even after a failed equip.
        Singleton<Inn>.Inst.SetAllInnInfo();

    }
    /// <summary>
    /// 卸下美女装备返回
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_018_022(Packet packet)
    {
        // Mirrors 018_021: only Success changes EquipBeauty, and the refresh at the end runs for
        // any code.
        byte result = packet.Get<byte>(0);
        D.Log(result);
        switch (result)
        {
            case (byte)TempServerError.Success:
                // unEquiptbeautyId holds the beauty chosen for removal. At 0 nothing is removed,
                // even on Success.
                if (Singleton<Inn>.Inst.unEquiptbeautyId != 0)
                {
                    for (int i = 0; i < Singleton<Inn>.Inst.playerInn.EquipBeauty.Count; i++)
                    {
                        if (Singleton<Inn>.Inst.unEquiptbeautyId == Singleton<Inn>.Inst.playerInn.EquipBeauty[i].beautyId)
                        {
                            // Only the first matching entry is removed. The break keeps the loop
                            // from running past the shifted list.
                            Singleton<Inn>.Inst.playerInn.EquipBeauty.RemoveAt(i);
                            break;
                        }
                    }
                    // Reset so a later unequip reply does not act on a stale id.
                    Singleton<Inn>.Inst.unEquiptbeautyId = 0;
                }
                break;
            default:
                break;
        }
        //成功后的操作
        Singleton<Inn>.Inst.SetAllInnInfo();
    }
    /// <summary>
    /// 更新酒馆的上阵美女以及热汤池信息
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_018_023(Packet packet)
    {
        // The first byte picks which inn field follows. Each case reads only its own fields, so
        // the type byte must match the payload that comes after it.
        byte type = packet.Get<byte>(0);
        switch (type)
        {
            case (byte)InnInfoType.Develope:
                // Three fields are read in this order: level as a byte, develop value as a uint,
                // hot spring count as a byte.
                Singleton<Inn>.Inst.playerInn.Level = packet.Get<byte>(0);
                Singleton<Inn>.Inst.playerInn.Develope = packet.Get<uint>(0);
                Singleton<Inn>.Inst.playerInn.HotSpringCount = packet.Get<byte>(0);
                break;
            case (byte)InnInfoType.TitleLevel:
                Singleton<Inn>.Inst.playerInn.TitleLevel = packet.Get<byte>(0);
                break;
            case (byte)InnInfoType.KissNum:
                // Besides storing the value, this case also refreshes the kiss count label
                // directly, on top of the SetAllInnInfo call at the end.
                Singleton<Inn>.Inst.kissNum = packet.Get<ushort>(0);
                UIInn ui = UIs.GetUI<UIInn>();
                if (ui)
                {
                    ui.SetKissNum();
                }
                break;
            case (byte)InnInfoType.VisitFriendCount:
                Singleton<Inn>.Inst.playerInn.VisitFriendCount = packet.Get<byte>(0);
                break;
            case (byte)InnInfoType.TimesForWine:
                // Exactly three ushort counters are read, one per slot of WineCount. This assumes
                // the array already has at least three entries.
                for (int i = 0; i < 3; i++)
                {
                    Singleton<Inn>.Inst.playerInn.WineCount[i] = packet.Get<ushort>(0);
                }
                break;
            case (byte)InnInfoType.TimesForEat:
                // Same layout as the wine counters: three ushorts into EatCount.
                for (int i = 0; i < 3; i++)
                {
                    Singleton<Inn>.Inst.playerInn.EatCount[i] = packet.Get<ushort>(0);
                }
                break;
            case (byte)InnInfoType.HotSpringSite:
                // The site byte is a key into the HotSpring dictionary; the uint that follows is a
                // duration.
                byte site = packet.Get<byte>(0);
                //服务器返回的时间时秒
                if (Singleton<Inn>.Inst.playerInn.HotSpring.ContainsKey(site))
                {
                    // The stored value is an absolute end time, serverDateTime plus the seconds
                    // sent. For example, 600 gives a time ten minutes after the current server
                    // time. An existing site is overwritten and a new one is added, so a key is
                    // never added twice.
                    Singleton<Inn>.Inst.playerInn.HotSpring[site] = Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>(0));
                }
                else
                {
                    Singleton<Inn>.Inst.playerInn.HotSpring.Add(site, Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>(0)));
                }
                break;
            default:
                break;
        }
        // Called for every type byte, including unknown ones that read nothing more.
        Singleton<Inn>.Inst.SetAllInnInfo();
    }
    public void Protocol_018_024(Packet packet)
    {
        //洛神酒馆斩赤鬼成功后获得的奖励,奖励信息(byte:奖励类型, uint:具体物品ID(金钱类型为0), uint:奖励数量)
        RewardData[] rewards = new RewardData[1];
        // Only one reward is read. The same reward feeds both the popup and the system chat line
        // below.
        rewards[0] = packet.Get<RewardData>(rewards[0]);
        UIs.OpenWaitUI<UIGetItemBox>(Text.Get(TextForMat.ReceiveReward_1549), string.Empty, rewards);
        ChatData chat = new ChatData();
        chat.channel = EChannel.System;
        // The chat text fills the reward's name and its parameters[1] into the ReceiveReward_843
        // format string.
        chat.message = string.Format(Text.Get(TextForMat.ReceiveReward_843), rewards[0].GetName(), rewards[0].parameters[1]);
        Singleton<Role>.Inst.AddMessage(chat);
    }

    /// <summary>
    /// Replaces the whole friend-visit list: a count byte, then that many records of name, time,
    /// develop value and money, then one flag.
    /// </summary>
    public void Protocol_018_025(Packet packet)
    {
        byte count = packet.Get<byte>(0);
        // Cleared before reading, so a count of 0 empties the list.
        Singleton<Inn>.Inst.myInnFriedCome.Clear();
        for (int i = 0; i < count; i++)
        {
            FriendComeSave save = new FriendComeSave();
            // The field order inside a record must match the server: string, double, uint, uint.
            save.name = packet.Get<string>(string.Empty);
            save.time = packet.Get<double>(0);
            save.develope = packet.Get<uint>(0);
            save.money = packet.Get<uint>(0);
            Singleton<Inn>.Inst.myInnFriedCome.Add(save);
        }
        // Read after the loop, because it follows all the records in the packet.
        Singleton<Inn>.Inst.haveNewFriendCome = packet.Get<bool>(false);

        UIInn ui = UIs.GetUI<UIInn>();

        // Only refreshes an existing panel; the list is stored even when no panel exists.
        if (ui)
        {
            ui.SetFriendCome();
            //刷新之后翻到第一页
            ui.friendComeController.UpdateTo(0, 0);
        }
    }
    /// <summary>
    /// 推送排行榜信息
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_019_001(Packet packet)
    {
        // Layout: sort type, winner count, that many winner records, the player's own rank, then a
        // byte that picks which UI receives the data.
        byte sortType = packet.Get<byte>(0);
        List<LeaderboardAppearanceData> winnerList = new List<LeaderboardAppearanceData>();
        byte winnerCount = packet.Get<byte>(0);
        // All winners are read into a local list before the target byte. They are consumed even if
        // the target turns out to be unknown and the data is dropped.
        for (int i = 0; i < winnerCount; i++)
        {
            winnerList.Add(packet.Get<LeaderboardAppearanceData>(new LeaderboardAppearanceData()));
        }
        uint myRank = packet.Get<uint>(0);
        byte success = packet.Get<byte>(0);
        // The last byte is named success but is cast to EReceivePosition. It chooses between the
        // general leaderboard and the honor gift activity.
        switch ((EReceivePosition)success)
        {
            case EReceivePosition.PlayerBoardUI:
                // currentKind is set before the table check, so it changes even when the packet is
                // dropped. 019_002 compares incoming loser lists against this value.
                UILeaderboard.currentKind = sortType;
                if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(UILeaderboard.currentKind))
                {
                    // A sort type missing from leaderboardData stops here. The old winners and
                    // rank stay in place.
                    return;     //表结构和服务器对应不上
                }
                // The static lists are replaced in full. For example, 5 winners give exactly those
                // 5 entries, with none left over from the last sort type.
                UILeaderboard.winnerList.Clear();
                for (int i = 0; i < winnerCount; i++)
                {
                    UILeaderboard.winnerList.Add(winnerList[i]);
                }
                UILeaderboard.currentRank = myRank;

                UILeaderboard leader = UIs.GetUI<UILeaderboard>();
                // No window is opened when GetUI returns null. A hidden window is opened and then
                // reads the static fields that were just set.
                if (leader != null)
                {
                    if (leader.isVisible)
                    {
                        // UpdateUI(true) is the winner refresh; the loser handler 019_002 calls
                        // UpdateUI(false).
                        leader.UpdateUI(true);
                    }
                    else
                    {
                        UIs.OpenUI<UILeaderboard>();
                    }
                }

                break;
            case EReceivePosition.HonorRevel13:
                UIActivity_HonorGift rank13 = UIs.GetUI<UIActivity_HonorGift>();

                if (rank13 != null)
                {
                    if (rank13.isVisible)
                    {
                        // While IsSelect13Load is true, further winner lists for the honor page
                        // are ignored. Only the first one after the flag is cleared gets through.
                        if (rank13.IsSelect13Load)
                            return;
                        
                        rank13.winnerList.Clear();
                        for (int i = 0; i < winnerCount; i++)
                        {
                            rank13.winnerList.Add(winnerList[i]);
                        }
                        // Set before SetBetPage1 so the page sees the list as loaded.
                        rank13.IsSelect13Load = true;
                        rank13.SetBetPage1();
                    }
                    else
                    {
                        // A hidden honor gift window is only opened and does not get this winner
                        // list.
                        UIs.OpenUI<UIActivity_HonorGift>();
                    }
                }


                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 推送落败玩家信息
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_019_002(Packet packet)
    {
        // Layout: sort type, loser count, that many records, then the target byte, as in 019_001
        // but without a rank.
        byte sortType = packet.Get<byte>(0);
        List<LeaderboardSaveData> loserList = new List<LeaderboardSaveData>();
        byte count = packet.Get<byte>(0);
        for (int i = 0; i < count; i++)
        {
            loserList.Add(packet.Get<LeaderboardSaveData>(new LeaderboardSaveData()));
        }
        byte success = packet.Get<byte>(0);
        switch ((EReceivePosition)success)
        {
            case EReceivePosition.PlayerBoardUI:
                // Losers count only for the sort type chosen by the last 019_001 packet. A reply
                // for another sort type is dropped to avoid mixing boards.
                if (UILeaderboard.currentKind != sortType)
                {
                    return;
                }
                UILeaderboard.loserList.Clear();
                for (int i = 0; i < count; i++)
                {
                    UILeaderboard.loserList.Add(loserList[i]);
                }
                UILeaderboard leader = UIs.GetUI<UILeaderboard>();
                // The lists are stored even when the window is hidden; only a visible window is
                // redrawn.
                if (leader != null && leader.isVisible)
                {
                    leader.UpdateUI(false);
                }
                break;
            case EReceivePosition.HonorRevel13:
                UIActivity_HonorGift rank13 = UIs.GetUI<UIActivity_HonorGift>();

                if (rank13 != null)
                {
                    if (rank13.isVisible)
                    {
                        // Like IsSelect13Load in 019_001, this flag accepts only the first loser
                        // list until it is cleared.
                        if (rank13.IsSelectOtherLoad)
                            return;

                        rank13.loserList.Clear();
                        for (int i = 0; i < count; i++)
                        {
                            rank13.loserList.Add(loserList[i]);
                        }
                        rank13.IsSelectOtherLoad = true;
                        rank13.SetBetPage1();
                    }
                    else
                    {
                        UIs.OpenUI<UIActivity_HonorGift>();
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 刷新活动排行板数据
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_019_003(Packet packet)
    {
        // Layout: sort type, list count, then the records. Where they go depends on the current
        // activity, not on the packet.
        byte sortType = packet.Get<byte>(0);
        List<LeaderboardSaveData> leaderboardList = new List<LeaderboardSaveData>();
        byte listCount = packet.Get<byte>(0);
        // An empty list shows a message and changes nothing, so the PVP room keeps its previous
        // leaderboard.
        if (listCount == 0)
        {
            UIs.AddCenterMessage(Text.Get(318));
            return;
        }
        for (int i = 0; i < listCount; i++)
        {
            leaderboardList.Add(packet.Get<LeaderboardSaveData>(new LeaderboardSaveData()));
        }
        ActivityData ad;
        // Uses the activity id that 020_002 stored; an id missing from the activity table drops
        // the packet.
        if (!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out ad)) return;
        switch (ad.activityKind)
        {
            case EActivity.PVPRoom:
                var pvp = UIs.GetUI<UIActivity_PVPRoom>();
                if (pvp == null) return;
                pvp.leaderboardKind = sortType;
                // The new list replaces the panel's reference outright; it is not copied entry by
                // entry.
                pvp.leaderboardList = leaderboardList;
                if (pvp.isVisible) pvp.UpdateUI(false, true);
                else UIs.OpenUI<UIActivity_PVPRoom>(false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 激战之后的结果
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_020_001(Packet packet)
    {
        // The single result byte is a TempServerError. Several codes only show a center message;
        // Success and StageAlreadyPassed show nothing.
        byte result = packet.Get<byte>(0);
        //成功后的操作
        switch ((TempServerError)result)
        {
            case TempServerError.Success:
                break;
            case TempServerError.NotEnoughEnergy:
                UIs.AddCenterMessage(Text.Get(TextForMat.LeftTimesNotEnough_38414));
                break;
            case TempServerError.NotEnoughVitality:
                UIs.AddCenterMessage(Text.Get(TextForMat.NotEnoughVitality_38413));
                break;
            case TempServerError.NotEnoughMoney:
                UIs.AddCenterMessage(Text.Get(TextForMat.NotEnoughMoney_38213));
                break;
            case TempServerError.NotStarted:
                UIs.AddCenterMessage(Text.Get(TextForMat.ActivityNotStart_38445));
                break;
            case TempServerError.Ended:
                UIs.AddCenterMessage(Text.Get(TextForMat.ActivityEnd_38452));
                break;
            case TempServerError.NotEnoughCurrency:
                UIs.AddCenterMessage(Text.Get(TextForMat.NotEnoughCurrency_38897));
                break;
            case TempServerError.StageAlreadyPassed:
                break;
            default:
                break;
        }
        // Any non-success code, including StageAlreadyPassed, closes the drop cup window if it is
        // showing.
        if (UIs.Visible<UIActivity_DropCup>() && result != (byte)TempServerError.Success)
        {
            UIs.CloseUI<UIActivity_DropCup>();
        }
    }
    /// <summary>
    /// 激战结果
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_020_002(Packet packet)
    {
        // Id and remaining count are stored first, since every branch below and 019_003 read them
        // from the Activity singleton.
        Singleton<Activity>.Inst.activityId = packet.Get<ushort>(0);
        Singleton<Activity>.Inst.leftTimes = packet.Get<byte>(0);
        ActivityData ad;
        // An id not in the activity table resets both values to 0 and stops without reading the
        // rest of the packet.
        if (!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out ad))
        {
            Singleton<Activity>.Inst.activityId = 0;
            Singleton<Activity>.Inst.leftTimes = 0;
            return;
        }
        // The payload after the first two fields depends on the activity kind. Each case reads its
        // own layout, and some read only when their UI exists.
        switch (ad.activityKind)
        {
            case EActivity.Warrior:
                UIActivity_Warrior warrior = UIs.GetUI<UIActivity_Warrior>();
                if (warrior)
                {
                    if (warrior.isVisible)
                    {
                        warrior.UpdateTimes(Singleton<Activity>.Inst.leftTimes);
                    }
                    else
                    {
                        // A hidden warrior window is opened with the id and count instead of being
                        // updated.
                        UIs.OpenUI<UIActivity_Warrior>(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                    }
                }
                break;
            case EActivity.Ambush:
                UIActivity_Ambush ambush = UIs.GetUI<UIActivity_Ambush>();
                if (ambush)
                {
                    // The index byte is read only when the ambush UI exists; otherwise it is left
                    // unread.
                    byte index = packet.Get<byte>(0);
                    if (ambush.isVisible)
                    {
                        ambush.UpdateUI(index);
                    }
                    else
                    {
                        UIs.OpenUI<UIActivity_Ambush>(index);
                    }
                }
                break;
            case EActivity.BlackBoard:
                UIActivity_BlackBoard blackBoard = UIs.GetUI<UIActivity_BlackBoard>();
                // When the panel is missing or hidden, the else branch opens it with the id and
                // count.
                if (blackBoard && blackBoard.isVisible)
                {
                    blackBoard.UpdateTimes(Singleton<Activity>.Inst.leftTimes);
                }
                else
                {
                    UIs.OpenUI<UIActivity_BlackBoard>(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                }
                break;
            case EActivity.ThroughStage:
                UIActivity_ThroughStage through = UIs.GetUI<UIActivity_ThroughStage>();
                if (through != null)
                {
                    // These reads happen only when the through-stage UI exists. Order: finished
                    // flag, state, score, last choice, reward flag, then the weak opponent's
                    // level.
                    through.finished = packet.Get<bool>(false);
                    through.state = packet.Get<byte>(0);
                    through.score = packet.Get<byte>(0);
                    through.lastChoose = packet.Get<UIActivity_ThroughStage.EChoose>(0);
                    // The current choice starts equal to the last choice the server sent.
                    through.currentChoose = through.lastChoose;
                    through.getReward = packet.Get<bool>(false);
                    through.weakInfo.level = packet.Get<ushort>(0);
                    // A weak level of 0 means the server sent no opponent data. For example, level
                    // 0 reads nothing more and clears both entries; level 12 reads score, weapon,
                    // career for weak and then level, score, weapon, career for strong.
                    if (through.weakInfo.level > 0)
                    {
                        through.weakInfo.score = packet.Get<uint>(0);
                        ushort weaponId = packet.Get<ushort>(0);
                        // The weapon comes as an item id. An id not in itemData maps to
                        // EWeapon.None rather than throwing.
                        through.weakInfo.weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponId]) : EWeapon.None;
                        through.weakInfo.career = packet.Get<ECareer>(0);
                        through.strongInfo.level = packet.Get<ushort>(0);
                        through.strongInfo.score = packet.Get<uint>(0);
                        weaponId = packet.Get<ushort>(0);
                        through.strongInfo.weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponId]) : EWeapon.None;
                        through.strongInfo.career = packet.Get<ECareer>(0);
                    }
                    else
                    {
                        through.weakInfo.score = 0;
                        through.weakInfo.weapon = EWeapon.None;
                        through.weakInfo.career = ECareer.None;
                        through.strongInfo.level = 0;
                        through.strongInfo.score = 0;
                        through.strongInfo.weapon = EWeapon.None;
                        through.strongInfo.career = ECareer.None;
                    }
                    if (through.isVisible)
                    {
                        through.UpdateUI(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                    }
                    else
                    {
                        UIs.OpenUI<UIActivity_ThroughStage>(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                    }
                }
                break;
            case EActivity.PublicEnemy:
                // With no attempts left, a message shows and the boss data that follows stays
                // unread.
                if (Singleton<Activity>.Inst.leftTimes == 0)
                {
                    UIs.AddCenterMessage(Text.Get(TextForMat.ActivityEnd_38452));
                    return;
                }
                ushort totalHp = packet.Get<ushort>(0);
                byte hpPercentage = packet.Get<byte>(0);
                byte killCount = packet.Get<byte>(0);
                byte cd = packet.Get<byte>(0);
                uint killerBonus = packet.Get<uint>(0);
                byte rankCount = packet.Get<byte>(0);
                // The lists are presized to rankCount. Names and damage arrive as interleaved
                // pairs, so index i in both lists is the same player.
                List<string> rankName = new List<string>((int)rankCount);
                List<uint> rankDamage = new List<uint>((int)rankCount);
                for (int i = 0; i < rankCount; ++i)
                {
                    rankName.Add(packet.Get<string>(string.Empty));
                    rankDamage.Add(packet.Get<uint>(0));
                }
                UIActivity_PublicEnemy publicEnemy = UIs.GetUI<UIActivity_PublicEnemy>();
                if (publicEnemy != null)
                {
                    if (!publicEnemy.isVisible)
                    {
                        // The window is opened only in town; elsewhere a message shows instead.
                        if (Singleton<Stage>.Inst.kind == EStage.Town)
                        {
                            UIs.OpenUI<UIActivity_PublicEnemy>();
                        }
                        else
                        {
                            UIs.AddCenterMessage(Text.Get(76036));
                        }
                    }
                    // UpdateUI runs whether or not the window was opened, so the panel data is
                    // current either way.
                    publicEnemy.UpdateUI(Singleton<Activity>.Inst.activityId, totalHp, hpPercentage, killCount, cd, killerBonus, rankName, rankDamage);
                }
                break;
            case EActivity.OXGame:
                // The OX game reads nothing more; it only checks the remaining attempts.
                if (Singleton<Activity>.Inst.leftTimes == 0)
                {
                    UIs.AddCenterMessage(Text.Get(TextForMat.LeftTimesNotEnough_38414));
                    return;
                }
                break;
            case EActivity.Feast:
                break;
            case EActivity.TowerDefense:
                if (Singleton<Activity>.Inst.leftTimes == 0)
                {
                    UIs.AddCenterMessage(Text.Get(TextForMat.LeftTimesNotEnough_38414));
                    return;
                }
                // Read after the attempt check, so an empty attempt count leaves it unread.
                byte isTeam = packet.Get<byte>(0);
                #region 塞数据
                switch ((EIsTeam)isTeam)
                {
                    case EIsTeam.Team:
                        // Team data replaces the old team info in Dungeon. The Single case leaves
                        // the existing info alone.
                        Singleton<Dungeon>.Inst.ClearDungeonTeamInfo();
                        ushort dungeonTeamCount = packet.Get<ushort>(0);
                        for (int i = 0; i < dungeonTeamCount; i++)
                        {
                            // Arguments are evaluated left to right, so the uint key is read
                            // before its TeamInfo record.
                            Singleton<Dungeon>.Inst.SetDungeonTeamInfo(packet.Get<uint>(0), packet.Get<TeamInfo>(new TeamInfo()));
                        }
                        break;
                    case EIsTeam.Single:
                    default:
                        break;
                }
                #endregion
                UIDungeonTeam instantiate = UIs.GetUI<UIDungeonTeam>();
                if (instantiate)
                {

                    if (instantiate.isVisible)
                    {
                        instantiate.UpdateTeam();
                        instantiate.UpdateActivity(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                    }
                    else
                    {
                        UIs.OpenUI<UIDungeonTeam>(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                    }
                }

                break;

            case EActivity.CommonStage:
                var startUI = UIs.GetUI<UIStageStart>();
                if (startUI == null || !startUI.isVisible)
                {
                    // The two zero bytes and EStageDifficulty.None are passed along with the
                    // activity id and count.
                    UIs.OpenUI<UIStageStart>((byte)0, (byte)0, EStageDifficulty.None, Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                }
                else
                {
                    startUI.UpdateTimes(Singleton<Activity>.Inst.leftTimes);
                }
                break;
            case EActivity.BuddhaBecomeAttach:
                UIActivity_DropCup dropCup = UIs.GetUI<UIActivity_DropCup>();
                if (dropCup)
                {
                    DropCupData data = new DropCupData();
                    data.maxScore = packet.Get<ushort>(0);
                    data.addProbability = packet.Get<byte>(0);
                    data.useGoldNum = packet.Get<byte>(0);
                    // The silver count is taken from leftTimes, not from the packet.
                    data.useSilverNum = Singleton<Activity>.Inst.leftTimes;
                    data.getPrize = packet.Get<uint>(0);
                    dropCup.SetActivityID(Singleton<Activity>.Inst.activityId, UIActivity_DropCup.DropCupType.CumulativeScores);
                    // CheckReSetGame gets the data first; when it returns true, the window is
                    // neither opened nor updated.
                    if (dropCup.CheckReSetGame(data)) return;
                    if (!dropCup.isVisible)
                        UIs.OpenUI<UIActivity_DropCup>();
                    dropCup.UpdateData(data);
                }
                break;
            case EActivity.SingleTransport:
                UIActivity_SingleTransport trasport = UIs.GetUI<UIActivity_SingleTransport>();
                if (trasport)
                {
                    // The packet is handed on, so the transport UI reads the rest of the payload
                    // itself.
                    trasport.UpdataSingleTransportSave(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes, packet);
                    trasport.SetTransportSaveShow();
                    if (!UIs.Visible<UIActivity_SingleTransport>())
                        UIs.OpenUI<UIActivity_SingleTransport>();
                }
                break;
            case EActivity.EndlessTower:
                UIActivity_EndlessTower year = UIs.GetUI<UIActivity_EndlessTower>();
                if (year)
                {
                    if (!year.isVisible)
                        UIs.OpenUI<UIActivity_EndlessTower>();
                    // Arguments are evaluated left to right, so the packet supplies a ushort, then
                    // a bool, then a double in that order. The window is opened before it is
                    // updated.
                    year.UpdateUI(false, Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes, packet.Get<ushort>(0), packet.Get<bool>(false),
                        packet.Get<double>(0));
                }
                break;
            case EActivity.ArathiBasin:
                // A sub-request byte chooses between stage info and joining a stage; other values
                // read nothing more.
                byte byte1 = packet.Get<byte>(0);
                switch ((APRequestType)byte1)
                {
                    case APRequestType.QueryStageInfo:
                        UIActivity_ArathiBasin bd = UIs.GetUI<UIActivity_ArathiBasin>();
                        if (bd)
                        {
                            // haveStage is stored before the window opens.
                            bd.haveStage = packet.Get<bool>(false);
                            if (!bd.isVisible)
                                UIs.OpenUI<UIActivity_ArathiBasin>(Singleton<Activity>.Inst.activityId);
                        }
                        break;
                    case APRequestType.JoinStage:
                        // isTeam and instantiate are the locals declared in the TowerDefense
                        // section. All switch sections share one scope, so they are reassigned
                        // here, not redeclared.
                        isTeam = packet.Get<byte>(0);
                        #region 塞数据
                        switch ((EIsTeam)isTeam)
                        {
                            case EIsTeam.Team:
                                Singleton<Dungeon>.Inst.ClearDungeonTeamInfo();
                                ushort dungeonTeamCount = packet.Get<ushort>(0);
                                for (int i = 0; i < dungeonTeamCount; i++)
                                {
                                    Singleton<Dungeon>.Inst.SetDungeonTeamInfo(packet.Get<uint>(0), packet.Get<TeamInfo>(new TeamInfo()));
                                }
                                break;
                            case EIsTeam.Single:
                            default:
                                break;
                        }
                        #endregion
                        instantiate = UIs.GetUI<UIDungeonTeam>();
                        if (instantiate)
                        {

                            if (instantiate.isVisible)
                            {
                                instantiate.UpdateTeam();
                                instantiate.UpdateActivity(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                            }
                            else
                            {
                                UIs.OpenUI<UIDungeonTeam>(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
                            }
                        }
                        break;
                }
                break;
            case EActivity.GuildRobTransport:
                // The Guild singleton reads the rest of the packet; the window is opened only when
                // it exists but is hidden.
                Singleton<Guild>.Inst.ReciveRobHorseCarData(Singleton<Activity>.Inst.leftTimes, packet);
                UIGuildActivity_RobTransport robTransport = UIs.GetUI<UIGuildActivity_RobTransport>();
                if (robTransport && !UIs.Visible<UIGuildActivity_RobTransport>())
                {
                    UIs.OpenUI<UIGuildActivity_RobTransport>();
                }
                break;
            case EActivity.TreasureYang:
                // Two raw bytes are always read, even when no treasure UI exists.
                byte[] double_head = packet.GetBytes(2);
                UIDungeon ui_dungeon = UIs.GetUI<UIDungeon>();
                UIActivity_TreasureYang ui_treasure = UIs.GetUI<UIActivity_TreasureYang>();
                if (ui_treasure)
                {
                    if (ui_treasure.isVisible)
                    {
                        ui_treasure.UpdateUI(double_head);
                    }
                    else if (ui_dungeon && ui_dungeon.isVisible)
                    {
                        ui_dungeon.UpdateLeftTimes();
                    }
                    else
                    {
                        UIs.OpenUI<UIActivity_TreasureYang>(double_head);
                    }
                }
                break;
            case EActivity.BattleShip:
                UIBattleShip battleship = UIs.GetUI<UIBattleShip>();
                if (battleship)
                {
                    // The battleship UI reads the rest of the packet itself, and only when it
                    // exists.
                    battleship.OnReciveIsInJounry(Singleton<Activity>.Inst.leftTimes, packet);
                }
                break;
            case EActivity.WarriorStory:
                // The story singleton reads the payload before the UI is checked, so the data is
                // stored even without a window.
                Singleton<WarriorStory>.Inst.ReciveQueryWarriorStory(Singleton<Activity>.Inst.leftTimes, packet);
                UIWarriorStory story = UIs.GetUI<UIWarriorStory>();
                if (story && !UIs.Visible<UIWarriorStory>())
                {
                    UIs.OpenUI<UIWarriorStory>();
                }
                break;
            case EActivity.InfernoTrial:
                var startUI1 = UIs.GetUI<UIStageStart>();
                if (startUI1 == null || !startUI1.isVisible)
                {
                    // The five extra fields (ushort, bool, bool, byte, byte) are read left to
                    // right and only when the window opens. When it is already visible they stay
                    // unread.
                    UIs.OpenUI<UIStageStart>((byte)0, (byte)0, EStageDifficulty.None, Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes, packet.Get<ushort>(0), packet.Get<bool>(false), packet.Get<bool>(false), packet.Get<byte>(0), packet.Get<byte>(0));
                }
                else
                {
                    startUI1.UpdateTimes(Singleton<Activity>.Inst.leftTimes);
                }
                break;
            case EActivity.PVPRoom:
                UIActivity_PVPRoom chooseRoom = UIs.GetUI<UIActivity_PVPRoom>();
                if (chooseRoom != null)
                {
                    // Replaces the room list. Each room is its id, owner name and started flag,
                    // then a count of mates, each with career, weapon item id and level.
                    chooseRoom.roomList.Clear();
                    byte roomCount = packet.Get<byte>(0);
                    for (int i = 0; i < roomCount; i++)
                    {
                        PVPRoomSimpleInfo room = new PVPRoomSimpleInfo();
                        room.roomId = packet.Get<byte>(0);
                        room.ownerName = packet.Get<string>(string.Empty);
                        room.started = packet.Get<bool>(false);
                        byte mateCount = packet.Get<byte>(0);
                        for (int j = 0; j < mateCount; j++)
                        {
                            SimpleTeamMate mate = new SimpleTeamMate();
                            mate.career = packet.Get<ECareer>(0);
                            ushort weaponId = packet.Get<ushort>(0);
                            mate.weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponId]) : EWeapon.None;
                            mate.level = packet.Get<ushort>(0);
                            room.mates.Add(mate);
                        }
                        chooseRoom.roomList.Add(room);
                    }
                    // The team window is closed before the room list is shown.
                    UIs.CloseUI<UIDungeonTeam>();
                    if (chooseRoom.isVisible)
                    {
                        chooseRoom.UpdateUI(true, false);
                    }
                    else
                    {
                        UIs.OpenUI<UIActivity_PVPRoom>(true);
                    }
                }
                break;
            case EActivity.PVP33:
                UIActivity_3V3 pvp3 = UIs.GetUI<UIActivity_3V3>();
                if (pvp3 != null)
                {
                    UIActivity_3V3.EState s = UIActivity_3V3.EState.None;
                    byte pvp3SceneInfoState = packet.Get<byte>(0);
                    // Cleared for every state, so Joined and Ended leave the team empty.
                    pvp3.teamMates.Clear();
                    switch ((EPvp3SceneInfoState)pvp3SceneInfoState)
                    {
                        case EPvp3SceneInfoState.JoinedAndPairing:
                            ushort joinTime = packet.Get<ushort>(0);
                            // Order inside JoinedAndPairing: join time, deploy index, total count,
                            // win count, then a count of mates.
                            Singleton<Warrior>.Inst.deployIndex = packet.Get<byte>(0);
                            pvp3.totalCount = packet.Get<byte>(0);
                            pvp3.winCount = packet.Get<byte>(0);
                            byte quantity = packet.Get<byte>(0);
                            for (int i = 0; i < quantity; i++)
                            {
                                TeamMate mate = new TeamMate();
                                mate.ready = packet.Get<bool>(false);
                                mate.name = packet.Get<string>(string.Empty);
                                mate.score = packet.Get<uint>(0);
                                mate.career = packet.Get<ECareer>(0);
                                ushort weaponId = packet.Get<ushort>(0);
                                mate.weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponId]) : EWeapon.None;
                                pvp3.teamMates.Add(mate);
                            }
                            s = UIActivity_3V3.EState.Joined;
                            // A join time above 0 means pairing has begun. pairStartTime is
                            // serverDateTime plus that many seconds; for example, 45 gives 45
                            // seconds later and the state Pairing. At 0 the state stays Joined.
                            if (joinTime > 0)
                            {
                                pvp3.pairStartTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(joinTime);
                                s = UIActivity_3V3.EState.Pairing;
                            }
                            break;
                        case EPvp3SceneInfoState.Joined:
                            s = UIActivity_3V3.EState.Joined;
                            break;
                        case EPvp3SceneInfoState.Ended:
                            UIs.AddCenterMessage(Text.Get(TextForMat.ActivityEnd_38452));
                            // Ended returns before the town UI is cleared or the state is set.
                            return;
                        // Unknown states leave s at None, which is still assigned below.
                        default:
                            break;
                    }
                    UIs.ClearTownUI();
                    UIs.CloseUI<UIDungeonTeam>();
                    pvp3.state = s;
                    if (pvp3.isVisible)
                    {
                        pvp3.UpdateUI(false);
                    }
                    else
                    {
                        UIs.OpenUI<UIActivity_3V3>();
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 活动次数信息全表
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_020_003(Packet packet)
    {
        // Replaces the whole table with 40 bytes, one count per activity slot, then refreshes the
        // red dots tied to activities.
        Singleton<Activity>.Inst.activityTimes = packet.GetBytes(40);
        Role r = Singleton<Role>.Inst;
        r.UpdateRedDot(EUIFunction.Activity);
        r.UpdateRedDot(EUIFunction.TreasureYang);
        r.UpdateRedDot(EUIFunction.BattleShip);
        r.UpdateRedDot(EUIFunction.Warriorstory);
        Singleton<Guild>.Inst.UpdateRobTransportActivityCount();
    }
    /// <summary>
    /// 活动次数信息单条
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_020_004(Packet packet)
    {
        byte index = packet.Get<byte>(0);
        // The index is 1-based. 1 writes slot 0 and 40 writes slot 39; 0 or anything above 40 is
        // ignored.
        if (index == 0 || index > 40) return;
        Singleton<Activity>.Inst.activityTimes[index - 1] = packet.Get<byte>(0);
        Role r = Singleton<Role>.Inst;
        r.UpdateRedDot(EUIFunction.Activity);
        r.UpdateRedDot(EUIFunction.TreasureYang);
        r.UpdateRedDot(EUIFunction.BattleShip);
        r.UpdateRedDot(EUIFunction.Warriorstory);
    }

    public void Protocol_020_005(Packet packet)
    {
        // The reward layout is read and shown by the shared helper.
        UIGetItemBox.RecieveAndShowReward(EOpenUI.UI, Text.Get(TextForMat.ReceiveReward_38875), ref packet);
    }

    public void Protocol_020_020(Packet packet)
    {
        byte success = packet.Get<byte>(0);
        switch ((EProtocolReqDealWithStageType)success)
        {
            case EProtocolReqDealWithStageType.ResetDunTimes:
                // Both calls read from the same packet in turn, so the dungeon reset rewards must
                // come before the activity reset rewards.
                UIGetItemBox.RecieveAndShowReward(EOpenUI.WaitUI, Text.Get(TextForMat.DunTimesReset_38688), ref packet);
                UIGetItemBox.RecieveAndShowReward(EOpenUI.WaitUI, Text.Get(TextForMat.ActivityTimesReset_38680), ref packet);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 领取黑板活动排名奖励
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_020_030(Packet packet)
    {
        // Only GetReward carries a reward record; other values read nothing more.
        byte success = packet.Get<byte>(0);
        switch ((EProtocolReqGetRankReward)success)
        {
            case EProtocolReqGetRankReward.GetReward:
                RewardData[] rewards = new RewardData[1];
                rewards[0] = packet.Get<RewardData>(rewards[0]);
                UIs.OpenWaitUI<UIGetItemBox>(Text.Get(TextForMat.ReceiveReward_674), string.Empty, rewards);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 推送黑板活动个人领取的排名奖励次数
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_020_031(Packet packet)
    {
        UIActivity_BlackBoard board = UIs.GetUI<UIActivity_BlackBoard>();
        // Without the blackboard UI the count is dropped and left unread.
        if (board == null) return;

        board.currentRankRewardCount = packet.Get<uint>(0);
        // The count is stored even when the board is hidden; only a visible board redraws it.
        if (board.isVisible) board.UpdateRankRewardCount();
    }
}

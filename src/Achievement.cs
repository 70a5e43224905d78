/*
 * Tracks achievement progress per kind, two bit arrays of done and reward flags indexed by
 * achievement id, and checkList, the ids still waiting to be completed grouped by condition kind.
 * The bulk SetDoneFlag(byte[]) rebuilds checkList from the done bits, so CheckDone only finds
 * candidates after that call. SetProgress stores a value and then calls CheckDone for that kind.
 * CheckDone tests each waiting id against its table parameters and calls SendDone for every one
 * that is satisfied. The single-id SetDoneFlag sets the bit, removes the id from checkList and
 * refreshes UIs, the red dot and the teach check, and the red-dot queries read all three
 * structures.
 */
using System;
using System.Collections.Generic;

public class Achievement : Singleton<Achievement>
{
    #region 法

     #region 使用中
    public uint GetProgress(EAchievement kind)
    {
        // Kinds that were never set read as 0, so a threshold achievement with an unset progress
        // passes only when its parameter[0] is 0.
        return progress.ContainsKey(kind) ? progress[kind] : 0;
    }

    public void SetProgress(EAchievement kind, uint value)
    {
        // The new value replaces the stored one and is not added to it, so callers pass the
        // running total.
        if (!progress.ContainsKey(kind))
            progress.Add(kind, value);
        else
            progress[kind] = value;

        // Re-evaluated after the store so GetProgress inside CheckDone already sees the new value;
        // no parameter is passed, which suits kinds that read progress or game state instead of
        // the argument.
        CheckDone(kind);

        UIAchievement ui = UIs.GetUI<UIAchievement>();
        // The achievement window refreshes only while visible, but the limit-reward window below
        // refreshes whenever it exists.
        if (ui != null && ui.isVisible)
            ui.UpdateUI();

        UILimitReward ui2 = UIs.GetUI<UILimitReward>();
        if (ui2 != null)
            ui2.UpdateUI();
    }

    public bool GetDoneFlag(ushort achievementId)
    {
        // Ids missing from the achievement table read as not done whatever the bit array holds.
        if (!Singleton<Data>.Inst.achievementData.ContainsKey(achievementId))
            return false;
        return Function.GetFlag(doneFlag, achievementId);
    }

    public void SetDoneFlag(ushort achievementId)
    {
        AchievementData data;
        if (!Singleton<Data>.Inst.achievementData.TryGetValue(achievementId, out data))
            return;

        doneFlag = Function.SetFlag(doneFlag, achievementId, true);
        // Dropping the id from its waiting set keeps CheckDone from calling SendDone for it again;
        // the ContainsKey guard covers a kind whose set was never created.
        if (checkList.ContainsKey(data.conditionKind) && checkList[data.conditionKind].Contains(achievementId))
            checkList[data.conditionKind].Remove(achievementId);

        // Limit-reward achievements skip the popup message but still refresh UILimitReward below.
        if (!IsLimitReward(data.tagKind))
        {
            UIs.AddAchievementMessage(achievementId);
        }

        UIAchievement ui = UIs.GetUI<UIAchievement>();
        if (ui != null && ui.isVisible)
            ui.UpdateUI();

        UILimitReward ui4 = UIs.GetUI<UILimitReward>();
        if (ui4 != null)
            ui4.UpdateUI();

        // The red dot and teach check run after the flag is stored, so they see the id as done.
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Achievement);
        Singleton<Teach>.Inst.CheckTeach(ETeachKind.GetAchievementFlag, achievementId);
    }

    public void SetDoneFlag(byte[] value)
    {
        // Bulk load replaces the whole done array and then rebuilds checkList from it. Every table
        // achievement whose done bit is clear goes into the set for its condition kind; for
        // example, if ids 5 and 6 are PlayerLv and only 5 is done, checkList[PlayerLv] becomes
        // {6}.
        doneFlag = value;

        // Cleared first so that ids from an earlier load that are now done don't stay waiting.
        checkList.Clear();
        foreach (AchievementData data in Singleton<Data>.Inst.achievementData.Values)
        {
            if (Function.GetFlag(doneFlag, data.Id))
                continue;
            if (!checkList.ContainsKey(data.conditionKind))
                checkList.Add(data.conditionKind, new HashSet<ushort>());
            if (!checkList[data.conditionKind].Contains(data.Id))
                checkList[data.conditionKind].Add(data.Id);
        }
    }

    public bool GetRewardFlag(ushort achievementId)
    {
        if (!Singleton<Data>.Inst.achievementData.ContainsKey(achievementId))
            return false;
        // Same table guard as GetDoneFlag: unknown ids read as not rewarded.
        return Function.GetFlag(rewardFlag, achievementId);
    }

    public void SetRewardFlag(ushort achievementId)
    {
        if (!Singleton<Data>.Inst.achievementData.ContainsKey(achievementId))
            return;
        // Unlike SetDoneFlag, marking a reward leaves checkList alone and shows no message and
        // runs no teach check.
        rewardFlag = Function.SetFlag(rewardFlag, achievementId, true);

        UIAchievement ui = UIs.GetUI<UIAchievement>();
        if (ui != null && ui.isVisible)
            ui.UpdateUI();

        UILimitReward ui4 = UIs.GetUI<UILimitReward>();
        if (ui4 != null)
            ui4.UpdateUI();

        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Achievement);
    }

    public void SetRewardFlag(byte[] value)
    {
        // Bulk load of reward bits only; no UI or red dot is refreshed here.
        rewardFlag = value;
    }
    #endregion

    #region 檢查
    // 用來檢查該成就達成項目的條件是否符合
    public void CheckDone(EAchievement kind, object parameter = null)
    {
        // A kind with no waiting set, or an empty one, has nothing left to test.
        if (!checkList.ContainsKey(kind))
            return;
        if (checkList[kind].Count == 0)
            return;

        // The loops iterate this snapshot, so the set can change (SetDoneFlag removes ids) without
        // breaking the enumeration.
        ushort[] copyHashSet = new ushort[checkList[kind].Count];
        checkList[kind].CopyTo(copyHashSet);

        uint value = 0;
        uint value2 = 0;
        bool done = false;
        // Each group picks its own test; kinds not listed fall to default and send nothing.
        switch (kind)
        {
            case EAchievement.PlayerLv:
            case EAchievement.WarriorCount:
            case EAchievement.MoneyCount:
            case EAchievement.CashCount:
            case EAchievement.FriendCount:
            case EAchievement.GuildLv:
            case EAchievement.InnLv:
            case EAchievement.VipLv:
            case EAchievement.KillCount:
            case EAchievement.DeadCount:
            case EAchievement.GirlCount:
            case EAchievement.ShippingCount:
            case EAchievement.GuildScoreCount:
            case EAchievement.ComboCount:
            case EAchievement.ContinuosLogin:
            case EAchievement.DeployScore:
            case EAchievement.Workout:
            case EAchievement.Martial:
            case EAchievement.InfernoTrial:
                // Threshold kinds are done when progress is at least parameter[0]; with progress
                // 30, achievements needing 10 and 30 are sent and one needing 50 is not.
                value = GetProgress(kind);
                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    done = value >= data.parameter[0];
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.BlackBoardRank:
            case EAchievement.PVPRank:
                value = GetProgress(kind);
                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    // Rank kinds treat lower as better and 0 as unranked; rank 3 meets
                    // requirements 10 and 3 but not 1, and rank 0 meets none.
                    done = value > 0 && value <= data.parameter[0];
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.DungeonFlag:
                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    // Every non-zero parameter must be a set dungeon flag; zero slots are skipped,
                    // so an achievement whose parameters are all zero is done at once.
                    done = true;
                    for (int j = 0; j < data.parameter.Length; j++)
                    {
                        if (data.parameter[j] == 0)
                            continue;
                        if (!Function.GetFlag(Singleton<Dungeon>.Inst.dungeonFlag, (int)data.parameter[j]))
                        {
                            done = false;
                            break;
                        }
                    }
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.HaveNpcId:
                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    done = true;
                    for (int j = 0; j < data.parameter.Length; j++)
                    {
                        if (data.parameter[j] == 0)
                            continue;
                        // A warrior index of 0 counts as not owned and fails the achievement.
                        if (Singleton<Warrior>.Inst.GetWarriorIndex((ushort)data.parameter[j]) == 0)
                        {
                            done = false;
                            break;
                        }
                    }
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.GearRank:
                value = 0;
                value2 = 0;
                // Walks slots Weapon to Badge of warrior 0; value holds the shared item color plus
                // one, so 0 means no slot has been read yet. An unknown item or a color that
                // differs from earlier slots returns without sending anything.
                for (int i = (int)EGear.Weapon; i <= (int)EGear.Badge; i++)
                {
                    ItemSaveData itemSaveData = Gear.GetWarriorGear(0, (EGear)(byte)i);
                    ushort itemId = itemSaveData.itemId;
                    if (!Singleton<Data>.Inst.itemData.ContainsKey(itemId))
                        return;
                    if (value != 0)
                    {
                        if (value != (uint)Singleton<Data>.Inst.itemData[itemId].color + 1)
                            return;
                    }

                    // value2 becomes rank plus one while all ranks agree and uint.MaxValue once
                    // they differ; with ranks 1, 1 and 2 it ends at MaxValue, so an achievement
                    // with parameter[1] 0 can pass but one requiring a rank cannot.
                    if (value2 != 0 && value2 != (uint)itemSaveData.rank + 1)
                        value2 = uint.MaxValue;
                    else
                        value2 = (uint)itemSaveData.rank + 1;

                    value = (uint)Singleton<Data>.Inst.itemData[itemId].color + 1;
                }

                if (value == 0)
                    return;

                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    // Example: every slot color 2 gives value 3, so an achievement {3, 0} is sent
                    // whatever the ranks are.
                    done = value == data.parameter[0] && (data.parameter[1] == 0 || data.parameter[1] == value2);
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.PassStageByGear:
                value = 0;
                // Filled slots must all share one color, and an empty slot after a filled one
                // returns; value ends as that color plus one, or 0 when no slot is filled.
                for (int i = (int)EGear.Weapon; i <= (int)EGear.Badge; i++)
                {
                    ushort itemId = Gear.GetWarriorGear(0, (EGear)(byte)i).itemId;
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemId))
                    {
                        if (value != 0)
                        {
                            if (value != (uint)Singleton<Data>.Inst.itemData[itemId].color + 1)
                                return;
                        }
                        value = (uint)Singleton<Data>.Inst.itemData[itemId].color + 1;
                    }
                    else
                    {
                        if (value != 0)
                            return;
                        value = 0;
                    }
                }

                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    // Callers must pass a boxed ushort here, since unboxing null or another type
                    // throws; it has to equal parameter[1] before the color test against
                    // parameter[0] runs.
                    if ((ushort)parameter != data.parameter[1])
                        continue;
                    done = value == data.parameter[0];
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.CashGearItemId:
                // Passes when either PVP gear slot of warrior 0 holds the item id in parameter[0].
                value = Gear.GetWarriorGear(0, EGear.PVPGear1).itemId;
                value2 = Gear.GetWarriorGear(0, EGear.PVPGear2).itemId;
                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    done = value == data.parameter[0] || value2 == data.parameter[0];
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.CommonFlag:
                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    done = true;
                    for (int j = 0; j < data.parameter.Length; j++)
                    {
                        if (data.parameter[j] == 0)
                            continue;
                        // Same all-flags rule as DungeonFlag, read from the role's common flags.
                        if (!Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)data.parameter[j]))
                        {
                            done = false;
                            break;
                        }
                    }
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            case EAchievement.EventFlag:
                for (int i = 0; i < copyHashSet.Length; i++)
                {
                    AchievementData data;
                    if (!Singleton<Data>.Inst.achievementData.TryGetValue(copyHashSet[i], out data))
                        continue;
                    done = true;
                    for (int j = 0; j < data.parameter.Length; j++)
                    {
                        // Parameters of 0 or above 65535 are skipped, and ids missing from the
                        // mission table are skipped too, so they count as satisfied; each
                        // remaining mission's event flag must be set.
                        if (data.parameter[j] == 0 || data.parameter[j] > 65535)
                            continue;
                        MissionData data2;
                        if (!Singleton<Data>.Inst.missionData.TryGetValue((ushort)data.parameter[j], out data2))
                            continue;
                        if (!Singleton<Mission>.Inst.GetEventMissionFlag(data2.isDailyFlag, data2.flagId))
                        {
                            done = false;
                            break;
                        }
                    }
                    if (done)
                        SendDone(copyHashSet[i]);
                }
                break;
            default:
                break;
        }
    }

    public void SendDone(ushort achievementId)
    {
        // The shared send buffer is cleared first so the packet carries only this id; the done bit
        // is set later by SetDoneFlag, not here.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(achievementId);
        ClientSocket.Send(17, 1, ClientSocket.sendPacket);
    }
    #endregion
    #endregion

    #region 功能
    public bool AchieveRankHaveRedDot()
    {
        // Once rank reaches 11 there is no rank red dot, and Consts.AchievementRank_Require is not
        // read.
        if (rank >= 11)
            return false;
        int count = 0;
        // Counts non-limit-reward achievements that are not waiting in checkList, which after a
        // bulk load means done ones, since a kind with no set has every id done. With a
        // requirement of 20 at the current rank, 20 such achievements light the dot.
        foreach(KeyValuePair<ushort,AchievementData> kv in Singleton<Data>.Inst.achievementData)
        {
            if (IsLimitReward(kv.Value.tagKind)) continue;
            if(checkList.ContainsKey(kv.Value.conditionKind))
            {
                if(checkList[kv.Value.conditionKind].Contains(kv.Key))
                {
                    continue;
                }
            }
            ++count;
        }
        
        if (count >= Consts.AchievementRank_Require[rank])
            return true;
        return false;
    }

    public bool AchieveHaveRedDot()
    {
        // Rebuilt on each call: one entry per tag that has at least one done, unclaimed,
        // non-limit-reward achievement.
        redDotHash.Clear();
        foreach (AchievementData data in Singleton<Data>.Inst.achievementData.Values)
        {
            if (redDotHash.Contains(data.tagKind)) continue;
            if (!Function.GetFlag(doneFlag, data.Id)) continue;
            if (Function.GetFlag(rewardFlag, data.Id)) continue;
            if (IsLimitReward(data.tagKind)) continue;
            redDotHash.Add(data.tagKind);
            
        }
        // Checked after the set is filled, so redDotHash is current even when the rank dot decides
        // the result.
        if (AchieveRankHaveRedDot())
            return true;
        return redDotHash.Count > 0;
    }
    
    public bool IsLimitReward(EAchievementTag kind)
    {
        // These four tags form the limit-reward group that the achievement list and red dots leave
        // out.
        return GUtil.In(kind, EAchievementTag.LimitReward_Lv, EAchievementTag.LimitReward_Power, EAchievementTag.LimitReward_Build, EAchievementTag.LimitReward_Martial);
    }
    #endregion

    #region 成員

    /// <summary>
    /// Tags with unclaimed rewards, refilled by AchieveHaveRedDot.
    /// </summary>
    public HashSet<EAchievementTag> redDotHash = new HashSet<EAchievementTag>();

    public byte rank; //成就等級
    /// <summary>
    /// Bit arrays read and written through Function.GetFlag and SetFlag with the achievement id as
    /// the index; the bulk setters replace them whole.
    /// </summary>
    byte[] doneFlag = new byte[125];
    byte[] rewardFlag = new byte[125];
    Dictionary<EAchievement, uint> progress = new Dictionary<EAchievement, uint>(EAchievementComparer.comparer);
    /// <summary>
    /// Achievement ids not yet done, grouped by condition kind; CheckDone reads it and both
    /// SetDoneFlag overloads write it.
    /// </summary>
    Dictionary<EAchievement, HashSet<ushort>> checkList = new Dictionary<EAchievement, HashSet<ushort>>(EAchievementComparer.comparer);
    #endregion
}

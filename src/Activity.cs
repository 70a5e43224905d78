/*
 * Decides whether activities get a red dot and whether the player may take part, using the
 * activity table, guild state, role level, server time and the use counters in activityTimes,
 * indexed by saveIndex minus one. The parameterless HaveRedDot scans tagged activities and stops
 * at the first that qualifies. The per-id overload also writes the guild's remaining rob count for
 * GuildRobTransport. CheckActivity runs the same gates in order, can show a message for the first
 * that fails, and can also require bag space and items. Kind lookups return the first matching id
 * or all of them.
 */
using System.Collections.Generic;

public class Activity : Singleton<Activity>
{
    #region 法
    public bool HaveRedDot(ushort activityId)
    {
        ActivityData data;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out data))
        {
            return false;
        }

        if (data.activityKind == EActivity.None) return false;

        // This kind never shows its own dot; it stores the remaining uses, clamped at 0, in
        // Guild.leftRobCount and refreshes the guild red dot. With timesLimit 3 and one use, 2 is
        // stored. saveIndex is read before the range check below, so this kind needs a saveIndex
        // from 1 to 40.
        if (data.activityKind == EActivity.GuildRobTransport)
        {
            int num = data.timesLimit - Singleton<Activity>.Inst.activityTimes[data.saveIndex - 1];
            if (num <= 0)
            {
                Singleton<Guild>.Inst.leftRobCount = 0;
            }
            else
            {
                Singleton<Guild>.Inst.leftRobCount = (byte)num;
            }
            Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
            return false;
        }
        
        // Guild-tagged activities also need a guild and an open Hotel guild activity.
        if (data.tagKind == EActivityTag.Guild)
        {
            if (!Singleton<Guild>.Inst.haveGuild || !Singleton<Guild>.Inst.GuildActivityIsOpen(EGuildActivity.Hotel))
                return false;
        }

        if (data.guildLv > 0)
        {
            if (!Singleton<Guild>.Inst.haveGuild || Singleton<Guild>.Inst.playerGuildData.GuildLv < data.guildLv)
                return false;
        }
        if (Singleton<Role>.Inst.roleData.level < data.requireLv)
            return false;
        if (!data.CheckInTime(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime))
            return false;
        // saveIndex counts from 1; 0 means no counter, and the dot lasts until the used count
        // reaches timesLimit.
        if (data.saveIndex == 0 || data.saveIndex > activityTimes.Length)
            return false;
        if ((activityTimes[data.saveIndex - 1] >= data.timesLimit))
            return false;
        return true;
    }

    public bool HaveRedDot()
    {
        foreach (ushort activityId in Singleton<Data>.Inst.activityData.Keys)
        {
            ActivityData t = Singleton<Data>.Inst.activityData[activityId];
            // Activities with tag 0 never add a red dot.
            if (t.tagKind == 0) continue;
            if (HaveRedDot(activityId))
                return true;
        }
        return false;
    }
    
    public bool CheckActivity(ushort activityId, bool checkItem, out List<TryItemData> tryItemData, bool showMessage = true, bool checkBagSpace = false)
    {
        // Set before any return so callers always get a list; it is empty unless Get_TryBagList
        // fills it.
        tryItemData = new List<TryItemData>();
        ActivityData data;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out data))
        {
            return false;
        }

        if (checkBagSpace)
        {
            // The bag-space check fails with no message of its own.
            if (!Singleton<Bag>.Inst.CheckBag(1))
            {
                return false;
            }
        }

        if (data.guildLv > 0)
        {
            if (!Singleton<Guild>.Inst.haveGuild || Singleton<Guild>.Inst.playerGuildData.GuildLv < data.guildLv)
            {
                if (showMessage)
                    UIs.AddCenterMessage(Text.Get(38415));
                return false;
            }
        }

        // Level failure shows the same text as the guild-level failure above.
        if (Singleton<Role>.Inst.roleData.level < data.requireLv)
        {
            if (showMessage)
                UIs.AddCenterMessage(Text.Get(38415));
            return false;
        }
        
        if (!data.CheckInTime(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime))
        {
            if (showMessage)
                UIs.AddCenterMessage(Text.Get(38413));
            return false;
        }
        
        if (checkItem && !Singleton<Bag>.Inst.Get_TryBagList(data.requireItemId, data.requireItemCount, out tryItemData))
        {
            // The missing-item dialog opens only for items in the item table; otherwise the call
            // just returns false.
            if (showMessage && Singleton<Data>.Inst.itemData.ContainsKey(data.requireItemId))
                UIs.OpenUI<UICheckBox>(Text.Get(38579), string.Format(Text.Get(38580), Function.GetItemName(data.requireItemId, false), data.requireItemCount), Text.Get(801));
            return false;
        }

        return true;
    }

    public List<ushort> GetGetActivityIds(EActivity aActivityKind)
    {
        List<ushort> result = new List<ushort>();
        foreach (ActivityData activityData in Singleton<Data>.Inst.activityData.Values)
        {
            if (activityData.activityKind == aActivityKind)
            {
                result.Add(activityData.Id);
            }
        }
        return result;
    }

    public ushort GetActivityId(EActivity aActivityKind)
    {
        // Returns the first match in dictionary enumeration order, or 0 when none matches; use
        // GetGetActivityIds to get every match.
        ushort result = 0;
        foreach (ActivityData activityData in Singleton<Data>.Inst.activityData.Values)
        {
            if (activityData.activityKind == aActivityKind)
            {
                result = activityData.Id;
                break;
            }
        }
        return result;
    }
    
    public EActivity GetActivityKind(ushort activityId)
    {
        return Singleton<Data>.Inst.activityData.ContainsKey(activityId)?
            Singleton<Data>.Inst.activityData[activityId].activityKind:
            EActivity.None;
    }
    #endregion

    #region 成員
    public ushort activityId;
    public byte leftTimes;
    /// <summary>
    /// Use counters per activity slot; the slot for an activity is its saveIndex minus one.
    /// </summary>
    public byte[] activityTimes = new byte[40];
    #endregion
}

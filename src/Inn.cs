/*
 * Keeps the inn state in one singleton: the customer list, playerInn and friendInn, owned beauties
 * keyed by npc id, and the daily talk and gift limits. The packet handlers GetPlayerInn,
 * GetInnCustomList, DeleteCustom and GetCustomReward read values in a fixed order from server
 * packets into this state. Query methods work out slots, skills, red dots and attribute bonuses
 * from that state and from the static tables in Data. A beauty's CharmStar picks a skill id, the
 * skill's attribute entries give its effects, and a BeautyValueAdd entry scales both displayed and
 * summed stats. GUtil adds generic helpers for set membership, bit flags and index bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Inn:Singleton<Inn>
{
    /// <summary>
    /// Current customers, filled by GetInnCustomList and looked up by their Index field (not their
    /// list position) in DeleteCustom.
    /// </summary>
    public List<InnComstomData> innCostomList = new List<InnComstomData>();
    /// <summary>
    /// Set by GetPlayerInn; HaveRedDot and IsInnTabHaveRedDot check it directly.
    /// </summary>
    public bool haveNewFriendCome;
    public List<FriendComeSave> myInnFriedCome = new List<FriendComeSave>();
    public List<FriendSaveData> innFriendList = new List<FriendSaveData>();
    public InnInfoData playerInn = new InnInfoData();
    public InnInfoData friendInn = new InnInfoData();
    public BeautySlot beautySlot = new BeautySlot();
    public List<byte> useFoodIndex = new List<byte>();
    public byte coinFront;
    public ushort unEquiptbeautyId;
    public ushort originallyEquiptbeautyId;
    /// <summary>
    /// Owned beauties keyed by npc id; a Star above zero counts as owned, and Star 20 is treated as
    /// the full cap by IsBeautyFeelFull, CanTalk and UpdateAddAttribute.
    /// </summary>
    public Dictionary<ushort, BeautySaveData> beautyData = new Dictionary<ushort, BeautySaveData>();   
    /// <summary>
    /// Guards InitBeautyTalk so the talk id lists are built once; Reset does not clear it, so the
    /// lists persist across resets.
    /// </summary>
    public bool initTalk;
    public List<ushort> beautyTalkOptionId = new List<ushort>();
    public List<ushort> beautyRespondId = new List<ushort>();
    public ushort kissNum;
    public bool innBeautyOpen;
    /// <summary>
    /// Filled by InitInnInLogin from the sell table; CanTalk compares it with UIInn.talkNum.
    /// </summary>
    public int dailyTalk_Max;
    public int dailyGift_Max;
    /// <summary>
    /// Clears per-session state and reverts the flags, so the next login's packets fill fresh
    /// containers; dailyTalk_Max, dailyGift_Max and the talk lists are kept.
    /// </summary>
    public void Reset()
    {
        innCostomList.Clear();
        useFoodIndex.Clear();
        playerInn = new InnInfoData();
        haveNewFriendCome = false; 
        myInnFriedCome = new List<FriendComeSave>();
        friendInn = new InnInfoData();
        beautySlot = new BeautySlot();
        coinFront = 0;
        beautyData = new Dictionary<ushort, BeautySaveData>();
        kissNum = 0;
        isDelayOpenReward = false;
        isDelegateOpen = false;
        innBeautyOpen = false;
        beautySlot = new BeautySlot();
        originallyEquiptbeautyId = 0;
        addAttribute = new Dictionary<EFightFormulaAttribute, int>();
    }
    /// <summary>
    /// Clears the daily customer count and list; when the inn UI is visible it also opens a check
    /// box, closes the inn sub-windows and redraws info, customers and red dots so the screen
    /// matches the cleared data.
    /// </summary>
    public void DailyReset()
    {
        Singleton<Inn>.Inst.playerInn.GetCustomCount = 0;
        Singleton<Inn>.Inst.innCostomList.Clear();
        UIInn uiInn = UIs.GetUI<UIInn>();
        if (uiInn != null && uiInn.isVisible)
        {
            UIs.OpenWaitUI<UICheckBox>(Text.Get(50801), Text.Get(51376), Text.Get(801));
            uiInn.CloseAllInnWindow();
            uiInn.SetAllInnInfo();
            uiInn.UpdateCustom();
            uiInn.UpdateRedDot();
        }       
    }
    /// <summary>
    /// Reads the daily talk and gift caps from the sell table; if a row is missing, the matching
    /// field keeps its previous value.
    /// </summary>
    public void InitInnInLogin()
    {
        if (Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.FreeBeautyTalk))
        {
            dailyTalk_Max = Singleton<Data>.Inst.uiSellData[EUISell.FreeBeautyTalk].buyLimit;
        }
        if (Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.BeautySendGift))
        {
            dailyGift_Max = Singleton<Data>.Inst.uiSellData[EUISell.BeautySendGift].buyLimit;
        }
    }
    /// <summary>
    /// Splits the talk table into option ids (kind 1) and response ids (kind 2); entries of any
    /// other kind are skipped.
    /// </summary>
    public void InitBeautyTalk()
    {       
        if (initTalk == true)
        {
            return;
        }
        beautyTalkOptionId.Clear();
        beautyRespondId.Clear();
        for (int i = 0; i < Singleton<Data>.Inst.beautyTalkData.Length; i++)
        {
            if (Singleton<Data>.Inst.beautyTalkData[i].kind == 1)
            {
                beautyTalkOptionId.Add(Singleton<Data>.Inst.beautyTalkData[i].Id);
            }
            else if (Singleton<Data>.Inst.beautyTalkData[i].kind == 2)
            {
                beautyRespondId.Add(Singleton<Data>.Inst.beautyTalkData[i].Id);
            }
        }
        initTalk = true;
    }
    /// <summary>
    /// Linear search over the talk table with no early break, so if ids repeat the last match is
    /// returned; when nothing matches, the result is false and the out value is a new default
    /// instance.
    /// </summary>
    public bool TryBeautyTalkData(ushort talkId, out BeautyTalkData beautyTalkData)
    {
        bool result = false;
        beautyTalkData = new BeautyTalkData();
        for (int i = 0; i < Singleton<Data>.Inst.beautyTalkData.Length; i++)
        {
            if (talkId == Singleton<Data>.Inst.beautyTalkData[i].Id)
            {
                result = true;
                beautyTalkData = Singleton<Data>.Inst.beautyTalkData[i];
            }
        }
        return result;
    }
    /// <summary>
    /// Fixed lookup for charm levels 1 to 6; any other level yields 0.
    /// </summary>
    public uint GetCharmExp(byte lv)
    {
        switch (lv)
        {
            case 1:
                return 300;
            case 2:
                return 9000;
            case 3:
                return 18420;
            case 4:
                return 24000;
            case 5:
                return 30000;
            case 6:
                return 36000;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Levels 1 to 7 map to text entries; any other level yields an empty string.
    /// </summary>
    public string GetCharmText(byte lv)
    {
        switch (lv)
        {
            case 1:
                return Text.Get(50404);
            case 2:
                return Text.Get(50405);
            case 3:
                return Text.Get(50406);
            case 4:
                return Text.Get(50407);
            case 5:
                return Text.Get(50465);
            case 6:
                return Text.Get(50466);
            case 7:
                return Text.Get(50467);
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Fixed lookup for star levels 0 to 19; 20 and above yield 0.
    /// </summary>
    public uint GetStarExp(byte lv)
    {
        switch (lv)
        {
            case 0:
                return 500;
            case 1:
                return 550;
            case 2:
                return 600;
            case 3:
                return 650;
            case 4:
                return 700;
            case 5:
                return 800;
            case 6:
                return 950;
            case 7:
                return 1100;
            case 8:
                return 1300;
            case 9:
                return 1500;
            case 10:
                return 2000;
            case 11:
                return 3000;
            case 12:
                return 4000;
            case 13:
                return 5000;
            case 14:
                return 6000;
            case 15:
                return 8000;
            case 16:
                return 10000;
            case 17:
                return 12000;
            case 18:
                return 16000;
            case 19:
                return 20000;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Builds one "+text" line per nonzero growth stat. When the beauty's skill carries
    /// BeautyValueAdd, each stat becomes stat + stat * rate, truncated by the int cast; for
    /// example, attack 200 with a skill value of 150 (rate 0.15) shows 230.
    /// </summary>
    public string GetBeautyEffectStr(ushort beautyId, NpcGrowData data)
    {       
        string rateStr = string.Empty;
        double rate = 0;
        bool isHaveAdd = false;
        // The rate is computed once here and reused for every stat below.
        if (Singleton<Inn>.Inst.IsBeautyHaveExtraAttributeRate(beautyId, out rate))
        {
            isHaveAdd = true;
        }

        if (data.health != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.HpAdd, (int)(data.health + data.health * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.HpAdd, (int)(data.health)) + "\n";
            }
        }
        if (data.attack != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.PhysicalPowerAdd, (int)(data.attack + data.attack * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.PhysicalPowerAdd, (int)(data.attack)) + "\n";
            }
        }
        if (data.magic != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.MagicPowerAdd, (int)(data.magic + data.magic * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.MagicPowerAdd, (int)(data.magic)) + "\n";
            }
        }
        if (data.defense != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.DefenseAdd, (int)(data.defense + data.defense * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.DefenseAdd, (int)(data.defense)) + "\n";
            }
        }
        if (data.hitRate != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.HitRateAdd, (int)(data.hitRate + data.hitRate * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.HitRateAdd, data.hitRate) + "\n";
            }
        }
        if (data.dodgeRate != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.DodgeRateAdd, (int)(data.dodgeRate + data.dodgeRate * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.DodgeRateAdd, data.dodgeRate) + "\n";
            }
        }
        if (data.blockRate != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.BlockRateAdd, (int)(data.blockRate + data.blockRate * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.BlockRateAdd, data.blockRate) + "\n";
            }
        }
        if (data.antiBlockRate != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.AntiBlockRateAdd, (int)(data.antiBlockRate + data.antiBlockRate * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.AntiBlockRateAdd, data.antiBlockRate) + "\n";
            }
        }
        if (data.blockValue != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.BlockValueAdd, (int)(data.blockValue + data.blockValue * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.BlockValueAdd, data.blockValue) + "\n";
            }
        }
        if (data.criticalRate != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.CriticalRateAdd, (int)(data.criticalRate + data.criticalRate * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.CriticalRateAdd, data.criticalRate) + "\n";
            }
        }
        if (data.antiCriticalRate != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.AntiCriticalRateAdd, (int)(data.antiCriticalRate + data.antiCriticalRate * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.AntiCriticalRateAdd, data.antiCriticalRate) + "\n";
            }
        }
        if (data.criticalValue != 0)
        {
            if (isHaveAdd == true)
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.CriticalValueAdd, (int)(data.criticalValue + data.criticalValue * rate)) + "\n";
            }
            else
            {
                rateStr += "+" + Function.GetAttributeText(EAttribute.CriticalValueAdd, data.criticalValue) + "\n";
            }
        }
        return rateStr;
    }
    /// <summary>
    /// Lists each attribute of the skill whose kind is not None, with its value from the formula,
    /// one per line; if the skill is missing or has no such entries, a fallback text is returned.
    /// </summary>
    public string GetBeautySkillStr(ushort skillId)
    {
        string str = string.Empty;
        SkillData skillData;
        if (Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
        {
            for(int i=0;i<skillData.attributeAdd.Length;i++)
            {
                if(skillData.attributeAdd[i].kind!=EAttribute.None)
                {
                    int value = Function.GetFormulaResult(skillData.attributeAdd[i].value);
                    str += Function.GetAttributeText(skillData.attributeAdd[i].kind, value) + "\n";
                }
            }
        }
        if (string.IsNullOrEmpty(str))
        {
            str = Text.Get(50417);
        }
        return str;
    }
    /// <summary>
    /// Owned means present in beautyData with a Star above zero; an entry with Star 0 does not
    /// count.
    /// </summary>
    public bool IsHaveBeauty(ushort npcId)
    {
        if (!beautyData.ContainsKey(npcId))
        {
            return false;
        }
        if (beautyData[npcId].Star <= 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns a fresh default instance for unknown ids, so the caller gets a value rather than a
    /// lookup failure, but changes made to it are not stored.
    /// </summary>
    public BeautySaveData GetBeautyData(ushort npcId)
    {       
        if (!beautyData.ContainsKey(npcId))
        {
            return new BeautySaveData();
        }
        return beautyData[npcId];
    }
    /// <summary>
    /// Full at Star 20 or above; unknown ids are reported as not full.
    /// </summary>
    public bool IsBeautyFeelFull(ushort npcId)
    {
        if (!Singleton<Inn>.Inst.beautyData.ContainsKey(npcId))
        {
            return false;
        }
        if (Singleton<Inn>.Inst.beautyData[npcId].Star >= 20)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Precondition: npcId must be in beautyData, because the dictionary indexer throws for a
    /// missing key. Full at CharmStar 7 or above.
    /// </summary>
    public bool IsBeautyCharmFull(ushort npcId)
    {
        if (Singleton<Inn>.Inst.beautyData[npcId].CharmStar >= 7)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True as soon as any equipped beauty's current skill has an entry of the given kind.
    /// </summary>
    public bool IsEquipBeautyHaveAttribute(EAttribute effect)
    {
        bool result = false;
        for (int i = 0; i < playerInn.EquipBeauty.Count; i++)
        {
            ushort npcId = playerInn.EquipBeauty[i].beautyId;
            if (IsBeautyHaveAttribute(npcId, effect))
            {
                result = true;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Skill values are in thousandths: a summed BeautyValueAdd of 150 gives a rate of 0.15. The
    /// rate is 0 when the attribute is absent.
    /// </summary>
    public bool IsBeautyHaveExtraAttributeRate(ushort beautyId, out double rate)
    {
        bool result = false;
        rate = 0;
        if (IsBeautyHaveAttribute(beautyId, EAttribute.BeautyValueAdd))
        {
            int value = GetBeautyAttributeValue(beautyId, EAttribute.BeautyValueAdd);
            result = true;
            rate = value * 0.001; 
        }
        return result;
    }
    /// <summary>
    /// Looks only at the skill chosen by the beauty's current CharmStar; unknown beauties or skill
    /// ids give false.
    /// </summary>
    public bool IsBeautyHaveAttribute(ushort beautyId,EAttribute effect)
    {
        bool result = false;        
        if (!beautyData.ContainsKey(beautyId))
        {
            return result;
        }
        ushort skillId = GetBeautySkillId(beautyId, beautyData[beautyId].CharmStar);
        SkillData skillData;
        if (Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
        {
            for (int i = 0; i < skillData.attributeAdd.Length; i++)
            {
                if (skillData.attributeAdd[i].kind == effect)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Adds up every entry of the given kind in that skill, so two entries of 50 and 100 give 150;
    /// missing data gives 0.
    /// </summary>
    public int GetBeautyAttributeValue(ushort beautyId, EAttribute effect)
    {
        int result = 0;
        if (!beautyData.ContainsKey(beautyId))
        {
            return result;
        }
        ushort skillId = GetBeautySkillId(beautyId, beautyData[beautyId].CharmStar);
        SkillData skillData;
        if (Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
        {
            for (int i = 0; i < skillData.attributeAdd.Length; i++)
            {
                if (skillData.attributeAdd[i].kind == effect)
                {
                    int value = Function.GetFormulaResult(skillData.attributeAdd[i].value);
                    result += value;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// CharmStar 0 or 1 uses normalSkill; higher values index passiveSkill starting at 0, so
    /// CharmStar 2 reads passiveSkill[0] and CharmStar 7 reads passiveSkill[5]. The array must be
    /// long enough for the highest CharmStar in use.
    /// </summary>
    public ushort GetBeautySkillId(ushort beautyId,byte CharmStar)
    {
        ushort skillId = 0;        
        if (!Singleton<Data>.Inst.npcData.ContainsKey(beautyId))
        {
            return skillId;
        }
        NpcData npcData = Singleton<Data>.Inst.npcData[beautyId];
        if (CharmStar <= 1)
        {
            skillId = npcData.normalSkill;
        }
        else
        {
           skillId = npcData.passiveSkill[CharmStar - 2];
        }

        return skillId;
    }
    /// <summary>
    /// Overload on int: true if any equipped entry sits in this slot. The ushort overload below
    /// matches on beauty id instead.
    /// </summary>
    public bool IsEquipBeauty(int slotIdx)
    {
        bool result = false;
        for (int i = 0; i < playerInn.EquipBeauty.Count; i++)
        {
            if (slotIdx == playerInn.EquipBeauty[i].slot)
            {
                result = true;
                break;
            }
        }
        return result;
    }
    public bool IsEquipBeauty(ushort beautyId)
    {
        bool result = false;
        for (int i = 0; i < playerInn.EquipBeauty.Count; i++)
        {
            if (beautyId == playerInn.EquipBeauty[i].beautyId)
            {
                result = true;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Compares the inn level with the opening level of the first slot; when GetSlotOpenLv finds no
    /// row it returns -1, which any byte level passes.
    /// </summary>
    public bool IsCanEquipBeauty()
    {
        if (playerInn.Level >=GetSlotOpenLv(1))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns 0 when the slot is empty.
    /// </summary>
    public ushort GetEquipBeautyId(int slotIdx)
    {
        ushort id = 0;
        for (int i = 0; i < playerInn.EquipBeauty.Count; i++)
        {
            if (slotIdx == playerInn.EquipBeauty[i].slot)
            {
                id = playerInn.EquipBeauty[i].beautyId;
                break;
            }
        }
        return id;
    }
    /// <summary>
    /// Returns 0 when the beauty is not equipped, which is the same value as slot 0.
    /// </summary>
    public byte GetEquipBeautySlot(ushort beautyId)
    {
        byte slot = 0;
        for (int i = 0; i < playerInn.EquipBeauty.Count; i++)
        {
            if (beautyId == playerInn.EquipBeauty[i].beautyId)
            {
                slot = playerInn.EquipBeauty[i].slot;
                break;
            }
        }
        return slot;
    }
    /// <summary>
    /// Returns the Level of the first row, in dictionary enumeration order, whose BeautyGetNum
    /// reaches slotIdx; for example, rows giving 0, 1, 2 slots return the level of the second row
    /// for slot 1. Returns -1 when no row reaches it.
    /// </summary>
    public int GetSlotOpenLv(int slotIdx)
    {
        int lv = -1;
        foreach(var data in Singleton<Data>.Inst.spaOperateData.Values)
        {
            if (data.BeautyGetNum>=slotIdx)
            {
                lv = data.Level;
                break;
            }
        }
        return lv;
    }
    /// <summary>
    /// Uses the last row of the table as the slot total; Last() throws on an empty table.
    /// </summary>
    public int GetSlotOpenCount()
    {
        return Singleton<Data>.Inst.spaOperateData.Values.Last().BeautyGetNum;
    }
    /// <summary>
    /// Records which beauty sat in the slot before a change; if the slot is empty, the previous
    /// value is kept.
    /// </summary>
    public void SetOriginallyEquiptbeautyId(int slotIdx)
    {
        for(int i = 0; i < Singleton<Inn>.Inst.playerInn.EquipBeauty.Count; i++)
        {
            BeautySlot data = Singleton<Inn>.Inst.playerInn.EquipBeauty[i];
            if(data.slot==slotIdx)
            {
                originallyEquiptbeautyId = data.beautyId;
                break;
            }
        }
    }
    /// <summary>
    /// Reads a count byte, then index, kind and rarity for each customer, in that order. Entries
    /// are appended without clearing the list, so callers clear it first when the packet holds the
    /// full set.
    /// </summary>
    public void GetInnCustomList(Packet packet)
    {
        byte num = packet.Get<byte>(0);
        for (int i = 0; i < num; i++)
        {
            InnComstomData customData = new InnComstomData();
            customData.Index = packet.Get<byte>(0);
            customData.CostomKind = packet.Get<EInnCostom>(0);
            customData.ComstomRare = packet.Get<byte>(0);
            innCostomList.Add(customData);
        }
    }
    /// <summary>
    /// Removes the customer whose Index field equals the byte read; an unknown index is ignored.
    /// </summary>
    public void DeleteCustom(Packet packet)
    {
        byte useIndex = packet.Get<byte>(0);
        if (!HaveCustomIndex(useIndex))
        {
            return;
        }
        int idx = GetCustomIndex(useIndex);
        innCostomList.RemoveAt(idx);
    }
    /// <summary>
    /// The field order must match the server packet: level, develop value, title level, customer
    /// count, equipped slots with their count, hot spring count, visit count, then the new-friend
    /// flag. The red dot is refreshed last so it sees the new values.
    /// </summary>
    public void GetPlayerInn(Packet packet)
    {
        Singleton<Inn>.Inst.playerInn.Level = packet.Get<byte>(0);
        Singleton<Inn>.Inst.playerInn.Develope = packet.Get<uint>(0);
        Singleton<Inn>.Inst.playerInn.TitleLevel = packet.Get<byte>(0);
        Singleton<Inn>.Inst.playerInn.GetCustomCount = packet.Get<byte>(0);
        byte num = packet.Get<byte>(0);
        // Equipped entries are appended to the existing list, which Reset replaces by replacing
        // playerInn.
        for (int i = 0; i < num; i++)
        {
            BeautySlot beautySlot = new BeautySlot();
            beautySlot.slot = packet.Get<byte>(0);
            beautySlot.beautyId = packet.Get<ushort>(0);
            Singleton<Inn>.Inst.playerInn.EquipBeauty.Add(beautySlot);
        }
        Singleton<Inn>.Inst.playerInn.CostHotSpringCount = packet.Get<byte>(0);
        Singleton<Inn>.Inst.playerInn.VisitFriendCount = packet.Get<byte>(0);
        Singleton<Inn>.Inst.haveNewFriendCome = packet.Get<bool>(false);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Inn);
    }
    /// <summary>
    /// When either delay flag is set, rewards are merged for a later single box; otherwise they are
    /// shown right away as one message of name and amount pairs, and a sound is played.
    /// </summary>
    public void GetCustomReward(Packet packet)
    {
        byte num = packet.Get<byte>(0);
        if (num != 0)
        {
            RewardData[] rewardData = new RewardData[num];
            string str = string.Empty;
            for (int i = 0; i < num; i++)
            {
                rewardData[i] = packet.Get<RewardData>(rewardData[i]);
                str += rewardData[i].GetName(false) + rewardData[i].parameters[1];
            }
            if (isDelayOpenReward == true || isDelegateOpen==true)
            {
                AddInnDelegeRewardData(rewardData);
            }
            else
            {
                UIs.AddCenterMessage(str);
                Audio.PlaySound(20030);
            }         
        }
    }
    /// <summary>
    /// Existence check through GetCustomIndex, which gives -1 when nothing matches.
    /// </summary>
    private bool HaveCustomIndex(byte idx)
    {
        return GetCustomIndex(idx) >= 0;
    }
    private int GetCustomIndex(byte idx)
    {
        int index = -1;
        index = innCostomList.FindIndex(customData => customData.Index == idx);
        return index;
    }
    /// <summary>
    /// Rarity 1 to 4 map to the shared colours; any other value falls back to white.
    /// </summary>
    public Color GetCustomColor(int rare)
    {
        switch (rare)
        {
            case 1:
                return Consts.Unity_Color_White;
            case 2:
                return Consts.Unity_Color_Green;
            case 3:
                return Consts.Unity_Color_SkyBlue;
            case 4:
                return Consts.Unity_Color_Purple;
            default:
                return Color.white;
        }
    }
    /// <summary>
    /// Rewards held while a delay flag is set, until OpenInnDelegeRewardData shows and clears them.
    /// </summary>
    private List<RewardData> delayReward=new List<RewardData>();
    /// <summary>
    /// Merges by kind and parameters[0], summing parameters[1]; for example, two rewards of the
    /// same kind and item with amounts 3 and 4 become one entry of 7. Unmatched rewards are
    /// appended as they are.
    /// </summary>
    public void AddInnDelegeRewardData(RewardData[] rewardData)
    {
        for (int i = 0; i < rewardData.Length; i++)
        {
            bool isMatch = false;
            for (int j = 0; j < delayReward.Count; j++)
            {
                if (rewardData[i].kind == delayReward[j].kind && rewardData[i].parameters[0] == delayReward[j].parameters[0])
                {
                    delayReward[j].parameters[1] += rewardData[i].parameters[1];
                    isMatch = true;
                    break;
                }
            }
            if (isMatch == false)
            {
                delayReward.Add(rewardData[i]);
            }
        }
    }
    /// <summary>
    /// The inn opens at role level 32; CanGetCustom uses the same threshold.
    /// </summary>
    public bool IsInnOpen()
    {
        if (Singleton<Role>.Inst.roleData.level >= 32)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only title level 3 grants an extra customer; every other level, including values above 3,
    /// gives 0.
    /// </summary>
    public byte GetTitleExtraGetNum()
    {
        byte num = 0;
        switch (Singleton<Inn>.Inst.playerInn.TitleLevel)
        {
            case 0:
                num = 0;
                break;
            case 1:
                num = 0;
                break;
            case 2:
                num = 0;
                break;
            case 3:
                num = 1;
                break;
        }
        return num;
    }
    /// <summary>
    /// Title levels 0 to 3 give 0, 1, 3 and 5; values above 3 give 0.
    /// </summary>
    public byte GetTitleExtraGetCustomNum()
    {
        byte num = 0;
        switch (Singleton<Inn>.Inst.playerInn.TitleLevel)
        {
            case 0:
                num = 0;
                break;
            case 1:
                num = 1;
                break;
            case 2:
                num = 3;
                break;
            case 3:
                num = 5;
                break;
        }
        return num;
    }

    /// <summary>
    /// While either flag is true, GetCustomReward routes rewards to delayReward instead of showing
    /// them.
    /// </summary>
    public bool isDelayOpenReward;
    public bool isDelegateOpen;
    /// <summary>
    /// The list is copied into an array before Clear, because the box receives that array and
    /// clearing first would leave it empty.
    /// </summary>
    public void OpenInnDelegeRewardData()
    {
        RewardData[] rewardData = new RewardData[delayReward.Count];
        for (int i = 0; i < delayReward.Count; i++)
        {
            rewardData[i] = delayReward[i];
        }
        UIs.OpenTownUI<UIGetItemBox>(Text.Get(807), string.Empty, rewardData);
        delayReward.Clear();
    }
    /// <summary>
    /// This and the following wrappers forward to the inn UI only when the lookup returns one, so
    /// they can be called while the UI is closed.
    /// </summary>
    public void UpdateCustom()
    {
        UIInn ui = UIs.GetUI<UIInn>();
        if (ui)
        {
            ui.UpdateCustom();
        }
    }
    public void RefreshCustom()
    {
        UIInn ui = UIs.GetUI<UIInn>();
        if (ui)
        {
            ui.RefreshCustom();
        }
    }
    public void SetAllInnInfo()
    {
        UIInn ui = UIs.GetUI<UIInn>();
        if (ui)
        {
            ui.SetAllInnInfo();
        }
    }
    public void CloseAllInnWindow()
    {
        UIInn ui = UIs.GetUI<UIInn>();
        if (ui)
        {
            ui.CloseAllInnWindow();
        }
    }
    public void CustomGoAway()
    {
        UIInn ui = UIs.GetUI<UIInn>();
        if (ui)
        {
            ui.CustomGoAway();
        }
    }
    
    /// <summary>
    /// The checks run in order and stop at the first true one; the result is the union of the
    /// beauty-tab and inn-tab red dots.
    /// </summary>
    public bool HaveRedDot()
    {
        if (HaveNewBeauty())
        {
            return true;
        }
        if (CanTalk())
        {
            return true;
        }
        if (CanGetCustom())
        {
            return true;
        }
        if (haveNewFriendCome)
        {
            return true;
        }
        return false;
    }
    public bool IsBeautyTabHaveRedDot()
    {
        if (CanTalk() || HaveNewBeauty())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A plain read of innBeautyOpen; no beauty data is checked.
    /// </summary>
    public bool HaveNewBeauty()
    {
        if (innBeautyOpen==true)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Requires a beauty with Star between 1 and 19, plus talks left for the day, plus either an
    /// expired cooldown or a VIP level that skips the cooldown. VIP does not bypass the daily
    /// count.
    /// </summary>
    public bool CanTalk()
    {
        bool canTalk = false;
        foreach (var data in beautyData.Values)
        {
            if (data.Star > 0 && data.Star < 20)
            {
                canTalk = true;
                break;
            }
        }
        bool  haveCount = dailyTalk_Max - UIInn.talkNum > 0;
        // A cooldown end at or before server time counts as ready.
        bool haveCoolDown = UIInn.talkCdTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <=0;
        bool haveVip = HaveTalkVip();
        if ((haveCount && haveCoolDown && canTalk) || (haveCount && haveVip && canTalk))
        {
            return true;
        }
        return false;
    }
    public bool HaveTalkVip()
    {
        // The VIP level is cast to ushort to form the table key; a level with no row grants no
        // bypass.
        if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip))
        {
            if (Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].beautyTalkNoCd == true)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsInnTabHaveRedDot()
    {
        if (CanGetCustom() ||  haveNewFriendCome)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Looks up the row for the current inn level; if it is missing, no customers can be taken.
    /// With GetNum 3, title level 3 (+1) and 2 already taken, 3 + 1 - 2 = 2 is left, so this
    /// returns true.
    /// </summary>
    public bool CanGetCustom()
    {
        bool b = false;
        SpaOperateData data;
        if (!Singleton<Data>.Inst.spaOperateData.TryGetValue(Singleton<Inn>.Inst.playerInn.Level, out data))
        {
            return b;
        }
        if (Singleton<Role>.Inst.roleData.level >= 32 && (data.GetNum + GetTitleExtraGetNum()) - playerInn.GetCustomCount > 0)
        {
            b = true;
        }
        return b;
    }
    /// <summary>
    /// 外観修正数値
    /// attribute:攻撃力.etc
    /// int:その修正値
    /// </summary>
    private Dictionary<EFightFormulaAttribute, int> addAttribute = new Dictionary<EFightFormulaAttribute, int>(EFightFormulaAttributeComparer.comparer);
    /// <summary>
    /// 外観修正数値更新
    /// </summary>
    public void UpdateAddAttribute()
    {
        // Rebuilt from scratch each time, so it can be called again after any change in
        // beautyData.
        addAttribute.Clear();
        var attributes = (EFightFormulaAttribute[])Enum.GetValues(typeof(EFightFormulaAttribute));
        foreach (BeautySaveData petData in beautyData.Values)
        {
            // Only owned beauties (Star above zero) that also have an npcData row contribute.
            if(IsHaveBeauty(petData.NpcId)==true)
            {
                NpcData npcData;
                if (!Singleton<Data>.Inst.npcData.TryGetValue(petData.NpcId, out npcData))
                {
                    continue;
                }
                byte lv = petData.Star;
                // Star is capped at 20 before looking up the growth row.
                if (lv >= 20) lv = 20;
                NpcGrowData npcGrowLvData;
                if (!FightFormula.GetNpcGrowData(petData.NpcId, lv, out npcGrowLvData))
                {
                    Debug.LogWarningFormat("NpcGrowData not exist. id:{0}   ", petData.NpcId);
                    continue;
                }
                for (int i = 0; i < attributes.Length; i++)
                {
                    var value = FightFormula.GetAttributeKind(attributes[i]);
                    if (value == EAttribute.None) continue;
                    // These three attribute kinds are never summed into the totals.
                    if (!GUtil.In(value, EAttribute.ResistDeathStateAdd, EAttribute.CasterAdvantageRateAttack, EAttribute.AttackedAdvantageRateAttack))
                    {
                        int total;
                        // If the key is absent, the out value total is 0, so the first beauty
                        // starts from zero.
                        if (!addAttribute.TryGetValue(attributes[i], out total))
                            addAttribute.Add(attributes[i], total);
                        int add = (int)FightFormula.GetAttribute(npcGrowLvData, attributes[i]);

                        double rate = 0;
                        // The four percentage attributes are not scaled by the beauty's extra
                        // rate; flat stats are. For example, attack 100 with rate 0.2 adds 120.
                        if(!GUtil.In(attributes[i],EFightFormulaAttribute.HpRate,EFightFormulaAttribute.AtkRate,EFightFormulaAttribute.MagicRate,EFightFormulaAttribute.DefenseRate))
                        {
                            if (IsBeautyHaveExtraAttributeRate(petData.NpcId, out rate))
                            {
                              add = (int)(add + add * rate);
                            }
                        }                   

                        // The total sums all beauties; two beauties giving 120 and 100 attack
                        // store 220.
                        addAttribute[attributes[i]] = total + add;
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Returns 0 for attributes that were never summed.
    /// </summary>
    public int GetAddAttribute(EFightFormulaAttribute attribute)
    {
        return addAttribute.ContainsKey(attribute) ? addAttribute[attribute] : 0;
    }

}
public static class GUtil
{
    /// <summary>
    /// T和set的比較，true返回
    /// </summary>
    /// <param name="element">相比較的元素</param>
    /// <param name="set">列表</param>
    public static bool In<T>(this T element, params T[] set)
    {
        // Compares with Equals on each set element, in order, and stops at the first match; an
        // empty set gives false.
        for (int i = 0; i < set.Length; i++)
        {
            if (set[i].Equals(element))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// set具有element時返回true
    /// </summary>
    public static bool Have<T>(this T set, T element)
    {
        // Both values are converted to uint and the check passes when every bit of element is also
        // set in set; for example, set 6 (binary 110) contains element 4 but not element 1, and
        // element 0 always passes.
        uint elementNumber = (uint)Convert.ChangeType(element, typeof(uint));
        uint setNumber = (uint)Convert.ChangeType(set, typeof(uint));
        return (elementNumber & setNumber) == elementNumber;
    }

    /// <summary>
    /// index范围外返回false
    /// </summary>
    public static bool CheckIndex<T>(this T[] arr, int Index)
    {
        // Valid indexes run from 0 to Length - 1; a negative or too-large index gives false.
        return Index < arr.Length && Index >= 0;
    }

    /// <summary>
    ///index范围外返回false
    /// </summary>
    public static bool CheckIndex<T>(this List<T> list, int Index)
    {
        // Same bounds check for lists, using Count.
        return Index < list.Count && Index >= 0;
    }
}

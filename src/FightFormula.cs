/*
 * Computes fight power. GetAttribute totals one attribute from a flat base plus many bonus
 * sources. The flat base is the player constants, or the grow-table row for the warrior's grow id
 * and star. For Hp, Atk, Magic and Def it then scales that total by a per-mille rate sum.
 * GetFightPoint weights the attributes that a bit filter selects, and GetBaseFightPoint estimates
 * an NPC from its grow row alone. Every effect passes through ConveterEffectValue or
 * ConveterEffectRateValue, which count it only when its id matches the attribute being computed.
 * The Update methods compare scores, refresh open panels and keep fiveWarriorFightPoint current.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 戰鬥力公式 公式+scoreRenewal
/// </summary>
internal static class FightFormula
{
    /// <summary>
    /// Sum of the up-to-five highest warrior scores. Within this class it is written only by
    /// UpdateTopFiveWarriorFightPoint, so it lags behind score changes until that method runs.
    /// </summary>
    public static int fiveWarriorFightPoint;

    // 試算武將戰鬥力 => 測試打怪用
    public static int GetBaseFightPoint(ushort npcId)
    {
        // Estimates an NPC's power from its grow-table row alone, with no gear or other bonuses.
        // An unknown npc id, or a grow id with no row for the NPC's star, yields 0.
        NpcData npcData;
        if (Data.Inst.npcData.TryGetValue(npcId, out npcData) == false)
            return 0;

        NpcGrowData npcGrowData;
        if (GetNpcGrowData(npcId, npcData.star, out npcGrowData) == false)
            return 0;

        // Hp, Atk, Magic and Def are scaled by (1 + rate/1000) from the same row before weighting.
        // The int cast comes before the weight, so attack 500 with rate 200 gives (int)(500 × 1.2)
        // = 600, then 4 × 600 = 2400. Hp carries weight 1.
        int hp = (int)(GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Hp)
            * (1 * (1 + ((double)GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Hp) * 0.001))));
        int attack = 4 * (int)(GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Atk)
            * (1 + ((double)GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Atk) * 0.001)));
        int magic = 4 * (int)(GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Magic)
            * (1 + ((double)GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Magic) * 0.001)));
        int defense = 3 * (int)(GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Def)
            * (1 + ((double)GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Def) * 0.001)));
        // The other eight attributes use the raw row value with no rate. In the order below they
        // are weighted 2, 2, 3, 2, 2, 3, 5 and 5, the same weights GetFightPoint applies.
        int criticalRate = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Cri) * 2;
        int antiCriticalRate = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.CriDef) * 2;
        int criticalValue = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.CriAtk) * 3;
        int blockRate = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Block) * 2;
        int antiBlockRate = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.AntiBlockRateAdd) * 2;
        int blockValue = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Savvy) * 3;
        int hitRate = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Hit) * 5;
        int dodgeRate = (int)GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Avoid) * 5;

        // The fixed constant is subtracted from the weighted total and the result is clamped at
        // zero, so a weak row returns 0 rather than a negative score.
        return Math.Max(hp + attack + magic + defense + criticalRate + antiCriticalRate
            + criticalValue + blockRate + antiBlockRate + blockValue + hitRate + dodgeRate - 1239, 0);
    }

    // 試算武將戰鬥力 => 所有需變動戰鬥力功能會呼叫
    public static FightPoint GetFightPoint(this WarriorSaveData warriorSaveData, FightPoint defaultFightPoint = null, int filter = int.MaxValue)
    {
        // Each FightPoint field holds an attribute already multiplied by its weight: Hp 1; Atk and
        // Magic 4; Def, CriAtk and Savvy 3; Cri, CriDef, Block and AntiBlockRateAdd 2; Hit and
        // Avoid 5. No total or offset is applied here.
        FightPoint temp = new FightPoint();
        // filter is tested as a bit mask against each attribute's enum value, and the default
        // int.MaxValue has every non-sign bit set. A cleared bit copies that field from
        // defaultFightPoint, or leaves it as new FightPoint() set it when defaultFightPoint is
        // null. Callers can therefore recompute only the attributes that changed.
        if ((filter & (int)EFightFormulaAttribute.Hp) == (int)EFightFormulaAttribute.Hp)
        {
            temp.hp = (1 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Hp));
        }
        else if (defaultFightPoint != null)
        {
            temp.hp = defaultFightPoint.hp;
        }

        if ((filter & (int)EFightFormulaAttribute.Atk) == (int)EFightFormulaAttribute.Atk)
        {
            temp.attack = (4 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Atk));
        }
        else if (defaultFightPoint != null)
        {
            temp.attack = defaultFightPoint.attack;
        }

        if ((filter & (int)EFightFormulaAttribute.Magic) == (int)EFightFormulaAttribute.Magic)
        {
            temp.magic = (4 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Magic));
        }
        else if (defaultFightPoint != null)
        {
            temp.magic = defaultFightPoint.magic;
        }

        if ((filter & (int)EFightFormulaAttribute.Def) == (int)EFightFormulaAttribute.Def)
        {
            temp.defense = (3 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Def));
        }
        else if (defaultFightPoint != null)
        {
            temp.defense = defaultFightPoint.defense;
        }

        if ((filter & (int)EFightFormulaAttribute.Cri) == (int)EFightFormulaAttribute.Cri)
        {
            temp.criticalRate = (2 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Cri));
        }
        else if (defaultFightPoint != null)
        {
            temp.criticalRate = defaultFightPoint.criticalRate;
        }

        if ((filter & (int)EFightFormulaAttribute.CriDef) == (int)EFightFormulaAttribute.CriDef)
        {
            temp.criticalDefense = (2 * GetAttribute(warriorSaveData, EFightFormulaAttribute.CriDef));
        }
        else if (defaultFightPoint != null)
        {
            temp.criticalDefense = defaultFightPoint.criticalDefense;
        }

        if ((filter & (int)EFightFormulaAttribute.CriAtk) == (int)EFightFormulaAttribute.CriAtk)
        {
            temp.criticalValue = (3 * GetAttribute(warriorSaveData, EFightFormulaAttribute.CriAtk));
        }
        else if (defaultFightPoint != null)
        {
            temp.criticalValue = defaultFightPoint.criticalValue;
        }

        if ((filter & (int)EFightFormulaAttribute.Block) == (int)EFightFormulaAttribute.Block)
        {
            temp.blockRate = (2 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Block));
        }
        else if (defaultFightPoint != null)
        {
            temp.blockRate = defaultFightPoint.blockRate;
        }

        if ((filter & (int)EFightFormulaAttribute.AntiBlockRateAdd) == (int)EFightFormulaAttribute.AntiBlockRateAdd)
        {
            temp.antiBlockRate = (2 * GetAttribute(warriorSaveData, EFightFormulaAttribute.AntiBlockRateAdd));
        }
        else if (defaultFightPoint != null)
        {
            temp.antiBlockRate = defaultFightPoint.antiBlockRate;
        }

        if ((filter & (int)EFightFormulaAttribute.Savvy) == (int)EFightFormulaAttribute.Savvy)
        {
            temp.savvy = (3 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Savvy));
        }
        else if (defaultFightPoint != null)
        {
            temp.savvy = defaultFightPoint.savvy;
        }

        if ((filter & (int)EFightFormulaAttribute.Hit) == (int)EFightFormulaAttribute.Hit)
        {
            temp.hitRate = (5 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Hit));
        }
        else if (defaultFightPoint != null)
        {
            temp.hitRate = defaultFightPoint.hitRate;
        }

        if ((filter & (int)EFightFormulaAttribute.Avoid) == (int)EFightFormulaAttribute.Avoid)
        {
            temp.avoid = (5 * GetAttribute(warriorSaveData, EFightFormulaAttribute.Avoid));
        }
        else if (defaultFightPoint != null)
        {
            temp.avoid = defaultFightPoint.avoid;
        }

        return temp;
    }

    // flat base, base rate, item base, item plus, item rate, inn, team, guild, collect, story, fly, relation, item, soul...
    public static int GetAttribute(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute)
    {
        // npcId 0 marks the player. Player-only sources are cash gear, guild, collection, story,
        // role skills and role void state. Warrior-only sources are flight, relations, extra
        // items, npc passives and the grow-table rate.
        bool isPlayer = warriorSaveData.npcId == 0;
        // A failed grow lookup is ignored for the player, because the player path never reads
        // npcGrowData. For a warrior the same failure makes the whole attribute 0.
        NpcGrowData npcGrowData = new NpcGrowData();

        // 特殊狀況不找NPC資料 => no npcGrowData
        if (GetNpcGrowData(warriorSaveData.npcId, warriorSaveData.star, out npcGrowData) == false && isPlayer == false)
            return 0;

        int flatBase    = isPlayer ? GetPlayerBaseValue(attribute) : (int)npcGrowData.GetWarriorBaseValue(attribute);
        // Gear base and enhancement count only slots that IsInCountAttribute assigns to this
        // attribute. Both are therefore 0 for every attribute other than Hp, Atk, Magic and Def.
        int itemBase    = GetGearBase(warriorSaveData, attribute);
        int itemEhance  = GetGearEhance(warriorSaveData, attribute);
        // The source methods are called with their rate flag false here. For Hp, Atk, Magic and
        // Def the same loops run again below with true, so flat amounts feed the sum and per-mille
        // amounts feed the multiplier.
        int itemPlus    = GetGearEffect(warriorSaveData, attribute, false);
        int cashPlus    = isPlayer ? GetCashGearEffect(warriorSaveData, attribute, false) : 0;
        int starPlus    = GetGearEvolutionEffect(warriorSaveData, attribute, false);
        // GetGemEffect accumulates in double and is truncated once here. Most other sources
        // truncate each effect before adding it.
        int gemPlus     = (int)GetGemEffect(warriorSaveData, attribute, false);
        // Player passive skills come from the role's learned skills. A warrior's come from its NPC
        // passive list and its hotkeys.
        int skillPlus   = isPlayer ? GetPassiveSkill(warriorSaveData, attribute, false) : GetWarriorPassiveSkillEffect(warriorSaveData, attribute, false);
        // Inn and team bonuses apply to the player and to warriors alike.
        int inn         = Inn.Inst.GetAddAttribute(attribute);
        int team        = TeamFormat.Inst.GetAddAttribute(attribute, false);
        int guild       = isPlayer ? Guild.Inst.GetAddAttribute(attribute) : 0;
        int collect     = isPlayer ? Collect.Inst.GetAddAttribute(attribute) : 0;
        int story       = isPlayer ? WarriorStory.Inst.GetAddAttribute(attribute) : 0;
        int fly         = isPlayer ? 0 : GetFlyValue(warriorSaveData, attribute);
        int relation    = isPlayer ? 0 : GetWarriorRelation(warriorSaveData, attribute, false);
        int item        = isPlayer ? 0 : GetItemValue(warriorSaveData, attribute);
        // Soul bonuses are read for the index Warrior.Inst returns for this npcId, which includes
        // npcId 0 for the player.
        int itemSoul    = Bag.Inst.GetSoulAttribute(Warrior.Inst.GetWarriorIndex(warriorSaveData.npcId), attribute, false);

        // 基礎值 + 裝備基礎值 + 裝備強化數值 + 裝備效果值 + 殘影裝效果值 + 裝備進化階段值 + 寶石效果值 + 被動技能值 + 旅館值 + 隊形值 + 公會值 + 情報值 + 故事值 + 飛行值 + 羈絆值 + 道具值 + 裝備心魂值
        if (GUtil.In(attribute, new EFightFormulaAttribute[] { EFightFormulaAttribute.Hp, EFightFormulaAttribute.Atk, EFightFormulaAttribute.Magic, EFightFormulaAttribute.Def }) == false)
            return flatBase + itemBase + itemEhance + itemPlus + cashPlus + starPlus + gemPlus + skillPlus + inn + team + guild + collect + story + fly + relation + item + itemSoul;

        // Only Hp, Atk, Magic and Def reach this point. Every other attribute already returned the
        // flat sum above, without the void-state term and without any rate multiplier.
        int voidstate = isPlayer ? GetVoidStateEffect(attribute) : GetWarriorVoidStateEffect(warriorSaveData, attribute);   // 虛無之境比進化數值加總
        int itemRatePlus = GetGearEffect(warriorSaveData, attribute, true);
        int cashRatePlus = isPlayer ? GetCashGearEffect(warriorSaveData, attribute, true) : 0;
        int stratRatePlus = GetGearEvolutionEffect(warriorSaveData, attribute, true);
        int gemRatePlus = (int)GetGemEffect(warriorSaveData, attribute, true);
        int skillRatePlus = isPlayer ? GetPassiveSkill(warriorSaveData, attribute, true) : GetWarriorPassiveSkillEffect(warriorSaveData, attribute, true);
        // Inn, guild, collection and story take their rate key as the attribute's enum value
        // shifted left one bit, while team takes a rate flag instead. Renumbering the enum changes
        // which key each shift produces.
        int innRate = Inn.Inst.GetAddAttribute((EFightFormulaAttribute)((int)attribute << 1));
        int guildRate = isPlayer ? Guild.Inst.GetAddAttribute((EFightFormulaAttribute)((int)attribute << 1)) : 0;
        int collectRate = isPlayer ? Collect.Inst.GetAddAttribute((EFightFormulaAttribute)((int)attribute << 1)) : 0;
        int teamRate = TeamFormat.Inst.GetAddAttribute(attribute, true);
        int storyRate = isPlayer ? WarriorStory.Inst.GetAddAttribute((EFightFormulaAttribute)((int)attribute << 1)) : 0;
        // The grow-table rate (hpRate, attackRate and so on) enters only for warriors, so the
        // player's multiplier has no base-rate term.
        int npcBaseRate = isPlayer ? 0 : (int)npcGrowData.GetWarriorBaseRateValue(attribute);
        // All rate terms are per-mille and Dec effects subtract from them. A base sum of 2000 with
        // rates totalling 250 gives (int)(2000 × 1.25) = 2500.
        int relationRate = isPlayer ? 0 : GetWarriorRelation(warriorSaveData, attribute, true);

        // (基礎值 + 裝備基礎值 + 裝備強化數值 + 裝備效果值 + 殘影裝效果值 + 裝備進化階段值 + 寶石效果值 + 被動技能值 + 旅館值 + 隊形值 + 公會值 + 情報值 + 故事值 + 飛行值 + 羈絆值 + 道具值 + 虛無值 + 裝備心魂值) * (1 + 裝備效果比值 + 殘影裝效果比值 + 裝備進化比值 + 寶石效果比值 + 被動技能比值 + 旅館比值 + 公會比值 + 情報比值 + 隊形比值 + 故事比值 + 武將資料表比值 + 羈絆比值)
        return (int)((flatBase + itemBase + itemEhance + itemPlus + cashPlus + starPlus + gemPlus + skillPlus + inn + team + guild + collect + story + fly + relation + item + voidstate + itemSoul) 
                            * (1 + (0.001 * (itemRatePlus + cashRatePlus + stratRatePlus + gemRatePlus + skillRatePlus + innRate + guildRate + collectRate + teamRate + storyRate + npcBaseRate + relationRate))));
    }
    #region 基礎值

    /// <summary>
    /// Fixed base stats for the player, who has no grow row. Attributes outside the twelve listed,
    /// including every rate attribute, get 0.
    /// </summary>
    private static int GetPlayerBaseValue(EFightFormulaAttribute curAttr)
    {
        switch (curAttr)
        {
            case EFightFormulaAttribute.Hp: return 300;
            case EFightFormulaAttribute.Atk: return 145;
            case EFightFormulaAttribute.Magic: return 145;
            case EFightFormulaAttribute.Def: return 85;
            case EFightFormulaAttribute.Hit: return 1;
            case EFightFormulaAttribute.Avoid: return 1;
            case EFightFormulaAttribute.Block: return 1;
            case EFightFormulaAttribute.AntiBlockRateAdd: return 1;
            case EFightFormulaAttribute.Cri: return 1;
            case EFightFormulaAttribute.CriDef: return 1;
            case EFightFormulaAttribute.CriAtk: return 1;
            case EFightFormulaAttribute.Savvy: return 1;
        }

        return 0;
    }

    /// <summary>		
    /// 取得NPC成長表的對應攻防爆比值		
    /// </summary>		
    /// <param name="npcGrowData">		
    /// NPC成長表資料		
    /// </param>		
    public static uint GetAttribute(this NpcGrowData npcGrowData, EFightFormulaAttribute attribute)
    {
        // Same twelve mappings as GetWarriorBaseValue plus the four rate columns, so HpRate,
        // AtkRate, MagicRate and DefenseRate return the row's per-mille rate. Any other attribute
        // gives 0.
        switch (attribute)
        {
            case EFightFormulaAttribute.Hp: return npcGrowData.health;
            case EFightFormulaAttribute.Atk: return npcGrowData.attack;
            case EFightFormulaAttribute.Magic: return npcGrowData.magic;
            case EFightFormulaAttribute.Def: return npcGrowData.defense;
            case EFightFormulaAttribute.Hit: return npcGrowData.hitRate;
            case EFightFormulaAttribute.Avoid: return npcGrowData.dodgeRate;
            case EFightFormulaAttribute.Block: return npcGrowData.blockRate;
            case EFightFormulaAttribute.AntiBlockRateAdd: return npcGrowData.antiBlockRate;
            case EFightFormulaAttribute.Cri: return npcGrowData.criticalRate;
            case EFightFormulaAttribute.CriDef: return npcGrowData.antiCriticalRate;
            case EFightFormulaAttribute.CriAtk: return npcGrowData.criticalValue;
            case EFightFormulaAttribute.Savvy: return npcGrowData.blockValue;
            case EFightFormulaAttribute.HpRate: return npcGrowData.hpRate;
            case EFightFormulaAttribute.AtkRate: return npcGrowData.attackRate;
            case EFightFormulaAttribute.MagicRate: return npcGrowData.magicRate;
            case EFightFormulaAttribute.DefenseRate: return npcGrowData.defenseRate;
            default: return 0;
        }
    }

    /// <summary>
    /// 取得NPC成長表的基礎值
    /// </summary>
    /// <param name="npcGrowData">NPC成長表資料</param>
    public static uint GetWarriorBaseValue(this NpcGrowData npcGrowData, EFightFormulaAttribute curAttr)
    {
        // Maps each of the twelve stat attributes to its grow-table column: Savvy reads
        // blockValue, Hit reads hitRate and Avoid reads dodgeRate. Rate attributes give 0, because
        // GetWarriorBaseRateValue covers them.
        switch (curAttr)
        {
            case EFightFormulaAttribute.Hp: return npcGrowData.health;
            case EFightFormulaAttribute.Atk: return npcGrowData.attack;
            case EFightFormulaAttribute.Magic: return npcGrowData.magic;
            case EFightFormulaAttribute.Def: return npcGrowData.defense;
            case EFightFormulaAttribute.Hit: return npcGrowData.hitRate;
            case EFightFormulaAttribute.Avoid: return npcGrowData.dodgeRate;
            case EFightFormulaAttribute.Block: return npcGrowData.blockRate;
            case EFightFormulaAttribute.AntiBlockRateAdd: return npcGrowData.antiBlockRate;
            case EFightFormulaAttribute.Cri: return npcGrowData.criticalRate;
            case EFightFormulaAttribute.CriDef: return npcGrowData.antiCriticalRate;
            case EFightFormulaAttribute.CriAtk: return npcGrowData.criticalValue;
            case EFightFormulaAttribute.Savvy: return npcGrowData.blockValue;
        }

        return 0;
    }

    /// <summary>
    /// 取得NPC成長表的攻防爆比值
    /// </summary>
    /// <param name="npcGrowData">NPC成長表資料</param>
    public static uint GetWarriorBaseRateValue(this NpcGrowData npcGrowData, EFightFormulaAttribute curAttr)
    {
        // Keyed by the base attribute, not its rate counterpart: Hp returns hpRate, and Atk, Magic
        // and Def return their rates likewise. Everything else is 0, which is why only those four
        // get a base rate in GetAttribute and GetBaseFightPoint.
        switch (curAttr)
        {
            case EFightFormulaAttribute.Hp: return npcGrowData.hpRate;
            case EFightFormulaAttribute.Atk: return npcGrowData.attackRate;
            case EFightFormulaAttribute.Magic: return npcGrowData.magicRate;
            case EFightFormulaAttribute.Def: return npcGrowData.defenseRate;
        }

        return 0;
    }

    // 計算裝備基礎額外攻防百分比(淬鍊共鳴)
    private static int GetGearBase(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute)
    {
        // Walks gear slots 1 to 10 (index + 1 cast to EGear). Each counted slot adds its
        // item-table value times its evolution multiplier, truncated per slot, so value 200 at
        // multiplier 1.25 adds 250. Slots whose item id is not in the table add nothing.
        int nTmpVal = 0;
        for (byte index = 0; index < 10; ++index)
        {
            if (IsInCountAttribute(attribute, (EGear)(index + 1)) == false)
                continue;

            ItemSaveData gear = Gear.GetWarriorGear(warriorSaveData, (EGear)(index + 1));

            ItemData data;
            if (Data.Inst.itemData.TryGetValue(gear.itemId, out data) == false)
                continue;

            nTmpVal += (int)(data.value * EvolutionCountRate(gear));
        }

        return nTmpVal;
    }

    /// <summary>
    /// 進化的裝備強化值
    /// </summary>
    private static float EvolutionCountRate(ItemSaveData itemSaveData)
    {
        // Multiplier starting at 1, which becomes 1 + multiple/1000 when an evolution step
        // applies. It stays 1 for an unknown item, evolution level 0, an item that can neither
        // evolve nor take mosaics, or an evolution-table id beyond the table's length.
        float rate = 1;     //倍率

        ItemData data;
        if (Data.Inst.itemData.TryGetValue(itemSaveData.itemId, out data) == false)
            return rate;

        if (itemSaveData.evolutionLv != 0)
        {
            if (ItemUtil.IsCanEvolutionLvUp(data) || ItemUtil.IsMosaic(Data.Inst.itemData[itemSaveData.itemId]))
            {
                if (Data.Inst.itemEvolutionData.Length < data.effects[1].value)
                    return rate;

                // The item's second effect value is a 1-based row in itemEvolutionData, and
                // evolutionLv is a 1-based step within that row. A multiple of 250 yields a
                // multiplier of 1.25.
                float feature = Data.Inst.itemEvolutionData[data.effects[1].value - 1].itemEvolutionInfo[itemSaveData.evolutionLv - 1].multiple;
                rate = (feature / 1000) * rate + rate;
            }
        }

        return rate;
    }

    // 計算裝備強化額外攻防百分比
    private static int GetGearEhance(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute)
    {
        // Each counted slot adds gearLevel × growValue / 100 with integer division, so level 15
        // with growValue 30 adds 450 / 100 = 4. The remainder is dropped per slot, not across the
        // total.
        int nTmpVal = 0;
        for (byte index = 0; index < 10; ++index)
        {
            if (IsInCountAttribute(attribute, (EGear)(index + 1)) == false)
                continue;

            ItemSaveData gear = Gear.GetWarriorGear(warriorSaveData, (EGear)(index + 1));
            ushort gearLevel = Gear.GetWarriorGearLv(warriorSaveData, (EGear)(index + 1));

            nTmpVal += gearLevel * gear.growValue / 100;
        }

        return nTmpVal;
    }

    // 不同屬性決定是否已該欄位計算百分比
    private static bool IsInCountAttribute(EFightFormulaAttribute attribute, EGear gear)
    {
        // Assigns gear slots to the four main attributes, and GetGearBaseAttribute maps the same
        // slots back to them, so the two groupings must change together. Any other attribute or
        // slot returns false.
        switch (attribute)
        {
            case EFightFormulaAttribute.Hp:
                if (gear == EGear.Helm || gear == EGear.Belt || gear == EGear.Pants)
                    return true;
                break;
            case EFightFormulaAttribute.Atk:
                if (gear == EGear.Weapon || gear == EGear.Necklace || gear == EGear.CashWeapon)
                    return true;
                break;
            case EFightFormulaAttribute.Magic:
                if (gear == EGear.Wrist || gear == EGear.Ring)
                    return true;
                break;
            case EFightFormulaAttribute.Def:
                if (gear == EGear.Clothes || gear == EGear.Amulet || gear == EGear.Boots)
                    return true;
                break;
        }

        return false;
    }

    // 計算裝備額外效果(裝備強化點數、套裝與擇優的效果)
    private static int GetGearEffect(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute, bool isRate)
    {
        // Sums three per-slot effect kinds over gear slots 1 to 10: random rolls, element-matched
        // special effects and socketed mosaics. Set bonuses follow. isRate decides whether only
        // rate ids or only flat ids of the attribute count, and each contribution is truncated to
        // int before it is added.
        int nTmpVal = 0;
        for (byte index = 0; index < 10; ++index)
        {
            EGear gearType = (EGear)(index + 1);
            ItemSaveData gear = Gear.GetWarriorGear(warriorSaveData, gearType);

            ItemData data;
            if (Data.Inst.itemData.TryGetValue(gear.itemId, out data) == false)
                continue;

            // Random effect i pairs the item table's effect id at position i with the rolled
            // amount stored in the save data at the same position. Three positions are read
            // whenever rolls exist.
            if (gear.randomValues != null)
            {
                // 隨機效果
                for (int i = 0; i < 3; i++)
                {
                    if (isRate)
                    {
                        nTmpVal += (int)ConveterEffectRateValue(attribute, data.randomEffects[i].effect, gear.randomValues[i]);
                    }
                    else
                    {
                        nTmpVal += (int)ConveterEffectValue(attribute, data.randomEffects[i].effect, gear.randomValues[i]);
                    }
                }
            }

            if (gear.specialEffects != null)
            {
                for (int i = 0; i < 2; i++)
                {
                    // Special effect 0 needs the element ItemUtil.ToNeedElement derives from its
                    // own kind, while effect 1 needs its kind as stored. Each is compared with the
                    // first special-effect kind of the slot that fiveElements links to this one,
                    // linkId for effect 0 and linkId2 for effect 1.
                    EFiveElement needElement = (i == 0) ? ItemUtil.ToNeedElement((EFiveElement)gear.specialEffects[i].kind) : (EFiveElement)gear.specialEffects[i].kind;
                    EGear linkGearType = (i == 0) ? Data.Inst.fiveElements[gearType].linkId : Data.Inst.fiveElements[gearType].linkId2;
                    ItemSaveData linkGear = Gear.GetWarriorGear(warriorSaveData, linkGearType);
                    // A linked slot without special effects counts as element 0, so it matches
                    // only a need of element 0.
                    EFiveElement linkFiveElement = (EFiveElement)((linkGear.specialEffects != null) ? linkGear.specialEffects[0].kind : 0);

                    // 擇優效果
                    if (needElement == linkFiveElement)
                    {
                        if (isRate)
                        {
                            nTmpVal += (int)ConveterEffectRateValue(attribute, gear.specialEffects[i].effect, gear.specialEffects[i].value);
                        }
                        else
                        {
                            nTmpVal += (int)ConveterEffectValue(attribute, gear.specialEffects[i].effect, gear.specialEffects[i].value);
                        }
                    }
                }
            }

            if (gear.mosaicEffects != null)
            {
                // 鑲嵌
                for (int i = 0; i < 2; i++)
                {
                    // A socket whose mosaic id is not in the item table adds nothing. For a known
                    // id, every random effect counts at its minimum amount times the evolution
                    // multiplier of an ItemSaveData built from the socket's mosaic id and level.
                    if (Data.Inst.itemData.ContainsKey(gear.mosaicEffects[i].mosaicId))
                    {
                        for (int j = 0; j < Data.Inst.itemData[gear.mosaicEffects[i].mosaicId].randomEffects.Length; j++)
                        {
                            if (isRate)
                            {
                                nTmpVal += (int)ConveterEffectRateValue(attribute, Data.Inst.itemData[gear.mosaicEffects[i].mosaicId].randomEffects[j].effect
                                                                        , Data.Inst.itemData[gear.mosaicEffects[i].mosaicId].randomEffects[j].min * EvolutionCountRate(new ItemSaveData(gear.mosaicEffects[i].mosaicId, 1, gear.mosaicEffects[i].mosaicLv)));
                            }
                            else
                            {
                                nTmpVal += (int)ConveterEffectValue(attribute, Data.Inst.itemData[gear.mosaicEffects[i].mosaicId].randomEffects[j].effect
                                                                    , Data.Inst.itemData[gear.mosaicEffects[i].mosaicId].randomEffects[j].min * EvolutionCountRate(new ItemSaveData(gear.mosaicEffects[i].mosaicId, 1, gear.mosaicEffects[i].mosaicLv)));
                            }
                        }
                    }
                }
            }
        }

        // Set bonuses are counted once per distinct suit value, even when several equipped slots
        // share it. Suits without a dressSetsData entry add nothing.
        List<byte> suits = new List<byte>();
        for (byte index = 0; index < 10; ++index)
        {
            EGear gearType = (EGear)(index + 1);
            ItemSaveData gear = Gear.GetWarriorGear(warriorSaveData, gearType);
            if (Data.Inst.itemData.ContainsKey(gear.itemId) == false)
                continue;
            if (suits.Contains(gear.suit))
                continue;

            suits.Add(gear.suit);
            int nCount = WarriorUtil.Get_SuitCount(warriorSaveData, gear.suit);
            DressSetsData dressSetsData;
            if (Data.Inst.dressSetsData.TryGetValue(gear.suit, out dressSetsData) == false)
                continue;

            // Tiers unlock at 2, 4 and 8 pieces, and each holds two effects at effectDatas[tier ×
            // 2 + n]. With 5 pieces, tiers 0 and 1 apply and entries 0 to 3 are read; the break
            // stops at the first tier not reached. Entries with kind 0 are skipped.
            for (int suitLevelIndex = 0; suitLevelIndex < 3; suitLevelIndex++)
            {
                // 先判斷是否到2/4/8件
                if (suitLevelIndex == 0 && nCount < 2)
                    break;
                if (suitLevelIndex == 1 && nCount < 4)
                    break;
                if (suitLevelIndex == 2 && nCount < 8)
                    break;

                // 進到每一種件數之後的相關效果
                for (int effectIndex = 0; effectIndex < 2; effectIndex++)
                {
                    int index2 = suitLevelIndex * 2 + effectIndex;
                    if (dressSetsData.effectDatas[index2].kind != 0)
                    {
                        DressEffectData effectData = dressSetsData.effectDatas[index2];

                        if (isRate)
                        {
                            nTmpVal += (int)ConveterEffectRateValue(attribute, effectData.kind, effectData.value);
                        }
                        else
                        {
                            nTmpVal += (int)ConveterEffectValue(attribute, effectData.kind, effectData.value);
                        }
                    }
                }
            }
        }

        suits.Clear();
        suits = null;
        return nTmpVal;
    }

    // 百分比套用星星效果
    private static int GetGearEvolutionEffect(this WarriorSaveData warriorSaveData, EFightFormulaAttribute curAttr, bool getRate)
    {
        // Evolution bonuses begin at evolution level 8, and tier i unlocks at level 8 + 2i, so
        // level 11 unlocks tiers 0 and 1. Each unlocked tier adds three effects from the
        // strEffectData row at the item's second effect kind minus one.
        int nTmpVal = 0;
        for (byte index = 0; index < 10; ++index)
        {
            ItemSaveData gear = Gear.GetWarriorGear(warriorSaveData, (EGear)(index + 1));

            ItemData data;
            if (Data.Inst.itemData.TryGetValue(gear.itemId, out data) == false)
                continue;

            if (gear.evolutionLv >= 8)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (gear.evolutionLv < 8 + (i * 2))
                        continue;

                    for (int k = 0; k < 3; k++)
                    {
                        if (getRate)
                        {
                            nTmpVal += (int)ConveterEffectRateValue(curAttr, Data.Inst.strEffectData[data.effects[1].kind - 1].evolution[i].effect[k].kind, Data.Inst.strEffectData[data.effects[1].kind - 1].evolution[i].effect[k].value);
                        }
                        else
                        {
                            nTmpVal += (int)ConveterEffectValue(curAttr, Data.Inst.strEffectData[data.effects[1].kind - 1].evolution[i].effect[k].kind, Data.Inst.strEffectData[data.effects[1].kind - 1].evolution[i].effect[k].value);
                        }
                    }
                }
            }
        }
        return nTmpVal;
    }

    // 殘影裝效果
    private static int GetCashGearEffect(this WarriorSaveData warriorSaveData, EFightFormulaAttribute curAttr, bool getRate)
    {
        // Walks slots from EGear.CashClothes up to enum value 14 and counts every effect listed on
        // each equipped item. GetAttribute calls this only for the player.
        int nTmpVal = 0;
        for (EGear index = EGear.CashClothes; (int)index <= 14; index++)
        {
            ItemSaveData gear = Gear.GetWarriorGear(warriorSaveData, index);

            ItemData data;
            if (Data.Inst.itemData.TryGetValue(gear.itemId, out data) == false)
                continue;

            for (int i = 0; i < data.effects.Length; i++)
            {
                if (getRate)
                {
                    nTmpVal += (int)ConveterEffectRateValue(curAttr, data.effects[i].kind, data.effects[i].value);
                }
                else
                {
                    nTmpVal += (int)ConveterEffectValue(curAttr, data.effects[i].kind, data.effects[i].value);
                }
            }
        }

        return nTmpVal;
    }

    // 計算寶石效果結果
    // 11~22都是寶石
    private static double GetGemEffect(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute, bool isRate)
    {
        // The sum stays double so fractional color-scaled amounts accumulate before GetAttribute
        // truncates the total.
        double nTmpVal = 0;

        // 鑲嵌寶物效果
        for (EGem ii = EGem.Gem1; (int)ii <= 22; ii++)
        {
            ItemSaveData gem = Gear.GetWarriorGem(warriorSaveData, ii);

            GemData data;
            // Slots whose item id has no gemData entry are treated as empty and skipped.
            if (Data.Inst.gemData.TryGetValue(gem.itemId, out data) == false)
                continue;

            // Slots above 16 take their color level from gem2Lv at value minus 17 and use the
            // mouth color table. The rest take it from gemLv at value minus 11 and use the
            // ordinary color table.
            int iColorStatus = 0;
            if ((int)ii > 16)
            {
                iColorStatus = warriorSaveData.gem2Lv[(int)ii - 17];
            }
            else
            {
                iColorStatus = warriorSaveData.gemLv[(int)ii - 11];
            }

            // The color factor is the table effect × 0.01, so an effect of 150 turns a gem value
            // of 40 into 60. An out-of-range color level, or a table effect of 0, leaves the
            // factor at 0, and the unscaled value is used instead.
            double dColor = 0;
            if ((int)ii > 16)
            {
                if (GUtil.CheckIndex(Item.ColorUpDatas_Mouth, iColorStatus))
                    dColor = Item.ColorUpDatas_Mouth[iColorStatus].effect * 0.01;
            }
            else
            {
                if (GUtil.CheckIndex(Item.ColorUpDatas, iColorStatus))
                    dColor = Item.ColorUpDatas[iColorStatus].effect * 0.01;
            }

            // An effect pair counts only when both its id and its value are non-zero.
            if (data.effectId1 != 0 && data.value1 != 0)
            {
                if (isRate)
                {
                    if (dColor != 0)
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, data.effectId1, (data.value1 * dColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, data.effectId1, data.value1);
                    }
                }
                else
                {
                    if (dColor != 0)
                    {
                        nTmpVal += ConveterEffectValue(attribute, data.effectId1, (data.value1 * dColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectValue(attribute, data.effectId1, data.value1);
                    }
                }
            }

            if (data.effectId2 != 0 && data.value2 != 0)
            {
                if (isRate)
                {
                    if (dColor != 0)
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, data.effectId2, (data.value2 * dColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, data.effectId2, data.value2);
                    }
                }
                else
                {
                    if (dColor != 0)
                    {
                        nTmpVal += ConveterEffectValue(attribute, data.effectId2, (data.value2 * dColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectValue(attribute, data.effectId2, data.value2);
                    }
                }
            }
        }

        // 鑲嵌魔心效果
        for (int ii = 0; ii < 6; ii++)
        {
            // Six think-gem slots, each reaching a level from the think experience stored for that
            // slot. The slot's gem level selects its color factor.
            int thinkGemLevel = Warrior.Inst.GetWarriorGem3Lv(warriorSaveData, ii);

            ThinkExp thinkExp = Warrior.Inst.GetWarriorThinkData(Warrior.Inst.GetWarriorIndex(warriorSaveData.npcId));

            int iManaslv = 0;
            uint iTotalUseExp = 0;
            // Walks gemManasData, adding each row's required experience while the running total
            // plus the next row stays below the slot's experience, and keeps the last passed row's
            // ManasLv. With requirements 100, 200, 300 and experience 350, rows 0 and 1 pass
            // (total 300) and row 2 stops. Experience of exactly 300 stops at row 1.
            for (int jj = 0; jj < Data.Inst.gemManasData.Length; jj++)
            {
                if (iTotalUseExp + Data.Inst.gemManasData[jj].ThinkExp_Require >= thinkExp.exp[ii])
                {
                    break;
                }
                iTotalUseExp += Data.Inst.gemManasData[jj].ThinkExp_Require;
                iManaslv = Data.Inst.gemManasData[jj].ManasLv;
            }

            // A slot that has not passed the first row gives no bonus.
            if (iManaslv == 0)
                continue;

            // The effect row is found by ManasLv minus one, and the slot's own index selects the
            // effect within that row.
            GemManasData dateGemSkill = Data.Inst.gemManasData[iManaslv - 1];

            double iColor = 0;
            // The factor is the think color table effect × 0.01. A factor of 0 falls back to the
            // unscaled value, as it does for ordinary gems.
            iColor = Item.ColorUpDatas_Think[thinkGemLevel].effect * 0.01;

            if (dateGemSkill.effects[ii].effectId1 != 0 && dateGemSkill.effects[ii].effectValue1 != 0)
            {
                if (isRate)
                {
                    if (iColor != 0)
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, dateGemSkill.effects[ii].effectId1, (dateGemSkill.effects[ii].effectValue1 * iColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, dateGemSkill.effects[ii].effectId1, dateGemSkill.effects[ii].effectValue1);
                    }
                }
                else
                {
                    if (iColor != 0)
                    {
                        nTmpVal += ConveterEffectValue(attribute, dateGemSkill.effects[ii].effectId1, (dateGemSkill.effects[ii].effectValue1 * iColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectValue(attribute, dateGemSkill.effects[ii].effectId1, dateGemSkill.effects[ii].effectValue1);
                    }

                }
            }

            if (dateGemSkill.effects[ii].effectId2 != 0 && dateGemSkill.effects[ii].effectValue2 != 0)
            {
                if (isRate)
                {
                    if (iColor != 0)
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, dateGemSkill.effects[ii].effectId2, (dateGemSkill.effects[ii].effectValue2 * iColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectRateValue(attribute, dateGemSkill.effects[ii].effectId2, dateGemSkill.effects[ii].effectValue2);
                    }
                }
                else
                {
                    if (iColor != 0)
                    {
                        nTmpVal += ConveterEffectValue(attribute, dateGemSkill.effects[ii].effectId2, (dateGemSkill.effects[ii].effectValue2 * iColor));
                    }
                    else
                    {
                        nTmpVal += ConveterEffectValue(attribute, dateGemSkill.effects[ii].effectId2, dateGemSkill.effects[ii].effectValue2);
                    }
                }
            }
        }

        return nTmpVal;
    }

    // 玩家技能攻防之類的百分比效果
    private static int GetPassiveSkill(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute, bool getRate)
    {
        // A player passive counts only when the skill exists, targets Self, is of kind Passive and
        // the role holds a non-zero level for it.
        int nTmpVal = 0;

        // Fills Skill.Inst.passiveSkillID before the loop below reads it.
        Skill.Inst.InitSkillData();
        // Covers passive-skill kinds from Buddhism up to enum value 5. Kinds with no entry in the
        // map are skipped.
        for (EPassiveSkillKind ii = EPassiveSkillKind.Buddhism; (int)ii < 6; ii++)
        {
            if (Skill.Inst.passiveSkillID.ContainsKey(ii) == false)
                continue;

            for (int jj = 0; jj < Skill.Inst.passiveSkillID[ii].Count; jj++)
            {
                ushort skillId = Skill.Inst.passiveSkillID[ii][(byte)jj];
                SkillData data;
                if (Data.Inst.skillData.TryGetValue(skillId, out data) == false)
                    continue;

                if (data.targetKind != ESkillTarget.Self)
                    continue;
                if (data.kind != (byte)ESkill.Passive)
                    continue;

                for (int kk = 0; kk < data.statusAdd.Length; kk++)
                {
                    if ((byte)data.attributeAdd[kk].kind != (byte)EAttribute.NONE)
                    {
                        int iSkillLv = 0;
                        if (Role.Inst.skills.ContainsKey(skillId))
                            iSkillLv = Role.Inst.skills[skillId];

                        if (iSkillLv == 0)
                            continue;

                        // Each attribute entry's value is a formula id, evaluated with the skill
                        // level as its single argument.
                        int iValue = Function.GetFormulaResult(data.attributeAdd[kk].value, new int[1] { iSkillLv });
                        if (getRate)
                        {
                            nTmpVal += (int)ConveterEffectRateValue(attribute, (byte)data.attributeAdd[kk].kind, iValue);
                        }
                        else
                        {
                            nTmpVal += (int)ConveterEffectValue(attribute, (byte)data.attributeAdd[kk].kind, iValue);
                        }
                    }
                }
            }
        }


        return nTmpVal;
    }

    // 武將技能攻防之類的百分比效果
    private static int GetWarriorPassiveSkillEffect(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute, bool getRate)
    {
        // Warrior passives come from two places: the NPC's passive skill list and the three hotkey
        // slots. Both are filtered to Self-targeted Passive skills with a non-zero level.
        int nTmpVal = 0;
        NpcData npcData;
        if (Data.Inst.npcData.TryGetValue(warriorSaveData.npcId, out npcData) == false)
            return nTmpVal;

        for (int ii = 0; ii < npcData.passiveSkill.Length; ii++)
        {
            if (npcData.passiveSkill[ii] == 0)
                continue;

            ushort skillId = npcData.passiveSkill[ii];
            SkillData data;
            if (Data.Inst.skillData.TryGetValue(skillId, out data) == false)
                continue;

            if (data.targetKind != ESkillTarget.Self)
                continue;
            if (data.kind != (byte)ESkill.Passive)
                continue;

            int iSkillLv = 0;

            // Passive skill ii takes its level from skillLv at ii + 3. When that is past the
            // array, skill 3 gets its level from formula 20077 of flyLevel, and any later skill
            // ends the loop. With a six-entry skillLv, skills 0 to 2 use entries 3 to 5, skill 3
            // uses the flight formula and skill 4 stops.
            if (ii + 3 < warriorSaveData.skillLv.Length)
            {
                iSkillLv = warriorSaveData.skillLv[ii + 3];
            }
            else if (ii == 3)
            {
                iSkillLv = Function.GetFormulaResult(20077, new int[] { warriorSaveData.flyLevel });
            }
            else
            {
                break;
            }

            if (iSkillLv == 0)
                continue;

            for (int jj = 0; jj < data.statusAdd.Length; jj++)
            {
                if ((byte)data.attributeAdd[jj].kind != (byte)EAttribute.NONE)
                {
                    int iValue = Function.GetFormulaResult(data.attributeAdd[jj].value, new int[1] { iSkillLv });
                    if (getRate)
                    {
                        nTmpVal += (int)ConveterEffectRateValue(attribute, (byte)data.attributeAdd[jj].kind, iValue);
                    }
                    else
                    {
                        nTmpVal += (int)ConveterEffectValue(attribute, (byte)data.attributeAdd[jj].kind, iValue);
                    }
                }
            }
        }

        // Hotkey skills carry their own level, so skillLv is not consulted, and a level of 0 skips
        // the slot.
        for (int ii = 0; ii < 3; ii++)
        {
            ushort skillId = warriorSaveData.hotKey[ii].skillId;
            int iSkillLv = warriorSaveData.hotKey[ii].skillLv;
            if (iSkillLv == 0)
                continue;

            SkillData data;
            if (Data.Inst.skillData.TryGetValue(skillId, out data) == false)
                continue;

            if (data.targetKind != ESkillTarget.Self)
                continue;
            if (data.kind != (byte)ESkill.Passive)
                continue;

            for (int jj = 0; jj < data.statusAdd.Length; jj++)
            {
                if ((byte)data.attributeAdd[jj].kind != (byte)EAttribute.NONE)
                {
                    int iValue = Function.GetFormulaResult(data.attributeAdd[jj].value, new int[1] { iSkillLv });
                    if (getRate)
                    {
                        nTmpVal += (int)ConveterEffectRateValue(attribute, (byte)data.attributeAdd[jj].kind, iValue);
                    }
                    else
                    {
                        nTmpVal += (int)ConveterEffectValue(attribute, (byte)data.attributeAdd[jj].kind, iValue);
                    }
                }
            }
        }

        return nTmpVal;
    }

    // 取得羈絆+效果值
    private static int GetWarriorRelation(this WarriorSaveData warriorSaveData, EFightFormulaAttribute curAttr, bool getRate)
    {
        // Each non-zero relation id on the warrior's NPC counts only when every non-zero partner
        // in it is owned. Its formulas then receive how many partners sit at each star from 1 to
        // 5.
        int nTmpVal = 0;
        ushort iGet = warriorSaveData.npcId;
        NpcData data;
        if (Data.Inst.npcData.TryGetValue(iGet, out data) == false)
            return nTmpVal;

        for (int ii = 0; ii < data.relation.Length; ii++)
        {
            if (data.relation[ii] == 0)
                continue;

            ushort iRelationId = data.relation[ii];
            NpcRelationData relationData;
            if (Data.Inst.npcRelationData.TryGetValue(iRelationId, out relationData) == false)
                continue;

            bool bNeedWarrior = true;
            // Bucket k counts partners at star k + 1, and partners at star 0 are not counted.
            // Partners at stars 3, 3 and 5 give {0, 0, 2, 0, 1}.
            int[] warriorStarCounts = new int[5] { 0, 0, 0, 0, 0 };
            for (int jj = 0; jj < relationData.relationWith.Length; jj++)
            {
                if (relationData.relationWith[jj] == 0)
                    continue;

                if (Warrior.Inst.HaveWarrior(relationData.relationWith[jj]) == false)
                {
                    // One missing partner drops the whole relation, and the break skips counting
                    // the remaining partners.
                    bNeedWarrior = false;
                    break;
                }

                ushort index = Warrior.Inst.GetWarriorIndex(relationData.relationWith[jj]);

                if (Warrior.Inst.GetWarrior(index).star - 1 >= 0)
                    warriorStarCounts[Warrior.Inst.GetWarrior(index).star - 1] += 1;
            }

            if (bNeedWarrior == true)
            {
                for (int kk = 0; kk < relationData.attribute.Length; kk++)
                {
                    if ((byte)relationData.attribute[kk].kind != (byte)EAttribute.NONE)
                    {
                        // The attribute's value is a formula id, evaluated with the five star
                        // counts as its arguments.
                        int Value = Function.GetFormulaResult(relationData.attribute[kk].value, new int[5]
                        {
                            warriorStarCounts[0],
                            warriorStarCounts[1],
                            warriorStarCounts[2],
                            warriorStarCounts[3],
                            warriorStarCounts[4]
                        });

                        if (getRate)
                        {
                            nTmpVal += (int)ConveterEffectRateValue(curAttr, (byte)relationData.attribute[kk].kind, Value);
                        }
                        else
                        {
                            nTmpVal += (int)ConveterEffectValue(curAttr, (byte)relationData.attribute[kk].kind, Value);
                        }
                    }
                }
            }
        }
        return nTmpVal;
    }

    // 取得虛無之境的效果
    private static int GetVoidStateEffect(EFightFormulaAttribute attribute)
    {
        // voidStateEffect holds one entry per main attribute in the order Hp, Atk, Magic, Def. A
        // non-zero entry is a 1-based row in voidStateData, read at the same position; 0 means
        // none. Other attributes give 0.
        uint upgradeValue = 0;
        switch (attribute)
        {
            case EFightFormulaAttribute.Hp:
                if (Role.Inst.voidStateEffect[0] != 0)
                    upgradeValue = Data.Inst.voidStateData[Role.Inst.voidStateEffect[0] - 1].voidState[0].upgradeIndex;
                break;
            case EFightFormulaAttribute.Atk:
                if (Role.Inst.voidStateEffect[1] != 0)
                    upgradeValue = Data.Inst.voidStateData[Role.Inst.voidStateEffect[1] - 1].voidState[1].upgradeIndex;
                break;
            case EFightFormulaAttribute.Magic:
                if (Role.Inst.voidStateEffect[2] != 0)
                    upgradeValue = Data.Inst.voidStateData[Role.Inst.voidStateEffect[2] - 1].voidState[2].upgradeIndex;
                break;
            case EFightFormulaAttribute.Def:
                if (Role.Inst.voidStateEffect[3] != 0)
                    upgradeValue = Data.Inst.voidStateData[Role.Inst.voidStateEffect[3] - 1].voidState[3].upgradeIndex;
                break;
        }

        return (int)upgradeValue;
    }

    // 取得虛無之境的效果
    private static int GetWarriorVoidStateEffect(this WarriorSaveData warriorSaveData, EFightFormulaAttribute attribute)
    {
        // Same lookup as GetVoidStateEffect, but it reads the warrior's own save data instead of
        // the role's.
        uint upgradeValue = 0;
        switch (attribute)
        {
            case EFightFormulaAttribute.Hp:
                if (warriorSaveData.voidStateEffect[0] != 0)
                    upgradeValue = Data.Inst.voidStateData[warriorSaveData.voidStateEffect[0] - 1].voidState[0].upgradeIndex;
                break;
            case EFightFormulaAttribute.Atk:
                if (warriorSaveData.voidStateEffect[1] != 0)
                    upgradeValue = Data.Inst.voidStateData[warriorSaveData.voidStateEffect[1] - 1].voidState[1].upgradeIndex;
                break;
            case EFightFormulaAttribute.Magic:
                if (warriorSaveData.voidStateEffect[2] != 0)
                    upgradeValue = Data.Inst.voidStateData[warriorSaveData.voidStateEffect[2] - 1].voidState[2].upgradeIndex;
                break;
            case EFightFormulaAttribute.Def:
                if (warriorSaveData.voidStateEffect[3] != 0)
                    upgradeValue = Data.Inst.voidStateData[warriorSaveData.voidStateEffect[3] - 1].voidState[3].upgradeIndex;
                break;
        }

        return (int)upgradeValue;
    }

    // 道具造成的能力值加成
    private static int GetItemValue(this WarriorSaveData warriorSaveData, EFightFormulaAttribute curAttr)
    {
        // Extra attributes stored per npcId count only as flat amounts. No rate counterpart is
        // read, so rate-kind keys contribute 0 here.
        int Value = 0;
        if (Warrior.Inst.warriorExtraAttribute.ContainsKey(warriorSaveData.npcId))
        {
            foreach (EAttribute key in Warrior.Inst.warriorExtraAttribute[warriorSaveData.npcId].Keys)
            {
                WarriorExtraAttributeValue attributeValue = Warrior.Inst.warriorExtraAttribute[warriorSaveData.npcId][key];
                Value += (int)ConveterEffectValue(curAttr, (byte)key, attributeValue.value);
            }
        }

        return Value;
    }

    // 計算飛行攻防能力
    private static int GetFlyValue(this WarriorSaveData warriorSaveData, EFightFormulaAttribute curAttr)
    {
        // Each main attribute has its own formula id, evaluated with flyLevel as the single
        // argument. Any other attribute gives 0.
        int result = 0;
        switch (curAttr)
        {
            case EFightFormulaAttribute.Atk:
                result = Function.GetFormulaResult(20073, new int[]
                {
                    warriorSaveData.flyLevel
                });
                break;
            case EFightFormulaAttribute.Hp:
                result = Function.GetFormulaResult(20074, new int[]
                {
                    warriorSaveData.flyLevel
                });
                break;
            case EFightFormulaAttribute.Def:
                result = Function.GetFormulaResult(20076, new int[]
                {
                    warriorSaveData.flyLevel
                });
                break;
            case EFightFormulaAttribute.Magic:
                result = Function.GetFormulaResult(20075, new int[]
                {
                    warriorSaveData.flyLevel
                });
                break;
        }
        return result;
    }
    #endregion

    /// <summary> 		
    /// 取得玩家/武將的成長表資料		
    /// </summary> 		
    /// <param name="npcId"> 		
    /// NPC編號		
    /// </param> 		
    /// <param name="star"> 		
    /// NPC'星等		
    /// </param> 		
    /// <param name="npcGrowData"> 
    /// NPC成長表資料
    /// </param> 
    /// <returns> 		
    /// bool：true成功、false失敗		
    /// </returns> 
    public static bool GetNpcGrowData(ushort npcId, byte star, out NpcGrowData npcGrowData)
    {
        // The out value is set to a new default before any lookup, so callers receive a usable
        // instance even when false is returned.
        npcGrowData = new NpcGrowData();
        NpcData npcData;
        if (Data.Inst.npcData.TryGetValue(npcId, out npcData) == false)
            return false;

        // 特殊狀況不找NPC資料
        if (Data.Inst.npcGrowData.ContainsKey(npcData.grow) == false || Data.Inst.npcGrowData[npcData.grow].ContainsKey(star) == false)
            return false;

        // The grow table is keyed first by the NPC's grow id and then by star, so NPCs sharing a
        // grow id share rows.
        npcGrowData = Data.Inst.npcGrowData[npcData.grow][star];
        return true;
    }

    #region 玩家，夥伴的戰鬥力資料

    /// <summary>更新玩家戰鬥力</summary>
    public static void UpdatePlayerFightPoint(bool showMessage = true)
    {
        // The score fetched with the flag false is treated as the old value and the one fetched
        // with true as the new. Equal scores return early and leave every panel untouched.
        int oldScore = Warrior.Inst.GetWarriorFightPoint(0, false).score;
        int newScore = Warrior.Inst.GetWarriorFightPoint(0, true).score;

        if (newScore == oldScore)
            return;

        // The change popup appears only on an increase. A decrease still refreshes the panels
        // below.
        if (showMessage && newScore > oldScore)
        {
            UIMessage ui = UIs.GetUI<UIMessage>();
            if (ui)
                ui.ShowFightPointChange(newScore - oldScore);
        }

        // Each panel is refreshed only while it is visible. The warrior panel receives the new
        // score directly.
        UIMain uiMain = UIs.GetUI<UIMain>();
        if (uiMain && uiMain.isVisible)
            uiMain.UpdatePlayerInfo();

        UIWarrior uiWarrior = UIs.GetUI<UIWarrior>();
        if (uiWarrior && uiWarrior.isVisible)
            uiWarrior.ChangeFightFormula(newScore);
    }

    /// <summary>一定要更新夥伴戰鬥力</summary>
    public static void UpdateWarriorFightPoint(ushort warriorIndex, bool showMessage = true)
    {
        // Same comparison as for the player, applied to one warrior index.
        int oldScore = Warrior.Inst.GetWarriorFightPoint(warriorIndex, false).score;
        int newScore = Warrior.Inst.GetWarriorFightPoint(warriorIndex, true).score;
        // The top-five total is refreshed before the equality check, so it updates even when this
        // warrior's score is unchanged.
        UpdateTopFiveWarriorFightPoint(false);
        if (newScore == oldScore)
            return;

        if (showMessage && newScore > oldScore)
        {
            UIMessage ui = UIs.GetUI<UIMessage>();
            if (ui)
                ui.ShowFightPointChange(newScore - oldScore);
        }

        UIWarrior uiWarrior = UIs.GetUI<UIWarrior>();
        if (uiWarrior && uiWarrior.isVisible)
            uiWarrior.ChangeFightFormula(newScore);
    }

    /// <summary>更新所有戰鬥力</summary>
    public static void UpdateAllFightPoint(bool showMessage = true)
    {
        // Updates the player through its message and panel path, then fetches every warrior's
        // score with the true flag and no popups. The top-five total is refreshed once at the end.
        UpdatePlayerFightPoint(showMessage);

        foreach (int index in Warrior.Inst.warriors.Keys)
            Warrior.Inst.GetWarriorFightPoint((ushort)index, true);

        UpdateTopFiveWarriorFightPoint(false);
    }

    public static void UpdateTopFiveWarriorFightPoint(bool includePlayer = false)
    {
        // Stores the top-five total in the shared field, then redraws the main panel's player info
        // if that panel is visible.
        fiveWarriorFightPoint = GetTopFiveWarriorFightPoint();
        UIMain uiMain = UIs.GetUI<UIMain>();
        if (uiMain && uiMain.isVisible)
            uiMain.UpdatePlayerInfo();
    }

    private static int GetTopFiveWarriorFightPoint()
    {
        // Reads every warrior's score with the flag false, sorts them and sums at most the first
        // five. Seven warriors give the top five, three give all three, and none gives 0.
        int result = 0;
        List<int> fightPointList = new List<int>();
        foreach (int index in Warrior.Inst.warriors.Keys)
            fightPointList.Add(Warrior.Inst.GetWarriorFightPoint((ushort)index, false).score);
        // Comparing b to a sorts highest first, so the leading entries are the largest scores.
        fightPointList.Sort((int a, int b) => { return b.CompareTo(a); });

        int makeUpCount = 0;
        if (fightPointList.Count < 5)
            makeUpCount = fightPointList.Count;
        else
            makeUpCount = 5;

        for (int i = 0; i < makeUpCount; i++)
            result += fightPointList[i];

        return result;
    }
    #endregion


    /// <summary>
    /// 裝備提供的基礎屬性
    /// </summary>
    /// <param name="gearKind"></param>
    /// <returns></returns>
    public static EFightFormulaAttribute GetGearBaseAttribute(EGear gearKind)
    {
        // Maps each slot back to the attribute IsInCountAttribute counts it under. Any other slot
        // returns None.
        switch(gearKind)
        {
            case EGear.Helm:
            case EGear.Belt:
            case EGear.Pants:
                return EFightFormulaAttribute.Hp;
            case EGear.Weapon:
            case EGear.Necklace:
            case EGear.CashWeapon:
                return EFightFormulaAttribute.Atk;
            case EGear.Wrist:
            case EGear.Ring:
                return EFightFormulaAttribute.Magic;
            case EGear.Clothes:
            case EGear.Boots:
            case EGear.Amulet:
                return EFightFormulaAttribute.Def;
        }

        return EFightFormulaAttribute.None;
    }

    public static EFightFormulaAttribute ConvertGearEffect(ushort gearEffectID)
    {
        // Only the low byte of the id is used, so ids that differ only above it map alike. Add and
        // Dec variants map to the same attribute and rate kinds to the rate attribute, with
        // GeneralDefenseDec paired with DodgeRateAdd for Avoid. Unmatched ids give None.
        switch ((EAttribute)(byte)gearEffectID)
        {
            case EAttribute.HpDec:
            case EAttribute.HpAdd:
                return EFightFormulaAttribute.Hp;
            case EAttribute.HpRateDec:
            case EAttribute.HpRateAdd:
                return EFightFormulaAttribute.HpRate;
            case EAttribute.PhysicalPowerDec:
            case EAttribute.PhysicalPowerAdd:
                return EFightFormulaAttribute.Atk;
            case EAttribute.PhysicalPowerRateDec:
            case EAttribute.PhysicalPowerRateAdd:
                return EFightFormulaAttribute.AtkRate;
            case EAttribute.MagicPowerDec:
            case EAttribute.MagicPowerAdd:
                return EFightFormulaAttribute.Magic;
            case EAttribute.MagicPowerRateDec:
            case EAttribute.MagicPowerRateAdd:
                return EFightFormulaAttribute.MagicRate;
            case EAttribute.DefenseDec:
            case EAttribute.DefenseAdd:
                return EFightFormulaAttribute.Def;
            case EAttribute.DefenseRateDec:
            case EAttribute.DefenseRateAdd:
                return EFightFormulaAttribute.DefenseRate;
            case EAttribute.HitRateDec:
            case EAttribute.HitRateAdd:
                return EFightFormulaAttribute.Hit;
            case EAttribute.GeneralDefenseDec:
            case EAttribute.DodgeRateAdd:
                return EFightFormulaAttribute.Avoid;
            case EAttribute.BlockRateDec:
            case EAttribute.BlockRateAdd:
                return EFightFormulaAttribute.Block;
            case EAttribute.AntiBlockRateDec:
            case EAttribute.AntiBlockRateAdd:
                return EFightFormulaAttribute.AntiBlockRateAdd;
            case EAttribute.CriticalRateDec:
            case EAttribute.CriticalRateAdd:
                return EFightFormulaAttribute.Cri;
            case EAttribute.AntiCriticalRateDec:
            case EAttribute.AntiCriticalRateAdd:
                return EFightFormulaAttribute.CriDef;
            case EAttribute.CriticalValueDec:
            case EAttribute.CriticalValueAdd:
                return EFightFormulaAttribute.CriAtk;
            case EAttribute.BlockValueDec:
            case EAttribute.BlockValueAdd:
                return EFightFormulaAttribute.Savvy;
        }
        return EFightFormulaAttribute.None;
    }

    /// <summary>
    /// The increasing attribute (the "Add" kind) that ConvertGearEffect turns into attribute.
    /// </summary>
    public static EAttribute GetAttributeKind(EFightFormulaAttribute attribute)
    {
        // Scans EAttribute values in the order Enum.GetValues returns and takes the first whose
        // name ends with "Add" and converts to the attribute. A rate attribute such as HpRate
        // yields its RateAdd kind. None, or an attribute that no Add kind maps to, gives
        // EAttribute.None.
        foreach (EAttribute kind in Enum.GetValues(typeof(EAttribute)))
        {
            if (attribute != EFightFormulaAttribute.None && kind.ToString().EndsWith("Add") && ConvertGearEffect((ushort)kind) == attribute)
                return kind;
        }
        return EAttribute.None;
    }

    // 轉換非比值表示的資料，換言其效果數值一次性呈現
    private static double ConveterEffectValue(EFightFormulaAttribute attribute, ushort gearEffectID, double effectValue)
    {
        // Flat conversion: the matching Add id adds the amount, the matching Dec id subtracts it
        // and any other id gives 0. Rate attributes and None match no case and give 0. Avoid pairs
        // DodgeRateAdd with GeneralDefenseDec, as ConvertGearEffect does.
        double ret = 0.0f;
        switch (attribute)
        {
            case EFightFormulaAttribute.Hp:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.HpAdd:
                        ret = ret + effectValue;
                        break;
                    case EAttribute.HpDec:
                        ret = ret - effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Atk:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.PhysicalPowerAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.PhysicalPowerDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Magic:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.MagicPowerAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.MagicPowerDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Def:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.DefenseAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.DefenseDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Hit:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.HitRateAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.HitRateDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Avoid:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.DodgeRateAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.GeneralDefenseDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Block:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.BlockRateAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.BlockRateDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.AntiBlockRateAdd:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.AntiBlockRateAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.AntiBlockRateDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Cri:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.CriticalRateAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.CriticalRateDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.CriDef:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.AntiCriticalRateAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.AntiCriticalRateDec:
                        ret -= (double)effectValue;
                        break;
                }

                break;
            case EFightFormulaAttribute.CriAtk:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.CriticalValueAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.CriticalValueDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Savvy:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.BlockValueAdd:
                        ret += (double)effectValue;
                        break;
                    case EAttribute.BlockValueDec:
                        ret -= (double)effectValue;
                        break;
                }
                break;
        }
        return ret;
    }
    private static double ConveterEffectRateValue(EFightFormulaAttribute attribute, ushort gearEffectID, double effectValue)
    {
        // Rate conversion handles only Hp, Atk, Magic and Def, through their RateAdd and RateDec
        // ids. Results are per-mille, so 100 means +10% in GetAttribute. Every other attribute or
        // id gives 0, which is why the eight secondary attributes never receive a rate.
        double ret = 0.0f;
        switch (attribute)
        {
            case EFightFormulaAttribute.Hp:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.HpRateAdd:
                        ret = ret + effectValue;
                        break;
                    case EAttribute.HpRateDec:
                        ret = ret - effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Atk:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.PhysicalPowerRateAdd:
                        ret = ret + effectValue;
                        break;
                    case EAttribute.PhysicalPowerRateDec:
                        ret = ret - effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Magic:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.MagicPowerRateAdd:
                        ret = ret + effectValue;
                        break;
                    case EAttribute.MagicPowerRateDec:
                        ret = ret - effectValue;
                        break;
                }
                break;
            case EFightFormulaAttribute.Def:
                switch ((EAttribute)(byte)gearEffectID)
                {
                    case EAttribute.DefenseRateAdd:
                        ret = ret + effectValue;
                        break;
                    case EAttribute.DefenseRateDec:
                        ret = ret - effectValue;
                        break;
                }
                break;
        }
        return ret;
    }
}

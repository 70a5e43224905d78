/// <summary>
/// 吊飾類別
/// </summary>
public static class GearUtil
{
    /// <summary>
    /// 是否是裝備
    /// </summary>
    public static bool IsEquip(this EGear kind)
    {
        // Counts the ten slot kinds that are stored in a gear array indexed by their distance from
        // EGear.Helm. The cash kinds are excluded because they are stored as plain item ids on the
        // role data.
        return kind.In(EGear.Weapon, EGear.Helm, EGear.Clothes, EGear.Ring,
            EGear.Pants, EGear.Belt, EGear.Wrist, EGear.Necklace,
            EGear.Boots, EGear.Amulet);
    }

    /// <summary>
    /// 是否是時裝
    /// </summary>
    public static bool IsCashSuit(this EGear kind)
    {
        // Only the two cash kinds qualify. They are the ones GetWarriorGear and SetWarriorGear
        // route to roleData.cashWeapon and roleData.cashClothes instead of to the gear array.
        return kind.In(EGear.CashWeapon, EGear.CashClothes);
    }
}

/// <summary>
/// 吊飾
/// </summary>
public static class Gear
{
    /// <summary>
    /// 比較需要
    /// </summary>
    public static ECompare GetCompareInfo(ushort warriorIndex, ItemSaveData itemSaveData, bool show = true)
    {
        GearInfo info = new GearInfo();// Temp

        // When show is false, no lookup or score work is done and None is returned, so callers can
        // turn the comparison off for free. The local info only exists to satisfy the out
        // parameter of the overload.
        if (show)
        {
            return GetCompareInfo(warriorIndex, itemSaveData, out info);
        }
        return ECompare.None;
    }

    /// <summary>
    /// 比較武器可以使用
    /// </summary>
    public static ECompare CompareWeaponCanUse(ushort warriorIndex, ItemSaveData itemSaveData)
    {
        // This indexer assumes the item id exists. In GetCompareInfo that is guaranteed because
        // the TryGetValue check above has already passed.
        ItemData itemData = Singleton<Data>.Inst.itemData[itemSaveData.itemId];
        EWeapon weapon = ItemUtil.GetItemWeapon(itemData);
        // The weapon-type check applies only when the item has a weapon type and both the warrior
        // and its npc record are found. If either lookup misses, the check is skipped and only the
        // level requirement is tested.
        if (weapon != EWeapon.None)
        {
            if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
            {
                ushort npcId = Singleton<Warrior>.Inst.warriors[warriorIndex].npcId;
                if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
                {
                    // A weapon item is rejected when its type differs from the weapon fixed on the
                    // warrior's npc data. This is reported before the level, so an item failing
                    // both checks returns ERR_Weapon.
                    if (weapon != Singleton<Data>.Inst.npcData[npcId].weapon)
                    {
                        return ECompare.ERR_Weapon;
                    }
                }
            }
        }
        // Reached for non-weapon items too, so every item passed in is level-checked here.
        if (!ItemUtil.WarriorRequireLv(itemSaveData, warriorIndex))
        {
            return ECompare.ERR_Level;
        }
        return ECompare.None;
    }

    /// <summary>
    /// 比較裝備
    /// </summary>
    public static ECompare GetCompareInfo(ushort warriorIndex, ItemSaveData compareItemSaveData, out GearInfo gearInfo)
    {
        gearInfo = new GearInfo();

        ItemData compareItemData;
        // An unknown item id yields None, meaning no marker, rather than an error code. This is
        // also the only guard that makes the later itemData lookups on this id safe.
        if (!Singleton<Data>.Inst.itemData.TryGetValue(compareItemSaveData.itemId, out compareItemData))
        {
            return ECompare.None;
        }
        // Results are checked in this order: CanNotUse, then ERR_Weapon/ERR_Level, then
        // Upgrade/Degrade. The first failure wins.
        if (!ItemUtil.WarriorCanUse(compareItemSaveData, warriorIndex))
        {
            return ECompare.CanNotUse;
        }
        
        EGear compareEGear = ItemUtil.GearKind(compareItemData);
        // Equipment gets a full fight-point comparison. Everything else only gets the level test
        // in the else branch.
        if (ItemUtil.IsEquip(compareItemSaveData))
        {
            // Any weapon or level error ends the comparison before the warrior's current gear or
            // scores are read.
            ECompare errCode = CompareWeaponCanUse(warriorIndex, compareItemSaveData);
            if (errCode != ECompare.None)
                return errCode;

            WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);

            // This reads the item currently worn in the slot the candidate would occupy. The slot
            // index is the gear kind's numeric value minus one.
            ItemSaveData saveData = warriorSaveData.gear[(int)compareEGear - 1];

            // The effect value is a bit set. It starts from the slot's base attribute, and each
            // ConvertGearEffect result is ORed in, so an effect that appears on several sources is
            // counted only once.
            int currentEffect = (int)FightFormula.GetGearBaseAttribute(compareEGear);
            ItemData data;
            // When the worn slot holds no item known to itemData, currentEffect keeps only the
            // base attribute. In that case only the candidate's effects are added below.
            if (Singleton<Data>.Inst.itemData.TryGetValue(saveData.itemId, out data))
            {
                // Each item carries three random-effect entries. All three are merged, even ones
                // that may convert to no flag.
                for (int i = 0; i < 3; ++i)
                {
                    currentEffect |= (int)FightFormula.ConvertGearEffect(data.randomEffects[i].effect);
                }

                // The two special effects live on the save data, not on the item template, so they
                // are per-copy rolls.
                for (int i = 0; i < 2; ++i)
                {
                    currentEffect |= (int)FightFormula.ConvertGearEffect(saveData.specialEffects[i].effect);
                }

                DressSetsData dressSetsData;
                // The suit id on the save data selects a set-bonus entry. If found, all of its
                // effects are merged regardless of how many set pieces are worn.
                if (Singleton<Data>.Inst.dressSetsData.TryGetValue(saveData.suit, out dressSetsData))
                {
                    for (int i = 0; i < dressSetsData.effectDatas.Length; ++i)
                    {
                        currentEffect |= (int)FightFormula.ConvertGearEffect(dressSetsData.effectDatas[i].kind);
                    }
                }

                // Evolution tiers unlock at evolutionLv 8, 10 and 12 (8 + i*2). For example, level
                // 11 passes for i=0 and i=1 but not i=2, adding the three effects of each of the
                // first two tiers.
                for (int i = 0; i < 3; ++i)
                {
                    if (saveData.evolutionLv >= 8 + i * 2)
                    {
                        for (int j = 0; j < 3; ++j)
                        {
                            // The tier table is chosen by the kind of the item's second effect,
                            // minus one, as an index into strEffectData.
                            currentEffect |= (int)FightFormula.ConvertGearEffect(Singleton<Data>.Inst.strEffectData[data.effects[1].kind - 1].evolution[i].effect[j].kind);
                        }
                    }
                }

                // There are two mosaic sockets. A socket whose mosaicId is not an item id
                // contributes nothing; otherwise every random effect of the socketed item is
                // merged.
                for (int i = 0; i < 2; ++i)
                {
                    if (Singleton<Data>.Inst.itemData.ContainsKey(saveData.mosaicEffects[i].mosaicId))
                    {
                        for (int j = 0; j < Singleton<Data>.Inst.itemData[saveData.mosaicEffects[i].mosaicId].randomEffects.Length; ++j)
                        {
                            currentEffect |= (int)FightFormula.ConvertGearEffect(Singleton<Data>.Inst.itemData[saveData.mosaicEffects[i].mosaicId].randomEffects[j].effect);
                        }
                    }
                }
            }

            // The candidate's effects are ORed on top of the worn item's set, not in place of it.
            // The flag set passed on therefore covers effects from both items.
            int compareEffect = currentEffect;
            // The steps below repeat the worn-item merge for the candidate in the same order:
            // random, special, suit, evolution tiers, mosaics.
            for (int i = 0; i < 3; ++i)
            {
                compareEffect |= (int)FightFormula.ConvertGearEffect(compareItemData.randomEffects[i].effect);
            }

            for (int i = 0; i < 2; ++i)
            {
                compareEffect |= (int)FightFormula.ConvertGearEffect(compareItemSaveData.specialEffects[i].effect);
            }
            DressSetsData dressSetsData2;
            if (Singleton<Data>.Inst.dressSetsData.TryGetValue(compareItemSaveData.suit, out dressSetsData2))
            {
                for (int i = 0; i < dressSetsData2.effectDatas.Length; ++i)
                {
                    compareEffect |= (int)FightFormula.ConvertGearEffect(dressSetsData2.effectDatas[i].kind);
                }
            }

            for (int i = 0; i < 3; ++i)
            {
                // The same thresholds apply here: tier i counts once the candidate's evolutionLv
                // reaches 8, 10 or 12.
                if (compareItemSaveData.evolutionLv >= 8 + i * 2)
                {
                    for (int j = 0; j < 3; ++j)
                    {
                        // Unlike the worn item, the candidate has no item-found guard here.
                        // compareItemData was already confirmed by the TryGetValue at the top of
                        // the method.
                        compareEffect |= (int)FightFormula.ConvertGearEffect(Singleton<Data>.Inst.strEffectData[compareItemData.effects[1].kind - 1].evolution[i].effect[j].kind);
                    }
                }
            }

            for (int i = 0; i < 2; ++i)
            {
                if (Singleton<Data>.Inst.itemData.ContainsKey(compareItemSaveData.mosaicEffects[i].mosaicId))
                {
                    for (int j = 0; j < Singleton<Data>.Inst.itemData[compareItemSaveData.mosaicEffects[i].mosaicId].randomEffects.Length; ++j)
                    {
                        compareEffect |= (int)FightFormula.ConvertGearEffect(Singleton<Data>.Inst.itemData[compareItemSaveData.mosaicEffects[i].mosaicId].randomEffects[j].effect);
                    }
                }
            }

            // The current score is taken from the live warrior before any trial change. It is also
            // passed to GetFightPoint as the reference for the new score.
            FightPoint currentFightPoint = Singleton<Warrior>.Inst.GetWarriorFightPoint(warriorIndex, false);
            gearInfo.currentScore = currentFightPoint.score;

            // The candidate is written into the record returned by Copy, not into the one
            // GetWarrior returned. The trial score is computed on that copy.
            WarriorSaveData warriorTemp = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).Copy();
            SetWarriorGear(warriorTemp, compareEGear, compareItemSaveData);

            // The new score combines the trial gear layout with the merged effect flags. Both
            // scores are stored in gearInfo for the caller even when the result is None.
            FightPoint compareFightPoint = FightFormula.GetFightPoint(warriorTemp, currentFightPoint, compareEffect);
            gearInfo.newScore = compareFightPoint.score;

            // Equal scores fall through to None. So a candidate that changes nothing in the score
            // shows neither an upgrade nor a downgrade.
            if (gearInfo.newScore < gearInfo.currentScore)
            {
                return ECompare.Degrade;
            }
            else if (gearInfo.newScore > gearInfo.currentScore)
            {
                return ECompare.Upgrade;
            }
        }
        else
        {
            // Non-equipment items skip the weapon and score checks. They can only fail on level.
            if (!ItemUtil.WarriorRequireLv(compareItemSaveData, warriorIndex))
            {
                return ECompare.ERR_Level;
            }
        }
        return ECompare.None;
    }

    /// <summary>
    /// 吊飾
    /// </summary>
    public static ItemSaveData GetWarriorGem(this WarriorSaveData warriorSaveData, EGem gearKind)
    {
        switch (gearKind)
        {
            case EGem.Gem1: case EGem.Gem2: case EGem.Gem3: case EGem.Gem4: case EGem.Gem5: case EGem.Gem6:
                // Gems 1–6 map to gem slots 0–5 by their offset from Gem1. CheckIndex guards
                // against a gem array shorter than that offset.
                int index = gearKind - EGem.Gem1;
                if (warriorSaveData.gem.CheckIndex(index) && warriorSaveData.gem[index] != 0)
                {
                    // Slots in gem store the item id minus 33000, and 33000 is added back here.
                    // For example, a stored 5 returns item id 33005. A stored 0 means the slot is
                    // empty.
                    return new ItemSaveData((ushort)(warriorSaveData.gem[index] + 33000), 1, 0);
                }
                break;
            case EGem.Gem7: case EGem.Gem8: case EGem.Gem9: case EGem.Gem10: case EGem.Gem11: case EGem.Gem12:
                // Gems 7–12 map to gem2 slots 0–5. These slots store the item id itself with no
                // offset.
                int index2 = gearKind - EGem.Gem7;
                if (warriorSaveData.gem2.CheckIndex(index2) && warriorSaveData.gem2[index2] != 0)
                {
                    return new ItemSaveData(warriorSaveData.gem2[index2], 1, 0);
                }
                break;
        }

        // An empty or out-of-range slot, or any kind outside the two gem groups, returns a default
        // ItemSaveData rather than null.
        return new ItemSaveData();
    }

    /// <summary>
    /// 取得武將吊飾
    /// </summary>
    public static ItemSaveData GetWarriorGear(this WarriorSaveData warriorSaveData, EGear gearKind)
    {
        switch (gearKind)
        {
            case EGear.Helm: case EGear.Clothes: case EGear.Belt: case EGear.Pants: case EGear.Boots: case EGear.Weapon:
            case EGear.Wrist: case EGear.Necklace: case EGear.Ring: case EGear.Amulet:
                // All ten equip kinds read from the warrior's own gear array at offset gearKind -
                // Helm, so Helm is slot 0.
                return warriorSaveData.gear[gearKind - EGear.Helm];
            case EGear.CashWeapon:
                // Cash slots are read from the role data whatever warrior is passed, and are
                // wrapped as a new ItemSaveData with count 1.
                return new ItemSaveData(Singleton<Role>.Inst.roleData.cashWeapon, 1, 0);
            case EGear.CashClothes:
                return new ItemSaveData(Singleton<Role>.Inst.roleData.cashClothes, 1, 0);
        }
        return new ItemSaveData();
    }

    /// <summary>
    /// 吊飾
    /// </summary>
    public static ItemSaveData GetWarriorGem(ushort warriorIndex, EGem gearKind)
    {
        switch (gearKind)
        {
            case EGem.Gem1: case EGem.Gem2: case EGem.Gem3: case EGem.Gem4: case EGem.Gem5: case EGem.Gem6:
                // This overload fetches the warrior through GetWarrior for every index and does no
                // bounds check. The gem offset must fall inside the gem array.
                WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
                if (warriorSaveData.gem[gearKind - EGem.Gem1] > 0)
                {
                    // The same 33000 offset as the extension overload applies. For ushort, "> 0"
                    // is the same test as "!= 0".
                    ushort id = (ushort)(warriorSaveData.gem[gearKind - EGem.Gem1] + 33000);
                    return new ItemSaveData(id, 1, 0);
                }
                break;
            case EGem.Gem7: case EGem.Gem8: case EGem.Gem9: case EGem.Gem10: case EGem.Gem11: case EGem.Gem12:
                WarriorSaveData warriorSaveData2 = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
                if (warriorSaveData2.gem2[gearKind - EGem.Gem7] > 0)
                {
                    ushort gem2Id = warriorSaveData2.gem2[gearKind - EGem.Gem7];
                    return new ItemSaveData(gem2Id, 1, 0);
                }
                break;
        }

        return new ItemSaveData();
    }

    /// <summary>
    /// 取得武將吊飾
    /// </summary>
    public static ItemSaveData GetWarriorGear(ushort warriorIndex, EGear gearKind)
    {
        switch (gearKind)
        {
            case EGear.Helm: case EGear.Clothes: case EGear.Belt: case EGear.Pants: case EGear.Boots: case EGear.Weapon:
                case EGear.Wrist: case EGear.Necklace: case EGear.Ring: case EGear.Amulet:
                // Index 0 means the role itself, whose gear lives in roleData. Any other index is
                // looked up in the warriors dictionary.
                if (warriorIndex == 0)
                {
                    return Singleton<Role>.Inst.roleData.gear[gearKind - EGear.Helm];
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    return Singleton<Warrior>.Inst.warriors[warriorIndex].gear[gearKind - EGear.Helm];
                }
                // An unknown warrior index breaks out to the default ItemSaveData instead of
                // throwing.
                break;
            case EGear.CashWeapon:
                // Cash slots exist only for the role. For any other warrior index the cash kinds
                // return the default ItemSaveData.
                if (warriorIndex == 0)
                {
                    return new ItemSaveData(Singleton<Role>.Inst.roleData.cashWeapon, 1, 0);
                }
                break;
            case EGear.CashClothes:
                if (warriorIndex == 0)
                {
                    return new ItemSaveData(Singleton<Role>.Inst.roleData.cashClothes, 1, 0);
                }
                break;
        }
        return new ItemSaveData();
    }

    /// <summary>
    /// 吊飾
    /// </summary>
    public static void RemoveWarriorGem(ushort warriorIndex, EGem gearKind)
    {
        switch (gearKind)
        {
            case EGem.Gem1: case EGem.Gem2: case EGem.Gem3: case EGem.Gem4: case EGem.Gem5: case EGem.Gem6:
                // Clearing writes 0, which GetWarriorGem reads as an empty slot. Unknown warrior
                // indexes change nothing, but the refresh below still runs.
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.gem[gearKind - EGem.Gem1] = 0;
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gem[gearKind - EGem.Gem1] = 0;
                }
                break;
            case EGem.Gem7: case EGem.Gem8: case EGem.Gem9: case EGem.Gem10: case EGem.Gem11: case EGem.Gem12:
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.gem2[gearKind - EGem.Gem7] = 0;
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gem2[gearKind - EGem.Gem7] = 0;
                }
                break;
        }

        // The fight point is recomputed after every gem removal, for the role or for the warrior.
        // This runs before the UI refresh, so the UI can show the new value.
        if (warriorIndex == 0)
        {
            FightFormula.UpdatePlayerFightPoint(true);
        }
        else
        {
            FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
        }

        // UpdateGem redraws only while the warrior window is visible. A hidden window is left as
        // it is.
        UIWarrior ui = UIs.GetUI<UIWarrior>();
        if (ui.isVisible)
        {
            ui.UpdateGem(warriorIndex);
        }
    }

    /// <summary>
    /// 移除武將吊飾
    /// </summary>
    public static void RemoveWarriorGear(ushort warriorIndex, EGear gearKind)
    {
        switch (gearKind)
        {
            case EGear.Helm:
            case EGear.Clothes:
            case EGear.Belt:
            case EGear.Pants:
            case EGear.Boots:
            case EGear.Weapon:
            case EGear.Wrist:
            case EGear.Necklace:
            case EGear.Ring:
            case EGear.Amulet:
                if (warriorIndex == 0)
                {
                    // Removing equipment replaces the slot with a default ItemSaveData. The
                    // mosaics and rolls stored on that slot are dropped with it.
                    Singleton<Role>.Inst.roleData.gear[gearKind - EGear.Helm] = new ItemSaveData();
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gear[gearKind - EGear.Helm] = new ItemSaveData();
                }
                break;
            case EGear.CashWeapon:
                if (warriorIndex == 0)
                {
                    // Cash slots are cleared by zeroing the stored id, and only for the role.
                    Singleton<Role>.Inst.roleData.cashWeapon = 0;
                }
                break;
            case EGear.CashClothes:
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.cashClothes = 0;
                }
                break;
        }

        // Here the UI is refreshed before the fight point is recomputed, the reverse of the gem
        // removal order.
        UIWarrior ui = UIs.GetUI<UIWarrior>();
        if (ui.isVisible)
        {
            ui.UpdateGear(EGear.None, -1);
        }

        if (warriorIndex == 0)
        {
            FightFormula.UpdatePlayerFightPoint(true);
        }
        else
        {
            FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
        }
    }

    /// <summary>
    /// 移除武將馬賽克
    /// </summary>
    public static void RemoveWarriorGearMosaic(ushort warriorIndex, EGear gearKind, EMosaic mosaicKind, bool isEnd)
    {
        switch (gearKind)
        {
            case EGear.Helm:
            case EGear.Clothes:
            case EGear.Belt:
            case EGear.Pants:
            case EGear.Boots:
            case EGear.Weapon:
            case EGear.Wrist:
            case EGear.Necklace:
            case EGear.Ring:
            case EGear.Amulet:
                if (warriorIndex == 0)
                {
                    // Only the chosen socket is reset, at offset mosaicKind - Mosaic1. The item
                    // itself and its other socket stay in place. Cash kinds fall through with no
                    // change.
                    Singleton<Role>.Inst.roleData.gear[gearKind - EGear.Helm].mosaicEffects[mosaicKind - EMosaic.Mosaic1] = new ItemSaveData.Mosaic();
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gear[gearKind - EGear.Helm].mosaicEffects[mosaicKind - EMosaic.Mosaic1] = new ItemSaveData.Mosaic();
                }
                break;
        }

        UIWarrior ui = UIs.GetUI<UIWarrior>();
        if (ui.isVisible)
        {
            ui.UpdateGear(EGear.None, -1);
        }
        // The fight point is refreshed only when isEnd is true. A caller removing several mosaics
        // can pass false on all but the last to recompute once.
        if (isEnd)
        {
            if (warriorIndex == 0)
            {
                FightFormula.UpdatePlayerFightPoint(true);
            }
            else
            {
                FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
            }
        }
    }

    /// <summary>
    /// 設置武將馬賽克吊飾
    /// </summary>
    public static void SetWarriorGearMosaic(ushort warriorIndex, EGear gearKind, ItemSaveData itemSaveData)
    {
        switch (gearKind)
        {
            case EGear.Helm:
            case EGear.Clothes:
            case EGear.Belt:
            case EGear.Pants:
            case EGear.Boots:
            case EGear.Weapon:
            case EGear.Wrist:
            case EGear.Necklace:
            case EGear.Ring:
            case EGear.Amulet:
                if (warriorIndex == 0)
                {
                    // The whole slot is replaced by the given save data, just as in
                    // SetWarriorGear. The difference is that this method always refreshes the
                    // fight point.
                    Singleton<Role>.Inst.roleData.gear[gearKind - EGear.Helm] = itemSaveData;
                    // The achievement check runs only for the role, and only when the new item id
                    // is known to itemData.
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        Singleton<Achievement>.Inst.CheckDone(EAchievement.GearRank, null);
                    }
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gear[gearKind - EGear.Helm] = itemSaveData;
                }
                break;
            case EGear.CashWeapon:
                if (warriorIndex == 0)
                {
                    // Cash slots keep only the item id. The other fields of the passed save data
                    // are not stored.
                    Singleton<Role>.Inst.roleData.cashWeapon = itemSaveData.itemId;
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        Singleton<Achievement>.Inst.CheckDone(EAchievement.CashGearItemId, null);
                    }
                }
                break;
            case EGear.CashClothes:
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.cashClothes = itemSaveData.itemId;
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        Singleton<Achievement>.Inst.CheckDone(EAchievement.CashGearItemId, null);
                    }
                }
                break;
        }

        // The inner switch redraws for every slot kind this method can write, including the two
        // cash kinds.
        UIWarrior ui = UIs.GetUI<UIWarrior>();
        if (ui.isVisible)
        {
            switch (gearKind)
            {
                case EGear.Helm:
                case EGear.Clothes:
                case EGear.Belt:
                case EGear.Pants:
                case EGear.Boots:
                case EGear.Weapon:
                case EGear.Wrist:
                case EGear.Necklace:
                case EGear.Ring:
                case EGear.Amulet:
                case EGear.CashClothes:
                case EGear.CashWeapon:
                    ui.UpdateGear(EGear.None, -1);
                    break;
            }
        }

        // There is no isEnd flag here, so the fight point is recomputed after every call.
        if (warriorIndex == 0)
        {
            FightFormula.UpdatePlayerFightPoint(true);
        }
        else
        {
            FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
        }
    }

    /// <summary>
    /// 吊飾
    /// </summary>
    public static void SetWarriorGem(this WarriorSaveData warriorSaveData, EGem gearKind, ItemSaveData itemSaveData)
    {
        switch (gearKind)
        {
            case EGem.Gem1: case EGem.Gem2: case EGem.Gem3: case EGem.Gem4: case EGem.Gem5: case EGem.Gem6:
                ushort id = 0;
                // Ids of 33000 or below store 0, which the getters read as an empty slot. For
                // example, itemId 33012 stores 12.
                if (itemSaveData.itemId > 33000)
                {
                    id = (ushort)(itemSaveData.itemId - 33000);
                }
                warriorSaveData.gem[gearKind - EGem.Gem1] = id;
                break;
            case EGem.Gem7: case EGem.Gem8: case EGem.Gem9: case EGem.Gem10: case EGem.Gem11: case EGem.Gem12:
                byte gem2id = 0;
                // The gem2 slots hold bytes, so the cast keeps the low 8 bits of the id. An item
                // id of 300 would be stored as 44.
                if (itemSaveData.itemId > 0)
                {
                    gem2id = (byte)itemSaveData.itemId;
                }
                warriorSaveData.gem2[gearKind - EGem.Gem7] = gem2id;
                break;
        }
    }

    /// <summary>
    /// 吊飾
    /// </summary>
    public static void SetWarriorGear(this WarriorSaveData warriorSaveData, EGear gearKind, ItemSaveData itemSaveData)
    {
        switch (gearKind)
        {
            case EGear.Helm: case EGear.Clothes: case EGear.Belt: case EGear.Pants: case EGear.Boots: case EGear.Weapon:
            case EGear.Wrist: case EGear.Necklace: case EGear.Ring: case EGear.Amulet:
                // Only the ten equip kinds are written. Cash and other kinds are ignored because a
                // WarriorSaveData has no cash fields. This overload triggers no fight-point,
                // achievement or UI refresh.
                warriorSaveData.gear[gearKind - EGear.Helm] = itemSaveData;
                break;
        }
    }

    /// <summary>
    /// 設置吊飾
    /// </summary>
    public static void SetWarriorGem(ushort warriorIndex, EGem gearKind, ItemSaveData itemSaveData)
    {
        switch (gearKind)
        {
            case EGem.Gem1:
            case EGem.Gem2:
            case EGem.Gem3:
            case EGem.Gem4:
            case EGem.Gem5:
            case EGem.Gem6:
                {
                    // The conversion is the same as in the extension overload: subtract 33000,
                    // with ids at or below it stored as 0.
                    ushort id = 0;
                    if (itemSaveData.itemId > 33000)
                    {
                        id = (ushort)(itemSaveData.itemId - 33000);
                    }

                    if (warriorIndex == 0)
                    {
                        Singleton<Role>.Inst.roleData.gem[gearKind - EGem.Gem1] = id;
                    }
                    else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                    {
                        Singleton<Warrior>.Inst.warriors[warriorIndex].gem[gearKind - EGem.Gem1] = id;
                    }
                }
                break;
            case EGem.Gem7:
            case EGem.Gem8:
            case EGem.Gem9:
            case EGem.Gem10:
            case EGem.Gem11:
            case EGem.Gem12:
                {
                    // A byte slot, as in the extension overload. The value is cast straight from
                    // itemId.
                    byte id = 0;
                    if (itemSaveData.itemId > 0)
                    {
                        id = (byte)itemSaveData.itemId;
                    }

                    if (warriorIndex == 0)
                    {
                        Singleton<Role>.Inst.roleData.gem2[gearKind - EGem.Gem7] = id;
                    }
                    else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                    {
                        Singleton<Warrior>.Inst.warriors[warriorIndex].gem2[gearKind - EGem.Gem7] = id;
                    }
                }
                break;
        }

        // The fight point is recomputed before the UI refresh so the redrawn window can reflect
        // the new gem.
        if (warriorIndex == 0)
        {
            FightFormula.UpdatePlayerFightPoint(true);
        }
        else
        {
            FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
        }

        UIWarrior ui = UIs.GetUI<UIWarrior>();
        if (ui.isVisible)
        {
            // Both gem groups trigger the same UpdateGem call. Other kinds cause no redraw.
            switch (gearKind)
            {
                case EGem.Gem1:
                case EGem.Gem2:
                case EGem.Gem3:
                case EGem.Gem4:
                case EGem.Gem5:
                case EGem.Gem6:
                    ui.UpdateGem(warriorIndex);
                    break;
                case EGem.Gem7:
                case EGem.Gem8:
                case EGem.Gem9:
                case EGem.Gem10:
                case EGem.Gem11:
                case EGem.Gem12:
                    ui.UpdateGem(warriorIndex);
                    break;
            }
        }
    }

    /// <summary>
    /// 設置吊飾
    /// </summary>
    public static void SetWarriorGear(ushort warriorIndex, EGear gearKind, ItemSaveData itemSaveData, bool isEnd)
    {
        switch (gearKind)
        {
            case EGear.Helm:
            case EGear.Clothes:
            case EGear.Belt:
            case EGear.Pants:
            case EGear.Boots:
            case EGear.Weapon:
            case EGear.Wrist:
            case EGear.Necklace:
            case EGear.Ring:
            case EGear.Amulet:
                // The role's slot triggers the GearRank achievement check. A warrior's slot does
                // not.
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.gear[gearKind - EGear.Helm] = itemSaveData;
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        Singleton<Achievement>.Inst.CheckDone(EAchievement.GearRank, null);
                    }
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gear[gearKind - EGear.Helm] = itemSaveData;
                }
                break;
            case EGear.CashWeapon:
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.cashWeapon = itemSaveData.itemId;
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        Singleton<Achievement>.Inst.CheckDone(EAchievement.CashGearItemId, null);
                    }
                }
                break;
            case EGear.CashClothes:
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.cashClothes = itemSaveData.itemId;
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        Singleton<Achievement>.Inst.CheckDone(EAchievement.CashGearItemId, null);
                    }
                }
                break;
        }

        UIWarrior ui = UIs.GetUI<UIWarrior>();
        if (ui.isVisible)
        {
            switch (gearKind)
            {
                case EGear.Helm:
                case EGear.Clothes:
                case EGear.Belt:
                case EGear.Pants:
                case EGear.Boots:
                case EGear.Weapon:
                case EGear.Wrist:
                case EGear.Necklace:
                case EGear.Ring:
                case EGear.Amulet:
                case EGear.CashClothes:
                case EGear.CashWeapon:
                    ui.UpdateGear(EGear.None, -1);
                    break;
            }
        }
        // As with mosaic removal, the fight point is recomputed only when isEnd is true. This lets
        // a batch of equips finish with a single recompute.
        if (isEnd)
        {
            if (warriorIndex == 0)
            {
                FightFormula.UpdatePlayerFightPoint(true);
            }
            else
            {
                FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
            }
        }
    }

    /// <summary>
    /// 取得武將吊飾等級
    /// </summary>
    public static ushort GetWarriorGemLv(ushort warriorIndex, EGem gearKind)
    {
        switch (gearKind)
        {
            case EGem.Gem1: case EGem.Gem2: case EGem.Gem3: case EGem.Gem4: case EGem.Gem5: case EGem.Gem6:
                if (warriorIndex == 0)
                {
                    // Gem levels are stored per slot in gemLv and gem2Lv, matching the offsets
                    // used for the gem ids.
                    return Singleton<Role>.Inst.roleData.gemLv[gearKind - EGem.Gem1];
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    return Singleton<Warrior>.Inst.warriors[warriorIndex].gemLv[gearKind - EGem.Gem1];
                }
                break;
            case EGem.Gem7: case EGem.Gem8: case EGem.Gem9: case EGem.Gem10: case EGem.Gem11: case EGem.Gem12:
                if (warriorIndex == 0)
                {
                    return Singleton<Role>.Inst.roleData.gem2Lv[gearKind - EGem.Gem7];
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    return Singleton<Warrior>.Inst.warriors[warriorIndex].gem2Lv[gearKind - EGem.Gem7];
                }
                break;
        }

        // Unknown warriors and kinds outside the two gem groups report level 0.
        return 0;
    }

    public static ushort GetWarriorGearLv(this WarriorSaveData warriorSaveData, EGear gearKind)
    {
        // There is no kind check here. The caller must pass one of the ten equip kinds so the
        // offset from Helm lands inside gearLv.
        return warriorSaveData.gearLv[gearKind - EGear.Helm];
    }

    /// <summary>
    /// 取得武將吊飾等級
    /// </summary>
    public static ushort GetWarriorGearLv(ushort warriorIndex, EGear gearKind)
    {
        switch (gearKind)
        {
            case EGear.Helm:
            case EGear.Clothes:
            case EGear.Belt:
            case EGear.Pants:
            case EGear.Boots:
            case EGear.Weapon:
            case EGear.Wrist:
            case EGear.Necklace:
            case EGear.Ring:
            case EGear.Amulet:
                if (warriorIndex == 0)
                {
                    return Singleton<Role>.Inst.roleData.gearLv[gearKind - EGear.Helm];
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    return Singleton<Warrior>.Inst.warriors[warriorIndex].gearLv[gearKind - EGear.Helm];
                }
                break;
            // Cash slots have no level and always report 0.
            case EGear.CashWeapon:
                return 0;
            case EGear.CashClothes:
                return 0;
        }

        return 0;
    }

    /// <summary>
    /// 設置武將吊飾等級
    /// </summary>
    public static void SetWarriorGemLv(ushort warriorIndex, EGem gearKind, byte enhanceLv, ushort currentLv)
    {
        switch (gearKind)
        {
            case EGem.Gem1: case EGem.Gem2: case EGem.Gem3: case EGem.Gem4: case EGem.Gem5: case EGem.Gem6:
                if (warriorIndex == 0)
                {
                    // Levels are stored as bytes, so currentLv is cast. For example, 300 would be
                    // stored as 44. enhanceLv takes no part in what is written.
                    Singleton<Role>.Inst.roleData.gemLv[gearKind - EGem.Gem1] = (byte)currentLv;
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gemLv[gearKind - EGem.Gem1] = (byte)currentLv;
                }
                break;
            case EGem.Gem7: case EGem.Gem8: case EGem.Gem9: case EGem.Gem10: case EGem.Gem11: case EGem.Gem12:
                if (warriorIndex == 0)
                {
                    Singleton<Role>.Inst.roleData.gem2Lv[gearKind - EGem.Gem7] = (byte)currentLv;
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gem2Lv[gearKind - EGem.Gem7] = (byte)currentLv;
                }
                break;
        }
    }

    /// <summary>
    /// 設置武將吊飾等級
    /// </summary>
    public static void SetWarriorGearLv(ushort warriorIndex, EGear gearKind, byte enhanceLv, ushort currentLv)
    {
        switch (gearKind)
        {
            case EGear.Helm:
            case EGear.Clothes:
            case EGear.Belt:
            case EGear.Pants:
            case EGear.Boots:
            case EGear.Weapon:
            case EGear.Wrist:
            case EGear.Necklace:
            case EGear.Ring:
            case EGear.Amulet:
                if (warriorIndex == 0)
                {
                    // Equip levels are stored as full ushort values with no narrowing. Cash kinds
                    // are accepted and ignored.
                    Singleton<Role>.Inst.roleData.gearLv[gearKind - EGear.Helm] = currentLv;
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(warriorIndex))
                {
                    Singleton<Warrior>.Inst.warriors[warriorIndex].gearLv[gearKind - EGear.Helm] = currentLv;
                }
                break;
            case EGear.CashWeapon:
                break;
            case EGear.CashClothes:
                break;
        }
    }

    /// <summary>
    /// 取得部位名稱
    /// </summary>
    public static string ToCaption(this EGear gear)
    {
        switch (gear)
        {
            // Each of the ten equip kinds maps to its own text entry.
            case EGear.Helm: return Text.Get(186);
            case EGear.Clothes: return Text.Get(187);
            case EGear.Belt: return Text.Get(188);
            case EGear.Pants: return Text.Get(189);
            case EGear.Boots: return Text.Get(190);
            case EGear.Weapon: return Text.Get(191);
            case EGear.Wrist: return Text.Get(192);
            case EGear.Necklace: return Text.Get(193);
            case EGear.Ring:  return Text.Get(194);
            case EGear.Amulet: return Text.Get(195);
        }

        // Cash kinds and any other value have no caption and return an empty string.
        return string.Empty;
    }
}

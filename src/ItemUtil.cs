/*
 * Static extension helpers that classify items by their static table entry in
 * Singleton<Data>.Inst.itemData, keyed by item id. Most ItemSaveData overloads first check that
 * the id is in the table and return false or 0 if it is not, then hand off to the ItemData
 * overload, which often hands off again to the EItem overload. IsLinkFiveElement,
 * WarriorRequireLv, WarriorCanUse and IsMosaic(ItemData) index the table without that check, so
 * callers must pass ids that exist. The level and usability checks also read live Role, Warrior
 * and Bag state.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ItemUtil
{
  /// <summary>
  /// Ids missing from the table count as non-weapons. The four kinds here are the same ones
  /// GetItemWeapon maps, Order ranks 1 and GearKind sends to EGear.Weapon.
  /// </summary>
  public static bool IsWeapon(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    return GUtil.In<EItem>(Singleton<Data>.Inst.itemData[data.itemId].kind, new EItem[4]
    {
      EItem.Knife,
      EItem.Sword,
      EItem.Fist,
      EItem.Stick
    });
  }

  /// <summary>
  /// Each weapon item kind maps one to one onto EWeapon. Armour, cash suits and every other kind
  /// give EWeapon.None.
  /// </summary>
  public static EWeapon GetItemWeapon(this ItemData data)
  {
    switch (data.kind)
    {
      case EItem.Knife:
        return EWeapon.Knife;
      case EItem.Sword:
        return EWeapon.Sword;
      case EItem.Fist:
        return EWeapon.Fist;
      case EItem.Stick:
        return EWeapon.Stick;
      default:
        return EWeapon.None;
    }
  }

  /// <summary>
  /// Both extra-skill reward kinds count, whether counted by number or by level.
  /// </summary>
  public static bool IsExtraSkill(this RewardData data)
  {
    switch (data.kind)
    {
      case EReward.ExtraSkillWithNum:
      case EReward.ExtraSkillWithLv:
        return true;
      default:
        return false;
    }
  }

  public static bool IsAchieve(this RewardData data)
  {
    EReward kind = data.kind;
    if (kind != EReward.Achieve)
      return false;
    return true;
  }

  /// <summary>
  /// Cash weapon and cash clothes are not in the IsEquip set, so CanUse checks them separately and
  /// makes them role-only.
  /// </summary>
  public static bool IsCashSuit(this EItem kind)
  {
    return GUtil.In<EItem>(kind, new EItem[2]
    {
      EItem.CashWeapon,
      EItem.CashClothes
    });
  }

  public static bool IsCashSuit(this ItemData itemData)
  {
    return IsCashSuit(itemData.kind);
  }

  public static bool IsCashSuit(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    return IsCashSuit(Singleton<Data>.Inst.itemData[data.itemId]);
  }

  /// <summary>
  /// Thirteen kinds: the four weapon kinds plus nine armour and accessory kinds. GearKind still
  /// gives the cash kinds their own slots even though they are excluded here.
  /// </summary>
  public static bool IsEquip(this EItem kind)
  {
    return GUtil.In<EItem>(kind, new EItem[13]
    {
      EItem.Knife,
      EItem.Sword,
      EItem.Fist,
      EItem.Stick,
      EItem.Helm,
      EItem.Clothes,
      EItem.Ring,
      EItem.Pants,
      EItem.Belt,
      EItem.Wrist,
      EItem.Necklace,
      EItem.Boots,
      EItem.Amulet
    });
  }
  public static bool IsEquip(this ItemData itemdata)
  {
    return IsEquip(itemdata.kind);
  }
  public static bool IsEquip(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    return IsEquip(Singleton<Data>.Inst.itemData[data.itemId]);
  }

  /// <summary>
  /// An item has a socket when either of its first two mosaicKind entries is nonzero, so mosaicKind
  /// needs at least two elements. For example, {0, 3} gives true and {0, 0} gives false.
  /// </summary>
  public static bool IsCanMosaic(this ItemData itemData)
  {
    return (int) itemData.mosaicKind[0] != 0 || (int) itemData.mosaicKind[1] != 0;
  }

  public static bool IsCanMosaic(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    return IsCanMosaic(Singleton<Data>.Inst.itemData[data.itemId]);
  }

  /// <summary>
  /// Gem and Gem2 both count, the same pair that GemKind converts.
  /// </summary>
  public static bool IsGem(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    if (Singleton<Data>.Inst.itemData[data.itemId].kind != EItem.Gem)
      return Singleton<Data>.Inst.itemData[data.itemId].kind == EItem.Gem2;
    return true;
  }

  /// <summary>
  /// Checks this item's two element effects against the gear in two linked slots of the same
  /// wearer. The linked slots come from the fiveElements entry for this item's gear kind (linkId
  /// and linkId2). specialEffects[0] is mapped through ToNeedElement before it is compared with the
  /// first linked gear. specialEffects[1] is compared as-is with the second. The item needs at
  /// least two specialEffects, and its gear kind must be a key in fiveElements.
  /// </summary>
  public static ECompare IsLinkFiveElement(this ItemSaveData itemSaveData, ushort warriorIndex)
  {
    ECompare ecompare = ECompare.None;
    EFiveElement needElement = ((EFiveElement) itemSaveData.specialEffects[0].kind).ToNeedElement();
    EGear linkId1 = Singleton<Data>.Inst.fiveElements[Singleton<Data>.Inst.itemData[itemSaveData.itemId].GearKind()].linkId;
    ItemSaveData warriorGear1 = Gear.GetWarriorGear(warriorIndex, linkId1);
    // Linked gear with no specialEffects reads as None, and None never matches because of the
    // checks below.
    EFiveElement linkGearElement1 = warriorGear1.specialEffects == null ? EFiveElement.None : (EFiveElement) (byte) warriorGear1.specialEffects[0].kind;
    EFiveElement linkElement = (EFiveElement) itemSaveData.specialEffects[1].kind;
    EGear linkId2 = Singleton<Data>.Inst.fiveElements[Singleton<Data>.Inst.itemData[itemSaveData.itemId].GearKind()].linkId2;
    ItemSaveData warriorGear2 = Gear.GetWarriorGear(warriorIndex, linkId2);
    EFiveElement linkGearElement2 = warriorGear2.specialEffects == null ? EFiveElement.None : (EFiveElement) (byte) warriorGear2.specialEffects[0].kind;
    // A double match wins over a single one. For example, own element Wood needs Fire. If linked
    // gear 1 is Fire and linked gear 2 equals specialEffects[1], the result is IsLinkElement_Both.
    // Only the first match gives IsLinkElement, only the second gives IsLinkElement_Reverse, and
    // neither gives None.
    if (needElement == linkGearElement1 && linkElement == linkGearElement2 && needElement != EFiveElement.None && linkElement != EFiveElement.None)
      ecompare = ECompare.IsLinkElement_Both;
    else if (needElement == linkGearElement1 && needElement != EFiveElement.None)
      ecompare = ECompare.IsLinkElement;
    else if (linkElement == linkGearElement2 && linkElement != EFiveElement.None)
      ecompare = ECompare.IsLinkElement_Reverse;
    return ecompare;
  }

  public static bool IsSoul(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    return Singleton<Data>.Inst.itemData[data.itemId].kind == EItem.SoulTonic;
  }

  /// <summary>
  /// The static test needs a nonzero kind and value on the first effect, requireLv of at least 90,
  /// and an equipment kind. For example, equipment with requireLv 90 and a nonzero effect[0]
  /// returns true without asking the bag. Anything else falls back to Bag.IsSpecialSuit on the item
  /// id.
  /// </summary>
  public static bool IsEvolution(this ItemData data)
  {
    if ((int) data.effects[0].kind != 0 && (int) data.effects[0].value != 0 && ((int) data.requireLv >= 90 && data.IsEquip()))
      return true;
    return Singleton<Bag>.Inst.IsSpecialSuit(data.Id);
  }

  /// <summary>
  /// Adds a condition on the saved instance. Items that can level their evolution qualify only once
  /// evolutionLv is exactly 12. Other items need rank 4 or higher. In both cases the static
  /// IsEvolution must also hold.
  /// </summary>
  public static bool IsEvolution(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    if (Singleton<Data>.Inst.itemData[data.itemId].IsCanEvolutionLvUp())
    {
      if ((int) data.evolutionLv == 12)
        return Singleton<Data>.Inst.itemData[data.itemId].IsEvolution();
      return false;
    }
    if ((int) data.rank > 3)
      return Singleton<Data>.Inst.itemData[data.itemId].IsEvolution();
    return false;
  }

  /// <summary>
  /// Needs an equipment kind, a nonzero kind and value on the second effect, and nonzero growth and
  /// value indexes.
  /// </summary>
  public static bool IsCanEvolutionLvUp(this ItemData data)
  {
    if (!data.IsEquip() || (int) data.effects[1].kind == 0 || ((int) data.effects[1].value == 0 || (int) data.evolution_GrowUpIndex == 0))
      return false;
    return (int) data.evolution_ValueIndex != 0;
  }

  /// <summary>
  /// Stays true while evolutionLv is below 12. At 12 it turns false, and that is the level at which
  /// IsEvolution(ItemSaveData) can start returning true for such items.
  /// </summary>
  public static bool IsCanEvolutionLvUp(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId) || !Singleton<Data>.Inst.itemData[data.itemId].IsEquip())
      return false;
    if (Singleton<Data>.Inst.itemData[data.itemId].IsCanEvolutionLvUp())
      return (int) data.evolutionLv < 12;
    return false;
  }

  /// <summary>
  /// Only Mosaic items qualify, and this reads the same evolutionLv field with the same cap of 12.
  /// </summary>
  public static bool IsMosaicLvUp(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId) || Singleton<Data>.Inst.itemData[data.itemId].kind != EItem.Mosaic)
      return false;
    return (int) data.evolutionLv < 12;
  }
  /// <summary>
  /// Looks the kind up again by itemData.Id instead of reading itemData.kind, so the Id must be a
  /// table key or the indexer fails.
  /// </summary>
  public static bool IsMosaic(this ItemData itemData)
  {
    return Singleton<Data>.Inst.itemData[itemData.Id].kind == EItem.Mosaic;
  }

  public static bool IsMosaic(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    return IsMosaic(Singleton<Data>.Inst.itemData[data.itemId]);
  }

  /// <summary>
  /// Socket kinds are read from targetItemId's mosaicKind and matched against data's
  /// effects[1].kind. Single-stat sockets need the two values to be equal. AttackAndMagic accepts
  /// raw kinds 1 or 4, HealthAndDefense accepts 3 or 2, and All accepts anything. Any other socket
  /// value, such as 0, never matches. For example, a HealthAndDefense socket with effects[1].kind 2
  /// returns true.
  /// </summary>
  public static bool IsCanMosaicKind(this ItemSaveData data, ushort targetItemId, int isChooseOne = -1)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(targetItemId) || !Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    // A value other than -1 is used directly as an index into mosaicKind, so it must be 0 or 1.
    // This path does not look at whether data's slot at that index is already filled.
    if (isChooseOne != -1)
    {
      switch ((EMosaicEffect) Singleton<Data>.Inst.itemData[targetItemId].mosaicKind[isChooseOne])
      {
        case EMosaicEffect.Attack:
        case EMosaicEffect.Defense:
        case EMosaicEffect.Health:
        case EMosaicEffect.Magic:
          if (Singleton<Data>.Inst.itemData[targetItemId].mosaicKind[isChooseOne] == Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind)
            return true;
          break;
        case EMosaicEffect.AttackAndMagic:
          if ((int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 1 || (int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 4)
            return true;
          break;
        case EMosaicEffect.HealthAndDefense:
          if ((int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 3 || (int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 2)
            return true;
          break;
        case EMosaicEffect.All:
          return true;
      }
    }
    else
    {
      // Both indexes are scanned in order and the first match returns. An index is skipped when
      // data's own mosaicEffects entry there has a nonzero mosaicId.
      for (int index = 0; index < 2; ++index)
      {
        if ((int) data.mosaicEffects[index].mosaicId == 0)
        {
          switch ((EMosaicEffect) Singleton<Data>.Inst.itemData[targetItemId].mosaicKind[index])
          {
            case EMosaicEffect.Attack:
            case EMosaicEffect.Defense:
            case EMosaicEffect.Health:
            case EMosaicEffect.Magic:
              if (Singleton<Data>.Inst.itemData[targetItemId].mosaicKind[index] == Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind)
                return true;
              break;
            case EMosaicEffect.AttackAndMagic:
              if ((int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 1 || (int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 4)
                return true;
              break;
            case EMosaicEffect.HealthAndDefense:
              if ((int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 3 || (int) Singleton<Data>.Inst.itemData[data.itemId].effects[1].kind == 2)
                return true;
              break;
            case EMosaicEffect.All:
              return true;
          }
        }
      }
    }
    return false;
  }

  /// <summary>
  /// True for a Mosaic item at evolutionLv 12 whose first effect kind is nonzero.
  /// </summary>
  public static bool IsMosaicTransform(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    if (data.IsMosaic() && (int) data.evolutionLv == 12)
      return (int) Singleton<Data>.Inst.itemData[data.itemId].effects[0].kind != 0;
    return false;
  }
  public static bool IsLuckyBag(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return false;
    return Singleton<Data>.Inst.itemData[data.itemId].kind == EItem.LuckyBag;
  }

  /// <summary>
  /// Gives a sort rank by kind. Weapons are 1, armour 2, cash suits 3, lucky bags and keys 4, cash
  /// 5, expansions 6, skill books 7 and tonics 8. Every unlisted kind gets 9 plus its byte value,
  /// so these always sort after the listed kinds and among themselves by enum value. For example, a
  /// kind with value 20 gets rank 29.
  /// </summary>
  public static int Order(this ItemData data)
  {
    switch (data.kind)
    {
      case EItem.Knife:
      case EItem.Sword:
      case EItem.Fist:
      case EItem.Stick:
        return 1;
      case EItem.Helm:
      case EItem.Clothes:
      case EItem.Pants:
      case EItem.Ring:
      case EItem.Belt:
      case EItem.Wrist:
      case EItem.Necklace:
      case EItem.Boots:
      case EItem.Amulet:
        return 2;
      case EItem.CashWeapon:
      case EItem.CashClothes:
        return 3;
      case EItem.LuckyBag:
      case EItem.Key:
        return 4;
      case EItem.Cash:
        return 5;
      case EItem.Expand:
        return 6;
      case EItem.SkillBook:
        return 7;
      case EItem.Tonic:
      case EItem.Passive:
      case EItem.WarriorTonic:
        return 8;
      default:
        return 9 + (byte) data.kind;
    }
  }

  /// <summary>
  /// Tip values of 100 and up encode a dress group as tip minus 100, so tip 103 gives 3. Missing
  /// ids and tips below 100 give 0. Results above 255 wrap in the byte cast, so tip 356 also gives
  /// 0.
  /// </summary>
  public static byte DressKind(this ItemSaveData data)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return 0;
    if (Singleton<Data>.Inst.itemData[data.itemId].tip < 100u)
      return 0;
    return (byte) (Singleton<Data>.Inst.itemData[data.itemId].tip - 100u);
  }

  /// <summary>
  /// Derives the dress group the same way DressKind does, then scans dressSetsData for the first
  /// entry with that group. Items with a tip below 100 search for group 0. A kind of 1 returns the
  /// random item id and any other kind returns the fixed item id. The result is 0 when no entry
  /// matches.
  /// </summary>
  public static ushort GetMakeSuitItem(this ItemSaveData data, int kind = 1)
  {
    if (!Singleton<Data>.Inst.itemData.ContainsKey(data.itemId))
      return 0;
    byte dressGroup;
    if (Singleton<Data>.Inst.itemData[data.itemId].tip < 100u)
    {
      dressGroup = (byte) 0;
    }
    else
    {
      ItemData itemData = Singleton<Data>.Inst.itemData[data.itemId];
      dressGroup = (byte) (itemData.tip - 100u);
    }
    foreach (KeyValuePair<byte, DressSetsData> current in Singleton<Data>.Inst.dressSetsData)
    {
      if ((int) current.Value.group == (int) dressGroup)
      {
        if (kind == 1)
          return current.Value.randomItemId;
        return current.Value.fixedItemId;
      }
    }
    return 0;
  }

  /// <summary>
  /// Converts the gem's first effect kind to EGem by adding 11 before the byte cast, so effect kind
  /// 1 becomes EGem value 12. Non-gem kinds give None.
  /// </summary>
  public static EGem GemKind(this ItemData data)
  {
    switch (data.kind)
    {
      case EItem.Gem:
      case EItem.Gem2:
        return (EGem) (byte) (data.effects[0].kind + 11);
      default:
        return EGem.None;
    }
  }

  /// <summary>
  /// Levels 0 to 4 each pick a colour. Negative or larger levels fall back to white, the same as
  /// level 0.
  /// </summary>
  public static Color Get_GemLvColor(int lv)
  {
    switch (lv)
    {
      case 0:
        return Text.white;
      case 1:
        return Text.green;
      case 2:
        return Text.blue;
      case 3:
        return Text.purple;
      case 4:
        return Text.yellow;
      default:
        return Text.white;
    }
  }

  /// <summary>
  /// All four weapon kinds share the Weapon slot. IsLinkFiveElement uses the result as the
  /// fiveElements key, and WarriorRequireLv uses it, minus one, as the gearLvDown index.
  /// </summary>
  public static EGear GearKind(this ItemData data)
  {
    switch (data.kind)
    {
      case EItem.Knife:
      case EItem.Sword:
      case EItem.Fist:
      case EItem.Stick:
        return EGear.Weapon;
      case EItem.Helm:
        return EGear.Helm;
      case EItem.Clothes:
        return EGear.Clothes;
      case EItem.Ring:
        return EGear.Ring;
      case EItem.Pants:
        return EGear.Pants;
      case EItem.Belt:
        return EGear.Belt;
      case EItem.Wrist:
        return EGear.Wrist;
      case EItem.Necklace:
        return EGear.Necklace;
      case EItem.Boots:
        return EGear.Boots;
      case EItem.Amulet:
        return EGear.Amulet;
      case EItem.CashWeapon:
        return EGear.CashWeapon;
      case EItem.CashClothes:
        return EGear.CashClothes;
      default:
        return EGear.None;
    }
  }

  /// <summary>
  /// Casts the item's Id, not its kind, to EGearCostDown. Only specific item ids map to a slot, and
  /// all others give None.
  /// </summary>
  public static EGear GearCostDownKind(this ItemData data)
  {
    switch ((EGearCostDown) data.Id)
    {
      case EGearCostDown.Weapon:
        return EGear.Weapon;
      case EGearCostDown.Helm:
        return EGear.Helm;
      case EGearCostDown.Clothes:
        return EGear.Clothes;
      case EGearCostDown.Pants:
        return EGear.Pants;
      case EGearCostDown.Ring:
        return EGear.Ring;
      case EGearCostDown.Belt:
        return EGear.Belt;
      case EGearCostDown.Wrist:
        return EGear.Wrist;
      case EGearCostDown.Amulet:
        return EGear.Amulet;
      case EGearCostDown.Boots:
        return EGear.Boots;
      case EGearCostDown.Necklace:
        return EGear.Necklace;
      default:
        return EGear.None;
    }
  }

  /// <summary>
  /// warriorIndex 0 means the player role, and any other value selects an entry in
  /// Warrior.warriors. When requireLv is 0, requireTopLv acts as a ceiling on level. Otherwise
  /// level plus lvDown must reach requireLv. For example, requireLv 50, level 47 and lvDown 3 give
  /// 50 &gt;= 50, which is true. A role-only item with a nonzero index, or a warrior-only item with
  /// index 0, falls through to false.
  /// </summary>
  public static bool WarriorRequireLv(this ItemSaveData data, ushort warriorIndex)
  {
    ItemData itemData = Singleton<Data>.Inst.itemData[data.itemId];
    // lvDown is the wearer's level reduction for this item's gear slot, indexed by GearKind minus
    // one. It is taken only when GearUtil.IsEquip accepts that slot and is 0 otherwise.
    byte lvDown = warriorIndex != (ushort) 0 ? (!GearUtil.IsEquip(itemData.GearKind()) ? (byte) 0 : Singleton<Warrior>.Inst.warriors[(int) warriorIndex].gearLvDown[(int) ((int) itemData.GearKind() - 1)]) : (!GearUtil.IsEquip(itemData.GearKind()) ? (byte) 0 : Singleton<Role>.Inst.roleData.gearLvDown[(int) ((int) itemData.GearKind() - 1)]);
    switch (itemData.CanUse())
    {
      case ECanUes.OnlyRole:
        if ((int) warriorIndex == 0)
        {
          if ((int) itemData.requireLv == 0)
            return Singleton<Role>.Inst.roleData.level <= (int) itemData.requireTopLv;
          return Singleton<Role>.Inst.roleData.level + (int) lvDown >= (int) itemData.requireLv;
        }
        break;
      case ECanUes.OnlyWarrior:
        if ((int) warriorIndex != 0)
        {
          if ((int) itemData.requireLv == 0)
            return (int) Singleton<Warrior>.Inst.warriors[(int) warriorIndex].level <= (int) itemData.requireTopLv;
          return (int) Singleton<Warrior>.Inst.warriors[(int) warriorIndex].level + (int) lvDown >= (int) itemData.requireLv;
        }
        break;
      // Items with no usage restriction are checked against the role's level, whatever
      // warriorIndex is.
      case ECanUes.None:
        if ((int) itemData.requireLv == 0)
          return Singleton<Role>.Inst.roleData.level <= (int) itemData.requireTopLv;
        return Singleton<Role>.Inst.roleData.level + (int) lvDown >= (int) itemData.requireLv;
      case ECanUes.All:
        // Equipment reads the wearer through GetWarrior, so index 0 is resolved by that call
        // rather than by roleData.
        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
        if ((int) itemData.requireLv == 0)
          return (int) warrior.level <= (int) itemData.requireTopLv;
        return (int) warrior.level + (int) lvDown >= (int) itemData.requireLv;
    }
    return false;
  }

  /// <summary>
  /// Checks only who may use the item, not level, which WarriorRequireLv handles. Role-only items
  /// need index 0 with a record whose npcId is 0. Warrior-only items need a nonzero index with a
  /// nonzero npcId. Every other usage kind is allowed.
  /// </summary>
  public static bool WarriorCanUse(this ItemSaveData data, ushort warriorIndex)
  {
    switch (Singleton<Data>.Inst.itemData[data.itemId].CanUse())
    {
      case ECanUes.OnlyRole:
        if ((int) warriorIndex == 0)
          return (int) Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId == 0;
        return false;
      case ECanUes.OnlyWarrior:
        if ((int) warriorIndex != 0)
          return (int) Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId != 0;
        return false;
      default:
        return true;
    }
  }
  /// <summary>
  /// The mall kind is cast straight to EReward, so the mall kinds must have the same numeric values
  /// as the matching reward kinds.
  /// </summary>
  public static RewardData ToRewardData(this MallData data)
  {
    return new RewardData((EReward) data.kind, data.itemId, data.itemNum);
  }
  /// <summary>
  /// Each of the five elements gets its localized caption from Text.Get. None and any other value
  /// give an empty string.
  /// </summary>
  public static string ToCaption(this EFiveElement element)
  {
    switch (element)
    {
      case EFiveElement.Metal:
        return Text.Get(50908u);
      case EFiveElement.Wood:
        return Text.Get(50909u);
      case EFiveElement.Water:
        return Text.Get(50910u);
      case EFiveElement.Fire:
        return Text.Get(50911u);
      case EFiveElement.Earth:
        return Text.Get(50912u);
      default:
        return string.Empty;
    }
  }

  /// <summary>
  /// Follows the generating cycle Wood to Fire to Earth to Metal to Water and back to Wood.
  /// IsLinkFiveElement uses it to find the element the first linked gear must carry.
  /// </summary>
  public static EFiveElement ToNeedElement(this EFiveElement element)
  {
    switch (element)
    {
      case EFiveElement.Wood:
        return EFiveElement.Fire;
      case EFiveElement.Fire:
        return EFiveElement.Earth;
      case EFiveElement.Earth:
        return EFiveElement.Metal;
      case EFiveElement.Metal:
        return EFiveElement.Water;
      case EFiveElement.Water:
        return EFiveElement.Wood;
      default:
        return EFiveElement.None;
    }
  }

  /// <summary>
  /// The checks run in order. Equipment is usable by all, and cash suits are role-only. After that,
  /// tonic kinds are decided by their first effect kind, and soul tonics by their soulpower data in
  /// the bag (0 all, 1 role, 2 warrior). Anything unmatched, including tonics with other effect
  /// kinds, gives None.
  /// </summary>
  public static ECanUes CanUse(this ItemData itemData)
  {
    if (itemData.IsEquip())
      return ECanUes.All;
    if (itemData.IsCashSuit())
      return ECanUes.OnlyRole;
    switch (itemData.kind)
    {
      case EItem.Tonic:
        if ((int) itemData.effects[0].kind == 2)
          return ECanUes.OnlyRole;
        break;
      case EItem.WarriorTonic:
        if ((int) itemData.effects[0].kind == 1)
          return ECanUes.OnlyWarrior;
        if ((int) itemData.effects[0].kind == 2)
          return ECanUes.OnlyWarrior;
        break;
      case EItem.WarriorStatusConvert:
        return ECanUes.OnlyWarrior;
      case EItem.SoulTonic:
        // A soulpower kind outside 0 to 2 breaks out of the switch and ends as None.
        SoulpowerData soulpowerData = Singleton<Bag>.Inst.GetSoulpowerData(itemData.Id);
        switch (soulpowerData.kind)
        {
          case 0:
            return ECanUes.All;
          case 1:
            return ECanUes.OnlyRole;
          case 2:
            return ECanUes.OnlyWarrior;
        }
        break;
    }
    return ECanUes.None;
  }

  /// <summary>
  /// Gems, soul tonics and scrap are kept out of the bag. Every other kind goes in.
  /// </summary>
  public static bool IsPutInBag(this EItem eItem)
  {
    switch (eItem)
    {
      case EItem.Gem:
      case EItem.Gem2:
      case EItem.SoulTonic:
      case EItem.Scrap:
        return false;
      default:
        return true;
    }
  }
}

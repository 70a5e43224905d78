/*
 * Static helpers that can be called anywhere in the game. They turn numeric ids into asset names
 * with zero-padded numbers, look up localized names, pictures and colors in the tables of
 * Singleton<Data>.Inst, and format attribute and effect values for display. GetFormulaResult
 * evaluates table-driven formulas chosen by a row's formulaNo. GetFlag and SetFlag treat bytes as
 * 1-based bit sets through two readonly mask tables, which are the only shared state. Other
 * members wrap Unity calls for layers, renderer fades, mail links and HTTP coroutines, or read a
 * team record from a packet, and most lookups return an empty string, zero or white for a missing
 * id instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//command：一个静态类，它的方法可以在该游戏的所有地方调用
public static class Function
{
    public static string GetStageName(ushort stageId)
    {
        // Checks ContainsKey before the indexer, so an unknown stage id yields an empty string
        // instead of a KeyNotFoundException; a known id returns the row's name passed through
        // Text.Get.
        return Singleton<Data>.Inst.stageData.ContainsKey(stageId) ? Text.Get(Singleton<Data>.Inst.stageData[stageId].name) : string.Empty;
    }

    public static string GetStagePicture(ushort stageId)
    {
        // The row's dungeonPicture value is padded to three digits, so 7 becomes "Dungeon_007"; an
        // unknown stage id returns an empty string.
        return Singleton<Data>.Inst.stageData.ContainsKey(stageId) ? "Dungeon_" + Singleton<Data>.Inst.stageData[stageId].dungeonPicture.ToString("000") : string.Empty;
    }

    public static ushort GetAnimatorDataId(EWeapon weaponKind, byte animatorId)
    {
        // Packs a weapon kind and an animator id into one ushort as kind*1000 + animatorId, so a
        // kind whose byte value is 2 with animator 5 gives 2005. The cast is unchecked, so a total
        // above 65535 wraps instead of throwing.
        return (ushort)((byte)weaponKind * 1000 + animatorId);
    }

    public static string GetBeautyPicture(ushort beautyId)
    {
        // Pads the id to five digits, so 12 gives "Beauty_00012"; a ushort never exceeds 65535, so
        // it never needs more than five digits.
        return "Beauty_" + beautyId.ToString("00000");
    }

    public static string GetBaseBodyName(EGender gender)
    {
        // Each gender has its own base body asset; any other enum value falls through to an empty
        // string.
        switch (gender)
        {
            case EGender.Boy:
                return "BASEBODY_01002";
            case EGender.Girl:
                return "BASEBODY_02002";
        }

        return string.Empty;
    }

    public static string GetMainAvatarName(EGender gender)
    {
        // Same gender split as GetBaseBodyName, returning the "_mainAv" variant of the asset name.
        switch (gender)
        {
            case EGender.Boy:
                return "BASEBODY_01002_mainAv";
            case EGender.Girl:
                return "BASEBODY_02002_mainAv";
        }

        return string.Empty;
    }

    public static ushort GetPlayerBody(EGender gender, ECareer career)
    {
        // Career picks the body number and gender picks the series: every career beginning with
        // Buddhism gives 1002/2002, Taoism gives 1003/2003 and Cult gives 1004/2004. Any gender
        // other than Boy takes the 2000-series id, and a career that is not listed returns 0.
        switch (career)
        {
            case ECareer.Buddhism:
            case ECareer.BuddhismTaoism:
            case ECareer.BuddhismCult:
            case ECareer.BuddhismTaoismCult:
            case ECareer.BuddhismCultTaoism:
                return gender == EGender.Boy ? (ushort) 1002 : (ushort) 2002;
            case ECareer.Taoism:
            case ECareer.TaoismBuddhism:
            case ECareer.TaoismCult:
            case ECareer.TaoismBuddhismCult:
            case ECareer.TaoismCultBuddhism:
                return gender == EGender.Boy ? (ushort) 1003 : (ushort) 2003;
            case ECareer.Cult:
            case ECareer.CultBuddhism:
            case ECareer.CultTaoism:
            case ECareer.CultBuddhismTaoism:
            case ECareer.CultTaoismBuddhism:
                return gender == EGender.Boy ? (ushort) 1004 : (ushort) 2004;
        }

        return 0;
    }

    public static string GetBodySlotName(int bodyId)
    {
        //command：格式化 00000，就算是整数，也按照，左边补0，倒数，凑5个
        return "BODY_" + bodyId.ToString("00000") + "_slot";
    }

    /// <summary>
    /// Worked example: bodyId 1002 with textureId 0 gives "BODY_01002_1a_overlay", and textureId
    /// 300 gives "BODY_01002_255a_overlay", because of the clamp.
    /// </summary>
    public static string GetBodyOverlayName(int bodyId, int textureId = 1)
    {
        //command：替代后面的 +"_1a_overlay"，最小1，最大255
        return "BODY_" + bodyId.ToString("00000") + string.Format("_{0}a_overlay", Mathf.Clamp(textureId, 1, 255));
    }

    public static ushort GetPlayerFace(EGender gender)
    {
        // Default face id for each gender; any other value returns 0.
        switch (gender)
        {
            case EGender.Boy:
                return 5001;
            case EGender.Girl:
                return 6001;
        }

        return 0;
    }

    public static string GetFaceSlotName(int faceId)
    {
        // Uses the same five-digit padding as the body slots, so 5001 gives "FACE_05001_slot".
        return "FACE_" + faceId.ToString("00000") + "_slot";
    }

    public static string GetFaceOverlayName(int faceId, int textureId = 1)
    {
        // Built like GetBodyOverlayName, with textureId clamped to 1..255, so faceId 6001 with
        // texture 2 gives "FACE_06001_2a_overlay".
        return "FACE_" + faceId.ToString("00000") + string.Format("_{0}a_overlay", Mathf.Clamp(textureId, 1, 255));
    }

    public static ushort GetPlayerHair(EGender gender, byte value)
    {
        // The hair id is a gender base plus the style value: Boy gives 3001+value and Girl gives
        // 4001+value, so value 2 for a girl yields 4003. Because value is a byte, the result stays
        // below 4257 and cannot overflow; any other gender returns 0.
        switch (gender)
        {
            case EGender.Boy:
                return (ushort) (3001 + value);
            case EGender.Girl:
                return (ushort) (4001 + value);
        }

        return 0;
    }

    public static string GetHairSlotName(int hairId)
    {
        // Five-digit padded slot name, so 3002 gives "HAIR_03002_slot".
        return "HAIR_" + hairId.ToString("00000") + "_slot";
    }

    public static string GetHairOverlayName(int hairId, int textureId = 1)
    {
        // Ids 3001–3005 and 4001–4005 always use the "_1a_overlay" texture, whatever textureId
        // says; && binds tighter than ||, so the test reads as (3001..3005) or (4001..4005).
        if (hairId >= 3001 && hairId <= 3005 || hairId >= 4001 && hairId <= 4005)
            return "HAIR_" + hairId.ToString("00000") + "_1a_overlay";
        // All other hair ids clamp textureId as the other overlay builders do, so 3010 with
        // texture 3 gives "HAIR_03010_3a_overlay".
        return "HAIR_" + hairId.ToString("00000") + string.Format("_{0}a_overlay", Mathf.Clamp(textureId, 1, 255));
    }

    public static string GetWeaponSlotName(EGender gender, int weaponId)
    {
        // Only Boy gets the "_wpslot_b" slot. Every other gender value, including unexpected ones,
        // takes the default branch and gets "_wpslot_g".
        switch (gender)
        {
            case EGender.Boy:
                return "WEAPON_" + weaponId.ToString("00000") + "_wpslot_b";
            default:
                return "WEAPON_" + weaponId.ToString("00000") + "_wpslot_g";
        }
    }

    /// <summary>
    /// The id is first normalized by GetMainHandID, so an off-hand id such as 15500 shares the
    /// main-hand material of 14500 and gives "WEAPON_14500_1a_overlay".
    /// </summary>
    public static string GetWeaponOverlayName(int weaponId, int textureId = 1)
    {
        //command：去找对于的Materials资源
        return "WEAPON_" + GetMainHandID(weaponId).ToString("00000") + string.Format("_{0}a_overlay", Mathf.Clamp(textureId, 1, 255));
    }

    public static string GetWeaponText(EWeapon weaponKind)
    {
        // Returns the localized label for the weapon kind. Unlike GetWeaponDescription, a kind
        // that is not listed falls back to the same text as Fist instead of an empty string.
        switch (weaponKind)
        {
            case EWeapon.Knife:
                return Text.Get(42u);
            case EWeapon.Sword:
                return Text.Get(43u);
            case EWeapon.Fist:
                return Text.Get(44u);
            case EWeapon.Stick:
                return Text.Get(45u);
        }

        return Text.Get(44u);
    }

    public static string GetWeaponDescription(EWeapon weaponKind)
    {
        // Localized description for each weapon kind; EWeapon.None and any other unlisted kind
        // return an empty string.
        switch (weaponKind)
        {
            case EWeapon.Knife:
                return Text.Get(586u);
            case EWeapon.Sword:
                return Text.Get(587u);
            case EWeapon.Fist:
                return Text.Get(588u);
            case EWeapon.Stick:
                return Text.Get(589u);
        }

        return string.Empty;
    }

    /// <summary>
    /// Declared as an extension on EWeapon, so it can be called as kind.GetWeaponSpriteName();
    /// unlisted kinds return an empty string.
    /// </summary>
    public static string GetWeaponSpriteName(this EWeapon weaponKind)
    {
        //command：返回文件名字
        switch (weaponKind)
        {
            case EWeapon.Knife:
                return "role_bbase_01";
            case EWeapon.Sword:
                return "role_bbase_02";
            case EWeapon.Fist:
                return "role_bbase_03";
            case EWeapon.Stick:
                return "role_bbase_04";
        }

        return string.Empty;
    }

    public static bool CheckMainHand(int weaponId)
    {
        // Ids strictly between 15000 and 16000, or strictly between 18000 and 19000, count as not
        // main hand. The bounds are exclusive, so 15000, 16000, 18000 and 19000 themselves are
        // main hand.
        return !(weaponId > 15000 && weaponId < 16000 || weaponId > 18000 && weaponId < 19000);
    }

    public static int GetMainHandID(int weaponId)
    {
        // Maps an off-hand id to its main-hand counterpart by subtracting 1000, so 18250 becomes
        // 17250; main-hand ids pass through unchanged.
        return CheckMainHand(weaponId) ? weaponId : weaponId - 1000;
    }

    public static string GetAnimatorAssetName(ushort animatorId)
    {
        // Five-digit padded animator asset name, so 42 gives "ANIMATOR_00042".
        return "ANIMATOR_" + animatorId.ToString("00000");
    }

    public static string GetParticleAssetName(ushort particleId)
    {
        // Five-digit padded particle asset name, built the same way as the animator name.
        return "PARTICLE_" + particleId.ToString("00000");
    }

    public static string GetSeqName(ushort seqId)
    {
        // Five-digit padded sequence asset name.
        return "SEQ_" + seqId.ToString("00000");
    }

    public static string GetNpcPicture(this ushort npcId)
    {
        // Extension on ushort that returns the npc row's icon padded to five digits. An unknown
        // npc id yields the literal "65535" rather than the empty string most lookups here return.
        return Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? Singleton<Data>.Inst.npcData[npcId].icon.ToString("00000") : "65535";
    }

    public static string GetWarriorTextureName(ushort npcId)
    {
        // Appends the npc row's warriorImage without padding. A missing npc gives "65535" with no
        // "Warrior_" prefix.
        return Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? "Warrior_" + Singleton<Data>.Inst.npcData[npcId].warriorImage : "65535";
    }

    public static string GetBeautyTextureName(ushort npcId)
    {
        // Reads the same warriorImage field as GetWarriorTextureName and differs only in the
        // "Beauty_" prefix; a missing npc also gives "65535".
        return Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? "Beauty_" + Singleton<Data>.Inst.npcData[npcId].warriorImage : "65535";
    }

    /// <summary>
    /// Returns an empty string for an unknown item. With withColor set, the localized name is
    /// wrapped by Text.ColorText in the color that GetItemColor maps from the row's color.
    /// </summary>
    public static string GetItemName(ushort itemId, bool withColor = false)
    {
        string itemName = string.Empty;
        if (Singleton<Data>.Inst.itemData.ContainsKey(itemId))
        {
            if (withColor)
            {
                itemName = Text.ColorText(Text.Get(Singleton<Data>.Inst.itemData[itemId].name),
                    GetItemColor(Singleton<Data>.Inst.itemData[itemId].color));
            }
            else
            {
                itemName = Text.Get(Singleton<Data>.Inst.itemData[itemId].name);
            }
        }

        return itemName;
    }

    /// <summary>
    /// Works like GetItemName, but reads npcData and takes the color from GetNpcColor.
    /// </summary>
    public static string GetNpcName(ushort npcId, bool withColor = false)
    {
        string npcName = string.Empty;
        if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
        {
            if (withColor)
            {
                npcName = Text.ColorText(Text.Get(Singleton<Data>.Inst.npcData[npcId].name),
                    GetNpcColor(Singleton<Data>.Inst.npcData[npcId].color));
            }
            else
            {
                npcName = Text.Get(Singleton<Data>.Inst.npcData[npcId].name);
            }
        }

        return npcName;
    }

    public static void PlayNpcHireAudio(ushort npcId)
    {
        NpcData npcData;
        // TryGetValue checks and fetches in one lookup. The clip is started only when
        // Audio.IsPlaying reports it is not already playing, so repeated calls during playback do
        // not stack the same sound.
        if (Singleton<Data>.Inst.npcData.TryGetValue(npcId, out npcData) && !Audio.IsPlaying(npcData.hireAudio))
            Audio.PlaySound(npcData.hireAudio, null, 0f);
    }

    public static string GetCareerPicture(this ECareer career)
    {
        // Each of the fifteen careers has its own icon numbered 1b to 15b: single paths use 1–3,
        // two-path combinations 4–9 and three-path combinations 10–15. Unlisted values return an
        // empty string.
        switch (career)
        {
            case ECareer.Buddhism:
                return "Main_head_career_1b";
            case ECareer.Taoism:
                return "Main_head_career_2b";
            case ECareer.Cult:
                return "Main_head_career_3b";
            case ECareer.BuddhismTaoism:
                return "Main_head_career_4b";
            case ECareer.TaoismBuddhism:
                return "Main_head_career_5b";
            case ECareer.CultBuddhism:
                return "Main_head_career_6b";
            case ECareer.BuddhismCult:
                return "Main_head_career_7b";
            case ECareer.TaoismCult:
                return "Main_head_career_8b";
            case ECareer.CultTaoism:
                return "Main_head_career_9b";
            case ECareer.BuddhismTaoismCult:
                return "Main_head_career_10b";
            case ECareer.TaoismBuddhismCult:
                return "Main_head_career_11b";
            case ECareer.CultBuddhismTaoism:
                return "Main_head_career_12b";
            case ECareer.BuddhismCultTaoism:
                return "Main_head_career_13b";
            case ECareer.TaoismCultBuddhism:
                return "Main_head_career_14b";
            case ECareer.CultTaoismBuddhism:
                return "Main_head_career_15b";
        }

        return string.Empty;
    }

    public static string GetCareerText(ECareer career)
    {
        // Single careers use text ids 103–105. The combined careers use the consecutive block
        // 52635–52646, listed in the same career order as GetCareerPicture.
        switch (career)
        {
            case ECareer.Buddhism:
                return Text.Get(103u);
            case ECareer.Taoism:
                return Text.Get(104u);
            case ECareer.Cult:
                return Text.Get(105u);
            case ECareer.BuddhismTaoism:
                return Text.Get(52635u);
            case ECareer.TaoismBuddhism:
                return Text.Get(52636u);
            case ECareer.CultBuddhism:
                return Text.Get(52637u);
            case ECareer.BuddhismCult:
                return Text.Get(52638u);
            case ECareer.TaoismCult:
                return Text.Get(52639u);
            case ECareer.CultTaoism:
                return Text.Get(52640u);
            case ECareer.BuddhismTaoismCult:
                return Text.Get(52641u);
            case ECareer.TaoismBuddhismCult:
                return Text.Get(52642u);
            case ECareer.CultBuddhismTaoism:
                return Text.Get(52643u);
            case ECareer.BuddhismCultTaoism:
                return Text.Get(52644u);
            case ECareer.TaoismCultBuddhism:
                return Text.Get(52645u);
            case ECareer.CultTaoismBuddhism:
                return Text.Get(52646u);
        }

        return string.Empty;
    }

    public static Color GetCareerTextColor(ECareer career)
    {
        // Only the three single careers have their own color; every combined career and any other
        // value fall back to white.
        switch (career)
        {
            case ECareer.Buddhism:
                return new Color32(220, 180, 45, 255);
            case ECareer.Taoism:
                return new Color32(60, 170, 70, 255);
            case ECareer.Cult:
                return new Color32(230, 85, 85, 255);
        }

        return Color.white;
    }

    /// <summary>
    /// Returns the attribute's label and, when at least one parameter is passed, its formatted
    /// value as a second entry; only pramsList[0] is read. Flat attributes print the plain integer,
    /// and rate attributes treat the value as tenths of a percent, so 125 prints "12.5%". An
    /// attribute without a case returns null, not an empty array.
    /// </summary>
    public static string[] GetAttributeTextSeperate(EAttribute attribute, params int[] pramsList)
    {
        // hasPrams separates label-only calls from label-plus-value calls. value defaults to 0,
        // but it is only printed when hasPrams is true, so an empty call never shows a "0".
        bool hasPrams = pramsList.Length > 0;
        int value = pramsList.Length >= 1 ? pramsList[0] : 0;
        List<string> textList = new List<string>();
        switch (attribute)
        {
            // The flat-value cases through TransformTimeAdd all follow the same shape: HpAdd with
            // 300 gives [label, "300"].
            case EAttribute.HpAdd:
                textList.Add(Text.Get(112u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.PhysicalPowerAdd:
                textList.Add(Text.Get(113u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.MagicPowerAdd:
                textList.Add(Text.Get(114u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.DefenseAdd:
                textList.Add(Text.Get(115u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.HitRateAdd:
                textList.Add(Text.Get(116u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.DodgeRateAdd:
                textList.Add(Text.Get(117u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.BlockRateAdd:
                textList.Add(Text.Get(118u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.AntiBlockRateAdd:
                textList.Add(Text.Get(119u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.BlockValueAdd:
                textList.Add(Text.Get(123u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.CriticalRateAdd:
                textList.Add(Text.Get(120u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.AntiCriticalRateAdd:
                textList.Add(Text.Get(121u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.CriticalValueAdd:
                textList.Add(Text.Get(122u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            // The Dec variants use their own text ids, so the wording of a decrease comes from the
            // text entry, not from the sign of the value.
            case EAttribute.HpDec:
                textList.Add(Text.Get(50709u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.PhysicalPowerDec:
                textList.Add(Text.Get(50711u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.MagicPowerDec:
                textList.Add(Text.Get(50713u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.DefenseDec:
                textList.Add(Text.Get(50715u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.HitRateDec:
                textList.Add(Text.Get(50717u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.DodgeRateDec:
                textList.Add(Text.Get(50718u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.BlockRateDec:
                textList.Add(Text.Get(50719u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.AntiBlockRateDec:
                textList.Add(Text.Get(50720u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.BlockValueDec:
                textList.Add(Text.Get(50721u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.CriticalRateDec:
                textList.Add(Text.Get(50722u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.AntiCriticalRateDec:
                textList.Add(Text.Get(50723u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.CriticalValueDec:
                textList.Add(Text.Get(50724u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.StageInitAngryBarAdd:
                textList.Add(Text.Get(52649u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            case EAttribute.TransformTimeAdd:
                textList.Add(Text.Get(52650u));
                if (hasPrams)
                    textList.Add(value.ToString());
                break;
            // Rate cases format value*0.1f with one decimal, so 5 gives "0.5%" and -20 gives
            // "-2.0%". HpRateAdd reuses the HpAdd label (112) and differs only in the percent
            // value; the other *RateAdd cases do the same with their flat counterparts.
            case EAttribute.HpRateAdd:
                textList.Add(Text.Get(112u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.PhysicalPowerRateAdd:
                textList.Add(Text.Get(113u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.MagicPowerRateAdd:
                textList.Add(Text.Get(114u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.DefenseRateAdd:
                textList.Add(Text.Get(115u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.HpRateDec:
                textList.Add(Text.Get(50710u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.PhysicalPowerRateDec:
                textList.Add(Text.Get(50712u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.MagicPowerRateDec:
                textList.Add(Text.Get(50714u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.DefenseRateDec:
                textList.Add(Text.Get(50716u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.MoveAccelerateAdd:
                textList.Add(Text.Get(555u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CastAccelerateAdd:
                textList.Add(Text.Get(556u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CastDelayAccelerateAdd:
                textList.Add(Text.Get(557u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CureAdd:
                textList.Add(Text.Get(558u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CureRateAdd:
                textList.Add(Text.Get(559u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.PVPPowerAdd:
                textList.Add(Text.Get(560u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.PVPDefenseAdd:
                textList.Add(Text.Get(561u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.GeneralPowerAdd:
                textList.Add(Text.Get(562u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.GeneralDefenseAdd:
                textList.Add(Text.Get(563u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.MoveAccelerateDec:
                textList.Add(Text.Get(50725u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CastAccelerateDec:
                textList.Add(Text.Get(50726u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CastDelayAccelerateDec:
                textList.Add(Text.Get(50727u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CureDec:
                textList.Add(Text.Get(50728u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.CureRateDec:
                textList.Add(Text.Get(50729u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.PVPPowerDec:
                textList.Add(Text.Get(50730u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.PVPDefenseDec:
                textList.Add(Text.Get(50731u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.GeneralPowerDec:
                textList.Add(Text.Get(50732u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.GeneralDefenseDec:
                textList.Add(Text.Get(50733u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.BeautyValueAdd:
                textList.Add(Text.Get(50391u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.EatGetAdd:
                textList.Add(Text.Get(50379u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.EatRareAdd:
                textList.Add(Text.Get(50380u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.EatKindAdd:
                // The kind attributes behave differently: the value is substituted by
                // string.Format into the text itself, which produces one combined entry rather
                // than two. Without parameters the raw text is returned, placeholders included.
                if (hasPrams)
                    textList.Add(string.Format(Text.Get(50381u), value));
                else
                    textList.Add(Text.Get(50381u));
                break;
            case EAttribute.WineGetAdd:
                textList.Add(Text.Get(50382u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.WineRareAdd:
                textList.Add(Text.Get(50383u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.WineKindAdd:
                // Single-entry formatting like EatKindAdd, using text 50384.
                if (hasPrams)
                    textList.Add(string.Format(Text.Get(50384u), value));
                else
                    textList.Add(Text.Get(50384u));
                break;
            case EAttribute.HotSpringGetAdd:
                textList.Add(Text.Get(50385u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.HotSpringCDDec:
                textList.Add(Text.Get(50386u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.MoneyGetAdd:
                textList.Add(Text.Get(50387u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.MoneyWinAdd:
                textList.Add(Text.Get(50388u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.FamousGetAdd:
                textList.Add(Text.Get(50389u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.FamousAwardAdd:
                textList.Add(Text.Get(50390u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.StealHp:
                textList.Add(Text.Get(50734u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.AntiControl:
                textList.Add(Text.Get(52429u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.AntiPoison:
                textList.Add(Text.Get(52430u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.AntiWeaken:
                textList.Add(Text.Get(52431u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.AngryBarAccelerateRateAdd:
                textList.Add(Text.Get(52648u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            case EAttribute.TransformAddRateAdd:
                textList.Add(Text.Get(52651u));
                if (hasPrams)
                    textList.Add((value * 0.1f).ToString("f1") + "%");
                break;
            default:
                // Unknown attributes return null; GetAttributeText checks for this, and any other
                // caller of this method needs the same check.
                return null;
        }

        return textList.ToArray();
    }

    public static string GetAttributeText(EAttribute attribute, params int[] pramsList)
    {
        // Joins the pieces with no separator, so [label, "300"] becomes the label immediately
        // followed by "300". A null from GetAttributeTextSeperate yields an empty string.
        string[] textAy = GetAttributeTextSeperate(attribute, pramsList);
        string text = string.Empty;
        if (textAy != null)
        {
            for (int i = 0; i < textAy.Length; i++)
            {
                text += textAy[i];
            }
        }

        return text;
    }

    public static string GetItemPicture(ushort itemId)
    {
        // Unlike the other table lookups, this one also tolerates a null itemData table and
        // returns an empty string before the dictionary is touched.
        return Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.ContainsKey(itemId) ? Singleton<Data>.Inst.itemData[itemId].icon.ToString("00000") : string.Empty;
    }

    public static ushort GetAttackSkill(EWeapon weaponKind, bool transform = false)
    {
        // Each weapon kind's normal attack skill id is followed three ids later by its transformed
        // version: Knife 1/4, Sword 7/10, Fist 13/16 and Stick 19/22. Unlisted kinds return 0
        // whatever transform says.
        switch (weaponKind)
        {
            case EWeapon.Knife:
                return transform ? (ushort) 4 : (ushort) 1;
            case EWeapon.Sword:
                return transform ? (ushort) 10 : (ushort) 7;
            case EWeapon.Fist:
                return transform ? (ushort) 16 : (ushort) 13;
            case EWeapon.Stick:
                return transform ? (ushort) 22 : (ushort) 19;
        }

        return 0;
    }

    /// <summary>
    /// Unknown skill ids give an empty name instead of throwing.
    /// </summary>
    public static string GetSkillName(ushort skillId)
    {
        //command：Data.Inst.skillData ，skillData 一般都对应表名
        return Singleton<Data>.Inst.skillData.ContainsKey(skillId) ? Text.Get(Singleton<Data>.Inst.skillData[skillId].name) : string.Empty;
    }

    public static string GetSkillPicture(ushort skillId)
    {
        // Skill icon padded to five digits; an unknown skill returns an empty string.
        return Singleton<Data>.Inst.skillData.ContainsKey(skillId) ? Singleton<Data>.Inst.skillData[skillId].icon.ToString("00000") : string.Empty;
    }

    public static Color GetSkillColor(ushort skillId)
    {
        //command：有的技能没有颜色，直接返回白色
        if (!Singleton<Data>.Inst.skillData.ContainsKey(skillId))
            return Consts.Unity_Color_White;

        // Gold maps to Text.yellow, as it does in GetItemColor. A skill whose color is outside
        // Blue, Purple, Gold and Red falls through to white, the same as a missing skill.
        switch (Singleton<Data>.Inst.skillData[skillId].skillColor)
        {
            case ESkillColor.Blue:
                return Text.blue;
            case ESkillColor.Purple:
                return Text.purple;
            case ESkillColor.Gold:
                return Text.yellow;
            case ESkillColor.Red:
                return Text.red;

        }

        return Consts.Unity_Color_White;
    }

    //command：通过表数据知道对应的title和icon在哪个文件
    public static string GetTitlePicture(ushort achievementId)
    {
        // The achievement's title field is padded to five digits; an unknown achievement id gives
        // an empty string.
        return Singleton<Data>.Inst.achievementData.ContainsKey(achievementId) ? Singleton<Data>.Inst.achievementData[achievementId].title.ToString("00000") : string.Empty;
    }

    public static string GetAchievementPicture(ushort achievementId)
    {
        // Same lookup as GetTitlePicture, but using the icon field.
        return Singleton<Data>.Inst.achievementData.ContainsKey(achievementId) ? Singleton<Data>.Inst.achievementData[achievementId].icon.ToString("00000") : string.Empty;
    }

    //command：知道bit的位置，和bit的值就行了
    private static readonly byte[] FlagTrueValue = {1, 2, 4, 8, 16, 32, 64, 128};

    /// <summary>
    /// Each entry is the bitwise complement, within a byte, of the entry at the same position in
    /// FlagTrueValue (254 is ~1 masked to eight bits). SetFlag ANDs with it to clear one bit and
    /// keep the other seven.
    /// </summary>
    private static readonly byte[] FlagFalseValue =
        {254, 253, 251, 247, 239, 223, 191, 127};

    /// <summary>
    /// The bit index is 1-based: index 1 tests the lowest bit (mask 1) and index 8 the highest
    /// (mask 128). Indices outside 1..8 return false instead of reading past the table. For
    /// example, flag 5 (binary 101) with index 3 tests mask 4 and returns true.
    /// </summary>
    public static bool GetFlag(this byte flag, int index)
    {
        if (index < 1 || index > 8) return false;
        return (flag & FlagTrueValue[index - 1]) == FlagTrueValue[index - 1];
    }

    /// <summary>
    /// Treats the array as one bit string with 1-based indices, eight per byte, lowest bit first. A
    /// null array, an index below 1 or an index beyond Length*8 returns false.
    /// </summary>
    public static bool GetFlag(this byte[] flagArray, int index)
    {
        if (flagArray == null) return false;
        if (index <= 0 || index > flagArray.Length * 8) return false;
        // Worked example: index 10 gives num = 9/8 = 1 and id = 9%8 = 1, so the test reads mask 2
        // of flagArray[1]. (index-1)/8 is already integer division, so FloorToInt returns it
        // unchanged.
        var num = Mathf.FloorToInt((index - 1) / 8);
        var id = (index - 1) % 8;
        return (flagArray[num] & FlagTrueValue[id]) == FlagTrueValue[id];
    }

    /// <summary>
    /// Wraps the byte in a one-element array so that the array overload does the bit work. The byte
    /// is passed by value, so the caller has to use the returned byte; an out-of-range index
    /// returns the input unchanged.
    /// </summary>
    public static byte SetFlag(this byte flag, int index, bool value)
    {
        var array = new byte[1];
        array[0] = flag;
        array = SetFlag(array, index, value);
        return array[0];
    }

    public static byte[] SetFlag(this byte[] flagArray, int index, bool value)
    {
        // Changes flagArray in place and also returns it. Length is read before any other check,
        // so the array must not be null; indices outside 1..Length*8 leave it untouched.
        if (index <= 0 || index > flagArray.Length * 8) return flagArray;
        var num = Mathf.FloorToInt((index - 1) / 8);
        var id = (index - 1) % 8;
        // OR with the FlagTrueValue mask sets the bit; AND with the FlagFalseValue mask clears it.
        // Setting index 2 on 0 gives 2, and clearing index 1 on 3 gives 2.
        if (value)
            flagArray[num] = (byte)(flagArray[num] | FlagTrueValue[id]);
        else
            flagArray[num] = (byte)(flagArray[num] & FlagFalseValue[id]);

        return flagArray;
    }

    //command：递归层级关系的transform，让它的gameObject.layer都是layer
    public static void SetLayer(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        // foreach over a Transform enumerates its direct children, so the recursion reaches every
        // descendant depth-first, and each one gets the same layer as the root.
        foreach (Transform child in transform) SetLayer(child, layer);
    }

    /// <summary>
    /// A coroutine that, once per frame, lerps from the start value by the fraction t/duration and
    /// then yields; t advances by Time.deltaTime after each yield. It ends once t reaches duration,
    /// so a duration of 0 or less finishes without a step.
    /// </summary>
    public static IEnumerator Fade(this Vector3 vector3, float duration, Vector3 to)
    {
        Vector3 from = vector3;
        float t = 0f;
        while (t < duration)
        {
            vector3 = Vector3.Lerp(from, to, t / duration);
            yield return null;
            t += Time.deltaTime;
        }
    }

    public static void Fade(this Renderer renderer, float duration, Color to, float weight = 0)
    {
        // NGUITools.AddMissingComponent reuses the RenderColorController already on the object or
        // adds one. The controller receives the target color, duration and weight, and afterwards
        // the material's "_Weight" float is set to 0. In Unity, reading renderer.material gives
        // this renderer its own material instance.
        var controller = NGUITools.AddMissingComponent<RenderColorController>(renderer.gameObject);
        controller.Fade(to, duration, weight);
        renderer.material.SetFloat("_Weight", 0f);
    }

    public static void Blend(this Renderer renderer, float duration, Color color, float weight)
    {
        // Uses the same controller lookup as Fade, but calls Blend and leaves "_Weight" as it is.
        var controller = NGUITools.AddMissingComponent<RenderColorController>(renderer.gameObject);
        controller.Blend(color, duration, weight);
    }

    public static string ToTimeString(this TimeSpan timeSpan)
    {
        // Prints hours, minutes and seconds with two digits each, using the separator in the
        // format string. Hours come from TotalHours, so 1 day 2 h 3 min 4 s prints 26, 03 and 04.
        // Negative components are clamped to 0, so a negative span prints all zeros.
        return string.Format("{0:D2}：{1:D2}：{2:D2}",
            Mathf.Max((int)timeSpan.TotalHours, 0),
            Mathf.Max(timeSpan.Minutes, 0),
            Mathf.Max(timeSpan.Seconds, 0));
    }

    /// <summary>
    /// Evaluates the formula row chosen by formulaId, branching on its formulaNo, with coefficients
    /// A–H taken from the row. pramsList supplies up to five inputs: missing ones count as 0 and
    /// extras are ignored. An unknown formulaId or formulaNo returns 0.
    /// </summary>
    public static int GetFormulaResult(ushort formulaId, params int[] pramsList)
    {
        int value1 = pramsList.Length >= 1 ? pramsList[0] : 0;
        int value2 = pramsList.Length >= 2 ? pramsList[1] : 0;
        int value3 = pramsList.Length >= 3 ? pramsList[2] : 0;
        int value4 = pramsList.Length >= 4 ? pramsList[3] : 0;
        int value5 = pramsList.Length >= 5 ? pramsList[4] : 0;
        FormulaData formulaData;
        var hasValue = Singleton<Data>.Inst.formulaData.TryGetValue(formulaId, out formulaData);
        if (!hasValue)return 0;

        switch (formulaData.formulaNo)
        {
            case 1:
                // Formula 1 is piecewise in value1, with breakpoints at 50, 100, 150 and 200; each
                // band adds one more slope term on the amount above its breakpoint. For value1 120
                // the result is base + E*70 + F*20, where base is (A*v2 + B*v3)/1000 + C + D*v1.
                if (value1 - 50 <= 0)
                {
                    return (int)(((formulaData.A * value2 + formulaData.B * value3) * 0.001 + formulaData.C + formulaData.D * value1));
                }
                else if (value1 - 50 > 0 && (value1 - 100) <= 0)
                {
                    // From this band on, the (int) cast covers only the base, and the integer
                    // slope terms are added after it.
                    return (int)((formulaData.A * value2 + formulaData.B * value3) * 0.001 + formulaData.C + formulaData.D * value1) + formulaData.E * (value1 - 50);
                }
                else if ((value1 - 100) > 0 && (value1 - 150) <= 0)
                {
                    return (int)((formulaData.A * value2 + formulaData.B * value3) * 0.001 + formulaData.C + formulaData.D * value1) + formulaData.E * (value1 - 50) + formulaData.F * (value1 - 100);
                }
                else if ((value1 - 150) > 0 && (value1 - 200) <= 0)
                {
                    return (int)((formulaData.A * value2 + formulaData.B * value3) * 0.001 + formulaData.C + formulaData.D * value1) + formulaData.E * (value1 - 50) + formulaData.F * (value1 - 100) + formulaData.G * (value1 - 150);
                }
                else if ((value1 - 200) > 0)
                {
                    return (int)((formulaData.A * value2 + formulaData.B * value3) * 0.001 + formulaData.C + formulaData.D * value1) + formulaData.E * (value1 - 50) + formulaData.F * (value1 - 100) + formulaData.G * (value1 - 150) + formulaData.H * (value1 - 200);
                }

                break;
            case 2:
                // Formula 2 ignores the inputs and returns the constant A.
                return formulaData.A;
            case 3:
                // Formula 3 is linear in value1, so A=4, B=10 and value1 5 give 30.
                return formulaData.A * value1 + formulaData.B;
            case 4:
                // Integer arithmetic: value1*B is divided by C with truncation, and C must be
                // nonzero. For example, A=10, B=3, C=2 and value1 5 give 10 + 15/2 = 17.
                return formulaData.A + value1 * formulaData.B / formulaData.C;
            case 5:
                // Formula 5 is a weighted sum of five inputs, scaled by 0.1 and truncated toward
                // zero, plus A; weights 10 on v1=3 alone give A + 3.
                return formulaData.A + (int)((formulaData.B * value1 + formulaData.C * value2 + formulaData.D * value3 +
                                             formulaData.E * value4 + formulaData.F * value5) * 0.1);
            case 6:
                // Formula 6 raises A*B/100 to the power value1-1, so value1 1 always gives 1. A=2
                // and B=150 give 3^(v1-1), so value1 3 yields 9.
                return (int)(Math.Pow(formulaData.A * (formulaData.B * 0.01), value1 - 1));
            case 7:
                return value1 + formulaData.A;
            case 8:
                // Formula 8 is A plus the truncated sum B*v1 + C*v1^(D/1000); D=1000 makes the
                // power term linear.
                return formulaData.A +
                       (int)(formulaData.B * value1 + formulaData.C * Math.Pow(value1, formulaData.D * 0.001));
            case 9:
                // Formula 9 raises value1 to the power A/100 and truncates, so A=50 is a square
                // root and value1 16 gives 4.
                return (int)(Math.Pow(value1, formulaData.A * 0.01));
            case 10:
                // Formula 10 truncates A / v1^(B/1000) before multiplying by C, so A=100, B=1000,
                // C=2 and value1 3 give 33*2 = 66, not 66.67.
                return (int)(formulaData.A / Math.Pow(value1, formulaData.B * 0.001)) * formulaData.C;
            case 11:
                // Formula 11 is formula 8 applied to value1-1; a value1 of 1 or below returns A
                // alone.
                if ((value1 - 1) <= 0)
                    return formulaData.A;
                else
                    return formulaData.A +
                           (int)(formulaData.B * (value1 - 1) + formulaData.C * Math.Pow(value1 - 1, formulaData.D * 0.001));
            case 12:
                // Formula 12 floors A/1000 times value1, so A=1500 and value1 7 give 10.
                return Mathf.FloorToInt(formulaData.A * 0.001f * value1);
            case 14:
                // Formula 14 has the same banded shape as formula 1 without the base, with
                // breakpoints at 30, 60, 90 and 120. For value1 70 the result is A + B*70 + C*40 +
                // D*10.
                if ((value1 - 30) <= 0)
                {
                    return formulaData.A + formulaData.B * value1;
                }
                else if ((value1 - 30) > 0 && (value1 - 60) <= 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 30);
                }
                else if ((value1 - 60) > 0 && (value1 - 90) <= 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 30) +
                           formulaData.D * (value1 - 60);
                }
                else if ((value1 - 90) > 0 && (value1 - 120) <= 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 30) +
                           formulaData.D * (value1 - 60) + formulaData.E * (value1 - 90);
                }
                else if ((value1 - 120) > 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 30) +
                           formulaData.D * (value1 - 60) + formulaData.E * (value1 - 90) + formulaData.F * (value1 - 120);
                }

                break;
            case 15:
                // Formula 15 is A minus v1*B/1000, truncated toward zero; A=10, B=500 and v1 3
                // give 8.
                return (int)(formulaData.A - value1 * formulaData.B * 0.001);
            case 16:
                // Formula 16 returns the remainder; the C# % operator keeps the sign of value1, so
                // -7 % 3 is -1.
                return value1 % formulaData.A;
            case 17:
                // Formula 17 is banded with breakpoints every 3 up to 12. For value1 7 the result
                // is A + 7B + 4C + D.
                if ((value1 - 3) <= 0)
                {
                    return formulaData.A + formulaData.B * value1;
                }
                else if ((value1 - 3) > 0 && (value1 - 6) <= 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 3);
                }
                else if ((value1 - 6) > 0 && (value1 - 9) <= 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 3) +
                           formulaData.D * (value1 - 6);
                }
                else if ((value1 - 9) > 0 && (value1 - 12) <= 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 3) +
                           formulaData.D * (value1 - 6) + formulaData.E * (value1 - 9);
                }
                else if ((value1 - 12) > 0)
                {
                    return formulaData.A + formulaData.B * value1 + formulaData.C * (value1 - 3) +
                           formulaData.D * (value1 - 6) + formulaData.E * (value1 - 9) + formulaData.F * (value1 - 12);
                }

                break;
            case 19:
                // Formula 19 adds to A the number of thresholds B–H that value1 strictly exceeds.
                // With thresholds 10, 20, … 70, value1 35 gives A + 3, and value1 30 also gives A
                // + 3 because equality does not count.
                int num = 0;
                num += formulaData.A;
                if (value1 > formulaData.B)
                    num++;
                if (value1 > formulaData.C)
                    num++;
                if (value1 > formulaData.D)
                    num++;
                if (value1 > formulaData.E)
                    num++;
                if (value1 > formulaData.F)
                    num++;
                if (value1 > formulaData.G)
                    num++;
                if (value1 > formulaData.H)
                    num++;
                return num;
            case 21:
                // Formula 21 ignores pramsList and reads the current role's vip level. Each of C–F
                // adds 1 once vip exceeds it (the difference is clamped to 0..1), vip above G adds
                // (vip-G)*H, and the total is scaled by B and added to A. With vip 5, C=1, D=3,
                // E=6, F=8, G=4 and H=2, the sum is 1+1+0+0+2 = 4, giving A + 4B.
                return formulaData.A + formulaData.B * (
                           Mathf.Min(Mathf.Max((int)Singleton<Role>.Inst.roleData.vip - formulaData.C, 0), 1) +
                           Mathf.Min(Mathf.Max((int)Singleton<Role>.Inst.roleData.vip - formulaData.D, 0), 1) +
                           Mathf.Min(Mathf.Max((int)Singleton<Role>.Inst.roleData.vip - formulaData.E, 0), 1) +
                           Mathf.Min(Mathf.Max((int)Singleton<Role>.Inst.roleData.vip - formulaData.F, 0), 1) +
                           Mathf.Max((int)Singleton<Role>.Inst.roleData.vip - formulaData.G, 0) * formulaData.H);
            case 24:
                // Formula 24 computes exactly what formula 4 does.
                return formulaData.A + value1 * formulaData.B / formulaData.C;
            case 30:
                // Formula 30 computes a base A + B*v1/1000 + C*v2 + D*v3 in double, multiplies it
                // by (100 + 5*v4)/100 and truncates. A base of 200 with v4 2 gives 200*110*0.01 =
                // 220.
                var summonRet = (double)((double)formulaData.A + (double)formulaData.B * (double)value1 * 0.001 + (double)formulaData.C * (double)value2 + (double)formulaData.D * (double)value3);
                var summonRet2 = (double)(100 + 5 * value4);
                var summonRet3 = (double)(0.01);
                var summonRet4 = (int)(summonRet * summonRet2 * summonRet3);
                return summonRet4;
            case 31:
                // Formula 31 takes min(A - v1, B), divides it by C/100, and multiplies by v2/v3
                // (float division) and by v3^(D/E). It then adds 1, rounds to one decimal and
                // returns ten times that as an int, so a value of 3.46 becomes 3.5 and returns 35.
                double mutOriRet = Mathf.Min(formulaData.A - value1, (int)formulaData.B) / (formulaData.C / 100f);
                var mutOriRet2 = (float)value2 / value3;
                var mutOriRet3 = Math.Pow(value3, (float)formulaData.D / (float)formulaData.E);
                var mutOriRet4 = Math.Round((double)(mutOriRet * mutOriRet2 * mutOriRet3 + 1), 1);
                var mutOriRet5 = (int)(mutOriRet4 * 10);
                return mutOriRet5;
            case 32:
                // Formula 32 adds, for each threshold C–F, the amount by which value1 exceeds it,
                // capped at B; the sum is multiplied by G and A is added. With v1 10, B 4, C 2, D
                // 5, E 8 and F 12, the sum is 4+4+2+0 = 10, giving 10G + A.
                int sum = 0;
                if (value1 - (int)formulaData.C > 0)
                    sum += value1 - (int)formulaData.C > (int)formulaData.B ? (int)formulaData.B : value1 - (int)formulaData.C;
                if (value1 - (int)formulaData.D > 0)
                    sum += value1 - (int)formulaData.D > (int)formulaData.B ? (int)formulaData.B : value1 - (int)formulaData.D;
                if (value1 - (int)formulaData.E > 0)
                    sum += value1 - (int)formulaData.E > (int)formulaData.B ? (int)formulaData.B : value1 - (int)formulaData.E;
                if (value1 - (int)formulaData.F > 0)
                    sum += value1 - (int)formulaData.F > (int)formulaData.B ? (int)formulaData.B : value1 - (int)formulaData.F;
                sum = sum * (int)formulaData.G + formulaData.A;
                return sum;
            default:
                return 0;
        }

        return 0;
    }

    public static string GetWeekOfDayText(int day)
    {
        // Maps 0 to 6 onto separate day texts: 0 uses the id just after the block used by 1–6. Any
        // other value returns an empty string.
        switch (day)
        {
            case 0:
                return Text.Get(38392u);

            case 1:
                return Text.Get(38386u);

            case 2:
                return Text.Get(38387u);

            case 3:
                return Text.Get(38388u);

            case 4:
                return Text.Get(38389u);

            case 5:
                return Text.Get(38390u);

            case 6:
                return Text.Get(38391u);

            default:
                return string.Empty;
        }
    }

    public static string Get_RandEffectText(RandomEffectData data)
    {
        //command：不是在-1到65535范围有效的随机，只是给出一个数字
        if (data.maxAdd == 0)
            return Get_EffectText(data.effect, data.min);

        string effectName = Get_EffectName(data.effect);
        string text;
        // Otherwise the range is min to min+maxAdd. Flat kinds print integers ("name 10 ~ 25"),
        // and rate kinds print tenths of a percent with two decimals, so min 50 with maxAdd 30
        // gives "name 5.00% ~ 8.00%". Kinds outside 1–25 return an empty string.
        switch (data.effect)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                text = string.Format("{0} {1} ~ {2}", effectName, data.min, data.min + data.maxAdd);
                return text;

            case 2:
            case 4:
            case 6:
            case 8:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
                text = string.Format("{0} {1:F2}% ~ {2:F2}%", effectName, 0.1f * data.min, 0.1f * (data.min + data.maxAdd));
                return text;
        }

        return string.Empty;

    }

    /// <summary>
    /// Formats one fixed value, with the flat kinds grouped as in Get_RandEffectText. Rate kinds
    /// 2–8 and 17–19 use one decimal while 20–26 use two, so value 55 prints "5.5%" or "5.50%".
    /// Unlisted kinds return an empty string.
    /// </summary>
    public static string Get_EffectText(int kind, int value)
    {
        string effectName = Get_EffectName(kind);
        var text = string.Empty;
        switch (kind)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                text = string.Format("{0} {1}", effectName, value);
                break;

            case 2:
            case 4:
            case 6:
            case 8:
            case 17:
            case 18:
            case 19:
                text = string.Format("{0} {1:F1}%", effectName, value * 0.1f);
                break;

            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
                text = string.Format("{0} {1:F2}%", effectName, value * 0.1f);
                break;

        }

        return text;
    }

    /// <summary>
    /// Only kinds 1, 3, 5, 7, 14 and 15 produce text, as "name value" with the plain integer; every
    /// other kind gives an empty string. The name comes from Get_SoulEffectName, whose text set is
    /// separate from Get_EffectName's.
    /// </summary>
    public static string Get_SoulEffectText(int kind, int value)
    {
        var text = "";
        switch (kind)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 14:
            case 15:
                text = string.Format("{0} {1}", Get_SoulEffectName(kind), value);
                break;
        }
        return text;
    }

    public static string Get_SoulEffectName(int kind)
    {
        // Six soul kinds map to consecutive text ids 52824–52829; any other kind stays an empty
        // string.
        var text = "";
        switch (kind)
        {
            case 1:
                text = Text.Get(52824u);
                break;
            case 3:
                text = Text.Get(52825u);
                break;
            case 5:
                text = Text.Get(52826u);
                break;
            case 7:
                text = Text.Get(52827u);
                break;
            case 14:
                text = Text.Get(52828u);
                break;
            case 15:
                text = Text.Get(52829u);
                break;
        }
        return text;
    }

    public static string Get_EffectName(int kind)
    {
        // Effect kinds reuse the attribute labels. Pairs 1–2, 3–4, 5–6 and 7–8 share a label (flat
        // and rate of the same stat), 9–16 map to single flat stats, and 17–25 map to the rate
        // stats 555–563. Unlisted kinds, 26 among them, return an empty string.
        switch (kind)
        {
            case 1:
            case 2:
                return Text.Get(112u);

            case 3:
            case 4:
                return Text.Get(113u);

            case 5:
            case 6:
                return Text.Get(114u);

            case 7:
            case 8:
                return Text.Get(115u);

            case 9:
                return Text.Get(116u);

            case 10:
                return Text.Get(117u);

            case 11:
                return Text.Get(118u);

            case 12:
                return Text.Get(119u);

            case 13:
                return Text.Get(123u);

            case 14:
                return Text.Get(120u);

            case 15:
                return Text.Get(121u);

            case 16:
                return Text.Get(122u);
            case 17:
                return Text.Get(555u);
            case 18:
                return Text.Get(556u);
            case 19:
                return Text.Get(557u);
            case 20:
                return Text.Get(558u);
            case 21:
                return Text.Get(559u);
            case 22:
                return Text.Get(560u);
            case 23:
                return Text.Get(561u);
            case 24:
                return Text.Get(562u);
            case 25:
                return Text.Get(563u);
        }

        return string.Empty;
    }

    public static string GetMailSenderText(EMailSender senderKind)
    {
        // Localized sender label for System or Player; other kinds return an empty string.
        switch (senderKind)
        {
            case EMailSender.System:
                return Text.Get(597u);

            case EMailSender.Player:
                return Text.Get(598u);
        }

        return string.Empty;
    }

    public static string GetCareerDescript(ECareer career)
    {
        string str = string.Empty;
        // Chooses between three descriptions by comparing the career's byte value with three enum
        // members: up to Cult, up to CultTaoism and up to CultTaoismBuddhism. The ranges rely on
        // the enum's declared order grouping single, two-path and three-path careers; a value
        // above the last bound returns an empty string.
        if ((byte)career <= (byte)ECareer.Cult)
        {
            str = Text.Get(128u);
        }
        else if ((byte)career > (byte)ECareer.Cult && (byte)career <= (byte)ECareer.CultTaoism)
        {
            str = Text.Get(127u);
        }
        else if ((byte)career > (byte)ECareer.CultTaoism && (byte)career <= (byte)ECareer.CultTaoismBuddhism)
        {
            str = Text.Get(129u);
        }

        return str;
    }

    public static Color GetItemColor(EItemColor color)
    {
        // Maps item rarity to a display color, with gold shown as Text.yellow; unknown values fall
        // back to white.
        switch (color)
        {
            case EItemColor.white:
                return Text.white;

            case EItemColor.green:
                return Text.green;

            case EItemColor.blue:
                return Text.blue;

            case EItemColor.purple:
                return Text.purple;

            case EItemColor.gold:
                return Text.yellow;

            case EItemColor.red:
                return Text.red;
        }

        return Text.white;
    }

    public static Color GetNpcColor(ENpcColor color)
    {
        // The npc color set has no green or blue entries; unknown values fall back to white.
        switch (color)
        {
            case ENpcColor.white:
                return Text.white;

            case ENpcColor.purple:
                return Text.purple;

            case ENpcColor.gold:
                return Text.yellow;

            case ENpcColor.red:
                return Text.red;
        }

        return Text.white;
    }

    public static void SendEmail(string mail, string subject, string body = "")
    {
        // Opens the platform mail client through a mailto link built from the address, the escaped
        // subject and the escaped body. The address itself is inserted without escaping.
        Application.OpenURL("mailto:" + mail + "?subject=" + MyEscapeURL(subject) + "&body=" + MyEscapeURL(body));
    }

    static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static string ParseMailContent(string text, uint[] parameters)
    {
        // Formats with up to five uint parameters. With none, or with more than five, the text is
        // returned unformatted and its placeholders stay as written. string.Format throws a
        // FormatException if the text refers to an index beyond the supplied count.
        switch (parameters.Length)
        {
            case 0:
                return text;
            case 1:
                return string.Format(text, parameters[0]);
            case 2:
                return string.Format(text, parameters[0], parameters[1]);
            case 3:
                return string.Format(text, parameters[0], parameters[1], parameters[2]);
            case 4:
                return string.Format(text, parameters[0], parameters[1], parameters[2], parameters[3]);
            case 5:
                return string.Format(text, parameters[0], parameters[1], parameters[2], parameters[3], parameters[4]);
        }

        return text;
    }

    public static string ParseMailContent(string text, string[] parameters)
    {
        // The string[] overload follows the same rules: up to five arguments are formatted, and
        // zero or more than five return the text unchanged.
        switch (parameters.Length)
        {
            case 0:
                return text;
            case 1:
                return string.Format(text, parameters[0]);
            case 2:
                return string.Format(text, parameters[0], parameters[1]);
            case 3:
                return string.Format(text, parameters[0], parameters[1], parameters[2]);
            case 4:
                return string.Format(text, parameters[0], parameters[1], parameters[2], parameters[3]);
            case 5:
                return string.Format(text, parameters[0], parameters[1], parameters[2], parameters[3], parameters[4]);
        }

        return text;
    }

    //command：unity定义了0~31的layer
    public static int GetLayerMask(bool exclude, params int[] layers)
    {
        // Sets one bit for each valid layer and skips numbers outside 0–31. Layers 8 and 9 give
        // 256 | 512 = 768, and with exclude the result is ~768, every layer except those two. With
        // no layers the mask is 0, and exclude turns it into -1, all layers.
        int mask = 0;
        for (int i = 0; i < layers.Length; i++)
        {
            if (layers[i] >= 0 && layers[i] < 32)
            {
                mask |= 1 << layers[i];
            }
        }

        return exclude ? ~mask : mask;
    }

    public static bool CheckAyIdx<T>(T[] checkAy, int idx)
    {
        // True only for a non-null array and 0 <= idx < Length, so a true result means
        // checkAy[idx] can be read without an exception.
        return checkAy != null && idx >= 0 && idx < checkAy.Length;
    }

    public static void MobileVibrate()
    {
        // Handheld.Vibrate triggers the device's vibration.
        Handheld.Vibrate();
    }

    public static bool CheckInternetConnection()
    {
        return !Network.player.ipAddress.Equals("0.0.0.0");
    }



    public static PlayerTeamInfo RecivePlayerTeamInfo(ref Packet packet)
    {
        // Builds a team member record from a fixed sequence of packet reads, so the order of the
        // Get calls is the record layout: role id, name, level, score, career, item id, then the
        // warriors.
        PlayerTeamInfo playerTeamInfo = new PlayerTeamInfo();
        playerTeamInfo.roleId = packet.Get<uint>(0);
        playerTeamInfo.name = packet.Get<string>(string.Empty);
        playerTeamInfo.level = packet.Get<ushort>(0);
        playerTeamInfo.score = packet.Get<uint>(0);
        playerTeamInfo.career = packet.Get<ECareer>(0);
        ushort itemId = packet.Get<ushort>(0);
        // Only the weapon kind of the equipped item is kept; an item id missing from itemData
        // gives EWeapon.None.
        playerTeamInfo.weapon = Singleton<Data>.Inst.itemData.ContainsKey(itemId)
            ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[itemId])
            : EWeapon.None;
        //command：武将数量
        for (int i = 0; i < 5; i++)
        {
            // Reads the warrior id and then its level for each of five slots, so the pairs are
            // interleaved. The warrior and warriorLv arrays must have room for five entries.
            playerTeamInfo.warrior[i] = packet.Get<ushort>(0);
            playerTeamInfo.warriorLv[i] = packet.Get<ushort>(0);
        }
        return playerTeamInfo;
    }

    /// <summary>
    /// 仙洞探险积分flagIndex：(townId-1)*3 + puzzleId
    /// </summary>
    /// <param name="townId"></param>
    /// <param name="puzzleId"></param>
    /// <returns></returns>
    public static int GetTreasureYangFlagId(byte townId, byte puzzleId)
    {
        // Town 2 with puzzle 1 gives 4; with puzzle ids 1–3, each town owns three consecutive ids
        // starting at (townId-1)*3+1. The bytes are promoted to int, so townId 0 gives a value
        // below 1.
        return (townId - 1) * 3 + puzzleId;
    }

    /// <summary>
    /// Http get请求
    /// </summary>
    /// <param name="url">请求网址</param>
    /// <param name="responsedData">服务器返回数据,responsedData.data是string</param>
    public static IEnumerator HttpGet(string url, RMSSystemObject responsedData)
    {
        // data is cleared first, so after the coroutine finishes it holds the response text on
        // success and null on error. The caller must run this with StartCoroutine and wait for it
        // to end before reading data.
        responsedData.data = null;
        WWW www = new WWW(url);
        // Yielding the WWW object suspends the coroutine until the request completes.
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            // Errors are only logged, and data stays null.
            Debug.LogError(www.error);
        }
        else
        {
            responsedData.data = www.text;
        }
    }

    /// <summary>
    /// Http Post请求
    /// </summary>
    /// <param name="url">请求网址</param>
    /// <param name="postData">post参数</param>
    /// <param name="responsedData">服务器返回数据,responsedData.data是string</param>
    public static IEnumerator HttpPost(string url, Dictionary<string, string> postData, RMSSystemObject responsedData)
    {
        // data is cleared first for the same reason as in HttpGet; postData must be non-null
        // because it is enumerated.
        responsedData.data = null;
        WWWForm wwwForm = new WWWForm();
        foreach (KeyValuePair<string, string> field in postData)
        {
            // Each dictionary entry becomes one form field.
            wwwForm.AddField(field.Key, field.Value);
        }
        // Passing a WWWForm to the WWW constructor sends the request as a POST.
        WWW www = new WWW(url, wwwForm);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            // On error the message is logged and data stays null, as in HttpGet.
            Debug.LogError(www.error);
        }
        else
        {
            responsedData.data = www.text;
        }
    }
}

/*
 * Holds the player's skill catalogue and skill-page state as a singleton. InitSkillData sorts
 * every SkillData row into per-weapon, per-career and per-passive-kind tables, each keyed by a
 * running byte slot, and most later lookups go through those tables. GetRoleShowSkill,
 * GetPassiveShowSkill and GetWarriorSkillShow each clear and refill the shared showSkill rows of
 * [skill id, level]. GetShowSkillLv, UpdateShowSkill and the level-up checks then read those rows,
 * so a builder must run before them. Levels are stored in Role.skills and written by InitAttackLv
 * and UpdateRoleSkillSave, while extra warrior skills arrive through ReceiveSkillBag and a few
 * flags plus levelUpWarriorRedDot drive the skill red dot.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : Singleton<Skill>
{
    /// <summary>
    /// Set once the first InitSkillData pass completes, so later calls return at once. Reset does
    /// not clear it, so the grouped tables are built only once per instance.
    /// </summary>
    private bool IsInitSkillData;

    /// <summary>
    /// Fixed basic-attack skill id per weapon, filled in the constructor. IsAttack tests membership
    /// by value, and UpdateRoleSkillSave writes one level to all four entries.
    /// </summary>
    public Dictionary<EWeapon, ushort> attackID;
    /// <summary>
    /// Weapon to (slot to skill id). Only skills whose attackKind is Active are kept. The byte slot
    /// is the order in which InitSkillData met the skill, and UpdateRoleSkillSave treats the same
    /// slot on different weapons as linked.
    /// </summary>
    public Dictionary<EWeapon, Dictionary<byte, ushort>> normalSkillID;
    /// <summary>
    /// Career to (slot to skill id), built from the Buddhism, Taoism and Cult use kinds with no
    /// attackKind filter.
    /// </summary>
    public Dictionary<ECareer, Dictionary<byte, ushort>> careerSkillID;
    /// <summary>
    /// Passive kind to (slot to skill id), including the two reincarnation kinds.
    /// GetPassiveSkillKind finds a skill's kind by searching these values.
    /// </summary>
    public Dictionary<EPassiveSkillKind, Dictionary<byte, ushort>> passiveSkillID;

    /// <summary>
    /// Each row is a two-element list: [0] is the skill id and [1] its level. Every show builder
    /// clears and refills it, and GetShowSkillLv and UpdateShowSkill search it by id.
    /// </summary>
    public List<List<ushort>> showSkill;    // skillId, now lv
    /// <summary>
    /// Warrior keys sorted by Warrior.SortWarriorList. Callers index it with a 1-based press index,
    /// so position pressIndex - 1 is the warrior shown.
    /// </summary>
    public List<ushort> warriorIndexs;
    /// <summary>
    /// This is the only flag HaveRedDot reads. PlayerLevelUp and WarriorLevelUp set it, and Reset
    /// clears it.
    /// </summary>
    public bool isUiSkillNeedLook;
    public bool isRoleSkillLvUpNeedLook;
    /// <summary>
    /// Set by PlayerLevelUp only when IsPassiveCanLvUp finds a passive ready. Only Reset sets it
    /// back to false.
    /// </summary>
    public bool isRolePassiveLvUpNeedLook;
    /// <summary>
    /// Warrior indexes with an unseen level-up. WarriorLevelUp adds each index once,
    /// RemoveWarriorRedDot drops it, and Reset empties the list.
    /// </summary>
    public List<ushort> levelUpWarriorRedDot;

    /// <summary>
    /// Full extra-skill list as last read by ReceiveSkillBag, which replaces it wholesale.
    /// </summary>
    public List<WarriorExtraSkill> warriorExtraSkillSave;
    /// <summary>
    /// Subset of the saved list for one use kind, rebuilt by InitWarriorExtraSkillData.
    /// </summary>
    public List<WarriorExtraSkill> warriorExtraSkillShow;

    public Skill() 
    {
        attackID = new Dictionary<EWeapon, ushort>(EWeaponComparer.comparer);

        // Basic attack ids are fixed: Knife 1, Sword 7, Fist 13, Stick 19. The Knife-to-Stick
        // loops elsewhere index attackID directly, so all four keys must stay present.
        attackID.Add(EWeapon.Knife, 1);
        attackID.Add(EWeapon.Sword, 7);
        attackID.Add(EWeapon.Fist, 13);
        attackID.Add(EWeapon.Stick, 19);

        // These three tables start empty and are filled only by InitSkillData.
        normalSkillID = new Dictionary<EWeapon, Dictionary<byte, ushort>>(EWeaponComparer.comparer);
        careerSkillID = new Dictionary<ECareer, Dictionary<byte, ushort>>(ECareerComparer.comparer);
        passiveSkillID = new Dictionary<EPassiveSkillKind, Dictionary<byte, ushort>>(EPassiveSkillKindComparer.comparer);

        showSkill = new List<List<ushort>>();
        warriorIndexs = new List<ushort>();
        levelUpWarriorRedDot = new List<ushort>();

        warriorExtraSkillSave = new List<WarriorExtraSkill>();
        warriorExtraSkillShow = new List<WarriorExtraSkill>();
    }

    /// <summary>
    /// Clears only the red-dot flags and the warrior red-dot list. The skill tables, showSkill and
    /// the extra-skill lists are kept.
    /// </summary>
    public void Reset()
    {
        isUiSkillNeedLook = false;
        isRoleSkillLvUpNeedLook = false;
        isRolePassiveLvUpNeedLook = false;

        levelUpWarriorRedDot.Clear();
    }

    /// <summary>
    /// Writes the same level to the basic attack of every weapon, adding the Role.skills entry when
    /// it is missing, so all four attack ids hold one level.
    /// </summary>
    public void InitAttackLv(ushort lv)
    {
        // Walks the EWeapon values from Knife to Stick, the range whose attack ids the constructor
        // filled.
        for(EWeapon i = EWeapon.Knife; i <= EWeapon.Stick; i++)
        {
            if(Singleton<Role>.Inst.skills.ContainsKey(attackID[i]))
            {
                Singleton<Role>.Inst.skills[attackID[i]] = lv;
            }
            else
            {
                Singleton<Role>.Inst.skills.Add(attackID[i], lv);
            }
        }
    }
    /// <summary>
    /// Groups all SkillData rows by use kind into the three tables. On a later call the guard
    /// returns before the Clear calls, so the tables built on the first call are reused even if
    /// skillData changes.
    /// </summary>
    public void InitSkillData()
    {
        if(IsInitSkillData)
        {
            return;
        }

        normalSkillID.Clear();
        passiveSkillID.Clear();
        careerSkillID.Clear();

        // Slots follow the enumeration order of skillData.Values, so a skill's byte slot depends
        // on that order. Use kinds not listed in this switch, such as the star and fly kinds, are
        // not grouped.
        foreach (SkillData data in Singleton<Data>.Inst.skillData.Values)
        {
            switch (data.useKind)
            {
                case ESkillUseKind.Knife:
                    AddNormalSkill(EWeapon.Knife, data);
                    break;
                case ESkillUseKind.Sword:
                    AddNormalSkill(EWeapon.Sword, data);
                    break;
                case ESkillUseKind.Fist:
                    AddNormalSkill(EWeapon.Fist, data);
                    break;
                case ESkillUseKind.Stick:
                    AddNormalSkill(EWeapon.Stick, data);
                    break;
                case ESkillUseKind.Buddhism:
                    AddCareerSkill(ECareer.Buddhism, data);
                    break;
                case ESkillUseKind.Taoism:
                    AddCareerSkill(ECareer.Taoism, data);
                    break;
                case ESkillUseKind.Cult:
                    AddCareerSkill(ECareer.Cult, data);
                    break;
                case ESkillUseKind.BuddhismPassive:
                    AddPassiveSkill(EPassiveSkillKind.Buddhism, data);
                    break;
                case ESkillUseKind.TaoismPassive:
                    AddPassiveSkill(EPassiveSkillKind.Taoism, data);
                    break;
                case ESkillUseKind.CultPassive:
                    AddPassiveSkill(EPassiveSkillKind.Cult, data);
                    break;
                case ESkillUseKind.ReincarnationOne:
                    AddPassiveSkill(EPassiveSkillKind.ReincarnationOne, data);
                    break;
                case ESkillUseKind.ReincarnationTwo:
                    AddPassiveSkill(EPassiveSkillKind.ReincarnationTwo, data);
                    break;
            }
        }

        // Set only after the loop finishes. If an Add helper throws on a duplicate key, the flag
        // stays false and the next call rebuilds from cleared tables.
        IsInitSkillData = true;
    }
    /// <summary>
    /// Appends the skill id under the next byte slot of its weapon group; for example, a third
    /// Active Sword skill gets key 2. Skills of any other attackKind are dropped, so Normal and
    /// BackUp weapon rows never get a slot.
    /// </summary>
    private void AddNormalSkill(EWeapon weapon, SkillData data)
    {
        if(data.attackKind != ESkillAttackKind.Active)
        {
            return;
        }

        if(normalSkillID.ContainsKey(weapon))
        {
            // Count is the next free key because keys are added only as 0, 1, 2 and so on. Past
            // 256 entries the byte cast wraps to 0, and Dictionary.Add throws on the duplicate.
            normalSkillID[weapon].Add((byte)normalSkillID[weapon].Count, data.Id);
        }
        else
        {
            normalSkillID.Add(weapon, new Dictionary<byte, ushort>() { { 0, data.Id } });
        }
    }
    /// <summary>
    /// Uses the same running-slot scheme as AddNormalSkill, without the attackKind filter.
    /// </summary>
    private void AddCareerSkill(ECareer career, SkillData data)
    {
        if (careerSkillID.ContainsKey(career))
        {
            careerSkillID[career].Add((byte)careerSkillID[career].Count, data.Id);
        }
        else
        {
            careerSkillID.Add(career, new Dictionary<byte, ushort>() { { 0, data.Id } });
        }
    }
    /// <summary>
    /// Uses the same running-slot scheme for passive kinds, also without an attackKind filter.
    /// </summary>
    private void AddPassiveSkill(EPassiveSkillKind passiveKind, SkillData data)
    {
        if (passiveSkillID.ContainsKey(passiveKind))
        {
            passiveSkillID[passiveKind].Add((byte)passiveSkillID[passiveKind].Count, data.Id);
        }
        else
        {
            passiveSkillID.Add(passiveKind, new Dictionary<byte, ushort>() { { 0, data.Id } });
        }
    }

    /// <summary>
    /// Looks up by value in the four-entry attackID table, so only ids 1, 7, 13 and 19 count as
    /// basic attacks.
    /// </summary>
    public bool IsAttack(ushort skillID)
    {
        if(attackID.ContainsValue(skillID))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// True when any weapon group holds the id. normalSkillID[i] is indexed directly, so every
    /// weapon from Knife to Stick needs a group first. That holds once InitSkillData has met an
    /// Active skill for each weapon.
    /// </summary>
    public bool IsNormal(ushort skillID)
    {
        for(EWeapon i = EWeapon.Knife; i <= EWeapon.Stick; ++i)
        {
            if(normalSkillID[i].ContainsValue(skillID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Updates the level cell of the first showSkill row whose id matches. An id not on the current
    /// page is ignored, so showSkill must come from the builder for that page.
    /// </summary>
    public void UpdateShowSkill(ushort skillID, ushort skillLv)
    {
        for(int i = 0; i < Singleton<Skill>.Inst.showSkill.Count; ++i)
        {
            if(skillID == Singleton<Skill>.Inst.showSkill[i][0])
            {
                Singleton<Skill>.Inst.showSkill[i][1] = skillLv;
                break;
            }
        }
    }
    /// <summary>
    /// Stores a new level in Role.skills in one of three ways. A basic attack sets all four weapon
    /// attack ids, a weapon skill sets the same slot on every weapon, and any other id sets only
    /// itself.
    /// </summary>
    public void UpdateRoleSkillSave(ushort skillID, ushort skillLv)
    {
        if(IsAttack(skillID))
        {
            for (EWeapon i = EWeapon.Knife; i <= EWeapon.Stick; ++i)
            {
                ushort attackSkillId = attackID[i];

                if (Singleton<Role>.Inst.skills.ContainsKey(attackSkillId))
                {
                    Singleton<Role>.Inst.skills[attackSkillId] = skillLv;
                }
                else
                {
                    Singleton<Role>.Inst.skills.Add(attackSkillId, skillLv);
                }
            }
        }
        else if(IsNormal(skillID))
        {
            // index stays -1 if nothing is found; otherwise it is the skill's slot inside its own
            // weapon group. For example, if the id sits at Sword slot 2, the outer loop stops on
            // Sword with index 2.
            int index = -1;

            for (EWeapon i = EWeapon.Knife; i <= EWeapon.Stick; ++i)
            {
                // Checks slots 0 to Count - 1, which are exactly the keys because each group is
                // dense from 0.
                for(byte j = 0; j < normalSkillID[i].Count; ++j)
                {
                    if (normalSkillID[i][j] == skillID)
                    {
                        index = j;
                        break;
                    }
                }

                if(index >= 0)
                {
                    break;
                }
            }

            if(index >= 0)
            {
                // Writes the level to that slot on each weapon that has it, so Knife[2], Sword[2],
                // Fist[2] and Stick[2] end up equal. Weapons with fewer slots are skipped by
                // ContainsKey.
                for (EWeapon i = EWeapon.Knife; i <= EWeapon.Stick; ++i)
                {
                    if(normalSkillID[i].ContainsKey((byte)index))
                    {
                        ushort normalSkillId = normalSkillID[i][(byte)index];

                        if (Singleton<Role>.Inst.skills.ContainsKey(normalSkillId))
                        {
                            Singleton<Role>.Inst.skills[normalSkillId] = skillLv;
                        }
                        else
                        {
                            Singleton<Role>.Inst.skills.Add(normalSkillId, skillLv);
                        }
                    }
                }
            }
        }
        else
        {
            // Career, passive and all other ids are stored under their own id only.
            if (Singleton<Role>.Inst.skills.ContainsKey(skillID))
            {
                Singleton<Role>.Inst.skills[skillID] = skillLv;
            }
            else
            {
                Singleton<Role>.Inst.skills.Add(skillID, skillLv);
            }
        }
    }

    /// <summary>
    /// Compares the summed levels of the current weapon's grouped skills with 60 percent of the
    /// role level. For example, role level 50 gives a bar of 30, and skills at 8, 10 and 11 sum to
    /// 29, so the result is true. Skills missing from Role.skills add nothing, and a weapon with no
    /// group, including EWeapon.None, returns false.
    /// </summary>
    public bool needImproveCurrentWeaponSkill()
    {
        bool need = false;
        int totalLevel = 0;
        EWeapon weapon = GetRoleUseWeapon();
        if (!normalSkillID.ContainsKey(weapon))
        {
            return need;
        }

        for (byte i = 0; i < normalSkillID[weapon].Count; ++i)
        {
            ushort skillId = normalSkillID[weapon][i];
            if (!Singleton<Role>.Inst.skills.ContainsKey(skillId))
            {
                continue;
            }
            totalLevel += Singleton<Role>.Inst.skills[skillId];
        }

        // The int sum is compared with a double product, so nothing is rounded. Level 51 gives
        // 30.6, so a sum of 30 still counts as behind.
        if (totalLevel < Singleton<Role>.Inst.roleData.level * 0.6)
        {
            need = true;
        }
        return need;
    }

    /// <summary>
    /// Reports whether any passive kind open to the role lags behind its bar. The career's first
    /// kind must average the role level, the second kind the role level minus 100, and the third
    /// kind the role level minus 200. Only skills whose next level-up the role level already allows
    /// enter the average.
    /// </summary>
    public bool needImprovePassiveSkill()
    {
        bool need = false;
        int totalLevel = 0;
        int count = 0;
        EPassiveSkillKind mainType = GetMainKind();
        EPassiveSkillKind oneType = GetReincarnationKind();
        EPassiveSkillKind twoType = GetReincarnationTwoKind();

        // Loops over every passive kind value from Buddhism up to End, resetting the totals for
        // each kind.
        for (EPassiveSkillKind type = EPassiveSkillKind.Buddhism; type < EPassiveSkillKind.End; type++)
        {
            count = 0;
            totalLevel = 0;
            // ReincarnationOne is always skipped, as is any kind with no grouped skills.
            // ReincarnationTwo passes this test but can never equal the three kinds compared
            // below, since those helpers return only Buddhism, Taoism, Cult or None.
            if (!Singleton<Skill>.Inst.passiveSkillID.ContainsKey(type)
                || type == EPassiveSkillKind.ReincarnationOne)
            {
                continue;
            }

            // Skips kinds that the career or the reincarnation flags do not open.
            if (!IsPassiveSkillInCondition(type))
            {
                continue;
            }

            for (byte i = 0; i < passiveSkillID[type].Count; ++i)
            {
                ushort skillId = passiveSkillID[type][i];
                ushort skillLv = Singleton<Role>.Inst.GetSkillLv(skillId);
                SkillData skillData = Singleton<Data>.Inst.skillData[skillId];
                int needRoleLv = GetLvUpNeedRoleLv(skillData, skillLv);

                // Only skills whose next step is reachable are counted, so a skill still locked by
                // its required level does not pull the average down.
                if (Singleton<Role>.Inst.roleData.level >= needRoleLv)
                {
                    count++;
                    totalLevel += skillLv;
                }
            }
            // A kind with no reachable skill is skipped, which also keeps the division below from
            // dividing by zero.
            if (count == 0)
            {
                continue;
            }

            // totalLevel / count is integer division. For example, at role level 150 with main
            // kind Taoism and reachable skills at 140 and 145, the average is 142, below 150, so
            // need becomes true. A second-kind average of 60 at level 150 is checked against 50
            // and passes.
            if ((mainType == type) && ((totalLevel/count) < Singleton<Role>.Inst.roleData.level))
            {
                need = true;
            }
            if ((oneType == type) && ((totalLevel / count) < (Singleton<Role>.Inst.roleData.level - 100)))
            {
                need = true;
            }
            if ((twoType == type) && ((totalLevel / count) < (Singleton<Role>.Inst.roleData.level - 200)))
            {
                need = true;
            }
        }

        return need;
    }
    /// <summary>
    /// Returns the passive kind named first in the career value, so BuddhismTaoismCult gives
    /// Buddhism. Career values not listed, such as None, give None.
    /// </summary>
    private EPassiveSkillKind GetMainKind()
    {
        EPassiveSkillKind kind = EPassiveSkillKind.None;
        switch (Singleton<Role>.Inst.appearanceData.career)
        {
            case ECareer.Buddhism:
            case ECareer.BuddhismTaoism:
            case ECareer.BuddhismCult:
            case ECareer.BuddhismTaoismCult:
            case ECareer.BuddhismCultTaoism:
                kind = EPassiveSkillKind.Buddhism;
                break;
            case ECareer.Taoism:
            case ECareer.TaoismBuddhism:
            case ECareer.TaoismCult:
            case ECareer.TaoismBuddhismCult:
            case ECareer.TaoismCultBuddhism:
                kind = EPassiveSkillKind.Taoism;
                break;
            case ECareer.Cult:
            case ECareer.CultBuddhism:
            case ECareer.CultTaoism:
            case ECareer.CultBuddhismTaoism:
            case ECareer.CultTaoismBuddhism:
                kind = EPassiveSkillKind.Cult;
                break;
        }

        return kind;
    }
    /// <summary>
    /// Returns the kind named second in a two- or three-part career; for example, CultTaoism gives
    /// Taoism. Single careers give None.
    /// </summary>
    private EPassiveSkillKind GetReincarnationKind()
    {
        EPassiveSkillKind kind = EPassiveSkillKind.None;
        switch (Singleton<Role>.Inst.appearanceData.career)
        {
            case ECareer.TaoismBuddhism:
            case ECareer.CultBuddhism:
            case ECareer.TaoismBuddhismCult:
            case ECareer.CultBuddhismTaoism:
                kind = EPassiveSkillKind.Buddhism;
                break;
            case ECareer.BuddhismTaoism:
            case ECareer.CultTaoism:
            case ECareer.BuddhismTaoismCult:
            case ECareer.CultTaoismBuddhism:
                kind = EPassiveSkillKind.Taoism;
                break;
            case ECareer.BuddhismCult:
            case ECareer.TaoismCult:
            case ECareer.BuddhismCultTaoism:
            case ECareer.TaoismCultBuddhism:
                kind = EPassiveSkillKind.Cult;
                break;
        }
        return kind;
    }
    /// <summary>
    /// Returns the kind named third, which exists only for three-part careers; BuddhismTaoismCult
    /// gives Cult. Every other career gives None.
    /// </summary>
    private EPassiveSkillKind GetReincarnationTwoKind()
    {
        EPassiveSkillKind kind = EPassiveSkillKind.None;
        switch (Singleton<Role>.Inst.appearanceData.career)
        {
            case ECareer.TaoismCultBuddhism:
            case ECareer.CultTaoismBuddhism:
                kind = EPassiveSkillKind.Buddhism;
                break;
            case ECareer.CultBuddhismTaoism:
            case ECareer.BuddhismCultTaoism:
                kind = EPassiveSkillKind.Taoism;
                break;
            case ECareer.BuddhismTaoismCult:
            case ECareer.TaoismBuddhismCult:
                kind = EPassiveSkillKind.Cult;
                break;
        }
        return kind;
    }

    // extraSkill
    public byte GetExtraSkillCount(ushort skillId, byte skillLv = 1)
    {
        // Returns the stack of the first saved entry with this id and level, or 0 when none
        // matches. IsExtraSkillCanLvUp calls it with a learn item id at level 1 to count
        // materials.
        byte stack = 0;
        for (int i = 0; i < warriorExtraSkillSave.Count; i++)
        {
            if (warriorExtraSkillSave[i].skillId == skillId && warriorExtraSkillSave[i].skillLv == skillLv)
            {
                stack = warriorExtraSkillSave[i].stack;
                break;
            }
        }

        return stack;
    }


    // visual
    public EWeapon GetRoleUseWeapon()
    {
        // Maps the equipped weapon's item kind to EWeapon. A weapon id missing from itemData, or
        // an item of any other kind, gives EWeapon.None.
        EWeapon weapon = EWeapon.None;

        if (!Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Role>.Inst.appearanceData.weaponId))
        {
            return weapon;
        }
        
        switch (Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.appearanceData.weaponId].kind)
        {
            case EItem.Knife:
                weapon = EWeapon.Knife;
                break;
            case EItem.Sword:
                weapon = EWeapon.Sword;
                break;
            case EItem.Fist:
                weapon = EWeapon.Fist;
                break;
            case EItem.Stick:
                weapon = EWeapon.Stick;
                break;
        }

        return weapon;
    }
    /// <summary>
    /// Rebuilds showSkill for the weapon page in a fixed order: the basic attack first, then
    /// learned career skills, learned weapon skills, unlearned weapon skills, and last the
    /// unlearned skills of the role's own career. Learned means a level above 0 in Role.skills.
    /// </summary>
    public void GetRoleShowSkill(EWeapon weapon)
    {
        showSkill.Clear();

        AddAttackSkill(weapon);
        AddHaveLearnCareerSkill();
        AddHaveLearnNormalSkill(weapon);
        AddNoneLeardnNormalSkill(weapon);
        AddNoneLeardnCareerSkill();
    }

    /// <summary>
    /// Always adds exactly one row, even at level 0. For EWeapon.None the id is 0, from
    /// GetAttackSkillID.
    /// </summary>
    private void AddAttackSkill(EWeapon weapon)
    {
        List<ushort> lst = new List<ushort>();
        ushort skillId = GetAttackSkillID(weapon);
        ushort skilllv = 0;
        if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
        {
            skilllv = Singleton<Role>.Inst.skills[skillId];
        }

        lst.Add(skillId);
        lst.Add(skilllv);
        showSkill.Add(lst);
    }
    /// <summary>
    /// Walks every career from Buddhism to Cult, not just the role's own, and keeps only rows with
    /// a level above 0. The list built for a level-0 skill is dropped.
    /// </summary>
    private void AddHaveLearnCareerSkill()
    {
        for (ECareer career = ECareer.Buddhism; career <= ECareer.Cult; career++)
        {
            if (!careerSkillID.ContainsKey(career))
            {
                continue;
            }

            for (int i = 0; i < Singleton<Skill>.Inst.careerSkillID[career].Count; i++)
            {
                List<ushort> lst = new List<ushort>();
                ushort skillId = GetCareerSkillID(career, (byte)i);
                ushort skillLv = 0;
                if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
                {
                    skillLv = Singleton<Role>.Inst.skills[skillId];
                }

                lst.Add(skillId);
                lst.Add((ushort)skillLv);
                if (skillLv > 0)
                {
                    showSkill.Add(lst);
                }
            }
        }
    }
    /// <summary>
    /// Adds the weapon's learned skills in slot order. A weapon with no group adds nothing.
    /// </summary>
    private void AddHaveLearnNormalSkill(EWeapon weapon)
    {
        if (!normalSkillID.ContainsKey(weapon))
        {
            return;
        }

        for (int i = 0; i < normalSkillID[weapon].Count; i++)
        {
            List<ushort> lst = new List<ushort>();
            ushort skillId = GetNormalSkillID(weapon, (byte)i);
            ushort skillLv = 0;
            if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
            {
                skillLv = Singleton<Role>.Inst.skills[skillId];
            }

            lst.Add(skillId);
            lst.Add((ushort)skillLv);
            if (skillLv > 0)
            {
                showSkill.Add(lst);
            }
        }
    }
    /// <summary>
    /// Uses the same loop as AddHaveLearnNormalSkill with the opposite level test, so each slot of
    /// the weapon appears exactly once across the two.
    /// </summary>
    private void AddNoneLeardnNormalSkill(EWeapon weapon)
    {
        if (!normalSkillID.ContainsKey(weapon))
        {
            return;
        }

        for (int i = 0; i < normalSkillID[weapon].Count; i++)
        {
            List<ushort> lst = new List<ushort>();
            ushort skillId = GetNormalSkillID(weapon, (byte)i);
            ushort skillLv = 0;
            if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
            {
                skillLv = Singleton<Role>.Inst.skills[skillId];
            }

            lst.Add(skillId);
            lst.Add((ushort)skillLv);
            if (skillLv <= 0)
            {
                showSkill.Add(lst);
            }
        }
    }
    /// <summary>
    /// An unlearned career skill is shown only when the loop's career equals the role's career
    /// value exactly. A role whose career is not one of the values in that loop range gets no rows
    /// here.
    /// </summary>
    private void AddNoneLeardnCareerSkill()
    {
        for (ECareer career = ECareer.Buddhism; career <= ECareer.Cult; career++)
        {
            if (!careerSkillID.ContainsKey(career))
            {
                continue;
            }

            for (int i = 0; i < Singleton<Skill>.Inst.careerSkillID[career].Count; i++)
            {
                List<ushort> lst = new List<ushort>();
                ushort skillId = GetCareerSkillID(career, (byte)i);
                ushort skillLv = 0;
                if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
                {
                    skillLv = Singleton<Role>.Inst.skills[skillId];
                }

                lst.Add(skillId);
                lst.Add((ushort)skillLv);
                if (skillLv <= 0 && Singleton<Role>.Inst.appearanceData.career == career)
                {
                    showSkill.Add(lst);
                }
            }
        }
    }

    /// <summary>
    /// Maps careers to passive kinds exactly as GetMainKind does, by the kind named first.
    /// </summary>
    public EPassiveSkillKind GetDefaultPassiveSkill()
    {
        EPassiveSkillKind kind = EPassiveSkillKind.None;
        switch (Singleton<Role>.Inst.appearanceData.career)
        {
            case ECareer.Buddhism:
            case ECareer.BuddhismTaoism:
            case ECareer.BuddhismCult:
            case ECareer.BuddhismTaoismCult:
            case ECareer.BuddhismCultTaoism:
                kind = EPassiveSkillKind.Buddhism;
                break;
            case ECareer.Taoism:
            case ECareer.TaoismBuddhism:
            case ECareer.TaoismCult:
            case ECareer.TaoismBuddhismCult:
            case ECareer.TaoismCultBuddhism:
                kind = EPassiveSkillKind.Taoism;
                break;
            case ECareer.Cult:
            case ECareer.CultBuddhism:
            case ECareer.CultTaoism:
            case ECareer.CultBuddhismTaoism:
            case ECareer.CultTaoismBuddhism:
                kind = EPassiveSkillKind.Cult;
                break;
        }

        return kind;
    }
    /// <summary>
    /// Rebuilds showSkill with one row per skill of the passive kind, in slot order, whether
    /// learned or not. An unknown kind leaves showSkill empty.
    /// </summary>
    public void GetPassiveShowSkill(EPassiveSkillKind passiveKind)
    {
        showSkill.Clear();

        if (!Singleton<Skill>.Inst.passiveSkillID.ContainsKey(passiveKind))
        {
            return;
        }

        for (int i = 0; i < Singleton<Skill>.Inst.passiveSkillID[passiveKind].Count; i++)
        {
            List<ushort> lst = new List<ushort>();
            ushort skillId = Singleton<Skill>.Inst.GetPassiveSkillID(passiveKind, (byte)i);
            ushort skillLv = 0;
            if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
            {
                skillLv = Singleton<Role>.Inst.skills[skillId];
            }

            lst.Add(skillId);
            lst.Add(skillLv);
            showSkill.Add(lst);
        }
    }

    /// <summary>
    /// Copies the warrior keys, narrowing each int key to ushort, then sorts them with
    /// Warrior.SortWarriorList. Keys above 65535 would wrap in the cast.
    /// </summary>
    public void InitWarriorIndexData()
    {
        warriorIndexs.Clear();
        foreach (int s in Singleton<Warrior>.Inst.warriors.Keys)
        {
            ushort id = (ushort)s;
            warriorIndexs.Add(id);
        }

        warriorIndexs.Sort(Singleton<Warrior>.Inst.SortWarriorList);
    }
    /// <summary>
    /// Keeps the saved extra skills whose SkillData use kind equals the given one, in save order.
    /// Entries whose id is missing from skillData are skipped.
    /// </summary>
    public void InitWarriorExtraSkillData(ESkillUseKind skillUseKind)
    {
        warriorExtraSkillShow.Clear();
        for (int i = 0; i < warriorExtraSkillSave.Count; i++)
        {
            SkillData skillData;
            if (!Singleton<Data>.Inst.skillData.TryGetValue(warriorExtraSkillSave[i].skillId, out skillData))
            {
                continue;
            }
            if (skillData.useKind == skillUseKind)
            {
                warriorExtraSkillShow.Add(warriorExtraSkillSave[i]);
            }
        }
    }

    /// <summary>
    /// Tells whether adding to a saved stack would pass 255, the byte limit of a stack. The first
    /// test covers a candidate one level above a saved entry and adds 1. The second covers a
    /// level-1 candidate and adds count. For example, a saved stack of 250 plus a count of 10 gives
    /// 260, so the result is true.
    /// </summary>
    public bool IsOverFlowAfterAddCount(WarriorExtraSkill warriorExtraSkill, int count)
    {
        bool isOverFlow = false;

        for (int i = 0; i < warriorExtraSkillSave.Count; i++)
        {
            // next level
            if (warriorExtraSkill.skillId == warriorExtraSkillSave[i].skillId && warriorExtraSkill.skillLv - 1 == warriorExtraSkillSave[i].skillLv)
            {
                int addStak = 1 + warriorExtraSkillSave[i].stack;
                isOverFlow = (addStak > 255);
                if (isOverFlow)
                {
                    break;
                }
            }

            // same level
            if (warriorExtraSkill.skillId == warriorExtraSkillSave[i].skillId && warriorExtraSkill.skillLv == 1)
            {
                // The level-1 test compares the skill id only, so it stops at the first saved
                // entry of that skill whatever its level.
                int addStak = count + warriorExtraSkillSave[i].stack;
                isOverFlow = (addStak > 255);
                break;
            }
        }

        return isOverFlow;
    }

    /// <summary>
    /// Builds showSkill for the warrior at 1-based pressIndex: one row per entry in the warrior's
    /// skillLv array, then a fly-skill row. For example, a skillLv array of length 5 gives attack,
    /// backup, normal, passive[0], passive[1] and the fly row, six rows in all.
    /// </summary>
    public void GetWarriorSkillShow(int pressIndex)
    {
        showSkill.Clear();

        // Only the upper bound is checked, so pressIndex must be 1 or more.
        if (pressIndex - 1 >= warriorIndexs.Count)
        {
            return;
        }

        ushort warriorIndex = warriorIndexs[pressIndex - 1];
        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
        NpcData npcData;
        // An unknown npcId leaves showSkill empty.
        if (!Singleton<Data>.Inst.npcData.TryGetValue(warrior.npcId, out npcData))
        {
            return;
        }

        for (int i = 0; i < warrior.skillLv.Length; i++)
        {
            List<ushort> lst = new List<ushort>();

            ushort skillId = 0;
            ushort skillLv = 0;

            // Array slots 0 to 2 hold the NPC's attack, backup and normal skills. Each slot i from
            // 3 on reads passiveSkill[i - 3].
            switch (i)
            {
                case 0:
                    skillId = npcData.attackSkill;
                    break;
                case 1:
                    skillId = npcData.backupSkill;
                    break;
                case 2:
                    skillId = npcData.normalSkill;
                    break;
                default:
                    skillId = (npcData.passiveSkill[i - 3]);
                    break;
            }
            skillLv = warrior.skillLv[i];

            lst.Add(skillId);
            lst.Add(skillLv);
            showSkill.Add(lst);
        }
        List<ushort> listFly = new List<ushort>();
        // The fly row always reads passiveSkill[3]. Its level is formula 20077 evaluated at the
        // warrior's flyLevel, cast to ushort.
        ushort flySkillId = npcData.passiveSkill[3];
        ushort flySkillLv = (ushort)Function.GetFormulaResult(20077, warrior.flyLevel);

        listFly.Add(flySkillId);
        listFly.Add(flySkillLv);
        showSkill.Add(listFly);
    }

    // data
    public ushort GetAttackSkillID(EWeapon weapon)
    {
        // This getter and the three below return 0 for an unknown key or slot, so the show
        // builders receive id 0 rather than an exception.
        if (!attackID.ContainsKey(weapon))
        {
            return 0;
        }

        return attackID[weapon];
    }
    public ushort GetNormalSkillID(EWeapon weapon, byte dataIndex)
    {
        if (!normalSkillID.ContainsKey(weapon) || !normalSkillID[weapon].ContainsKey(dataIndex))
        {
            return 0;
        }

        return normalSkillID[weapon][dataIndex];
    }
    public ushort GetCareerSkillID(ECareer career, byte dataIndex)
    {
        if (!careerSkillID.ContainsKey(career) || !careerSkillID[career].ContainsKey(dataIndex))
        {
            return 0;
        }

        return careerSkillID[career][dataIndex];
    }
    public ushort GetPassiveSkillID(EPassiveSkillKind passiveSkillKind, byte dataIndex)
    {
        if (!passiveSkillID.ContainsKey(passiveSkillKind) || !passiveSkillID[passiveSkillKind].ContainsKey(dataIndex))
        {
            return 0;
        }
        
        return passiveSkillID[passiveSkillKind][dataIndex];
    }

    /// <summary>
    /// Returns the 1-based slot of an Active weapon skill, or 0 when it is not in the weapon's
    /// group; for example, slot key 1 gives 2. The weapon must have a group, because
    /// normalSkillID[weapon] is indexed without a check.
    /// </summary>
    public int GetActiveIdx(EWeapon weapon, SkillData data)
    {
        if (normalSkillID[weapon].ContainsValue(data.Id))
        {
            foreach (byte j in normalSkillID[weapon].Keys)
            {
                if (normalSkillID[weapon][j] == data.Id)
                {
                    return j + 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Works out the item cost of the next level from itemFormula at the skill's shown level, then
    /// asks Bag for matching stacks. When Bag reports failure, it posts text 582 and returns null.
    /// </summary>
    public List<TryItemData> Get_ShowSkillTryBag(ushort skillId)
    {
        SkillData skillData = Singleton<Data>.Inst.skillData[skillId];
        int skillLv = GetShowSkillLv(skillId);

        ushort needItemId = skillData.learnItemId;
        ushort itemNumber = (ushort)Function.GetFormulaResult(skillData.itemFormula, skillLv);

        List<TryItemData> tryBagList = new List<TryItemData>();
        if (!Singleton<Bag>.Inst.Get_TryBagList(needItemId, itemNumber, out tryBagList))
        {
            UIs.AddCenterMessage(Text.Get(582));
            return null;
        }

        return tryBagList;
    }
    /// <summary>
    /// Searches showSkill linearly by id. A skill not on the current page reads as level 0, which
    /// also makes GetLvUpNeedRoleLv treat it as a first learn when learnLv is set.
    /// </summary>
    public int GetShowSkillLv(ushort skillId)
    {
        for (byte j = 0; j < Singleton<Skill>.Inst.showSkill.Count; j++)
        {
            if (Singleton<Skill>.Inst.showSkill[j][0] == skillId)
            {
                return Singleton<Skill>.Inst.showSkill[j][1];
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns the role level needed for a skill's next step. A first learn applies when learnLv is
    /// non-zero and the level is 0 or below, and it uses learnLv; otherwise learnFormula is
    /// evaluated at the current level. Passive skills then add a career offset. For example,
    /// learnLv 10 on a Buddhism passive for a Taoism career gives 10 + 86 = 96.
    /// </summary>
    public int GetLvUpNeedRoleLv(SkillData skillData, int skillLv)
    {
        int needRoleLv = 0;
        bool isFirstLearn = false;

        if (skillData.learnLv != 0 && skillLv <= 0)
        {
            isFirstLearn = true;
            needRoleLv = skillData.learnLv;
        }
        else
        {
            needRoleLv = Function.GetFormulaResult(skillData.learnFormula, skillLv);
        }

        // Weapon and career skills get None here, so no offset is added.
        EPassiveSkillKind passiveKind = GetPassiveSkillKind(skillData.Id);
        
        if (IsPassiveSkill(passiveKind))
        {
            needRoleLv += GetPassiveSkillLvUpNeedLvDiff(passiveKind, isFirstLearn);
        }
        return needRoleLv;
    }
    /// <summary>
    /// Returns the offset for a passive kind based on the career. It is 0 when the kind comes first
    /// in the career value. It is 86 on a first learn, or 100 afterwards, when the kind comes
    /// second or the career is a single other kind. It is 186 or 200 when the kind comes third or
    /// is absent from a two-part career. Reincarnation kinds always get 0.
    /// </summary>
    private int GetPassiveSkillLvUpNeedLvDiff(EPassiveSkillKind passiveSkillKind, bool isFirstLearn)
    {
        int needRoleLv = 0;
        switch (passiveSkillKind)
        {
            case EPassiveSkillKind.Buddhism:
                switch (Singleton<Role>.Inst.appearanceData.career)
                {
                    case ECareer.Taoism:
                    case ECareer.Cult:
                    case ECareer.TaoismBuddhism:
                    case ECareer.CultBuddhism:
                    case ECareer.TaoismBuddhismCult:
                    case ECareer.CultBuddhismTaoism:
                        if (isFirstLearn)
                        {
                            needRoleLv = 86;
                        }
                        else
                        {
                            needRoleLv = 100;
                        }
                        break;
                    case ECareer.TaoismCult:
                    case ECareer.CultTaoism:
                    case ECareer.TaoismCultBuddhism:
                    case ECareer.CultTaoismBuddhism:
                        if (isFirstLearn)
                        {
                            needRoleLv = 186;
                        }
                        else
                        {
                            needRoleLv = 200;
                        }
                        break;
                }
                break;
            case EPassiveSkillKind.Taoism:
                switch (Singleton<Role>.Inst.appearanceData.career)
                {
                    case ECareer.Buddhism:
                    case ECareer.Cult:
                    case ECareer.BuddhismTaoism:
                    case ECareer.CultTaoism:
                    case ECareer.BuddhismTaoismCult:
                    case ECareer.CultTaoismBuddhism:
                        if (isFirstLearn)
                        {
                            needRoleLv = 86;
                        }
                        else
                        {
                            needRoleLv = 100;
                        }
                        break;
                    case ECareer.CultBuddhism:
                    case ECareer.BuddhismCult:
                    case ECareer.CultBuddhismTaoism:
                    case ECareer.BuddhismCultTaoism:
                        if (isFirstLearn)
                        {
                            needRoleLv = 186;
                        }
                        else
                        {
                            needRoleLv = 200;
                        }
                        break;
                }
                break;
            case EPassiveSkillKind.Cult:
                switch (Singleton<Role>.Inst.appearanceData.career)
                {
                    case ECareer.Buddhism:
                    case ECareer.Taoism:
                    case ECareer.BuddhismCult:
                    case ECareer.TaoismCult:
                    case ECareer.BuddhismCultTaoism:
                    case ECareer.TaoismCultBuddhism:
                        if (isFirstLearn)
                        {
                            needRoleLv = 86;
                        }
                        else
                        {
                            needRoleLv = 100;
                        }
                        break;
                    case ECareer.BuddhismTaoism:
                    case ECareer.TaoismBuddhism:
                    case ECareer.BuddhismTaoismCult:
                    case ECareer.TaoismBuddhismCult:
                        if (isFirstLearn)
                        {
                            needRoleLv = 186;
                        }
                        else
                        {
                            needRoleLv = 200;
                        }
                        break;
                }
                break;
        }
        return needRoleLv;
    }

    /// <summary>
    /// Extra skills unlock at role level 40 and above.
    /// </summary>
    public bool IsExtraSkillOpen()
    {
        if (Singleton<Role>.Inst.roleData.level >= 40)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks an extra skill in order: max level (text 584), then role level and material stack
    /// (both text 582), then money through Role.CheckPrice, with no message posted from here. The
    /// first failure returns false. The materials counted are the level-1 saved stack of the
    /// skill's learn item id, measured against itemFormula at the current level.
    /// </summary>
    public bool IsExtraSkillCanLvUp(WarriorExtraSkill warriorExtraSkill)
    {
        SkillData skillData = Singleton<Data>.Inst.skillData[warriorExtraSkill.skillId];
        int skillLv = warriorExtraSkill.skillLv; 
        int needRoleLv = Singleton<Skill>.Inst.GetLvUpNeedRoleLv(skillData, skillLv);
        int needMaterialCount = Function.GetFormulaResult(skillData.itemFormula, skillLv);
        int haveMaterialCount = Singleton<Skill>.Inst.GetExtraSkillCount(skillData.learnItemId, 1);
        int needMoney = Function.GetFormulaResult(skillData.learnPrice, skillLv);

        if (skillLv >= skillData.skillMaxLv)
        {
            UIs.AddCenterMessage(Text.Get(584));
            return false;
        }
        else if (needRoleLv > Singleton<Role>.Inst.roleData.level)
        {
            UIs.AddCenterMessage(Text.Get(582));
            return false;
        }
        else if (needMaterialCount > haveMaterialCount)
        {
            UIs.AddCenterMessage(Text.Get(582));
            return false;
        }
        else if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, needMoney))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the level-up checks for a shown skill, using its level from showSkill.
    /// Get_ShowSkillTryBag runs first and may post its own message. The checks then test passive
    /// availability (text 585), max level (584), money, the level of the warrior or role (582), and
    /// finally whether items were found.
    /// </summary>
    public bool IsShowSkillCanLvUp(ushort skillId, ESkillUiKind skillUiKind, ushort pressWarriorIndex, out List<TryItemData> tryBagList)
    {
        SkillData skillData = Singleton<Data>.Inst.skillData[skillId];
        int skillLv = Singleton<Skill>.Inst.GetShowSkillLv(skillId);
        int needRoleLv = Singleton<Skill>.Inst.GetLvUpNeedRoleLv(skillData, skillLv);
        int needMoney = Function.GetFormulaResult(skillData.learnPrice, skillLv);
        tryBagList = Get_ShowSkillTryBag(skillId);

        // only show passive can lvup
        if (skillUiKind == ESkillUiKind.Passive && !IsPlayerCanUseThisPassiveSkill(skillId))
        {
            UIs.AddCenterMessage(Text.Get(585));
            return false;
        }
        else if (skillLv >= skillData.skillMaxLv)
        {
            UIs.AddCenterMessage(Text.Get(584));
            return false;
        }
        else if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, needMoney))
        {
            return false;
        }

        if (skillUiKind == ESkillUiKind.Warrior)
        {
            // pressWarriorIndex is 1-based into warriorIndexs, as in GetWarriorSkillShow. The
            // warrior's own level takes the place of the role level.
            WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(warriorIndexs[pressWarriorIndex - 1]);
            if (needRoleLv > warriorData.level)
            {
                UIs.AddCenterMessage(Text.Get(582));
                return false;
            }
        }
        else
        {
            if (needRoleLv > Singleton<Role>.Inst.roleData.level)
            {
                UIs.AddCenterMessage(Text.Get(582));
                return false;
            }
        }

        // A null list means Get_ShowSkillTryBag found too few items and has already posted its
        // message.
        if (tryBagList == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// A passive is usable only when its id is in some passive group and that kind passes
    /// IsPassiveSkillInCondition.
    /// </summary>
    public bool IsPlayerCanUseThisPassiveSkill(ushort skillId)
    {
        EPassiveSkillKind passiveSkillKind = GetPassiveSkillKind(skillId);
        if (!IsPassiveSkill(passiveSkillKind))
        {
            return false;
        }

        if (!IsPassiveSkillInCondition(passiveSkillKind))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// None and End are the values that mean no passive kind matched.
    /// </summary>
    private bool IsPassiveSkill(EPassiveSkillKind passiveSkillKind)
    {
        if (passiveSkillKind == EPassiveSkillKind.None || passiveSkillKind == EPassiveSkillKind.End)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The Buddhism, Taoism and Cult kinds are open to every career value whose name contains that
    /// kind. The two reincarnation kinds depend on flag numbers 217 and 363 of Role.commonFlag,
    /// read through Function.GetFlag. Any other kind gives false.
    /// </summary>
    public bool IsPassiveSkillInCondition(EPassiveSkillKind passiveSkillKind)
    {
        bool can = false;
        switch (passiveSkillKind)
        {
            case EPassiveSkillKind.Buddhism:
                switch (Singleton<Role>.Inst.appearanceData.career)
                {
                    case ECareer.Buddhism:
                    case ECareer.BuddhismTaoism:
                    case ECareer.TaoismBuddhism:
                    case ECareer.CultBuddhism:
                    case ECareer.BuddhismCult:
                    case ECareer.BuddhismTaoismCult:
                    case ECareer.TaoismBuddhismCult:
                    case ECareer.CultBuddhismTaoism:
                    case ECareer.BuddhismCultTaoism:
                    case ECareer.TaoismCultBuddhism:
                    case ECareer.CultTaoismBuddhism:
                        can = true;
                        break;
                }
                break;
            case EPassiveSkillKind.Taoism:
                switch (Singleton<Role>.Inst.appearanceData.career)
                {
                    case ECareer.Taoism:
                    case ECareer.BuddhismTaoism:
                    case ECareer.TaoismBuddhism:
                    case ECareer.TaoismCult:
                    case ECareer.CultTaoism:
                    case ECareer.BuddhismTaoismCult:
                    case ECareer.TaoismBuddhismCult:
                    case ECareer.CultBuddhismTaoism:
                    case ECareer.BuddhismCultTaoism:
                    case ECareer.TaoismCultBuddhism:
                    case ECareer.CultTaoismBuddhism:
                        can = true;
                        break;
                }
                break;
            case EPassiveSkillKind.Cult:
                switch (Singleton<Role>.Inst.appearanceData.career)
                {
                    case ECareer.Cult:
                    case ECareer.CultBuddhism:
                    case ECareer.BuddhismCult:
                    case ECareer.TaoismCult:
                    case ECareer.CultTaoism:
                    case ECareer.BuddhismTaoismCult:
                    case ECareer.TaoismBuddhismCult:
                    case ECareer.CultBuddhismTaoism:
                    case ECareer.BuddhismCultTaoism:
                    case ECareer.TaoismCultBuddhism:
                    case ECareer.CultTaoismBuddhism:
                        can = true;
                        break;
                }
                break;
            case EPassiveSkillKind.ReincarnationOne:
                if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 217))
                {
                    can = true;
                }
                break;
            case EPassiveSkillKind.ReincarnationTwo:
                if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 363))
                {
                    can = true;
                }
                break;
        }

        return can;
    }
    /// <summary>
    /// Returns the first kind, in enum order from Buddhism to End, whose group holds the id, or
    /// None. An id present in two groups resolves to the earlier kind.
    /// </summary>
    private EPassiveSkillKind GetPassiveSkillKind(ushort skillId)
    {
        EPassiveSkillKind thisSkillKind = EPassiveSkillKind.None;
        for (EPassiveSkillKind passiveSkillKeyName = EPassiveSkillKind.Buddhism; passiveSkillKeyName < EPassiveSkillKind.End; passiveSkillKeyName++)
        {
            if (!passiveSkillID.ContainsKey(passiveSkillKeyName))
            {
                continue;
            }

            if (passiveSkillID[passiveSkillKeyName].ContainsValue(skillId))
            {
                thisSkillKind = passiveSkillKeyName;
                break;
            }
        }

        return thisSkillKind;
    }

    /// <summary>
    /// Picks a title text from attackKind and useKind. The Normal branch compares useKind with
    /// &lt;=, so it relies on ESkillUseKind listing the weapon kinds up to Stick, then the career
    /// kinds up to Cult, then the passive kinds up to CultPassive. Unmatched cases return an empty
    /// string.
    /// </summary>
    public string GetEffectTitle(SkillData data, EWeapon weapon)
    {
        switch(data.attackKind)
        {
            case ESkillAttackKind.Normal:
                if(data.useKind <= ESkillUseKind.Stick)
                {
                    return Text.Get(573);
                }
                else if(data.useKind <= ESkillUseKind.Cult)
                {
                    return Text.Get(576);
                }
                else if (data.useKind <= ESkillUseKind.CultPassive)
                {
                    return Text.Get(575);
                }
                else if (data.useKind == ESkillUseKind.ReincarnationOne)
                {
                    return Text.Get(575);
                }
                else if (data.useKind == ESkillUseKind.ReincarnationTwo)
                {
                    return Text.Get(575);
                }
                break;
            case ESkillAttackKind.Active:
                if (data.useKind <= ESkillUseKind.Stick)
                {
                    // The slot number comes from the caller's weapon group, found through
                    // GetActiveIdx, and fills the placeholder of text 574.
                    return string.Format(Text.Get(574), (Singleton<Skill>.Inst.GetActiveIdx(weapon, data)).ToString());
                }

                switch (data.useKind)
                {
                    case ESkillUseKind.StarTwoSkill:
                        return Text.Get(39371);

                    case ESkillUseKind.StarThreeSkill:
                        return Text.Get(39372);

                    case ESkillUseKind.StarFourSkill:
                        return Text.Get(39373);

                    case ESkillUseKind.StarFiveSkill:
                        return Text.Get(39374);

                    case ESkillUseKind.FlySkill:
                        return Text.Get(330);
                }
                break;
            case ESkillAttackKind.BackUp:
                return Text.Get(580);
        }

        return string.Empty;
    }
    /// <summary>
    /// Builds a skill's effect text. Each non-zero value is computed at skillLv and counted in
    /// effectCount, then packed in a fixed order into s and passed as {0}, {1} and so on to the
    /// localized description. The order is damage, hit rate, critical rate, critical damage, life
    /// steal, start-status damage and attributes, then each attached status's damage followed by
    /// its attributes, and last the skill's own attributes.
    /// </summary>
    public string GetSkillEffectString(SkillData skillData, int skillLv, ESkillUiKind skillUiKind, WarriorSaveData warrior)
    {
        string result = string.Empty;

        string hurtValue1 = string.Empty;
        string hitRate = string.Empty;
        string criticalRate = string.Empty;
        string criticalHurt = string.Empty;
        string stealHp = string.Empty;
        string hurtValue2 = string.Empty;
        string[] startStatusAdd = new string[3];
        string[] statusStatusAdd = new string[3];

        // Three attached-status slots by three attributes each, stored flat at i * 3 + j; slot 1,
        // attribute 2 lands at index 5.
        string[] statusAdd = new string[3 * 3];
        string[] Attribute = new string[3];
        int effectCount = 0;

        // limit
        if (skillData.hurtValue != 0)
        {
            hurtValue1 = GetHurtValue(skillData.hurtKind, skillData.hurtValue, skillLv, skillUiKind, warrior);
            effectCount++;
        }

        // odds
        if (skillData.hitRateAdd != 0)
        {
            hitRate = GetRateAdd(skillData.hitRateAdd, skillLv, skillUiKind, warrior);
            effectCount++;
        }
        if (skillData.criticalRateAdd != 0)
        {
            criticalRate = GetRateAdd(skillData.criticalRateAdd, skillLv, skillUiKind, warrior);
            effectCount++;
        }
        if (skillData.criticalHurtAdd != 0)
        {
            criticalHurt = GetRateAdd(skillData.criticalHurtAdd, skillLv, skillUiKind, warrior);
            effectCount++;
        }
        if (skillData.stealHpAdd != 0)
        {
            stealHp = GetRateAdd(skillData.stealHpAdd, skillLv, skillUiKind, warrior);
            effectCount++;
        }

        // effect works immediately
        StatusData startStatusData;
        // A start status id missing from statusData adds nothing and is not counted.
        if (skillData.startStatusId != 0 && Singleton<Data>.Inst.statusData.TryGetValue(skillData.startStatusId, out startStatusData))
        {
            if (startStatusData.hurtValue != 0)
            {
                hurtValue2 = GetHurtValue(startStatusData.hurtKind, startStatusData.hurtValue, skillLv, skillUiKind, warrior);
                effectCount++;
            }
            for (int i = 0; i < 3; i++)
            {
                if (startStatusData.attributeAdd[i].value != 0)
                {
                    int value = Function.GetFormulaResult(startStatusData.attributeAdd[i].value, skillLv);
                    startStatusAdd[i] = Function.GetAttributeText(startStatusData.attributeAdd[i].kind, value);
                    effectCount++;
                }
            }
        }

        // attach status
        for (int i = 0; i < 3; i++)
        {
            // Attached-status damage goes into statusStatusAdd[i] and its attributes into
            // statusAdd. This lets the packing loop below put each status's damage right before
            // its attributes.
            if (skillData.statusAdd[i] != 0)
            {
                StatusData statusData;
                if(!Singleton<Data>.Inst.statusData.TryGetValue(skillData.statusAdd[i], out statusData))
                {
                    continue;
                }

                if (statusData.hurtValue != 0)
                {
                    statusStatusAdd[i] = GetHurtValue(statusData.hurtKind, statusData.hurtValue, skillLv, skillUiKind, warrior);
                    effectCount++;
                }
                for (int j = 0; j < 3; j++)
                {
                    if (statusData.attributeAdd[j].value != 0)
                    {
                        int statusIndex = i * 3 + j;
                        int value = Function.GetFormulaResult(statusData.attributeAdd[j].value, skillLv);
                        statusAdd[statusIndex] = Function.GetAttributeText(statusData.attributeAdd[j].kind, value);
                        effectCount++;
                    }
                }
            }
        }


        // skill attribute add
        for (int i = 0; i < 3; i++)
        {
            if (skillData.attributeAdd[i].value != 0)
            {
                int value = Function.GetFormulaResult(skillData.attributeAdd[i].value, skillLv);
                Attribute[i] = Function.GetAttributeText(skillData.attributeAdd[i].kind, value);
                effectCount++;
            }
        }

        // s is sized from effectCount and filled in packing order, with count tracking the next
        // free position.
        string[] s = new string[effectCount];
        int count = 0;

        if (!string.IsNullOrEmpty(hurtValue1))
        {
            s[count] = hurtValue1;
            count++;
        }
        if (!string.IsNullOrEmpty(hitRate))
        {
            s[count] = hitRate;
            count++;
        }
        if (!string.IsNullOrEmpty(criticalRate))
        {
            s[count] = criticalRate;
            count++;
        }
        if (!string.IsNullOrEmpty(criticalHurt))
        {
            s[count] = criticalHurt;
            count++;
        }
        if (!string.IsNullOrEmpty(stealHp))
        {
            s[count] = stealHp;
            count++;
        }
        if (!string.IsNullOrEmpty(hurtValue2))
        {
            s[count] = hurtValue2;
            count++;
        }
        for (int i = 0; i < startStatusAdd.Length; i++)
        {
            if (!string.IsNullOrEmpty(startStatusAdd[i]))
            {
                s[count] = startStatusAdd[i];
                count++;
            }
        }
        for (int i = 0; i < statusAdd.Length; i++)
        {
            // At the start of each group of three, i / 3 gives the status slot, and that status's
            // damage text goes in before its attributes. For example, i = 3 adds
            // statusStatusAdd[1] and then statusAdd[3].
            if (i % 3 == 0)
            {
                int j = i / 3;
                if (!string.IsNullOrEmpty(statusStatusAdd[j]))
                {
                    s[count] = statusStatusAdd[j];
                    count++;
                }
            }
            if (!string.IsNullOrEmpty(statusAdd[i]))
            {
                s[count] = statusAdd[i];
                count++;
            }
        }
        for (int i = 0; i < Attribute.Length; i++)
        {
            if (!string.IsNullOrEmpty(Attribute[i]))
            {
                s[count] = Attribute[i];
                count++;
            }
        }

        // string.Format gets exactly effectCount arguments for 1 to 20 values; 0 or more than 20
        // returns the description unformatted. For example, skill damage plus one attached status
        // with damage and one attribute gives 3, so {0} is the skill damage, {1} the status damage
        // and {2} the attribute.
        switch (effectCount)
        {
            case 1:
                result = string.Format(Text.Get(skillData.description), s[0]);
                break;
            case 2:
                result = string.Format(Text.Get(skillData.description), s[0], s[1]);
                break;
            case 3:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2]);
                break;
            case 4:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3]);
                break;
            case 5:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4]);
                break;
            case 6:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5]);
                break;
            case 7:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6]);
                break;
            case 8:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7]);
                break;
            case 9:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8]);
                break;
            case 10:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9]);
                break;
            case 11:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10]);
                break;
            case 12:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11]);
                break;
            case 13:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12]);
                break;
            case 14:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13]);
                break;
            case 15:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14]);
                break;
            case 16:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14], s[15]);
                break;
            case 17:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14], s[15], s[16]);
                break;
            case 18:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14], s[15], s[16], s[17]);
                break;
            case 19:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14], s[15], s[16], s[17], s[18]);
                break;
            case 20:
                result = string.Format(Text.Get(skillData.description), s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12], s[13], s[14], s[15], s[16], s[17], s[18], s[19]);
                break;
            default:
                result = Text.Get(skillData.description);
                break;
        }
        return result;
    }

    /// <summary>
    /// Formats a damage formula result. Attack and spell power come from grow data when a warrior
    /// page shows an NPC the player does not own, and from FightFormula.GetAttribute otherwise.
    /// Rate kinds are in tenths of a percent, so a formula result of 155 shows as 15.5%.
    /// </summary>
    public string GetHurtValue(EHurt hurtKind, ushort FormulaId, int skillLv, ESkillUiKind skillUiKind, WarriorSaveData warrior)
    {
        string result = string.Empty;

        int atk = 0;
        int spell = 0;
        double value = 0;

        if (skillUiKind == ESkillUiKind.Warrior || skillUiKind == ESkillUiKind.WarriorExtraSkill)
        {
            // For an NPC the player does not own, power comes from grow data one star above
            // npcData.star, as base times (1 + rate / 1000). For example, base 1000 and rate 250
            // give 1250. If no grow data is found, atk and spell stay 0.
            if (!Singleton<Warrior>.Inst.HaveWarrior(warrior.npcId))
            {
                NpcData npcData = Singleton<Data>.Inst.npcData[warrior.npcId];
                NpcGrowData npcGrowData;
                if(FightFormula.GetNpcGrowData(warrior.npcId, (byte)(npcData.star+1), out npcGrowData))
                {
                    atk = (int)(FightFormula.GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Atk) * (1.0 + FightFormula.GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Atk) * 0.001));
                    spell = (int)(FightFormula.GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Magic) * (1.0 + FightFormula.GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Magic) * 0.001));
                }
            }
            else
            {
                atk = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Atk);
                spell = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Magic);
            }
        }
        else
        {
            atk = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Atk);
            spell = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Magic);
        }

        if (hurtKind == EHurt.Rate || hurtKind == EHurt.CureRate)
        {
            value = Function.GetFormulaResult(FormulaId, skillLv, atk, spell) * 0.1;
            result = value.ToString() + "%";
        }
        else
        {
            value = Function.GetFormulaResult(FormulaId, skillLv, atk, spell);
            result = value.ToString();
        }
        return result;
    }
    /// <summary>
    /// Uses the same power lookup as GetHurtValue, but always shows the result as a percentage in
    /// tenths, so 35 shows as 3.5%.
    /// </summary>
    public string GetRateAdd(ushort FormulaId, int skillLv, ESkillUiKind skillUiKind, WarriorSaveData warrior)
    {
        string result = string.Empty;

        int atk = 0;
        int spell = 0;
        double value = 0;

        if (skillUiKind == ESkillUiKind.Warrior || skillUiKind == ESkillUiKind.WarriorExtraSkill)
        {
            if (!Singleton<Warrior>.Inst.HaveWarrior(warrior.npcId))
            {
                NpcData npcData = Singleton<Data>.Inst.npcData[warrior.npcId];

                NpcGrowData npcGrowData;
                if (FightFormula.GetNpcGrowData(warrior.npcId, (byte)(npcData.star+1), out npcGrowData))
                {
                    atk = (int)(FightFormula.GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Atk) * (1.0 + FightFormula.GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Atk) * 0.001));
                    spell = (int)(FightFormula.GetWarriorBaseValue(npcGrowData, EFightFormulaAttribute.Magic) * (1.0 + FightFormula.GetWarriorBaseRateValue(npcGrowData, EFightFormulaAttribute.Magic) * 0.001));
                }
            }
            else
            {
                atk = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Atk);
                spell = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Magic);
            }
        }
        else
        {
            atk = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Atk);
            spell = FightFormula.GetAttribute(warrior, EFightFormulaAttribute.Magic);
        }

        value = Function.GetFormulaResult(FormulaId, skillLv, atk, spell) * 0.1;

        result = value.ToString() + "%";
        return result;
    }

    // WIDGET
    public bool IsShowSkillLvUpHint(ushort skillId, ESkillUiKind skillUiKind, ushort pressWarriorIndex = 0)
    {
        // Decides whether one skill shows a level-up hint. Guild skills read their level from
        // Role.skills and compare the guild's level; other pages read the level from showSkill.
        // Warrior rows hint only once learned and never for the fly skill, and passive rows also
        // need the passive to be usable. Every branch also needs the level below skillMaxLv.
        bool result = false;

        SkillData skillData = Singleton<Data>.Inst.skillData[skillId];
        int skillLv = 0;
        if (skillUiKind == ESkillUiKind.Guild)
        {
            if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
            {
                skillLv = Singleton<Role>.Inst.skills[skillId];
            }
        }
        else
        {
            skillLv = Singleton<Skill>.Inst.GetShowSkillLv(skillId);
        }
        int needRoleLv = Singleton<Skill>.Inst.GetLvUpNeedRoleLv(skillData, skillLv);

        if (skillUiKind == ESkillUiKind.Warrior && skillLv > 0)
        {
            // pressWarriorIndex is 1-based into warriorIndexs, so warrior pages must pass 1 or
            // more.
            WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(warriorIndexs[pressWarriorIndex - 1]);
            if (skillData.useKind == ESkillUseKind.FlySkill)
            {
                result = false;
            }
            else if (warriorData.level >= needRoleLv && skillData.skillMaxLv > skillLv)
            {
                result = true;
            }
        }
        else if (skillUiKind == ESkillUiKind.Passive)
        {
            if (IsPlayerCanUseThisPassiveSkill(skillId) && Singleton<Role>.Inst.roleData.level >= needRoleLv && skillData.skillMaxLv > skillLv)
            {
                result = true;
            }
        }
        else if (skillUiKind == ESkillUiKind.Weapon)
        {
            if (Singleton<Role>.Inst.roleData.level >= needRoleLv && skillData.skillMaxLv > skillLv)
            {
                result = true;
            }
        }
        else if (skillUiKind == ESkillUiKind.Guild)
        {
            if (Singleton<Guild>.Inst.playerGuildData.GuildLv >= needRoleLv && skillData.skillMaxLv > skillLv)
            {
                result = true;
            }
        }

        return result;
    }
    /// <summary>
    /// Marks the skill page and role skill level-ups as unseen, marks passives only when one can
    /// rise, then asks Role to refresh the Skill red dot.
    /// </summary>
    public void PlayerLevelUp()
    {
        isRoleSkillLvUpNeedLook = true;
        if (IsPassiveCanLvUp())
        {
            isRolePassiveLvUpNeedLook = true;
        }
        isUiSkillNeedLook = true;
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Skill);
    }
    /// <summary>
    /// True as soon as any grouped passive of any kind has a required level at or below the role
    /// level and is below its max level. Unlike IsPlayerCanUseThisPassiveSkill, this does not check
    /// career conditions.
    /// </summary>
    public bool IsPassiveCanLvUp()
    {
        bool result = false;
        for (EPassiveSkillKind passiveSkillKeyName = EPassiveSkillKind.Buddhism; passiveSkillKeyName < EPassiveSkillKind.End; passiveSkillKeyName++)
        {
            if (!passiveSkillID.ContainsKey(passiveSkillKeyName))
            {
                continue;
            }

            foreach (ushort key in passiveSkillID[passiveSkillKeyName].Values)
            {
                int skillLv = 0;
                if (Singleton<Role>.Inst.skills.ContainsKey(key))
                {
                    skillLv = Singleton<Role>.Inst.skills[key];
                }

                SkillData skillData = Singleton<Data>.Inst.skillData[key];
                int needRoleLv = Singleton<Skill>.Inst.GetLvUpNeedRoleLv(skillData, skillLv);

                if (Singleton<Role>.Inst.roleData.level >= needRoleLv && skillData.skillMaxLv > skillLv)
                {
                    result = true;
                    break;
                }
            }
            if (result)
            {
                break;
            }
        }

        return result;
    }
    /// <summary>
    /// Adds the warrior index only once. The page flag is raised only for a new index, but the
    /// red-dot refresh runs every time.
    /// </summary>
    public void WarriorLevelUp(ushort warriorIndex)
    {
        if (!levelUpWarriorRedDot.Contains(warriorIndex))
        {
            levelUpWarriorRedDot.Add(warriorIndex);
            isUiSkillNeedLook = true;
        }
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Skill);
    }
    public bool IsHaveWarriorRedDot(ushort warriorIndex)
    {
        bool result = false;
        if (levelUpWarriorRedDot.Contains(warriorIndex))
        {
            result = true;
        }
        return result;
    }
    public void RemoveWarriorRedDot(ushort warriorIndex)
    {
        if(levelUpWarriorRedDot.Contains(warriorIndex))
        {
            levelUpWarriorRedDot.Remove(warriorIndex);
        }
    }
    /// <summary>
    /// Only the page flag counts; the role and passive level-up flags are not read here.
    /// </summary>
    public bool HaveRedDot()
    {
        return isUiSkillNeedLook;
    }
    // Send
    public void SendQuerySkillBag(bool b = true)
    {
        ClientSocket.Send(8, 13, false);
    }
    // Recv
    public void ReceiveSkillBag(Packet packet)
    {
        // Reads a ushort entry count first, then that many WarriorExtraSkill records in order,
        // replacing the whole saved list.
        ushort skillBagCount = packet.Get<ushort>(0);

        warriorExtraSkillSave.Clear();
        for (ushort i = 0; i < skillBagCount; i++)
        {
            WarriorExtraSkill warriorExtraSkill = packet.Get<WarriorExtraSkill>(new WarriorExtraSkill());
            warriorExtraSkillSave.Add(warriorExtraSkill);
        }

        // Refreshes the skill bag view only when the skill UI exists and is visible; otherwise the
        // new list simply stays in warriorExtraSkillSave.
        UISkill ui = UIs.GetUI<UISkill>();
        if (ui && ui.isVisible)
        {
            ui.UpdateSkillBag();
        }
    }
}

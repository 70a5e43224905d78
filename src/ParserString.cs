/*
 * Supplies one equality comparer per game enum, each with a shared static instance, for passing to
 * Dictionary or HashSet constructors keyed by that enum. Equality is the plain == on the enum
 * values. The hash is the value cast to a number: most comparers cast to byte, so underlying
 * values that differ by a multiple of 256 would share a hash code while still comparing unequal.
 * EFightFormulaAttributeComparer and EUISellComparer cast to int instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Comparer for EStageDifficulty keys; the static comparer field is one instance that every
/// collection can share.
/// </summary>
public class EStageDifficultyComparer : IEqualityComparer<EStageDifficulty>
{
    public static EStageDifficultyComparer comparer = new EStageDifficultyComparer();

    #region IEqualityComparer<EStageDifficulty> Members

    public bool Equals(EStageDifficulty x, EStageDifficulty y)
    {
        return x == y;
    }

    public int GetHashCode(EStageDifficulty obj)
    {
        // Example: a value of 3 hashes to 3, and an underlying value of 259 would also hash to 3,
        // because the byte cast keeps only the low eight bits.
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EPlantObject keys; it hashes by the byte cast like the other byte-based comparers
/// here.
/// </summary>
public class EPlantObjectComparer : IEqualityComparer<EPlantObject>
{
    public static EPlantObjectComparer comparer = new EPlantObjectComparer();

    #region IEqualityComparer<EPlantObject> Members

    public bool Equals(EPlantObject x, EPlantObject y)
    {
        return x == y;
    }

    public int GetHashCode(EPlantObject obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EAttribute keys, with the same byte-cast hashing.
/// </summary>
public class EAttributeComparer : IEqualityComparer<EAttribute>
{
    public static EAttributeComparer comparer = new EAttributeComparer();

    #region IEqualityComparer<EAttribute> Members

    public bool Equals(EAttribute x, EAttribute y)
    {
        return x == y;
    }

    public int GetHashCode(EAttribute obj)
    {
        return (byte)obj;
    }

    #endregion
}

public class EFightFormulaAttributeComparer : IEqualityComparer<EFightFormulaAttribute>
{
    public static EFightFormulaAttributeComparer comparer = new EFightFormulaAttributeComparer();

    #region IEqualityComparer<EFightFormulaAttribute> Members

    public bool Equals(EFightFormulaAttribute x, EFightFormulaAttribute y)
    {
        return x == y;
    }

    /// <summary>
    /// Hashes by the int cast, so values that differ by 256 do not collide as they would under a
    /// byte cast.
    /// </summary>
    public int GetHashCode(EFightFormulaAttribute obj)
    {
        return (int)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EPassiveSkillKind keys, hashed by the byte cast.
/// </summary>
public class EPassiveSkillKindComparer : IEqualityComparer<EPassiveSkillKind>
{
    public static EPassiveSkillKindComparer comparer = new EPassiveSkillKindComparer();

    #region IEqualityComparer<EPassiveSkillKind> Members

    public bool Equals(EPassiveSkillKind x, EPassiveSkillKind y)
    {
        return x == y;
    }

    public int GetHashCode(EPassiveSkillKind obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EMission keys, hashed by the byte cast.
/// </summary>
public class EMissionComparer : IEqualityComparer<EMission>
{
    public static EMissionComparer comparer = new EMissionComparer();

    #region IEqualityComparer<EMission> Members

    public bool Equals(EMission x, EMission y)
    {
        return x == y;
    }

    public int GetHashCode(EMission obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EGemBag keys, hashed by the byte cast.
/// </summary>
public class EGemBagComparer : IEqualityComparer<EGemBag>
{
    public static EGemBagComparer comparer = new EGemBagComparer();

    #region IEqualityComparer<EGemBag> Members

    public bool Equals(EGemBag x, EGemBag y)
    {
        return x == y;
    }

    public int GetHashCode(EGemBag obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for ECareer keys, hashed by the byte cast.
/// </summary>
public class ECareerComparer : IEqualityComparer<ECareer>
{
    public static ECareerComparer comparer = new ECareerComparer();

    #region IEqualityComparer<ECareer> Members

    public bool Equals(ECareer x, ECareer y)
    {
        return x == y;
    }

    public int GetHashCode(ECareer obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EGear keys, hashed by the byte cast.
/// </summary>
public class EGearComparer : IEqualityComparer<EGear>
{
    public static EGearComparer comparer = new EGearComparer();

    #region IEqualityComparer<EGear> Members

    public bool Equals(EGear x, EGear y)
    {
        return x == y;
    }

    public int GetHashCode(EGear obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EWeapon keys, hashed by the byte cast.
/// </summary>
public class EWeaponComparer : IEqualityComparer<EWeapon>
{
    public static EWeaponComparer comparer = new EWeaponComparer();

    #region IEqualityComparer<EWeapon> Members

    public bool Equals(EWeapon x, EWeapon y)
    {
        return x == y;
    }

    public int GetHashCode(EWeapon obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EMail keys, hashed by the byte cast.
/// </summary>
public class EMailComparer : IEqualityComparer<EMail>
{
    public static EMailComparer comparer = new EMailComparer();

    #region IEqualityComparer<EMail> Members

    public bool Equals(EMail x, EMail y)
    {
        return x == y;
    }

    public int GetHashCode(EMail obj)
    {
        return (byte)obj;
    }

    #endregion
}

/// <summary>
/// Comparer for EAchievement keys, hashed by the byte cast.
/// </summary>
public class EAchievementComparer : IEqualityComparer<EAchievement>
{
    public static EAchievementComparer comparer = new EAchievementComparer();

    #region IEqualityComparer<EAchievement> Members

    public bool Equals(EAchievement x, EAchievement y)
    {
        return x == y;
    }

    public int GetHashCode(EAchievement obj)
    {
        return (byte)obj;
    }

    #endregion
}

public class EUISellComparer : IEqualityComparer<EUISell>
{
    public static EUISellComparer comparer = new EUISellComparer();

    #region IEqualityComparer<EUISell> Members

    public bool Equals(EUISell x, EUISell y)
    {
        return x == y;
    }

    /// <summary>
    /// Like the EFightFormulaAttribute comparer, this one hashes by the int cast, so the hash keeps
    /// the value's full int range.
    /// </summary>
    public int GetHashCode(EUISell obj)
    {
        return (int)obj;
    }

    #endregion
}

using UnityEngine;

/// <summary>
/// Combined combat stats of a fighter. The score is their sum less a fixed 1239, as the NPC score
/// in FightFormula.
/// </summary>
public class FightPoint
{
    public int hp;
    public int attack;
    public int magic;
    public int defense;
    public int criticalRate;
    public int criticalDefense;
    public int criticalValue;
    public int blockRate;
    public int antiBlockRate;
    public int savvy;
    public int hitRate;
    public int avoid;

    /// <summary>
    /// Sum of all twelve stats minus a fixed 1239, floored at zero as the NPC score is. For example,
    /// stats totalling 1500 give a score of 261, and an empty FightPoint scores 0.
    /// </summary>
    public int score { get { return Mathf.Max(hp + attack + magic + defense + criticalRate + criticalDefense + criticalValue + blockRate + antiBlockRate + savvy + hitRate + avoid - 1239, 0); } }
}

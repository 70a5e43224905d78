/*
 * Sums the extra combat attributes granted by completed collections so fight-power code can query
 * them per attribute. UpdateAddAttribute rebuilds the totals from scratch, using Item's finished
 * cash suit rewards and the WarriorStory collections whose required book count is met. It then
 * asks FightFormula to recompute the player's fight point, so it must run again after either
 * source changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Collect : Singleton<Collect>
{
    Dictionary<EFightFormulaAttribute, int> addAttribute = new Dictionary<EFightFormulaAttribute, int>(EFightFormulaAttributeComparer.comparer);

    public Collect()
    {
    }

    public void Reset()
    {
        addAttribute = new Dictionary<EFightFormulaAttribute, int>(EFightFormulaAttributeComparer.comparer);
    }

    /// <summary>
    /// Each effect's kind maps through FightFormula.ConvertGearEffect, and values add up per
    /// attribute: two effects of 5 and 3 on the same attribute give 8.
    /// </summary>
    public void UpdateAddAttribute(bool showMessage = true)
    {
        addAttribute.Clear();
        CollectData collect;

        // Suit
        for (int i = 1; i <= Singleton<Item>.Inst.collectDataList.Count; i++)
        {
            if (Singleton<Item>.Inst.CashSuitRewardDone(Singleton<Item>.Inst.collectDataList[i - 1].Id))
            {
                collect = Singleton<Item>.Inst.collectDataList[i - 1];
                for (int j = 0; j < collect.effects.Length; j++)
                {
                    EFightFormulaAttribute key = FightFormula.ConvertGearEffect(collect.effects[j].kind);
                    int value = 0;
                    if (!addAttribute.TryGetValue(key, out value))
                    {
                        addAttribute.Add(key, value);
                    }
                    addAttribute[key] = value + collect.effects[j].value;
                }
            }
        }

        // WarriorStory Books
        int completeBookCount = Singleton<WarriorStory>.Inst.GetCompleteBookCount();
        for (int i = 0; i < Singleton<WarriorStory>.Inst.collectDataList.Count; i++)
        {
            collect = Singleton<WarriorStory>.Inst.collectDataList[i];
            // parameters[0] is the number of completed books this collection requires; the
            // collection applies once the count reaches it.
            if (completeBookCount >= collect.parameters[0])
            {
                for (int j = 0; j < collect.effects.Length; j++)
                {
                    EFightFormulaAttribute key = FightFormula.ConvertGearEffect(collect.effects[j].kind);
                    int value = 0;
                    if (!addAttribute.TryGetValue(key, out value))
                    {
                        addAttribute.Add(key, value);
                    }
                    addAttribute[key] = value + collect.effects[j].value;
                }
            }
        }

        FightFormula.UpdatePlayerFightPoint(showMessage);
    }


    /// <summary>
    /// Attributes that no collection grants give 0.
    /// </summary>
    public int GetAddAttribute(EFightFormulaAttribute attribute)
    {
        return addAttribute.ContainsKey(attribute) ? addAttribute[attribute] : 0;
    }
}

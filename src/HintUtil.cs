/// <summary>
/// Helpers of the item hints.
/// </summary>
public static class HintUtil
{
    /// <summary>
    /// Whether a five-element special effect of a gear of this kind has rolled its highest value:
    /// slot index 0 rolls from the gear kind's effects, slot 1 from its effects2, and the highest
    /// value of an effect is its min + maxAdd.
    /// </summary>
    public static bool isMax(ItemSaveData.SpecialEffect specialEffect, EGear gearKind, int index)
    {
        FiveElementData fiveElementData;
        if (!Singleton<Data>.Inst.fiveElements.TryGetValue(gearKind, out fiveElementData))
        {
            return false;
        }
        RandomEffectData[] effects = index == 0 ? fiveElementData.effects : fiveElementData.effects2;
        if (effects == null)
        {
            return false;
        }
        for (int i = 0; i < effects.Length; i++)
        {
            if (effects[i].effect == specialEffect.effect)
            {
                return specialEffect.value >= effects[i].min + effects[i].maxAdd;
            }
        }
        return false;
    }
}

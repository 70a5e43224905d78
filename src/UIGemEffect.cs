/*
 * Totals the stat bonuses of a warrior's equipped gems and shows them in one label. OnOpenUI takes
 * the warrior index from its parameters, loads that warrior's save data and calls UpdateUI.
 * UpdateUI walks slots Gem1 to Gem12, scales each gem's two effect values by a color-level
 * multiplier, sums them per effect id and formats the sums into lines.
 */
using System;
using System.Collections.Generic;

public class UIGemEffect : UIController
{
    ushort warriorIndex;
    WarriorSaveData warriorSaveData;

    public UILabel label_Description;

    protected override void OnLoadComplete()
    {

    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // With no parameter the warrior index is 0. The unboxing cast needs a boxed ushort, so a
        // boxed int here would throw InvalidCastException.
        warriorIndex = paramList.Length >= 1 ? (UInt16)paramList[0] : (UInt16)0;
        warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);

        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);
    }

    void UpdateUI()
    {
        Dictionary<UInt16, Double> values = new Dictionary<UInt16, Double>();
        for (EGem emGem = EGem.Gem1; emGem <= EGem.Gem12; emGem++)
        {//현재 장착중인 보석의 최대 수치가 있으면 모두 더 해준다.
            ItemSaveData itemSaveData = Gear.GetWarriorGem(warriorSaveData, emGem);
            // A slot whose item id has no gemData entry is skipped and adds nothing to the totals.
            if (Singleton<Data>.Inst.gemData.ContainsKey(itemSaveData.itemId) == false)
                continue;

            // Enum values above 16 read their color level from gem2Lv at offset 17 and use the
            // ColorUpDatas_Mouth table. All others read gemLv at offset 11 and use ColorUpDatas.
            int gemColorLv = (byte)emGem > 16 ? warriorSaveData.gem2Lv[(byte)emGem - 17] : warriorSaveData.gemLv[(byte)emGem - 11];
            // The multiplier is the table's effect taken as a percent: an effect of 150 gives 1.5,
            // so a gem value of 20 adds 30. If the level is out of range or the effect is 0, the
            // multiplier stays 0 and the raw value is added unscaled.
            Double effectDouble = 0;
            if ((byte)emGem > 16)
            {
                if (GUtil.CheckIndex(Item.ColorUpDatas_Mouth, gemColorLv)) effectDouble = Item.ColorUpDatas_Mouth[gemColorLv].effect * 0.01;
            }
            else
            {
                if (GUtil.CheckIndex(Item.ColorUpDatas, gemColorLv)) effectDouble = Item.ColorUpDatas[gemColorLv].effect * 0.01;
            }

            GemData gemData = Singleton<Data>.Inst.gemData[itemSaveData.itemId];
            // Each of the two effect slots counts only when both its id and its value are nonzero.
            // Equal ids from different gems are summed into one entry.
            if (gemData.effectId1 != 0 && gemData.value1 != 0)
            {
                if (effectDouble != 0)
                {
                    if (values.ContainsKey(gemData.effectId1) == false)
                        values.Add(gemData.effectId1, gemData.value1 * effectDouble);
                    else
                        values[gemData.effectId1] += gemData.value1 * effectDouble;
                }
                else
                {
                    if (values.ContainsKey(gemData.effectId1) == false)
                        values.Add(gemData.effectId1, gemData.value1);
                    else
                        values[gemData.effectId1] += gemData.value1;
                }
            }
            if (gemData.effectId2 != 0 && gemData.value2 != 0)
            {
                if (effectDouble != 0)
                {
                    if (values.ContainsKey(gemData.effectId2) == false)
                        values.Add(gemData.effectId2, gemData.value2 * effectDouble);
                    else
                        values[gemData.effectId2] += gemData.value2 * effectDouble;
                }
                else
                {
                    if (values.ContainsKey(gemData.effectId2) == false)
                        values.Add(gemData.effectId2, gemData.value2);
                    else
                        values[gemData.effectId2] += gemData.value2;
                }
            }
        }

        if (values.Count > 0)
        {
            HintInfo hintInfo = new HintInfo();

            int count = 0;
            String temp = String.Empty;
            foreach (UInt16 effectId in values.Keys)
            {
                // With more than two effects, each line holds two: count toggles 1, 0, 1, so odd
                // entries wait in temp and even entries join them and flush the line. For three
                // effects, e1 and e2 form the first line and e3 stays in temp until the check
                // after the loop. With one or two effects, each gets its own line.
                if (values.Keys.Count > 2)
                {
                    count = (count + 1) % 2;
                    if (count == 0)
                    {
                        // The cast to UInt16 drops the fraction of the summed double, so 30.7 is
                        // shown as 30.
                        String content = Function.Get_EffectText(effectId, (UInt16)values[effectId]);
                        temp = Text.DrawSubText(temp, content, Text.white, "  ");
                        hintInfo.source = Text.DrawText(hintInfo.source, temp, Text.white);

                        hintInfo.lineCount++;
                        temp = String.Empty;
                    }
                    else
                    {
                        String content = Function.Get_EffectText(effectId, (UInt16)values[effectId]);
                        temp = Text.DrawSubText(temp, content, Text.white, "  ");
                    }
                }
                else
                {
                    temp = Function.Get_EffectText(effectId, (UInt16)values[effectId]);
                    hintInfo.source = Text.DrawText(hintInfo.source, temp, Text.white);

                    hintInfo.lineCount++;
                    temp = String.Empty;
                }
            }
            if (String.IsNullOrEmpty(temp) == false)
            {
                hintInfo.source = Text.DrawText(hintInfo.source, temp, Text.white);
            }

            label_Description.text = hintInfo.source;
        }
        else
        {
            label_Description.text = Text.Get(52300);
        }

        values.Clear();
        values = null;
    }

    public void Submit_OnClick()
    {
        UIs.CloseUI<UIGemEffect>();
    }

}

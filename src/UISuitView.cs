/*
 * Shows the suit sets of an item's dress kind and up to four effect lines for each, without any
 * make action. OnOpenUI stores the bag, item, warrior and gear indices, then UpdateUI takes the
 * item from the bag slot, or from the warrior's gear slot when the bag item's id is unknown. It
 * writes each set name into a row and its non-empty effect texts into that row's effect labels.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// UI 套装 List
/// </summary>
public class UISuitView : UIController
{
    /// <summary>
    /// 套装最大数.
    /// </summary>
    private const int Num_SuitMax = 8;
    /// <summary>
    /// 套装效果最大数.
    /// </summary>
    private const int Num_SuitMaxEffect = 4;

    /// <summary>
    /// 包裹索引.
    /// </summary>
    private byte bagIndex;
    /// <summary>
    /// 物品项索引.
    /// </summary>
    private byte itemIndex;
    /// <summary>
    /// 武将索引.
    /// </summary>
    private ushort warriorIndex;
    /// <summary>
    /// 装备种类.
    /// </summary>
    private EGear gearKind;

    /// <summary>
    /// 装备数据.
    /// </summary>
    ItemSaveData mainItemSaveData;

    /// <summary>
    /// 显示UI套装信息Item.
    /// </summary>
    public UILabel[] label_suits = new UILabel[Num_SuitMax];
    /// <summary>
    /// 显示UI套装文本.
    /// </summary>
    public UILabel[] label_effects = new UILabel[Num_SuitMax * Num_SuitMaxEffect];

    protected override void OnLoadComplete()
    {
    }

    private void UpdateUI()
    {
        mainItemSaveData = Singleton<Bag>.Inst.GetBagItem(bagIndex, itemIndex);
        if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
        {
            mainItemSaveData = Singleton<Bag>.Inst.GetBagItem(bagIndex, itemIndex);
        }
        // When the bag slot holds no known item id, the warrior's gear slot is used instead.
        if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
        {
            mainItemSaveData = Gear.GetWarriorGear(warriorIndex, gearKind);
        }

        //寻找相关的套装系.
        DressSetsData dressSetsData;

        byte dressKind = ItemUtil.DressKind(mainItemSaveData);
        // With no group for the dress kind, the labels are not written. Rows and effect slots left
        // unused keep the text from an earlier open.
        if (Singleton<Data>.Inst.dressGroupData.ContainsKey(dressKind))
        {
            int countIndex = 0;
            int effectIndex = 0;

            foreach (byte setsIndex in Singleton<Data>.Inst.dressGroupData[dressKind])
            {
                if (Singleton<Data>.Inst.dressSetsData.TryGetValue(setsIndex, out dressSetsData))
                {
                    uint levelNameIndex = dressSetsData.name;

                    // getnamestring from dataset
                    if (GUtil.CheckIndex(label_suits, countIndex))
                    {
                        label_suits[countIndex].text = Text.Get(levelNameIndex);
                        string text = string.Empty;
                        // The effect count restarts for each row, so each set gets its own four
                        // slots.
                        effectIndex = 0;
                        //6효과 다 보여주기로 변경.
                        for (int i = 0; i < 6; i++)
                        {
                            // Exactly six effect entries are read, so every set's effectDatas
                            // needs at least six.
                            ushort effectkind = dressSetsData.effectDatas[i].kind;
                            ushort effectvalue = dressSetsData.effectDatas[i].value;
                            // The kind is narrowed to a byte before the enum cast, and the value
                            // is passed as a one-element array.
                            text = Function.GetAttributeText((EAttribute)(byte)effectkind, new int[] { effectvalue });
                            // Empty texts are skipped, so the shown effects are packed into the
                            // first slots.
                            if (text != string.Empty && effectIndex < Num_SuitMaxEffect)
                            {
                                // Labels are grouped by effect slot: effect e of row c sits at c +
                                // 8 * e, e.g. row 2, effect 3 is index 26. A fifth non-empty
                                // effect has no label and is not shown.
                                label_effects[countIndex + (Num_SuitMax * effectIndex)].text = text;
                                effectIndex++;
                            }
                        }
                        countIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike UISuit, no source is read: the item's source is decided only by the lookups in
    /// UpdateUI.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        var param = paramList.Length > 0 ? (Dictionary<string, object>)paramList[0] : null;

        if (param != null)
        {
            bagIndex = param.ContainsKey("bagIndex") ? (byte)param["bagIndex"] : (byte)0;
            itemIndex = param.ContainsKey("itemIndex") ? (byte)param["itemIndex"] : (byte)0;
            warriorIndex = param.ContainsKey("warriorIndex") ? (ushort)param["warriorIndex"] : (ushort)0;
            gearKind = param.ContainsKey("gearKind") ? (EGear)(byte)param["gearKind"] : (EGear)0;
        }

        // The labels are filled before the base open runs.
        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// 关闭界面.
    /// </summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UISuitView>();
    }
}

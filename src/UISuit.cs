/*
 * Lists the suit sets that the chosen equipment piece can be made into, and starts the make-suit
 * request for the set the player picks. OnOpenUI stores the slot indices and the source (bag or
 * warrior gear) from a parameter dictionary, then UpdateUI looks up the item from that source and
 * fills up to eight name/button rows from the item's dress group. A row click runs
 * MakeSuit_OnClick, which checks the bag for the needed material and opens a UICheckBox. When
 * confirmed, MakeSuitResult sends the request using the source, indices and item data still held
 * in this instance's fields.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// UI 套装列表. 此套装为制作套装. 显示该健诗所在的套装列表.
/// 参数中需分配是从那种类别进入. 背包 / 武将装备 / 预览装备(任务,活动信息,对象装备详细信息 / 定制主角装备).
/// 设置Hint的类型后由于不知道按纽点击需要刷新,所以需要在方法中自行设置Hint的类型.
/// </summary>
public class UISuit : UIController
{
    /// <summary>
    /// 套装最大数.
    /// </summary>
    private const int Num_SuitMax = 8;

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
    /// 是使用那种类别打开.
    /// </summary>
    private EHintFrom hintFrom;
    /// <summary>
    /// 左侧装备提示信息.
    /// </summary>
    public HintController hint;
    /// <summary>
    /// 右侧装备提示信息.
    /// </summary>
    public HintController compareHint;
    /// <summary>
    /// 关闭界面的按纽.
    /// </summary>
    public GameObject btnClose;

    /// <summary>
    /// 装备数据.
    /// </summary>
    ItemSaveData mainItemSaveData;

    /// <summary>
    /// 显示UI套装信息标题1,2.
    /// </summary>
    public UILabel[] label_title = new UILabel[2];
    /// <summary>
    /// 显示UI套装信息Item.
    /// </summary>
    public UILabel[] label_suits = new UILabel[Num_SuitMax];
    /// <summary>
    /// 显示UI套装索引.
    /// </summary>
    public ButtonController[] suitIndexs = new ButtonController[Num_SuitMax];

    protected override void OnLoadComplete()
    {
    }

    public void Set_TargetItem()
    {
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // A first parameter must be a Dictionary<string, object>. Each value must be boxed as
        // exactly the type it is unboxed to here, so an int stored under "bagIndex" throws instead
        // of converting.
        var param = paramList.Length > 0 ? (Dictionary<string, object>)paramList[0] : null;

        // The source is reset on every open, but the indices are only overwritten when parameters
        // are given, so an open without them keeps the previous slots with no source.
        hintFrom = EHintFrom.None;
        if (param != null)
        {
            bagIndex = param.ContainsKey("bagIndex") ? (byte)param["bagIndex"] : (byte)0;
            itemIndex = param.ContainsKey("itemIndex") ? (byte)param["itemIndex"] : (byte)0;
            warriorIndex = param.ContainsKey("warriorIndex") ? (ushort)param["warriorIndex"] : (ushort)0;
            // gearKind and hintFrom arrive as boxed bytes and are cast to their enums.
            gearKind = param.ContainsKey("gearKind") ? (EGear)(byte)param["gearKind"] : (EGear)0;
            hintFrom = param.ContainsKey("hintFrom") ? (EHintFrom)(byte)param["hintFrom"] : (EHintFrom)0;
        }

        // The rows are filled before the base open runs.
        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// 更新UI.
    /// </summary>
    private void UpdateUI()
    {
        // If the source is neither Bag nor Gear, mainItemSaveData keeps whatever an earlier open
        // left in it.
        if (hintFrom == EHintFrom.Bag)
        {
            mainItemSaveData = Singleton<Bag>.Inst.GetBagItem(bagIndex, itemIndex);
        }
        else if (hintFrom == EHintFrom.Gear)
        {
            mainItemSaveData = Gear.GetWarriorGear(warriorIndex, gearKind);
        }

        //寻找相关的套装系.
        DressSetsData dressSetsData;

        // If the item's dress kind has no group entry, no row is touched and the previous rows
        // stay on screen.
        byte dressKind = ItemUtil.DressKind(mainItemSaveData);
        if (Singleton<Data>.Inst.dressGroupData.ContainsKey(dressKind))
        {
            int countIndex;
            countIndex = 0;

            // Set indices that are missing from dressSetsData are skipped and use no row.
            foreach (byte setsIndex in Singleton<Data>.Inst.dressGroupData[dressKind])
            {
                if (Singleton<Data>.Inst.dressSetsData.TryGetValue(setsIndex, out dressSetsData))
                {
                    uint levelNameIndex = dressSetsData.name;

                    // getnamestring from dataset
                    if (GUtil.CheckIndex(label_suits, countIndex))
                    {
                        label_suits[countIndex].text = Text.Get(levelNameIndex);
                        // The button keeps the set index of its row.
                        suitIndexs[countIndex].index = setsIndex;
                        suitIndexs[countIndex].gameObject.SetActive(true);
                        countIndex++;
                    }
                }
            }

            // Rows after the last filled one are blanked and hidden. This loop is bounded by the
            // button array, and the label array is bounds-checked separately.
            for (int i = countIndex; i < suitIndexs.Length; i++)
            {
                if (GUtil.CheckIndex(label_suits, i))
                {
                    label_suits[i].text = string.Empty;
                }
                suitIndexs[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 制作成套装.
    /// </summary>
    /// <param name="index">套装项索引.</param>
    public void MakeSuit_OnClick(uint index)
    {
        // If the item id is unknown, the click does nothing and this view stays open.
        if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
        {
            return;
        }

        //选择中间的套装道具.
        ushort targetItemId = ItemUtil.GetMakeSuitItem(mainItemSaveData, 2);

        //最少需要一个道具.
        List<TryItemData> TryItemDataList = null;
        // Asks the bag for at least one of the target material. Only the first matching entry is
        // used.
        if (Singleton<Bag>.Inst.Get_TryBagList(targetItemId, 1, out TryItemDataList))
        {
            //使用的材料列表.
            var materialList = new List<object>();
            // The callback reads entry 0 as a TryItemData and entry 1 as a boxed uint, so this
            // order and these types must stay.
            materialList.Add(TryItemDataList[0]);
            materialList.Add(index);
            //如果具有必要道具则显示确定. 否则提示缺少道具.
            UIs.OpenWaitUI<UICheckBox>(new object[]
            {
                Text.Get(203), string.Format(Text.Get(221), Function.GetItemName(mainItemSaveData.itemId, false),
                Text.Get(Singleton<Data>.Inst.dressSetsData[(byte)index].name), Function.GetItemName(targetItemId, false)),
            Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(MakeSuitResult), materialList});
        }
        else
        {
            // Without the material, only a message box with the missing item's name is shown, with
            // no callback, so nothing is sent.
            UIs.OpenWaitUI<UICheckBox>(new object[]
            {
                Text.Get(203), string.Format(Text.Get(220), Function.GetItemName(targetItemId, false)),
            Text.Get(801), string.Empty, string.Empty});
        }

        // This view closes in both branches. The confirmation happens in the check box, and its
        // callback later reads this instance's fields.
        UIs.CloseUI<UISuit>();
    }

    /// <summary>
    /// 制作套装确认结果.
    /// </summary>
    public void MakeSuitResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    // param is the material list built in MakeSuit_OnClick.
                    var phalanxLookData = (List<object>)param;
                    //根据类型得到处理方式.
                    if (hintFrom == EHintFrom.Bag)
                    {
                        // The bag case sends 0 where the gear case sends the warrior's npcId, and
                        // sends the bag and item indices in place of the warrior index and gear
                        // kind. The set index is unboxed as uint and then narrowed to a byte.
                        Singleton<Item>.Inst.Send_MakeSuit(((TryItemData)phalanxLookData[0]).itemNum, ((TryItemData)phalanxLookData[0]).itemId,
                            ((TryItemData)phalanxLookData[0]).bagIndex, (byte)((TryItemData)phalanxLookData[0]).itemIndex,
                            mainItemSaveData.itemId, 0, bagIndex, itemIndex, (byte)(uint)phalanxLookData[1]);
                        Singleton<Item>.Inst.Set_OldItem(mainItemSaveData.Copy(), 0);
                    }
                    else if (hintFrom == EHintFrom.Gear)
                    {
                        Singleton<Item>.Inst.Send_MakeSuit(((TryItemData)phalanxLookData[0]).itemNum, ((TryItemData)phalanxLookData[0]).itemId,
                            ((TryItemData)phalanxLookData[0]).bagIndex, (byte)((TryItemData)phalanxLookData[0]).itemIndex,
                            mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, (byte)(uint)phalanxLookData[1]);
                        Singleton<Item>.Inst.Set_OldItem(mainItemSaveData.Copy(), 0);
                    }
                }
                break;
            // Results other than True and False only close the check box.
            case UICheckBox.ECheckResult.False:
                {
                    Close_OnClick();
                }
                break;
        }

        // The check box is closed whatever the result.
        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// 关闭界面.
    /// </summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UISuit>();
    }
}

/*
 * Shows one gear item's two mosaic slots beside a paged grid of the bag's mosaic items, and sends
 * clicks on either side to an item-hint window. OnOpenUI takes the gear's save data, whether it
 * was opened from the bag, the gear's bag position and the warrior index. UpdateUI then reloads
 * and sorts the bag list, refreshes the scroll grid and redraws the gear panel through UpdateGear.
 * The ReSetItem overloads change the local copy of the gear's slot data and redraw. The mosaicKind
 * field tracks which slot a clicked bag item would fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMosaic : UIController
{
    /// <summary>
    /// One scroll cell holds a full page of itemPerPage widgets, so each scroll data index maps to
    /// one page of the bag list.
    /// </summary>
    private class BagItem
    {
        public UIItemController[] itemWidgets;
        
        public BagItem()
        {
            itemWidgets = new UIItemController[itemPerPage];
        }
    }

    private const byte itemPerRow = 5;
    private const byte itemPerColumn = 4;
    /// <summary>
    /// 5 columns by 4 rows gives 20 slots per page.
    /// </summary>
    private const byte itemPerPage = itemPerRow * itemPerColumn;

    private BagItem[,] bagItems;

    /// <summary>
    /// Local copy of the gear being edited; UpdateGear draws it and the ReSetItem overloads change
    /// its slot data.
    /// </summary>
    private ItemSaveData itemSaveDataMosaicGear;
    /// <summary>
    /// Bag positions of the mosaic items, in the order SortItemList gives; the grid and the page
    /// count both read from this list.
    /// </summary>
    private List<ItemSaveInfo> itemSaveInfoList = new List<ItemSaveInfo>();

    /// <summary>
    /// Warrior used for compare info and reopened in the warrior view on close; a change of warrior
    /// forces bag widgets to redraw.
    /// </summary>
    private ushort currentWarriorIndex;

    /// <summary>
    /// Selected slot, reset to Mosaic1 on each opening and sent along with bag-item hints.
    /// </summary>
    public EMosaic mosaicKind = EMosaic.Mosaic1;

    public UIScrollController scrollController_Bag;
    /// <summary>
    /// True when opened from the bag; it only decides which EHintFrom value the hint windows
    /// receive.
    /// </summary>
    private bool isInBag = false;

    /// <summary>
    /// Bag position of the gear itself, passed on as mosaicBagIndex and mosaicItemIndex in every
    /// hint.
    /// </summary>
    private ItemSaveInfo itemSaveInfoMosaicGeat;

    public MosaicController mosaicGear;

    public MosaicController mosaic1;
    public MosaicController mosaic2;

    public PagePointController pagePoint_Bag;

    protected override void OnLoadComplete()
    {
        // The init callback builds each cell's page of widgets, and the update callback fills one
        // page per data index.
        scrollController_Bag.OnInitializeEnd = ScrollController_Bag_OnInit;
        scrollController_Bag.OnItemUpdate = ScrollController_Bag_OnUpdate;

        scrollController_Bag.Initialize();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Parameters are positional: gear save data, opened-from-bag flag, the gear's bag position
        // and warrior index. Missing ones fall back to empty data, false, (0, 0, 0) and warrior 0.
        itemSaveDataMosaicGear = paramList.Length >= 1 ? (ItemSaveData)paramList[0] : new ItemSaveData();
        isInBag = paramList.Length >= 2 ? (bool)paramList[1] : false;
        itemSaveInfoMosaicGeat = paramList.Length >= 3 ? (ItemSaveInfo)paramList[2] : new ItemSaveInfo(0, 0, 0);
        currentWarriorIndex = paramList.Length >= 4 ? (ushort)paramList[3] : (ushort)0;

        mosaicKind = EMosaic.Mosaic1;

        // Passing true puts the grid back on the first page.
        UpdateUI(true);
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIMosaic>();
        // Closing returns to the warrior window's bag view for the same warrior.
        UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Bag, currentWarriorIndex);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        return base.OnCloseUI(paramList);
    }

    private void ScrollController_Bag_OnInit(GameObject[,] items)
    {
        // Each scroll cell becomes a BagItem that holds a whole page of widgets.
        bagItems = new BagItem[items.GetLength(0), items.GetLength(1)];

        int itemIndex = 0;

        string name = "Item";

        for (int lineIndex = 0; lineIndex < items.GetLength(0); lineIndex++)
        {
            // Widget names restart at Item0 in every cell, so a name is unique only within its
            // page.
            itemIndex = 0;
            for (int columnIndex = 0; columnIndex < items.GetLength(1); columnIndex++)
            {
                bagItems[lineIndex, columnIndex] = new BagItem();

                for (int iIndex = 0; iIndex < bagItems[lineIndex, columnIndex].itemWidgets.Length; iIndex++)
                {
                    if (iIndex == 0)
                    {
                        // The cell's Item child becomes widget 0; the other 19 widgets are clones
                        // of it, placed under the same parent and given its scale.
                        bagItems[lineIndex, columnIndex].itemWidgets[iIndex] = items[lineIndex, columnIndex].transform.FindChild(name).GetComponent<UIItemController>();
                    }
                    else
                    {
                        GameObject itemCopy = (GameObject)Instantiate(bagItems[lineIndex, columnIndex].itemWidgets[0].gameObject);
                        itemCopy.transform.parent = bagItems[lineIndex, columnIndex].itemWidgets[0].transform.parent;
                        itemCopy.transform.localScale = bagItems[lineIndex, columnIndex].itemWidgets[0].transform.localScale;

                        bagItems[lineIndex, columnIndex].itemWidgets[iIndex] = itemCopy.GetComponent<UIItemController>();
                    }

                    bagItems[lineIndex, columnIndex].itemWidgets[iIndex].name = name + (itemIndex++);
                    // Slots form a 5-wide grid with 74-unit spacing, measured from widget 0. For
                    // example, slot 7 sits in column 2, row 1, at offset (148, -74), and slot 0
                    // stays where it is.
                    bagItems[lineIndex, columnIndex].itemWidgets[iIndex].transform.localPosition = bagItems[lineIndex, columnIndex].itemWidgets[0].transform.localPosition +
                        new Vector3(74 * (iIndex % itemPerRow), -74 * Mathf.FloorToInt(iIndex / itemPerRow), 0);
                }
            }
        }
    }

    private bool ScrollController_Bag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Page count is the list size divided by 20, rounded up and never below 1: 41 items give 3
        // pages, 40 give 2, and an empty bag still gives 1 page of blank slots.
        int maxPageCount = itemSaveInfoList.Count == 0 ? 1 : (itemSaveInfoList.Count % itemPerPage == 0 ? itemSaveInfoList.Count / itemPerPage : itemSaveInfoList.Count / itemPerPage + 1);
        if (dataIndex < 0 || dataIndex >= maxPageCount)
        {
            return false;
        }

        for (int iIndex = 0; iIndex < bagItems[lineIndex, itemIndex].itemWidgets.Length; iIndex++)
        {
            // Slot iIndex on page dataIndex maps to list entry dataIndex * 20 + iIndex, so page 2
            // slot 3 is entry 43.
            int itemListIndex = dataIndex * itemPerPage + iIndex;
            if (itemListIndex < itemSaveInfoList.Count)
            {
                ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSaveInfoList[itemListIndex].bagIndex, itemSaveInfoList[itemListIndex].itemIndex);

                ItemData itemData;
                // When the item id is missing from item data, the widget is left as it was.
                if (Singleton<Data>.Inst.itemData.TryGetValue(itemSaveData.itemId, out itemData))
                {
                    bagItems[lineIndex, itemIndex].itemWidgets[iIndex].gameObject.SetActive(true);

                    // A widget is rebuilt only when the bag asks for a refresh, the saved item
                    // differs, or the warrior has changed, so widgets on unchanged pages keep
                    // their state.
                    if (Singleton<Bag>.Inst.reFreshBag || !bagItems[lineIndex, itemIndex].itemWidgets[iIndex].itemSave.Equals(itemSaveData) || bagItems[lineIndex, itemIndex].itemWidgets[iIndex].warriorIndex != currentWarriorIndex)
                    {
                        ECompare compareInfo = Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, Singleton<Setting>.Inst.showCompareInfoEnable);
                        bagItems[lineIndex, itemIndex].itemWidgets[iIndex].UpdateWidget(false, itemSaveData, compareInfo, new EventDelegate(BagItem_OnClick), itemSaveInfoList[itemListIndex], EGear.None, true, currentWarriorIndex);
                    }
                }
            }
            else
            {
                // Slots past the end of the list stay visible as empty widgets with no click
                // handler.
                bagItems[lineIndex, itemIndex].itemWidgets[iIndex].gameObject.SetActive(true);
                bagItems[lineIndex, itemIndex].itemWidgets[iIndex].UpdateWidget(false, 0, 1, ECompare.Null, null, null, EGear.None, true);
            }
        }

        return true;
    }

    public void GetBagMosaicItem()
    {
        itemSaveInfoList = Singleton<Bag>.Inst.GetBagItem(EItem.MO);
        // Highest item data Id comes first.
        itemSaveInfoList.Sort(SortItemList);
    }

    public void ReSetItem(ItemSaveData itemSaveData, EMosaic mosaicKind = EMosaic.None, bool isEquip = false)
    {
        // The switch uses the mosaicKind parameter, not the field, so the selected slot does not
        // change here. None replaces the whole gear data only when isEquip is set; Mosaic1 and
        // Mosaic2 copy just that slot's id and level.
        switch (mosaicKind)
        {
            case EMosaic.None:
                if (isEquip)
                {
                    itemSaveDataMosaicGear = itemSaveData;
                }
                break;
            case EMosaic.Mosaic1:
                itemSaveDataMosaicGear.mosaicEffects[0].mosaicId = itemSaveData.mosaicEffects[0].mosaicId;
                itemSaveDataMosaicGear.mosaicEffects[0].mosaicLv = itemSaveData.mosaicEffects[0].mosaicLv;
                break;
            case EMosaic.Mosaic2:
                itemSaveDataMosaicGear.mosaicEffects[1].mosaicId = itemSaveData.mosaicEffects[1].mosaicId;
                itemSaveDataMosaicGear.mosaicEffects[1].mosaicLv = itemSaveData.mosaicEffects[1].mosaicLv;
                break;
        }

        // Passing false keeps the grid on its current page.
        UpdateUI(false);
    }

    public void ReSetItem(EMosaic mosaicKind)
    {
        switch (mosaicKind)
        {
            case EMosaic.Mosaic1:
                // A fresh Mosaic value empties the slot, and UpdateGear treats a mosaicId of 0 as
                // empty.
                itemSaveDataMosaicGear.mosaicEffects[0] = new ItemSaveData.Mosaic();
                break;
            case EMosaic.Mosaic2:
                itemSaveDataMosaicGear.mosaicEffects[1] = new ItemSaveData.Mosaic();
                break;
        }

        UpdateUI(false);
    }

    public void UpdateUI(bool init = false)
    {
        GetBagMosaicItem();
        // Refresh keeps the current page, while UpdateTo(0) jumps back to the first.
        if (init)
        {
            scrollController_Bag.UpdateTo(0);
        }
        else
        {
            scrollController_Bag.Refresh();
        }

        UpdateGear();
    }

    public void UpdateGear()
    {
        ItemData itemDataGear;
        // A gear id that is not in item data leaves the whole gear panel unchanged.
        if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveDataMosaicGear.itemId, out itemDataGear))
        {
            return;
        }

        mosaicGear.itemWidgets.UpdateWidget(false, itemSaveDataMosaicGear, ECompare.Null, null, null, EGear.None, true);
        mosaicGear.label_Title.text = Function.GetItemName(itemSaveDataMosaicGear.itemId);

        mosaicGear.mosaic1.color = Singleton<Hint>.Inst.GetMosaicColor(itemSaveDataMosaicGear.itemId, 0);
        // Only the selected slot shows its choose highlight.
        mosaic1.itemWidgets.sprite_Choose.gameObject.SetActive(mosaicKind == EMosaic.Mosaic1);
        mosaic2.itemWidgets.sprite_Choose.gameObject.SetActive(mosaicKind == EMosaic.Mosaic2);

        // A non-zero mosaicKind entry means the gear has that slot, and its equip icon then shows
        // only when a mosaic is set. Without the slot, the icon always shows with a different
        // sprite.
        if (itemDataGear.mosaicKind[0] != 0)
        {
            mosaicGear.mosaicEquip1.spriteName = "login_icon03";

            if (itemSaveDataMosaicGear.mosaicEffects[0].mosaicId == 0)
            {
                mosaicGear.mosaicEquip1.gameObject.SetActive(false);
            }
            else
            {
                mosaicGear.mosaicEquip1.gameObject.SetActive(true);
            }
        }
        else
        {
            mosaicGear.mosaicEquip1.gameObject.SetActive(true);
            mosaicGear.mosaicEquip1.spriteName = "42013";
        }

        mosaicGear.mosaic2.color = Singleton<Hint>.Inst.GetMosaicColor(itemSaveDataMosaicGear.itemId, 1);
        if (itemDataGear.mosaicKind[1] != 0)
        {
            mosaicGear.mosaicEquip2.spriteName = "login_icon03";

            if (itemSaveDataMosaicGear.mosaicEffects[1].mosaicId == 0)
            {
                mosaicGear.mosaicEquip2.gameObject.SetActive(false);
            }
            else
            {
                mosaicGear.mosaicEquip2.gameObject.SetActive(true);
            }
        }
        else
        {
            mosaicGear.mosaicEquip2.gameObject.SetActive(true);
            mosaicGear.mosaicEquip2.spriteName = "42013";
        }

        // A filled slot's widget carries an ItemSaveInfo built from the slot number, mosaic id and
        // level. GearItem_OnClick reads these back as bagIndex, itemIndex and stackCount.
        if (itemSaveDataMosaicGear.mosaicEffects[0].mosaicId != 0)
        {
            mosaic1.itemWidgets.UpdateWidget(false, new ItemSaveData(itemSaveDataMosaicGear.mosaicEffects[0].mosaicId, 1, itemSaveDataMosaicGear.mosaicEffects[0].mosaicLv),ECompare.Null, new EventDelegate(GearItem_OnClick), new ItemSaveInfo(1, itemSaveDataMosaicGear.mosaicEffects[0].mosaicId, itemSaveDataMosaicGear.mosaicEffects[0].mosaicLv), EGear.None, true);
            mosaic1.label_Title.text = Function.GetItemName(itemSaveDataMosaicGear.mosaicEffects[0].mosaicId);
            mosaic1.label_Detail.text = Singleton<Item>.Inst.GetMosaicEffect(itemSaveDataMosaicGear.mosaicEffects[0].mosaicId, itemSaveDataMosaicGear.mosaicEffects[0].mosaicLv);
            SetStarColor(itemSaveDataMosaicGear.mosaicEffects[0].mosaicLv, mosaic1.stars);
        }
        else
        {
            // An empty first slot shows a blank widget titled from the slot's mosaicKind value,
            // with its stars hidden.
            mosaic1.itemWidgets.UpdateWidget(false, 0, 1, ECompare.Null, null, null, EGear.None, true);
            mosaic1.label_Title.text = Singleton<Item>.Inst.GetMosaicEffectNum(itemDataGear.mosaicKind[0]);
            mosaic1.label_Detail.text = string.Empty;
            SetStarColor(0, mosaic1.stars, true);
        }

        // Unlike slot 1, slot 2 has a not-open state for gear without a second slot.
        if (itemDataGear.mosaicKind[1] == 0)
        {
            mosaic2.itemWidgets.UpdateWidgetNotOpen();
            mosaic2.label_Title.text = Text.Get(53065);
            mosaic2.label_Detail.text = string.Empty;
            SetStarColor(0, mosaic2.stars, true);
        }
        else
        {
            if (itemSaveDataMosaicGear.mosaicEffects[1].mosaicId != 0)
            {
                mosaic2.itemWidgets.UpdateWidget(false, new ItemSaveData(itemSaveDataMosaicGear.mosaicEffects[1].mosaicId, 1, itemSaveDataMosaicGear.mosaicEffects[1].mosaicLv), ECompare.Null, new EventDelegate(GearItem_OnClick), new ItemSaveInfo(2, itemSaveDataMosaicGear.mosaicEffects[1].mosaicId, itemSaveDataMosaicGear.mosaicEffects[1].mosaicLv), EGear.None, true);
                mosaic2.label_Title.text = Function.GetItemName(itemSaveDataMosaicGear.mosaicEffects[1].mosaicId);
                mosaic2.label_Detail.text = Singleton<Item>.Inst.GetMosaicEffect(itemSaveDataMosaicGear.mosaicEffects[1].mosaicId, itemSaveDataMosaicGear.mosaicEffects[1].mosaicLv);
                SetStarColor(itemSaveDataMosaicGear.mosaicEffects[1].mosaicLv, mosaic2.stars);
            }
            else
            {
                mosaic2.itemWidgets.UpdateWidget(false, 0, 1, ECompare.Null, null, null, EGear.None, true);
                mosaic2.label_Title.text = Singleton<Item>.Inst.GetMosaicEffectNum(itemDataGear.mosaicKind[1]);
                mosaic2.label_Detail.text = string.Empty;
                SetStarColor(0, mosaic2.stars, true);
            }
        }
    }

    public void SetStarColor(int index, UISprite[] stars, bool isNoMosaic = false)
    {
        // Returns without changes when stars is null or the level is larger than the number of
        // stars.
        if (stars == null || index > stars.Length)
        {
            return;
        }

        for (int iIndex = 0; iIndex < stars.Length; iIndex++)
        {
            if (isNoMosaic)
            {
                // With no mosaic, every star is hidden.
                stars[iIndex].gameObject.SetActive(false);
            }
            else
            {
                stars[iIndex].gameObject.SetActive(true);

                // The first index stars are lit and the rest are dimmed: level 3 on five stars
                // lights stars 0 to 2, and level 0 dims all of them.
                stars[iIndex].color = (index - 1 >= iIndex && index != 0) ? Consts.Unity_Color_White : Consts.Unity_Color_DarkerGeay;
            }
        }
    }

    public void QA_OnClick()
    {
        UIs.OpenUI<UITutorial>((ushort)76);
    }

    public void GearItem_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo))
        {
            return;
        }

        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
        EHintFunc hintFunc = EHintFunc.Mosaic_Gear_Equip_Info;
        Dictionary<string, object> hintParams;

        // mosaicKind is the clicked slot read from bagIndex, and itemSaveData is rebuilt from the
        // id and level that UpdateGear stored. The opened-from-bag flag changes only hintFrom; all
        // other keys match in both branches.
        if (isInBag)
        {
            hintParams = new Dictionary<string, object>
            {
                { "itemSaveData", new ItemSaveData(itemSaveInfo.itemIndex, 1, (byte)itemSaveInfo.stackCount) },
                { "mosaicKind", (byte)itemSaveInfo.bagIndex },
                { "warriorIndex", currentWarriorIndex },
                { "gearKind", ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveDataMosaicGear.itemId]) },
                { "mosaicBagIndex", (byte)itemSaveInfoMosaicGeat.bagIndex },
                { "mosaicItemIndex", (byte)itemSaveInfoMosaicGeat.itemIndex },
                { "mosaicItemId", itemSaveDataMosaicGear.itemId },
                { "hintFunc", hintFunc },
                { "hintFrom", EHintFrom.Mosaic_Bag_Gear }
            };
        }
        else
        {
            hintParams = new Dictionary<string, object>
            {
                { "itemSaveData", new ItemSaveData(itemSaveInfo.itemIndex, 1, (byte)itemSaveInfo.stackCount) },
                { "mosaicKind", (byte)itemSaveInfo.bagIndex },
                { "warriorIndex", currentWarriorIndex },
                { "gearKind", ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveDataMosaicGear.itemId]) },
                { "hintFunc", hintFunc },
                { "hintFrom", EHintFrom.Mosaic_Gear_Gear },
                { "mosaicBagIndex", (byte)itemSaveInfoMosaicGeat.bagIndex },
                { "mosaicItemIndex", (byte)itemSaveInfoMosaicGeat.itemIndex },
                { "mosaicItemId", itemSaveDataMosaicGear.itemId }
            };
        }

        UIs.OpenUI<UIItemHint>(hintParams);
    }

    public void BagItem_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo))
        {
            return;
        }

        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
        // Resolves the clicked bag item; nothing opens unless both this item and the gear are in
        // item data.
        ItemSaveData itemSaveDataBag = Singleton<Bag>.Inst.GetBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
        ItemData itemDataBag;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveDataBag.itemId, out itemDataBag))
        {
            return;
        }

        ItemData itemDataGear;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveDataMosaicGear.itemId, out itemDataGear))
        {
            return;
        }

        EHintFunc hintFunc = EHintFunc.Mosaic_Bag_Equip_Mosaic_Ok;
        Dictionary<string, object> hintParams;

        // The selected slot field is passed as mosaicKind so the hint knows which slot the item
        // would fill; only hintFrom differs between the branches.
        if (isInBag)
        {
            hintParams = new Dictionary<string, object>
            {
                { "bagIndex", (byte)itemSaveInfo.bagIndex },
                { "itemIndex", (byte)itemSaveInfo.itemIndex },
                { "warriorIndex", currentWarriorIndex },
                { "gearKind", ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveDataMosaicGear.itemId]) },
                { "hintFunc", hintFunc },
                { "hintFrom", EHintFrom.Mosaic_Bag_Bag },
                { "mosaicBagIndex", (byte)itemSaveInfoMosaicGeat.bagIndex },
                { "mosaicItemIndex", (byte)itemSaveInfoMosaicGeat.itemIndex },
                { "mosaicItemId", itemSaveDataMosaicGear.itemId },
                { "mosaicKind", mosaicKind }
            };
        }
        else
        {
            hintParams = new Dictionary<string, object>
            {
                { "bagIndex", (byte)itemSaveInfo.bagIndex },
                { "itemIndex", (byte)itemSaveInfo.itemIndex },
                { "warriorIndex", currentWarriorIndex },
                { "gearKind", ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveDataMosaicGear.itemId]) },
                { "hintFunc", hintFunc },
                { "hintFrom", EHintFrom.Mosaic_Gear_Bag },
                { "mosaicBagIndex", (byte)itemSaveInfoMosaicGeat.bagIndex },
                { "mosaicItemIndex", (byte)itemSaveInfoMosaicGeat.itemIndex },
                { "mosaicItemId", itemSaveDataMosaicGear.itemId },
                { "mosaicKind", mosaicKind }
            };
        }

        UIs.OpenUI<UIItemHint>(hintParams);
    }

    public void MosaicKind1_OnClick()
    {
        ItemData itemDataGear;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveDataMosaicGear.itemId, out itemDataGear))
        {
            return;
        }
        // Gear without a first slot ignores the click; otherwise the slot is selected and the UI
        // is redrawn on the current page.
        if (itemDataGear.mosaicKind[0] == 0)
        {
            return;
        }

        mosaicKind = EMosaic.Mosaic1;
        UpdateUI();
    }

    public void MosaicKind2_OnClick()
    {
        ItemData itemDataGear;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveDataMosaicGear.itemId, out itemDataGear))
        {
            return;
        }
        // Gear without a second slot ignores the click, in the same way as for the first slot.
        if (itemDataGear.mosaicKind[1] == 0)
        {
            return;
        }

        mosaicKind = EMosaic.Mosaic2;
        UpdateUI();
    }

    private void Update()
    {
        // While the page indicator is visible it is updated every frame with the scroll's current
        // page and the same rounded-up page count the grid uses.
        if (pagePoint_Bag.gameObject.activeSelf)
        {
            pagePoint_Bag.Set_Info(itemSaveInfoList.Count == 0 ? 1 : (itemSaveInfoList.Count % itemPerPage == 0 ? itemSaveInfoList.Count / itemPerPage : itemSaveInfoList.Count / itemPerPage + 1), (int)scrollController_Bag.dataIndex.x, true, false);
        }
    }

    /// <summary>
    /// Orders by item data Id, descending; a pair counts as equal when either item id is missing
    /// from item data.
    /// </summary>
    public static int SortItemList(ItemSaveInfo a, ItemSaveInfo b)
    {
        ItemSaveData aData = Singleton<Bag>.Inst.GetBagItem(a.bagIndex, a.itemIndex);
        ItemSaveData bData = Singleton<Bag>.Inst.GetBagItem(b.bagIndex, b.itemIndex);
        ItemData aItemData;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(aData.itemId, out aItemData))
        {
            return 0;
        }

        ItemData bItemData;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(bData.itemId, out bItemData))
        {
            return 0;
        }

        if (aItemData.Id < bItemData.Id)
        {
            return 1;
        }
        else if (aItemData.Id > bItemData.Id)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}

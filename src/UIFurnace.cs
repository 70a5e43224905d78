/*
 * Runs a furnace screen where the player queues bag items, or warrior coins on the NPC page, to
 * exchange for a page-specific currency. pageCursor selects the page. UpdateItemSellInfoList
 * rebuilds the filtered, sorted candidate list for that page, and the two scroll controllers draw
 * the tabs and the 20-slot bag pages from those lists through their init and update callbacks.
 * Clicking a bag entry opens a count box whose callback adds it to itemSellInfoList, which holds
 * at most 20 entries; UpdateSell draws that queue with a running total, and clicking an entry
 * again or in the sell panel removes it. Submitting asks for confirmation and sends the queue, and
 * FurnaceResult rebuilds everything when a result packet is passed to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFurnace : UIController
{
    /// <summary>
    /// Shape of one bag page: 5 columns by 4 rows, giving 20 slots. The layout and paging code
    /// below uses the same numbers as literals (5 per row, 74-unit spacing, 20 per page).
    /// </summary>
    private const byte itemPerRow = 5;

    private const byte itemPerColumn = 4;

    private const byte itemPerPage = 20;

    private const int Limit_EnhanceLv = 11;

    /// <summary>
    /// Bag scroll: each data index is one page, and each cell holds 20 item widgets and 20 NPC
    /// widgets on top of each other.
    /// </summary>
    public UIScrollController scrollController_Bag;

    /// <summary>
    /// Tab strip with one entry per furnacePageData record, drawn by
    /// ScrollController_TabPage_OnUpdate.
    /// </summary>
    public UIScrollController scrollController_PageTab;

    public UIPanel panel_Bag;

    public ButtonController sprite_Sell;

    public PagePointController pagePoint;

    /// <summary>
    /// Handed to pagePoint.Set_Info every frame in Update; UpdateUI sets it to true after
    /// rebuilding the bag.
    /// </summary>
    private bool Reset_PagePoint;

    public UISprite sprite_countTonic;

    public UISprite sprite_FurnaceIcon;

    public UILabel label_HavePrice;

    public UIPanel panel_Sell;

    public UILabel label_SellTitle;

    public UILabel label_SellMoney;

    /// <summary>
    /// Page values copied from furnacePageData in table order when the screen opens.
    /// </summary>
    private List<byte> PageTabList = new List<byte>();

    /// <summary>
    /// Selected furnace page. NpcSplinter switches list building, drawing and sending to the
    /// warrior-coin path; every other value uses bag items. OnOpenUI replaces it with the first
    /// table page.
    /// </summary>
    private EReward pageCursor = EReward.GearSplinter;

    public UITexture texture_Teamformat_Bk1;

    public UITexture texture_Teamformat_Bk2;

    /// <summary>
    /// Warrior passed to Gear.GetCompareInfo and Bag.UpdateSplistData. If a widget was drawn for
    /// another warrior, the bag update callback redraws it.
    /// </summary>
    private ushort currentWarriorIndex;

    /// <summary>
    /// Item widgets per scroll cell, sized to the controller's line and item grid in
    /// ScrollController_Bag_OnInit.
    /// </summary>
    private UIFurnace.BagItem[,] bagItems;

    /// <summary>
    /// NPC widgets for the same cells; the bag update callback hides whichever set the current page
    /// does not use.
    /// </summary>
    private UIFurnace.BagNpc[,] bagNPCs;

    /// <summary>
    /// Sell panel slots: slot i shows itemSellInfoList[i] on item pages. OnLoadComplete builds
    /// them.
    /// </summary>
    public UIItemController[] sellItems = new UIItemController[20];

    public UINpcController[] sellNpcs = new UINpcController[20];

    public UITexture texture_SoulBG;

    private UIFurnace.PageTabItem[,] pageTabItems;

    /// <summary>
    /// Item page candidates stored as bag, slot and stack, sorted by SortItemList. Slot s of page p
    /// shows entry p*20+s.
    /// </summary>
    private List<ItemSaveInfo> itemSaveInfoList = new List<ItemSaveInfo>();

    /// <summary>
    /// NPC page candidates: bagIndex and itemIndex both hold the NPC id, and stackCount holds the
    /// warrior coins owned.
    /// </summary>
    private List<ItemSaveInfo> npcSaveInfoList = new List<ItemSaveInfo>();

    /// <summary>
    /// Queued entries for the current page, shared by the item and NPC paths. AddSellItem and
    /// AddSellNpc cap it at 20. Entries match candidates by the bagIndex and itemIndex pair, and
    /// stackCount is the queued amount, not the amount owned.
    /// </summary>
    private List<ItemSaveInfo> itemSellInfoList = new List<ItemSaveInfo>();

    /// <summary>
    /// BagSell_OnClick builds this from itemSellInfoList; Handle_SellItem consumes it and clears it
    /// after sending.
    /// </summary>
    private List<TryItemData> SellBagList = new List<TryItemData>();

    /// <summary>
    /// Caches each tab cell's trigger, background sprite and caption by child name, so the update
    /// callback does no lookups.
    /// </summary>
    private void ScrollContrtoler_TabPage_OnInit(GameObject[,] items)
    {
        this.pageTabItems = new UIFurnace.PageTabItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.pageTabItems[i, j] = new UIFurnace.PageTabItem();
                this.pageTabItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_TagItem").GetComponent<UIEventTrigger>();
                this.pageTabItems[i, j].Sprite_TagItem = items[i, j].transform.FindChild("Sprite_TagItem").GetComponent<UISprite>();
                this.pageTabItems[i, j].Label_Caption = items[i, j].transform.FindChild("Label_Caption").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Binds tab entry dataIndex to cell lineIndex, itemIndex and returns false for indexes outside
    /// furnacePageData. The triggerInfo set here is the value Function_OnClick later reads back as
    /// the page to switch to.
    /// </summary>
    private bool ScrollController_TabPage_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= Singleton<Data>.Inst.furnacePageData.Length)
        {
            return false;
        }
        FurnacePageData furnacePageData = Singleton<Data>.Inst.furnacePageData[dataIndex];
        this.pageTabItems[lineIndex, itemIndex].eventTrigger.triggerInfo = furnacePageData.pageValue;
        this.pageTabItems[lineIndex, itemIndex].Label_Caption.text = Text.Get(furnacePageData.pageNameId);
        // Only the tab whose pageValue equals pageCursor gets the chosen colors. Every other cell
        // is set back explicitly, so no highlight is left on the old tab after a page switch.
        if (this.pageCursor == (EReward)furnacePageData.pageValue)
        {
            this.pageTabItems[lineIndex, itemIndex].Sprite_TagItem.color = Consts.Unity_Color_TagChoose;
            this.pageTabItems[lineIndex, itemIndex].Label_Caption.color = Consts.Unity_Color_TextChoose;
        }
        else
        {
            this.pageTabItems[lineIndex, itemIndex].Sprite_TagItem.color = Consts.Unity_Color_TagNotChoose;
            this.pageTabItems[lineIndex, itemIndex].Label_Caption.color = Consts.Unity_Color_TextNotChoose;
        }
        return true;
    }

    /// <summary>
    /// Builds each cell's 20 item widgets and 20 NPC widgets from one template child each, "Item"
    /// and "NpcItem". The template is cloned 19 times under the same parent with the same scale.
    /// </summary>
    private void ScrollController_Bag_OnInit(GameObject[,] items)
    {
        this.bagItems = new UIFurnace.BagItem[items.GetLength(0), items.GetLength(1)];
        this.bagNPCs = new UIFurnace.BagNpc[items.GetLength(0), items.GetLength(1)];
        // Names restart at Item0 for each row i but keep counting across that row's cells, items
        // first and then NPCs. Cell j=0 gets Item0 to Item39 and j=1 gets Item40 to Item79.
        int widgetCounter = 0;
        string namePrefix = "Item";
        for (int i = 0; i < items.GetLength(0); i++)
        {
            widgetCounter = 0;
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.bagItems[i, j] = new UIFurnace.BagItem();
                for (int k = 0; k < this.bagItems[i, j].itemWidgets.Length; k++)
                {
                    if (k == 0)
                    {
                        this.bagItems[i, j].itemWidgets[k] = items[i, j].transform.FindChild("Item").GetComponent<UIItemController>();
                    }
                    else
                    {
                        // A clone starts as a copy of widget 0, which stays in place, and is then
                        // offset below.
                        GameObject itemClone = (GameObject)UnityEngine.Object.Instantiate(this.bagItems[i, j].itemWidgets[0].gameObject);
                        itemClone.transform.parent = this.bagItems[i, j].itemWidgets[0].transform.parent;
                        itemClone.transform.localScale = this.bagItems[i, j].itemWidgets[0].transform.localScale;
                        this.bagItems[i, j].itemWidgets[k] = itemClone.GetComponent<UIItemController>();
                    }
                    this.bagItems[i, j].itemWidgets[k].name = namePrefix + (widgetCounter++).ToString();
                    // Offset from widget 0 on a grid with 5 columns, 74 units right per column and
                    // 74 down per row. For k=7, column 7%5=2 and row 7/5=1 give (148, -74, 0).
                    this.bagItems[i, j].itemWidgets[k].transform.localPosition = this.bagItems[i, j].itemWidgets[0].transform.localPosition + new Vector3((float)(74 * (k % 5)), (float)(-74 * Mathf.FloorToInt((float)(k / 5))), 0f);
                }
                this.bagNPCs[i, j] = new UIFurnace.BagNpc();
                for (int l = 0; l < this.bagNPCs[i, j].npcWidgets.Length; l++)
                {
                    if (l == 0)
                    {
                        this.bagNPCs[i, j].npcWidgets[l] = items[i, j].transform.FindChild("NpcItem").GetComponent<UINpcController>();
                    }
                    else
                    {
                        GameObject npcClone = (GameObject)UnityEngine.Object.Instantiate(this.bagNPCs[i, j].npcWidgets[0].gameObject);
                        npcClone.transform.parent = this.bagNPCs[i, j].npcWidgets[0].transform.parent;
                        npcClone.transform.localScale = this.bagNPCs[i, j].npcWidgets[0].transform.localScale;
                        this.bagNPCs[i, j].npcWidgets[l] = npcClone.GetComponent<UINpcController>();
                    }
                    this.bagNPCs[i, j].npcWidgets[l].name = namePrefix + (widgetCounter++).ToString();
                    // The NPC widgets use the same 5-column, 74-unit grid, measured from NPC
                    // widget 0.
                    this.bagNPCs[i, j].npcWidgets[l].transform.localPosition = this.bagNPCs[i, j].npcWidgets[0].transform.localPosition + new Vector3((float)(74 * (l % 5)), (float)(-74 * Mathf.FloorToInt((float)(l / 5))), 0f);
                }
            }
        }
    }

    /// <summary>
    /// Fills bag page dataIndex into cell lineIndex, itemIndex for the current page kind and
    /// returns false for pages past the end. Item and NPC widgets share the cell, so the kind not
    /// in use is hidden and emptied first.
    /// </summary>
    private bool ScrollController_Bag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (this.pageCursor != EReward.NpcSplinter)
        {
            // Page count is Count/20 rounded up, with at least one page. 45 entries give 2 full
            // pages plus 5, so 3 pages; 40 give 2; 0 still give 1, so an empty list shows one
            // blank page.
            int pageCount = (this.itemSaveInfoList.Count != 0) ? ((this.itemSaveInfoList.Count % 20 != 0) ? (this.itemSaveInfoList.Count / 20 + 1) : (this.itemSaveInfoList.Count / 20)) : 1;
            if (dataIndex < 0 || dataIndex >= pageCount)
            {
                return false;
            }
            // On an item page the NPC widgets are switched off and given empty content.
            for (int i = 0; i < this.bagNPCs[lineIndex, itemIndex].npcWidgets.Length; i++)
            {
                this.bagNPCs[lineIndex, itemIndex].npcWidgets[i].gameObject.SetActive(false);
                this.bagNPCs[lineIndex, itemIndex].npcWidgets[i].UpdateWidget(true, 0, 1u, null, null, true);
            }
            for (int i = 0; i < this.bagItems[lineIndex, itemIndex].itemWidgets.Length; i++)
            {
                // Index into the candidate list for slot i; page 2, slot 3 is entry 43.
                int slotIndex = dataIndex * 20 + i;
                if (slotIndex < this.itemSaveInfoList.Count)
                {
                    // Entries store only bag and slot, so the current item is fetched from the bag
                    // at draw time.
                    ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(this.itemSaveInfoList[slotIndex].bagIndex, this.itemSaveInfoList[slotIndex].itemIndex);
                    if (Singleton<Data>.Inst.itemData.ContainsKey(bagItem.itemId))
                    {
                        this.bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                        bool inSellList = false;
                        // Linear search of the queue, which holds at most 20 entries, for this bag
                        // slot.
                        for (int j = 0; j < this.itemSellInfoList.Count; j++)
                        {
                            if (this.itemSellInfoList[j].bagIndex == this.itemSaveInfoList[slotIndex].bagIndex && this.itemSellInfoList[j].itemIndex == this.itemSaveInfoList[slotIndex].itemIndex)
                            {
                                inSellList = true;
                                if (this.itemSellInfoList[j].stackCount >= this.itemSaveInfoList[slotIndex].stackCount)
                                {
                                    this.bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                                }
                                else
                                {
                                    // Partly queued stack: the widget shows the rest, so stack 12
                                    // with 5 queued shows 7. The click handler stays attached, so
                                    // clicking toggles the entry.
                                    this.bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, bagItem.itemId, (uint)(this.itemSaveInfoList[slotIndex].stackCount - this.itemSellInfoList[j].stackCount), Gear.GetCompareInfo(this.currentWarriorIndex, bagItem, Singleton<Setting>.Inst.showCompareInfoEnable), new EventDelegate(new EventDelegate.Callback(this.BagItem_OnClick)), this.itemSaveInfoList[slotIndex], EGear.Normal, true, 0);
                                }
                                break;
                            }
                        }
                        // A slot that is not queued is redrawn only when Bag.reFreshBag is set,
                        // the widget shows different save data, or its warrior differs from
                        // currentWarriorIndex. Otherwise the earlier drawing is kept.
                        if (!inSellList && (Singleton<Bag>.Inst.reFreshBag || !this.bagItems[lineIndex, itemIndex].itemWidgets[i].itemSave.Equals(bagItem) || this.bagItems[lineIndex, itemIndex].itemWidgets[i].warriorIndex != this.currentWarriorIndex))
                        {
                            this.bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, bagItem, Gear.GetCompareInfo(this.currentWarriorIndex, bagItem, Singleton<Setting>.Inst.showCompareInfoEnable), new EventDelegate(new EventDelegate.Callback(this.BagItem_OnClick)), this.itemSaveInfoList[slotIndex], EGear.Normal, true, this.currentWarriorIndex, 0);
                        }
                    }
                    else
                    {
                        // An id absent from itemData clears the whole sell queue and leaves the
                        // slot blank.
                        this.itemSellInfoList.Clear();
                        this.bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                        this.bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, 0, 1u, ECompare.Normal, null, null, EGear.Normal, true, 0);
                    }
                }
                else
                {
                    // Slots past the end of the list on the last page stay active but are drawn
                    // empty.
                    this.bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                    this.bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, 0, 1u, ECompare.Normal, null, null, EGear.Normal, true, 0);
                }
            }
        }
        else
        {
            // Same page-count rounding as the item branch, applied to npcSaveInfoList.
            int npcPageCount = (this.npcSaveInfoList.Count != 0) ? ((this.npcSaveInfoList.Count % 20 != 0) ? (this.npcSaveInfoList.Count / 20 + 1) : (this.npcSaveInfoList.Count / 20)) : 1;
            if (dataIndex < 0 || dataIndex >= npcPageCount)
            {
                return false;
            }
            // On the NPC page the item widgets are switched off and emptied.
            for (int k = 0; k < this.bagItems[lineIndex, itemIndex].itemWidgets.Length; k++)
            {
                this.bagItems[lineIndex, itemIndex].itemWidgets[k].gameObject.SetActive(false);
                this.bagItems[lineIndex, itemIndex].itemWidgets[k].UpdateWidget(true, 0, 1u, ECompare.Normal, null, null, EGear.Normal, true, 0);
            }
            for (int k = 0; k < this.bagNPCs[lineIndex, itemIndex].npcWidgets.Length; k++)
            {
                int npcSlotIndex = dataIndex * 20 + k;
                if (npcSlotIndex < this.npcSaveInfoList.Count)
                {
                    // itemIndex holds the NPC id, which is the npcData key.
                    NpcData npcData = Singleton<Data>.Inst.npcData[this.npcSaveInfoList[npcSlotIndex].itemIndex];
                    // Coins are read live, so a warrior whose coins dropped to zero after the list
                    // was built shows as an empty slot.
                    if (Singleton<Warrior>.Inst.GetWarriorCoin(npcData.Id) > 0)
                    {
                        this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].gameObject.SetActive(true);
                        bool npcInSellList = false;
                        for (int l = 0; l < this.itemSellInfoList.Count; l++)
                        {
                            if (this.itemSellInfoList[l].bagIndex == this.npcSaveInfoList[npcSlotIndex].bagIndex && this.itemSellInfoList[l].itemIndex == this.npcSaveInfoList[npcSlotIndex].itemIndex)
                            {
                                npcInSellList = true;
                                if (this.itemSellInfoList[l].stackCount >= this.npcSaveInfoList[npcSlotIndex].stackCount)
                                {
                                    this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].gameObject.SetActive(true);
                                }
                                else
                                {
                                    // Partly queued coins show what remains: 10 owned with 4
                                    // queued shows 6.
                                    this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].UpdateWidget(false, npcData.Id, (uint)this.npcSaveInfoList[npcSlotIndex].stackCount - (uint)this.itemSellInfoList[l].stackCount, new EventDelegate(new EventDelegate.Callback(this.BagNpc_OnClick)), this.npcSaveInfoList[npcSlotIndex], true);
                                }
                                break;
                            }
                        }
                        if (!npcInSellList && Singleton<Warrior>.Inst.GetWarriorCoin(npcData.Id) > 0)
                        {
                            this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].UpdateWidget(false, npcData.Id, (uint)this.npcSaveInfoList[npcSlotIndex].stackCount, new EventDelegate(new EventDelegate.Callback(this.BagNpc_OnClick)), this.npcSaveInfoList[npcSlotIndex], true);
                        }
                    }
                    else
                    {
                        this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].gameObject.SetActive(true);
                        this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].UpdateWidget(false, 0, 1u, null, null, true);
                    }
                }
                else
                {
                    this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].gameObject.SetActive(true);
                    this.bagNPCs[lineIndex, itemIndex].npcWidgets[k].UpdateWidget(false, 0, 1u, null, null, true);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The callbacks are assigned before each Initialize call, so they are in place when it runs.
    /// The 20 item and 20 NPC sell slots are then built from the "ItemWidget" and "NpcWidget"
    /// templates on the same 5-column, 74-unit grid as the bag.
    /// </summary>
    protected override void OnLoadComplete()
    {
        this.scrollController_PageTab.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollContrtoler_TabPage_OnInit);
        this.scrollController_PageTab.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_TabPage_OnUpdate);
        this.scrollController_PageTab.Initialize();
        this.scrollController_Bag.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_Bag_OnInit);
        this.scrollController_Bag.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_Bag_OnUpdate);
        this.scrollController_Bag.Initialize();
        for (int i = 0; i < this.sellItems.Length; i++)
        {
            if (i == 0)
            {
                this.sellItems[i] = this.panel_Sell.transform.FindChild("ItemWidget").GetComponent<UIItemController>();
            }
            else
            {
                GameObject itemClone = (GameObject)UnityEngine.Object.Instantiate(this.sellItems[0].gameObject);
                itemClone.transform.parent = this.sellItems[0].transform.parent;
                itemClone.transform.localScale = this.sellItems[0].transform.localScale;
                this.sellItems[i] = itemClone.GetComponent<UIItemController>();
            }
            // Index 0 gets a zero offset, so the template keeps its position.
            this.sellItems[i].transform.localPosition = this.sellItems[0].transform.localPosition + new Vector3((float)(74 * (i % 5)), (float)(-74 * Mathf.FloorToInt((float)(i / 5))), 0f);
            // Each sell slot starts empty until UpdateSell fills it.
            this.sellItems[i].UpdateWidget(false, 0, 1u, ECompare.Normal, null, null, EGear.Normal, true, 0);
        }
        for (int j = 0; j < this.sellNpcs.Length; j++)
        {
            if (j == 0)
            {
                this.sellNpcs[j] = this.panel_Sell.transform.FindChild("NpcWidget").GetComponent<UINpcController>();
            }
            else
            {
                GameObject npcClone = (GameObject)UnityEngine.Object.Instantiate(this.sellNpcs[0].gameObject);
                npcClone.transform.parent = this.sellNpcs[0].transform.parent;
                npcClone.transform.localScale = this.sellNpcs[0].transform.localScale;
                this.sellNpcs[j] = npcClone.GetComponent<UINpcController>();
            }
            this.sellNpcs[j].transform.localPosition = this.sellNpcs[0].transform.localPosition + new Vector3((float)(74 * (j % 5)), (float)(-74 * Mathf.FloorToInt((float)(j / 5))), 0f);
            // NPC sell slots also start empty.
            this.sellNpcs[j].UpdateWidget(false, 0, 1u, null, null, true);
        }
    }

    /// <summary>
    /// Resets the item filter and the bag split data, selects the first table page, empties the
    /// queue and rebuilds the lists and view, all before base.OnOpenUI runs.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        Singleton<Item>.Inst.ResetFilter();
        Singleton<Bag>.Inst.UpdateSplistData(this.currentWarriorIndex);
        // The queue is cleared after the page is set, because queued entries belong to a single
        // page.
        this.pageCursor = this.GetStartPage();
        this.itemSellInfoList.Clear();
        this.UpdateItemSellInfoList();
        this.UpdateUI(true, false);
        this.PageTabList.Clear();
        for (int i = 0; i < Singleton<Data>.Inst.furnacePageData.Length; i++)
        {
            this.PageTabList.Add(Singleton<Data>.Inst.furnacePageData[i].pageValue);
        }
        this.LoadTeamFormatTexture();
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// Loads two background textures; the target UITexture goes in as the callback parameter.
    /// </summary>
    private void LoadTeamFormatTexture()
    {
        TextureManager.Load("Warriorposition_32213", new TextureManager.LoadEndCallback(this.BGCallBack), this.texture_Teamformat_Bk1);
        TextureManager.Load("store_pap", new TextureManager.LoadEndCallback(this.BGCallBack), this.texture_Teamformat_Bk2);
    }

    /// <summary>
    /// Puts a loaded texture on the UITexture passed through TextureManager.Load. A null texture or
    /// a null parameter leaves the target unchanged.
    /// </summary>
    private void BGCallBack(Texture texture, object parameter)
    {
        if (texture == null)
        {
            return;
        }
        if (parameter == null)
        {
            return;
        }
        UITexture uITexture = (UITexture)parameter;
        uITexture.mainTexture = texture;
    }

    /// <summary>
    /// Clears all render textures and the item filter, then runs the base close.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        RenderTextureManager.ClearAll();
        Singleton<Item>.Inst.ResetFilter();
        return base.OnCloseUI(paramList);
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIFurnace>(new object[0]);
    }

    /// <summary>
    /// Returns the first furnace page in table order, or GearSplinter when the table is empty.
    /// </summary>
    private EReward GetStartPage()
    {
        if (Singleton<Data>.Inst.furnacePageData.Length < 1)
        {
            return EReward.GearSplinter;
        }
        return (EReward)Singleton<Data>.Inst.furnacePageData[0].pageValue;
    }

    /// <summary>
    /// Full refresh for the current page. The candidate lists are rebuilt first, so the scroll
    /// callbacks read fresh data. The bag then jumps to page 0, and the tabs, coin balance and bag
    /// are redrawn; a sell panel redraw is scheduled and the coin icon is swapped. Only UpdateBag
    /// receives the init and refresh arguments.
    /// </summary>
    public void UpdateUI(bool init = true, bool refresh = false)
    {
        this.UpdateItemSellInfoList();
        this.scrollController_Bag.UpdateTo(0, 0);
        this.scrollController_PageTab.Refresh();
        this.Set_FurnaceCoin();
        this.Reset_PagePoint = true;
        this.UpdateBag(init, refresh);
        CoroutineMgr.StartCoroutineEx(this.UpdateSell());
        // The icon sprite is named after the page's CoinPicId. If no table entry matches the page,
        // the default FurnacePageData supplies it.
        this.sprite_FurnaceIcon.spriteName = this.GetFurnaceDataByValue(this.pageCursor).CoinPicId.ToString();
        this.Set_FurnaceCoin();
    }

    /// <summary>
    /// Rebuilds the candidate list for pageCursor, first dropping any queued entries and scheduling
    /// a sell panel redraw. Item pages scan every bag slot and skip items whose limitFlag has flag
    /// 4 set or that FilterSell rejects. The NPC page takes warriors that have coins and a nonzero
    /// furnaceValue.
    /// </summary>
    public void UpdateItemSellInfoList()
    {
        if (this.itemSellInfoList.Count > 0)
        {
            this.itemSellInfoList.Clear();
            CoroutineMgr.StartCoroutineEx(this.UpdateSell());
        }
        this.itemSaveInfoList.Clear();
        this.npcSaveInfoList.Clear();
        if (this.pageCursor != EReward.NpcSplinter)
        {
            foreach (byte bagIndex in Singleton<Bag>.Inst.bags.Keys)
            {
                foreach (byte slotIndex in Singleton<Bag>.Inst.bags[bagIndex].Keys)
                {
                    ushort itemId = Singleton<Bag>.Inst.bags[bagIndex][slotIndex].itemId;
                    // itemData is indexed here without a ContainsKey check.
                    if (!Function.GetFlag(Singleton<Data>.Inst.itemData[itemId].limitFlag, 4))
                    {
                        if (this.FilterSell(Singleton<Bag>.Inst.bags[bagIndex][slotIndex]))
                        {
                            this.itemSaveInfoList.Add(new ItemSaveInfo(bagIndex, slotIndex, Singleton<Bag>.Inst.bags[bagIndex][slotIndex].stackCount));
                        }
                    }
                }
            }
            // Sorting with SortItemList decides which entry lands on which page slot.
            this.itemSaveInfoList.Sort(new Comparison<ItemSaveInfo>(UIFurnace.SortItemList));
        }
        else
        {
            foreach (NpcData npcData in Singleton<Data>.Inst.npcData.Values)
            {
                if (npcData.kind == ENpcKind.Warrior && Singleton<Warrior>.Inst.GetWarriorCoin(npcData.Id) > 0 && npcData.furnaceValue != 0)
                {
                    // The NPC id goes into both bagIndex and itemIndex, so FindSellItem matches
                    // NPC entries with the same pair test used for items.
                    this.npcSaveInfoList.Add(new ItemSaveInfo(npcData.Id, npcData.Id, Singleton<Warrior>.Inst.GetWarriorCoin(npcData.Id)));
                }
            }
            // NPC entries are ordered by color, lowest first.
            this.npcSaveInfoList.Sort(new Comparison<ItemSaveInfo>(UIFurnace.SortNpcList));
        }
    }

    /// <summary>
    /// An item passes when itemData knows its id and its furnaceType equals the current page. When
    /// pageCursor is NpcSplinter, the type test passes any item.
    /// </summary>
    public bool FilterSell(ItemSaveData itemSaveData)
    {
        return (Singleton<Data>.Inst.itemData == null || Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId)) && (this.pageCursor == EReward.NpcSplinter || this.pageCursor == (EReward)Singleton<Data>.Inst.itemData[itemSaveData.itemId].furnaceType);
    }

    /// <summary>
    /// Lighter refresh after bag changes: rebuilds the lists and redraws the current bag page in
    /// place. It is skipped while the bag panel is hidden.
    /// </summary>
    public void UpdateBagData(bool refresh = false)
    {
        if (!this.panel_Bag.gameObject.activeSelf)
        {
            return;
        }
        D.Log("UpdateBagData", new object[0]);
        this.UpdateItemSellInfoList();
        this.UpdateBag(false, refresh);
    }

    /// <summary>
    /// Turning the compare display off happens at once. Turning it on first asks in a UICheckBox,
    /// and CompareInfoCheck applies it.
    /// </summary>
    public void ShowCompareInfo_OnClick()
    {
        if (Singleton<Setting>.Inst.showCompareInfoEnable)
        {
            Singleton<Setting>.Inst.showCompareInfoEnable = !Singleton<Setting>.Inst.showCompareInfoEnable;
            // reFreshBag follows the new setting, so turning compare on forces the next update
            // callbacks to redraw every item widget that is not queued.
            Singleton<Bag>.Inst.reFreshBag = Singleton<Setting>.Inst.showCompareInfoEnable;
            this.scrollController_Bag.Refresh();
        }
        else
        {
            UIs.OpenUI<UICheckBox>(new object[]
            {
                Text.Get(52575u),
                Text.Get(52576u),
                Text.Get(801u),
                Text.Get(802u),
                string.Empty,
                new UICheckBox.CheckCallback(this.CompareInfoCheck)
            });
        }
    }

    /// <summary>
    /// Closes the dialog and, on Yes, toggles the setting and redraws the bag the same way as the
    /// direct path.
    /// </summary>
    private void CompareInfoCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>(new object[0]);
        if (result == UICheckBox.ECheckResult.Yes)
        {
            Singleton<Setting>.Inst.showCompareInfoEnable = !Singleton<Setting>.Inst.showCompareInfoEnable;
            Singleton<Bag>.Inst.reFreshBag = Singleton<Setting>.Inst.showCompareInfoEnable;
            this.scrollController_Bag.Refresh();
        }
    }

    /// <summary>
    /// Orders NPC entries by npcData color, lowest first; an id absent from npcData makes the pair
    /// compare equal.
    /// </summary>
    public static int SortNpcList(ItemSaveInfo a, ItemSaveInfo b)
    {
        if (!Singleton<Data>.Inst.npcData.ContainsKey(a.itemIndex))
        {
            return 0;
        }
        if (!Singleton<Data>.Inst.npcData.ContainsKey(b.itemIndex))
        {
            return 0;
        }
        NpcData npcData = Singleton<Data>.Inst.npcData[a.itemIndex];
        NpcData npcData2 = Singleton<Data>.Inst.npcData[b.itemIndex];
        if (npcData.color < npcData2.color)
        {
            return -1;
        }
        if (npcData.color > npcData2.color)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Orders bag entries by ItemUtil.Order ascending, then kind ascending, then requireLv, color,
    /// rank and growValue descending, and finally Id ascending. An id absent from itemData makes
    /// the pair compare equal.
    /// </summary>
    public static int SortItemList(ItemSaveInfo a, ItemSaveInfo b)
    {
        ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(a.bagIndex, a.itemIndex);
        ItemSaveData bagItem2 = Singleton<Bag>.Inst.GetBagItem(b.bagIndex, b.itemIndex);
        if (!Singleton<Data>.Inst.itemData.ContainsKey(bagItem.itemId))
        {
            return 0;
        }
        if (!Singleton<Data>.Inst.itemData.ContainsKey(bagItem2.itemId))
        {
            return 0;
        }
        ItemData itemData = Singleton<Data>.Inst.itemData[bagItem.itemId];
        ItemData itemData2 = Singleton<Data>.Inst.itemData[bagItem2.itemId];
        if (ItemUtil.Order(itemData) < ItemUtil.Order(itemData2))
        {
            return -1;
        }
        if (ItemUtil.Order(itemData) > ItemUtil.Order(itemData2))
        {
            return 1;
        }
        if (itemData.kind < itemData2.kind)
        {
            return -1;
        }
        if (itemData.kind > itemData2.kind)
        {
            return 1;
        }
        // Higher required level comes first: requireLv 30 against 20 returns -1, so the 30 sorts
        // ahead.
        if (itemData.requireLv > itemData2.requireLv)
        {
            return -1;
        }
        if (itemData.requireLv < itemData2.requireLv)
        {
            return 1;
        }
        if (itemData.color > itemData2.color)
        {
            return -1;
        }
        if (itemData.color < itemData2.color)
        {
            return 1;
        }
        if (bagItem.rank > bagItem2.rank)
        {
            return -1;
        }
        if (bagItem.rank < bagItem2.rank)
        {
            return 1;
        }
        if (bagItem.growValue > bagItem2.growValue)
        {
            return -1;
        }
        if (bagItem.growValue < bagItem2.growValue)
        {
            return 1;
        }
        if (itemData.Id < itemData2.Id)
        {
            return -1;
        }
        if (itemData.Id > itemData2.Id)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Redraws the bag only while its panel is active. init jumps to page 0; otherwise the current
    /// page is refreshed. The page dots are moved to x=24 each time.
    /// </summary>
    private void UpdateBag(bool init, bool refreshBag = false)
    {
        if (!this.panel_Bag.gameObject.activeSelf)
        {
            return;
        }
        D.Log(string.Format("UpdateBag({0})", init), new object[0]);
        // Set before the redraw, because ScrollController_Bag_OnUpdate reads it for each widget.
        Singleton<Bag>.Inst.reFreshBag = refreshBag;
        if (init)
        {
            this.scrollController_Bag.UpdateTo(0, 0);
        }
        else
        {
            this.scrollController_Bag.Refresh();
        }
        Vector3 localPosition = this.pagePoint.transform.localPosition;
        this.pagePoint.transform.localPosition = new Vector3(24f, localPosition.y, localPosition.z);
    }

    /// <summary>
    /// At a bagLimit of 230 or more a message is shown. Otherwise the mall is queried for the
    /// bag-space purchase, and Bag's callback handles the answer.
    /// </summary>
    public void BagBuyBag_OnClick()
    {
        if (Singleton<Bag>.Inst.bagLimit >= 230)
        {
            UIs.AddCenterMessage(Text.Get(255u));
            return;
        }
        Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[]
        {
            EUISell.BuyBagSpace
        }, new Mall.UIQueryCallback(Singleton<Bag>.Inst.BuyBagQueryCallBack));
    }

    /// <summary>
    /// With nothing queued, it only resets and refreshes the view. Otherwise it copies the queue
    /// into SellBagList and asks for confirmation before Handle_SellItem sends it. Item pages copy
    /// bag, slot and item id; the NPC page copies the NPC id with bag and slot set to zero.
    /// </summary>
    public void BagSell_OnClick()
    {
        if (this.itemSellInfoList.Count == 0)
        {
            this.itemSellInfoList.Clear();
            this.UpdateItemSellInfoList();
            this.UpdateUI(true, false);
            return;
        }
        this.SellBagList.Clear();
        bool hasSellItems = false;
        if (this.pageCursor != EReward.NpcSplinter)
        {
            for (int i = 0; i < this.itemSellInfoList.Count; i++)
            {
                // Bag and slot are narrowed to byte, and the item id is read from the bag now
                // rather than when the entry was queued.
                TryItemData item = new TryItemData
                {
                    bagIndex = (byte)this.itemSellInfoList[i].bagIndex,
                    itemIndex = (byte)this.itemSellInfoList[i].itemIndex,
                    itemId = Singleton<Bag>.Inst.GetBagItem(this.itemSellInfoList[i].bagIndex, this.itemSellInfoList[i].itemIndex).itemId,
                    itemNum = this.itemSellInfoList[i].stackCount
                };
                this.SellBagList.Add(item);
                hasSellItems = true;
            }
        }
        else
        {
            for (int j = 0; j < this.itemSellInfoList.Count; j++)
            {
                // The itemIndex of an NPC entry is the NPC id.
                TryItemData item2 = new TryItemData
                {
                    bagIndex = 0,
                    itemIndex = 0,
                    itemId = this.itemSellInfoList[j].itemIndex,
                    itemNum = this.itemSellInfoList[j].stackCount
                };
                this.SellBagList.Add(item2);
                hasSellItems = true;
            }
        }
        if (hasSellItems)
        {
            UIs.OpenUI<UICheckBox>(new object[]
            {
                Text.Get(52997u),
                Text.Get(52998u),
                Text.Get(801u),
                Text.Get(802u),
                string.Empty,
                new UICheckBox.CheckCallback(this.SellDoubleCheck)
            });
        }
        else
        {
            this.Handle_SellItem();
        }
    }

    /// <summary>
    /// Closes the dialog and sends only on Yes.
    /// </summary>
    private void SellDoubleCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>(new object[0]);
        if (result == UICheckBox.ECheckResult.Yes)
        {
            this.Handle_SellItem();
        }
    }

    /// <summary>
    /// Item pages go through Bag.Send_FurnaceItem with the page. The NPC page writes its own
    /// packet: a leading byte 3, the entry count as one byte, then each id and amount. The count
    /// fits in a byte because the queue holds at most 20 entries. SellBagList is cleared after
    /// either send.
    /// </summary>
    private void Handle_SellItem()
    {
        if (this.pageCursor != EReward.NpcSplinter)
        {
            Singleton<Bag>.Inst.Send_FurnaceItem(this.SellBagList, this.pageCursor);
        }
        else
        {
            // sendPacket is a shared static buffer, so it is cleared before writing.
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add((byte)3);
            ClientSocket.sendPacket.Add((byte)this.SellBagList.Count);
            for (int i = 0; i < this.SellBagList.Count; i++)
            {
                ClientSocket.sendPacket.Add(this.SellBagList[i].itemId);
                ClientSocket.sendPacket.Add(this.SellBagList[i].itemNum);
            }
            ClientSocket.Send(6, 61, ClientSocket.sendPacket, true);
        }
        this.SellBagList.Clear();
    }

    /// <summary>
    /// Toggles an NPC entry. If it is not queued, a UICountBox opens with the NPC's furnaceValue
    /// and the coins owned, and it calls AddSellNpc with the chosen count; if it is queued, it is
    /// removed. Clicks without ItemSaveInfo data or with id 0 are ignored.
    /// </summary>
    public void BagNpc_OnClick()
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
        ushort itemIndex = itemSaveInfo.itemIndex;
        if (itemIndex == 0)
        {
            return;
        }
        // Coins are read live here, not taken from the stackCount stored on the widget.
        ushort warriorCoin = Singleton<Warrior>.Inst.GetWarriorCoin(itemIndex);
        if (this.FindSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex) < 0)
        {
            RewardData param = new RewardData(EReward.WarriorCoin, itemIndex, warriorCoin);
            UIs.OpenUI<UICountBox>(new object[]
            {
                Text.Get(52958u),
                Text.Get(52958u),
                Text.Get(52960u),
                Text.Get(52956u) + "{0}" + Text.Get(this.GetFurnaceDataByValue(this.pageCursor).CoinNameId),
                true,
                param,
                (int)Singleton<Data>.Inst.npcData[param.npcId].furnaceValue,
                (int)param.stackCount,
                new UICountBox.EndCallback(this.AddSellNpc),
                itemSaveInfo
            });
        }
        else
        {
            this.RemoveSellNpc(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
        }
    }

    /// <summary>
    /// Item version of BagNpc_OnClick. Unknown ids and items with a furnaceValue of 0 or less are
    /// ignored. Other items open the count box with the bag stack and the item's furnaceValue, or
    /// are removed if already queued.
    /// </summary>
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
        ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
        if (!Singleton<Data>.Inst.itemData.ContainsKey(bagItem.itemId))
        {
            return;
        }
        if (Singleton<Data>.Inst.itemData[bagItem.itemId].furnaceValue <= 0)
        {
            return;
        }
        if (this.FindSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex) < 0)
        {
            RewardData param = new RewardData(EReward.Item, bagItem.itemId, bagItem.stackCount);
            UIs.OpenUI<UICountBox>(new object[]
            {
                Text.Get(52958u),
                Text.Get(52958u),
                Text.Get(52960u),
                Text.Get(52956u) + "{0}" + Text.Get(this.GetFurnaceDataByValue(this.pageCursor).CoinNameId),
                true,
                param,
                (int)Singleton<Data>.Inst.itemData[param.itemId].furnaceValue,
                (int)param.stackCount,
                new UICountBox.EndCallback(this.AddSellItem),
                itemSaveInfo
            });
        }
        else
        {
            this.RemoveSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
        }
    }

    /// <summary>
    /// Redraws the sell panel one fixed update after it starts, and only while the panel is active.
    /// Queue entry i goes to slot i of the kind that matches the page, and the other kind is
    /// hidden. The total is furnaceValue times queued count summed over entries: 15×4 plus 8×10
    /// gives 140.
    /// </summary>
    public IEnumerator UpdateSell()
    {
        yield return new WaitForFixedUpdate();
        if (!this.panel_Sell.gameObject.activeSelf)
        {
            yield break;
        }
        // Summed as a long across all queued entries.
        long totalPrice = 0L;
        for (byte i = 0; i < this.sellItems.Length; i = (byte)(i + 1))
        {
            if (this.pageCursor == EReward.NpcSplinter)
            {
                this.sellItems[(int)i].UpdateWidget(true, 0, 1u, ECompare.Normal, null, null, EGear.Normal, true, 0);
            }
            else if (i < this.itemSellInfoList.Count)
            {
                ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(this.itemSellInfoList[(int)i].bagIndex, this.itemSellInfoList[(int)i].itemIndex);
                // The queued count replaces the fetched stack count, so the price uses what is
                // queued rather than the whole stack.
                itemSaveData.stackCount = this.itemSellInfoList[(int)i].stackCount;
                // Ids absent from itemData add nothing to the total.
                totalPrice += (long)((!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId)) ? 0 : (Singleton<Data>.Inst.itemData[itemSaveData.itemId].furnaceValue * itemSaveData.stackCount));
                this.sellItems[(int)i].UpdateWidget(false, itemSaveData.itemId, (uint)this.itemSellInfoList[(int)i].stackCount, ECompare.Normal, new EventDelegate(new EventDelegate.Callback(this.SellItem_OnClick)), this.itemSellInfoList[(int)i], EGear.Normal, true, 0);
            }
            else
            {
                this.sellItems[(int)i].UpdateWidget(false, 0, 1u, ECompare.Normal, null, null, EGear.Normal, true, 0);
            }
        }
        for (byte i = 0; i < this.sellNpcs.Length; i = (byte)(i + 1))
        {
            if (this.pageCursor != EReward.NpcSplinter)
            {
                this.sellNpcs[(int)i].UpdateWidget(true, 0, 1u, null, null, true);
            }
            else if (i < this.itemSellInfoList.Count)
            {
                ushort npcID = this.itemSellInfoList[(int)i].itemIndex;
                // Entries with NPC id 0 are skipped: they add nothing and their slot is not
                // redrawn.
                if (npcID > 0)
                {
                    totalPrice += (long)(Singleton<Data>.Inst.npcData[npcID].furnaceValue * this.itemSellInfoList[(int)i].stackCount);
                    this.sellNpcs[(int)i].UpdateWidget(false, npcID, (uint)this.itemSellInfoList[(int)i].stackCount, new EventDelegate(new EventDelegate.Callback(this.SellNpc_OnClick)), this.itemSellInfoList[(int)i], true);
                }
            }
            else
            {
                this.sellNpcs[(int)i].UpdateWidget(false, 0, 1u, null, null, true);
            }
        }
        string text;
        // At 20 entries the count is drawn in Text.red through DrawSubText to show the queue is
        // full.
        if (this.itemSellInfoList.Count >= 20)
        {
            text = Text.DrawSubText(Text.Get(52955u), string.Format("({0}/{1})", this.itemSellInfoList.Count, 20), Text.red, " ");
        }
        else
        {
            text = Text.Get(52955u) + string.Format("({0}/{1})", this.itemSellInfoList.Count, 20);
        }
        this.label_SellTitle.text = text;
        // The format text is built as label, then "{0}", then coin name; string.Format then puts
        // totalPrice in place of {0}.
        text = Text.Get(52956u) + "{0}" + Text.Get(this.GetFurnaceDataByValue(this.pageCursor).CoinNameId);
        this.label_SellMoney.text = string.Format(text, totalPrice);
        yield break;
    }

    /// <summary>
    /// Returns the queue position of the entry with this bag and slot pair, or -1. NPC entries use
    /// the NPC id for both.
    /// </summary>
    private int FindSellItem(ushort bagIndex, ushort itemIndex)
    {
        for (int i = 0; i < this.itemSellInfoList.Count; i++)
        {
            if (this.itemSellInfoList[i].bagIndex == bagIndex && this.itemSellInfoList[i].itemIndex == itemIndex)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Count-box callback for items. It ignores counts of zero or less, data that is not
    /// ItemSaveInfo, a full queue (with a message) and entries already queued. It then queues the
    /// count, schedules a sell redraw and updates every bag widget showing that slot.
    /// </summary>
    private void AddSellItem(object data, int count)
    {
        if (count <= 0)
        {
            return;
        }
        if (!(data is ItemSaveInfo))
        {
            return;
        }
        if (this.itemSellInfoList.Count >= 20)
        {
            UIs.AddCenterMessage(Text.Get(52999u));
            return;
        }
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)data;
        if (this.FindSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex) >= 0)
        {
            return;
        }
        this.itemSellInfoList.Add(new ItemSaveInfo(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex, (ushort)count));
        CoroutineMgr.StartCoroutineEx(this.UpdateSell());
        for (int i = 0; i < this.bagItems.GetLength(0); i++)
        {
            for (int j = 0; j < this.bagItems.GetLength(1); j++)
            {
                for (int k = 0; k < this.bagItems[i, j].itemWidgets.Length; k++)
                {
                    if (this.bagItems[i, j].itemWidgets[k].itemSaveInfo != null)
                    {
                        if (this.bagItems[i, j].itemWidgets[k].itemSaveInfo.bagIndex == itemSaveInfo.bagIndex)
                        {
                            if (this.bagItems[i, j].itemWidgets[k].itemSaveInfo.itemIndex == itemSaveInfo.itemIndex)
                            {
                                ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
                                // Remaining stack, floored at 0. Stack 12 with count 5 gives 7;
                                // count 12 gives 0, and the widget is drawn empty but keeps its
                                // itemSaveInfo.
                                ushort remaining = (ushort)Mathf.Max(bagItem.stackCount - count, 0);
                                if (remaining > 0)
                                {
                                    // The widget's own itemSaveInfo stackCount is overwritten with
                                    // the remainder; RemoveSellItem later restores it from the
                                    // bag.
                                    this.bagItems[i, j].itemWidgets[k].itemSaveInfo.stackCount = remaining;
                                    this.bagItems[i, j].itemWidgets[k].UpdateWidget(false, bagItem.itemId, (uint)this.bagItems[i, j].itemWidgets[k].itemSaveInfo.stackCount, Gear.GetCompareInfo(this.currentWarriorIndex, bagItem, true), null, this.bagItems[i, j].itemWidgets[k].itemSaveInfo, EGear.Normal, true, 0);
                                }
                                else
                                {
                                    this.bagItems[i, j].itemWidgets[k].UpdateWidget(false, 0, 0u, ECompare.Normal, null, this.bagItems[i, j].itemWidgets[k].itemSaveInfo, EGear.Normal, true, 0);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops the queued entry for this slot and schedules a sell redraw. Matching bag widgets are
    /// redrawn with the full bag stack and the click handler attached again. Nothing happens if the
    /// slot is not queued.
    /// </summary>
    private void RemoveSellItem(ushort bagIndex, ushort itemIndex)
    {
        int sellIndex = this.FindSellItem(bagIndex, itemIndex);
        if (sellIndex < 0)
        {
            return;
        }
        // The entry is read before RemoveAt, so its pair can still drive the widget search.
        ItemSaveInfo itemSaveInfo = this.itemSellInfoList[sellIndex];
        this.itemSellInfoList.RemoveAt(sellIndex);
        CoroutineMgr.StartCoroutineEx(this.UpdateSell());
        for (int i = 0; i < this.bagItems.GetLength(0); i++)
        {
            for (int j = 0; j < this.bagItems.GetLength(1); j++)
            {
                for (int k = 0; k < this.bagItems[i, j].itemWidgets.Length; k++)
                {
                    if (this.bagItems[i, j].itemWidgets[k].itemSaveInfo != null)
                    {
                        if (this.bagItems[i, j].itemWidgets[k].itemSaveInfo.bagIndex == itemSaveInfo.bagIndex)
                        {
                            if (this.bagItems[i, j].itemWidgets[k].itemSaveInfo.itemIndex == itemSaveInfo.itemIndex)
                            {
                                ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
                                this.bagItems[i, j].itemWidgets[k].itemSaveInfo.stackCount = bagItem.stackCount;
                                this.bagItems[i, j].itemWidgets[k].UpdateWidget(false, bagItem.itemId, (uint)bagItem.stackCount, Gear.GetCompareInfo(this.currentWarriorIndex, bagItem, Singleton<Setting>.Inst.showCompareInfoEnable), new EventDelegate(new EventDelegate.Callback(this.BagItem_OnClick)), this.bagItems[i, j].itemWidgets[k].itemSaveInfo, EGear.Normal, true, 0);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// NPC version of AddSellItem. The remainder is current coins minus the count, so 10 coins with
    /// 4 queued shows 6; at 0 the widget is drawn empty.
    /// </summary>
    private void AddSellNpc(object data, int count)
    {
        if (count <= 0)
        {
            return;
        }
        if (!(data is ItemSaveInfo))
        {
            return;
        }
        if (this.itemSellInfoList.Count >= 20)
        {
            UIs.AddCenterMessage(Text.Get(52999u));
            return;
        }
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)data;
        if (this.FindSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex) >= 0)
        {
            return;
        }
        this.itemSellInfoList.Add(new ItemSaveInfo(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex, (ushort)count));
        CoroutineMgr.StartCoroutineEx(this.UpdateSell());
        for (int i = 0; i < this.bagNPCs.GetLength(0); i++)
        {
            for (int j = 0; j < this.bagNPCs.GetLength(1); j++)
            {
                for (int k = 0; k < this.bagNPCs[i, j].npcWidgets.Length; k++)
                {
                    if (this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo != null)
                    {
                        if (this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo.bagIndex == itemSaveInfo.bagIndex)
                        {
                            if (this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo.itemIndex == itemSaveInfo.itemIndex)
                            {
                                int warriorCoin = (int)Singleton<Warrior>.Inst.GetWarriorCoin(itemSaveInfo.itemIndex);
                                ushort remaining = (ushort)Mathf.Max(warriorCoin - count, 0);
                                if (remaining > 0)
                                {
                                    this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo.stackCount = remaining;
                                    this.bagNPCs[i, j].npcWidgets[k].UpdateWidget(false, itemSaveInfo.itemIndex, (uint)this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo.stackCount, null, this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo, true);
                                }
                                else
                                {
                                    this.bagNPCs[i, j].npcWidgets[k].UpdateWidget(false, 0, 0u, null, this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// NPC version of RemoveSellItem; the widgets get the live coin count back.
    /// </summary>
    private void RemoveSellNpc(ushort bagIndex, ushort itemIndex)
    {
        int sellIndex = this.FindSellItem(bagIndex, itemIndex);
        if (sellIndex < 0)
        {
            return;
        }
        ItemSaveInfo itemSaveInfo = this.itemSellInfoList[sellIndex];
        this.itemSellInfoList.RemoveAt(sellIndex);
        CoroutineMgr.StartCoroutineEx(this.UpdateSell());
        for (int i = 0; i < this.bagNPCs.GetLength(0); i++)
        {
            for (int j = 0; j < this.bagNPCs.GetLength(1); j++)
            {
                for (int k = 0; k < this.bagNPCs[i, j].npcWidgets.Length; k++)
                {
                    if (this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo != null)
                    {
                        if (this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo.bagIndex == itemSaveInfo.bagIndex)
                        {
                            if (this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo.itemIndex == itemSaveInfo.itemIndex)
                            {
                                ushort warriorCoin = Singleton<Warrior>.Inst.GetWarriorCoin(itemSaveInfo.itemIndex);
                                this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo.stackCount = warriorCoin;
                                this.bagNPCs[i, j].npcWidgets[k].UpdateWidget(false, itemSaveInfo.itemIndex, (uint)warriorCoin, new EventDelegate(new EventDelegate.Callback(this.BagNpc_OnClick)), this.bagNPCs[i, j].npcWidgets[k].itemSaveInfo, true);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sell panel item click: removes that entry from the queue and restores its bag widget.
    /// </summary>
    public void SellItem_OnClick()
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
        this.RemoveSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
    }

    /// <summary>
    /// Sell panel NPC click: removes that entry from the queue and restores its bag widget.
    /// </summary>
    public void SellNpc_OnClick()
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
        this.RemoveSellNpc(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
    }

    /// <summary>
    /// Empties the queue, resets the item filter and rebuilds the page from scratch.
    /// </summary>
    public void SellSubmit_OnClick()
    {
        this.itemSellInfoList.Clear();
        Singleton<Item>.Inst.ResetFilter();
        this.UpdateItemSellInfoList();
        this.UpdateUI(true, false);
    }

    /// <summary>
    /// Tab click. triggerInfo holds the boxed byte pageValue set by the tab update callback.
    /// Clicking the current page does nothing; any other page becomes pageCursor and triggers a
    /// full refresh.
    /// </summary>
    public void Function_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        // Unboxed as byte first, matching how the value was stored, then converted to EReward.
        EReward eReward = (EReward)((byte)UIEventTrigger.current.triggerInfo);
        if (this.pageCursor == eReward)
        {
            return;
        }
        this.pageCursor = eReward;
        this.UpdateUI(true, false);
    }

    /// <summary>
    /// Looks up the table entry for a page. The loop keeps the last match, and a fresh default
    /// FurnacePageData is returned when nothing matches.
    /// </summary>
    private FurnacePageData GetFurnaceDataByValue(EReward pageCursor)
    {
        FurnacePageData result = new FurnacePageData();
        for (int i = 0; i < Singleton<Data>.Inst.furnacePageData.Length; i++)
        {
            if ((EReward)Singleton<Data>.Inst.furnacePageData[i].pageValue == pageCursor)
            {
                result = Singleton<Data>.Inst.furnacePageData[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Shows the coin balance for the page: the six furnace pages map to furnaceCoin slots 0 to 5
    /// in case order, and any other value leaves the label unchanged.
    /// </summary>
    public void Set_FurnaceCoin()
    {
        EReward eReward = this.pageCursor;
        switch (eReward)
        {
            case EReward.GearSplinter:
                this.label_HavePrice.text = Singleton<Role>.Inst.furnaceCoin[0].ToString();
                return;
            case EReward.StoneSplinter:
                this.label_HavePrice.text = Singleton<Role>.Inst.furnaceCoin[1].ToString();
                return;
            case EReward.NpcSplinter:
                this.label_HavePrice.text = Singleton<Role>.Inst.furnaceCoin[2].ToString();
                return;
            case EReward.FurnaceCoin1:
                this.label_HavePrice.text = Singleton<Role>.Inst.furnaceCoin[3].ToString();
                return;
            case EReward.FurnaceCoin2:
                this.label_HavePrice.text = Singleton<Role>.Inst.furnaceCoin[4].ToString();
                return;
            case EReward.FurnaceCoin3:
                this.label_HavePrice.text = Singleton<Role>.Inst.furnaceCoin[5].ToString();
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Reads a furnace result packet; a first byte other than 1 is ignored. For 1, a reward-type
    /// byte follows, and for the six furnace rewards a uint amount is read and shown with the
    /// current page's coin name. The view is then rebuilt and both scroll lists return to their
    /// start.
    /// </summary>
    public void FurnaceResult(Packet p)
    {
        byte result = p.Get((byte)0);
        uint amount = 0u;
        switch (result)
        {
            case 0:
                return;
            case 1:
            {
                EReward eReward = (EReward)p.Get((byte)0);
                switch (eReward)
                {
                    case EReward.GearSplinter:
                    case EReward.StoneSplinter:
                    case EReward.NpcSplinter:
                    case EReward.FurnaceCoin1:
                    case EReward.FurnaceCoin2:
                    case EReward.FurnaceCoin3:
                        // The amount is read only for these six reward types; for other types the
                        // packet is not read further.
                        amount = p.Get(0u);
                        UIs.AddCenterMessage(string.Format(Text.Get(52956u) + "{0}" + Text.Get(this.GetFurnaceDataByValue(this.pageCursor).CoinNameId), amount));
                        break;
                }
                this.UpdateUI(true, false);
                this.Set_FurnaceCoin();
                this.UpdateItemSellInfoList();
                this.scrollController_Bag.UpdateTo(0, 0);
                this.scrollController_PageTab.UpdateTo(0, 0);
                return;
            }
            default:
                return;
        }
    }

    /// <summary>
    /// Each frame while the page dots are visible, passes them the page count and the bag scroll's
    /// current page, dataIndex.x. The count uses the same rounding as the bag update callback.
    /// </summary>
    private void Update()
    {
        if (this.pagePoint.gameObject.activeSelf)
        {
            int totalCount = 0;
            if (this.pageCursor != EReward.NpcSplinter)
            {
                totalCount = ((this.itemSaveInfoList.Count != 0) ? ((this.itemSaveInfoList.Count % 20 != 0) ? (this.itemSaveInfoList.Count / 20 + 1) : (this.itemSaveInfoList.Count / 20)) : 1);
                this.pagePoint.Set_Info(totalCount, (int)this.scrollController_Bag.dataIndex.x, this.Reset_PagePoint, false);
            }
            else
            {
                totalCount = ((this.npcSaveInfoList.Count != 0) ? ((this.npcSaveInfoList.Count % 20 != 0) ? (this.npcSaveInfoList.Count / 20 + 1) : (this.npcSaveInfoList.Count / 20)) : 1);
                this.pagePoint.Set_Info(totalCount, (int)this.scrollController_Bag.dataIndex.x, this.Reset_PagePoint, false);
            }
        }
    }

    /// <summary>
    /// Opens the exchange screen on the tab that matches the current page; any other page value
    /// does nothing.
    /// </summary>
    public void FurnaceShop_OnClick()
    {
        EReward eReward = this.pageCursor;
        switch (eReward)
        {
            case EReward.GearSplinter:
                UIs.OpenUI<UIExchange>(new object[]
                {
                    UIExchange.EUIExchangeFunction.Tag13
                });
                return;
            case EReward.StoneSplinter:
                UIs.OpenUI<UIExchange>(new object[]
                {
                    UIExchange.EUIExchangeFunction.Tag14
                });
                return;
            case EReward.NpcSplinter:
                UIs.OpenUI<UIExchange>(new object[]
                {
                    UIExchange.EUIExchangeFunction.Tag15
                });
                return;
            case EReward.FurnaceCoin1:
                UIs.OpenUI<UIExchange>(new object[]
                {
                    UIExchange.EUIExchangeFunction.Tag16
                });
                return;
            case EReward.FurnaceCoin2:
                UIs.OpenUI<UIExchange>(new object[]
                {
                    UIExchange.EUIExchangeFunction.Tag17
                });
                return;
            case EReward.FurnaceCoin3:
                UIs.OpenUI<UIExchange>(new object[]
                {
                    UIExchange.EUIExchangeFunction.Tag18
                });
                return;
            default:
                return;
        }
    }

    public void QA_OnClick()
    {
        UIs.OpenUI<UITutorial>(new object[]
        {
            (ushort)70
        });
    }

    public enum EEnhance : byte
    {
        None,
        One,
        Ten,
        All
    }

    /// <summary>
    /// Cached child components of one tab cell, filled by ScrollContrtoler_TabPage_OnInit.
    /// </summary>
    private class PageTabItem
    {
        public UIEventTrigger eventTrigger;

        public UISprite Sprite_TagItem;

        public UILabel Label_Caption;
    }

    /// <summary>
    /// The 20 item widgets of one bag cell, one per page slot.
    /// </summary>
    private class BagItem
    {
        public UIItemController[] itemWidgets = new UIItemController[20];
    }

    /// <summary>
    /// The 20 NPC widgets of one bag cell, laid out on the same grid as the item widgets.
    /// </summary>
    private class BagNpc
    {
        public UINpcController[] npcWidgets = new UINpcController[20];
    }
}

/*
 * Drives a Unity market window with three tabs: browsing and buying listings, putting bag items up
 * for sale, and managing the player's own listings. OnLoadComplete builds the buy and sell tag
 * trees and binds five scroll lists; each list caches cell controllers in an OnInit callback and
 * then fills one cell per OnUpdate call. Three of the lists draw from lists held by the Market
 * singleton and two draw from the tag trees. OnOpenUI resets Market's current tag numbers, the
 * expand flags and the goods list, and UpdateUI then shows the panels for currentFunction and
 * rebinds the visible lists. Tag clicks store 1-based main, sub and distribution numbers in Market
 * and send requests, which Buy_OnClick, Search_OnClick and AddGoods_OnClick later read back with
 * the selected item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One controller owns all three tabs. currentFunction decides which panels are active, and
/// UpdateBuy, UpdateSell and UpdateSelling return early when their panel is hidden, so switching
/// tabs has to go through UpdateUI to keep panels and lists in step.
/// </summary>
public class UIMarket : UIController {
	/// <summary>
	/// Arrives as the first open parameter and is also set by the tab handlers. UpdateUI,
	/// SetSelcetTagColor and Update_Money compare against it to choose the visible panels, the tab
	/// colors and the money labels.
	/// </summary>
	public enum EUIMarketFunction {
		None,

		// 購買
		Buy,

		// 銷售
		Sell,

		// 已上架
		Selling,
	}

	/// <summary>
	/// UpdateUI passes the numeric value as a 1-based mainNo to SellSubTag_OnClick, which subtracts
	/// 1 to pick an entry of sellSubTagDatas. Gear (1) selects index 0 and Other (2) selects index
	/// 1.
	/// </summary>
	public enum SellType {
		None,

		// 裝備
		Gear,

		// 道具
		Other,

		// 寶石
		Gem,
	}

	// 購買Tag
	public ButtonController sprite_Buy;

	// 販售Tag
	public ButtonController sprite_Sell;

	// 已上架Tag
	public ButtonController sprite_Selling;

	// 購買銀貨
	public UISprite sprite_Silver;

	// 販售銀貨
	public UISprite sprite_SellSilver;

	// 購買金額
	public UILabel label_Money;

	// 販售金額
	public UILabel label_SellMoney;

	// 已上架數量
	public UILabel label_SellingCount;

	// 購買無商品提示
	public UILabel label_Tip;

	// 販售無商品提示
	public UILabel label_SellTip;

	// 搜尋標題
	public UILabel label_SearchCaption;

	// 販售輸入介面手續費
	public UILabel label_SellFee;

	// 搜尋輸入框
	public UIInput input_Search;

	// 購買面板
	public UIPanel panel_Buy;

	// 購買標籤面板
	public UIPanel panel_BuyTag;

	// 販售面板
	public UIPanel panel_Sell;

	// 販售訊息面板
	public UIPanel panel_SellInfo;

	// 販售標籤面板
	public UIPanel panel_SellTag;

	// 已上架物品面板
	public UIPanel panel_Selling;

	/// <summary>
	/// Sell input panel whose item widget, count and price inputs and plus and minus sprites are
	/// driven by UpdateSellInfo and read back by AddGoods_OnClick.
	/// </summary>
	public MarketSellInfoController marketSellInfo;

	private EUIMarketFunction currentFunction;

	/// <summary>
	/// Taken from the third open parameter. Only UpdateUI reads it, in Sell mode, to choose the
	/// initial sell tag.
	/// </summary>
	private SellType currentType;

	public UIScrollController scrollController_Buy;

	public UIScrollController scrollController_BuySubTag;

	public UIScrollView scrollView_BuySubTag;

	public UIScrollController scrollController_Selling;

	public UIScrollController scrollController_SellSubTag;

	public UIScrollController scrollController_Bag;

	/// <summary>
	/// Grids of cell controllers cached by the OnInit callbacks, indexed [line, item] in the same
	/// shape as the pooled GameObjects the scroll controllers hand over. The OnUpdate callbacks
	/// bounds-check against these shapes before writing into them.
	/// </summary>
	private MarketBuyItemController[,] bagItems = null;

	private MarketBuyItemController[,] marketgoodses = null;

	private ButtonController[,] buySubTags = null;

	private ButtonController[,] sellSubTags = null;

	private MarketBuyItemController[,] myGoodses = null;

	/// <summary>
	/// Last clicked listing in the buy list; Buy_OnClick reads its index, item, serial number and
	/// price.
	/// </summary>
	private MarketGoods currentMarketGoods = new MarketGoods();

	/// <summary>
	/// Last clicked own listing; Remove_OnClick reads its index, item id and serial number.
	/// </summary>
	private MyGoods currentMyGoods = new MyGoods();

	/// <summary>
	/// Bag item currently shown in the sell panel. An itemId of 0 makes UpdateSellInfo hide the
	/// panel and show the no-item tip instead.
	/// </summary>
	private MyBagItem currentMyBagItem = new MyBagItem();

	/// <summary>
	/// Shared blank value assigned on every sell tag click, which empties the sell panel.
	/// </summary>
	private MyBagItem emptyMyBagItem = new MyBagItem();

	/// <summary>
	/// Bag item handed in at open time in Sell mode. UpdateUI replays it through BagItem_OnClick so
	/// the sell panel opens with that item selected.
	/// </summary>
	private MyBagItem saveMyBagItem = new MyBagItem();

	/// <summary>
	/// Selected buy tag, stored as 0-based indices. ScrollController_BuySubTag_OnUpdate compares
	/// these against its loop indices to decide which row to highlight.
	/// </summary>
	private SubTagInfo buySubTag_Select = new SubTagInfo();

	/// <summary>
	/// Selected sell tag; only mainNo is used, as a 0-based index.
	/// </summary>
	private SubTagInfo sellSubTag_Select = new SubTagInfo();

	/// <summary>
	/// Role the market state was loaded for. When a different role opens the window, the Market
	/// singleton is reset and own listings are requested again.
	/// </summary>
	private uint roleId = 0;

	/// <summary>
	/// Three-level tree for buying: main tags, their sub tags in items, and distribution tags in
	/// each sub tag's items. Each node's flag marks it as expanded.
	/// </summary>
	public List<MarketItemData> buySubTagDatas = new List<MarketItemData>();

	/// <summary>
	/// Two flat sell tags with no children.
	/// </summary>
	public List<MarketItemData> sellSubTagDatas = new List<MarketItemData>();

	/// <summary>
	/// Set by Search_OnClick and cleared by any buy tag click. While set, the empty-list tip
	/// changes and Update_ScollViewBuy skips refreshes so search results stay on screen.
	/// </summary>
	private bool isSearch = false;

	// 單次販售數量
	private int currentValue = 0;

	// 操作物品時參考的勇者站位
	private ushort currentWarriorIndex = 0;

	// 背包選單
	private byte bag_NowSelect = 0;

	// 市場選單
	private ushort market_NowSelect = 0;

	// 已上架選單
	private byte myGoods_NowSelect = 0;

	/// <summary>
	/// Runs once to build the tag trees, then wires and initializes all five scroll controllers.
	/// Mains 0 to 2 get fixed sub tags (4, 6 and 3). Main index 3 gets an optional gem row first
	/// and then one row per auction page.
	/// </summary>
	protected override void OnLoadComplete() {
		// 販售類
		this.sellSubTagDatas.Add(new MarketItemData(Text.Get(154), 0));
		this.sellSubTagDatas.Add(new MarketItemData(Text.Get(52884), 0));

		// 購買類
		this.buySubTagDatas.Add(new MarketItemData(Text.Get(191), 0));
		this.buySubTagDatas.Add(new MarketItemData(Text.Get(910), 0));
		this.buySubTagDatas.Add(new MarketItemData(Text.Get(920), 0));
		this.buySubTagDatas.Add(new MarketItemData(Text.Get(52884), 0));

		this.buySubTagDatas[0].items.Add(new MarketItemData(Text.Get(42), 0));
		this.buySubTagDatas[0].items.Add(new MarketItemData(Text.Get(43), 0));
		this.buySubTagDatas[0].items.Add(new MarketItemData(Text.Get(44), 0));
		this.buySubTagDatas[0].items.Add(new MarketItemData(Text.Get(45), 0));

		this.buySubTagDatas[1].items.Add(new MarketItemData(Text.Get(186), 0));
		this.buySubTagDatas[1].items.Add(new MarketItemData(Text.Get(187), 0));
		this.buySubTagDatas[1].items.Add(new MarketItemData(Text.Get(189), 0));
		this.buySubTagDatas[1].items.Add(new MarketItemData(Text.Get(188), 0));
		this.buySubTagDatas[1].items.Add(new MarketItemData(Text.Get(192), 0));
		this.buySubTagDatas[1].items.Add(new MarketItemData(Text.Get(190), 0));

		this.buySubTagDatas[2].items.Add(new MarketItemData(Text.Get(194), 0));
		this.buySubTagDatas[2].items.Add(new MarketItemData(Text.Get(193), 0));
		this.buySubTagDatas[2].items.Add(new MarketItemData(Text.Get(195), 0));

        // 寶石
        if (Singleton<Market>.Inst.GetAuctionPageData(0).isOpenSellGem == 1)
        {
            // With gem selling open, the gem row becomes items[0] of main index 3, ahead of the
            // auction pages, and it gets five distribution children. BuySubTag_OnClick depends on
            // this order when it shifts the page index by one. The open flag is read from page 0's
            // data only.
            this.buySubTagDatas[3].items.Add(new MarketItemData(Text.Get(252), 0));

            this.buySubTagDatas[3].items[0].items.Add(new MarketItemData(Text.Get(50982), 0));
            this.buySubTagDatas[3].items[0].items.Add(new MarketItemData(Text.Get(50983), 0));
            this.buySubTagDatas[3].items[0].items.Add(new MarketItemData(Text.Get(50984), 0));
            this.buySubTagDatas[3].items[0].items.Add(new MarketItemData(Text.Get(50985), 0));
            this.buySubTagDatas[3].items[0].items.Add(new MarketItemData(Text.Get(50986), 0));
        }

		// Adds one sub tag per auction page, named from that page's pageName. The loop bound is
		// Data's auctionPageData length, while the entries come from Market.GetAuctionPageData.
		for (int index = 0; index < Singleton<Data>.Inst.auctionPageData.Length; index++) {
			this.buySubTagDatas[3].items.Add(new MarketItemData(Text.Get(Singleton<Market>.Inst.GetAuctionPageData(index).pageName), 0));
		}

		// Only mains 0 to 2 get distribution children, and each of their sub tags receives the
		// same five entries. For example, main 1 ends with 6 sub tags of 5 rows each, while
		// auction page rows have none.
		for (int index = 0; index < 3; index++) {
			for (int i = 0; i < this.buySubTagDatas[index].items.Count; i++) {
				this.buySubTagDatas[index].items[i].items.Add(new MarketItemData(Text.Get(904), 0));
				this.buySubTagDatas[index].items[i].items.Add(new MarketItemData(Text.Get(905), 0));
				this.buySubTagDatas[index].items[i].items.Add(new MarketItemData(Text.Get(906), 0));
				this.buySubTagDatas[index].items[i].items.Add(new MarketItemData(Text.Get(907), 0));
				this.buySubTagDatas[index].items[i].items.Add(new MarketItemData(Text.Get(908), 0));
			}
		}

        // 绑定主页签按键监听事件
        scrollController_BuySubTag.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_BuySubTag_OnInit);
		// Both delegates are assigned before Initialize is called on each controller, so they are
		// in place when it runs.
		scrollController_BuySubTag.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_BuySubTag_OnUpdate);
        scrollController_BuySubTag.Initialize();

        // 绑定販售页签按键监听事件
        scrollController_SellSubTag.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_SellSubTag_OnInit);
		scrollController_SellSubTag.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_SellSubTag_OnUpdate);
		scrollController_SellSubTag.Initialize();

        // 绑定物品选中监听事件
        scrollController_Buy.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_Buy_OnInit);
		scrollController_Buy.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_Buy_OnUpdate);
		scrollController_Buy.Initialize();

		scrollController_Bag.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_Bag_OnInit);
		scrollController_Bag.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_Bag_OnUpdate);
		scrollController_Bag.Initialize();

		scrollController_Selling.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_Selling_OnInit);
		scrollController_Selling.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_Selling_OnUpdate);
		scrollController_Selling.Initialize();
	}

	protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
		// paramList is read by position: [0] is the tab, [1] a bag item to preselect and [2] the
		// sell type. Missing entries fall back to Buy, an empty item and Gear.
		this.currentFunction = paramList.Length >= 1 ? (EUIMarketFunction)paramList[0] : EUIMarketFunction.Buy;
		this.currentMyBagItem = paramList.Length >= 2 ? (MyBagItem)paramList[1] : new MyBagItem();
		this.currentType = paramList.Length >= 3 ? (SellType)paramList[2] : SellType.Gear;
		// Market state is rebuilt when own listings were never requested or another role has
		// logged in. Init_MyGoods is set before the request goes out, so later opens by the same
		// role skip it.
		if ((!Singleton<Market>.Inst.Init_MyGoods) || (this.roleId != Singleton<Role>.Inst.roleId)) {
			Singleton<Market>.Inst.Reset();
			this.roleId = Singleton<Role>.Inst.roleId;
			Singleton<Market>.Inst.Init_MyGoods = true;
			Singleton<Market>.Inst.Send_GetMyGoods();
		}
		// Only Sell mode keeps the passed item; every other mode replaces it with a fresh one.
		if (this.currentFunction == EUIMarketFunction.Sell) {
			this.saveMyBagItem = this.currentMyBagItem;
		} else {
			this.saveMyBagItem = new MyBagItem();
		}
		// Tag selection numbers in Market, every expand flag and the goods list are cleared before
		// UpdateUI. The buy tab therefore opens with collapsed tags and an empty list until a tag
		// is clicked.
		this.SubTabCloseAll();
		this.scrollController_BuySubTag.UpdateTo(0, 0);
		Singleton<Market>.Inst.currentSellNo = 0;
		Singleton<Market>.Inst.currentMainNo = 0;
		Singleton<Market>.Inst.currentSubNo = 0;
		Singleton<Market>.Inst.currentDistribution = 0;
		Singleton<Market>.Inst.current_Other = 0;
		for (int index = 0; index < this.buySubTagDatas.Count; index++) {
			this.buySubTagDatas[index].flag = false;
			for (int i = 0; i < this.buySubTagDatas[index].items.Count; i++) {
				this.buySubTagDatas[index].items[i].flag = false;
				for (int j = 0; j < this.buySubTagDatas[index].items[i].items.Count; j++) {
					this.buySubTagDatas[index].items[i].items[j].flag = false;
				}
			}
		}
		Singleton<Market>.Inst.marketGoodList.Clear();
		this.UpdateUI();
		base.OnOpenUI(callByPrevius, paramList);
	}

	/// <summary>
	/// Caches the MarketBuyItemController of each pooled cell and hides every selection marker.
	/// </summary>
	private void ScrollController_Bag_OnInit(GameObject[,] items) {
		this.bagItems = new MarketBuyItemController[items.GetLength(0), items.GetLength(1)];
		for (int line = 0; line < items.GetLength(0); line++) {
			for (int row = 0; row < items.GetLength(1); row++) {
				this.bagItems[line, row] = items[line, row].GetComponent<MarketBuyItemController>();
				this.bagItems[line, row].sprite_Select.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Binds myBagItemList[dataIndex] to cell [lineIndex, itemIndex]. Out-of-range cell or data
	/// indices, and items missing from itemData, return false without touching the cell. Otherwise
	/// it sets level, kind, icon and back-references, and shows the selection marker when the
	/// item's itemIndex equals bag_NowSelect.
	/// </summary>
	private bool ScrollController_Bag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
		if (lineIndex < 0 || lineIndex >= this.bagItems.GetLength(0)) {
			return false;
		}
		if (itemIndex < 0 || itemIndex >= this.bagItems.GetLength(1)) {
			return false;
		}
		if (!GUtil.CheckIndex<MyBagItem>(Singleton<Market>.Inst.myBagItemList, dataIndex)) {
			return false;
		}
		MyBagItem myBagItem = Singleton<Market>.Inst.myBagItemList[dataIndex];
		if (Singleton<Data>.Inst.itemData.ContainsKey(myBagItem.item.itemId)) {
			this.bagItems[lineIndex, itemIndex].label_Level.text = Singleton<Data>.Inst.itemData[myBagItem.item.itemId].requireLv.ToString();
			this.bagItems[lineIndex, itemIndex].label_Kind.text = Text.Get(Singleton<Data>.Inst.itemData[myBagItem.item.itemId].kindName);
            this.bagItems[lineIndex, itemIndex].item.UpdateWidget(false, myBagItem.item, ECompare.None, null, null, EGear.None, true, 0, 0);
            this.bagItems[lineIndex, itemIndex].myBagItem = myBagItem;
			this.bagItems[lineIndex, itemIndex].itemSaveData = myBagItem.item;
			this.bagItems[lineIndex, itemIndex].sprite_Select.gameObject.SetActive(myBagItem.itemIndex == this.bag_NowSelect);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same caching as the bag grid, applied to the buy list.
	/// </summary>
	private void ScrollController_Buy_OnInit(GameObject[,] items) {
		this.marketgoodses = new MarketBuyItemController[items.GetLength(0), items.GetLength(1)];
		for (int line = 0; line < items.GetLength(0); line++) {
			for (int item = 0; item < items.GetLength(1); item++) {
				this.marketgoodses[line, item] = items[line, item].GetComponent<MarketBuyItemController>();
				this.marketgoodses[line, item].sprite_Select.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Binds marketGoodList[dataIndex] to a cell with seller name, required level, icon and the
	/// price followed by the silver image tag. The marker shows when the listing's index equals
	/// market_NowSelect. The cell keeps references to the MarketGoods and its item.
	/// </summary>
	private bool ScrollController_Buy_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
		if (lineIndex < 0 || lineIndex >= this.marketgoodses.GetLength(0)) {
			return false;
		}
		if (itemIndex < 0 || itemIndex >= this.marketgoodses.GetLength(1)) {
			return false;
		}
		if (!GUtil.CheckIndex<MarketGoods>(Singleton<Market>.Inst.marketGoodList, dataIndex)) {
			return false;
		}
		MarketGoods marketGoods = Singleton<Market>.Inst.marketGoodList[dataIndex];
		if (Singleton<Data>.Inst.itemData.ContainsKey(marketGoods.item.itemId)) {
			this.marketgoodses[lineIndex, itemIndex].label_Name.text = marketGoods.salename;
			this.marketgoodses[lineIndex, itemIndex].label_Level.text = Singleton<Data>.Inst.itemData[marketGoods.item.itemId].requireLv.ToString();
			this.marketgoodses[lineIndex, itemIndex].item.UpdateWidget(false, marketGoods.item, ECompare.None, null, null, EGear.None, true, 0, 0);
			this.marketgoodses[lineIndex, itemIndex].label_Price.pivot = UIWidget.Pivot.Right;
			this.marketgoodses[lineIndex, itemIndex].label_Price.text = marketGoods.price.ToString() + "[img=Silver]";
			this.marketgoodses[lineIndex, itemIndex].label_Price.pivot = UIWidget.Pivot.Left;
			this.marketgoodses[lineIndex, itemIndex].marketGoods = marketGoods;
			this.marketgoodses[lineIndex, itemIndex].itemSaveData = marketGoods.item;
			this.marketgoodses[lineIndex, itemIndex].sprite_Select.gameObject.SetActive(marketGoods.index == this.market_NowSelect);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same caching, applied to the player's own listings.
	/// </summary>
	private void ScrollController_Selling_OnInit(GameObject[,] items) {
		this.myGoodses = new MarketBuyItemController[items.GetLength(0), items.GetLength(1)];
		for (int line = 0; line < items.GetLength(0); line++) {
			for (int item = 0; item < items.GetLength(1); item++) {
				this.myGoodses[line, item] = items[line, item].GetComponent<MarketBuyItemController>();
				this.myGoodses[line, item].sprite_Select.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Binds myGoodList[dataIndex] to a cell. The caption shows the item name, and the name label
	/// shows the listing's hour value followed by text 50958, along with level, price and icon. The
	/// marker follows myGoods_NowSelect.
	/// </summary>
	private bool ScrollController_Selling_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
		if (lineIndex < 0 || lineIndex >= this.myGoodses.GetLength(0)) {
			return false;
		}
		if (itemIndex < 0 || itemIndex >= this.myGoodses.GetLength(1)) {
			return false;
		}
		if (!GUtil.CheckIndex<MyGoods>(Singleton<Market>.Inst.myGoodList, dataIndex)) {
			return false;
		}
		MyGoods myGood = Singleton<Market>.Inst.myGoodList[dataIndex];
		if (Singleton<Data>.Inst.itemData.ContainsKey(myGood.item.itemId)) {
			this.myGoodses[lineIndex, itemIndex].label_Caption.text = Function.GetItemName(myGood.item.itemId, false);
			this.myGoodses[lineIndex, itemIndex].label_Name.text = myGood.hour + Text.Get(50958);
			this.myGoodses[lineIndex, itemIndex].label_Level.text = Singleton<Data>.Inst.itemData[myGood.item.itemId].requireLv.ToString();
			this.myGoodses[lineIndex, itemIndex].label_Price.pivot = UIWidget.Pivot.Right;
			this.myGoodses[lineIndex, itemIndex].label_Price.text = myGood.price.ToString() + "[img=Silver]";
			this.myGoodses[lineIndex, itemIndex].label_Price.pivot = UIWidget.Pivot.Left;
            this.myGoodses[lineIndex, itemIndex].item.UpdateWidget(false, myGood.item, ECompare.None, null, null, EGear.None, true, 0, 0);
            this.myGoodses[lineIndex, itemIndex].myGoods = myGood;
			this.myGoodses[lineIndex, itemIndex].itemSaveData = myGood.item;
			this.myGoodses[lineIndex, itemIndex].sprite_Select.gameObject.SetActive(myGood.index == this.myGoods_NowSelect);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sell tag cells keep their ButtonController on a child named Item, whereas buy tag cells
	/// carry it on the root object.
	/// </summary>
	private void ScrollController_SellSubTag_OnInit(GameObject[,] items) {
		this.sellSubTags = new ButtonController[items.GetLength(0), items.GetLength(1)];
		for (int line = 0; line < items.GetLength(0); line++) {
			for (int row = 0; row < items.GetLength(1); row++) {
				this.sellSubTags[line, row] = items[line, row].transform.FindChild("Item").GetComponent<ButtonController>();
			}
		}
	}

	/// <summary>
	/// Maps a flat row index to a sell tag. The counting loop mirrors the buy tags, but
	/// sellSubTagDatas entries have no children, so the count equals the entry count and row n is
	/// entry n. Each row gets a 1-based mainNo, and the highlight compares it with
	/// sellSubTag_Select.mainNo as a 0-based index.
	/// </summary>
	private bool ScrollController_SellSubTag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
		int totalSubTagCount = 0;
		for (int index = 0; index < this.sellSubTagDatas.Count; index++) {
			totalSubTagCount++;
			if (this.sellSubTagDatas[index].flag) {
				for (int i = 0; i < this.sellSubTagDatas[index].items.Count; i++) {
					totalSubTagCount++;
					if (this.sellSubTagDatas[index].items[i].flag) {
						totalSubTagCount += this.sellSubTagDatas[index].items[i].items.Count;
					}
				}
			}
		}
		if (dataIndex >= 0 && dataIndex < totalSubTagCount) {
			int itemCount = 0;
			for (int index = 0; index < this.sellSubTagDatas.Count; index++) {
				SubTagInfo subTagInfo = new SubTagInfo();
				subTagInfo.mainNo = (byte)(index + 1);
				if (dataIndex == itemCount) {
					this.sellSubTags[lineIndex, itemIndex].gameObject.SetActive(true);
					this.sellSubTags[lineIndex, itemIndex].label_Caption.text = this.sellSubTagDatas[index].name;
					this.sellSubTags[lineIndex, itemIndex].subTagInfo = subTagInfo;
					if (this.sellSubTag_Select.mainNo == (byte)index) {
						this.sellSubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagChoose;
						this.sellSubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextChoose;
					} else {
						this.sellSubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagNotChoose;
						this.sellSubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextNotChoose;
					}
					return true;
				}
				itemCount++;
			}
		}
		// Rows past the end hide their cell, but only when its coordinates fall inside the cached
		// grid.
		if (lineIndex >= 0 && lineIndex < this.sellSubTags.GetLength(0) && itemIndex >= 0 && itemIndex < this.sellSubTags.GetLength(1)) {
			this.sellSubTags[lineIndex, itemIndex].gameObject.SetActive(false);
		}
		return false;
	}

	private void ScrollController_BuySubTag_OnInit(GameObject[,] items) {
		this.buySubTags = new ButtonController[items.GetLength(0), items.GetLength(1)];
		for (int line = 0; line < items.GetLength(0); line++) {
			for (int row = 0; row < items.GetLength(1); row++) {
				this.buySubTags[line, row] = items[line, row].GetComponent<ButtonController>();
			}
		}
	}

	// 這個方法是依據使用者選取了哪項市場商品子標籤
	// 再來設定所有市場子標籤內容的處理邏輯
	private bool ScrollController_BuySubTag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
		// Dragging is enabled only when CheckFlag reports more than 8 visible rows. The tree is
		// flattened in display order: each main row, then, if expanded, each sub row followed by
		// its distribution rows when that sub is expanded. With main 0 and its sub 1 expanded, the
		// order is main0, sub0, sub1, five distributions, sub2, sub3, then mains 1 to 3: 13 rows,
		// where dataIndex 4 is sub1's second distribution.
		this.scrollView_BuySubTag.enabled = this.CheckFlag();
		int totalSubTagCount = 0;
		for (int index = 0; index < this.buySubTagDatas.Count; index++) {
			totalSubTagCount++;
			if (this.buySubTagDatas[index].flag) {
				for (int i = 0; i < this.buySubTagDatas[index].items.Count; i++) {
					totalSubTagCount++;
					if (this.buySubTagDatas[index].items[i].flag) {
						totalSubTagCount += this.buySubTagDatas[index].items[i].items.Count;
					}
				}
			}
		}

		if (dataIndex >= 0 && dataIndex < totalSubTagCount) {
			// The walk advances itemCount once per visible row and returns at the row whose
			// position equals dataIndex.
			int itemCount = 0;
			for (int index = 0; index < this.buySubTagDatas.Count; index++) {

                // subTagInfo carries 1-based numbers and 0 for levels a row does not have. A main
                // row therefore sends only mainNo, and a sub row sends distribution 0.
                SubTagInfo subTagInfo = new SubTagInfo();
				subTagInfo.mainNo = (byte)(index + 1);
				subTagInfo.subNo = 0;
				subTagInfo.distribution = 0;

				// Main rows are unindented and 170 wide. They are highlighted only when they are
				// both selected and expanded.
				if (dataIndex == itemCount) {
					this.buySubTags[lineIndex, itemIndex].gameObject.SetActive(true);
					this.buySubTags[lineIndex, itemIndex].label_Caption.text = this.buySubTagDatas[index].name;
					this.buySubTags[lineIndex, itemIndex].label_Caption.gameObject.transform.localPosition = Vector3.zero;
					this.buySubTags[lineIndex, itemIndex].subTagInfo = subTagInfo;
					if ((this.buySubTag_Select.mainNo == (byte)index) && this.buySubTagDatas[index].flag) {
						this.buySubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagChoose;
						this.buySubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextChoose;
					} else {
						this.buySubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagNotChoose;
						this.buySubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextNotChoose;
					}
					this.buySubTags[lineIndex, itemIndex].sprite_BG.width = 170;
					return true;
				}
				itemCount++;
				if (this.buySubTagDatas[index].flag) {
					for (int i = 0; i < this.buySubTagDatas[index].items.Count; i++) {

                        subTagInfo.subNo = (byte)(i + 1);
						subTagInfo.distribution = 0;

						// Sub rows are shifted 10 to the right and are 150 wide.
						if (dataIndex == itemCount) {
							this.buySubTags[lineIndex, itemIndex].gameObject.SetActive(true);
							this.buySubTags[lineIndex, itemIndex].label_Caption.text = this.buySubTagDatas[index].items[i].name;
							this.buySubTags[lineIndex, itemIndex].label_Caption.gameObject.transform.localPosition = new Vector3(10, 0, 0);
							this.buySubTags[lineIndex, itemIndex].subTagInfo = subTagInfo;
							if ((this.buySubTag_Select.mainNo == (byte)index) && (this.buySubTag_Select.subNo == (byte)i) && this.buySubTagDatas[index].items[i].flag) {
								this.buySubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagChoose;
								this.buySubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextChoose;
							} else {
								this.buySubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagNotChoose;
								this.buySubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextNotChoose;
							}
							this.buySubTags[lineIndex, itemIndex].sprite_BG.width = 150;
							return true;
						}
						itemCount++;
						if (this.buySubTagDatas[index].items[i].flag) {
							for (int j = 0; j < this.buySubTagDatas[index].items[i].items.Count; j++) {

                                subTagInfo.distribution = (byte)(j + 1);
								// Distribution rows are shifted 20 and are 130 wide. Their
								// highlight checks no flag and requires all three selected indices
								// to match.
								if (dataIndex == itemCount) {
									this.buySubTags[lineIndex, itemIndex].gameObject.SetActive(true);
									this.buySubTags[lineIndex, itemIndex].label_Caption.text = this.buySubTagDatas[index].items[i].items[j].name;
									this.buySubTags[lineIndex, itemIndex].label_Caption.gameObject.transform.localPosition = new Vector3(20, 0, 0);
									this.buySubTags[lineIndex, itemIndex].subTagInfo = subTagInfo;
									if ((this.buySubTag_Select.mainNo == (byte)index) && (this.buySubTag_Select.subNo == (byte)i) && (this.buySubTag_Select.distribution == (byte)j)) {
										this.buySubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagChoose;
										this.buySubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextChoose;
									} else {
										this.buySubTags[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_TagNotChoose;
										this.buySubTags[lineIndex, itemIndex].label_Caption.color = Consts.Unity_Color_TextNotChoose;
									}
									this.buySubTags[lineIndex, itemIndex].sprite_BG.width = 130;
									return true;
								}
								itemCount++;
							}
						}
					}
				}
			}
		}

		if (lineIndex >= 0 && lineIndex < this.buySubTags.GetLength(0) && itemIndex >= 0 && itemIndex < this.buySubTags.GetLength(1)) {
			this.buySubTags[lineIndex, itemIndex].gameObject.SetActive(false);
		}
		return false;
	}

	/// <summary>
	/// Collapses only the main tags; sub tag flags keep their values.
	/// </summary>
	private void SubTabCloseAll() {
		for (int index = 0; index < this.buySubTagDatas.Count; index++) {
			this.buySubTagDatas[index].flag = false;
		}
	}

	/// <summary>
	/// Shows the two panels of the buy or sell tab, or the listed panel, recolors the top tabs,
	/// rebuilds the bag list for currentSellNo and calls every list update. Hidden panels return
	/// early, so only the active tab is rebound. In Sell mode it then selects the tag for
	/// currentType and replays saveMyBagItem. That replay must come after SellSubTag_OnClick,
	/// because that call clears the selected bag item.
	/// </summary>
	private void UpdateUI() {
		this.panel_Buy.gameObject.SetActive(this.currentFunction == EUIMarketFunction.Buy);
		this.panel_BuyTag.gameObject.SetActive(this.currentFunction == EUIMarketFunction.Buy);
		this.panel_Sell.gameObject.SetActive(this.currentFunction == EUIMarketFunction.Sell);
		this.panel_SellTag.gameObject.SetActive(this.currentFunction == EUIMarketFunction.Sell);
		this.panel_Selling.gameObject.SetActive(this.currentFunction == EUIMarketFunction.Selling);

		this.SetSelcetTagColor();

		Singleton<Market>.Inst.Refresh_MyBagItemList(Singleton<Market>.Inst.currentSellNo);
		this.UpdateBuy(true);
		this.UpdateSell(true);
		this.UpdateSellInfo();
		this.Update_Money();
		this.UpdateSelling(true);

		if (this.currentFunction == EUIMarketFunction.Sell) {
			SubTagInfo subTagInfo = new SubTagInfo();
			subTagInfo.mainNo = (byte)this.currentType;
			this.SellSubTag_OnClick(subTagInfo);
			this.BagItem_OnClick(this.saveMyBagItem);
		}
	}

	/// <summary>
	/// The empty tip reads text 927 after the search caption while searching, and text 903
	/// otherwise. When init is true the list scrolls back to the top with UpdateTo(0, 0); when
	/// false it only refreshes in place.
	/// </summary>
	public void UpdateBuy(bool init) {
		if (!this.panel_Buy.gameObject.activeSelf) {
			return;
		}
		this.label_Tip.gameObject.SetActive(Singleton<Market>.Inst.marketGoodList.Count == 0);
		if (Singleton<Market>.Inst.marketGoodList.Count == 0) {
			if (this.isSearch) {
				this.label_Tip.text = string.Format("{0}{1}", this.label_SearchCaption.text, Text.Get(927));
			} else {
				this.label_Tip.text = Text.Get(903);
			}
		}
		if (init) {
			this.scrollController_Buy.UpdateTo(0, 0);
		} else {
			this.scrollController_Buy.Refresh();
		}
		// Market's 1-based currentMainNo and currentSubNo are shifted to 0-based here, so an unset
		// 0 becomes -1 and gives an empty caption. The caption also needs both the main and the
		// sub tag to be expanded.
		int mainNo = Singleton<Market>.Inst.currentMainNo - 1;
		if (GUtil.CheckIndex<MarketItemData>(this.buySubTagDatas, mainNo)) {
			int subNo = Singleton<Market>.Inst.currentSubNo - 1;
			if (GUtil.CheckIndex<MarketItemData>(this.buySubTagDatas[mainNo].items, subNo)) {
				if (this.buySubTagDatas[mainNo].items[subNo].flag && this.buySubTagDatas[mainNo].flag) {
					this.label_SearchCaption.text = string.Format(Text.Get(899), this.buySubTagDatas[mainNo].items[subNo].name);
				} else {
					this.label_SearchCaption.text = string.Empty;
				}
			} else {
				this.label_SearchCaption.text = string.Empty;
			}
		} else {
			this.label_SearchCaption.text = string.Empty;
		}
	}

	public void UpdateSellInfo() {
		// The info panel shows in Sell mode when an item is selected (nonzero itemId), and the tip
		// shows when none is.
		this.panel_SellInfo.gameObject.SetActive(this.currentFunction == EUIMarketFunction.Sell && this.currentMyBagItem.item.itemId != 0);
		this.label_SellTip.gameObject.SetActive(this.currentFunction == EUIMarketFunction.Sell && this.currentMyBagItem.item.itemId == 0);
		if (!this.panel_SellInfo.gameObject.activeSelf) {
			return;
		}
		this.marketSellInfo.item.UpdateWidget(false, this.currentMyBagItem.item, ECompare.None, null, null, EGear.None, true, 0, 0);
		// Each call writes currentValue into the count input and empties the price input, so Inc,
		// Dec and count edits also clear any typed price.
		this.marketSellInfo.input_Count.value = this.currentValue.ToString();
		this.marketSellInfo.input_Price.value = string.Empty;
		if (!Singleton<Data>.Inst.itemData.ContainsKey(this.currentMyBagItem.item.itemId)) {
			return;
		}
		// The plus and minus buttons appear only for stacks larger than 1. Items absent from
		// itemData return before these and before the fee label is set.
		this.marketSellInfo.sprite_Inc.gameObject.SetActive(this.currentMyBagItem.item.stackCount > 1);
		this.marketSellInfo.sprite_Dec.gameObject.SetActive(this.currentMyBagItem.item.stackCount > 1);
		this.label_SellFee.pivot = UIWidget.Pivot.Right;
		this.label_SellFee.text = Text.Get(941) + "[img=Silver]";
		this.label_SellFee.pivot = UIWidget.Pivot.Left;
	}

	/// <summary>
	/// When init is true the bag list is rebound from the top; when false it keeps its scroll
	/// position.
	/// </summary>
	public void UpdateSell(bool init) {
		if (!this.panel_Sell.gameObject.activeSelf) {
			return;
		}
		if (init) {
			this.scrollController_Bag.UpdateTo(0, 0);
		} else {
			this.scrollController_Bag.Refresh();
		}
	}

	public void UpdateSelling(bool init) {
		if (!this.panel_Selling.gameObject.activeSelf) {
			return;
		}
		// Shows the listing count against the cap of 20 that AddGoods_OnClick also enforces.
		this.label_SellingCount.text = string.Format("{0}/{1}", Singleton<Market>.Inst.myGoods.Count, 20);
		if (init) {
			this.scrollController_Selling.UpdateTo(0, 0);
		} else {
			this.scrollController_Selling.Refresh();
		}
	}

	/// <summary>
	/// Counts visible buy tag rows the same way ScrollController_BuySubTag_OnUpdate does and
	/// reports whether there are more than 8. Four collapsed mains give 4 (false); expanding main 1
	/// with its 6 subs gives 10 (true). Callers use it to enable dragging and to choose between
	/// Refresh, which keeps position, and UpdateTo(0, 0).
	/// </summary>
	private bool CheckFlag() {
		int totalSubTagCount = this.buySubTagDatas.Count;
		for (int index = 0; index < this.buySubTagDatas.Count; index++) {
			if (this.buySubTagDatas[index].flag) {
				totalSubTagCount += this.buySubTagDatas[index].items.Count;
				for (int i = 0; i < this.buySubTagDatas[index].items.Count; i++) {
					if (this.buySubTagDatas[index].items[i].flag) {
						totalSubTagCount += this.buySubTagDatas[index].items[i].items.Count;
					}
				}
			}
		}

		return totalSubTagCount > 8;
	}

	public void BuyTag_OnClick() {
		this.currentFunction = EUIMarketFunction.Buy;

        // The tag list resets to the top before UpdateUI redraws; expand flags stay as they were.
        this.scrollController_BuySubTag.UpdateTo(0, 0);
        this.UpdateUI();
	}

	public void SellTag_OnClick() {
		this.currentFunction = EUIMarketFunction.Sell;

        this.scrollController_SellSubTag.UpdateTo(0, 0);
        this.UpdateUI();
	}

	public void SellingTag_OnClick() {
		this.currentFunction = EUIMarketFunction.Selling;
		// Own listings are requested again each time this tab opens, and the redraw uses whatever
		// data Market holds at that moment.
		Singleton<Market>.Inst.Send_GetMyGoods();
		this.UpdateUI();
	}

	public void SellSubTag_OnClick(SubTagInfo subTagInfo) {
		// Clears the chosen bag item and the selection markers first, then stores the 0-based tag
		// index.
		this.currentMyBagItem = this.emptyMyBagItem;
		this.UpdateSellInfo();
		this.ResetNowSelect();

		int mainNo = subTagInfo.mainNo - 1;
		this.sellSubTag_Select.mainNo = (byte)mainNo;
		// currentSellNo changes only for an index inside sellSubTagDatas. For example, mainNo 1
		// gives index 0, while an index outside the list leaves currentSellNo as it was.
		if (GUtil.CheckIndex<MarketItemData>(this.sellSubTagDatas, mainNo)) {
			Singleton<Market>.Inst.currentSellNo = (byte)mainNo;
		}

		// When currentSellNo is 2, the bag list is rebuilt only while the Bag singleton's
		// lockUpdateUI is false. Any other value rebuilds it unconditionally.
		if (Singleton<Market>.Inst.currentSellNo == 2)
		{
			if (!Singleton<Bag>.Inst.lockUpdateUI)
			{
				Singleton<Market>.Inst.Refresh_MyBagItemList(Singleton<Market>.Inst.currentSellNo);
				this.UpdateSell(true);
			}
		}
		else
		{
			Singleton<Market>.Inst.Refresh_MyBagItemList(Singleton<Market>.Inst.currentSellNo);
			this.UpdateSell(true);
		}

		this.scrollController_SellSubTag.Refresh();
	}

	/// <summary>
	/// Handles clicks on all three row levels. subTagInfo numbers are 1-based, so after subtracting
	/// 1 a value of -1 marks a level the clicked row does not have. The selection is stored before
	/// any branching, and a negative distribution is stored as 0.
	/// </summary>
	public void BuySubTag_OnClick(SubTagInfo subTagInfo) {
		this.isSearch = false;
		this.ResetNowSelect();

        int mainNo = subTagInfo.mainNo - 1;
		int subNo = subTagInfo.subNo - 1;
		int distribution = subTagInfo.distribution - 1;
        this.buySubTag_Select.mainNo = (byte)mainNo;
		this.buySubTag_Select.subNo = (byte)subNo;
		this.buySubTag_Select.distribution = distribution < 0 ? (byte)0 : (byte)distribution;

        // No distribution means a main or sub row was clicked. A sub row toggles its flag;
        // collapsing it refreshes the buy list and stops, while expanding falls through to request
        // goods. A main row toggles its flag and stops without a request. An invalid mainNo only
        // refreshes the tag list. Refresh keeps the scroll position while more than 8 rows are
        // visible; otherwise the list resets to the top.
        if (distribution < 0) {
			if (GUtil.CheckIndex<MarketItemData>(this.buySubTagDatas, mainNo)) {
				if (GUtil.CheckIndex<MarketItemData>(this.buySubTagDatas[mainNo].items, subNo)) {
					this.buySubTagDatas[mainNo].items[subNo].flag = !this.buySubTagDatas[mainNo].items[subNo].flag;

					// 这里需要根据当前市场子标签中经过用户选中主页签和二级页签得来的item总数来判断是否
					// 需要重新加载市场子标签数据
					if (this.CheckFlag()) {
						this.scrollController_BuySubTag.Refresh();
					} else {
						this.scrollController_BuySubTag.UpdateTo(0, 0);
					}
					if (!this.buySubTagDatas[mainNo].items[subNo].flag) {
						this.UpdateBuy(false);
						return;
					}
				} else {
					this.buySubTagDatas[mainNo].flag = !this.buySubTagDatas[mainNo].flag;

					if (this.CheckFlag()) {
						this.scrollController_BuySubTag.Refresh();
					} else {
						this.scrollController_BuySubTag.UpdateTo(0, 0);
					}
					this.UpdateBuy(false);
					return;
				}
			} else {
				this.scrollController_BuySubTag.Refresh();
				return;
			}
		}

		// From here on a request is made, with Market's current numbers stored 1-based.
		Singleton<Market>.Inst.currentMainNo = (byte)(mainNo + 1);
		Singleton<Market>.Inst.currentSubNo = (byte)(subNo + 1);
		// Main 4 holds the gem row and the auction pages. With gem selling open, the gem row is
		// sub 1 and uses the clicked distribution, or 1 if none was clicked. Clicking the row with
		// subNo 3 (index 2) reads page index 1, because items[0] is the gem row.
		if (Singleton<Market>.Inst.currentMainNo == 4) {
            // 寶石
			if (Singleton<Market>.Inst.GetAuctionPageData(0).isOpenSellGem == 1 && Singleton<Market>.Inst.currentSubNo == 1) {
                if (distribution < 0) {
					Singleton<Market>.Inst.currentDistribution = 1;
				} else {
					Singleton<Market>.Inst.currentDistribution = (byte)(distribution + 1);
				}
			} else {
				// Page rows set current_Other to the page's groups and fix sub 2 and distribution
				// 1, the same numbers AddGoods_OnClick sends for main 4, sub 2.
				Singleton<Market>.Inst.current_Other = Singleton<Market>.Inst.GetAuctionPageData(Singleton<Market>.Inst.GetAuctionPageData(0).isOpenSellGem == 1 ? (subNo - 1) : subNo).groups;
				Singleton<Market>.Inst.currentSubNo = 2;
				Singleton<Market>.Inst.currentDistribution = 1;
			}
		} else {
			// 依玩家等級取得區間
			if (distribution < 0) {
				// Other mains with no chosen distribution use the range Market.Distribution
				// returns for the player's level. That value is shifted to 0-based here and back
				// to 1-based on the next line.
				distribution = Singleton<Market>.Inst.Distribution(Singleton<Role>.Inst.roleData.level) - 1;
			}
			Singleton<Market>.Inst.currentDistribution = (byte)(distribution + 1);
		}
		// The request goes out with the stored numbers, and the tag list is refreshed so the
		// highlight follows the new selection.
		Singleton<Market>.Inst.Send_OpenMarketGoods(Singleton<Market>.Inst.currentMainNo, Singleton<Market>.Inst.currentSubNo, Singleton<Market>.Inst.currentDistribution);
		this.scrollController_BuySubTag.Refresh();
	}

	public void MarketGoods_OnClick(MarketGoods marketGoods) {
		this.currentMarketGoods = marketGoods;
		// Moves the selection marker to this listing's index and redraws the buy list in place.
		this.market_NowSelect = marketGoods.index;
		this.UpdateBuy(false);
		this.scrollController_Buy.Refresh();
	}

	public void BagItem_OnClick(MyBagItem myBagItem) {
		this.currentMyBagItem = myBagItem;
		this.bag_NowSelect = myBagItem.itemIndex;
		// Selecting a bag item resets the sell count to 1 before the sell panel is filled.
		this.currentValue = 1;
		this.UpdateSellInfo();
		this.scrollController_Bag.Refresh();
	}

	public void MyGoods_OnClick(MyGoods myGoods) {
		this.currentMyGoods = myGoods;
		// Remembers the listing for Remove_OnClick and moves the marker.
		this.myGoods_NowSelect = myGoods.index;
		this.UpdateSelling(false);
		this.scrollController_Selling.Refresh();
	}

	public void Buy_OnClick() {
		// Checks run in order: VIP level at least 2; the selected listing still present in
		// Market's marketGoods under the current main, sub, distribution and its index; a seller
		// name different from the player's; and enough money for the price. Only then is the buy
		// sent.
		if (Singleton<Role>.Inst.roleData.vip < 2) {
			Singleton<Item>.Inst.CheckVipRights(2, true);
			return;
		}
		if (!Singleton<Market>.Inst.marketGoods.ContainsKey(Singleton<Market>.Inst.currentMainNo) ||
			!Singleton<Market>.Inst.marketGoods[Singleton<Market>.Inst.currentMainNo].ContainsKey(Singleton<Market>.Inst.currentSubNo) ||
			!Singleton<Market>.Inst.marketGoods[Singleton<Market>.Inst.currentMainNo][Singleton<Market>.Inst.currentSubNo].ContainsKey(Singleton<Market>.Inst.currentDistribution) ||
			!Singleton<Market>.Inst.marketGoods[Singleton<Market>.Inst.currentMainNo][Singleton<Market>.Inst.currentSubNo][Singleton<Market>.Inst.currentDistribution].ContainsKey(this.currentMarketGoods.index))
			return;

        if (currentMarketGoods.salename == Singleton<Stage>.Inst.player.appearance.name) {
            UIs.AddCenterMessage("不能購買自己的商品");
            return;
        }

		ushort itemId = this.currentMarketGoods.item.itemId;
		uint serialNo = this.currentMarketGoods.serialNo;
		uint price = this.currentMarketGoods.price;
		if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)price, true, null)) {
			return;
		}
		Singleton<Market>.Inst.Send_BuyGoods(Singleton<Market>.Inst.currentMainNo, Singleton<Market>.Inst.currentSubNo, Singleton<Market>.Inst.currentDistribution, this.currentMarketGoods.index, itemId, serialNo, price);
	}

	public void Search_OnClick() {
		// Empty input does nothing. Otherwise the search runs over Market's current tag numbers
		// and the list is rebound from the top.
		if (string.IsNullOrEmpty(this.input_Search.value)) {
			return;
		}
		this.isSearch = true;
		string search = this.input_Search.value;
		Singleton<Market>.Inst.Search_MarketGoodList(Singleton<Market>.Inst.currentMainNo, Singleton<Market>.Inst.currentSubNo, Singleton<Market>.Inst.currentDistribution, search);
		this.UpdateBuy(true);
	}

	// 單次販售數量加
	public void Inc_OnClick() {
		// Stops at stackCount; with a stack of 5, a count of 4 becomes 5 and further clicks do
		// nothing.
		if (this.currentValue >= this.currentMyBagItem.item.stackCount) {
			return;
		}
		this.currentValue = Mathf.Min(this.currentValue + 1, this.currentMyBagItem.item.stackCount);
		this.UpdateSellInfo();
	}

	// 單次販售數量減
	public void Dec_OnClick() {
		// A count already at 0 stays 0. Otherwise it drops by one but never below 1, so 1 stays 1
		// and 3 becomes 2.
		if (this.currentValue <= 0) {
			return;
		}
		this.currentValue = Mathf.Max(this.currentValue - 1, 1);
		this.UpdateSellInfo();
	}

	public void Input_OnChange() {
		// The typed count is parsed and clamped to 1..stackCount, so typing 99 with a stack of 10
		// gives 10. UpdateSellInfo then writes the clamped value back into the input.
		this.currentValue = Mathf.Clamp(StringUtil.ToInt(this.marketSellInfo.input_Count.value), 1, this.currentMyBagItem.item.stackCount);
		this.UpdateSellInfo();
	}

	public void Close_OnClick() {
		// Sends the close message before closing the window, and resets the selection markers for
		// the next open.
		Singleton<Market>.Inst.Send_CloseMarket();
		this.ResetNowSelect();
		UIs.CloseUI<UIMarket>();
	}

	public void Update_Money() {
		// Both labels show the same role money. The buy-side pair is visible only on the Buy tab
		// and the sell-side pair only on the Selling tab, so neither shows on Sell.
		this.sprite_Silver.gameObject.SetActive(GUtil.In<EUIMarketFunction>(this.currentFunction, new EUIMarketFunction[] {
			EUIMarketFunction.Buy
		}));
		this.label_Money.gameObject.SetActive(GUtil.In<EUIMarketFunction>(this.currentFunction, new EUIMarketFunction[] {
			EUIMarketFunction.Buy
		}));
		this.label_Money.text = Singleton<Role>.Inst.roleData.money.ToString();
		this.sprite_SellSilver.gameObject.SetActive(GUtil.In<EUIMarketFunction>(this.currentFunction, new EUIMarketFunction[] {
			EUIMarketFunction.Selling
		}));
		this.label_SellMoney.gameObject.SetActive(GUtil.In<EUIMarketFunction>(this.currentFunction, new EUIMarketFunction[] {
			EUIMarketFunction.Selling
		}));
		this.label_SellMoney.text = Singleton<Role>.Inst.roleData.money.ToString();
	}

	public void Update_ScollViewBag() {
		// Public refresh hooks like this one pass init as false, so lists keep their scroll
		// position.
		this.UpdateSell(false);
		this.UpdateSellInfo();
	}

	public void Update_ScollViewSelling() {
		this.UpdateSelling(false);
	}

	public void Update_ScollViewBuy() {
		if (!this.panel_Buy.gameObject.activeSelf) {
			return;
		}
		// Skipped while search results are shown, so they are not replaced by the tag's full list.
		if (this.isSearch) {
			return;
		}
		this.UpdateBuy(false);
	}

	public void AddGoods_OnClick() {
		// Listing requires VIP level 2 and at least 5000 money. With less money, a dialog offers
		// GotoMoneyTree as its callback.
		if (Singleton<Role>.Inst.roleData.vip < 2) {
			Singleton<Item>.Inst.CheckVipRights(2, true);
			return;
		}
		if (Singleton<Role>.Inst.roleData.money < 5000u) {
			UIs.OpenWaitUI<UICheckBox>(new object[] {
				Text.Get(50525),
				Text.Get(52203),
				Text.Get(801),
				Text.Get(802),
				string.Empty,
				new UICheckBox.CheckCallback(this.GotoMoneyTree)
			});
			return;
		}
		// Gems and other items differ mainly in lookup: gems are found in gemBags by bag index and
		// itemId, other items in bags by bag index and slot.
		if (ItemUtil.IsGem(this.currentMyBagItem.item)) {
			EGemBag bagIndex = (EGemBag)this.currentMyBagItem.bagIndex;
			byte itemIndex = this.currentMyBagItem.itemIndex;
			ushort itemId = this.currentMyBagItem.item.itemId;
			if (!Singleton<Bag>.Inst.gemBags.ContainsKey(bagIndex) ||
				!Singleton<Bag>.Inst.gemBags[bagIndex].ContainsKey(itemId) ||
				!Singleton<Data>.Inst.itemData.ContainsKey(itemId))
				return;
			byte mainNo = MarketUtil.MainNo(Singleton<Data>.Inst.itemData[itemId]);
			byte subNo = MarketUtil.SubNo(Singleton<Data>.Inst.itemData[itemId]);
			byte distribution = MarketUtil.Distribution(Singleton<Data>.Inst.itemData[itemId]);
			double num = 0.0;
			double.TryParse(this.marketSellInfo.input_Price.value, out num);
			int num2 = 0;
			int.TryParse(this.marketSellInfo.input_Count.value, out num2);
			// An unparsable price stays 0 and is rejected like 0, which also clears the field.
			// Accepted prices are truncated when cast, so 12.7 is sent as 12.
			if (num == 0.0 || num > 999999999.0) {
				this.marketSellInfo.input_Price.value = string.Empty;
				UIs.AddCenterMessage(Text.Get(52237));
				return;
			}
			// An unparsable count also parses to 0 and is rejected, through a dialog instead of a
			// center message.
			if (num2 == 0) {
				UIs.OpenWaitUI<UICheckBox>(new object[] {
					Text.Get(953),
					"數量不對",
					Text.Get(801)
				});
				return;
			}
			// At most 20 listings may exist; the check runs after the item and input checks.
			if (Singleton<Market>.Inst.myGoods.Count >= 20) {
				UIs.AddCenterMessage(Text.Get(916));
				return;
			}
			Singleton<Market>.Inst.Send_AddMyGoods(itemId, (byte)bagIndex, itemIndex, mainNo, subNo, distribution, (int)num, num2);
			this.currentMyBagItem = new MyBagItem();
		} else {
			byte bagIndex = this.currentMyBagItem.bagIndex;
			byte itemIndex = this.currentMyBagItem.itemIndex;
			ushort itemId = this.currentMyBagItem.item.itemId;
			if (!Singleton<Bag>.Inst.bags.ContainsKey(bagIndex) ||
				!Singleton<Bag>.Inst.bags[bagIndex].ContainsKey(itemIndex) ||
				!Singleton<Data>.Inst.itemData.ContainsKey(itemId))
				return;
			byte mainNo = MarketUtil.MainNo(Singleton<Data>.Inst.itemData[itemId]);
			byte subNo = MarketUtil.SubNo(Singleton<Data>.Inst.itemData[itemId]);
			// Items in main 4, sub 2 always use distribution 1, matching the numbers
			// BuySubTag_OnClick requests for auction page rows.
			byte distribution = mainNo == 4 && subNo == 2 ? (byte)1 : MarketUtil.Distribution(Singleton<Data>.Inst.itemData[itemId]);

			double num = 0.0;
			double.TryParse(this.marketSellInfo.input_Price.value, out num);
			int num2 = 0;
			int.TryParse(this.marketSellInfo.input_Count.value, out num2);
			if (num == 0.0 || num > 999999999.0) {
				this.marketSellInfo.input_Price.value = string.Empty;
				UIs.AddCenterMessage(Text.Get(52237));
				return;
			}
			if (num2 == 0) {
				UIs.OpenWaitUI<UICheckBox>(new object[] {
					Text.Get(953),
					"數量不對",
					Text.Get(801)
				});
				return;
			}
			if (Singleton<Market>.Inst.myGoods.Count >= 20) {
				UIs.AddCenterMessage(Text.Get(916));
				return;
			}
			Singleton<Market>.Inst.Send_AddMyGoods(itemId, bagIndex, itemIndex, mainNo, subNo, distribution, (int)num, num2);
			this.currentMyBagItem = new MyBagItem();
		}
	}

	private void ResetNowSelect() {
		// Zero is the reset value for all three markers; this runs on tag clicks and on close.
		this.bag_NowSelect = 0;
		this.market_NowSelect = 0;
		this.myGoods_NowSelect = 0;
	}

    // 遊戲幣不足時
    public void GotoMoneyTree(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Callback from the low-money dialog. The dialog closes on any answer, and the money tree
        // tab opens only on Yes.
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.Yes)
        {
            UIs.OpenUI<UILoginAward>(UILoginAward.eTab.MoneyTree);
        }
    }

    // item
    public void Hint_OnClick(ItemSaveData itemSaveData)
    {
        // The hint UI receives one dictionary parameter. The gearKind lookup indexes itemData
        // directly, so the item id must be present there. currentWarriorIndex is not assigned
        // anywhere in this class, so it passes its initial 0.
        object[] ItemHint = { new Dictionary<string, object>() {
            { "itemSaveData", itemSaveData },
            { "warriorIndex", this.currentWarriorIndex },
            { "gearKind", ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]) },
            { "hintFrom", EHintFrom.Auction }
        } };
        UIs.OpenUI<UIItemHint>(ItemHint);
    }

    // 主标签颜色设置
    public void SetSelcetTagColor()
    {
        // Each top tab is colored as chosen only when it matches currentFunction; the text colors
        // follow the same rule.
        this.sprite_Buy.sprite_BG.color = this.currentFunction == EUIMarketFunction.Buy ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        this.sprite_Sell.sprite_BG.color = this.currentFunction == EUIMarketFunction.Sell ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        this.sprite_Selling.sprite_BG.color = this.currentFunction == EUIMarketFunction.Selling ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;

        this.sprite_Buy.label_Caption.color = this.currentFunction == EUIMarketFunction.Buy ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        this.sprite_Sell.label_Caption.color = this.currentFunction == EUIMarketFunction.Sell ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        this.sprite_Selling.label_Caption.color = this.currentFunction == EUIMarketFunction.Selling ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
    }

    // 下架
    public void Remove_OnClick() {
		// Needs VIP level 2 and a selected listing still present in Market's myGoods. The
		// listing's index, item id and serial number are sent.
		if (Singleton<Role>.Inst.roleData.vip < 2) {
			Singleton<Item>.Inst.CheckVipRights(2, true);
			return;
		}
		if (!Singleton<Market>.Inst.myGoods.ContainsKey(this.currentMyGoods.index)) {
			return;
		}
		Singleton<Market>.Inst.Send_RemoveMyGoods(this.currentMyGoods.index, this.currentMyGoods.item.itemId, this.currentMyGoods.serialNo);
	}

	public void BuySortColor_OnClick() {
		// compareColor is flipped before sorting, so each click changes what Market's comparer
		// sees. The list is then rebound from the top.
		Singleton<Market>.Inst.compareColor = !Singleton<Market>.Inst.compareColor;
		Singleton<Market>.Inst.marketGoodList.Sort(new Comparison<MarketGoods>(Singleton<Market>.Inst.Compare_MarketGoodList_Color));
		this.UpdateBuy(true);
	}

	public void BuySortLevel_OnClick() {
		// compareLevel is also flipped by SellSortLevel_OnClick and SellingSortLevel_OnClick, so
		// all three level sorts share one state.
		Singleton<Market>.Inst.compareLevel = !Singleton<Market>.Inst.compareLevel;
		Singleton<Market>.Inst.marketGoodList.Sort(new Comparison<MarketGoods>(Singleton<Market>.Inst.Compare_MarketGoodList_Level));
		this.UpdateBuy(true);
	}

	public void BuySortPrice_OnClick() {
		// comparePrice is shared with SellingSortPrice_OnClick.
		Singleton<Market>.Inst.comparePrice = !Singleton<Market>.Inst.comparePrice;
		Singleton<Market>.Inst.marketGoodList.Sort(new Comparison<MarketGoods>(Singleton<Market>.Inst.Compare_MarketGoodList_Price));
		this.UpdateBuy(true);
	}

	public void SellSortName_OnClick() {
		// compareName is shared with SellingSortName_OnClick. The bag list is sorted in place,
		// then the bag grid is rebound from the top.
		Singleton<Market>.Inst.compareName = !Singleton<Market>.Inst.compareName;
		Singleton<Market>.Inst.myBagItemList.Sort(new Comparison<MyBagItem>(Singleton<Market>.Inst.Compare_MyBagItemList_Name));
		this.UpdateSell(true);
	}

	public void SellSortLevel_OnClick() {
		// The shared compareLevel flag also changes the next buy and listing level sorts.
		Singleton<Market>.Inst.compareLevel = !Singleton<Market>.Inst.compareLevel;
		Singleton<Market>.Inst.myBagItemList.Sort(new Comparison<MyBagItem>(Singleton<Market>.Inst.Compare_MyBagItemList_Level));
		this.UpdateSell(true);
	}

	public void SellSortKind_OnClick() {
		// compareKind is used only by this bag sort.
		Singleton<Market>.Inst.compareKind = !Singleton<Market>.Inst.compareKind;
		Singleton<Market>.Inst.myBagItemList.Sort(new Comparison<MyBagItem>(Singleton<Market>.Inst.Compare_MyBagItemList_Kind));
		this.UpdateSell(true);
	}

	public void SellingSortName_OnClick() {
		// Sorts own listings in place and rebinds them from the top through UpdateSelling.
		Singleton<Market>.Inst.compareName = !Singleton<Market>.Inst.compareName;
		Singleton<Market>.Inst.myGoodList.Sort(new Comparison<MyGoods>(Singleton<Market>.Inst.Compare_MyGoodList_Name));
		this.UpdateSelling(true);
	}

	public void SellingSortLevel_OnClick() {
		// Shares compareLevel with the buy and bag level sorts.
		Singleton<Market>.Inst.compareLevel = !Singleton<Market>.Inst.compareLevel;
		Singleton<Market>.Inst.myGoodList.Sort(new Comparison<MyGoods>(Singleton<Market>.Inst.Compare_MyGoodList_Level));
		this.UpdateSelling(true);
	}

	public void SellingSortPrice_OnClick() {
		// Shares comparePrice with the buy price sort.
		Singleton<Market>.Inst.comparePrice = !Singleton<Market>.Inst.comparePrice;
		Singleton<Market>.Inst.myGoodList.Sort(new Comparison<MyGoods>(Singleton<Market>.Inst.Compare_MyGoodList_Price));
		this.UpdateSelling(true);
	}
}

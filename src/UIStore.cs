using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The shop. Its tags are the mall pages (MallPageData): the main pages on the upper row and the
/// current main page's sub pages on the lower one. A goods page lists the MallData rows of its tag
/// that are open now, itemPerPage to a scroll slot like the exchange screen, and buys through
/// Mall.Send_BuyItem after a count box. Two pages are panels of their own: the black market (its
/// goods, refresh and closing times come from Mall) and the warrior search (the stealth, trace and
/// top warrior draws, bought as UI purchases). Mall refreshes the screen when the server answers.
/// </summary>
public class UIStore : UIController {

	private class StoreItem
	{
		/// <summary>
		/// One scroll slot. Widget 0 comes from the prefab and the others are cloned from it in
		/// ScrollController_MallItem_OnInit.
		/// </summary>
		public MallItemController[] itemWidgets = new MallItemController[itemPerPage];
	}

	private const int itemPerRow = 4;
	private const byte itemPerColumn = 2;
	private const byte itemPerPage = 8;

	/// <summary>
	/// Values are mall page ids (MallPageData.id, the MallData tag of the page's goods). Tag3 is
	/// the black market, Tag4 the warrior search, Tag21 and Tag22 the cash weapons and clothes.
	/// </summary>
	public enum EUIStoreFunction : ushort
	{
		None = 0,
		Tag1 = 1,
		Tag2 = 2,
		Tag3 = 3,
		Tag4 = 4,
		Tag5 = 5,
		Tag6 = 6,
		Tag7 = 7,
		Tag8 = 8,
		Tag9 = 9,
		Tag10 = 10,
		Tag11 = 11,
		Tag12 = 12,
		Tag13 = 13,
		Tag14 = 14,
		Tag15 = 15,
		Tag16 = 16,
		Tag17 = 17,
		Tag18 = 18,
		Tag19 = 19,
		Tag20 = 20,
		Tag21 = 21,
		Tag22 = 22,
	}

	public const EUIStoreFunction BlackMarketPage = EUIStoreFunction.Tag3;
	public const EUIStoreFunction WarriorPage = EUIStoreFunction.Tag4;

	#region Interact.
	public UIPanel panel_MallItem;

	public UIScrollController scrollController_Tags;
	public UIScrollController scrollController_SubTags;
	public UIScrollController scrollController_MallItem;

	public PagePointController pagePoint;
	public UILabel label_MyCash;
	public UILabel label_MyMoney;
	public UILabel label_NoOpen;

	/// <summary>
	/// Black market: refresh countdown, closing countdown and the refresh price.
	/// </summary>
	public GameObject object_Black;
	public UILabel label_BlackRefreshTime;
	public UILabel label_BlackLeaveTime;
	public UILabel label_BlackRefreshPrice;

	/// <summary>
	/// Warrior search: the price of each draw, and the time left until the free draws.
	/// </summary>
	public GameObject object_Warrior;
	public UILabel label_StealthPrice;
	public UILabel label_Stealth10Price;
	public UILabel label_TracePrice;
	public UILabel label_Trace10Price;
	public UILabel label_TopWarriorPrice;
	public UILabel label_FreeStealth;
	public UILabel label_FreeTrace;

	private ButtonController[,] tags;
	private ButtonController[,] subTags;
	private StoreItem[,] mallItems;
	#endregion

	private EUIStoreFunction currentMainPage = EUIStoreFunction.None;
	private EUIStoreFunction currentPage = EUIStoreFunction.None;
	private List<MallPageData> mainPageList = new List<MallPageData>();
	private List<MallPageData> subPageList = new List<MallPageData>();
	private List<MallData> showList = new List<MallData>();
	private bool resetPagePoint;
	private float nextTimeUpdate;

	protected override void OnLoadComplete()
	{
		scrollController_Tags.OnInitializeEnd = ScrollController_Tags_OnInit;
		scrollController_Tags.OnItemUpdate = ScrollController_Tags_OnUpdate;
		scrollController_Tags.Initialize();

		scrollController_SubTags.OnInitializeEnd = ScrollController_SubTags_OnInit;
		scrollController_SubTags.OnItemUpdate = ScrollController_SubTags_OnUpdate;
		scrollController_SubTags.Initialize();

		scrollController_MallItem.OnInitializeEnd = ScrollController_MallItem_OnInit;
		scrollController_MallItem.OnItemUpdate = ScrollController_MallItem_OnUpdate;
		scrollController_MallItem.Initialize();
	}

	#region Tags
	private static ButtonController[,] GetButtons(GameObject[,] items)
	{
		ButtonController[,] buttons = new ButtonController[items.GetLength(0), items.GetLength(1)];
		for(int line = 0; line < items.GetLength(0); ++line)
		{
			for(int item = 0; item < items.GetLength(1); ++item)
			{
				buttons[line, item] = items[line, item].GetComponent<ButtonController>();
			}
		}
		return buttons;
	}

	private void ScrollController_Tags_OnInit(GameObject[,] items)
	{
		tags = GetButtons(items);
	}

	private void ScrollController_SubTags_OnInit(GameObject[,] items)
	{
		subTags = GetButtons(items);
	}

	private bool ScrollController_Tags_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		return SetTag(tags, mainPageList, currentMainPage, dataIndex, lineIndex, itemIndex);
	}

	private bool ScrollController_SubTags_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		return SetTag(subTags, subPageList, currentPage, dataIndex, lineIndex, itemIndex);
	}

	private bool SetTag(ButtonController[,] buttons, List<MallPageData> pages, EUIStoreFunction chosen, int dataIndex, int lineIndex, int itemIndex)
	{
		if(0 > lineIndex || lineIndex >= buttons.GetLength(0)) return false;
		if(0 > itemIndex || itemIndex >= buttons.GetLength(1)) return false;
		if(0 > dataIndex || dataIndex >= pages.Count) return false;

		MallPageData page = pages[dataIndex];
		ButtonController button = buttons[lineIndex, itemIndex];
		bool choose = (ushort)chosen == page.id;
		button.label_Caption.text = Text.Get(page.caption);
		button.index = page.id;
		button.sprite_BG.color = choose ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		button.label_Caption.color = choose ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		button.sprite_Tip.gameObject.SetActive(HaveRedDot((EUIStoreFunction)page.id));
		return true;
	}

	private static bool HaveRedDot(EUIStoreFunction page)
	{
		switch(page)
		{
			case BlackMarketPage:
				return Singleton<Mall>.Inst.HaveRedDot_Black();
			case WarriorPage:
				return Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.FreeStealth) && Singleton<Mall>.Inst.HaveRedDot_Warrior();
			default:
				return false;
		}
	}

	/// <summary>
	/// The main page that holds page: itself when it is a main page.
	/// </summary>
	private static EUIStoreFunction GetMainPage(EUIStoreFunction page)
	{
		foreach(KeyValuePair<ushort, MallPage> pair in Singleton<Data>.Inst.mallPageData)
		{
			if(pair.Key == (ushort)page)
				return page;
			foreach(MallPageData sub in pair.Value.list)
			{
				if(sub.id == (ushort)page)
					return (EUIStoreFunction)pair.Key;
			}
		}
		return EUIStoreFunction.None;
	}
	#endregion

	#region Goods
	private void ScrollController_MallItem_OnInit(GameObject[,] items)
	{
		mallItems = new StoreItem[items.GetLength(0), items.GetLength(1)];

		for(int line = 0; line < items.GetLength(0); ++line)
		{
			for(int item = 0; item < items.GetLength(1); ++item)
			{
				mallItems[line, item] = new StoreItem();

				for(int i = 0; i < mallItems[line, item].itemWidgets.Length; ++i)
				{
					if(0 == i)
					{
						mallItems[line, item].itemWidgets[i] = items[line, item].transform.FindChild("Item").GetComponent<MallItemController>();
					}
					else
					{
						GameObject newItem = GameObject.Instantiate(mallItems[line, item].itemWidgets[0].gameObject) as GameObject;
						newItem.transform.parent = mallItems[line, item].itemWidgets[0].transform.parent;
						newItem.transform.localScale = mallItems[line, item].itemWidgets[0].transform.localScale;
						mallItems[line, item].itemWidgets[i] = newItem.GetComponent<MallItemController>();
					}

					// Grid of itemPerRow columns, as on the exchange screen.
					mallItems[line, item].itemWidgets[i].transform.localPosition
						= mallItems[line, item].itemWidgets[0].transform.localPosition
						+ new Vector3(i % itemPerRow * 235, -Mathf.FloorToInt(i / itemPerRow) * 190, 0);
				}
			}
		}
	}

	private bool ScrollController_MallItem_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if(0 > lineIndex || lineIndex >= mallItems.GetLength(0)) return false;
		if(0 > itemIndex || itemIndex >= mallItems.GetLength(1)) return false;

		if(0 > dataIndex || dataIndex >= GetPageCount())
			return false;

		for(int i = 0; i < mallItems[lineIndex, itemIndex].itemWidgets.Length; ++i)
		{
			int index = dataIndex * itemPerPage + i;
			if(index < showList.Count)
			{
				Set_MallItemController(mallItems[lineIndex, itemIndex].itemWidgets[i], showList[index], index);
			}
			else
			{
				mallItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);
			}
		}

		return true;
	}

	private int GetPageCount()
	{
		return showList.Count / itemPerPage + ((showList.Count % itemPerPage == 0) ? 0 : 1);
	}

	/// <param name="index">Position in the list, which is the slot for black market goods.</param>
	private void Set_MallItemController(MallItemController mallItemCtrl, MallData mallData, int index)
	{
		mallItemCtrl.gameObject.SetActive(true);
		mallItemCtrl.item.UpdateWidget(false, ItemUtil.ToRewardData(mallData), new EventDelegate(ItemHint_OnClick), mallData);

		string dire = Text.Get(mallData.direction);
		if(mallData.buyLimitKind == 1 /*VIP限制 */){
			dire = Text.DrawText(dire, string.Format(Text.Get(932), mallData.limitLv),
			                     Singleton<Role>.Inst.roleData.vip < mallData.limitLv ? Text.red : Text.white);
		}else if(mallData.buyLimitKind == 2 /*等級限制 */){
			dire = Text.DrawText(dire, string.Format(Text.Get(933), mallData.limitLv),
			                     Singleton<Role>.Inst.roleData.level < mallData.limitLv ? Text.red : Text.white);
		}else if(mallData.buyLimitKind == 3 /*公會限制 */){
			dire = Text.DrawText(dire, string.Format(Text.Get(934), mallData.limitLv),
			                     Singleton<Guild>.Inst.playerGuildData.GuildLv < mallData.limitLv ? Text.red : Text.white);
		}
		if(mallData.limitKind != (byte)Mall.ELimitKind.None){
			dire = Text.DrawText(dire, string.Format(Text.Get(935), Singleton<Mall>.Inst.Get_CanBuyMaxNum(mallData, index), Singleton<Mall>.Inst.Get_CanBuyLimitNum(mallData, index)), Text.white);
		}
		mallItemCtrl.label_Time.text = dire;

		// A sale shows the list price struck through beside the sale price.
		bool onSale = mallData.salePrice > 0 && mallData.salePrice < mallData.price;
		mallItemCtrl.label_Prece1.gameObject.SetActive(onSale);
		mallItemCtrl.sprite_PriceLine.gameObject.SetActive(onSale);
		mallItemCtrl.label_Prece1.text = mallData.price.ToString();
		mallItemCtrl.label_Prece2.text = GetPrice(mallData).ToString();
		mallItemCtrl.sprite_Special.gameObject.SetActive(mallData.tagPic != 0);
		mallItemCtrl.sprite_Special.spriteName = mallData.tagPic.ToString("00000");
		mallItemCtrl.sprite_SoldOut.gameObject.SetActive(Singleton<Mall>.Inst.Check_SoldOut(mallData, index));
		mallItemCtrl.sprite_Buy.index = (uint)index;
		mallItemCtrl.mallData = mallData;
	}

	private static uint GetPrice(MallData mallData)
	{
		return (mallData.salePrice > 0 && mallData.salePrice < mallData.price) ? mallData.salePrice : mallData.price;
	}

	/// <summary>
	/// Shown while the server time is inside the row's sale time, when it has one (timeKind not
	/// 0). Years are offsets from 2000.
	/// </summary>
	private static bool IsOnSale(MallData mallData)
	{
		if(mallData.open != 1)
			return false;
		if(mallData.timeKind == 0 || mallData.startYear == 0 || mallData.endYear == 0)
			return true;
		DateTime start = new DateTime(2000 + mallData.startYear, mallData.startMonth, mallData.startDay, mallData.startHour, 0, 0);
		DateTime end = new DateTime(2000 + mallData.endYear, mallData.endMonth, mallData.endDay, mallData.endHour, 0, 0);
		return Singleton<Role>.Inst.serverDateTime >= start && Singleton<Role>.Inst.serverDateTime < end;
	}

	private static MallData FindMallData(ushort mallId, out bool found)
	{
		foreach(Dictionary<ushort, MallData> goods in Singleton<Data>.Inst.mallData.Values)
		{
			MallData mallData;
			if(goods.TryGetValue(mallId, out mallData))
			{
				found = true;
				return mallData;
			}
		}
		found = false;
		return default(MallData);
	}

	public int CompareList(MallData a, MallData b)
	{
		return a.sort.CompareTo(b.sort);
	}
	#endregion

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// paramList[0] is a boxed EUIStoreFunction (or its ushort); with none the first main page
		// opens.
		currentPage = paramList.Length > 0 ? (EUIStoreFunction)(ushort)paramList[0] : EUIStoreFunction.None;

		UpdateUI(true);

		base.OnOpenUI(callByPrevius, paramList);

		// The buy records and the black market state arrive with the answer.
		Singleton<Mall>.Inst.Send_QueryBlackIsOpen();
	}

	public void UpdateUI(bool init, bool tag = false)
	{
		mainPageList.Clear();
		foreach(MallPage page in Singleton<Data>.Inst.mallPageData.Values)
		{
			mainPageList.Add(page.main);
		}
		mainPageList.Sort((a, b) => a.id.CompareTo(b.id));

		currentMainPage = GetMainPage(currentPage);
		if(currentMainPage == EUIStoreFunction.None && mainPageList.Count > 0)
		{
			currentMainPage = (EUIStoreFunction)mainPageList[0].id;
			currentPage = currentMainPage;
		}

		subPageList.Clear();
		MallPage mainPage;
		if(Singleton<Data>.Inst.mallPageData.TryGetValue((ushort)currentMainPage, out mainPage))
		{
			subPageList.AddRange(mainPage.list);
			// A main page with sub pages shows its first sub page.
			if(currentPage == currentMainPage && subPageList.Count > 0)
			{
				currentPage = (EUIStoreFunction)subPageList[0].id;
			}
		}
		scrollController_SubTags.gameObject.SetActive(subPageList.Count > 0);

		label_MyCash.text = StringUtil.ToMoneyString(Singleton<Role>.Inst.roleData.cash);
		label_MyMoney.text = StringUtil.ToMoneyString(Singleton<Role>.Inst.roleData.money);

		showList.Clear();
		label_NoOpen.text = string.Empty;
		object_Black.SetActive(currentPage == BlackMarketPage);
		object_Warrior.SetActive(currentPage == WarriorPage);
		switch(currentPage)
		{
			case BlackMarketPage:
				if(Singleton<Role>.Inst.roleData.level < Mall.Black_LimitLv)
				{
					label_NoOpen.text = string.Format(Text.Get(933), Mall.Black_LimitLv);
				}
				else if(Singleton<Mall>.Inst.BlackIsOpen != 1)
				{
					label_NoOpen.text = Text.Get(367);
				}
				else if(Singleton<Mall>.Inst.blackGoods != null)
				{
					for(int i = 0; i < Singleton<Mall>.Inst.blackGoods.Length; i++)
					{
						bool found;
						MallData mallData = FindMallData(Singleton<Mall>.Inst.blackGoods[i], out found);
						if(found)
							showList.Add(mallData);
					}
				}
				// Seeing the market clears its marker.
				if(Singleton<Mall>.Inst.black_RedDot)
				{
					Singleton<Mall>.Inst.black_RedDot = false;
					Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Store);
				}
				break;
			case WarriorPage:
				// Asked once on coming to the page: the answer refreshes the screen.
				if(init || tag)
				{
					Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.FreeStealth, EUISell.Stealth, EUISell.Stealth10, EUISell.FreeTrace, EUISell.Trace, EUISell.Trace10, EUISell.TopWarrior });
				}
				break;
			default:
				Dictionary<ushort, MallData> goods;
				if(Singleton<Data>.Inst.mallData.TryGetValue((ushort)currentPage, out goods))
				{
					foreach(MallData mallData in goods.Values)
					{
						if(IsOnSale(mallData))
							showList.Add(mallData);
					}
				}
				// Goods are ordered by ascending sort; the black market keeps the server's order,
				// whose positions its sold-out flags follow.
				showList.Sort(CompareList);
				break;
		}

		panel_MallItem.gameObject.SetActive(currentPage != WarriorPage && string.IsNullOrEmpty(label_NoOpen.text));
		label_NoOpen.gameObject.SetActive(!string.IsNullOrEmpty(label_NoOpen.text));
		pagePoint.gameObject.SetActive(panel_MallItem.gameObject.activeSelf);
		resetPagePoint = true;

		if(init || tag)
		{
			scrollController_Tags.UpdateTo(0, 0);
			scrollController_SubTags.UpdateTo(0, 0);
			scrollController_MallItem.UpdateTo(0, 0);
		}
		else
		{
			scrollController_Tags.Refresh();
			scrollController_SubTags.Refresh();
			scrollController_MallItem.Refresh();
		}

		UpdateTimes();
	}

	/// <summary>
	/// The countdowns and prices of the black market and the warrior search.
	/// </summary>
	private void UpdateTimes()
	{
		Mall mall = Singleton<Mall>.Inst;
		DateTime now = Singleton<Role>.Inst.serverDateTime;
		if(currentPage == BlackMarketPage)
		{
			label_BlackRefreshTime.text = GetTimeText(mall.nextRefreshTime - now);
			label_BlackLeaveTime.text = mall.BlackIsOpen == 1 ? GetTimeText(mall.leaveTime - now) : string.Empty;
			label_BlackRefreshPrice.text = mall.GetUIConsumerNextPrice(EUISell.BlackMarketRefresh).ToString();
		}
		else if(currentPage == WarriorPage)
		{
			bool freeStealth = mall.GetUIConsumerTime(EUISell.FreeStealth) <= now && mall.GetUIConsumerCount(EUISell.FreeStealth) < Mall.max_FreeCount;
			bool freeTrace = mall.GetUIConsumerTime(EUISell.FreeTrace) <= now;
			label_StealthPrice.text = freeStealth ? "0" : mall.GetUIConsumerNextPrice(EUISell.Stealth).ToString();
			label_Stealth10Price.text = mall.GetUIConsumerNextPrice(EUISell.Stealth10).ToString();
			label_TracePrice.text = freeTrace ? "0" : mall.GetUIConsumerNextPrice(EUISell.Trace).ToString();
			label_Trace10Price.text = mall.GetUIConsumerNextPrice(EUISell.Trace10).ToString();
			label_TopWarriorPrice.text = mall.GetUIConsumerNextPrice(EUISell.TopWarrior).ToString();
			label_FreeStealth.text = freeStealth ? string.Empty : GetTimeText(mall.GetUIConsumerTime(EUISell.FreeStealth) - now);
			label_FreeTrace.text = freeTrace ? string.Empty : GetTimeText(mall.GetUIConsumerTime(EUISell.FreeTrace) - now);
		}
	}

	private static string GetTimeText(TimeSpan span)
	{
		if(span.TotalSeconds <= 0)
			return "00:00:00";
		return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}

	private void Update()
	{
		if(pagePoint.gameObject.activeSelf)
		{
			pagePoint.Set_Info(GetPageCount(), (int)scrollController_MallItem.dataIndex.x, resetPagePoint, false);
			resetPagePoint = false;
		}

		if(Time.time >= nextTimeUpdate)
		{
			nextTimeUpdate = Time.time + 1f;
			UpdateTimes();
		}
	}

	#region Buttons
	public void Tag_OnClick(uint index)
	{
		if(currentMainPage == (EUIStoreFunction)index)
			return;

		currentPage = (EUIStoreFunction)index;
		UpdateUI(false, true);
	}

	public void SubTag_OnClick(uint index)
	{
		if(currentPage == (EUIStoreFunction)index)
			return;

		currentPage = (EUIStoreFunction)index;
		UpdateUI(false, true);
	}

	public void ItemHint_OnClick()
	{
		if(UIEventTrigger.current == null)
			return;
		if(UIEventTrigger.current.triggerInfo == null)
			return;
		if(!(UIEventTrigger.current.triggerInfo is MallData))
			return;

		MallData mallData = (MallData)UIEventTrigger.current.triggerInfo;
		Dictionary<string, object> hintParam = new Dictionary<string, object>();
		hintParam.Add("rewardData", ItemUtil.ToRewardData(mallData));
		hintParam.Add("hintFunc", EHintFunc.LuckyBagView);
		UIs.OpenUI<UIItemHint>(hintParam);
	}

	/// <summary>
	/// The buy button of a goods widget: asks the count, up to what may still be bought (at most 99
	/// when unlimited), then buys.
	/// </summary>
	public void Buy_OnClick()
	{
		if(UIEventTrigger.current == null)
			return;
		MallItemController mallItemCtrl = NGUITools.FindInParents<MallItemController>(UIEventTrigger.current.gameObject);
		if(mallItemCtrl == null)
			return;

		MallData mallData = mallItemCtrl.mallData;
		int index = (int)mallItemCtrl.sprite_Buy.index;
		if(!CheckBuyLimitKind(mallData))
			return;

		if(Singleton<Mall>.Inst.Check_SoldOut(mallData, index))
		{
			UIs.AddCenterMessage(Text.Get(946));
			return;
		}

		int maxCount = 99;
		if(mallData.limitKind != (byte)Mall.ELimitKind.None)
		{
			maxCount = Singleton<Mall>.Inst.Get_CanBuyMaxNum(mallData, index);
		}
		if(maxCount <= 0)
		{
			UIs.AddCenterMessage(Text.Get(946));
			return;
		}

		UIs.OpenUI<UICountBox>(
			Text.Get(50533),
			Text.Get(921),
			string.Empty,
			string.Empty,
			true,
			ItemUtil.ToRewardData(mallData),
			(int)GetPrice(mallData),
			maxCount,
			new UICountBox.EndCallback(DoBuy),
			mallData
		);
	}

	/// <summary>
	/// Called back by UICountBox with the chosen quantity.
	/// </summary>
	private void DoBuy(object data, int count)
	{
		MallData mallData = (MallData)data;
		int totalPrice = (int)GetPrice(mallData) * count;

		if(!Singleton<Bag>.Inst.CheckBag(1))
			return;

		if(!Singleton<Role>.Inst.CheckPrice((ECurrency)mallData.costKind, totalPrice))
			return;

		Singleton<Mall>.Inst.Send_BuyItem(mallData.id, count, mallData.costKind, totalPrice);
	}

	/// <summary>
	/// VIP limits let CheckVipRights show its message; level and guild limits show theirs here.
	/// </summary>
	public bool CheckBuyLimitKind(MallData mallData)
	{
		if(mallData.buyLimitKind == 1)
		{
			if(!Singleton<Item>.Inst.CheckVipRights(mallData.limitLv, true))
				return false;
		}
		else if(mallData.buyLimitKind == 2)
		{
			if(Singleton<Role>.Inst.roleData.level < mallData.limitLv)
			{
				UIs.AddCenterMessage(Text.Get(50536));
				return false;
			}
		}
		else if(mallData.buyLimitKind == 3)
		{
			if(Singleton<Guild>.Inst.playerGuildData.GuildLv < mallData.limitLv)
			{
				UIs.AddCenterMessage(Text.Get(945));
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The draws are UI purchases; the search screen's confirmation picks the free draw when it is
	/// ready and asks before a paid one.
	/// </summary>
	private void QueryAndConsume(params EUISell[] ids)
	{
		UISearchWarrior searchWarrior = UIs.GetUI<UISearchWarrior>();
		if(!searchWarrior)
			return;
		Singleton<Mall>.Inst.Send_UIQueryAndConsume(ids, searchWarrior.OpenUICheckBox);
	}

	public void Stealth_OnClick()
	{
		QueryAndConsume(EUISell.Stealth, EUISell.FreeStealth);
	}

	public void Stealth10_OnClick()
	{
		QueryAndConsume(EUISell.Stealth10);
	}

	public void Trace_OnClick()
	{
		QueryAndConsume(EUISell.Trace, EUISell.FreeTrace);
	}

	public void Trace10_OnClick()
	{
		QueryAndConsume(EUISell.Trace10);
	}

	public void TopWarrior_OnClick()
	{
		QueryAndConsume(EUISell.TopWarrior);
	}

	public void BlackRefresh_OnClick()
	{
		if(Singleton<Mall>.Inst.BlackIsOpen != 1)
			return;
		QueryAndConsume(EUISell.BlackMarketRefresh);
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIStore>();
	}
	#endregion
}

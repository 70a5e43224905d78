/*
 * Runs an exchange shop with two scroll lists: tabs for the exchange pages open at server time,
 * and a grid of pages holding eight goods each for the selected tab. UpdateUI rebuilds the tab
 * list, the selected page data, the currency display and the sorted goods list, then refreshes
 * both scrolls, whose update callbacks read those lists. Clicking a good checks its buy limits and
 * opens a count box, whose callback DoExchange checks the currency and sends the purchase to the
 * Mall singleton. Update keeps the page indicator in step with the goods scroll.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UIExchange : UIController {

	/// <summary>
	/// One cell of the goods grid, holding a whole page of itemPerPage widgets laid out by the init
	/// callback.
	/// </summary>
	private class ExchangeItem
	{
		public MallItemController[]	itemWidgets	= new MallItemController[itemPerPage];
	}

	//--- Constant.
	private const int itemPerRow			= 4;
	private const byte itemPerColumn		= 2;
	/// <summary>
	/// Must equal itemPerRow × itemPerColumn (4 × 2); the widget layout, the page count and the
	/// data index maths all assume eight goods per page.
	/// </summary>
	private const byte itemPerPage			= 8;

	/// <summary>
	/// GetPageIndex rounds a tab position down to a multiple of Num_MallTage × 3, that is six tabs.
	/// </summary>
	private const int Num_MallTage = 2;


	/// <summary>
	/// Values are the byte mall numbers compared with ExchangePageData.mallNo and used as
	/// exchangeData keys. Tag8–Tag12 (10–14) minus 10 and Tag13–Tag18 (15–20) minus 15 give the
	/// indexes into the activity and furnace coin arrays.
	/// </summary>
	public enum EUIExchangeFunction : byte
	{
		None = 0,
		Tag1 = 3,
		Tag2 = 4,
		Tag3 = 5,
		Tag4 = 6,
		Tag5 = 7,
		Tag6 = 8,
		Tag7 = 9,
		Tag8 = 10,
		Tag9 = 11,
		Tag10 = 12,
		Tag11 = 13,
		Tag12 = 14,
		Tag13 = 15,
		Tag14 = 16,
		Tag15 = 17,
		Tag16 = 18,
		Tag17 = 19,
		Tag18 = 20,
	}


	#region Interact.
	public UIPanel panel_Tags;
	public UIPanel panel_MallItem;

	public UIScrollController scrollController_Tags;
	public UIScrollController scrollController_MallItem;

	//--- Private.
	public ButtonController[,] tag1s;
	/// <summary>
	/// One ExchangeItem per goods scroll cell; the data index a cell receives is a page number, not
	/// a goods index.
	/// </summary>
	private ExchangeItem[,]	mallItems;

	/// <summary>
	/// Selected mall number; None until OnOpenUI sets it, and Update does nothing while it is None.
	/// </summary>
	private EUIExchangeFunction currentmallNo	= EUIExchangeFunction.None;

	public PagePointController pagePoint;
	/// <summary>
	/// Set by UpdateUI and handed to the page indicator on every Update.
	/// </summary>
	private bool Reset_PagePoint	= false;
	public UILabel label_MyCash;
	public UILabel label_Tip;
	public UISprite sprite_MyCash;
	public UILabel label_NoOpen;
	#endregion


	#region Get Data.
	/// <summary>
	/// Page data of the selected mall; an empty new instance when that mall is not among the open
	/// pages, so the picture and tip fields read defaults rather than a null.
	/// </summary>
	private ExchangePageData currentExchangePageData;
	/// <summary>
	/// Goods of the selected mall ordered by sort; the goods scroll pages through it eight at a
	/// time.
	/// </summary>
	private List<MallData>	showList = new List<MallData>();
	private List<ExchangePageData> exchangePageDataList = new List<ExchangePageData>();
	#endregion

	protected override void OnLoadComplete()
	{
		scrollController_Tags.OnInitializeEnd	= ScrollController_Tags_OnInit;
		scrollController_Tags.OnItemUpdate		= ScrollController_Tags_OnUpdate;
		scrollController_Tags.Initialize();

		scrollController_MallItem.OnInitializeEnd	= ScrollController_MallItem_OnInit;
		scrollController_MallItem.OnItemUpdate		= ScrollController_MallItem_OnUpdate;
		scrollController_MallItem.Initialize();
	}

	private void ScrollController_Tags_OnInit(GameObject[,] items)
	{
		tag1s	= new ButtonController[items.GetLength(0), items.GetLength(1)];

		for(int line = 0; line < items.GetLength(0); ++line)
		{
			for(int item = 0; item < items.GetLength(1); ++item)
			{
				tag1s[line, item]	= items[line, item].GetComponent<ButtonController>();
			}
		}
	}

	private bool ScrollController_Tags_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if(0 > lineIndex || lineIndex >= tag1s.GetLength(0)) return false;
		if(0 > itemIndex || itemIndex >= tag1s.GetLength(1)) return false;

		if((0 <= dataIndex) && (dataIndex < exchangePageDataList.Count))
		{
			ExchangePageData mallData = exchangePageDataList[dataIndex];

			tag1s[lineIndex, itemIndex].label_Caption.text		= Text.Get(mallData.tabName);
			// The button carries the page's mall number as its index, and the tab matching the
			// selection gets the chosen background and text colours.
			tag1s[lineIndex, itemIndex].index					= mallData.mallNo;
			
			tag1s[lineIndex, itemIndex].sprite_BG.color			= ((byte)currentmallNo == mallData.mallNo) ? 
				Consts.Unity_Color_TagChoose : 
					Consts.Unity_Color_TagNotChoose;

			tag1s[lineIndex, itemIndex].label_Caption.color		= ((byte)currentmallNo == mallData.mallNo) ? 
				Consts.Unity_Color_TextChoose : 
					Consts.Unity_Color_TextNotChoose;

			return true;
		}

		return false;
	}

	private void ScrollController_MallItem_OnInit(GameObject[,] items)
	{
		mallItems	= new ExchangeItem[items.GetLength(0), items.GetLength(1)];
		
		for(int line = 0; line < items.GetLength(0); ++line)
		{
			for(int item = 0; item < items.GetLength(1); ++item)
			{
				// Each cell starts with one child named "Item"; the other seven widgets are clones
				// parented beside it, so one cell holds a full page.
				mallItems[line, item]	= new ExchangeItem();

				for(int i = 0; i < mallItems[line, item].itemWidgets.Length; ++i)
				{
					if(0 == i)
					{
						mallItems[line, item].itemWidgets[i]	
							= items[line, item].transform.FindChild("Item").GetComponent<MallItemController>();
					}
					else
					{
						GameObject newItem= GameObject.Instantiate(mallItems[line, item].itemWidgets[0].gameObject) as GameObject;
						newItem.transform.parent				= mallItems[line, item].itemWidgets[0].transform.parent;
						newItem.transform.localScale			= mallItems[line, item].itemWidgets[0].transform.localScale;
						mallItems[line, item].itemWidgets[i]	= newItem.GetComponent<MallItemController>();
					}			

					// Widgets form a four-column grid offset from the first: column i % 4 steps
					// 235 right and row i / 4 steps 190 down, so widget 5 sits at (+235, −190).
					mallItems[line, item].itemWidgets[i].transform.localPosition	
															= mallItems[line, item].itemWidgets[0].transform.localPosition 
															+ new Vector3(i % itemPerRow * 235,
			                      									-Mathf.FloorToInt(i / itemPerRow) * 190,
			                      									0);
				}
			}
		}
	}

	private bool ScrollController_MallItem_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if(0 > lineIndex || lineIndex >= mallItems.GetLength(0)) return false;
		if(0 > itemIndex || itemIndex >= mallItems.GetLength(1)) return false;

		int indexPerLine	= itemPerRow * itemPerColumn;
		// Page count is the ceiling of goods over eight: 19 goods give 2 + 1 = 3 pages.
		int needCount		= showList.Count / itemPerPage + ((showList.Count % itemPerPage == 0) ? 0 : 1);

		if(0 > dataIndex || dataIndex >= needCount)
			return false;
		
		for(int i = 0; i < mallItems[lineIndex, itemIndex].itemWidgets.Length; ++i)
		{
			// Slot i shows goods entry page × 8 + i; on page 2 of 19 goods that is entries 16–18,
			// and slots 3–7 are hidden.
			int index = dataIndex * indexPerLine + i;

			if(index < showList.Count)
			{
				Set_MallItemController(mallItems[lineIndex, itemIndex].itemWidgets[i], showList[index], 0);
			}
			else
			{
				mallItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);
			}
		}

		return true;
	}

	//帶入商城 UI slot
	private void Set_MallItemController(MallItemController mallItemCtrl, MallData mallData, int index)
	{
		// The MallData is also passed as the widget's trigger info, which ItemHint_OnClick reads
		// back on click.
		RewardData data = ItemUtil.ToRewardData(mallData);

		mallItemCtrl.gameObject.SetActive(true);
		mallItemCtrl.item.UpdateWidget(false, data, new EventDelegate(ItemHint_OnClick), mallData);

		string dire = Text.Get(mallData.direction);

		// The buy requirement for buyLimitKind 1–3 (VIP, level, guild level) is appended to the
		// description, in red while the player is below limitLv.
		if(mallData.buyLimitKind == 1 /*VIP限制 */){
			dire = Text.DrawText(     dire, string.Format(Text.Get(932), mallData.limitLv),
			                          Singleton<Role>.Inst.roleData.vip < mallData.limitLv ? Text.red : Text.white );
		}else if(mallData.buyLimitKind == 2 /*等級限制 */){
			dire = Text.DrawText(     dire, string.Format(Text.Get(933), mallData.limitLv),
			                          Singleton<Role>.Inst.roleData.level < mallData.limitLv ? Text.red : Text.white );
		}else if(mallData.buyLimitKind == 3 /*公會限制 */){
			dire = Text.DrawText(     dire, string.Format(Text.Get(934), mallData.limitLv),
			                          Singleton<Guild>.Inst.playerGuildData.GuildLv < mallData.limitLv ? Text.red : Text.white );
		}
		// Limited goods also show the count still buyable from Get_CanBuyMaxNum beside the total
		// limitNum; the index argument is passed through as given, 0 from the update callback.
		if(mallData.limitKind != (byte)Mall.ELimitKind.None){
			int limitNum = Singleton<Mall>.Inst.Get_CanBuyMaxNum(mallData, index);
			dire = Text.DrawText( dire, string.Format(Text.Get(935), limitNum, mallData.limitNum),Text.white );
		}

		mallItemCtrl.label_Time.text		= dire;
		mallItemCtrl.label_Prece2.pivot		= UIWidget.Pivot.Center;
		// The price is followed by an inline image tag named by picName padded to five digits, so
		// 12 becomes "00012"; UpdateUI uses the same name for the cash sprite.
		mallItemCtrl.label_Prece2.text		= mallData.price.ToString() + "[img=" + currentExchangePageData.picName.ToString("00000") + "]";
		mallItemCtrl.label_Prece2.pivot		= UIWidget.Pivot.Left;
		mallItemCtrl.mallData				= mallData;
	}

	/// <summary>
	/// Ignores clicks whose trigger carries no MallData, then opens the item hint with the reward
	/// and the LuckyBagView function.
	/// </summary>
	public void ItemHint_OnClick()
	{
		if(UIEventTrigger.current == null)
			return;
		
		if(UIEventTrigger.current.triggerInfo == null)
			return;
		
		if(!(UIEventTrigger.current.triggerInfo is MallData))
			return;
		
		MallData	mallData	= (MallData)UIEventTrigger.current.triggerInfo;
		RewardData	rewardData	= ItemUtil.ToRewardData(mallData);
		EHintFunc	hintFunc	= EHintFunc.LuckyBagView;

		Dictionary<string, object> hintParam = new Dictionary<string, object>();
		hintParam.Add("rewardData", rewardData);
		hintParam.Add("hintFunc", hintFunc);
		
		UIs.OpenUI<UIItemHint>(hintParam);
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// A first parameter, when given, must be a boxed byte, since the unboxing cast throws for
		// any other type; with no parameters the window opens on Tag1.
		currentmallNo = (EUIExchangeFunction)(
			(paramList.Length > 0)
				? (byte)paramList[0]
					: (byte)EUIExchangeFunction.Tag1
			);

		UpdateUI(true);
		
		base.OnOpenUI(callByPrevius, paramList);
	}

	public void UpdateUI(bool init = false, bool tag = false)
	{
		exchangePageDataList.Clear();
		for(int i = 0; i < Singleton<Data>.Inst.exchangePageData.Length; i++){
			ExchangePageData	epData = Singleton<Data>.Inst.exchangePageData[i];
			// Pages with a zero open or close year are always listed; others only while server
			// time lies in [open, close). Years are offsets from 2000 and both bounds fall on the
			// hour.
			if(epData.openYear != 0 && epData.closeYear != 0){
				DateTime epOpenTime = new DateTime( 2000 + epData.openYear, epData.openMonth, epData.openDay, epData.openHour, 0, 0 );
				DateTime epCloseTime = new DateTime( 2000 + epData.closeYear, epData.closeMonth, epData.closeDay, epData.closeHour, 0, 0 );
				//伺服器時間在此區段中內要顯示
				if( Singleton<Role>.Inst.serverDateTime >= epOpenTime && Singleton<Role>.Inst.serverDateTime < epCloseTime ){
					exchangePageDataList.Add(Singleton<Data>.Inst.exchangePageData[i]);
				}
			}else{
				exchangePageDataList.Add(Singleton<Data>.Inst.exchangePageData[i]);
			}
		}

		currentExchangePageData = new ExchangePageData();
		// If several open pages share the mall number, the last one wins.
		for(int i = 0; i < exchangePageDataList.Count; i++){
			if((byte)currentmallNo == exchangePageDataList[i].mallNo)
				currentExchangePageData = exchangePageDataList[i];
		}

		// Tag1 and Tag2 show goods only from level 17 and 23, otherwise a not-open text;
		// Tag3–Tag18 always show goods, and any other value hides both.
		switch(currentmallNo)
		{
			case EUIExchangeFunction.Tag1:
				panel_MallItem.gameObject.SetActive(Singleton<Role>.Inst.roleData.level >= 17);
				label_NoOpen.gameObject.SetActive(Singleton<Role>.Inst.roleData.level < 17);
				label_NoOpen.text	= Text.Get(950);
				break;
			
			case EUIExchangeFunction.Tag2:
				panel_MallItem.gameObject.SetActive(Singleton<Role>.Inst.roleData.level >= 23);
				label_NoOpen.gameObject.SetActive(Singleton<Role>.Inst.roleData.level < 23);
				label_NoOpen.text	= Text.Get(949);
				break;

			case EUIExchangeFunction.Tag3:
			case EUIExchangeFunction.Tag4:
			case EUIExchangeFunction.Tag5:
			case EUIExchangeFunction.Tag6:
			case EUIExchangeFunction.Tag7:
			case EUIExchangeFunction.Tag8:
			case EUIExchangeFunction.Tag9:
			case EUIExchangeFunction.Tag10:
			case EUIExchangeFunction.Tag11:
			case EUIExchangeFunction.Tag12:
			case EUIExchangeFunction.Tag13:
			case EUIExchangeFunction.Tag14:
			case EUIExchangeFunction.Tag15:
			case EUIExchangeFunction.Tag16:
			case EUIExchangeFunction.Tag17:
			case EUIExchangeFunction.Tag18:
				panel_MallItem.gameObject.SetActive(true);
				label_NoOpen.gameObject.SetActive(false);
				label_NoOpen.text	= string.Empty;
				break;

			default:
				panel_MallItem.gameObject.SetActive(false);
				label_NoOpen.gameObject.SetActive(false);
				label_NoOpen.text	= string.Empty;
				break;
		}

	
		label_Tip.text = Text.Get(currentExchangePageData.context);

		if(init)
		{
			// On a fresh open the tabs scroll to the six-tab block containing the selected tab.
			scrollController_Tags.UpdateTo(0, GetPageIndex(currentmallNo));
		}
		else
		{
			scrollController_Tags.Refresh();
		}


		// Currency by tab: prestige, guild contribution, the bag count of the page's buy item, or
		// an entry of the activity or furnace coin arrays.
		sprite_MyCash.spriteName = currentExchangePageData.picName.ToString("00000");
		if(currentmallNo == EUIExchangeFunction.Tag1){
			label_MyCash.text = StringUtil.ToMoneyString(Singleton<Role>.Inst.roleData.prestige);
		}else if(currentmallNo == EUIExchangeFunction.Tag2){
			label_MyCash.text = StringUtil.ToMoneyString(Singleton<Guild>.Inst.playerGuildData.GuildContribute);
		}else if( GUtil.In( currentmallNo, 
		                  EUIExchangeFunction.Tag3,
		                  EUIExchangeFunction.Tag4,
		                  EUIExchangeFunction.Tag5,
		                  EUIExchangeFunction.Tag6,
		                  EUIExchangeFunction.Tag7 ) )
		{
			label_MyCash.text = Singleton<Bag>.Inst.GetBuyKindItemCount((byte)currentmallNo).ToString();
		}
		else if(GUtil.In( currentmallNo, 
		                  EUIExchangeFunction.Tag8,
		                  EUIExchangeFunction.Tag9,
		                  EUIExchangeFunction.Tag10,
		                  EUIExchangeFunction.Tag11,
		                  EUIExchangeFunction.Tag12 ) )
		{
			label_MyCash.text = Singleton<Role>.Inst.roleData.ActivitiesCoins[(uint)((byte)currentmallNo - 10)].ToString();
		}
		else if(GUtil.In( currentmallNo, 
		                  EUIExchangeFunction.Tag13,
		                  EUIExchangeFunction.Tag14,
		                  EUIExchangeFunction.Tag15,
		                  EUIExchangeFunction.Tag16,
		                  EUIExchangeFunction.Tag17,
		                  EUIExchangeFunction.Tag18 ) )
		{
			label_MyCash.text = Singleton<Role>.Inst.furnaceCoin[(uint)((byte)currentmallNo - 15)].ToString();
		}


		pagePoint.gameObject.SetActive(true);
		Reset_PagePoint	= true;

		showList.Clear();
		if(Singleton<Data>.Inst.exchangeData.ContainsKey((byte)currentmallNo))
		{
			// exchangeData maps mall number to goods keyed by mall id; a mall with no entry leaves
			// the list empty.
			foreach(ushort mallId in Singleton<Data>.Inst.exchangeData[(byte)currentmallNo].Keys)
			{
				showList.Add(Singleton<Data>.Inst.exchangeData[(byte)currentmallNo][mallId]);
			}
		}

		showList.Sort(CompareList);
		
		// A fresh open or tab change restarts the goods scroll at page 0; other calls redraw in
		// place.
		if(init || tag)
		{
			scrollController_MallItem.UpdateTo(0, 0);
		}
		else
		{
			scrollController_MallItem.Refresh();
		}
	}
	#region Find A Way To Self Data Sort
	/// <summary>
	/// Returns the first position of the six-tab block holding the mall: position 8 gives 8 / 6 × 6
	/// = 6. A mall not in the list gives 0.
	/// </summary>
	public int GetPageIndex(EUIExchangeFunction index)
	{
		for(int i = 0; i < exchangePageDataList.Count; i++){
			if(exchangePageDataList[i].mallNo == (byte)index)
				return i / (Num_MallTage * 3) * (Num_MallTage * 3);
		}
		return 0;
	}

	/// <summary>
	/// Ascending by sort; equal values compare as 0, and List.Sort does not keep their original
	/// order.
	/// </summary>
	public int CompareList(MallData a, MallData b)
	{
		if(a.sort > b.sort)
			return 1;
		else if(a.sort < b.sort)
			return -1;
		else
			return 0;
	}
	#endregion
	


	
	/// <summary>
	/// Count-box callback: data is the MallData given to UICountBox and count is the chosen amount.
	/// A zero price ends here with nothing sent.
	/// </summary>
	private void DoExchange(object data, int count)
	{
		MallData mall	= (MallData)data;

		int needcount	= (int)mall.price;
		int getbag		= 0;

		if(needcount == 0)
			return;

		// bagIndex counts the 999-item stacks the amount needs: 2500 goes 2500 → 1501 → 502,
		// giving 3. The loop stops after 230 steps at most.
		int bagIndex	= 1;
		int tempCount	= count;

		for(int i = 0; i < 230; i++){
			if(tempCount > 999){
				bagIndex ++;
				tempCount -= 999;
			}else{
				break;
			}
		}
		if(!Singleton<Bag>.Inst.CheckBag(bagIndex))
			return;

		// From here needcount is the total cost, price × count.
		needcount 		= needcount * count;
		if(currentmallNo == EUIExchangeFunction.Tag1){
			if(Singleton<Role>.Inst.roleData.prestige < needcount){
				UIs.AddCenterMessage(Text.Get(992));
				return;
			}
		}else if(currentmallNo == EUIExchangeFunction.Tag2){
			if(Singleton<Guild>.Inst.playerGuildData.GuildContribute < needcount){
				UIs.AddCenterMessage(Text.Get(993));
				return;
			}
		}else if( GUtil.In( currentmallNo, 
		                  EUIExchangeFunction.Tag3,
		                  EUIExchangeFunction.Tag4,
		                  EUIExchangeFunction.Tag5,
		                  EUIExchangeFunction.Tag6,
		                  EUIExchangeFunction.Tag7 ) )
		{//需道具兌換
			// Adds up stacks of the buy item across all bags; on each match the page's bag total
			// is checked against the cost, and finding no match at all also fails.
			foreach (byte binType in Singleton<Bag>.Inst.bags.Keys) 
			{
				foreach (byte num in Singleton<Bag>.Inst.bags[binType].Keys) 
				{
					if(Singleton<Bag>.Inst.bags[binType][num].itemId == (ushort)mall.buyByItemId){
						getbag += Singleton<Bag>.Inst.bags[binType][num].stackCount;
						if(Singleton<Bag>.Inst.GetBuyKindItemCount((byte)currentmallNo) < needcount){
							UIs.AddCenterMessage(string.Format(Text.Get(954), Function.GetItemName((ushort)mall.buyByItemId)) );
							return;
						}
					}
				}
			}
			
			if(getbag == 0){
				UIs.AddCenterMessage(string.Format(Text.Get(954), Function.GetItemName((ushort)mall.buyByItemId)) );
				return;
			}
		}else if(GUtil.In( currentmallNo, 
		                  EUIExchangeFunction.Tag8,
		                  EUIExchangeFunction.Tag9,
		                  EUIExchangeFunction.Tag10,
		                  EUIExchangeFunction.Tag11,
		                  EUIExchangeFunction.Tag12 ) )
		{
			// These coin checks index by mall.costKind rather than the tab, and only run when that
			// index lies inside the array.
			if(   Singleton<Role>.Inst.roleData.ActivitiesCoins.Length > (mall.costKind - 10)
			   && Singleton<Role>.Inst.roleData.ActivitiesCoins[(uint)(mall.costKind - 10)] < needcount ){
				UIs.AddCenterMessage( Text.Get(50050));
				return;
			}
		}else if(GUtil.In( currentmallNo, 
		                  EUIExchangeFunction.Tag13,
		                  EUIExchangeFunction.Tag14,
		                  EUIExchangeFunction.Tag15,
		                  EUIExchangeFunction.Tag16,
		                  EUIExchangeFunction.Tag17,
		                  EUIExchangeFunction.Tag18 ) )
		{
			if(   Singleton<Role>.Inst.furnaceCoin.Length > (mall.costKind - 15)
			   && Singleton<Role>.Inst.furnaceCoin[(uint)(mall.costKind - 15)] < needcount ){

				UIs.AddCenterMessage( Text.Get(50050));
				return;
			}
		}

		// 金錢扣除
		if(GUtil.In<byte>( mall.costKind, 5, 6, 7, 8, 9 ) )
		{
			// Item-paid goods (costKind 5–9) collect the slots to take via Get_TryBagList and send
			// them with the request; kinds 1–4 and 10–20 send no item list, and any other costKind
			// sends nothing.
			List<TryItemData> itemTab;
			Singleton<Bag>.Inst.Get_TryBagList( (ushort)mall.buyByItemId, (ushort)needcount, out itemTab );
			Singleton<Mall>.Inst.Send_BuyItem(mall.id, count, mall.costKind, needcount, (byte)itemTab.Count, itemTab);

		}else if(GUtil.In<byte>( mall.costKind, 
		                  1, 2, 3, 4,
		                  10, 11, 12, 13, 14,
		                  15, 16, 17, 18, 19, 20 ) ){
			Singleton<Mall>.Inst.Send_BuyItem(mall.id, count, mall.costKind, needcount, 0, null);
		}
	}
	
	public void Exchange_OnClick(MallData mallData)
	{
		if(!CheckBuyLimitKind(mallData)){
			return;
		}

		// Without a purchase limit the count box allows up to 10; with one it allows what
		// Get_CanBuyMaxNum returns, and zero or less stops with a message.
		int maxMyCount = 10;
		if(mallData.limitKind != (byte)Mall.ELimitKind.None){
			maxMyCount = (int)Singleton<Mall>.Inst.Get_CanBuyMaxNum( mallData, 0 );
		}
		if(maxMyCount <= 0){
			UIs.AddCenterMessage(Text.Get(946));
			return;
		}

		int		needcount 	= (int)mallData.price;
		string	itemName 	= string.Empty;
		switch(mallData.costKind){
		case 3 : itemName 	= Text.Get(947); break;
		case 4 : itemName 	= Text.Get(948); break;
		case 5 :
		case 6 :
		case 7 :
		case 8 :
		case 9 :
			// Passing "{0}" as the first argument leaves a literal {0} in the result, so the name
			// keeps a placeholder; cost kinds not listed leave the name empty.
			itemName 	= string.Format(Text.Get(52783),"{0}", Function.GetItemName((ushort)mallData.buyByItemId) );
			break;
		case 10 :
		case 11 :
		case 12 :
		case 13 :
		case 14 :
		case 15 :
		case 16 :
		case 17 :
		case 18 :
		case 19 :
		case 20 :
			itemName 	= string.Format(Text.Get(52783),"{0}", Text.Get(mallData.buyByItemId) );
			break;
		}
		RewardData rewardData		= ItemUtil.ToRewardData(mallData);
		UIs.OpenUI<UICountBox>(
			Text.Get(50533),
			Text.Get(921),
			string.Empty,
			itemName,
			true,
			rewardData,
			needcount,
			maxMyCount,
			new UICountBox.EndCallback(DoExchange),
			mallData
		);
	}


	/// <summary>
	/// Gates a purchase by buyLimitKind: 1 defers to CheckVipRights, 2 and 3 compare player level
	/// and guild level with limitLv and show a message on failure; any other kind passes.
	/// </summary>
	public bool CheckBuyLimitKind(MallData mallData){

		//Vip
		if(mallData.buyLimitKind == 1)
		{
			if(!Singleton<Item>.Inst.CheckVipRights(mallData.limitLv, true))
			{
				return false;
			}
		}
		//level
		else if(mallData.buyLimitKind == 2)
		{
			if(Singleton<Role>.Inst.roleData.level < mallData.limitLv)
			{
				UIs.AddCenterMessage(Text.Get(50536));
				return false;
			}
		}
		//guild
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

	public void Tag_OnClick(uint index)
	{
		// Clicking the current tab does nothing; otherwise the tag flag makes UpdateUI reset the
		// goods scroll to page 0 while the tabs only refresh.
		if(currentmallNo == (EUIExchangeFunction)index)
		{
			return;
		}

		currentmallNo = (EUIExchangeFunction)index;
		
		UpdateUI(false, true);
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIExchange>();
	}

	void Update(){
		if(pagePoint.gameObject.activeSelf && currentmallNo != 0){
			// Recomputed every frame as the ceiling of goods over eight, with the goods scroll's
			// current data index as the shown page.
			int maxPage = ( showList.Count / itemPerPage ) + ( (showList.Count % itemPerPage) > 0 ? 1 : 0);
			pagePoint.Set_Info(maxPage, (int)scrollController_MallItem.dataIndex.x, Reset_PagePoint, false);
		}
	}
}

/*
 * Lets the player pick an eligible equipment item from the bags and identify it by using up item
 * 31012. While isChoice is false, the bag list is shown, rebuilt from every bag and filtered to
 * equipment of purple or gold quality with required level 71 or higher and a first special effect
 * of kind 0. Picking an item stores its bag and slot, switches to the identify panel and shows a
 * hint for it. Identify_OnClick sends those indices with one identify item to the server and saves
 * a copy of the chosen item. Return, OK and Close go back to the list state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAppraiser : UIController
{
	/// <summary>
	/// Id of the item used up by identification; its bag count is shown against a requirement of
	/// one.
	/// </summary>
	const ushort identify_ID = 31012;
	public UIPanel panel_BagItem;
	public UIPanel panel_SelectItem;
	public UIPanel panel_Identify;
	public UIScrollController scrollController_BagItem;
	private MarketBuyItemController[,] bagItems;
	public UIItemController identifyItem;
	public UIItemController selectItem;
	public UIScrollView bagitem_scrollview;
	/// <summary>
	/// Bag and slot of the chosen item, sent with the identify request; Return_OnClick sets them
	/// back to 0.
	/// </summary>
	private byte choiceBagIndex=0;
	private byte choiceItemIndex=0;
	public HintController appraiserHint;
	/// <summary>
	/// Holds an empty ItemSaveData while nothing is chosen.
	/// </summary>
	private ItemSaveData choiceItem=new ItemSaveData();
	/// <summary>
	/// Rebuilt by UpdateUI whenever the bag panel is shown, and indexed by the scroll controller's
	/// dataIndex.
	/// </summary>
	private List<MyBagItem> myBagItemList=new List<MyBagItem>();
	private bool isChoice=false;
	public UILabel label_ItemNum;
	public UISprite sprite_Icon;

	public UILabel Label_LimitCaption;

	/// <summary>
	/// Fills the hint's icon, coloured name and direction text, then builds the detail text through
	/// Get_Detail, starting from an empty HintInfo sized to the detail label's width and font size.
	/// </summary>
	public void Update_AppraiserHint(HintController hint,ItemSaveData itemSaveData)
	{
		hint.item.UpdateWidget(false,itemSaveData.itemId, 0,ECompare.None ,null, null, EGear.None, true, 0);
		hint.label_Name.text=Singleton<Hint>.Inst.Get_ItemName(itemSaveData);
		hint.label_Name.color=Function.GetItemColor(Singleton<Data>.Inst.itemData[itemSaveData.itemId].color);
		hint.label_Direction.text=Singleton<Hint>.Inst.Get_DirectionText(itemSaveData,false)+"";
		HintInfo hintInfo;
		hintInfo=new HintInfo();
		hintInfo.source=string.Empty;
		hintInfo.width=hint.label_Detail.width;
		hintInfo.size=hint.label_Detail.fontSize;
		hintInfo.lineCount=0;
		hintInfo=Get_Detail(hintInfo,choiceItem);
		hint.label_Detail.text=hintInfo.source;
	}
	protected override void OnLoadComplete()
	{
		scrollController_BagItem.OnInitializeEnd=ScrollController_BagItem_OnInit;
		scrollController_BagItem.OnItemUpdate=ScrollController_BagItem_OnUpdate;
		scrollController_BagItem.Initialize();
	}
	
	private void ScrollController_BagItem_OnInit(GameObject[,] items)
	{
		bagItems=new MarketBuyItemController[items.GetLength(0),items.GetLength(1)];
		for(int lineIndex=0;lineIndex<items.GetLength(0);lineIndex ++)
		{
			for(int itemIndex=0;itemIndex<items.GetLength(1);itemIndex ++)
			{
				bagItems[lineIndex,itemIndex]=items[lineIndex,itemIndex].transform.GetComponent<MarketBuyItemController>();
			}
		}
	}
	
	/// <summary>
	/// Rejects cell indices outside the grid built at init and data indices outside myBagItemList;
	/// itemData lookups are safe only because UpdateUI lists only ids present in itemData.
	/// </summary>
	private bool ScrollController_BagItem_OnUpdate(int dataIndex,int lineIndex,int itemIndex,Vector3 itemPosition)
	{
		if(lineIndex<0||lineIndex >= bagItems.GetLength(0))
		{
			return false;
		}
		if(itemIndex < 0 || itemIndex >= bagItems.GetLength(1))
		{
			return false;
		}
		if(GUtil.CheckIndex(myBagItemList,dataIndex)==false)
		{
			return false;
		}
		
		MyBagItem item=myBagItemList[dataIndex];
		bagItems[lineIndex,itemIndex].label_Caption.text=Function.GetItemName(item.item.itemId,false);
		bagItems[lineIndex,itemIndex].label_Level.text=Singleton<Data>.Inst.itemData[item.item.itemId].requireLv+"";
		bagItems[lineIndex,itemIndex].label_Kind.text=Text.Get(Singleton<Data>.Inst.itemData[item.item.itemId].kindName);
		bagItems[lineIndex,itemIndex].item.UpdateWidget(false,myBagItemList[dataIndex].item.itemId, 1,ECompare.None ,null, null, EGear.None, true, 0);
		// Keeps the list entry and its save data on the cell controller.
		bagItems[lineIndex,itemIndex].myBagItem=item;
		bagItems[lineIndex,itemIndex].itemSaveData=item.item;
		return true;
	}
	protected override void OnOpenUI (bool callByPrevius,object[] paramList)
	{
		
		// Every open starts in the bag list state.
		isChoice=false;
		UpdateUI();
		base.OnOpenUI (callByPrevius,paramList);
	}
	/// <summary>
	/// Shows exactly one of the two panels, and rebuilds the list only while the bag panel is
	/// active.
	/// </summary>
	private void UpdateUI()
	{
		panel_BagItem.gameObject.SetActive(!isChoice);
		panel_Identify.gameObject.SetActive(isChoice);
		int num=0;
		if(panel_BagItem.gameObject.activeSelf==true)
		{
			myBagItemList.Clear();
			
			foreach(byte bagKey in Singleton<Bag>.Inst.bags.Keys)
			{
				foreach(byte itemKey in Singleton<Bag>.Inst.bags[bagKey].Keys)
				{
					// Filters, in order: equipment only, first special effect of kind 0, known
					// item data, purple or gold quality, and required level of at least 71. For
					// example, a gold item needing level 70 is skipped.
					if(!ItemUtil.IsEquip(Singleton<Bag>.Inst.bags[bagKey][itemKey]))continue;
					if(Singleton<Bag>.Inst.bags[bagKey][itemKey].specialEffects[0].kind!=0)continue;
					ushort itemid=Singleton<Bag>.Inst.bags[bagKey][itemKey].itemId;
					if(Singleton<Data>.Inst.itemData.ContainsKey(itemid)==false)
					{
						continue;
					}
					if(!Singleton<Data>.Inst.itemData[itemid].color.In(EItemColor.purple,EItemColor.gold))
					{
						continue;
					}
					if(Singleton<Data>.Inst.itemData[itemid].requireLv<71)
					{
						continue;
					}
					MyBagItem myBagItem=new MyBagItem();
					myBagItem.bagIndex=bagKey;
					myBagItem.itemIndex=itemKey;
					myBagItem.item=Singleton<Bag>.Inst.bags[bagKey][itemKey];
					myBagItemList.Add(myBagItem);
					num++;
				}
			}
			
			scrollController_BagItem.UpdateTo(0,0);

			// The caption is shown only when no item passes the filters.
			Label_LimitCaption.gameObject.SetActive(myBagItemList.Count == 0);
		}
		UIScrollView scrollmark=bagitem_scrollview.GetComponent<UIScrollView>();

		// Scrolling is enabled only for more than four entries; num stays 0 in the identify state,
		// so scrolling is off there.
		scrollmark.enabled=num>4;

		selectItem.UpdateWidget(false,choiceItem.itemId, 1,ECompare.None ,null, null, EGear.None, true, 0);
		if(panel_Identify.gameObject.activeSelf==true)
		{
			Update_AppraiserHint(appraiserHint,choiceItem);
		}

		// For example, holding three identify items shows "3/1".
		label_ItemNum.text=string.Format("{0}/{1}",Singleton<Bag>.Inst.GetItemCount(identify_ID),1);
		sprite_Icon.spriteName = Function.GetItemPicture(identify_ID);

	}
	/// <summary>
	/// Each draw call returns an updated HintInfo that is fed into the next one: three text lines
	/// with separators between them, then the item's random five-element text.
	/// </summary>
	public HintInfo Get_Detail(HintInfo hintInfo,ItemSaveData saveItem)
	{
		hintInfo=Singleton<Hint>.Inst.DrawText_SubString(hintInfo,Text.Get(50903),Text.yellow);
		hintInfo=Singleton<Hint>.Inst.DrawText_Line(hintInfo);
		hintInfo=Singleton<Hint>.Inst.DrawText_SubString(hintInfo,Text.Get(50904),Text.white);
		hintInfo=Singleton<Hint>.Inst.DrawText_Line(hintInfo);
		hintInfo=Singleton<Hint>.Inst.DrawText_SubString(hintInfo,Text.Get(50905),Text.white);
		hintInfo=Singleton<Hint>.Inst.DrawText_RandFiveElement(hintInfo,saveItem);
		
		return hintInfo;
	}
	public void Return_OnClick()
	{
		choiceBagIndex=0;
		choiceItemIndex=0;
		choiceItem=new ItemSaveData();
		isChoice=false;
		UpdateUI();
	}
	public void ChoiceItem_OnClick(MyBagItem myBagItem)
	{
		choiceBagIndex=myBagItem.bagIndex;
		choiceItemIndex=myBagItem.itemIndex;
		choiceItem=myBagItem.item;
		isChoice=true;
		UpdateUI();

	}
	public void Identify_OnClick()
	{
		List<TryItemData> tryItemList;
		// Asks for one unit of the identify item (same id as identify_ID); on failure a centred
		// message is shown and nothing is sent.
		if(Singleton<Bag>.Inst.Get_TryBagList(31012,1,out tryItemList)==false)
		{
			UIs.AddCenterMessage(Text.Get(50917));
			return;
		}


		// Uses the first returned stack for the consumed item, along with the chosen item's id,
		// bag and slot.
		Singleton<Item>.Inst.Send_IdentifyItem(tryItemList[0].itemNum,tryItemList[0].itemId,tryItemList[0].bagIndex,(byte)tryItemList[0].itemIndex,choiceItem.itemId,0,choiceBagIndex,choiceItemIndex,0,0);
		// Saves a copy of the chosen item under slot 0 in the Item singleton.
		Singleton<Item>.Inst.Set_OldItem(choiceItem.Copy(),0);

	}
	/// <summary>
	/// Returns to the list state without resetting choiceBagIndex and choiceItemIndex, unlike
	/// Return_OnClick.
	/// </summary>
	public void Ok_OnClick()
	{
		isChoice=false;
		choiceItem=new ItemSaveData();
		UpdateUI();
	}
	public void Hint_OnClick(ItemSaveData itemSaveData)
	{
		UIs.OpenUI<UIItemHint>(new object[]{new Dictionary<string,object>()
			{
				{"itemSaveData",itemSaveData}
			}
		});
	}
	public void Close_OnClick()
	{
		// Resets the selection first so the panel reopens in a clean state.
		Return_OnClick();

		UIs.CloseUI<UIAppraiser>();
	}
}

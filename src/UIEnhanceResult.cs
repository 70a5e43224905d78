/*
 * Shows a scrolling list of enhancement results read from the Item singleton's enhanceResultList.
 * Once loaded, the scroll controller gets two callbacks: the init callback caches one
 * EnhanceResultController per pooled cell, and the update callback fills a cell from the result at
 * the requested data index. Opening the window scrolls back to the first result.
 */
using UnityEngine;


public class UIEnhanceResult : UIController {

	#region Interact.
	public UIScrollController scrollController_Result;
	#endregion

	/// <summary>
	/// Cell widgets indexed [line, item], matching the grid the scroll controller hands to the init
	/// callback; null until that callback has run.
	/// </summary>
	private EnhanceResultController[,]					results;

	protected override void OnLoadComplete()
	{
		scrollController_Result.OnInitializeEnd	= ScrollController_Result_OnInit;
		scrollController_Result.OnItemUpdate	= ScrollController_Result_OnUpdate;
		scrollController_Result.Initialize();
	}

	private void ScrollController_Result_OnInit(GameObject[,] items)
	{
		results	= new EnhanceResultController[items.GetLength(0), items.GetLength(1)];

		for(int line = 0; line < items.GetLength(0); ++line)
		{
			for(int item = 0; item < items.GetLength(1); ++item)
			{
				results[line, item]	= items[line, item].GetComponent<EnhanceResultController>();
			}
		}
	}

	/// <summary>
	/// Returning false tells the scroll controller the cell has no data, either because the cell
	/// coordinates fall outside the cached grid or because the data index is outside the result
	/// list.
	/// </summary>
	private bool ScrollController_Result_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if(0 > lineIndex || lineIndex >= results.GetLength(0)) return false;
		if(0 > itemIndex || itemIndex >= results.GetLength(1)) return false;

		if(false == GUtil.CheckIndex((Singleton<Item>.Inst.enhanceResultList), dataIndex)) return false;

		EnhanceResult enhanceResult = Singleton<Item>.Inst.enhanceResultList[dataIndex];

		// Caption	
		results[lineIndex, itemIndex].label_Caption.text	= enhanceResult.caption;
		
		// Before Level	
		results[lineIndex, itemIndex].label_Level.text	= string.Format("{0} {1}", 
																		Text.Get(50989),
																		enhanceResult.beforeLv);
		
		// Current Level	
		results[lineIndex, itemIndex].label_Level2.text	= enhanceResult.currentLv.ToString();
		
		// Added Level	
		results[lineIndex, itemIndex].label_Add.text	= string.Format("{0} {1}", 
																		Text.Get(50990),
																		enhanceResult.enhanceLv);

		// Cost Item		
		string itemCost	= string.Empty;
		// Cost items whose id is missing from itemData are skipped; each remaining one is added as
		// name*count in the item's colour to the text gathered so far, with "、" passed as the
		// separator.
		for(int i = 0; i < enhanceResult.costItemList.Count; ++i)
		{
			ushort		itemId			= (ushort)enhanceResult.costItemList[i].ItemId;

			if(false == Singleton<Data>.Inst.itemData.ContainsKey(itemId))
				continue;

			string tempItemCost	= string.Format("{0}*{1}", 
												Function.GetItemName(itemId), 
												enhanceResult.costItemList[i].ItemNum);

			itemCost			= Text.DrawSubText(	itemCost, 
													tempItemCost, 
													Function.GetItemColor(Singleton<Data>.Inst.itemData[itemId].color), 
													"、");
		}
		results[lineIndex, itemIndex].label_Need.text	= itemCost;

		// Cost Money		
		string costMoney = enhanceResult.costMoney.ToString();
		results[lineIndex, itemIndex].label_Need2.text	= costMoney;

		return true;
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		UpdateUI(true);
		
		base.OnOpenUI(callByPrevius, paramList);
	}

	
	/// <summary>
	/// With init true the list jumps to its first entry; otherwise the visible cells are redrawn
	/// where they are.
	/// </summary>
	public void UpdateUI(bool init)
	{
		if(init)
		{
			scrollController_Result.UpdateTo(0, 0);
		}
		else
		{
			scrollController_Result.Refresh();
		}
	}

	
	public void Close_OnClick()
	{
		UIs.CloseUI<UIEnhanceResult>();
	}

}

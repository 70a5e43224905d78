/*
 * Shows a modal box of entries in a centred grid with one selection marker, in one of two modes:
 * bag items of a given kind and effect to use, or a fixed reward array to choose from. The static
 * openers pass positional parameters; OnOpenUI unpacks them, and the fourth slot decides the mode
 * and which later slots are read. UpdateUI reloads bag items in item mode, grows a pool of widgets
 * cloned from a template, computes the grid and background size, and marks the first entry when
 * none is chosen. Submit_OnClick sends one item use or calls the reward callback. In lot-use mode,
 * LotUse_OnClick opens a count box capped by a fight count of 200, and UseItems spreads that count
 * over bag slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUseItemBox : UIController
{
	public UISprite sprite_BG;
	public UILabel label_Title;
	public UILabel label_Description;
	public UISprite sprite_Choose;
    public GameObject close;
    public GameObject closeCorner;
    public GameObject lotUseBtn;

    public UIItemController itemWidget;

	private bool showHint;
	private bool useItem;
	private EItem itemKind;
	private ushort effectKind;
	/// <summary>
	/// Optional ordering applied to the item ids after each reload from the bag.
	/// </summary>
	private System.Comparison<ushort> sortItemProc;
	private ChooseRewardCallback chooseCallback;

	/// <summary>
	/// Widget pool whose first entry is the template itemWidget itself; extra widgets are clones
	/// made in UpdateUI.
	/// </summary>
	private List<UIItemController> itemList = new List<UIItemController>();
	/// <summary>
	/// Index into items or rewards for the active mode; -1 means nothing chosen.
	/// </summary>
	private int choosedIndex = -1;
	private List<ushort> items = new List<ushort>();
	private List<RewardData> rewards = new List<RewardData>();

    /// <summary>
    /// Grid spacing; the layout offsets use -50, half of ItemWidth, per column to centre a row.
    /// </summary>
    const float ItemWidth = 100;
    const float ItemHeight = 110;
    const ushort AddFightCountItem = 31065;
    /// <summary>
    /// Bag slots found by LotUse_OnClick, kept for UseItems when the count box calls back.
    /// </summary>
    List<TryItemData> tryBagList;

	#region Init

	protected override void OnLoadComplete()
	{
		itemList.Clear();
		itemList.Add(itemWidget);
	}

	#endregion

	public static void OpenFindAndUseItem(string title, string description, bool showHint, EItem itemKind, ushort effectKind, System.Comparison<ushort> sort)
	{
		// Item mode never passes the eighth slot, so OnOpenUI sets lotUse to false.
		UIs.OpenPushUI<UIUseItemBox>(title, description, showHint, true, itemKind, effectKind, sort);
	}

	public static void OpenChooseReward(string title, string description, bool showHint, ChooseRewardCallback chooseCallback, RewardData[] rewards)
	{
		UIs.OpenUI<UIUseItemBox>(title, description, showHint, false, chooseCallback, rewards);
	}

	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		choosedIndex = -1;
		rewards.Clear();
		items.Clear();

		label_Title.text = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
		label_Description.text = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
		label_Description.gameObject.SetActive(!string.IsNullOrEmpty(label_Description.text));
		showHint = paramList.Length >= 3 ? (bool)paramList[2] : false;
		useItem = paramList.Length >= 4 ? (bool)paramList[3] : false;
		if (useItem)
		{
			// Slot 4 is unboxed as a byte and then converted to EItem.
			itemKind = paramList.Length >= 5 ? (EItem)(byte)paramList[4] : EItem.Consume;
			effectKind = paramList.Length >= 6 ? (ushort)paramList[5] : (ushort)0;
			sortItemProc = paramList.Length >= 7 ? (System.Comparison<ushort>)paramList[6] : null;
            lotUse = paramList.Length >= 8 ? (bool)paramList[7] : false;
		}
		else
		{
			// Reward mode reads the callback from slot 4 and the reward array from slot 5.
			chooseCallback = paramList.Length >= 5 ? (ChooseRewardCallback)paramList[4] : null;
			if (paramList.Length >= 6)
				rewards.AddRange((RewardData[])paramList[5]);
		}

		base.OnOpenUI(callByPrevius, paramList);

		UpdateUI();
	}

    /// <summary>
    /// Static, so it is shared by every instance and keeps its value between openings; only item
    /// mode reassigns it.
    /// </summary>
    static bool lotUse = false;

	public void UpdateUI(bool resetChoose = false)
	{
		if (resetChoose)
			choosedIndex = -1;
		if (useItem)
		{
			// Reloaded on every update so counts reflect the bag; once no matching items remain,
			// the box closes itself.
			items = Singleton<Bag>.Inst.GetItemTable(itemKind, effectKind);
			if (items == null || items.Count == 0)
			{
				choosedIndex = -1;
				UIs.CloseUI<UIUseItemBox>();
				return;
			}
			if (sortItemProc != null)
			{
				items.Sort(sortItemProc);
			}
		}

		// The inactive mode's list was cleared in OnOpenUI, so this is the count of the active
		// list.
		int allNum = Mathf.Max(items.Count, rewards.Count);
		if (choosedIndex < 0 || choosedIndex >= allNum)
			choosedIndex = -1;
		// Walks the larger of the entry count and the pool size, cloning widgets the pool lacks
		// and hiding those beyond the entry count.
		for (int i = Mathf.Max(allNum, itemList.Count), j = 0; j < i; j++)
		{
            if (j >= itemList.Count)
            {
                UIItemController item2 = (UIItemController)Object.Instantiate(itemWidget);
                item2.transform.parent = itemWidget.transform.parent;
                item2.transform.localPosition = Vector3.zero;
                item2.transform.localRotation = Quaternion.identity;
                item2.transform.localScale = Vector3.one;
                itemList.Add(item2);
            }
            if (j >= allNum)
            {
                itemList[j].gameObject.SetActive(false);
            }
		}
        float itemLeftStart = 0;
        float itemUpStart = 0;
        int countInLine = 1;
        // Up to 4 entries form one row: with 3, left start is -100 and columns sit at -100, 0 and
        // 100.
        if (allNum <= 4)
        {
            countInLine = 4;
            itemLeftStart = -50 * (allNum - 1);
            itemUpStart = 0;
        }
        else if (allNum <= 14)
        {
            // 5 to 14 entries form two rows of the rounded-up half: with 7, countInLine is 4, left
            // start is -150 and rows sit at 55 and -55.
            countInLine = (int)(allNum / 2);
            if ((allNum % 2) > 0)
            {
                countInLine += 1;
            }
            itemLeftStart = -50 * (countInLine - 1);
            itemUpStart = 55;
        }
        else
        {
            // More than 14 form three rows: with 20, countInLine is 7, left start is -300 and rows
            // sit at 110, 0 and -110.
            countInLine = (int)(allNum / 3);
            if ((allNum % 3) > 0)
            {
                countInLine += 1;
            }
            itemLeftStart = -50 * (countInLine - 1);
            itemUpStart = ItemHeight;
        }

        // Width is at least 400; with 7 entries it is (150 + 125) * 2 = 550. Height with two rows
        // and no description is (55 + 125) * 2 = 360.
        sprite_BG.width = Mathf.Max(400, Mathf.FloorToInt((Mathf.Abs(itemLeftStart) + 125) * 2));
        sprite_BG.height = Mathf.FloorToInt((Mathf.Abs(itemUpStart) + (string.IsNullOrEmpty(label_Description.text) ? 125 : 145)) * 2);
        sprite_BG.transform.localPosition = new Vector3(0, string.IsNullOrEmpty(label_Description.text) ? -25 : -15,0);

        int showIndex = 0;
        for (int i = 0; i < allNum; i++)
        {
            RewardData rewardData;
            if (useItem)
            {
                // Item mode builds reward data on the fly from each id and its current bag count.
                rewardData = new RewardData(EReward.Item, items[i], (uint)(int)Singleton<Bag>.Inst.GetItemCount(items[i]));
            }
            else
            {
                rewardData = rewards[i];
            }
            itemList[showIndex].transform.localPosition = new Vector3(itemLeftStart + ItemWidth * (showIndex % countInLine),
                                                                itemUpStart - ItemHeight * (showIndex / countInLine),
                                                                0);
            // The reward data also travels with the click, and Item_OnClick requires triggerInfo
            // to be a RewardData.
            itemList[showIndex].UpdateWidget(false, rewardData, new EventDelegate(Item_OnClick), rewardData);
            itemList[showIndex].gameObject.SetActive(true);
            // The marker goes to the first shown entry only when nothing valid is chosen; a kept
            // choice leaves the marker where it was.
            if (choosedIndex < 0)
            {
                sprite_Choose.transform.localPosition = itemList[showIndex].transform.localPosition;
                sprite_Choose.gameObject.SetActive(true);
                choosedIndex = i;
            }
            showIndex++;
        }

        // Lot-use mode swaps the close button for the corner close and shows the batch-use button.
        close.SetActive(!lotUse);
        closeCorner.SetActive(lotUse);
        lotUseBtn.SetActive(lotUse);
	}

	public void Item_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is RewardData))
			return;
		RewardData rewardData = (RewardData)UIEventTrigger.current.triggerInfo;
        if (showHint)
        {
            // The hint receives the clicked reward data wrapped in a dictionary under the key
            // "rewardData".
            UIs.OpenUI<UIItemHint>(new object[1] { new Dictionary<string, object>() { { "rewardData", rewardData } } });
        }
		sprite_Choose.transform.localPosition = UIEventTrigger.current.transform.localPosition;
		sprite_Choose.gameObject.SetActive(true);
		if (useItem)
		{
			// Maps the click back to a list index by item id in item mode, or by Equals in reward
			// mode, taking the first match.
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != rewardData.itemId)
					continue;
				choosedIndex = i;
				break;
			}
		}
		else
		{
			for (int i = 0; i < rewards.Count; i++)
			{
				if (rewards[i].Equals(rewardData) == false)
					continue;
				choosedIndex = i;
				break;
			}
		}
	}

	public void Submit_OnClick()
	{
		if (useItem)
		{
			if (choosedIndex < 0 || choosedIndex >= items.Count)
				return;
			List<TryItemData> itemList;
			// Needs a bag slot holding at least one of the chosen item; the first slot found is
			// used.
			if (!Singleton<Bag>.Inst.Get_TryBagList(items[choosedIndex], (ushort)1, out itemList))
				return;
            if (items[choosedIndex] == AddFightCountItem)
            {
                // The fight-count item is refused once UIComposite reports a fight count of 200 or
                // more.
                if (UIs.GetUI<UIComposite>().mFightCount >= 200)
                {
                    UIs.AddCenterMessage(Text.Get(52433));
                    return;
                }
            }
			Singleton<Item>.Inst.Send_UseItem(1, items[choosedIndex], (int)itemList[0].bagIndex, (int)itemList[0].itemIndex, null);
		}
		else
		{
			if (choosedIndex < 0 || choosedIndex >= rewards.Count)
				return;
			if (chooseCallback != null)
				chooseCallback(choosedIndex, rewards[choosedIndex]);
		}
	}

    public void LotUse_OnClick()
    {
        RewardData reward = new RewardData(EReward.Item, AddFightCountItem, 0);
        // Caps the count at the items held and the room left below 200; holding 50 with a fight
        // count of 180 gives 20.
        int count = (ushort)Mathf.Min(Singleton<Bag>.Inst.GetItemCount(AddFightCountItem), 200 - UIs.GetUI<UIComposite>().mFightCount);
        if (count <= 0)
        {
            UIs.AddCenterMessage(Text.Get(52433));
            return;
        }
        if (Singleton<Bag>.Inst.Get_TryBagList(AddFightCountItem, (ushort)count, out tryBagList))
		{
			// The count box calls UseItems with the amount the player picks, up to count.
			UIs.OpenUI<UICountBox>(Text.Get(158), Text.Get(157), string.Empty, Text.Get(52593), true, reward, 0, count, new UICountBox.EndCallback(UseItems), tryBagList, true);
		}
    }

    void UseItems(object data, int count)
    {
		// Uses the slots found by the most recent LotUse_OnClick.
		if(tryBagList != null)
		{
			// Splits the chosen count over the bag slots, each slot using at most its own stack.
			for (int i = 0; i < tryBagList.Count && count > 0; i ++)
			{
				int num = Mathf.Min(count, tryBagList[i].itemNum);
				UIItemHint.Send_UseItemForLoop(num, AddFightCountItem, (int)tryBagList[i].bagIndex, (int)tryBagList[i].itemIndex, AddFightCountItem);
				count -= num;
			}
		}
    }

	public void Close_OnClick()
	{
		UIs.CloseUI<UIUseItemBox>();
	}

	/// <summary>
	/// Invoked by Submit_OnClick with the chosen index and its reward in reward mode.
	/// </summary>
	public delegate void ChooseRewardCallback(int choosedIndex, RewardData rewardData);
}

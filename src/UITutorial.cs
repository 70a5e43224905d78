/*
 * Shows a tabbed tutorial browser: five category tabs filter the tutorial table by kind into
 * tutorialList, a recycled scroll list shows the entry names, and the selected entry's title and
 * content fill a separate panel. OnLoadComplete wires the scroll controller's callbacks: OnInit
 * caches each cell's widgets, and OnUpdate fills a cell from tutorialList by its data index.
 * OnOpenUI may preselect a kind and entry from a tutorial id, then UpdateUI rebuilds the list and
 * tab colours and calls UpdateContent. Tab clicks reset the selection to the first entry, and item
 * clicks move it and refresh the cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITutorial : UIController
{
	/// <summary>
	/// Caches the widgets of one scroll cell so later updates need no child lookups.
	/// </summary>
	private class TutorialItem
	{
		public UIEventTrigger eventTrigger;
		public UISprite sprite_BG;
		public UILabel label_Name;

		public TutorialItem () { }
	}

	public UISprite sprite_BattleTag;
	public UILabel label_BattleTag;
	public UISprite sprite_SocialTag;
	public UILabel label_SocialTag;
	public UISprite sprite_ItemTag;
	public UILabel label_ItemTag;
	public UISprite sprite_ManageTag;
	public UILabel label_ManageTag;
	public UISprite sprite_RewardTag;
	public UILabel label_RewardTag;

	public UILabel label_Title;
	public UILabel label_Content;

	public UIScrollView scrollView_Content;
	public UIScrollView scrollView_Tag;

	public UIScrollController scrollController;

	/// <summary>
	/// Sized in ScrollController_OnInit to match the controller's GameObject grid, indexed as
	/// [line, item].
	/// </summary>
	private TutorialItem[,] tutorialItems;

	/// <summary>
	/// Ids of the current kind, in the table's key order; the data index in scroll callbacks and
	/// currentIndex both index this list.
	/// </summary>
	private List<ushort> tutorialList = new List<ushort>();
	private ETutorial currentKind;
	/// <summary>
	/// Position of the selected entry within tutorialList, not a tutorial id; when it is out of
	/// range, for example on an empty list, the content panel is blanked.
	/// </summary>
	private int currentIndex;
	private ushort defaultTutorialId;

	#region Init

	private void ScrollController_OnInit(GameObject[,] items)
	{
		tutorialItems = new TutorialItem[items.GetLength(0), items.GetLength(1)];
		for (int lineIndex = 0; lineIndex < items.GetLength(0); lineIndex++)
		{
			for (int itemIndex = 0; itemIndex < items.GetLength(1); itemIndex++)
			{
				tutorialItems[lineIndex,itemIndex] = new TutorialItem();
				// Sprite_BG supplies both the click trigger and the background sprite of the cell.
				tutorialItems[lineIndex,itemIndex].eventTrigger = items[lineIndex,itemIndex].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				tutorialItems[lineIndex,itemIndex].sprite_BG = items[lineIndex,itemIndex].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
				tutorialItems[lineIndex,itemIndex].label_Name = items[lineIndex,itemIndex].transform.FindChild("Label_Name").GetComponent<UILabel>();
			}
		}
	}

	private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		// Returns false for indices past the list or ids without a table entry; otherwise fills
		// the cell and returns true.
		if (dataIndex < 0 || dataIndex >= tutorialList.Count)
			return false;
		if (!Singleton<Data>.Inst.tutorialData.ContainsKey(tutorialList[dataIndex]))
			return false;

		// Storing the data index as a boxed int lets Tutorial_OnClick read back which entry was
		// clicked.
		tutorialItems[lineIndex,itemIndex].eventTrigger.triggerInfo = dataIndex;
		tutorialItems[lineIndex,itemIndex].sprite_BG.color = currentIndex == dataIndex ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		tutorialItems[lineIndex,itemIndex].label_Name.color = currentIndex == dataIndex ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		tutorialItems[lineIndex,itemIndex].label_Name.text = Text.Get(Singleton<Data>.Inst.tutorialData[tutorialList[dataIndex]].name);

		return true;
	}

	protected override void OnLoadComplete()
	{
		// Both callbacks are assigned before Initialize so the controller has them from its first
		// use.
		scrollController.OnInitializeEnd = ScrollController_OnInit;
		scrollController.OnItemUpdate = ScrollController_OnUpdate;
		scrollController.Initialize();
	}

	#endregion

	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		// The argument must be a boxed ushort; a boxed int would throw on unboxing. If the id is
		// absent from the table, the kind and index from the last opening are kept.
		defaultTutorialId = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
		if (Singleton<Data>.Inst.tutorialData.ContainsKey(defaultTutorialId))
		{
			currentKind = Singleton<Data>.Inst.tutorialData[defaultTutorialId].kind;
			currentIndex = 0;
			// Counts entries of the same kind that come before the default id in key order, the
			// same order UpdateUI uses, so the count is its list position; with Battle keys 3, 5
			// and 8 and default 8, currentIndex becomes 2.
			foreach (ushort tutorialId in Singleton<Data>.Inst.tutorialData.Keys)
			{
				if (Singleton<Data>.Inst.tutorialData[tutorialId].kind != currentKind)
					continue;
				if (tutorialId == defaultTutorialId)
					break;
				currentIndex ++;
			}
		}

		base.OnOpenUI(callByPrevius, paramList);
		UpdateUI();
	}

	public void UpdateUI()
	{
		sprite_BattleTag.color = currentKind == ETutorial.Battle ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_BattleTag.color = currentKind == ETutorial.Battle ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_SocialTag.color = currentKind == ETutorial.Social ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_SocialTag.color = currentKind == ETutorial.Social ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_ItemTag.color = currentKind == ETutorial.Item ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_ItemTag.color = currentKind == ETutorial.Item ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_ManageTag.color = currentKind == ETutorial.Manage ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_ManageTag.color = currentKind == ETutorial.Manage ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_RewardTag.color = currentKind == ETutorial.Reward ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_RewardTag.color = currentKind == ETutorial.Reward ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

		// Rebuilt on every call so the list always matches currentKind.
		tutorialList.Clear();
		foreach (ushort tutorialId in Singleton<Data>.Inst.tutorialData.Keys)
		{
			if (Singleton<Data>.Inst.tutorialData[tutorialId].kind != currentKind)
				continue;
			tutorialList.Add(tutorialId);
		}

		// Called after the list is rebuilt so the cells are refilled from the new contents.
		scrollController.UpdateTo(0, 0);
		UpdateContent();
	}

	public void UpdateContent()
	{
		// Resets the content scroll view so a new entry is not shown at the previous entry's
		// scroll offset.
		scrollView_Content.ResetPosition();

		if (currentIndex >= 0 && currentIndex < tutorialList.Count && Singleton<Data>.Inst.tutorialData.ContainsKey(tutorialList[currentIndex]))
		{
			label_Title.text = Text.Get(Singleton<Data>.Inst.tutorialData[tutorialList[currentIndex]].name);
			// The name goes through Text.Get, but the content is shown as stored.
			label_Content.text = Singleton<Data>.Inst.tutorialData[tutorialList[currentIndex]].content;
		}
		else
		{
			label_Title.text = string.Empty;
			label_Content.text = string.Empty;
		}
	}

	/// <summary>
	/// Clicking the active tab does nothing; switching tabs selects the first entry of the new
	/// kind.
	/// </summary>
	public void BattleTag_OnClick()
	{
		if (currentKind == ETutorial.Battle)
			return;
		currentKind = ETutorial.Battle;
		currentIndex = 0;
		UpdateUI();
	}

	public void SocialTag_OnClick()
	{
		if (currentKind == ETutorial.Social)
			return;
		currentKind = ETutorial.Social;
		currentIndex = 0;
		UpdateUI();
	}

	public void ItemTag_OnClick()
	{
		if (currentKind == ETutorial.Item)
			return;
		currentKind = ETutorial.Item;
		currentIndex = 0;
		UpdateUI();
	}

	public void ManageTag_OnClick()
	{
		if (currentKind == ETutorial.Manage)
			return;
		currentKind = ETutorial.Manage;
		currentIndex = 0;
		UpdateUI();
	}

	public void RewardTag_OnClick()
	{
		if (currentKind == ETutorial.Reward)
			return;
		currentKind = ETutorial.Reward;
		currentIndex = 0;
		UpdateUI();
	}

	public void Tutorial_OnClick()
	{
		// Ignores clicks whose trigger carries no int index, since only ScrollController_OnUpdate
		// sets one.
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if ((UIEventTrigger.current.triggerInfo is int) == false)
			return;
		int index = (int)UIEventTrigger.current.triggerInfo;
		// Reclicking the selected entry skips the content reset.
		if (currentIndex == index)
			return;
		if (index < 0 || index >= tutorialList.Count)
			return;
		currentIndex = (int)UIEventTrigger.current.triggerInfo;
		UpdateContent();
		// Redraws the cells so the highlight colours move to the new selection.
		scrollController.Refresh();
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UITutorial>();
    }
}

/*
 * A Unity panel lists the player's friends and assistants in a recycled scroll list and lets the
 * player pick one, storing the pick in the Social singleton's friendIndex and assistantIndex.
 * OnLoadComplete wires the scroll controller's callbacks, and ScrollController_OnInit then caches
 * each row's widgets. OnOpenUI stores an optional close callback, clears the selection and calls
 * UpdateUI, which builds and sorts friendList, restores the stored pick as chooseIndex and scrolls
 * to the top. ScrollController_OnUpdate draws each row from friendList. Choose_OnClick changes the
 * selection and, when a new entry is picked, closes the panel and runs the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIChooseFriend : UIController
{
	public delegate void CloseCallback();

	public UILabel label_NoFriend;
	public UIScrollView scrollView;
	public UIScrollController scrollController;

	/// <summary>
	/// Indexed [line, item], matching the grid of row objects the scroll controller passes to
	/// ScrollController_OnInit.
	/// </summary>
	private FriendItem[,] friendItems;
	private CloseCallback callback;
	/// <summary>
	/// Display order; a row's data index is its position in this list.
	/// </summary>
	private List<FriendItemInfo> friendList = new List<FriendItemInfo>();
	/// <summary>
	/// -1 means nothing is selected.
	/// </summary>
	private int chooseIndex = -1;

	/// <summary>
	/// Runs once after the controller builds its rows; every row object must have all these named
	/// children. The click trigger sits on the Sprite_Choose child.
	/// </summary>
	void ScrollController_OnInit(GameObject[,] items)
	{
		friendItems = new FriendItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				friendItems[i, j] = new FriendItem();
				friendItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
				friendItems[i, j].sprite_Career = items[i, j].transform.FindChild("Sprite_Career").GetComponent<UISprite>();
				friendItems[i, j].label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
				friendItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				friendItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
				friendItems[i, j].label_Choose = items[i, j].transform.FindChild("Label_Choose").GetComponent<UILabel>();
				friendItems[i, j].sprite_IsFriend = items[i, j].transform.FindChild("Sprite_IsFriend").GetComponent<UISprite>();
				friendItems[i, j].sprite_Choose = items[i, j].transform.FindChild("Sprite_Choose").GetComponent<UISprite>();
				friendItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_Choose").GetComponent<UIEventTrigger>();
			}
		}
	}

	/// <summary>
	/// Returning false tells the controller there is no data for this slot, either because the
	/// index is out of range or because the entry has a zero roleId. Assistant entries store
	/// 1-based positions, hence the index - 1 lookup.
	/// </summary>
	bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= friendList.Count) { return false; }

		FriendSaveData friend = friendList[dataIndex].isFriend ? Singleton<Social>.Inst.GetFriend(friendList[dataIndex].index) : Singleton<Social>.Inst.GetAssistant(friendList[dataIndex].index - 1);
		if (friend.roleId == 0) { return false; }
		
		// Defaults to the current server time, so assistants never show as on cooldown.
		DateTime cd = Singleton<Role>.Inst.serverDateTime;
		if (friendList[dataIndex].isFriend) { cd = Singleton<Social>.Inst.GetFriendAssistCD(friendList[dataIndex].index); }

		friendItems[lineIndex, itemIndex].sprite_Career.spriteName = Function.GetCareerPicture(friend.career);
		friendItems[lineIndex, itemIndex].label_Lv.text = "Lv." + friend.level.ToString();
		friendItems[lineIndex, itemIndex].label_Name.text = friend.name;
		friendItems[lineIndex, itemIndex].label_Score.text = Text.Get(101) + StringUtil.ToMoneyString(friend.score);

		// On cooldown the row is grayed out and unclickable, and shows the time left: 2h15m
		// displays "2" plus text 676, and 45m displays "45" plus text 664.
		if (cd > Singleton<Role>.Inst.serverDateTime)
		{
			TimeSpan remain = cd - Singleton<Role>.Inst.serverDateTime;
			friendItems[lineIndex, itemIndex].sprite_IsFriend.gameObject.SetActive(false);
			friendItems[lineIndex, itemIndex].sprite_BG.spriteName = "talk_bubble_base01";
			friendItems[lineIndex, itemIndex].sprite_BG.color = Color.gray;
			friendItems[lineIndex, itemIndex].label_Choose.transform.localPosition = new Vector3(180f, 0f, 0f);
			friendItems[lineIndex, itemIndex].label_Choose.text = (remain.Hours > 0) ? remain.Hours.ToString() + Text.Get(676) : remain.Minutes.ToString() + Text.Get(664);
			friendItems[lineIndex, itemIndex].label_Choose.color = Consts.Unity_Color_TextWhite;
			friendItems[lineIndex, itemIndex].eventTrigger.gameObject.SetActive(false);
		}
		else
		{
			friendItems[lineIndex, itemIndex].sprite_IsFriend.gameObject.SetActive(friendList[dataIndex].isFriend);
			friendItems[lineIndex, itemIndex].sprite_BG.spriteName = (dataIndex == chooseIndex) ? "talk_bubble_base02" : "talk_bubble_base01";
			friendItems[lineIndex, itemIndex].sprite_BG.color = Color.white;
			friendItems[lineIndex, itemIndex].label_Choose.transform.localPosition = new Vector3((dataIndex == chooseIndex) ? 180f : 160f, 0f, 0f);
			friendItems[lineIndex, itemIndex].label_Choose.text = (dataIndex == chooseIndex) ? Text.Get(804) : Text.Get(803);
			friendItems[lineIndex, itemIndex].label_Choose.color = new Color32(255, 240, 170, 255);
			friendItems[lineIndex, itemIndex].sprite_Choose.spriteName = (dataIndex == chooseIndex) ? "common_but" : "common_but4";
			friendItems[lineIndex, itemIndex].eventTrigger.gameObject.SetActive(true);
			// Carries the data index to Choose_OnClick.
			friendItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
		}

		return true;
	}

	protected override void OnLoadComplete()
	{
		scrollController.OnInitializeEnd = ScrollController_OnInit;
		scrollController.OnItemUpdate = ScrollController_OnUpdate;
		scrollController.Initialize();
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// The first parameter, if any, must be a CloseCallback, or the cast throws.
		callback = (paramList.Length >= 1) ? (CloseCallback) paramList[0] : null;
		chooseIndex = -1;

		UpdateUI();

		base.OnOpenUI(callByPrevius, paramList);
	}

	public void UpdateUI()
	{
		scrollView.enabled = true;

		// Built in three passes: friends off cooldown, then assistants only while the list holds
		// fewer than 5 entries, then friends on cooldown. For example, with 4 ready friends and 3
		// assistants, only the first assistant is added.
		friendList.Clear();
		foreach (byte i in Singleton<Social>.Inst.friends.Keys)
		{
			if (Singleton<Role>.Inst.serverDateTime >= Singleton<Social>.Inst.GetFriendAssistCD(i)) { friendList.Add(new FriendItemInfo(true, i)); }
		}
		for (int i = 0; i < Singleton<Social>.Inst.assistants.Count; i++)
		{
			if (friendList.Count < 5) { friendList.Add(new FriendItemInfo(false, (byte)(i + 1))); }
		}
		foreach (byte i in Singleton<Social>.Inst.friends.Keys)
		{
			if (Singleton<Role>.Inst.serverDateTime < Singleton<Social>.Inst.GetFriendAssistCD(i)) { friendList.Add(new FriendItemInfo(true, i)); }
		}
		// Sorting reorders the entries, so row indexes only make sense after this call.
		friendList.Sort(SortFriend);
		label_NoFriend.gameObject.SetActive(friendList.Count == 0);

		// Finds the stored pick in the sorted list. Assistant entries start at 1, so an
		// assistantIndex of 0 matches no assistant.
		for (int i = 0; i < friendList.Count; i++)
		{
			if (friendList[i].isFriend && friendList[i].index == Singleton<Social>.Inst.friendIndex)
			{
				chooseIndex = i;
				break;
			}
			if (!friendList[i].isFriend && friendList[i].index == Singleton<Social>.Inst.assistantIndex)
			{
				chooseIndex = i;
				break;
			}
		}
		
		// Jumps back to the first row and redraws it with the new list.
		scrollController.UpdateTo(0, 0);
	}

	/// <summary>
	/// Sort order: entries off cooldown first, then friends before assistants, then higher score
	/// first. For example, a ready assistant with score 900 sorts after a ready friend with score
	/// 100, but before a friend on cooldown.
	/// </summary>
	private int SortFriend(FriendItemInfo a, FriendItemInfo b)
	{
		bool aCD = (a.isFriend) ? Singleton<Role>.Inst.serverDateTime >= Singleton<Social>.Inst.GetFriendAssistCD(a.index) : true;
		bool bCD = (b.isFriend) ? Singleton<Role>.Inst.serverDateTime >= Singleton<Social>.Inst.GetFriendAssistCD(b.index) : true;
		uint aScore = (a.isFriend) ? Singleton<Social>.Inst.GetFriend(a.index).score : Singleton<Social>.Inst.GetAssistant(a.index - 1).score;
		uint bScore = (b.isFriend) ? Singleton<Social>.Inst.GetFriend(b.index).score : Singleton<Social>.Inst.GetAssistant(b.index - 1).score;

		if (aCD && !bCD) { return -1; }
		if (!aCD && bCD) { return 1; }

		if (a.isFriend && !b.isFriend) { return -1; }
		if (!a.isFriend && b.isFriend) { return 1; }

		if (aScore > bScore) { return -1; }
		if (aScore < bScore) { return 1; }

		return 0;
	}
	
	/// <summary>
	/// Ignores clicks that don't come from a row trigger carrying a valid int data index.
	/// </summary>
	public void Choose_OnClick()
	{
		if (UIEventTrigger.current == null) { return; }
		if (UIEventTrigger.current.triggerInfo == null) { return; }
		if (!(UIEventTrigger.current.triggerInfo is int)) { return; }

		int index = (int)UIEventTrigger.current.triggerInfo;
		if (index < 0 || index >= friendList.Count) { return; }

		// Clicking the current pick deselects it and clears both stored indexes.
		if (chooseIndex == index)
		{
			chooseIndex = -1;
			Singleton<Social>.Inst.friendIndex = 0;
			Singleton<Social>.Inst.assistantIndex = 0;
		}
		else
		{
			// Only one of the two stored indexes is set and the other is zeroed, then the panel
			// closes and the callback runs.
			chooseIndex = index;
			Singleton<Social>.Inst.friendIndex = (friendList[chooseIndex].isFriend) ? friendList[chooseIndex].index : (byte) 0;
			Singleton<Social>.Inst.assistantIndex = (!friendList[chooseIndex].isFriend) ? friendList[chooseIndex].index : (byte) 0;
			Close_OnClick();
		}

		// Redraws the visible rows so the highlight follows chooseIndex.
		scrollController.Refresh();
	}
	
	public void Close_OnClick()
	{
		UIs.CloseUI<UIChooseFriend>();
		if (callback != null) { callback(); }
	}

	private class FriendItem
	{
		public UISprite sprite_BG;
		public UISprite sprite_Career;
		public UILabel label_Lv;
		public UILabel label_Name;
		public UILabel label_Score;
		public UILabel label_Choose;
		public UISprite sprite_IsFriend;
		public UISprite sprite_Choose;
		public UIEventTrigger eventTrigger;
	}

	/// <summary>
	/// For friends, index is a key of the friends collection; for assistants, it is the 1-based
	/// position in the assistants list.
	/// </summary>
	private class FriendItemInfo
	{
		public bool isFriend;
		public byte index;

		public FriendItemInfo(bool isFriend, byte index)
		{
			this.isFriend = isFriend;
			this.index = index;
		}
	}
}

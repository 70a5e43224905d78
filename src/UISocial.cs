/*
 * Drives a tabbed social window whose active page (friend list, blacklist, incoming friend
 * invites, mailbox, mail composer, gift code or Facebook invite) is held in currentFunction. Tab
 * and sub-tab clicks set that value and call UpdateUI. UpdateUI rebuilds friendIndexList or
 * mailIndexList from the Social singleton, sorts them and redraws the scroll lists from the top.
 * Scroll cells are recycled: each controller's init callback caches a cell's child widgets once,
 * and its update callback fills a cell from a data index. The update callback also stores that
 * index (or a Facebook key) in the cell's triggerInfo, which the click handlers read back to find
 * the data. Most user actions send a protocol packet through ClientSocket; the public Update*
 * methods and SearchCallback let other code refresh the window afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISocial : UIController
{
	/// <summary>
	/// Page selector. OnOpenUI takes its first parameter as a boxed byte and casts it to this enum.
	/// </summary>
	public enum EFunction : byte
	{
		FriendList = 0,
		BlackList,
		MailBox,
		SendMail,
		FriendInvite,
		Gift,
		FBInvite,
	}

	/// <summary>
	/// Friend ordering kinds. DateUp and DateDown both use SortByState, and DateDown reverses the
	/// sorted list afterwards.
	/// </summary>
	public enum EFriendSort : byte
	{
		Career = 0,
		Name,
		Level,
		Score,
		DateUp,
		DateDown,
	}

	public UISprite sprite_FriendTag;
	public UILabel label_FriendTag;
	public UISprite sprite_MailTag;
	public UILabel label_MailTag;
	public UISprite sprite_GiftTag;
	public UILabel label_GiftTag;
	public UISprite sprite_FBInviteTag;
	public UILabel label_FBInviteTag;
	public UILabel label_FBLogin;
	public UISprite sprite_FriendDot;
	public UISprite sprite_MailDot;
	public UISprite sprite_GiftDot;
	public UISprite sprite_FBInviteDot;
	/// <summary>
	/// Three sub-tabs whose meaning depends on the page. Friend pages use all three (friend list,
	/// blacklist, invites) and mail pages use the first two (mailbox, composer). UpdateUI hides any
	/// sub-tab whose caption is left empty.
	/// </summary>
	public UILabel label_FunctionTag1;
	public UILabel label_FunctionTag2;
	public UILabel label_FunctionTag3;
	public UISprite sprite_FunctionDot1;
	public UISprite sprite_FunctionDot2;
	public UISprite sprite_FunctionDot3;
	public UISprite sprite_FunctionTag1;
	public UISprite sprite_FunctionTag2;
	public UISprite sprite_FunctionTag3;
	/// <summary>
	/// The active page. Lists, comparers, scroll update callbacks and click handlers all branch on
	/// it.
	/// </summary>
	private EFunction currentFunction;
	/// <summary>
	/// Non-null while a name-search result is shown. The friend scroll then has exactly one row,
	/// and the invite and delete buttons are hidden. UpdateUI resets it to null.
	/// </summary>
	private FriendSaveData currentSearchData;

	public GameObject friend;
	public UIScrollController scrollController_Friend;
	public UIInput input_Search;
	public UILabel label_FriendLimit;
	/// <summary>
	/// Cached widgets of each recycled friend cell, indexed [line, item] like the scroll
	/// controller's GameObject grid.
	/// </summary>
	private FriendScrollItem[,] friendScrollItems;

	public GameObject mail;
	public UIScrollController scrollController_Mail;
	public UILabel label_MailTitle;
	public UILabel label_MailCount;
	public UISprite sprite_RecieveContentBG;
	public UILabel label_RecieveName;
	public UILabel label_RecieveDate;
	public UILabel label_RecieveTitle;
	public UILabel label_RecieveContent;
	public UIItemController itemWidget_RecieveItem;
	public UISprite sprite_TakeAll;
	public UISprite sprite_DeleteAll;
	public UISprite sprite_TakeOne;
	public UILabel label_TakeOne;
	public UISprite sprite_Reply;
	public UISprite sprite_SendContentBG;
	public UIInput input_SendName;
	public UIInput input_SendContent;
	public UIItemController itemWidget_SendItem;
	/// <summary>
	/// Cached widgets of each recycled mail cell. The mail scroll shows mails in the mailbox and
	/// recipient friends in the composer.
	/// </summary>
	private MailScrollItem[,] mailScrollItems;
	/// <summary>
	/// Item attached to the outgoing mail. An itemId with no entry in itemData makes Send_OnClick
	/// and UpdateSendMail treat the mail as text only.
	/// </summary>
	private TryItemData sendItemInfo;

	/// <summary>
	/// Lucky-bag id whose reward list fills the itemWidget_GetGift preview row in UpdateSendGift.
	/// </summary>
	public readonly ushort GetGift = 12007;
	/// <summary>
	/// Item ids for the four itemWidget_SendGift slots. The sprite_SendGift entry at the same index
	/// turns on once sendGiftCount reaches 1, 3, 5 or 10.
	/// </summary>
	public readonly ushort[] SendGift = {35001, 35002, 35003, 35004};
	public GameObject gift;
	public UIInput input_GiftCode;
	public UILabel label_SendGiftDone;
	public UILabel label_GiftCode;
	public UIItemController[] itemWidget_GetGift = new UIItemController[6];
	public UISprite[] sprite_SendGift = new UISprite[4];
	public UIItemController[] itemWidget_SendGift = new UIItemController[4];

	/// <summary>
	/// Eleven invite-reward item ids. Entry i becomes claimable after (i+1)*5 invites, so the first
	/// needs 5 and the last needs 55.
	/// </summary>
	public readonly ushort[] FBInviteGift = new ushort[] {35178, 35095, 35096, 35097, 35098, 35099, 35100, 35101, 35102, 35103, 35104};
	public GameObject fbInvite;
	public UISprite sprite_FBFriendBG;
	public UISprite sprite_FBLogin;
	public UISprite sprite_FBInviteOne;
	public UISprite sprite_FBInviteAll;
	public UIScrollController scrollController_FBReward;
	public UIScrollController scrollController_FBFriend;

	/// <summary>
	/// Widget handles of one recycled friend cell, found by child name once in
	/// ScrollController_Friend_OnInit.
	/// </summary>
	private class FriendScrollItem
	{
		public UIEventTrigger eventTrigger_Friend;
		public UILabel label_Career;
		public UILabel label_Name;
		public UILabel label_State;
		public UILabel label_Level;
		public UILabel label_Score;
		public UIEventTrigger eventTrigger_Yes;
		public UIEventTrigger eventTrigger_No;
		public UIEventTrigger eventTrigger_Delete;
	}
	/// <summary>
	/// Widget handles of one recycled mail-list cell, found by child name in
	/// ScrollController_Mail_OnInit.
	/// </summary>
	private class MailScrollItem
	{
		public UIEventTrigger eventTrigger_Mail;
		public UILabel label_Kind;
		public UILabel label_ContentInfo;
		public UISprite sprite_Choose;
		public UISprite sprite_Read;
	}
	/// <summary>
	/// Locates one mail in Social.mails by kind and per-kind key. mailIndexList holds these entries
	/// in display order.
	/// </summary>
	private class MailInfo
	{
		public EMail kind;
		public byte index;
		public uint mailId;

		public MailInfo(EMail kind_, byte index_, uint mailId_)
		{
			kind = kind_;
			index = index_;
			mailId = mailId_;
		}
	}
	/// <summary>
	/// Remembered sort kind. UpdateUI re-applies it every time a friend page is rebuilt, so a
	/// chosen order survives page switches.
	/// </summary>
	private EFriendSort friendSortKind = EFriendSort.DateUp;
	/// <summary>
	/// Display-ordered byte keys or positions into the Social friend, black or invite collection
	/// for the current page. In the composer it also lists friends as recipients.
	/// </summary>
	private List<byte> friendIndexList = new List<byte>();
	/// <summary>
	/// Mailbox rows in display order, newest first after UpdateUI sorts them.
	/// </summary>
	private List<MailInfo> mailIndexList = new List<MailInfo>();
	/// <summary>
	/// Row of the selected mail in mailIndexList, or -1 for no selection.
	/// ScrollController_Mail_OnUpdate uses it to show the highlight sprite.
	/// </summary>
	private int chooseIndex = -1;

	/// <summary>
	/// Builds a parallel array of cached cell widgets so the update callback does not search
	/// children on every scroll step.
	/// </summary>
	private void ScrollController_Friend_OnInit(GameObject[,] items)
	{
		friendScrollItems = new FriendScrollItem[items.GetLength(0), items.GetLength(1)];
		for(int i = 0;i < items.GetLength(0);i++)
		{
			for(int j = 0;j < items.GetLength(1);j++)
			{
				friendScrollItems[i, j] = new FriendScrollItem();
				friendScrollItems[i, j].eventTrigger_Friend = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				friendScrollItems[i, j].label_Career = items[i, j].transform.FindChild("Label_Career").GetComponent<UILabel>();
				friendScrollItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				friendScrollItems[i, j].label_State = items[i, j].transform.FindChild("Label_State").GetComponent<UILabel>();
				friendScrollItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
				friendScrollItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
				friendScrollItems[i, j].eventTrigger_Yes = items[i, j].transform.FindChild("Sprite_Yes").GetComponent<UIEventTrigger>();
				friendScrollItems[i, j].eventTrigger_No = items[i, j].transform.FindChild("Sprite_No").GetComponent<UIEventTrigger>();
				friendScrollItems[i, j].eventTrigger_Delete = items[i, j].transform.FindChild("Sprite_Delete").GetComponent<UIEventTrigger>();
			}
		}
	}
	/// <summary>
	/// Fills the cell at [lineIndex, itemIndex] with data row dataIndex. Returns false when the row
	/// is out of range or its entry cannot be found.
	/// </summary>
	private bool ScrollController_Friend_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		FriendSaveData friendSaveData = null;
		// Without a search, dataIndex is a position in friendIndexList, resolved against the
		// collection for the current page. Other pages leave friendSaveData null and the row is
		// rejected below.
		if (currentSearchData == null)
		{
			if (dataIndex < 0 || dataIndex >= friendIndexList.Count)
			{
				return false;
			}
			switch (currentFunction)
			{
				case EFunction.FriendList:
					friendSaveData = Singleton<Social>.Inst.GetFriend(friendIndexList[dataIndex]);
					break;

				case EFunction.BlackList:
					friendSaveData = Singleton<Social>.Inst.GetBlack(friendIndexList[dataIndex]);
					break;

				case EFunction.FriendInvite:
					friendSaveData = Singleton<Social>.Inst.GetInvite(friendIndexList[dataIndex]);
					break;
			}
		}
		else
		{
			// A search result is a single entry, so only row 0 exists.
			if (dataIndex != 0)
			{
				return false;
			}
			friendSaveData = currentSearchData;
		}
		if (friendSaveData == null)
		{
			return false;
		}
		// Accept and decline buttons appear only on the invite page, and delete only on the
		// blacklist. Both sets are hidden while a search result is shown, and the state label
		// shows only when neither set does.
		bool inviteShow = (currentFunction == EFunction.FriendInvite && currentSearchData == null);
		bool deleteShow = (currentFunction == EFunction.BlackList && currentSearchData == null);

		// The row index stored here is what Friend_OnClick reads back to find the friend.
		friendScrollItems[lineIndex, itemIndex].eventTrigger_Friend.triggerInfo = dataIndex;
		friendScrollItems[lineIndex, itemIndex].label_Career.text = Function.GetCareerText(friendSaveData.career);
		friendScrollItems[lineIndex, itemIndex].label_Name.text = friendSaveData.name;
		friendScrollItems[lineIndex, itemIndex].label_Level.text = Function.GetCareerDescript(friendSaveData.career) + " " + friendSaveData.level.ToString();
		friendScrollItems[lineIndex, itemIndex].label_Score.text = StringUtil.ToMoneyString(friendSaveData.score);
		friendScrollItems[lineIndex, itemIndex].label_State.gameObject.SetActive(!inviteShow && !deleteShow);
		// Online friends get a fixed text in green. Offline friends get the offline month and day
		// formatted into a gray text.
		friendScrollItems[lineIndex, itemIndex].label_State.text = friendSaveData.isOnline ? Text.Get(52223) : string.Format(Text.Get(52214), friendSaveData.offlineMonth, friendSaveData.offlineDay);
		friendScrollItems[lineIndex, itemIndex].label_State.color = friendSaveData.isOnline ? Consts.Unity_Color_Green : Consts.Unity_Color_Gray;
		friendScrollItems[lineIndex, itemIndex].eventTrigger_Yes.gameObject.SetActive(inviteShow);
		// The accept, decline and delete buttons carry the same row index, so InviteYes_OnClick,
		// InviteNo_OnClick and Delete_OnClick resolve the same entry.
		friendScrollItems[lineIndex, itemIndex].eventTrigger_Yes.triggerInfo = dataIndex;
		friendScrollItems[lineIndex, itemIndex].eventTrigger_No.gameObject.SetActive(inviteShow);
		friendScrollItems[lineIndex, itemIndex].eventTrigger_No.triggerInfo = dataIndex;
		friendScrollItems[lineIndex, itemIndex].eventTrigger_Delete.gameObject.SetActive(deleteShow);
		friendScrollItems[lineIndex, itemIndex].eventTrigger_Delete.triggerInfo = dataIndex;

		return true;
	}
	/// <summary>
	/// Same child-name caching as the friend scroll, for the mail list cells.
	/// </summary>
	private void ScrollController_Mail_OnInit(GameObject[,] items)
	{
		mailScrollItems = new MailScrollItem[items.GetLength(0), items.GetLength(1)];
		for(int i = 0;i < items.GetLength(0);i++)
		{
			for(int j = 0;j < items.GetLength(1);j++)
			{
				mailScrollItems[i, j] = new MailScrollItem();
				mailScrollItems[i, j].eventTrigger_Mail = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				mailScrollItems[i, j].label_Kind = items[i, j].transform.FindChild("Label_Kind").GetComponent<UILabel>();
				mailScrollItems[i, j].label_ContentInfo = items[i, j].transform.FindChild("Label_ContentInfo").GetComponent<UILabel>();
				mailScrollItems[i, j].sprite_Choose = items[i, j].transform.FindChild("Sprite_Choose").GetComponent<UISprite>();
				mailScrollItems[i, j].sprite_Read = items[i, j].transform.FindChild("Sprite_Read").GetComponent<UISprite>();
			}
		}
	}
	/// <summary>
	/// Serves two pages. MailBox rows are mails from mailIndexList, and SendMail rows are friends
	/// from friendIndexList offered as recipients. Any other page yields no rows.
	/// </summary>
	private bool ScrollController_Mail_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		MailSaveData mailSaveData = null;
		FriendSaveData friendSaveData = null;
		switch (currentFunction)
		{
			case EFunction.MailBox:
			{
				if (dataIndex < 0 || dataIndex >= mailIndexList.Count)
				{
					return false;
				}
				mailSaveData = Singleton<Social>.Inst.GetMail(mailIndexList[dataIndex].kind, mailIndexList[dataIndex].index);
				if (mailSaveData == null)
				{
					return false;
				}
				break;
			}

			case EFunction.SendMail:
			{
				if (dataIndex < 0 || dataIndex >= friendIndexList.Count)
				{
					return false;
				}
				friendSaveData = Singleton<Social>.Inst.GetFriend(friendIndexList[dataIndex]);
				if (friendSaveData == null)
				{
					return false;
				}
				break;
			}

			default:
				return false;
		}
		mailScrollItems[lineIndex, itemIndex].eventTrigger_Mail.triggerInfo = dataIndex;
		// Mail rows show the sender-kind text and the title. Recipient rows show only the friend's
		// name, with the content label left empty.
		mailScrollItems[lineIndex, itemIndex].label_Kind.text = (mailSaveData != null ? Function.GetMailSenderText(mailSaveData.senderKind) : friendSaveData.name);
		mailScrollItems[lineIndex, itemIndex].label_ContentInfo.text = (mailSaveData != null ? mailSaveData.title : string.Empty);
		// The highlight follows chooseIndex and appears only in the mailbox.
		mailScrollItems[lineIndex, itemIndex].sprite_Choose.gameObject.SetActive(currentFunction == EFunction.MailBox && dataIndex == chooseIndex);
		// sprite_Read is active for mailbox rows whose kind is neither ServerMail nor Package.
		mailScrollItems[lineIndex, itemIndex].sprite_Read.gameObject.SetActive(currentFunction == EFunction.MailBox && !(mailIndexList[dataIndex].kind == EMail.ServerMail || mailIndexList[dataIndex].kind == EMail.Package));

		return true;
	}

	/// <summary>
	/// Widget handles of one invite-reward cell. The claim button's sprite and trigger live on the
	/// same child.
	/// </summary>
	private class FBRewardScrollItem
	{
		public UIItemController itemWidget;
		public UILabel label_Title;
		public UILabel label_GetReward;
		public UISprite sprite_GetReward;
		public UIEventTrigger eventTrigger_GetReward;
	}
	/// <summary>
	/// Widget handles of one Facebook friend cell: head picture, name and a tick sprite.
	/// </summary>
	private class FBFriendScrollItem
	{
		public UIEventTrigger eventTrigger_Friend;
		public UITexture texture_Head;
		public UILabel label_Name;
		public UISprite sprite_Choose;
	}
	private FBRewardScrollItem[,] fbRewardScrollItems;
	private FBFriendScrollItem[,] fbFriendScrollItems;
	/// <summary>
	/// Count of invite rewards already claimed, counted from the first. Reward row i counts as
	/// claimed when this is at least i+1.
	/// </summary>
	public byte fbGetRewardCount;
	/// <summary>
	/// Total invites recorded. It is compared with each reward's required count, and it caps the
	/// amount that SendFBInvite reports.
	/// </summary>
	public ushort fbInvitedCount;
	/// <summary>
	/// Keys of Facebook friends ticked for invitation. Being a set, each key toggles cleanly
	/// between added and removed.
	/// </summary>
	private HashSet<string> fbFriendChooseList = new HashSet<string>();
	/// <summary>
	/// Keys from FBs.invitableFriends whose name is not yet in Social.fbInvitedList, in dictionary
	/// enumeration order. It is the row source for the Facebook friend scroll.
	/// </summary>
	private List<string> fbFriendKeyList = new List<string>();

	/// <summary>
	/// Caches reward-cell widgets once, like the other init callbacks.
	/// </summary>
	private void ScrollController_FBReward_OnInit(GameObject[,] items)
	{
		fbRewardScrollItems = new FBRewardScrollItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				fbRewardScrollItems[i, j] = new FBRewardScrollItem();
				fbRewardScrollItems[i, j].itemWidget = items[i, j].transform.FindChild("ItemWidget").GetComponent<UIItemController>();
				fbRewardScrollItems[i, j].label_Title = items[i, j].transform.FindChild("Label_Title").GetComponent<UILabel>();
				fbRewardScrollItems[i, j].label_GetReward = items[i, j].transform.FindChild("Label_GetReward").GetComponent<UILabel>();
				fbRewardScrollItems[i, j].sprite_GetReward = items[i, j].transform.FindChild("Sprite_GetReward").GetComponent<UISprite>();
				fbRewardScrollItems[i, j].eventTrigger_GetReward = items[i, j].transform.FindChild("Sprite_GetReward").GetComponent<UIEventTrigger>();
			}
		}
	}
	/// <summary>
	/// Draws one invite-reward row from FBInviteGift and shows one of three states: not reached,
	/// claimable, or already claimed.
	/// </summary>
	private bool ScrollController_FBReward_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= FBInviteGift.Length)
		{
			return false;
		}
		RewardData rewardData = new RewardData(EReward.Item, FBInviteGift[dataIndex], 1);
		int needCount = 0;
		// Equals (dataIndex+1)*5 in integer arithmetic: row 0 needs 5, row 2 needs 15, row 10
		// needs 55.
		needCount = ((dataIndex + 1) * 50) / 10;

		fbRewardScrollItems[lineIndex, itemIndex].itemWidget.UpdateWidget(false, rewardData, new EventDelegate(FBReward_OnClick), rewardData);
		fbRewardScrollItems[lineIndex, itemIndex].label_Title.text = string.Format(Text.Get(52655), needCount);
		// Example: fbInvitedCount 12 and fbGetRewardCount 1. Row 0 (needs 5) shows as claimed. Row
		// 1 (needs 10) is reached and 1 < 2, so its button shows. Row 2 (needs 15) is not reached.
		if (fbInvitedCount < needCount)
		{
			fbRewardScrollItems[lineIndex, itemIndex].label_GetReward.text = Text.Get(52659);
			fbRewardScrollItems[lineIndex, itemIndex].sprite_GetReward.gameObject.SetActive(false);
		}
		else if (fbGetRewardCount < dataIndex + 1)
		{
			fbRewardScrollItems[lineIndex, itemIndex].label_GetReward.text = Text.Get(52657);
			fbRewardScrollItems[lineIndex, itemIndex].sprite_GetReward.gameObject.SetActive(true);
		}
		else
		{
			fbRewardScrollItems[lineIndex, itemIndex].label_GetReward.text = Text.Get(52656);
			fbRewardScrollItems[lineIndex, itemIndex].sprite_GetReward.gameObject.SetActive(false);
		}
		// Stores the row index on the claim trigger. FBGetReward_OnClick itself sends no index.
		fbRewardScrollItems[lineIndex, itemIndex].eventTrigger_GetReward.triggerInfo = dataIndex;

		return true;
	}

	/// <summary>
	/// Caches Facebook friend cell widgets once.
	/// </summary>
	private void ScrollController_FBFriend_OnInit(GameObject[,] items)
	{
		fbFriendScrollItems = new FBFriendScrollItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				fbFriendScrollItems[i, j] = new FBFriendScrollItem();
				fbFriendScrollItems[i, j].eventTrigger_Friend = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				fbFriendScrollItems[i, j].texture_Head = items[i, j].transform.FindChild("Texture_Head").GetComponent<UITexture>();
				fbFriendScrollItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				fbFriendScrollItems[i, j].sprite_Choose = items[i, j].transform.FindChild("Sprite_Choose").GetComponent<UISprite>();
			}
		}
	}
	/// <summary>
	/// Fills a Facebook friend cell from fbFriendKeyList. Rows whose key is no longer in
	/// invitableFriends, or when that dictionary is null, return false.
	/// </summary>
	private bool ScrollController_FBFriend_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= fbFriendKeyList.Count)
		{
			return false;
		}

		string key = fbFriendKeyList[dataIndex];
		FBFriendInfo info;
		if (Singleton<FBs>.Inst.invitableFriends == null || (Singleton<FBs>.Inst.invitableFriends.TryGetValue(key, out info)) == false)
		{
			return false;
		}
		bool needLoadTexture = true;
		// Cells are recycled while scrolling. If this cell already shows the same key, its head
		// picture is kept, so Refresh does not start a new URL load for every visible friend.
		if (fbFriendScrollItems[lineIndex, itemIndex].eventTrigger_Friend.triggerInfo != null && fbFriendScrollItems[lineIndex, itemIndex].eventTrigger_Friend.triggerInfo is string && fbFriendScrollItems[lineIndex, itemIndex].eventTrigger_Friend.triggerInfo.Equals(key))
		{
			needLoadTexture = false;
		}
		// The key, not a row number, becomes the trigger info. FBFriend_OnClick expects a string
		// here.
		fbFriendScrollItems[lineIndex, itemIndex].eventTrigger_Friend.triggerInfo = key;
		fbFriendScrollItems[lineIndex, itemIndex].label_Name.text = info.name;
		fbFriendScrollItems[lineIndex, itemIndex].sprite_Choose.gameObject.SetActive(fbFriendChooseList.Contains(key));
		if (needLoadTexture)
		{
			// Clearing the texture first keeps the previous occupant's picture from showing while
			// the new one loads.
			fbFriendScrollItems[lineIndex, itemIndex].texture_Head.mainTexture = null;
			TextureManager.LoadFromUrl(info.pictureUrl, fbFriendScrollItems[lineIndex, itemIndex].texture_Head);
		}

		return true;
	}

	/// <summary>
	/// Each controller gets its callbacks before Initialize, so the cell caches are built when
	/// initialization ends and later updates have a filler. The base call comes after all four
	/// controllers are ready.
	/// </summary>
	protected override void OnLoadComplete()
	{
		scrollController_Friend.OnInitializeEnd = ScrollController_Friend_OnInit;
		scrollController_Friend.OnItemUpdate = ScrollController_Friend_OnUpdate;
		scrollController_Friend.Initialize();

		scrollController_Mail.OnInitializeEnd = ScrollController_Mail_OnInit;
		scrollController_Mail.OnItemUpdate = ScrollController_Mail_OnUpdate;
		scrollController_Mail.Initialize();

		scrollController_FBReward.OnInitializeEnd = ScrollController_FBReward_OnInit;
		scrollController_FBReward.OnItemUpdate = ScrollController_FBReward_OnUpdate;
		scrollController_FBReward.Initialize();

		scrollController_FBFriend.OnInitializeEnd = ScrollController_FBFriend_OnInit;
		scrollController_FBFriend.OnItemUpdate = ScrollController_FBFriend_OnUpdate;
		scrollController_FBFriend.Initialize();

		base.OnLoadComplete();
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		ClientSocket.Send((byte)Protocol.Type.GetPlayer, (byte)Protocol.GetPlayer.GetMail, false);    // 拿信件

		// paramList[0] must be a boxed byte, because unboxing any other type to byte throws
		// InvalidCastException. With no parameters the window opens on the friend list (value 0).
		currentFunction = paramList.Length >= 1 ? (EFunction)(byte)paramList[0] : (EFunction)0;

		// The gift tab is visible only when both role flags are set.
		sprite_GiftTag.gameObject.SetActive(Singleton<Role>.Inst.appPublished && Singleton<Role>.Inst.appOpenBeta);

		// Clearing the selection before UpdateUI lets the mailbox branch select the first mail
		// fresh.
		chooseIndex = -1;
		UpdateUI();

		// Composer parameters are applied after UpdateUI, because UpdateUI empties input_SendName
		// and the attached item. Parameter 2 is the recipient name and parameter 3 the item to
		// attach, and UpdateSendMail then redraws with them.
		switch (currentFunction)
		{
			case EFunction.SendMail:
			{
				input_SendName.value = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
				sendItemInfo = paramList.Length >= 3 ? (TryItemData)paramList[2] : default(TryItemData);
				UpdateSendMail();
				break;
			}
		}
		
		base.OnOpenUI(callByPrevius, paramList);
	}

	/// <summary>
	/// Clearing the Facebook lists means a reopened window starts with no friend ticked and no
	/// stale rows.
	/// </summary>
	protected override bool OnCloseUI(params object[] paramList)
	{
		fbFriendKeyList.Clear();
		fbFriendChooseList.Clear();
		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Rebuilds the whole window for currentFunction. It resets per-page state, sets tab colours,
	/// fills and sorts the row lists, shows the right panel, and ends with the red dots.
	/// </summary>
	public void UpdateUI()
	{
		// Everything tied to the previous page is dropped: row lists, search result, open mail,
		// composer text and attached item.
		friendIndexList.Clear();
		mailIndexList.Clear();
		currentSearchData = null;
		Singleton<Social>.Inst.currentMailContent = null;
		input_SendName.value = string.Empty;
		input_SendContent.value = string.Empty;
		sendItemInfo.itemId = 0;

		// The main friend tab covers three pages and the main mail tab covers two. Each tab is
		// coloured as chosen when any of its pages is active.
		sprite_FriendTag.color = (currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_FriendTag.color = (currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_MailTag.color = (currentFunction == EFunction.MailBox || currentFunction == EFunction.SendMail) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_MailTag.color = (currentFunction == EFunction.MailBox || currentFunction == EFunction.SendMail) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_GiftTag.color = (currentFunction == EFunction.Gift) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_GiftTag.color = (currentFunction == EFunction.Gift) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_FBInviteTag.color = (currentFunction == EFunction.FBInvite) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_FBInviteTag.color = (currentFunction == EFunction.FBInvite) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		string text1 = string.Empty;
		string text2 = string.Empty;
		string text3 = string.Empty;
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				text1 = Text.Get(621);
				text2 = Text.Get(622);
				text3 = Text.Get(619);
				// The friend list uses the dictionary's own keys, while the blacklist and invite
				// pages below use positions 0..Count-1.
				friendIndexList.AddRange(Singleton<Social>.Inst.friends.Keys);
				break;
			}

			case EFunction.BlackList:
			{
				text1 = Text.Get(621);
				text2 = Text.Get(622);
				text3 = Text.Get(619);
				for (byte i = 0; i < Singleton<Social>.Inst.blacks.Count; i++)
				{
					friendIndexList.Add(i);
				}
				break;
			}

			case EFunction.FriendInvite:
			{
				text1 = Text.Get(621);
				text2 = Text.Get(622);
				text3 = Text.Get(619);
				for (byte i = 0; i < Singleton<Social>.Inst.invites.Count; i++)
				{
					friendIndexList.Add(i);
				}
				break;
			}

			case EFunction.MailBox:
			{
				text1 = Text.Get(623);
				text2 = Text.Get(624);
				// Walks each EMail value from Package through LocalMail and collects every stored
				// mail with its key and id, then sorts newest first with SortMailByDate.
				for (EMail i = EMail.Package; i <= EMail.LocalMail; i++)
				{
					if (Singleton<Social>.Inst.mails.ContainsKey(i))
					{
						foreach (byte j in Singleton<Social>.Inst.mails[i].Keys)
						{
							mailIndexList.Add(new MailInfo(i, j, Singleton<Social>.Inst.mails[i][j].mailId));
						}
					}
				}
				mailIndexList.Sort(SortMailByDate);
				break;
			}

			case EFunction.SendMail:
			{
				text1 = Text.Get(623);
				text2 = Text.Get(624);
				friendIndexList.AddRange(Singleton<Social>.Inst.friends.Keys);
				break;
			}

			case EFunction.Gift:
			{
				break;
			}

			case EFunction.FBInvite:
			{
				break;
			}
		}
		// A sub-tab's parent object is hidden when its caption stays empty. Mail pages therefore
		// show two sub-tabs, and the Gift and FBInvite pages show none.
		label_FunctionTag1.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(text1));
		label_FunctionTag1.text = text1;
		// Sub-tab 1 is highlighted for FriendList or MailBox, sub-tab 2 for BlackList or SendMail,
		// and sub-tab 3 for FriendInvite.
		sprite_FunctionTag1.color = (currentFunction == EFunction.FriendList || currentFunction == EFunction.MailBox) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_FunctionTag1.color = (currentFunction == EFunction.FriendList || currentFunction == EFunction.MailBox) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		label_FunctionTag2.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(text2));
		label_FunctionTag2.text = text2;
		sprite_FunctionTag2.color = (currentFunction == EFunction.BlackList || currentFunction == EFunction.SendMail) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_FunctionTag2.color = (currentFunction == EFunction.BlackList || currentFunction == EFunction.SendMail) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		label_FunctionTag3.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(text3));
		label_FunctionTag3.text = text3;
		sprite_FunctionTag3.color = (currentFunction == EFunction.FriendInvite) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_FunctionTag3.color = (currentFunction == EFunction.FriendInvite) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

		// Shown on the friend-list and invite pages as a caption, the friend count and the VIP
		// friend limit. For example, 12 friends at a VIP level whose limit is 30 gives "...
		// 12/30". An unknown VIP level shows a limit of 0.
		label_FriendLimit.text = (currentFunction == EFunction.FriendList || currentFunction == EFunction.FriendInvite) ? Text.Get(50332) + " " + Singleton<Social>.Inst.friends.Count.ToString() + "/" + (Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip) ? Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].friendLimit.ToString() : "0") : string.Empty;

		friend.SetActive(currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite);
		// Re-applies the remembered sort. SortFriend also scrolls the friend list back to the top.
		if (currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite)
		{
			SortFriend(friendSortKind);
		}
		bool mailShow = (currentFunction == EFunction.MailBox || currentFunction == EFunction.SendMail);
		bool giftShow = (currentFunction == EFunction.Gift);
		mail.SetActive(mailShow);
		if (mailShow)
		{
			sprite_TakeAll.gameObject.SetActive(currentFunction == EFunction.MailBox);
			sprite_DeleteAll.gameObject.SetActive(currentFunction == EFunction.MailBox);
			label_MailTitle.text = (currentFunction == EFunction.MailBox ? Text.Get(599) : Text.Get(639));
			// The counter covers only ServerMail entries, and shows 0 when that kind has no
			// dictionary entry.
			int count = Singleton<Social>.Inst.mails.ContainsKey(EMail.ServerMail) ? Singleton<Social>.Inst.mails[EMail.ServerMail].Count : 0;
			label_MailCount.text = string.Format(Text.Get(39181), count);
			sprite_RecieveContentBG.gameObject.SetActive(currentFunction == EFunction.MailBox);
			// currentMailContent was cleared above, so UpdateRecieveMail empties the detail pane
			// first. If any mail exists, row 0 is then selected and loaded through RecieveMail.
			if (currentFunction == EFunction.MailBox)
			{
				UpdateRecieveMail();
				if (mailIndexList.Count > 0)
				{
					chooseIndex = 0;
					Singleton<Social>.Inst.RecieveMail(mailIndexList[0].kind, mailIndexList[0].index);
				}
			}
			sprite_SendContentBG.gameObject.SetActive(currentFunction == EFunction.SendMail);
			if (currentFunction == EFunction.SendMail)
			{
				UpdateSendMail();
			}
			// The mail list is redrawn from the top after its contents changed.
			scrollController_Mail.UpdateTo(0, 0);
		}
		gift.SetActive(giftShow);
		if (giftShow)
		{
			UpdateSendGift();
		}
		// The Facebook invite panel and its tab are set inactive by every UpdateUI call, whatever
		// the page.
		fbInvite.SetActive(false);
		sprite_FBInviteTag.gameObject.SetActive(false);

		UpdateRedDot();
	}

	/// <summary>
	/// Fills the gift page with the lucky-bag preview, the send-gift milestones and rewards, the
	/// player's gift code and the progress text.
	/// </summary>
	public void UpdateSendGift()
	{
		LuckyBagData luckyBagData;
		// The loop indexes rewards by widget position, so the bag needs at least as many rewards
		// as there are widgets. If the bag id is missing, the preview widgets are left unchanged.
		if (Singleton<Data>.Inst.luckyBagData.TryGetValue(GetGift, out luckyBagData))
		{
			for (int i = 0; i < itemWidget_GetGift.Length; i++)
			{
				itemWidget_GetGift[i].UpdateWidget(true, luckyBagData.rewards[i], new EventDelegate(Gift_OnClick), luckyBagData.rewards[i]);
			}
		}
		input_GiftCode.value = string.Empty;
		// Milestone markers light up at 1, 3, 5 and 10 gifts sent. For example, a sendGiftCount of
		// 4 lights the first two.
		sprite_SendGift[0].gameObject.SetActive(Singleton<Social>.Inst.sendGiftCount >= 1);
		sprite_SendGift[1].gameObject.SetActive(Singleton<Social>.Inst.sendGiftCount >= 3);
		sprite_SendGift[2].gameObject.SetActive(Singleton<Social>.Inst.sendGiftCount >= 5);
		sprite_SendGift[3].gameObject.SetActive(Singleton<Social>.Inst.sendGiftCount >= 10);
		for (int i = 0; i < itemWidget_SendGift.Length; i++)
		{
			RewardData reward = new RewardData(EReward.Item, SendGift[i], 1);
			itemWidget_SendGift[i].UpdateWidget(false, reward, new EventDelegate(Gift_OnClick), reward);
		}
		label_GiftCode.text = Text.Get(642) + " " + Singleton<Role>.Inst.roleData.giftCode;
		// Progress is shown against a fixed goal of 10. For example, 3 gifts sent gives a " 3/10"
		// suffix.
		label_SendGiftDone.text = Text.Get(819) + string.Format(" {0}/{1}", Singleton<Social>.Inst.sendGiftCount, 10);
	}

	private void Gift_OnClick()
	{
		UIItemHint.OpenRewardHint();
	}

	/// <summary>
	/// The main friend and mail dots come from Social. The gift and Facebook dots are set off here.
	/// On friend pages only sub-tab 3 can show a dot, and on mail pages only sub-tab 1.
	/// </summary>
	public void UpdateRedDot()
	{
		sprite_FriendDot.gameObject.SetActive(Singleton<Social>.Inst.FriendHaveRedDot());
		sprite_MailDot.gameObject.SetActive(Singleton<Social>.Inst.MailHaveRedDot());
		sprite_GiftDot.gameObject.SetActive(false);
		sprite_FBInviteDot.gameObject.SetActive(false);
		switch (currentFunction)
		{
			case EFunction.FriendList:
			case EFunction.BlackList:
			case EFunction.FriendInvite:
				sprite_FunctionDot1.gameObject.SetActive(false);
				sprite_FunctionDot2.gameObject.SetActive(false);
				sprite_FunctionDot3.gameObject.SetActive(Singleton<Social>.Inst.FriendHaveRedDot());
				break;

			case EFunction.MailBox:
			case EFunction.SendMail:
				sprite_FunctionDot1.gameObject.SetActive(Singleton<Social>.Inst.MailHaveRedDot());
				sprite_FunctionDot2.gameObject.SetActive(false);
				sprite_FunctionDot3.gameObject.SetActive(false);
				break;

			default:
				sprite_FunctionDot1.gameObject.SetActive(false);
				sprite_FunctionDot2.gameObject.SetActive(false);
				sprite_FunctionDot3.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Orders mails by descending sendTime so the newest comes first, with equal times comparing as
	/// 0. It assumes GetMail finds every entry that UpdateUI listed.
	/// </summary>
	private int SortMailByDate(MailInfo left, MailInfo right)
	{
		MailSaveData mailSaveDataL = Singleton<Social>.Inst.GetMail(left.kind, left.index);
		MailSaveData mailSaveDataR = Singleton<Social>.Inst.GetMail(right.kind, right.index);
		if (mailSaveDataL.sendTime > mailSaveDataR.sendTime)
		{
			return -1;
		}
		if (mailSaveDataL.sendTime < mailSaveDataR.sendTime)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Requests a fresh friend list, then switches pages. When already on the friend list,
	/// SwitchTag returns early and only the request goes out.
	/// </summary>
	public void FriendTag_OnClick()
	{
		ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.GetFriend, false);    // 请求好友列表
		SwitchTag(EFunction.FriendList);
	}

	public void MailTag_OnClick()
	{
		SwitchTag(EFunction.MailBox);
	}

	public void GiftTag_OnClick()
	{
		SwitchTag(EFunction.Gift);
	}

	/// <summary>
	/// Resets Facebook selection and rows and requests invite info. The page itself is not switched
	/// here, and nothing happens if it is already active.
	/// </summary>
	public void FBInviteTag_OnClick()
	{
		if (currentFunction == EFunction.FBInvite)
		{
			return;
		}
		fbFriendKeyList.Clear();
		fbFriendChooseList.Clear();
		ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.FBInviteInfo, true);    // 请求FB邀请信息
	}

	/// <summary>
	/// Ignores a switch to the active page. Otherwise it clears the mail selection and rebuilds the
	/// window.
	/// </summary>
	public void SwitchTag(EFunction function)
	{
		if (currentFunction == function)
		{
			return;
		}
		currentFunction = function;
		chooseIndex = -1;
		UpdateUI();
	}

	/// <summary>
	/// From the friend list itself, the click only acts while a search result is shown. Keeping
	/// FriendList and calling UpdateUI clears the search and restores the full list. From the
	/// composer it returns to the mailbox.
	/// </summary>
	public void FunctionTag1_OnClick()
	{
		switch(currentFunction)
		{
			case EFunction.FriendList:
			{
				if (currentSearchData != null)
				{
					currentFunction = EFunction.FriendList;
				}
				else
				{
					return;
				}
				break;
			}

			case EFunction.BlackList:
			{
				currentFunction = EFunction.FriendList;
				break;
			}

			case EFunction.FriendInvite:
			{
				currentFunction = EFunction.FriendList;
				break;
			}

			case EFunction.SendMail:
			{
				currentFunction = EFunction.MailBox;
				break;
			}

			default:
			{
				return;
			}
		}
		chooseIndex = -1;
		UpdateUI();
	}

	/// <summary>
	/// Leads to the blacklist from the friend pages and to the composer from the mailbox. On the
	/// blacklist it only clears an active search. Reply_OnClick relies on the MailBox-to-SendMail
	/// case.
	/// </summary>
	public void FunctionTag2_OnClick()
	{
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				currentFunction = EFunction.BlackList;
				break;
			}

			case EFunction.BlackList:
			{
				if (currentSearchData != null)
				{
					currentFunction = EFunction.BlackList;
				}
				else
				{
					return;
				}
				break;
			}

			case EFunction.FriendInvite:
			{
				currentFunction = EFunction.BlackList;
				break;
			}

			case EFunction.MailBox:
			{
				currentFunction = EFunction.SendMail;
				break;
			}

			default:
			{
				return;
			}
		}
		chooseIndex = -1;
		UpdateUI();
	}

	/// <summary>
	/// Leads to the invite page from the friend list or the blacklist. On the invite page it only
	/// clears an active search.
	/// </summary>
	public void FunctionTag3_OnClick()
	{
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				currentFunction = EFunction.FriendInvite;
				break;
			}

			case EFunction.BlackList:
			{
				currentFunction = EFunction.FriendInvite;
				break;
			}

			case EFunction.FriendInvite:
			{
				if (currentSearchData != null)
				{
					currentFunction = EFunction.FriendInvite;
				}
				else
				{
					return;
				}
				break;
			}

			default:
			{
				return;
			}
		}
		chooseIndex = -1;
		UpdateUI();
	}

	/// <summary>
	/// Rebuilds only while the friend list is shown. Other pages rebuild their own lists when
	/// switched to.
	/// </summary>
	public void UpdateFriend()
	{
		if (currentFunction != EFunction.FriendList)
		{
			return;
		}
		UpdateUI();
	}

	/// <summary>
	/// Same as UpdateFriend, for the blacklist page.
	/// </summary>
	public void UpdateBlack()
	{
		if (currentFunction != EFunction.BlackList)
		{
			return;
		}
		UpdateUI();
	}

	/// <summary>
	/// Same as UpdateFriend, for the invite page.
	/// </summary>
	public void UpdateInvite()
	{
		if (currentFunction != EFunction.FriendInvite)
		{
			return;
		}
		UpdateUI();
	}

	/// <summary>
	/// Sort buttons only act on the three friend pages.
	/// </summary>
	public void SortCareer_OnClick()
	{
		if (!(currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite))
		{
			return;
		}
		SortFriend(EFriendSort.Career);
	}

	/// <summary>
	/// Comparer over entries of friendIndexList, resolved against the current page's collection. It
	/// orders by ascending career, then ascending roleId so equal careers keep a fixed order. A
	/// missing entry compares equal to anything.
	/// </summary>
	private int SortByCareer(byte left, byte right)
	{
		FriendSaveData friendSaveDataL;
		FriendSaveData friendSaveDataR;
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetFriend(left);
				friendSaveDataR = Singleton<Social>.Inst.GetFriend(right);
				break;
			}

			case EFunction.BlackList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetBlack(left);
				friendSaveDataR = Singleton<Social>.Inst.GetBlack(right);
				break;
			}

			case EFunction.FriendInvite:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetInvite(left);
				friendSaveDataR = Singleton<Social>.Inst.GetInvite(right);
				break;
			}

			default:
			{
				return 0;
			}
		}
		if (friendSaveDataL == null || friendSaveDataR == null)
		{
			return 0;
		}
		if (friendSaveDataL.career < friendSaveDataR.career)
		{
			return -1;
		}
		if (friendSaveDataL.career > friendSaveDataR.career)
		{
			return 1;
		}
		if (friendSaveDataL.roleId < friendSaveDataR.roleId)
		{
			return -1;
		}
		if (friendSaveDataL.roleId > friendSaveDataR.roleId)
		{
			return 1;
		}
		return 0;
	}

	public void SortName_OnClick()
	{
		if (!(currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite))
		{
			return;
		}
		SortFriend(EFriendSort.Name);
	}

	/// <summary>
	/// Compares only the first character of each name by its UTF-16 code, then falls back to
	/// ascending roleId. For example, "Anna" and "Amy" tie on 'A' and are ordered by roleId.
	/// </summary>
	private int SortByName(byte left, byte right)
	{
		FriendSaveData friendSaveDataL;
		FriendSaveData friendSaveDataR;
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetFriend(left);
				friendSaveDataR = Singleton<Social>.Inst.GetFriend(right);
				break;
			}

			case EFunction.BlackList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetBlack(left);
				friendSaveDataR = Singleton<Social>.Inst.GetBlack(right);
				break;
			}

			case EFunction.FriendInvite:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetInvite(left);
				friendSaveDataR = Singleton<Social>.Inst.GetInvite(right);
				break;
			}

			default:
			{
				return 0;
			}
		}
		if (friendSaveDataL == null || friendSaveDataR == null)
		{
			return 0;
		}
		if (friendSaveDataL.name[0] < friendSaveDataR.name[0])
		{
			return -1;
		}
		if (friendSaveDataL.name[0] > friendSaveDataR.name[0])
		{
			return 1;
		}
		if (friendSaveDataL.roleId < friendSaveDataR.roleId)
		{
			return -1;
		}
		if (friendSaveDataL.roleId > friendSaveDataR.roleId)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// From any other sort, the first click gives DateUp. Further clicks alternate between DateUp
	/// and DateDown.
	/// </summary>
	public void SortState_OnClick()
	{
		if (!(currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite))
		{
			return;
		}
		if (friendSortKind != EFriendSort.DateUp)
		{
			SortFriend(EFriendSort.DateUp);
		}
		else
		{
			SortFriend(EFriendSort.DateDown);
		}
	}

	/// <summary>
	/// Online friends come first. Among the rest, a larger offLineDate comes earlier, and remaining
	/// ties go by ascending roleId. DateDown reverses this whole order.
	/// </summary>
	private int SortByState(byte left, byte right)
	{
		FriendSaveData friendSaveDataL;
		FriendSaveData friendSaveDataR;
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetFriend(left);
				friendSaveDataR = Singleton<Social>.Inst.GetFriend(right);
				break;
			}

			case EFunction.BlackList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetBlack(left);
				friendSaveDataR = Singleton<Social>.Inst.GetBlack(right);
				break;
			}

			case EFunction.FriendInvite:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetInvite(left);
				friendSaveDataR = Singleton<Social>.Inst.GetInvite(right);
				break;
			}

			default:
			{
				return 0;
			}
		}
		if (friendSaveDataL == null || friendSaveDataR == null)
		{
			return 0;
		}
		if (friendSaveDataL.isOnline && !friendSaveDataR.isOnline)
		{
			return -1;
		}
		if (!friendSaveDataL.isOnline && friendSaveDataR.isOnline)
		{
			return 1;
		}
		if (friendSaveDataL.offLineDate > friendSaveDataR.offLineDate)
		{
			return -1;
		}
		if (friendSaveDataL.offLineDate < friendSaveDataR.offLineDate)
		{
			return 1;
		}
		if (friendSaveDataL.roleId < friendSaveDataR.roleId)
		{
			return -1;
		}
		if (friendSaveDataL.roleId > friendSaveDataR.roleId)
		{
			return 1;
		}
		return 0;
	}

	public void SortLevel_OnClick()
	{
		if (!(currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite))
		{
			return;
		}
		SortFriend(EFriendSort.Level);
	}

	/// <summary>
	/// Higher level first, ties by ascending roleId.
	/// </summary>
	private int SortByLevel(byte left, byte right)
	{
		FriendSaveData friendSaveDataL;
		FriendSaveData friendSaveDataR;
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetFriend(left);
				friendSaveDataR = Singleton<Social>.Inst.GetFriend(right);
				break;
			}

			case EFunction.BlackList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetBlack(left);
				friendSaveDataR = Singleton<Social>.Inst.GetBlack(right);
				break;
			}

			case EFunction.FriendInvite:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetInvite(left);
				friendSaveDataR = Singleton<Social>.Inst.GetInvite(right);
				break;
			}

			default:
			{
				return 0;
			}
		}
		if (friendSaveDataL == null || friendSaveDataR == null)
		{
			return 0;
		}
		if (friendSaveDataL.level > friendSaveDataR.level)
		{
			return -1;
		}
		if (friendSaveDataL.level < friendSaveDataR.level)
		{
			return 1;
		}
		if (friendSaveDataL.roleId < friendSaveDataR.roleId)
		{
			return -1;
		}
		if (friendSaveDataL.roleId > friendSaveDataR.roleId)
		{
			return 1;
		}
		return 0;
	}

	public void SortScore_OnClick()
	{
		if (!(currentFunction == EFunction.FriendList || currentFunction == EFunction.BlackList || currentFunction == EFunction.FriendInvite))
		{
			return;
		}
		SortFriend(EFriendSort.Score);
	}

	/// <summary>
	/// Higher score first, ties by ascending roleId.
	/// </summary>
	private int SortByScore(byte left, byte right)
	{
		FriendSaveData friendSaveDataL;
		FriendSaveData friendSaveDataR;
		switch (currentFunction)
		{
			case EFunction.FriendList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetFriend(left);
				friendSaveDataR = Singleton<Social>.Inst.GetFriend(right);
				break;
			}

			case EFunction.BlackList:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetBlack(left);
				friendSaveDataR = Singleton<Social>.Inst.GetBlack(right);
				break;
			}

			case EFunction.FriendInvite:
			{
				friendSaveDataL = Singleton<Social>.Inst.GetInvite(left);
				friendSaveDataR = Singleton<Social>.Inst.GetInvite(right);
				break;
			}

			default:
			{
				return 0;
			}
		}
		if (friendSaveDataL == null || friendSaveDataR == null)
		{
			return 0;
		}
		if (friendSaveDataL.score > friendSaveDataR.score)
		{
			return -1;
		}
		if (friendSaveDataL.score < friendSaveDataR.score)
		{
			return 1;
		}
		if (friendSaveDataL.roleId < friendSaveDataR.roleId)
		{
			return -1;
		}
		if (friendSaveDataL.roleId > friendSaveDataR.roleId)
		{
			return 1;
		}
		return 0;
	}

	public void SearchCallback(FriendSaveData friendSaveData)
	{
		// A missing result or roleId 0 means nothing was found; such a result is not stored.
		if (friendSaveData == null || friendSaveData.roleId == 0)
		{
			return;
		}
		// The page is left as it is. Only the friend scroll is redrawn, now showing the result as
		// its single row.
		currentSearchData = friendSaveData;
		scrollController_Friend.UpdateTo(0, 0);
	}

	/// <summary>
	/// 按下搜索键
	/// </summary>
	public void Search_OnClick()
	{
		// An empty search box sends nothing. After sending, the box is cleared so the same text is
		// not resent by accident.
		if (string.IsNullOrEmpty(input_Search.value))
		{
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(input_Search.value);
		ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.GetFriendByName, ClientSocket.sendPacket, true);    // 请求查询某玩家
		input_Search.value = string.Empty;
	}

	/// <summary>
	/// 按下好友图标
	/// </summary>
	public void Friend_OnClick()
	{
		// The trigger must carry an int row index. Facebook cells carry string keys and are
		// ignored here.
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is int))
		{
			return;
		}

		// A search result is used whatever row was tapped. Otherwise the row maps through
		// friendIndexList, and blacklist rows have no case here, so tapping them opens nothing.
		FriendSaveData friendSaveData = currentSearchData;
		if (friendSaveData == null)
		{
			int index = (int)UIEventTrigger.current.triggerInfo;
			if (index < 0 || index >= friendIndexList.Count)
			{
				return;
			}
			switch (currentFunction)
			{
				case EFunction.FriendList:
				{
					friendSaveData = Singleton<Social>.Inst.GetFriend(friendIndexList[index]);
					break;
				}

				case EFunction.FriendInvite:
				{
					friendSaveData = Singleton<Social>.Inst.GetInvite(friendIndexList[index]);
					break;
				}
			}
		}
		if (friendSaveData == null)
		{
			return;
		}
		UIs.OpenUI<UIPlayerHint>(friendSaveData.roleId, friendSaveData.name);
	}

	/// <summary>
	/// 按下好友邀请Yes
	/// </summary>
	public void InviteYes_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is int))
		{
			return;
		}
		// Rows are checked against friendIndexList, because the list may have shrunk since the
		// cell was drawn.
		int index = (int)UIEventTrigger.current.triggerInfo;
		if (index < 0 || index >= friendIndexList.Count)
		{
			return;
		}
		switch (currentFunction)
		{
			case EFunction.FriendInvite:
			{
				FriendSaveData friendSaveData = Singleton<Social>.Inst.GetInvite(friendIndexList[index]);
				if (friendSaveData == null)
				{
					return;
				}
				ClientSocket.sendPacket.Clear();
				// The packet carries the invite's position plus one as a byte, then its roleId.
				// For example, the invite at position 0 goes out as 1.
				ClientSocket.sendPacket.Add((byte)(friendIndexList[index] + 1));
				ClientSocket.sendPacket.Add(friendSaveData.roleId);
				ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.AgreeFriendInvite, ClientSocket.sendPacket, true);    // 请求回复好友邀请同意
				break;
			}
		}
	}

	/// <summary>
	/// 按下好友邀请No
	/// </summary>
	public void InviteNo_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is int))
		{
			return;
		}
		// Same checks and packet layout as InviteYes_OnClick, sent with the decline code.
		int index = (int)UIEventTrigger.current.triggerInfo;
		if (index < 0 || index >= friendIndexList.Count)
		{
			return;
		}
		switch (currentFunction)
		{
			case EFunction.FriendInvite:
			{
				FriendSaveData friendSaveData = Singleton<Social>.Inst.GetInvite(friendIndexList[index]);
				if (friendSaveData == null)
				{
					return;
				}
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add((byte)(friendIndexList[index] + 1));
				ClientSocket.sendPacket.Add(friendSaveData.roleId);
				ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.DenyFriendInvite, ClientSocket.sendPacket, true);    // 请求回复好友邀请拒绝
				break;
			}
		}
	}

	/// <summary>
	/// 按下好友删除
	/// </summary>
	public void Delete_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is int))
		{
			return;
		}
		// Only blacklist rows can be removed. The packet again holds position plus one, then
		// roleId.
		int index = (int)UIEventTrigger.current.triggerInfo;
		if (index < 0 || index >= friendIndexList.Count)
		{
			return;
		}
		switch (currentFunction)
		{
			case EFunction.BlackList:
			{
				FriendSaveData friendSaveData = Singleton<Social>.Inst.GetBlack(friendIndexList[index]);
				if (friendSaveData == null)
				{
					return;
				}
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add((byte)(friendIndexList[index] + 1));
				ClientSocket.sendPacket.Add(friendSaveData.roleId);
				ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.AbandonRelation, ClientSocket.sendPacket, true);    // 删除关系
				break;
			}
		}
	}

	/// <summary>
	/// Stores the kind, so UpdateUI reapplies it later, then sorts friendIndexList in place and
	/// scrolls the friend list back to the top.
	/// </summary>
	private void SortFriend(EFriendSort kind)
	{
		friendSortKind = kind;
		switch (friendSortKind)
		{
			case EFriendSort.Career:
			{
				friendIndexList.Sort(SortByCareer);
				break;
			}

			case EFriendSort.Name:
			{
				friendIndexList.Sort(SortByName);
				break;
			}

			case EFriendSort.Level:
			{
				friendIndexList.Sort(SortByLevel);
				break;
			}

			case EFriendSort.Score:
			{
				friendIndexList.Sort(SortByScore);
				break;
			}

			case EFriendSort.DateUp:
			{
				friendIndexList.Sort(SortByState);
				break;
			}

			case EFriendSort.DateDown:
			{
				// DateDown sorts with the same comparer as DateUp and then reverses the list, so
				// offline friends come first and online friends last.
				friendIndexList.Sort(SortByState);
				friendIndexList.Reverse();
				break;
			}
		}
		scrollController_Friend.UpdateTo(0, 0);
	}

	/// <summary>
	/// Fills the mail detail pane from Social.currentMailContent, and clears the pane and hides its
	/// buttons when no mail is open.
	/// </summary>
	public void UpdateRecieveMail()
	{
		if (Singleton<Social>.Inst.currentMailContent == null)
		{
			label_RecieveName.text = string.Empty;
			label_RecieveDate.text = string.Empty;
			label_RecieveTitle.text = string.Empty;
			label_RecieveContent.text = string.Empty;
			itemWidget_RecieveItem.transform.parent.gameObject.SetActive(false);
			sprite_TakeOne.gameObject.SetActive(false);
			sprite_Reply.gameObject.SetActive(false);
		}
		else
		{
			// Player mails show a caption followed by the sender's name. Other mails show the
			// sender-kind text.
			label_RecieveName.text = Singleton<Social>.Inst.currentMailContent.senderKind == EMailSender.Player ? Text.Get(673) + "   " + Singleton<Social>.Inst.currentMailContent.name : Function.GetMailSenderText(Singleton<Social>.Inst.currentMailContent.senderKind);
			label_RecieveDate.text = string.Format("{0:yyyy/MM/dd}", Singleton<Social>.Inst.currentMailContent.sendTime);
			label_RecieveTitle.text = Singleton<Social>.Inst.currentMailContent.title;
			label_RecieveContent.text = Singleton<Social>.Inst.currentMailContent.content;
			itemWidget_RecieveItem.transform.parent.gameObject.SetActive(Singleton<Social>.Inst.currentMailContent.reward.kind != EReward.None);
			// The click parameter is the mail's ItemSaveData when its itemId is a known item, and
			// otherwise the RewardData. RecieveItem_OnClick branches on which type it gets.
			itemWidget_RecieveItem.UpdateWidget(false, Singleton<Social>.Inst.currentMailContent.reward, new EventDelegate(RecieveItem_OnClick), Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Social>.Inst.currentMailContent.itemSaveData.itemId) ? Singleton<Social>.Inst.currentMailContent.itemSaveData : (object)Singleton<Social>.Inst.currentMailContent.reward);
			// For player mail the take button moves left to x = -80, making room for the Reply
			// button. Otherwise it sits centred at x = 0.
			sprite_TakeOne.transform.localPosition = new Vector3(Singleton<Social>.Inst.currentMailContent.senderKind == EMailSender.Player ? -80 : 0, -223f, 0);
			sprite_TakeOne.gameObject.SetActive(true);
			sprite_Reply.gameObject.SetActive(Singleton<Social>.Inst.currentMailContent.senderKind == EMailSender.Player);
			// The button caption differs depending on whether the mail carries a reward.
			label_TakeOne.text = Singleton<Social>.Inst.currentMailContent.reward.kind == EReward.None ? Text.Get(159) : Text.Get(636);
		}
	}

	/// <summary>
	/// An attached item locks the content box to a fixed text and shows the item widget. Without
	/// one, the box is editable and whatever text it holds is kept.
	/// </summary>
	public void UpdateSendMail()
	{
		if (Singleton<Data>.Inst.itemData.ContainsKey(sendItemInfo.itemId))
		{
			input_SendContent.value = Text.Get(646);
			input_SendContent.enabled = false;
			itemWidget_SendItem.transform.parent.gameObject.SetActive(true);
			itemWidget_SendItem.UpdateWidget(false, sendItemInfo.itemId, sendItemInfo.itemNum, ECompare.Equal, null, null, EGear.None, true);
		}
		else
		{
			input_SendContent.enabled = true;
			itemWidget_SendItem.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Handles a tap on a mail-list row. In the mailbox it opens that mail, and in the composer it
	/// fills the recipient name.
	/// </summary>
	public void Mail_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is int))
		{
			return;
		}

		int index = (int)UIEventTrigger.current.triggerInfo;
		switch (currentFunction)
		{
			case EFunction.MailBox:
			{
				if (index < 0 || index >= mailIndexList.Count)
				{
					return;
				}
				chooseIndex = index;
				// Selects the row and asks Social to load that mail. Refresh redraws in place, so
				// the highlight moves without scrolling.
				Singleton<Social>.Inst.RecieveMail(mailIndexList[index].kind, mailIndexList[index].index);
				scrollController_Mail.Refresh();
				break;
			}

			case EFunction.SendMail:
			{
				if (index < 0 || index >= friendIndexList.Count)
				{
					return;
				}

				FriendSaveData friendSaveData = Singleton<Social>.Inst.GetFriend(friendIndexList[index]);
				if (friendSaveData == null)
				{
					return;
				}
				// In the composer, tapping a friend only fills the recipient field.
				input_SendName.value = friendSaveData.name;
				break;
			}
		}
	}

	/// <summary>
	/// Acts on the open mail: server and package mails are claimed through the server, and local
	/// mails are removed on the client.
	/// </summary>
	public void TakeOne_OnClick()
	{
		if (Singleton<Social>.Inst.currentMailContent == null)
		{
			return;
		}
		switch (Singleton<Social>.Inst.currentMailContent.kind)
		{
			case EMail.ServerMail:
			case EMail.Package:
			{
				// Only a mail carrying a reward needs bag space. If CheckBag(1) fails, no request
				// is sent.
				if (Singleton<Social>.Inst.currentMailContent.reward.kind != EReward.None && !Singleton<Bag>.Inst.CheckBag(1))
				{
					return;
				}
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add((byte)Singleton<Social>.Inst.currentMailContent.index);
				ClientSocket.sendPacket.Add(Singleton<Social>.Inst.currentMailContent.mailId);
				ClientSocket.Send((byte)Protocol.Type.GetMail, (byte)Protocol.GetMail.RecieveServerMail, ClientSocket.sendPacket, true);    // 领取服务器信件
				break;
			}

			case EMail.LocalMail:
			{
				// Local mail never goes to the server. Its slot is simply set to null in Social.
				Singleton<Social>.Inst.SetMail(Singleton<Social>.Inst.currentMailContent.kind, Singleton<Social>.Inst.currentMailContent.index, null);
				break;
			}
		}
	}

	/// <summary>
	/// Claims every server mail with a single 0 byte in place of the index and mail id that
	/// TakeOne_OnClick sends. Nothing is sent when no server mail exists.
	/// </summary>
	public void TakeAll_OnClick()
	{
		if (!Singleton<Social>.Inst.mails.ContainsKey(EMail.ServerMail))
		{
			return;
		}
		if (Singleton<Social>.Inst.mails[EMail.ServerMail].Count == 0)
		{
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)0);
		ClientSocket.Send((byte)Protocol.Type.GetMail, (byte)Protocol.GetMail.RecieveServerMail, ClientSocket.sendPacket, true);    // 領取全部服务器信件
	}

	/// <summary>
	/// Asks for confirmation first. The message depends on what would be deleted: server mail takes
	/// priority, then package mail, then a generic text.
	/// </summary>
	public void DeleteAll_OnClick()
	{
		if (mailIndexList.Count == 0)
		{
			return;
		}
		string content = string.Empty;
		if (Singleton<Social>.Inst.mails.ContainsKey(EMail.ServerMail) && Singleton<Social>.Inst.mails[EMail.ServerMail].Count > 0)
		{
			content = Text.Get(649);
		}
		else if (Singleton<Social>.Inst.mails.ContainsKey(EMail.Package) && Singleton<Social>.Inst.mails[EMail.Package].Count > 0)
		{
			content = Text.Get(648);
		}
		else
		{
			content = Text.Get(602);
		}
		UIs.OpenWaitUI<UICheckBox>(Text.Get(532), content, Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(SendDeleteAll));
	}

	/// <summary>
	/// Closes the dialog before checking the answer, so it closes on any result. On Yes, a delete
	/// request goes out for each of the two server-side kinds that has entries, and local mail is
	/// cleared in every Yes case.
	/// </summary>
	private void SendDeleteAll(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result != UICheckBox.ECheckResult.Yes)
		{
			return;
		}
		if (Singleton<Social>.Inst.mails.ContainsKey(EMail.ServerMail) && Singleton<Social>.Inst.mails[EMail.ServerMail].Count > 0)
		{
			ClientSocket.Send((byte)Protocol.Type.GetMail, (byte)Protocol.GetMail.DeleteServerMail, true);    // 删除服务器信件
		}
		if (Singleton<Social>.Inst.mails.ContainsKey(EMail.Package) && Singleton<Social>.Inst.mails[EMail.Package].Count > 0)
		{
			ClientSocket.Send((byte)Protocol.Type.GetMail, (byte)Protocol.GetMail.DeletePackageMail, true);    // 删除包裹信件
		}
		Singleton<Social>.Inst.ClearLocalMail();
	}

	/// <summary>
	/// Validates in order: recipient present, recipient not the player's own name, then either text
	/// or an attached item. The first failure shows a message and stops.
	/// </summary>
	public void Send_OnClick()
	{
		if (string.IsNullOrEmpty(input_SendName.value))
		{
			UIs.AddCenterMessage(Text.Get(639));
			return;
		}
		// Sending to one's own name is refused with the same message as an empty name.
		if (input_SendName.value.Equals(Singleton<Role>.Inst.appearanceData.name))
		{
			UIs.AddCenterMessage(Text.Get(639));
			return;
		}
		if (string.IsNullOrEmpty(input_SendContent.value) && !Singleton<Data>.Inst.itemData.ContainsKey(sendItemInfo.itemId))
		{
			UIs.AddCenterMessage(Text.Get(50325));
			return;
		}

		// Item mail sends the bag location, item id and count. Any typed content is not included.
		if (Singleton<Data>.Inst.itemData.ContainsKey(sendItemInfo.itemId))
		{
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(input_SendName.value);
			ClientSocket.sendPacket.Add(sendItemInfo.bagIndex);
			ClientSocket.sendPacket.Add(sendItemInfo.itemIndex);
			ClientSocket.sendPacket.Add(sendItemInfo.itemId);
			ClientSocket.sendPacket.Add(sendItemInfo.itemNum);
			ClientSocket.Send((byte)Protocol.Type.GetMail, (byte)Protocol.GetMail.SendItemMail, ClientSocket.sendPacket, true);    // 发送道买物信件
		}
		else
		{
			// Text longer than 150 characters is not sent, and no message is shown.
			if (input_SendContent.value.Length > 150)
			{
				return;
			}
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(input_SendName.value);
			ClientSocket.sendPacket.Add(input_SendContent.value);
			ClientSocket.Send((byte)Protocol.Type.GetMail, (byte)Protocol.GetMail.SendMail, ClientSocket.sendPacket, true);    // 发送信件
		}
	}

	/// <summary>
	/// Shows details for the attached reward. A lucky bag opens its contents in a box titled by bag
	/// kind (Normal or GetAll). Other rewards open the reward hint, and an ItemSaveData opens the
	/// item hint with that data.
	/// </summary>
	private void RecieveItem_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo is RewardData)
		{
			RewardData rewardData = (RewardData)UIEventTrigger.current.triggerInfo;
			if (rewardData.kind == EReward.LuckyBag)
			{
				if (Singleton<Data>.Inst.luckyBagData.ContainsKey(rewardData.luckyBagId))
				{
					LuckyBagData luckyBagData = Singleton<Data>.Inst.luckyBagData[rewardData.luckyBagId];
					if (luckyBagData.kind == ELuckyBag.Normal)
					{
						UIs.OpenUI<UIGetItemBox>(Text.Get(202), Text.Get(199), Singleton<Data>.Inst.luckyBagData[rewardData.luckyBagId].rewards, false);
					}
					else
					{
						if (luckyBagData.kind == ELuckyBag.GetAll)
						{
							UIs.OpenUI<UIGetItemBox>(Text.Get(202), Text.Get(200), Singleton<Data>.Inst.luckyBagData[rewardData.luckyBagId].rewards, false);
						}
					}
				}
			}
			else
			{
				UIItemHint.OpenRewardHint();
			}
		}
		else if (UIEventTrigger.current.triggerInfo is ItemSaveData)
		{
			object[] param = new object[] {
				new Dictionary<string, object>(){
					{"itemSaveData", (ItemSaveData)UIEventTrigger.current.triggerInfo},
				}
			};
			UIs.OpenUI<UIItemHint>(param);
		}
	}

	/// <summary>
	/// Switches to the composer with the sender of the open player mail as recipient and no
	/// attached item.
	/// </summary>
	public void Reply_OnClick()
	{
		if (Singleton<Social>.Inst.currentMailContent == null)
		{
			return;
		}
		if (Singleton<Social>.Inst.currentMailContent.senderKind != EMailSender.Player)
		{
			return;
		}
		// The name is read first, because FunctionTag2_OnClick runs UpdateUI, which clears
		// currentMailContent and the recipient field.
		string name = Singleton<Social>.Inst.currentMailContent.name;
		FunctionTag2_OnClick();
		input_SendName.value = name;
		sendItemInfo = default(TryItemData);
		UpdateSendMail();
	}

	public void SendGiftCode_OnClick()
	{
		// When the common flag is already set, a message is shown and nothing is sent.
		if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, (byte)CommonFlag.InputGiftCode))
		{
			UIs.AddCenterMessage(Text.Get(50344));
			return;
		}
		// The code must contain only letters and digits, with 6 and 6 passed to TextChecker as its
		// length bounds.
		if (!TextChecker.Check(input_GiftCode.value, "^[a-zA-Z0-9]*$", 6, 6))
		{
			UIs.AddCenterMessage(Text.Get(50343));
			return;
		}
		ClientSocket.sendPacket.Clear();
		// The packet starts with a 0 byte, followed by the typed code.
		ClientSocket.sendPacket.Add((byte)0);
		ClientSocket.sendPacket.Add(input_GiftCode.value);
		ClientSocket.Send((byte)Protocol.Type.GetPlayer, (byte)Protocol.GetPlayer.SubLuckyBag, ClientSocket.sendPacket, true);    // 请求领取礼包
	}

	public void CopyGiftCode_OnClick()
	{
		// Copies the player's own gift code to the system clipboard.
		UniClipboard.value = Singleton<Role>.Inst.roleData.giftCode;
	}

	/// <summary>
	/// Rebuilds the Facebook page. It shows login or the friend list by login state, resets the
	/// ticks, and lists invitable friends not already invited. With refresh true, both lists redraw
	/// in place; otherwise they jump to the top.
	/// </summary>
	public void UpdateFBInvite(bool refresh = false)
	{
		sprite_FBLogin.gameObject.SetActive(!Singleton<FBs>.Inst.IsLoggedIn);
		sprite_FBFriendBG.gameObject.SetActive(Singleton<FBs>.Inst.IsLoggedIn);
		label_FBLogin.text = Text.Get(52946);

		fbFriendChooseList.Clear();
		fbFriendKeyList.Clear();
		if (Singleton<FBs>.Inst.IsLoggedIn)
		{
			if (Singleton<FBs>.Inst.invitableFriends != null)
			{
				foreach (string key in Singleton<FBs>.Inst.invitableFriends.Keys)
				{
					// Friends are filtered by display name against fbInvitedList, which
					// FBInviteCallback fills from invite results.
					if (!Singleton<Social>.Inst.fbInvitedList.Contains(Singleton<FBs>.Inst.invitableFriends[key].name) )
					{
						fbFriendKeyList.Add(key);
					}
				}
			}
			else
			{
				// Logged in but with no friend list yet: fetching goes through
				// FBLoginCallback(true), and its reply re-enters this method through
				// GetIvitableFriendsCallback.
				FBLoginCallback(true);
			}
		}
		if (refresh)
		{
			scrollController_FBFriend.Refresh();
			scrollController_FBReward.Refresh();
		}
		else
		{
			scrollController_FBFriend.UpdateTo(0, 0);
			scrollController_FBReward.UpdateTo(0, 0);
		}
	}

	/// <summary>
	/// Rebuilds the page whatever the fetch result; a failed fetch leaves invitableFriends as FBs
	/// holds it.
	/// </summary>
	private void GetIvitableFriendsCallback(bool result)
	{
		UpdateFBInvite();
	}

	public void FBReward_OnClick()
	{
		UIItemHint.OpenRewardHint();
	}

	/// <summary>
	/// Sends a claim request with no reward index.
	/// </summary>
	public void FBGetReward_OnClick()
	{
		ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.GetFBInviteReward, true);
	}

	/// <summary>
	/// 按下FB登入按键
	/// </summary>
	public void FBLogin_OnClick()
	{
		Singleton<FBs>.Inst.Login(FBLoginCallback);
	}

	/// <summary>
	/// A failed login stops here. On success the invitable-friend list is fetched, and the page
	/// redraws when it arrives.
	/// </summary>
	private void FBLoginCallback(bool result)
	{
		if (result == false)
		{
			return;
		}
		Singleton<FBs>.Inst.GetIvitableFriends(GetIvitableFriendsCallback);
	}

	/// <summary>
	/// Toggles the tapped friend's tick, then redraws in place. Heads are not reloaded, because the
	/// keys in the cells are unchanged.
	/// </summary>
	public void FBFriend_OnClick()
	{
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is string))
		{
			return;
		}
		string key = (string)UIEventTrigger.current.triggerInfo;
		if (fbFriendChooseList.Contains(key))
		{
			fbFriendChooseList.Remove(key);
		}
		else
		{
			fbFriendChooseList.Add(key);
		}
		scrollController_FBFriend.Refresh();
	}

	/// <summary>
	/// Invites the ticked friends still present in invitableFriends, and shows a message when none
	/// remain.
	/// </summary>
	public void FBInviteOne_OnClick()
	{
		List<string> keyList = new List<string>();
		foreach (string key in fbFriendChooseList)
		{
			if (Singleton<FBs>.Inst.invitableFriends.ContainsKey(key))
			{
				keyList.Add(key);
			}
		}
		if (keyList.Count <= 0)
		{
			UIs.AddCenterMessage("GAGAGA GAGAGA GAOGAIGA");
			return;
		}
		Singleton<FBs>.Inst.AppRequest("Don't Play HEP", keyList.ToArray(), FBInviteCallback);
		// Ticks are cleared as soon as the request is made, before its result comes back through
		// FBInviteCallback.
		fbFriendChooseList.Clear();
		scrollController_FBFriend.Refresh();
	}

	/// <summary>
	/// Works as a toggle: if any listed friend is unticked, all are ticked; otherwise all ticks are
	/// cleared.
	/// </summary>
	public void FBInviteAll_OnClick()
	{
		if (fbFriendChooseList.Count < fbFriendKeyList.Count)
		{
			for (int i = 0; i < fbFriendKeyList.Count; i++)
			{
				if (!fbFriendChooseList.Contains(fbFriendKeyList[i]))
				{
					fbFriendChooseList.Add(fbFriendKeyList[i]);
				}
			}
		}
		else
		{
			fbFriendChooseList.Clear();
		}
		scrollController_FBFriend.Refresh();
	}

	/// <summary>
	/// On a successful, non-empty result, it adds each invited name to fbInvitedList once, then
	/// reports how many names came back.
	/// </summary>
	private void FBInviteCallback(bool result, string[] invitedNames)
	{
		if (result == false)
		{
			return;
		}
		if (invitedNames == null)
		{
			return;
		}
		if (invitedNames.Length == 0)
		{
			return;
		}

		// A name already in the list is not added again, but it still counts toward the number
		// reported to the server.
		foreach (string name in invitedNames)
		{
			if (!Singleton<Social>.Inst.fbInvitedList.Contains(name))
			{
				Singleton<Social>.Inst.fbInvitedList.Add(name);
			}
		}
		SendFBInvite(invitedNames.Length);
	}

	/// <summary>
	/// Reports new invites, capped so that fbInvitedCount plus the reported amount fits in a
	/// ushort. For example, with fbInvitedCount 65530 and 10 new invites, 5 is sent. A count of 0
	/// sends nothing.
	/// </summary>
	public void SendFBInvite(int inviteCount)
	{
		if (inviteCount == 0)
		{
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((ushort)Mathf.Min(inviteCount, ushort.MaxValue - fbInvitedCount));
		ClientSocket.Send((byte)Protocol.Type.GetSocial, (byte)Protocol.GetSocial.SendFBInvite, ClientSocket.sendPacket, true);    // 发送FB邀请信息
	}

	/// <summary>
	/// Closes this window through the UI manager.
	/// </summary>
	public void Close_OnClick()
	{
		UIs.CloseUI<UISocial>();
	}
}

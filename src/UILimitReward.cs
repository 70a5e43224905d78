/*
 * Shows milestone reward lists split into four tabs: level, power, build and martial. The static
 * HaveRedDot checks every tab for a finished but unclaimed entry and records the first such tab,
 * and OnOpenUI opens on that tab. UpdateUI refills the list for the chosen tab, sorts it and
 * redraws the scroll view, whose per-row callback fills each reward card. A claim click stores the
 * achievement id in getRewardId. For some entries a check box first asks about posting a feed, and
 * FBFeedCallback then sends the id and the feed result to the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILimitReward : UIController
{
	public UIScrollController scrollController_Reward;
	/// <summary>
	/// Grid of card controllers that mirrors the scroll view's item grid, built in the init
	/// callback.
	/// </summary>
	public LimitRewardController[,] limitReward;
	RewardTabKind tabKind;
	public ButtonController tab_Lv;
	public ButtonController tab_Power;
	public ButtonController tab_Build;
	public ButtonController tab_Martial;
	public UILabel label_Info;
	public UISprite sprite_Head;
	/// <summary>
	/// Static fields shared by every instance and written only by HaveRedDot; until it runs,
	/// redDotIndex is the enum's default.
	/// </summary>
	static bool redDot_Lv;
	static bool redDot_Power;
	static bool redDot_Build;
	static bool redDot_Martial;
	static RewardTabKind redDotIndex;
	List<AchievementData> achievementData = new List<AchievementData>();
	List<AchievementData> achievementData_All = new List<AchievementData>();
	/// <summary>
	/// Written by GetReward_OnClick and read later by SendGetReward and FBFeedCallback, which can
	/// run from a check-box callback after the click has returned.
	/// </summary>
	ushort getRewardId;

	protected override void OnLoadComplete()
	{
		scrollController_Reward.OnInitializeEnd = ScrollConutroller_Reward_OnInit;
		scrollController_Reward.OnItemUpdate = ScrollConutroller_Reward_OnUpdate;

		scrollController_Reward.Initialize();

		// These indices sit on the tab buttons. SubTab_OnClick casts any index it gets directly to
		// RewardTabKind.
		tab_Lv.index = 101;
		tab_Power.index = 102;
		tab_Build.index = 103;
		tab_Martial.index = 104;
		SetAllData();
	}

	/// <summary>
	/// Each cell of the scroll grid must have a child named "Item" carrying a
	/// LimitRewardController.
	/// </summary>
	void ScrollConutroller_Reward_OnInit(GameObject[,] item)
	{
		limitReward = new LimitRewardController[item.GetLength(0), item.GetLength(1)];
		for (int l = 0; l < item.GetLength(0); ++l)
		{
			for (int u = 0; u < item.GetLength(1); ++u)
			{
				limitReward[l, u] = item[l, u].transform.FindChild("Item").GetComponent<LimitRewardController>();
			}
		}
	}

	/// <summary>
	/// Returns false for a cell outside the grid, or for a dataIndex past the filtered count.
	/// Example: with 5 entries, dataIndex 5 gives 5 - 1 &lt; 5, so the row is rejected.
	/// </summary>
	bool ScrollConutroller_Reward_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (lineIndex < 0 || lineIndex >= limitReward.GetLength(0))
		{
			return false;
		}

		if (itemIndex < 0 || itemIndex >= limitReward.GetLength(1))
		{
			return false;
		}

		// CountNumOfShow rescans the data table with the same filter as SetDataInList, so it
		// matches achievementData.Count while both use the same tabKind.
		if (CountNumOfShow() - 1 < dataIndex || CountNumOfShow() == 0)
		{
			return false;
		}

		// The info text and head sprite depend only on the tab, but they are rewritten for every
		// row.
		label_Info.text = RefreshInfo();
		limitReward[lineIndex, itemIndex].label_Title.text = RefreshTitle(dataIndex);
		sprite_Head.spriteName = RefreshHead();

		// Only the first reward's lucky bag is shown. Up to 7 slots are filled, and any slot whose
		// itemId is 0 is hidden.
		ushort lukcyBagId = achievementData[dataIndex].rewards[0].luckyBagId; 
		LuckyBagData luckyData;
		if (Singleton<Data>.Inst.luckyBagData.TryGetValue(lukcyBagId, out luckyData))
		{
			for (int n = 0; n < 7; ++n)
			{
				if (luckyData.rewards[n].itemId != 0)
				{
					limitReward[lineIndex, itemIndex].reward_Item[n].gameObject.SetActive(true);
					limitReward[lineIndex, itemIndex].reward_Item[n].UpdateWidget(false, luckyData.rewards[n], new EventDelegate(ItemHint_OnClick), luckyData.rewards[n]);
				}
				else
				{
					limitReward[lineIndex, itemIndex].reward_Item[n].gameObject.SetActive(false);
				}
			}
		}

		// "Complete" shows only once the reward is both earned and taken. The claim button hides
		// after taking, and its green or gray color follows the done flag alone.
		limitReward[lineIndex, itemIndex].label_Complete.gameObject.SetActive(Singleton<Achievement>.Inst.GetRewardFlag(achievementData[dataIndex].Id) && Singleton<Achievement>.Inst.GetDoneFlag(achievementData[dataIndex].Id));

		limitReward[lineIndex, itemIndex].btn.gameObject.SetActive(!Singleton<Achievement>.Inst.GetRewardFlag(achievementData[dataIndex].Id));
		limitReward[lineIndex, itemIndex].sprite_Btn.sprite_BG.color = Singleton<Achievement>.Inst.GetDoneFlag(achievementData[dataIndex].Id) ? Consts.Unity_Color_Green : Consts.Unity_Color_Gray;
		limitReward[lineIndex, itemIndex].sprite_Btn.label_Caption.color = Singleton<Achievement>.Inst.GetDoneFlag(achievementData[dataIndex].Id) ? Consts.Unity_Color_Skin : Consts.Unity_Color_Gray;

		// GetReward_OnClick reads this id back and requires it to be a ushort.
		limitReward[lineIndex, itemIndex].btn.triggerInfo = achievementData[dataIndex].Id;
		return true;
	}

	public void UpdateUI()
	{
		SetDataInList();
		// Sorting before UpdateTo(0, 0) means the redraw starts at the top of the new order.
		achievementData.Sort(SortAchievement);
		scrollController_Reward.UpdateTo(0, 0);
		UpDateTab();
		Singleton<Role>.Inst.UpdateRedDot(EUIFunction.LimitReward);
	}

	void UpDateTab()
	{ 
		tab_Lv.sprite_Choice.color = (tabKind == RewardTabKind.lv) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		tab_Power.sprite_Choice.color = (tabKind == RewardTabKind.power) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		tab_Build.sprite_Choice.color = (tabKind == RewardTabKind.build) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		tab_Martial.sprite_Choice.color = (tabKind == RewardTabKind.martial) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;

		tab_Lv.sprite_BG.gameObject.SetActive(CheckFlag(RewardTabKind.lv));
		tab_Power.sprite_BG.gameObject.SetActive(CheckFlag(RewardTabKind.power));
		tab_Build.sprite_BG.gameObject.SetActive(CheckFlag(RewardTabKind.build));
		tab_Martial.sprite_BG.gameObject.SetActive(CheckFlag(RewardTabKind.martial));

		tab_Lv.label_Caption.color = (tabKind == RewardTabKind.lv) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		tab_Power.label_Caption.color = (tabKind == RewardTabKind.power) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		tab_Build.label_Caption.color = (tabKind == RewardTabKind.build) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		tab_Martial.label_Caption.color = (tabKind == RewardTabKind.martial) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
	}

	/// <summary>
	/// Returns true as soon as any entry of the given tab is done but not yet rewarded. Entries of
	/// other tags fall through to the next loop pass.
	/// </summary>
	public static bool CheckFlag(RewardTabKind kind)
	{
		foreach (var item in Singleton<Data>.Inst.achievementData)
		{
			switch (kind)
			{
				case RewardTabKind.lv:
					if (item.Value.tagKind == EAchievementTag.LimitReward_Lv)
					{
						if (!Singleton<Achievement>.Inst.GetRewardFlag(item.Value.Id))
						{
							if (Singleton<Achievement>.Inst.GetDoneFlag(item.Value.Id))
							{
								return true;
							}
						}
					}
					break;
				case RewardTabKind.power:
					if (item.Value.tagKind == EAchievementTag.LimitReward_Power)
					{
						if (!Singleton<Achievement>.Inst.GetRewardFlag(item.Value.Id))
						{
							if (Singleton<Achievement>.Inst.GetDoneFlag(item.Value.Id))
							{
								return true;
							}
						}
					}
					break;
				case RewardTabKind.build:
					if (item.Value.tagKind == EAchievementTag.LimitReward_Build)
					{
						if (!Singleton<Achievement>.Inst.GetRewardFlag(item.Value.Id))
						{
							if (Singleton<Achievement>.Inst.GetDoneFlag(item.Value.Id))
							{
								return true;
							}
						}
					}
					break;
				case RewardTabKind.martial:
					if (item.Value.tagKind == EAchievementTag.LimitReward_Martial)
					{
						if (!Singleton<Achievement>.Inst.GetRewardFlag(item.Value.Id))
						{
							if (Singleton<Achievement>.Inst.GetDoneFlag(item.Value.Id))
							{
								return true;
							}
						}
					}
					break;
				default: break;
			}
		}
		return false;
	}

	/// <summary>
	/// Expects a RewardData in the trigger's triggerInfo, and any other value returns without
	/// opening the hint.
	/// </summary>
	public void ItemHint_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}

		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}

		if (!(UIEventTrigger.current.triggerInfo is RewardData))
		{
			return;
		}

		RewardData data = (RewardData)UIEventTrigger.current.triggerInfo;

		EHintFunc hintFunc = EHintFunc.LuckyBagView;
		UIs.OpenUI<UIItemHint>(new Dictionary<string, object>() { { "rewardData", data }, { "hintFunc", hintFunc } });
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
        // Uses the tab recorded by the last HaveRedDot call, or the default tab if it was never
        // called.
        tabKind = GetRedDotIndex;
		UpdateUI();
		base.OnOpenUI(callByPrevius, paramList);
	}

	public void GetReward_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is ushort))
		{
			return;
		}
		// The id is stored before the existence and done checks, so a rejected click still
		// overwrites getRewardId.
		getRewardId = (ushort)UIEventTrigger.current.triggerInfo;
		if (!Singleton<Data>.Inst.achievementData.ContainsKey(getRewardId))
		{
			return;
		}
		if (!Singleton<Achievement>.Inst.GetDoneFlag(getRewardId))
		{
			return;
		}
		// Entries flagged this way open a check box whose answer goes to SendGetReward. Other
		// entries claim at once with a False answer and redraw the list.
		if (Singleton<Data>.Inst.achievementData[getRewardId].facebook)
		{
			UIs.OpenWaitUI<UICheckBox>(
				Text.Get(515),
				string.Format(Text.Get(546),Text.Get(Singleton<Data>.Inst.achievementData[getRewardId].name)),
				Text.Get(815),
				Text.Get(50996),
				string.Empty,
				new UICheckBox.CheckCallback(SendGetReward));
		}
		else
		{
			SendGetReward(UICheckBox.ECheckResult.False, null, false);
			UpdateUI();
		}
	}

	/// <summary>
	/// True closes the box and posts a feed built from the entry's description, first parameter,
	/// name and icon, passing FBFeedCallback. False closes the box and sends the claim with false.
	/// Any other result does nothing.
	/// </summary>
	void SendGetReward(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		AchievementData data;
		if (!Singleton<Data>.Inst.achievementData.TryGetValue(getRewardId, out data))
		{
			return;
		}
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				UIs.CloseUI<UICheckBox>();
				
				Singleton<FBs>.Inst.Feed(
					string.Empty
					, "https://www.facebook.com/ExampleGamePage"
					, Text.Get(850)
					, Text.Get(50952)
					, string.Format(Text.Get(547),Singleton<Role>.Inst.appearanceData.name, string.Format(Text.Get(data.description), data.parameter[0]), Text.Get(data.name))
					, "http://patch.example/game/fb/" + data.icon.ToString() + ".jpg"
					, string.Empty
					, string.Empty
					, string.Empty
					, string.Empty
					, FBFeedCallback);
				break;
			case UICheckBox.ECheckResult.False:
				UIs.CloseUI<UICheckBox>();
				FBFeedCallback(false);
				break;
		}
	}

	public RewardTabKind GetRedDotIndex
	{
		get
		{
			return redDotIndex;
		}
	} 

	/// <summary>
	/// Each call scans the data table four times, refreshes the static flags, and records the first
	/// tab with a claimable entry.
	/// </summary>
	public static bool HaveRedDot()
	{
		redDot_Lv = CheckFlag(RewardTabKind.lv);
		redDot_Power = CheckFlag(RewardTabKind.power);
		redDot_Build = CheckFlag(RewardTabKind.build);
		redDot_Martial = CheckFlag(RewardTabKind.martial);
		redDotIndex = RedDot_First(redDot_Lv, redDot_Power, redDot_Build, redDot_Martial);
		return redDot_Lv || redDot_Power || redDot_Build || redDot_Martial;
	}

	/// <summary>
	/// Priority is level, power, build, martial. Example: only build and martial true gives build;
	/// none true gives level.
	/// </summary>
	static RewardTabKind RedDot_First(bool lv, bool power, bool build, bool martial)
	{
		if (lv)
		{
			return RewardTabKind.lv;
		}
		if (power)
		{
			return RewardTabKind.power;
		}
		if (build)
		{
			return RewardTabKind.build;
		}
		if (martial)
		{
			return RewardTabKind.martial;
		}

		return RewardTabKind.lv;
	}

	string RefreshInfo()
	{
		switch (tabKind)
		{
			case RewardTabKind.lv:
				return Text.Get(38484);
			case RewardTabKind.power:
				return Text.Get(38492);
			case RewardTabKind.build:
				return Text.Get(38493);
			case RewardTabKind.martial:
				return Text.Get(38506);
		}
		return string.Empty;
	}

	/// <summary>
	/// Formats the player's current progress for the tab's stat against the entry's first parameter
	/// as the target.
	/// </summary>
	string RefreshTitle(int dataIndex)
	{
		switch (tabKind)
		{
			case RewardTabKind.lv:
				return string.Format(Text.Get(38483)
					, Singleton<Achievement>.Inst.GetProgress(EAchievement.PlayerLv)
					, achievementData[dataIndex].parameter[0]);
			case RewardTabKind.power:
				return string.Format(Text.Get(38497)
					, Singleton<Achievement>.Inst.GetProgress(EAchievement.DeployScore)
					, achievementData[dataIndex].parameter[0]);
			case RewardTabKind.build:
				return string.Format(Text.Get(38498)
					, Singleton<Achievement>.Inst.GetProgress(EAchievement.Workout)
					, achievementData[dataIndex].parameter[0]);
			case RewardTabKind.martial:
				return string.Format(Text.Get(38508)
					, Singleton<Achievement>.Inst.GetProgress(EAchievement.Martial)
					, achievementData[dataIndex].parameter[0]);
		}
		return string.Empty;
	}

	string RefreshHead()
	{
		switch (tabKind)
		{
			case RewardTabKind.lv:
				return "22002";
			case RewardTabKind.power:
				return "21016";
			case RewardTabKind.build:
				return "21018";
			case RewardTabKind.martial:
				return "21021";
		}
		return string.Empty;
	}

	/// <summary>
	/// Orders claimable entries (done, not rewarded) first, then unfinished ones, then claimed
	/// ones, with ties broken by ascending id. Example: id 5 claimed, id 7 claimable, id 3
	/// unfinished sorts to 7, 3, 5.
	/// </summary>
	int SortAchievement(AchievementData x, AchievementData y)
	{
		ushort idX = x.Id;
		ushort idY = y.Id;
		bool xDone = Singleton<Achievement>.Inst.GetDoneFlag(idX);
		bool yDone = Singleton<Achievement>.Inst.GetDoneFlag(idY);
		bool xRewarded = Singleton<Achievement>.Inst.GetRewardFlag(idX);
		bool yRewarded = Singleton<Achievement>.Inst.GetRewardFlag(idY);

		if (xDone && !xRewarded && (!yDone || yRewarded))
		{
			return -1;
		}

		if ((!xDone || xRewarded) && yDone && !yRewarded)
		{
			return 1;
		}

		if (!xDone && yDone)
		{
			return -1;
		}

		if (xDone && !yDone)
		{
			return 1;
		}

		if (idX < idY)
		{
			return -1;
		}

		if (idX > idY)
		{
			return 1;
		}

		return 0;
	}

	int CountNumOfShow()
	{
		int count = 0;
		foreach (var item in Singleton<Data>.Inst.achievementData)
		{
			// Compares byte values, so an entry belongs to the tab only where its tag's numeric
			// value equals the tab kind's.
			if ((byte)item.Value.tagKind == (byte)tabKind)
			{
				++count;
			}
		}
		return count;
	}

	void SetDataInList()
	{
		achievementData.Clear();
		foreach (var item in Singleton<Data>.Inst.achievementData)
		{
			if ((byte)item.Value.tagKind == (byte)tabKind)
			{
				achievementData.Add(item.Value);
			}
		}
	}

	/// <summary>
	/// Collects every entry whose tag is one of the limit-reward kinds. It runs once, on load.
	/// </summary>
	void SetAllData()
	{
		achievementData_All.Clear();
		foreach (var item in Singleton<Data>.Inst.achievementData)
		{
			if(Singleton<Achievement>.Inst.IsLimitReward(item.Value.tagKind))
			{
				achievementData_All.Add(item.Value);
			}
		}
	}
	
	void FBFeedCallback(bool result)
	{
		// The send buffer is shared, so it is cleared before the id and the feed result are added
		// in that order.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(getRewardId);
		ClientSocket.sendPacket.Add(result);
		ClientSocket.Send(17, 2, ClientSocket.sendPacket);
	}

	public void SubTab_OnClick(uint index)
	{
		// No range check is made. An index matching no tab leaves every tab unhighlighted and the
		// list empty.
		tabKind = (RewardTabKind)(int)index;
		UpdateUI();
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UILimitReward>();
	}
}

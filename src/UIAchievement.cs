/*
 * Drives a two-mode achievement window: an achievement view with per-category progress and rank
 * rewards, and a title view that pages through collectible titles. A single shared list,
 * achievementList, holds achievement ids in the first mode and title ids in the second; UpdateUI
 * rebuilds it on every change, and both scroll controllers' update callbacks and the per-frame
 * page indicator read it. currentTitleTag picks the mode: ETitleTag.None means the achievement
 * view, and any other value is a title filter. Reward claims store the chosen id in getRewardId so
 * that the later confirmation and feed callbacks can send it to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIAchievement : UIController {
	/// <summary>
	/// Title-view state. None is not a filter; it marks that the achievement view is showing. All,
	/// Have and NotHave choose which titles UpdateUI puts into achievementList.
	/// </summary>
	private enum ETitleTag : byte {
		None	= 0,
		All,
		Have,
		NotHave
	}

	private const byte titlePerRow										= 4;
	private const byte titlePerColumn									= 3;

	/// <summary>
	/// One title page is a 4 by 3 grid, so titlePerPage equals titlePerRow times titlePerColumn. It
	/// must also match the 12 slots allocated in TitleItem.
	/// </summary>
	private const byte titlePerPage										= 12;

	[HideInInspector]
	public UISprite sprite_AchievementTag;
	[HideInInspector]
	public UILabel label_AchievementTag;
	[HideInInspector]
	public UISprite sprite_AchievementRedDot;
	[HideInInspector]
	public GameObject achievementObject;
	[HideInInspector]
	public UILabel label_Progress_OverviewTitle;
	[HideInInspector]
	public UILabel label_Progress_Overview;
	[HideInInspector]
	public UIProgressBar progressBar_Overview;
	[HideInInspector]
	public UISprite sprite_OverviewTag;
	[HideInInspector]
	public UILabel label_OverviewTag;
	[HideInInspector]
	public UISprite sprite_OverviewRedDot;
	[HideInInspector]
	public UISprite sprite_OverviewBG;

	[HideInInspector]
	public UISprite sprite_NormalTag;
	[HideInInspector]
	public UILabel label_NormalTag;
	[HideInInspector]
	public UISprite sprite_NormalRedDot;
	[HideInInspector]
	public UILabel label_Progress_Normal;
	[HideInInspector]
	public UIProgressBar progressBar_Normal;

	[HideInInspector]
	public UISprite sprite_DungeonTag;
	[HideInInspector]
	public UILabel label_DungeonTag;
	[HideInInspector]
	public UISprite sprite_DungeonRedDot;
	[HideInInspector]
	public UILabel label_Progress_Dungeon;
	[HideInInspector]
	public UIProgressBar progressBar_Dungeon;

	[HideInInspector]
	public UISprite sprite_ChallengeTag;
	[HideInInspector]
	public UILabel label_ChallengeTag;
	[HideInInspector]
	public UISprite sprite_ChallengeRedDot;
	[HideInInspector]
	public UILabel label_Progress_Challenge;
	[HideInInspector]
	public UIProgressBar progressBar_Challenge;

	[HideInInspector]
	public UISprite sprite_SocialTag;
	[HideInInspector]
	public UILabel label_SocialTag;
	[HideInInspector]
	public UISprite sprite_SocialRedDot;
	[HideInInspector]
	public UILabel label_Progress_Social;
	[HideInInspector]
	public UIProgressBar progressBar_Social;

	[HideInInspector]
	public UISprite sprite_SpecialTag;
	[HideInInspector]
	public UILabel label_SpecialTag;
	[HideInInspector]
	public UISprite sprite_SpecialRedDot;
	[HideInInspector]
	public UILabel label_Progress_Special;
	[HideInInspector]
	public UIProgressBar progressBar_Special;

	[HideInInspector]
	public UISprite sprite_AchievementRank;
	[HideInInspector]
	public UISprite sprite_AchievementRankReward;
	[HideInInspector]
	public UISprite sprite_GetAchievementRankReward;
	[HideInInspector]
	public UILabel label_AchievementProgress;

	[HideInInspector]
	public UISprite sprite_AchievementBG;
	[HideInInspector]
	public UIScrollView scrollView_Achievement;
	[HideInInspector]
	public UIScrollController scrollController_Achievement;

	/// <summary>
	/// One entry per pooled scroll row and column, built in ScrollController_Achievement_OnInit and
	/// filled by ScrollController_Achievement_OnUpdate.
	/// </summary>
	private AchievementItem[,] achievementItems;

	[HideInInspector]
	public UISprite sprite_TitleTag;
	[HideInInspector]
	public UILabel label_TitleTag;
	[HideInInspector]
	public UISprite sprite_AllTag;
	[HideInInspector]
	public UILabel label_AllTag;
	[HideInInspector]
	public UISprite sprite_HaveTag;
	[HideInInspector]
	public UILabel label_HaveTag;
	[HideInInspector]
	public UISprite sprite_NotHaveTag;
	[HideInInspector]
	public UILabel label_NotHaveTag;

	[HideInInspector]
	public GameObject titleObject;
	[HideInInspector]
	public UISprite sprite_CurrentTitle;
	[HideInInspector]
	public UILabel label_TitleCount;
	[HideInInspector]
	public UILabel label_TitleAchievement;
	[HideInInspector]
	public UISprite sprite_Choose;
	[HideInInspector]
	public PagePointController pagePointController;
	[HideInInspector]
	public UIScrollController scrollController_Title;

	/// <summary>
	/// One TitleItem per pooled scroll cell, and each cell holds a whole page of 12 title slots.
	/// </summary>
	private TitleItem[,] titleItems;

	/// <summary>
	/// Category shown in the achievement view. Its byte value minus one indexes the per-category
	/// counters in UpdateUI.
	/// </summary>
	private EAchievementTag currentAchievementTag;
	private ETitleTag currentTitleTag;
	/// <summary>
	/// Title highlighted in the title grid. It can differ from the worn title
	/// (appearanceData.achievementId) until UseTitle_OnClick sends it. The value 0 stands for the
	/// "no title" entry.
	/// </summary>
	private ushort			currentTitleId;
	/// <summary>
	/// Set in GetReward_OnClick and read later by SendGetReward and FBFeedCallback, which run after
	/// a dialog or feed callback and get no id of their own.
	/// </summary>
	private ushort			getRewardId;

	/// <summary>
	/// Indexed by the achievement rank. It has 12 entries so that UpdateUI can use index 11 for
	/// ranks at or above 11. Each value is padded to five digits to form a sprite name, so 4201
	/// becomes "04201".
	/// </summary>
	private readonly ushort[] achievementRank_Sprite = new ushort[12]{ 0, 4201, 4202, 4203, 4204, 4205, 4206, 4207 , 4207, 4207, 4207,4207};
	/// <summary>
	/// Indexed by rank 0 to 10 in RankReward_OnClick; the rank below 11 check keeps the index
	/// inside these 11 entries.
	/// </summary>
	private readonly ushort[] achievementRank_Reward = new ushort[11]{ 0, 12012, 12013, 12014, 12015, 12363, 12364, 12644, 12645, 12646, 12647};
	
	/// <summary>
	/// Achievement ids in the achievement view, or title ids (with a leading 0 under All and Have)
	/// in the title view. UpdateUI clears and refills it each time.
	/// </summary>
	private List<ushort> achievementList = new List<ushort>();

	/// <summary>
	/// Runs every frame and keeps the page dots in step with the title scroll's current page. The
	/// page count is the ceiling of the list size over 12: 25 entries give 25/12 = 2 (integer
	/// division happens before FloorToInt) plus 1 for the remainder, so 3 pages.
	/// </summary>
	private void Update() {
		int maxPageCount = Mathf.FloorToInt(achievementList.Count / titlePerPage) + (achievementList.Count % titlePerPage > 0 ? 1 : 0);

		pagePointController.Set_Info(maxPageCount, (int)scrollController_Title.dataIndex.x);
	}

	/// <summary>
	/// Called once by the achievement scroll controller after it creates its pooled item objects.
	/// It caches each item's child widgets by child name so that per-row updates need no lookups.
	/// The reward slots are found as ItemWidget_Reward_1, ItemWidget_Reward_2, and so on, up to the
	/// array length.
	/// </summary>
	private void ScrollController_Achievement_OnInit(GameObject[,] items) {
		achievementItems = new AchievementItem[items.GetLength(0), items.GetLength(1)];

		for (int lineIndex = 0; lineIndex < items.GetLength(0); ++lineIndex) {
			for (int itemIndex = 0; itemIndex < items.GetLength(1); ++itemIndex) {
				achievementItems[lineIndex, itemIndex] = new AchievementItem();

				achievementItems[lineIndex, itemIndex].label_Name		= items[lineIndex, itemIndex].transform.FindChild("Label_Name").GetComponent<UILabel>();
				achievementItems[lineIndex, itemIndex].label_Description= items[lineIndex, itemIndex].transform.FindChild("Label_Description").GetComponent<UILabel>();
				achievementItems[lineIndex, itemIndex].label_Progress	 = items[lineIndex, itemIndex].transform.FindChild("Label_Progress").GetComponent<UILabel>();
				achievementItems[lineIndex, itemIndex].progressBar		= items[lineIndex, itemIndex].transform.FindChild("ProgressBar").GetComponent<UIProgressBar>();
				achievementItems[lineIndex, itemIndex].sprite_Title		= items[lineIndex, itemIndex].transform.FindChild("Sprite_Title").GetComponent<UISprite>();

				for (int i = 0; i < achievementItems[lineIndex, itemIndex].itemWidget_Reward.Length; ++i) {
					achievementItems[lineIndex, itemIndex].itemWidget_Reward[i]		= items[lineIndex, itemIndex].transform.FindChild("ItemWidget_Reward_" + (i + 1).ToString()).GetComponent<UIItemController>();
				}

				achievementItems[lineIndex, itemIndex].label_State						= items[lineIndex, itemIndex].transform.FindChild("Label_State").GetComponent<UILabel>();
				achievementItems[lineIndex, itemIndex].eventTrigger_GetReward			= items[lineIndex, itemIndex].transform.FindChild("Sprite_GetReward").GetComponent<UIEventTrigger>();
			}
		}
	}

	/// <summary>
	/// Fills one pooled row from achievementList[dataIndex]. It returns false when the index falls
	/// outside the list or the id has no data, which tells the controller there is nothing to show
	/// at that position.
	/// </summary>
	private bool ScrollController_Achievement_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
		if (dataIndex < 0 || dataIndex >= achievementList.Count) {
			return false;
		}
		AchievementData achievementData;

		if (!Singleton<Data>.Inst.achievementData.TryGetValue(achievementList[dataIndex], out achievementData)) {
			return false;
		}

		scrollView_Achievement.enabled												= true;
		achievementItems[lineIndex, itemIndex].label_Name.text						= Text.Get(achievementData.name);
		// The description text is a format string whose {0} is the first condition parameter,
		// usually the target amount.
		achievementItems[lineIndex, itemIndex].label_Description.text				= String.Format(Text.Get(achievementData.description), achievementData.parameter[0]);

		// Only these countable condition kinds show a numeric progress. Other kinds, and counters
		// with a target of 0 or less, hide the bar and clear the label.
		switch (achievementData.conditionKind) {
		case EAchievement.PlayerLv:
		case EAchievement.WarriorCount:
		case EAchievement.MoneyCount:
		case EAchievement.CashCount:
		case EAchievement.FriendCount:
		case EAchievement.GuildLv:
		case EAchievement.InnLv:
		case EAchievement.VipLv:
		case EAchievement.KillCount:
		case EAchievement.DeadCount:
		case EAchievement.GirlCount:
		case EAchievement.ShippingCount:
		case EAchievement.GuildScoreCount:
		case EAchievement.ComboCount:
		case EAchievement.ContinuosLogin:
		case EAchievement.DeployScore:
		case EAchievement.InfernoTrial:
			if (achievementData.parameter[0] > 0) {
				// The shown count is capped at the target. With a target of 100 and a progress of
				// 130, the label reads "100/100" and the bar value is min(1.3, 1) = 1.
				achievementItems[lineIndex, itemIndex].label_Progress.text			= String.Format("{0}/{1}", (Singleton<Achievement>.Inst.GetProgress(achievementData.conditionKind) > achievementData.parameter[0]) ? achievementData.parameter[0] : Singleton<Achievement>.Inst.GetProgress(achievementData.conditionKind), achievementData.parameter[0]);
				achievementItems[lineIndex, itemIndex].progressBar.value			= Mathf.Min((float)Singleton<Achievement>.Inst.GetProgress(achievementData.conditionKind) / (float)achievementData.parameter[0], 1f);
				achievementItems[lineIndex, itemIndex].progressBar.gameObject.SetActive(true);
			}
			else {
				achievementItems[lineIndex, itemIndex].label_Progress.text			= String.Empty;
				achievementItems[lineIndex, itemIndex].progressBar.gameObject.SetActive(false);
			}
			break;

		default:
			achievementItems[lineIndex, itemIndex].label_Progress.text				= String.Empty;
			achievementItems[lineIndex, itemIndex].progressBar.gameObject.SetActive(false);
			break;
		}

		achievementItems[lineIndex, itemIndex].sprite_Title.spriteName				= Function.GetTitlePicture(achievementList[dataIndex]);

		for (int i = 0; i < achievementItems[lineIndex, itemIndex].itemWidget_Reward.Length; ++i) {
			// Each reward slot shows the matching entry of achievementData.rewards, so rewards
			// needs at least as many entries as there are slots. The click opens the reward hint.
			achievementItems[lineIndex, itemIndex].itemWidget_Reward[i].UpdateWidget(true, achievementData.rewards[i], new EventDelegate(Reward_OnClick), achievementData.rewards[i]);
		}

		// Three states. Not done shows text 809. Done but not claimed shows no text and instead
		// shows the claim button. Claimed shows text 810.
		if (!Singleton<Achievement>.Inst.GetDoneFlag(achievementData.Id)) {
			achievementItems[lineIndex, itemIndex].label_State.text					= Text.Get(809);
		}
		else if (!Singleton<Achievement>.Inst.GetRewardFlag(achievementData.Id)){
			achievementItems[lineIndex, itemIndex].label_State.text					= String.Empty;
		}
		else {
			achievementItems[lineIndex, itemIndex].label_State.text					= Text.Get(810);
		}
		achievementItems[lineIndex, itemIndex].eventTrigger_GetReward.gameObject.SetActive(Singleton<Achievement>.Inst.GetDoneFlag(achievementData.Id) && !Singleton<Achievement>.Inst.GetRewardFlag(achievementData.Id));
		// The achievement id is stored on the claim button so that GetReward_OnClick can read it
		// from UIEventTrigger.current.
		achievementItems[lineIndex, itemIndex].eventTrigger_GetReward.triggerInfo	= achievementList[dataIndex];

		return true;
	}

	/// <summary>
	/// Builds the 12 title slots inside each pooled cell. Slot 0 is the cell's existing Sprite_BG,
	/// and slots 1 to 11 are clones put under the same parent with the same scale. Each slot is
	/// placed on a 4-column grid from slot 0's position: slot 5 is column 5 % 4 = 1 and row 5 / 4 =
	/// 1, so it sits 195 to the right and 75 down.
	/// </summary>
	private void ScrollController_Title_OnInit(GameObject[,] items) {
		titleItems = new TitleItem[items.GetLength(0), items.GetLength(1)];

		for (int lineIndex = 0; lineIndex < items.GetLength(0); ++lineIndex) {
			for (int itemIndex = 0; itemIndex < items.GetLength(1); ++itemIndex) {
				titleItems[lineIndex, itemIndex]							= new TitleItem();

				for (int i = 0; i < titleItems[lineIndex, itemIndex].sprite_TitleBG.Length; ++i) {
					if (i == 0) {
						titleItems[lineIndex, itemIndex].sprite_TitleBG[i]				= items[lineIndex, itemIndex].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
					}
					else {
						titleItems[lineIndex, itemIndex].sprite_TitleBG[i]				= (UISprite)Instantiate(titleItems[lineIndex, itemIndex].sprite_TitleBG[0]);
						titleItems[lineIndex, itemIndex].sprite_TitleBG[i].transform.parent		= titleItems[lineIndex, itemIndex].sprite_TitleBG[0].transform.parent;
						titleItems[lineIndex, itemIndex].sprite_TitleBG[i].transform.localScale = titleItems[lineIndex, itemIndex].sprite_TitleBG[0].transform.localScale;
					}
					titleItems[lineIndex, itemIndex].sprite_TitleBG[i].transform.localPosition	= titleItems[lineIndex, itemIndex].sprite_TitleBG[0].transform.localPosition + new Vector3(195 * (i % 4), -75 * Mathf.FloorToInt(i / 4), 0);

					titleItems[lineIndex, itemIndex].sprite_Title[i]				= titleItems[lineIndex, itemIndex].sprite_TitleBG[i].transform.FindChild("Sprite_Title").GetComponent<UISprite>();
					titleItems[lineIndex, itemIndex].label_Title[i]				= titleItems[lineIndex, itemIndex].sprite_TitleBG[i].transform.FindChild("Label_Title").GetComponent<UILabel>();
				}
			}
		}
	}

	/// <summary>
	/// dataIndex here is a page number, not a list index. Slot i on page p shows achievementList[p
	/// * 12 + i]; for example, page 1, slot 3 shows entry 15. Pages at or past the page count (same
	/// ceiling as Update) return false.
	/// </summary>
	private bool ScrollController_Title_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
		int maxPageCount = Mathf.FloorToInt(achievementList.Count / titlePerPage) + (achievementList.Count % titlePerPage > 0 ? 1 : 0);

		if (dataIndex < 0 || dataIndex >= maxPageCount) {
			return false;
		}

		for (int i = 0; i < titleItems[lineIndex, itemIndex].sprite_TitleBG.Length; ++i) {
			int serialId															= dataIndex * titlePerPage + i;

			// Slots past the end of the list are hidden, so the last page can be partly filled.
			titleItems[lineIndex, itemIndex].sprite_TitleBG[i].gameObject.SetActive(serialId < achievementList.Count);

			if (serialId < achievementList.Count) {
				// The title id travels on the slot's trigger so that Title_OnClick knows which
				// title was picked.
				titleItems[lineIndex, itemIndex].sprite_TitleBG[i].GetComponent<UIEventTrigger>().triggerInfo	= achievementList[serialId];

				// Text 543 appears only for ids with no achievement data, such as the leading 0
				// entry. Real titles leave the label empty and rely on their picture.
				titleItems[lineIndex, itemIndex].label_Title[i].text											= Singleton<Data>.Inst.achievementData.ContainsKey(achievementList[serialId]) ? String.Empty : Text.Get(543);

				if (achievementList[serialId] != 0) {
					titleItems[lineIndex, itemIndex].sprite_Title[i].spriteName									= Function.GetTitlePicture(achievementList[serialId]);
					// Owned titles (reward claimed) are drawn white, and unowned ones gray.
					titleItems[lineIndex, itemIndex].sprite_Title[i].color										= Singleton<Achievement>.Inst.GetRewardFlag(achievementList[serialId]) ? Color.white : Color.gray;
					titleItems[lineIndex, itemIndex].sprite_Title[i].enabled									= true;
				}
				else {
					titleItems[lineIndex, itemIndex].sprite_Title[i].enabled									= false;
				}

				// The single selection marker is reparented into whichever slot holds
				// currentTitleId. UpdateUI hides it before refreshing, so it only reappears if
				// that id is on a page that gets drawn.
				if (achievementList[serialId] == currentTitleId) {
					sprite_Choose.transform.parent																= titleItems[lineIndex, itemIndex].sprite_TitleBG[i].transform;
					sprite_Choose.transform.localPosition														= Vector3.zero;
					sprite_Choose.gameObject.SetActive(true);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Wires both scroll controllers. The callbacks are assigned before each Initialize call so
	/// they are in place when initialization runs.
	/// </summary>
	protected override void OnLoadComplete() {
		scrollController_Achievement.OnInitializeEnd	= ScrollController_Achievement_OnInit;
		scrollController_Achievement.OnItemUpdate		= ScrollController_Achievement_OnUpdate;
		scrollController_Achievement.Initialize();

		scrollController_Title.OnInitializeEnd			= ScrollController_Title_OnInit;
		scrollController_Title.OnItemUpdate				= ScrollController_Title_OnUpdate;
		scrollController_Title.Initialize();
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList) {
		// paramList[0] must be a boxed ushort and paramList[1] a boxed byte. Unboxing to any other
		// type throws. With no parameters, the id is 0 and the category byte is 0.
		ushort achievementId															= paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;

		// A known achievement id wins: the window opens on that achievement's own category, and
		// UpdateUI later scrolls to it. Otherwise the second parameter chooses the category
		// directly.
		if (Singleton<Data>.Inst.achievementData.ContainsKey(achievementId)) {
			currentAchievementTag														= Singleton<Data>.Inst.achievementData[achievementId].tagKind;
		}
		else {
			currentAchievementTag														= (EAchievementTag)(byte)(paramList.Length >= 2 ? (byte)paramList[1] : 0);
		}

		// Opening always starts in the achievement view, and the title selection starts at the
		// title currently worn.
		currentTitleTag																= ETitleTag.None;
		currentTitleId																= Singleton<Role>.Inst.appearanceData.achievementId;
		UpdateUI(true, achievementId);

		base.OnOpenUI(callByPrevius, paramList);
	}

	/// <summary>
	/// Leaves the title view and returns to the Overview category. It does nothing if the
	/// achievement view is already showing.
	/// </summary>
	public void AchievementTag_OnClick() {
		if (currentTitleTag == ETitleTag.None) {
			return;
		}

		currentTitleTag																	= ETitleTag.None;
		currentAchievementTag															= EAchievementTag.Overview;
		UpdateUI(true);
	}

	/// <summary>
	/// Enters the title view with the All filter and reselects the worn title. It does nothing if a
	/// title filter is already active.
	/// </summary>
	public void TitleTag_OnClick() {
		if (currentTitleTag != ETitleTag.None) {
			return;
		}

		currentTitleTag																	= ETitleTag.All;
		currentAchievementTag															= EAchievementTag.Overview;
		currentTitleId																	= Singleton<Role>.Inst.appearanceData.achievementId;
		UpdateUI(true);
	}

	public void Close_OnClick() {
		UIs.CloseUI<UIAchievement>();
	}

	/// <summary>
	/// Rebuilds everything for the current mode and category. reset true moves the relevant scroll
	/// to a start position; false keeps the scroll where it is and only redraws. resetAchievementId
	/// defaults to 0, so the achievement list goes to its first row unless that id is a listed
	/// achievement.
	/// </summary>
	public void UpdateUI(bool reset = false, ushort resetAchievementId = 0) {
		// The list is shared by both views, so it is emptied first; otherwise entries from the
		// other mode or the previous category would stay mixed in.
		achievementList.Clear();

		sprite_AchievementTag.color														= currentTitleTag == ETitleTag.None ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_AchievementTag.color														= currentTitleTag == ETitleTag.None ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		sprite_TitleTag.color															= currentTitleTag != ETitleTag.None ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		label_TitleTag.color															= currentTitleTag != ETitleTag.None ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

		achievementObject.SetActive(currentTitleTag == ETitleTag.None);
		if (currentTitleTag == ETitleTag.None) {
			sprite_OverviewTag.color													= currentAchievementTag == EAchievementTag.Overview ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_OverviewTag.color														= currentAchievementTag == EAchievementTag.Overview ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

			sprite_NormalTag.color														= currentAchievementTag == EAchievementTag.Normal ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_NormalTag.color														= currentAchievementTag == EAchievementTag.Normal ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

			sprite_DungeonTag.color														= currentAchievementTag == EAchievementTag.Dungeon ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_DungeonTag.color														= currentAchievementTag == EAchievementTag.Dungeon ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

			sprite_ChallengeTag.color													= currentAchievementTag == EAchievementTag.Challenge ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_ChallengeTag.color													= currentAchievementTag == EAchievementTag.Challenge ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

			sprite_SocialTag.color														= currentAchievementTag == EAchievementTag.Social ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_SocialTag.color														= currentAchievementTag == EAchievementTag.Social ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

			sprite_SpecialTag.color														= currentAchievementTag == EAchievementTag.Special ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_SpecialTag.color														= currentAchievementTag == EAchievementTag.Special ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

			// One slot per category value except the first enum name. Category value v uses index
			// v - 1, so a category with byte value 1 uses index 0.
			float[] achievementObtained													= new float[Enum.GetNames(typeof(EAchievementTag)).Length - 1];
			float[] achievementCount													= new float[Enum.GetNames(typeof(EAchievementTag)).Length - 1];

			foreach (AchievementData _achievementData in Singleton<Data>.Inst.achievementData.Values) {
				// Achievements with no category or in the LimitReward categories are left out of
				// both the list and all counters.
				if (_achievementData.tagKind == EAchievementTag.None || _achievementData.tagKind == EAchievementTag.LimitReward_Lv || _achievementData.tagKind == EAchievementTag.LimitReward_Power
					|| _achievementData.tagKind == EAchievementTag.LimitReward_Build || _achievementData.tagKind == EAchievementTag.LimitReward_Martial) {
					continue;
				}
				if (_achievementData.tagKind == currentAchievementTag) {
					achievementList.Add(_achievementData.Id);
				}
				// A category's obtained count rises when the achievement is done, whether or not
				// its reward has been claimed.
				if (Singleton<Achievement>.Inst.GetDoneFlag(_achievementData.Id)) {
					achievementObtained[(byte)_achievementData.tagKind - 1]++;
				}

				achievementCount[(byte)_achievementData.tagKind - 1]++;
			}

			sprite_OverviewBG.gameObject.SetActive(currentAchievementTag == EAchievementTag.Overview);
			if (currentAchievementTag == EAchievementTag.Overview) {
				label_Progress_Normal.text												= String.Format("{0}/{1}", achievementObtained[(byte)EAchievementTag.Normal - 1], achievementCount[(byte)EAchievementTag.Normal - 1]);
				progressBar_Normal.value												= achievementObtained[(byte)EAchievementTag.Normal - 1] / achievementCount[(byte)EAchievementTag.Normal - 1];

				label_Progress_Dungeon.text												= String.Format("{0}/{1}", achievementObtained[(byte)EAchievementTag.Dungeon - 1], achievementCount[(byte)EAchievementTag.Dungeon - 1]);
				progressBar_Dungeon.value												= achievementObtained[(byte)EAchievementTag.Dungeon - 1] / achievementCount[(byte)EAchievementTag.Dungeon - 1];

				label_Progress_Challenge.text											= String.Format("{0}/{1}", achievementObtained[(byte)EAchievementTag.Challenge - 1], achievementCount[(byte)EAchievementTag.Challenge - 1]);
				progressBar_Challenge.value												= achievementObtained[(byte)EAchievementTag.Challenge - 1] / achievementCount[(byte)EAchievementTag.Challenge - 1];

				label_Progress_Social.text												= String.Format("{0}/{1}", achievementObtained[(byte)EAchievementTag.Social - 1], achievementCount[(byte)EAchievementTag.Social - 1]);
				progressBar_Social.value												= achievementObtained[(byte)EAchievementTag.Social - 1] / achievementCount[(byte)EAchievementTag.Social - 1];

				label_Progress_Special.text												= String.Format("{0}/{1}", achievementObtained[(byte)EAchievementTag.Special - 1], achievementCount[(byte)EAchievementTag.Special - 1]);
				progressBar_Special.value												= achievementObtained[(byte)EAchievementTag.Special - 1] / achievementCount[(byte)EAchievementTag.Special - 1];

				float overviewProgressValue												= 0;
				float overviewProgressCount												= 0;

				// The overall total sums every counter slot, so it also covers any categories that
				// have no progress row of their own.
				for (int i = 0; i < achievementObtained.Length; ++i) {
					overviewProgressValue												+= achievementObtained[i];
					overviewProgressCount												+= achievementCount[i];
				}

				label_Progress_OverviewTitle.text										= string.Empty;
				label_Progress_Overview.text											= String.Format("{0}/{1}", overviewProgressValue, overviewProgressCount);
				// The shared overview bar is moved between two fixed positions: this one for the
				// Overview page and (127, 157) for a single category.
				progressBar_Overview.transform.localPosition							= new Vector3(70f, 100f, 0f);
				progressBar_Overview.value												= overviewProgressValue / overviewProgressCount;

				// Below rank 11, progress is shown against the requirement for the current rank.
				// The claim sprite turns white only when the overall done count has reached that
				// requirement. At rank 11 or higher, the last rank sprite shows and both reward
				// sprites go gray.
				if (Singleton<Achievement>.Inst.rank < (byte)11) {
					label_AchievementProgress.text											= string.Format("{0}/{1}", overviewProgressValue, Consts.AchievementRank_Require[(int)Singleton<Achievement>.Inst.rank]);
					sprite_AchievementRank.spriteName										= achievementRank_Sprite[(int)Singleton<Achievement>.Inst.rank].ToString("00000");
					sprite_AchievementRankReward.color										= Color.white;
					sprite_GetAchievementRankReward.color									= overviewProgressValue >= Consts.AchievementRank_Require[(int)Singleton<Achievement>.Inst.rank] ? Color.white : Color.gray;
				}
				else {
					label_AchievementProgress.text											= string.Empty;
					sprite_AchievementRank.spriteName										= achievementRank_Sprite[11].ToString("00000");
					sprite_AchievementRankReward.color										= Color.gray;
					sprite_GetAchievementRankReward.color									= Color.gray;
				}
				// The effect is always stopped first, so it plays only while the claim is
				// available and never keeps running after the state changes. GetRankReward_OnClick
				// also reads the white or gray color as the claim state.
				Effect.Stop(5008, sprite_AchievementRankReward.transform);
				if (sprite_GetAchievementRankReward.color == Color.white) {
					Effect.Play(5008, true, 5, sprite_AchievementRankReward.transform, 0.6f);
				}
			}

			sprite_AchievementBG.gameObject.SetActive(currentAchievementTag != EAchievementTag.Overview);
			if (currentAchievementTag != EAchievementTag.Overview) {
				switch (currentAchievementTag) {
				case EAchievementTag.Normal:
					label_Progress_OverviewTitle.text										= Text.Get(517);
					break;

				case EAchievementTag.Dungeon:
					label_Progress_OverviewTitle.text										= Text.Get(518);
					break;

				case EAchievementTag.Challenge:
					label_Progress_OverviewTitle.text										= Text.Get(520);
					break;

				case EAchievementTag.Social:
					label_Progress_OverviewTitle.text										= Text.Get(521);
					break;

				case EAchievementTag.Special:
					label_Progress_OverviewTitle.text										= Text.Get(519);
					break;
				}
				label_Progress_Overview.text												= String.Format("{0}/{1}", achievementObtained[(byte)currentAchievementTag - 1], achievementCount[(byte)currentAchievementTag - 1]);
				progressBar_Overview.transform.localPosition								= new Vector3(127f, 157f, 0f);
				progressBar_Overview.value													= achievementObtained[(byte)currentAchievementTag - 1] / achievementCount[(byte)currentAchievementTag - 1];
				// Sorting happens before any scroll position is found, so the reset index matches
				// the order actually shown.
				achievementList.Sort(SortAchievement);

				if (reset) {
					// The list scrolls to the requested achievement only if it has data and is in
					// this category's list; otherwise it returns to index 0.
					int resetIndex															= achievementList.IndexOf(resetAchievementId);
					if (Singleton<Data>.Inst.achievementData.ContainsKey(resetAchievementId) && resetIndex >= 0 && resetIndex < achievementList.Count) {
						scrollController_Achievement.UpdateTo(resetIndex);
					}
					else {
						scrollController_Achievement.UpdateTo(0);
					}
				}
				else {
					scrollController_Achievement.Refresh();
				}
			}

		}
		titleObject.SetActive(currentTitleTag != ETitleTag.None);
		if (currentTitleTag != ETitleTag.None) {
			// Under All and Have, a 0 entry goes first. It is the "no title" choice, which
			// Title_OnClick accepts and UseTitle_OnClick can send.
			if (currentTitleTag == ETitleTag.All || currentTitleTag == ETitleTag.Have) {
				achievementList.Add(0);
			}

			sprite_AllTag.color															= currentTitleTag == ETitleTag.All ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_AllTag.color															= currentTitleTag == ETitleTag.All ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
			sprite_HaveTag.color														= currentTitleTag == ETitleTag.Have ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_HaveTag.color															= currentTitleTag == ETitleTag.Have ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
			sprite_NotHaveTag.color														= currentTitleTag == ETitleTag.NotHave ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
			label_NotHaveTag.color														= currentTitleTag == ETitleTag.NotHave ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

			sprite_CurrentTitle.spriteName												= Function.GetTitlePicture(Singleton<Role>.Inst.appearanceData.achievementId);

			int haveCount																= 0;

			// Every key in achievementTitleData must also exist in achievementData, because the
			// indexer used here throws KeyNotFoundException on a missing key.
			foreach (ushort titleId in Singleton<Data>.Inst.achievementTitleData.Keys) {
				bool haveTitle															= Singleton<Achievement>.Inst.GetRewardFlag(Singleton<Data>.Inst.achievementData[titleId].Id);

				switch (currentTitleTag) {
				case ETitleTag.All:
					achievementList.Add(titleId);
					break;

				case ETitleTag.Have:
					if (haveTitle) {
						achievementList.Add(titleId);
					}
					break;

				case ETitleTag.NotHave:
					if (!haveTitle) {
						achievementList.Add(titleId);
					}
					break;
				}

				// haveCount counts owned titles across all titles, whatever the filter, so the
				// count label always shows owned out of total.
				if (haveTitle) {
					haveCount++;
				}
			}

			// The marker is hidden before the refresh. ScrollController_Title_OnUpdate shows it
			// again only in the slot holding currentTitleId.
			sprite_Choose.gameObject.SetActive(false);
			if (reset) {
				scrollController_Title.UpdateTo(0);
			}
			else {
				scrollController_Title.Refresh();
			}

			label_TitleCount.text														= String.Format("{0} {1}/{2}", Text.Get(541), haveCount, Singleton<Data>.Inst.achievementTitleData.Count);
			// The selected title's achievement name is put into text 544. The 0 entry, which has
			// no data, leaves the label empty.
			if (Singleton<Data>.Inst.achievementData.ContainsKey(currentTitleId)) {
				label_TitleAchievement.text												= String.Format(Text.Get(544), Text.Get(Singleton<Data>.Inst.achievementData[currentTitleId].name));
			}
			else {
				label_TitleAchievement.text												= String.Empty;
			}
		}

		UpdateRedDot();
	}

	/// <summary>
	/// Syncs the red dots with flags kept by the Role and Achievement singletons. The
	/// achievement-tab dot is tied to the Title function flag, the Overview dot to rank-reward
	/// availability, and each category dot to its entry in redDotHash.
	/// </summary>
	public void UpdateRedDot() {
		sprite_AchievementRedDot.gameObject.SetActive(Singleton<Role>.Inst.functionRedDot.Contains(EUIFunction.Title));
		sprite_OverviewRedDot.gameObject.SetActive(Singleton<Achievement>.Inst.AchieveRankHaveRedDot());
		sprite_NormalRedDot.gameObject.SetActive(Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Normal));
		sprite_DungeonRedDot.gameObject.SetActive(Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Dungeon));
		sprite_ChallengeRedDot.gameObject.SetActive(Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Challenge));
		sprite_SocialRedDot.gameObject.SetActive(Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Social));
		sprite_SpecialRedDot.gameObject.SetActive(Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Special));
	}

	/// <summary>
	/// Orders the list in three groups: claimable (done but not claimed) first, then not done, then
	/// claimed, with ids ascending inside each group. Example: done and unclaimed 30, not done 10,
	/// claimed 5 sort as 30, 10, 5.
	/// </summary>
	private int SortAchievement(ushort a, ushort b) {
		bool aDone								= Singleton<Achievement>.Inst.GetDoneFlag(a);
		bool bDone								= Singleton<Achievement>.Inst.GetDoneFlag(b);
		bool aReward							= Singleton<Achievement>.Inst.GetRewardFlag(a);
		bool bReward							= Singleton<Achievement>.Inst.GetRewardFlag(b);

		// The first two checks move a claimable entry ahead of any non-claimable one. Once they
		// pass, both entries are claimable or neither is.
		if (aDone && !aReward && (!bDone || bReward)) {
			return -1;
		}
		if ((!aDone || aReward) && bDone && !bReward) {
			return 1;
		}
		// Neither is claimable here, so a done entry must be claimed and goes after a not-done
		// one.
		if (!aDone && bDone) {
			return -1;
		}
		if (aDone && !bDone) {
			return 1;
		}
		if (a < b) {
			return -1;
		}
		if (a > b) {
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// The six category handlers do nothing in the title view or when their category is already
	/// showing. Otherwise they switch category and reset the scroll.
	/// </summary>
	public void OverviewTag_OnClick() {
		if (currentTitleTag != ETitleTag.None) {
			return;
		}
		if (currentAchievementTag == EAchievementTag.Overview) {
			return;
		}

		currentAchievementTag					= EAchievementTag.Overview;
		UpdateUI(true);
	}

	public void NormalTag_OnClick() {
		if (currentTitleTag != ETitleTag.None) {
			return;
		}
		if (currentAchievementTag == EAchievementTag.Normal) {
			return;
		}

		currentAchievementTag					= EAchievementTag.Normal;
		UpdateUI(true);
	}

	public void DungeonTag_OnClick() {
		if (currentTitleTag != ETitleTag.None) {
			return;
		}
		if (currentAchievementTag == EAchievementTag.Dungeon) {
			return;
		}

		currentAchievementTag					= EAchievementTag.Dungeon;
		UpdateUI(true);
	}
	
	public void ChallengeTag_OnClick() {
		if (currentTitleTag != ETitleTag.None) {
			return;
		}
		if (currentAchievementTag == EAchievementTag.Challenge) {
			return;
		}

		currentAchievementTag					= EAchievementTag.Challenge;
		UpdateUI(true);
	}
	
	public void SocialTag_OnClick() {
		if (currentTitleTag != ETitleTag.None) {
			return;
		}
		if (currentAchievementTag == EAchievementTag.Social) {
			return;
		}

		currentAchievementTag					= EAchievementTag.Social;
		UpdateUI(true);
	}
	
	public void SpecialTag_OnClick() {
		if (currentTitleTag != ETitleTag.None) {
			return;
		}
		if (currentAchievementTag == EAchievementTag.Special) {
			return;
		}

		currentAchievementTag					= EAchievementTag.Special;
		UpdateUI(true);
	}

	/// <summary>
	/// Opens the reward hint. It is passed as the click delegate of every reward slot in
	/// ScrollController_Achievement_OnUpdate.
	/// </summary>
	public void Reward_OnClick() {
		UIItemHint.OpenRewardHint();
	}

	/// <summary>
	/// Claims the achievement reward whose id sits on the clicked button. The id must be a boxed
	/// ushort with data, done, and not yet claimed.
	/// </summary>
	public void GetReward_OnClick() {
		if (UIEventTrigger.current == null) {
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null) {
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is ushort)) {
			return;
		}

		getRewardId														= (ushort)UIEventTrigger.current.triggerInfo;
		if (!Singleton<Data>.Inst.achievementData.ContainsKey(getRewardId)) {
			return;
		}
		if (!Singleton<Achievement>.Inst.GetDoneFlag(getRewardId)) {
			return;
		}
		if (Singleton<Achievement>.Inst.GetRewardFlag(getRewardId)) {
			return;
		}

		// For achievements flagged facebook, a confirmation box asks whether to post first, and
		// SendGetReward receives its answer. Other achievements go straight to SendGetReward as a
		// "False" answer, so no feed post is made.
		if (Singleton<Data>.Inst.achievementData[getRewardId].facebook) {
			UIs.OpenWaitUI<UICheckBox>(Text.Get(515), String.Format(Text.Get(546), Text.Get(Singleton<Data>.Inst.achievementData[getRewardId].name)), Text.Get(815), Text.Get(50996), string.Empty, new UICheckBox.CheckCallback(SendGetReward));
		}
		else {
			SendGetReward(UICheckBox.ECheckResult.False, null, false);
		}
	}
	/// <summary>
	/// Reached from the confirmation box or directly from GetReward_OnClick. The True and False
	/// answers close the box; any other result leaves it open and sends nothing.
	/// </summary>
	private void SendGetReward(UICheckBox.ECheckResult result, object param, bool extraCheck) {
		AchievementData achievementData;
		if (!Singleton<Data>.Inst.achievementData.TryGetValue(getRewardId, out achievementData)) {
			return;
		}

		switch (result) {
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UICheckBox>();
			// Posts a feed entry built from the player name, the formatted description and the
			// achievement name. FBFeedCallback then sends the claim, using the post outcome as its
			// flag.
			Singleton<FBs>.Inst.Feed(String.Empty, "https://www.facebook.com/ExampleGamePage", Text.Get(850), Text.Get(50952),
								String.Format(Text.Get(547), Singleton<Role>.Inst.appearanceData.name, String.Format(Text.Get(achievementData.description), achievementData.parameter[0]), Text.Get(achievementData.name)),
								"http://patch.example/HE/FB/" + achievementData.icon + ".jpg", 
								String.Empty, String.Empty, String.Empty, String.Empty, FBFeedCallback);
			break;

		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
			FBFeedCallback(false);
			break;
			
		default:
			return;
		}
	}
	/// <summary>
	/// Sends the claim as the stored id followed by the post outcome. Both paths through
	/// SendGetReward end here, so a claim is sent whether or not a post was made.
	/// </summary>
	private void FBFeedCallback(bool result) {
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add		(getRewardId);
		ClientSocket.sendPacket.Add		(result);
		ClientSocket.Send				(17, 2, ClientSocket.sendPacket);
	}

	/// <summary>
	/// Previews the reward bag for the current rank. It does nothing at rank 11 or above, or when
	/// that bag id has no data.
	/// </summary>
	public void RankReward_OnClick() {
		if (Singleton<Achievement>.Inst.rank < (byte)11 && Singleton<Data>.Inst.luckyBagData.ContainsKey(achievementRank_Reward[(int)Singleton<Achievement>.Inst.rank])) {
			UIs.OpenPushUI<UIGetItemBox>(Text.Get(202), String.Empty, Singleton<Data>.Inst.luckyBagData[achievementRank_Reward[(int)Singleton<Achievement>.Inst.rank]].rewards, false, true);
		}
	}

	/// <summary>
	/// The gray color set by UpdateUI marks the rank reward as not yet reachable. In that case a
	/// message is shown and no request is sent.
	/// </summary>
	public void GetRankReward_OnClick() {
		if (sprite_GetAchievementRankReward.color == Color.gray) {
			UIs.AddCenterMessage(Text.Get(994));
			return;
		}
		ClientSocket.Send(17, 9);
	}

	/// <summary>
	/// The three filter handlers do nothing in the achievement view or when their filter is already
	/// active. Switching filters also reselects the worn title.
	/// </summary>
	public void AllTag_OnClick() {
		if (new ushort[] { (ushort)ETitleTag.None, (ushort)ETitleTag.All }.Contains((ushort)currentTitleTag)) {
			return;
		}

		currentTitleTag																	= ETitleTag.All;
		currentTitleId																	= Singleton<Role>.Inst.appearanceData.achievementId;
		UpdateUI(true);
	}

	public void HaveTag_OnClick() {
		if (new ushort[] { (ushort)ETitleTag.None, (ushort)ETitleTag.Have }.Contains((ushort)currentTitleTag)) {
			return;
		}

		currentTitleTag																	= ETitleTag.Have;
		currentTitleId																	= Singleton<Role>.Inst.appearanceData.achievementId;
		UpdateUI(true);
	}

	public void NotHaveTag_OnClick() {
		if (new ushort[] { (ushort)ETitleTag.None, (ushort)ETitleTag.NotHave }.Contains((ushort)currentTitleTag)) {
			return;
		}

		currentTitleTag																	= ETitleTag.NotHave;
		currentTitleId																	= Singleton<Role>.Inst.appearanceData.achievementId;
		UpdateUI(true);
	}

	/// <summary>
	/// Selects the clicked title slot. It accepts 0 (no title) or any id with achievement data,
	/// ignores the id already selected, and redraws without a reset so the grid page stays put.
	/// </summary>
	public void Title_OnClick() {
		if (UIEventTrigger.current == null) {
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null) {
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is ushort)) {
			return;
		}
		if ((ushort)UIEventTrigger.current.triggerInfo != 0 && !Singleton<Data>.Inst.achievementData.ContainsKey((ushort)UIEventTrigger.current.triggerInfo)) {
			return;
		}

		if (currentTitleId == (ushort)UIEventTrigger.current.triggerInfo) {
			return;
		}
		currentTitleId																	= (ushort)UIEventTrigger.current.triggerInfo;
		UpdateUI();
	}

	/// <summary>
	/// Equips the selected title. An id with data must have its reward claimed, and 0 skips that
	/// check. Nothing is sent when the selection is already worn.
	/// </summary>
	public void UseTitle_OnClick() {
		if (Singleton<Data>.Inst.achievementData.ContainsKey(currentTitleId)) {
			if (!Singleton<Achievement>.Inst.GetRewardFlag(Singleton<Data>.Inst.achievementData[currentTitleId].Id)) {
				UIs.AddCenterMessage(Text.Get(52253));
				return;
			}
		}
		if (currentTitleId == Singleton<Role>.Inst.appearanceData.achievementId) {
			return;
		}

		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(currentTitleId);
		ClientSocket.Send(17, 3, ClientSocket.sendPacket);
	}

	/// <summary>
	/// Cached child widgets of one achievement row. The two reward slots decide how many rewards
	/// each row shows.
	/// </summary>
	private class AchievementItem {
		public UILabel				label_Name;
		public UILabel				label_Description;
		public UILabel				label_Progress;
		public UIProgressBar		progressBar;

		public UISprite				sprite_Title;
		public UIItemController[]	itemWidget_Reward					= new UIItemController[2];
		public UILabel				label_State;
		public UIEventTrigger		eventTrigger_GetReward;
	}

	/// <summary>
	/// Cached widgets of one title page. The 12 entries per array match titlePerPage and the slot
	/// loop in ScrollController_Title_OnInit.
	/// </summary>
	private class TitleItem {
		public UISprite[] sprite_TitleBG								= new UISprite[12];
		public UISprite[] sprite_Title									= new UISprite[12];
		public UILabel[] label_Title									= new UILabel[12];
	}
}

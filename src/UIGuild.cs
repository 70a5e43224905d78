/*
 * Drives the guild window. Players without a guild get a searchable server guild list with
 * applications; members get tabs for guild info, members, the message board, level-up and donation
 * popups, activities, guild skills and join-request review. OnLoadComplete wires five scroll
 * lists, and OnOpenUI picks the tab. UpdateUI and the Set* methods copy state from
 * Singleton<Guild>, Singleton<Data> and Singleton<Role> into widgets. Buttons validate locally,
 * often through a UICheckBox or UIInputBox callback, then send a ClientSocket packet or a Mall
 * UI-consume request. Public methods such as RefreshGuildInfo, SetUiSell and SetQueryGuildInfo
 * redraw from current state when called from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGuild : UIController
{
	public enum eTab
	{
		Guild,
		Activity,
		Skill,
		CheckApply
	}

	/// <summary>
	/// These byte constants equal the array sizes used below: four main tabs, four activity tabs,
	/// six money-activity slots and four location rewards. The loops in OnLoadComplete use the same
	/// counts as numbers.
	/// </summary>
	private const byte MAX_TAB = 4;

	private const byte MAX_ACTIVITY_TAB = 4;

	private const byte MAX_ACTIVITY_MONEYBUTTON = 6;

	private const byte LOCATION_REWARD = 4;

	/// <summary>
	/// Selected main tab. Its int value indexes tabButton, tabButtonLabel, tabButtonSprite and tab,
	/// so eTab order must match the order of those arrays.
	/// </summary>
	private UIGuild.eTab currentTab;

	/// <summary>
	/// OnLoadComplete sets each trigger's triggerInfo to its array index, and Tab_OnClick casts
	/// that back to eTab.
	/// </summary>
	public UIEventTrigger[] tabButton = new UIEventTrigger[4];

	public UILabel[] tabButtonLabel = new UILabel[4];

	public UISprite[] tabButtonSprite = new UISprite[4];

	public GameObject[] tab = new GameObject[4];

	public UIGrid tabButtonGrid;

	public GameObject GuildApply;

	public GameObject TabGroup;

	public UISprite Sprite_TabActivityRedDot;

	public UISprite Sprite_TabApplyRedDot;

	public UIPanel guildPanel;

	public UIScrollController guildItemController;

	/// <summary>
	/// Widget references for each visible cell of guildItemController, indexed [lineIndex,
	/// itemIndex]. Built once in guildController_OnInit and refilled with different data as cells
	/// are reused.
	/// </summary>
	private UIGuild.GuildItem[,] guildItem;

	public UILabel label_CreatMoney;

	public UILabel label_ApplyNum;

	public GameObject button_Creat;

	/// <summary>
	/// guildName, guildShortInfo and anncement hold validated text between an input-box callback
	/// and the Send method that packs it into the packet.
	/// </summary>
	private string guildName;

	private string guildShortInfo;

	private string anncement;

	/// <summary>
	/// Set by CreatGuildSucess so the next RefreshGuildInfo reloads guild state and reopens the
	/// window, instead of only redrawing it.
	/// </summary>
	private bool creatGuildSucess;

	public GameObject queryGuildWindow;

	public UILabel label_QueryGuildName;

	public UILabel label_QueryGuildDescribe;

	public UILabel label_QueryGuildLv;

	public UILabel label_QueryGuildBoss;

	public UILabel label_QueryGuildMemberNum;

	public UILabel label_QueryApply;

	public UISprite sprite_QueryApply;

	public UIInput input_QueryGuildValue;

	public UIScrollController menberItemController;

	private UIGuild.MenberItem[,] menberItem;

	public GameObject MessageBoardWindow;

	public UIScrollController messageItemController;

	private UIGuild.MessageItem[,] messageItem;

	public UIInput messageBoardInput;

	public UISprite sprite_MessageBoardRedDot;

	public UISprite sprite_GuildMoneyPluseRedDot;

	public UILabel label_GuildName;

	public UILabel label_GuildLv;

	public UILabel label_Develope;

	public UILabel label_GuildMenber;

	public UILabel label_GuildMoney;

	public UILabel lable_GuildAnnce;

	public UILabel label_Run;

	public UILabel label_BtnQuitGuild;

	public UILabel label_Anncement;

	public GameObject ChangeGuildNameBtn;

	public GameObject AnncementWindow;

	public GameObject AnnceBtn;

	public GameObject ShortInfoBtn;

	public UILabel label_WindowAnnce;

	public UILabel label_WindowShortInfo;

	public GameObject LvPlusWindow;

	public UILabel label_CurrentLv;

	public UILabel label_CurSecBossNum;

	public UILabel label_CurMemberNum;

	public GameObject NextLvBlock;

	public UILabel label_NextLv;

	public UILabel label_NextSecBossNum;

	public UILabel label_NextMemberNum;

	public UILabel label_NextFunction;

	public UILabel label_NextFunctionTwo;

	public UILabel label_LvUpRequire;

	public UILabel label_LvFull;

	public UIButton Button_LvPlus;

	public GameObject GoldPlusWindow;

	public UILabel label_DonateMax;

	public UILabel label_MoneyPrice;

	public UILabel label_MoneyDevelope;

	public UILabel label_MoneyContributioin;

	public UILabel label_MoneyGuildMoney;

	public UILabel label_GoldPrice;

	public UILabel label_GoldDevelope;

	public UILabel label_GoldContributioin;

	public UILabel label_GoldMoney;

	/// <summary>
	/// One donation count shared by gold and money donations; both SetUiSell cases overwrite it.
	/// isNeedDonateGuildMoney, SetGoldPlusWindow and both donate buttons compare it with
	/// organizeData.donateNum for the current guild level.
	/// </summary>
	private byte donateCount;

	/// <summary>
	/// moneyDonatePrice and goldDonatePrice come from Mall replies via SetUiSell and are only
	/// displayed by SetGoldPlusWindow.
	/// </summary>
	private int moneyDonatePrice;

	private int goldDonatePrice;

	public TweenPosition tween_labelrun;

	/// <summary>
	/// Index of the GuildRunAnnceList entry that SetRunlabel shows next; it is reset to 0 once it
	/// reaches the list count.
	/// </summary>
	public int runIdx;

	/// <summary>
	/// Selected activity. Activity tab i stands for kind i + 1 in OpenCurrenActivity and
	/// ActivityButton_OnClick.
	/// </summary>
	private EGuildActivityTabKind currentActivity = EGuildActivityTabKind.Money;

	public GameObject activity_Group;

	public UILabel label_ActivityName;

	public UILabel label_ActivityTitle;

	public UILabel label_ActivityDescribe;

	public UITexture texture_Activity;

	public UIEventTrigger[] activityTabButton = new UIEventTrigger[4];

	/// <summary>
	/// Filled in OnLoadComplete from each activityTabButton's child named "Label" and from its own
	/// UISprite.
	/// </summary>
	private UILabel[] activityTabLabel = new UILabel[4];

	private UISprite[] activityTabSprite = new UISprite[4];

	public UIGrid grid_GuildActivity;

	public GameObject[] activityTab = new GameObject[4];

	public UILabel label_DonateCount;

	public UILabel label_MoneyCd;

	public UISprite sprite_MoneyActivityRedDot;

	/// <summary>
	/// Each button's buttonInfo holds its slot index 0–5, which Money_OnClick uses to index
	/// Guild.moneyActivity.
	/// </summary>
	public UIButton[] moneyButton = new UIButton[6];

	/// <summary>
	/// Last fix handed back by a GPS read. GPSStart, GPSOver and SendGpsResult take longitude and
	/// latitude from it.
	/// </summary>
	private LocationInfo currentGPSPosition;

	public GameObject button_Double;

	public GameObject button_RobTransport;

	public GameObject button_MoneyGetLoaction;

	public UILabel label_GPS;

	public UILabel label_Self;

	public UILabel label_doubleCD;

	public UISprite sprite_Horse;

	public UISlider slider_location;

	public UISprite sprite_GetGps;

	public UILabel lable_GetGps;

	public UISprite sprite_LocationActivityRedDot;

	public UISprite sprite_RobTransportRedDot;

	/// <summary>
	/// triggerInfo holds the reward index that LocationReward_OnClick reads.
	/// </summary>
	public UIEventTrigger[] locationReward = new UIEventTrigger[4];

	public TweenPosition Tween_LocationGetGpsHint;

	public UILabel label_LocationGetGpsHint;

	public UILabel label_Award;

	public UILabel label_UseName;

	public UILabel label_FireCD;

	public UIButton fireUseButton;

	public UISprite sprite_FireUseLight;

	public UILabel label_FireUseButton;

	public UIButton fireWorshipButton;

	public UISprite sprite_FireWorshipLight;

	public UILabel label_FireWorshipButton;

	public UILabel label_WorshipHint;

	public UISprite sprite_FireActivityRedDot;

	public UITexture texture_GroundOne;

	public UITexture texture_GroundTwo;

	public UIScrollController skillItemController;

	private UIGuild.SkillItem[,] skillItem;

	public UILabel Label_SkillTitleName;

	public UILabel Label_SkillName;

	public UILabel Label_SkillLv;

	public UILabel Label_SkillEffect;

	public UILabel Label_SkillNextEffect;

	public UILabel Label_LvUpTitle;

	public UILabel Label_NeedLvTitle;

	public UILabel Label_NeedLv;

	public UILabel Label_NeedTitle;

	public UILabel Label_HaveContribute;

	public UILabel Label_NeedContribute;

	/// <summary>
	/// Guards InitGuildSkillData so the guild skill id list is built only once per instance.
	/// </summary>
	private bool initData;

	/// <summary>
	/// Skill shown in the detail panel and highlighted in the list; SetGuildSkill,
	/// SkillListController_OnUpdate and SendLearnSkill all read it.
	/// </summary>
	private ushort pressGuildSkillId;

	/// <summary>
	/// Skill icon of the last learn click. PlaySkillLvUpEffect plays the effect on it, then copies
	/// it to sprite_prePressSkillSprite so StopSkillLvUpEffect can remove that effect before the
	/// next one.
	/// </summary>
	private UISprite sprite_PressSkillSprite;

	private UISprite sprite_prePressSkillSprite;

	public UIScrollController applyItemController;

	private UIGuild.ApplyItem[,] applyItem;

	/// <summary>
	/// Widget references for one guild-list cell, located by child name in guildController_OnInit.
	/// </summary>
	private class GuildItem
	{
		public UIEventTrigger EventTrigger;

		public UILabel Label_GuildName;

		public UILabel Label_GuildDescribe;

		public UILabel Label_GuildLv;

		public UILabel Label_GuildBoss;

		public UILabel Label_GuildMemberNum;

		public UILabel Label_Apply;

		public UISprite Sprite_Apply;

		public GuildItem()
		{
		}
	}

	/// <summary>
	/// Widget references for one member-list cell, located by child name in
	/// menberController_OnInit.
	/// </summary>
	private class MenberItem
	{
		public UIEventTrigger EventTrigger;

		public UILabel Label_GuildJob;

		public UILabel Label_Name;

		public UILabel Label_Lv;

		public UILabel Label_Career;

		public UILabel Label_FightPoint;

		public UILabel Label_CountDonate;

		public UILabel Label_Online;

		public MenberItem()
		{
		}
	}

	/// <summary>
	/// Widget references for one message-board cell, located by child name in
	/// MessageItemController_OnInit.
	/// </summary>
	private class MessageItem
	{
		public UILabel Label_Name;

		public UILabel Label_Content;

		public UILabel Label_Time;

		public MessageItem()
		{
		}
	}

	/// <summary>
	/// Widget references for one skill cell. Button_BG's buttonInfo carries the guildSkillID index
	/// that Skill_OnClick reads.
	/// </summary>
	private class SkillItem
	{
		public UISkillController SkillController;

		public UIButton Button_BG;

		public UIButton Button_LvUp;

		public UISprite Sprite_Light;

		public SkillItem()
		{
		}
	}

	/// <summary>
	/// Widget references for one join-request cell. Both buttons carry the guildCheckApplyList
	/// index in buttonInfo for SendAgree and SendReject.
	/// </summary>
	private class ApplyItem
	{
		public UILabel Label_Career;

		public UILabel Label_Name;

		public UILabel Label_Lv;

		public UILabel Label_FightPoint;

		public UIButton Button_Yes;

		public UIButton Button_No;

		public ApplyItem()
		{
		}
	}

	/// <summary>
	/// Each scroll controller gets its init and per-cell update callbacks before its Initialize
	/// call, so they are already set when it runs. The fixed buttons then receive their index data.
	/// </summary>
	protected override void OnLoadComplete()
	{
		this.guildItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.guildController_OnInit);
		this.guildItemController.OnItemUpdate = new DragItemUpdateProc(this.guildController_OnUpdate);
		this.guildItemController.Initialize();
		this.menberItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.menberController_OnInit);
		this.menberItemController.OnItemUpdate = new DragItemUpdateProc(this.menberController_OnUpdate);
		this.menberItemController.Initialize();
		this.messageItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.MessageItemController_OnInit);
		this.messageItemController.OnItemUpdate = new DragItemUpdateProc(this.MessageItemController_OnUpdate);
		this.messageItemController.Initialize();
		this.skillItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.SkillListController_OnInit);
		this.skillItemController.OnItemUpdate = new DragItemUpdateProc(this.SkillListController_OnUpdate);
		this.skillItemController.Initialize();
		this.applyItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.applyController_OnInit);
		this.applyItemController.OnItemUpdate = new DragItemUpdateProc(this.applyController_OnUpdate);
		this.applyItemController.Initialize();
		// The tab index becomes triggerInfo; Tab_OnClick casts it to eTab.
		for (int i = 0; i < 4; i++)
		{
			this.tabButton[i].triggerInfo = i;
		}
		for (int j = 0; j < 4; j++)
		{
			this.activityTabButton[j].triggerInfo = j;
			// Every activity tab button must have a child named "Label", or the GetComponent call
			// below has nothing to work on.
			this.activityTabLabel[j] = this.activityTabButton[j].transform.FindChild("Label").GetComponent<UILabel>();
			this.activityTabSprite[j] = this.activityTabButton[j].transform.GetComponent<UISprite>();
		}
		// The slot index is stored so one shared handler, Money_OnClick, can tell which slot was
		// pressed.
		for (int k = 0; k < 6; k++)
		{
			this.moneyButton[k].buttonInfo = k;
		}
		for (int l = 0; l < 4; l++)
		{
			this.locationReward[l].triggerInfo = l;
		}
	}

	/// <summary>
	/// paramList[0] gives the eTab and paramList[1] the activity kind as a boxed byte, with 1 when
	/// absent. Only a call with no parameters lets UpdateNeedOpenTab choose the tab from red dots.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		this.currentTab = ((paramList.Length < 1) ? UIGuild.eTab.Guild : ((UIGuild.eTab)paramList[0]));
		this.currentActivity = (EGuildActivityTabKind)((paramList.Length < 2) ? 1 : ((byte)paramList[1]));
		// Must run before UpdateUI, because the Skill tab reads guildSkillID[0].
		this.InitGuildSkillData();
		if (paramList.Length <= 0)
		{
			this.UpdateNeedOpenTab();
		}
		// An empty guild name means the player has no guild. The Guild tab is forced and the
		// server guild list is shown instead of the member tabs.
		if (string.IsNullOrEmpty(Singleton<Guild>.Inst.playerGuildData.GuildName))
		{
			this.currentTab = UIGuild.eTab.Guild;
			this.OpenSeverGuildTab();
		}
		else
		{
			this.OpenPlayerGuildTab();
		}
		// For the Activity tab the window only sends the activity query, closes itself and returns
		// before base.OnOpenUI. Every other tab is shown and filled right away.
		if (this.currentTab != UIGuild.eTab.Activity)
		{
			this.OpenCurrenTab();
			this.UpdateUI();
		}
		else
		{
			this.QueryActivity();
			UIs.CloseUI<UIGuild>(new object[0]);
			return;
		}
		base.OnOpenUI(callByPrevius, paramList);
	}

	/// <summary>
	/// Collects every SkillData with useKind Guild into Guild.guildSkillID, in the dictionary's
	/// enumeration order. That order is the skill list order and the index space for Skill_OnClick.
	/// </summary>
	public void InitGuildSkillData()
	{
		if (this.initData)
		{
			return;
		}
		Singleton<Guild>.Inst.guildSkillID.Clear();
		foreach (SkillData current in Singleton<Data>.Inst.skillData.Values)
		{
			if (current.useKind == ESkillUseKind.Guild)
			{
				Singleton<Guild>.Inst.guildSkillID.Add(current.Id);
			}
		}
		this.initData = true;
	}

	/// <summary>
	/// Chooses by priority. The Guild tab wins while the message board is unread or a donation is
	/// still open. Next comes the first activity with a red dot, in the order Money, Location,
	/// Fire. Last is CheckApply when requests wait, which also requests the list. With none of
	/// these, the tab chosen by OnOpenUI stays.
	/// </summary>
	private void UpdateNeedOpenTab()
	{
		if (!Singleton<Guild>.Inst.isMessageBoardLook || this.isNeedDonateGuildMoney())
		{
			this.currentTab = UIGuild.eTab.Guild;
		}
		else if (Singleton<Guild>.Inst.HaveRedDotMoneyActivity())
		{
			this.currentTab = UIGuild.eTab.Activity;
			this.currentActivity = EGuildActivityTabKind.Money;
		}
		else if (Singleton<Guild>.Inst.HaveRedDotLocationActivity())
		{
			this.currentTab = UIGuild.eTab.Activity;
			this.currentActivity = EGuildActivityTabKind.Location;
		}
		else if (Singleton<Guild>.Inst.HaveRedDotFireActivity())
		{
			this.currentTab = UIGuild.eTab.Activity;
			this.currentActivity = EGuildActivityTabKind.Fire;
		}
		else if (Singleton<Guild>.Inst.HaveRedDotApply())
		{
			Singleton<Guild>.Inst.SendGetApplyCheckList();
			this.currentTab = UIGuild.eTab.CheckApply;
		}
	}

	/// <summary>
	/// Guild tab: closes the popups, refreshes info and the ticker, and scrolls both lists to the
	/// top. Skill tab: selects the first guild skill, and with an empty list returns before
	/// UpdateRedDot. The other tabs only get red dots here.
	/// </summary>
	private void UpdateUI()
	{
		switch (this.currentTab)
		{
		case UIGuild.eTab.Guild:
			this.Mask_OnClick();
			this.SetApplyInfo();
			this.SetGuildInfo();
			this.SetRunlabel();
			this.guildItemController.UpdateTo(0, 0);
			this.menberItemController.UpdateTo(0, 0);
			break;
		case UIGuild.eTab.Skill:
			if (Singleton<Guild>.Inst.guildSkillID.Count <= 0)
			{
				return;
			}
			this.pressGuildSkillId = Singleton<Guild>.Inst.guildSkillID[0];
			this.SetGuildSkill();
			this.skillItemController.UpdateTo(0, 0);
			break;
		}
		this.UpdateRedDot();
	}

	/// <summary>
	/// All labels keep their old values when organizeData has no row for the guild level, because
	/// the member cap comes from that row.
	/// </summary>
	private void SetGuildInfo()
	{
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv))
		{
			return;
		}
		OrganizeData organizeData = Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv];
		this.label_GuildName.text = Singleton<Guild>.Inst.playerGuildData.GuildName;
		this.label_GuildLv.text = Singleton<Guild>.Inst.playerGuildData.GuildLv.ToString();
		this.label_Develope.text = Singleton<Guild>.Inst.playerGuildData.GuildDevelope.ToString();
		// Example: 12 members and a row with GuildMemberNum 30 give "12 / 30".
		this.label_GuildMenber.text = Singleton<Guild>.Inst.playerGuildData.GuildMember.ToString() + " / " + organizeData.GuildMemberNum.ToString();
		this.label_GuildMoney.text = Singleton<Guild>.Inst.playerGuildData.GuildMoney.ToString();
		this.lable_GuildAnnce.text = Singleton<Guild>.Inst.playerGuildData.GuildAnnce;
		if (Singleton<Guild>.Inst.IsBoss())
		{
			this.label_BtnQuitGuild.text = Text.Get(50115);
		}
		else
		{
			this.label_BtnQuitGuild.text = Text.Get(50029);
		}
		if (Singleton<Guild>.Inst.IsBossOrSecBoss())
		{
			this.label_Anncement.text = Text.Get(50026);
		}
		else
		{
			this.label_Anncement.text = Text.Get(50963);
		}
		// The rename button appears only for the boss, and only while the guild data flags a
		// needed rename.
		this.ChangeGuildNameBtn.gameObject.SetActive(Singleton<Guild>.Inst.playerGuildData.NeedChangeGuildName && Singleton<Guild>.Inst.IsBoss());
	}

	/// <summary>
	/// Shows one ticker entry per call and restarts the tween. RunLabel_Finish calls this again, so
	/// the label walks the list in a loop.
	/// </summary>
	private void SetRunlabel()
	{
		// Wrapping happens before the read, so a list that shrank is handled too: with count 3 and
		// runIdx 3, index 0 is shown.
		if (this.runIdx >= Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList.Count)
		{
			this.runIdx = 0;
		}
		if (Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList.Count <= 0)
		{
			return;
		}
		// The format depends on which fields are set. A name plus a nonzero Value fill {0} and
		// {1}; a name alone fills {0}; otherwise the raw string is used, even when a Value exists
		// but the name is empty.
		if (!string.IsNullOrEmpty(Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].PlayerName) && Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].Value != 0u)
		{
			this.label_Run.text = string.Format(Text.Get(Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].StrNo), Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].PlayerName, Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].Value);
		}
		else if (!string.IsNullOrEmpty(Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].PlayerName))
		{
			this.label_Run.text = string.Format(Text.Get(Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].StrNo), Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].PlayerName);
		}
		else
		{
			this.label_Run.text = Text.Get(Singleton<Guild>.Inst.playerGuildData.GuildRunAnnceList[this.runIdx].StrNo);
		}
		this.runIdx++;
		this.tween_labelrun.ResetToBeginning();
		this.tween_labelrun.PlayForward();
	}

	private void SetApplyInfo()
	{
		// The creation cost of 10000 and the cap of 5 applications are the same numbers that
		// CreatGuild_Onclick and SendApply check.
		label_CreatMoney.text = 10000.ToString();
		label_ApplyNum.text = Singleton<Guild>.Inst.haveApplyGuildID.Count + " / " + 5.ToString();
		button_Creat.SetActive(!Singleton<Guild>.Inst.haveGuild);
		label_CreatMoney.gameObject.SetActive(!Singleton<Guild>.Inst.haveGuild);
		label_ApplyNum.gameObject.SetActive(!Singleton<Guild>.Inst.haveGuild);
	}

	/// <summary>
	/// Location activity. The double button is shown to the boss and second boss; the item button
	/// is shown only while the player is checked in.
	/// </summary>
	public void SetActivityLocationInfo()
	{
		button_Double.SetActive(Singleton<Guild>.Inst.IsBossOrSecBoss());
		button_MoneyGetLoaction.SetActive(Singleton<Guild>.Inst.location.IsInLocation);
		string text = string.Empty;
		// Personal progress turns red at 1000, the cap shown as the second format argument.
		if (Singleton<Guild>.Inst.location.Self >= 1000u)
		{
			text = "[FF0000]" + Singleton<Guild>.Inst.location.Self.ToString() + "[-]";
		}
		else
		{
			text = "[FFFFFF]" + Singleton<Guild>.Inst.location.Self.ToString() + "[-]";
		}
		this.label_Self.text = string.Format(Text.Get(50004), text, 1000);
		// Guild progress is a fraction of 30000, and the horse sprite moves from x = -271 by 532
		// per unit of slider value. Example: Guild 15000 gives 0.5, so x = -271 + 266 = -5.
		this.slider_location.value = (float)(Singleton<Guild>.Inst.location.Guild / 30000.0);
		if (Singleton<Guild>.Inst.location.IsInLocation)
		{
			this.label_GPS.text = Text.Get(50007);
		}
		else
		{
			this.label_GPS.text = Text.Get(50006);
		}
		float x = -271f + 532f * this.slider_location.value;
		this.sprite_Horse.transform.localPosition = new Vector3(x, this.sprite_Horse.transform.localPosition.y, this.sprite_Horse.transform.localPosition.z);
		// The rob-transport button is visible only while Activity.CheckActivity accepts the
		// GuildRobTransport activity.
		ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.GuildRobTransport);
		List<TryItemData> list = new List<TryItemData>();
		this.button_RobTransport.SetActive(Singleton<Activity>.Inst.CheckActivity(activityId, false, out list, false, false));
	}

	/// <summary>
	/// Fire activity. Use and worship are each shown as "done / 1", with done being 1 once today's
	/// flag is set.
	/// </summary>
	private void SetActivityFireInfo()
	{
		this.label_Award.text = Text.Get(50098);
		this.label_UseName.text = string.Format(Text.Get(50010), Singleton<Guild>.Inst.fireActivity.OpenName);
		if (Singleton<Guild>.Inst.fireActivity.TodayIsUse)
		{
			this.label_FireUseButton.text = string.Format(Text.Get(50014), 1, 1);
		}
		else
		{
			this.label_FireUseButton.text = string.Format(Text.Get(50014), 0, 1);
		}
		// The use button is enabled only when it is unused today and no OpenName is set. The light
		// shows whenever an OpenName exists, and the worship light only while worship is still
		// open today.
		this.fireUseButton.isEnabled = (!Singleton<Guild>.Inst.fireActivity.TodayIsUse && string.IsNullOrEmpty(Singleton<Guild>.Inst.fireActivity.OpenName));
		this.sprite_FireUseLight.gameObject.SetActive(!string.IsNullOrEmpty(Singleton<Guild>.Inst.fireActivity.OpenName));
		if (Singleton<Guild>.Inst.fireActivity.TodayIsWorship)
		{
			this.label_WorshipHint.text = Text.Get(52336);
			this.label_FireWorshipButton.text = string.Format(Text.Get(50013), 1, 1);
		}
		else
		{
			this.label_WorshipHint.text = Text.Get(50097);
			this.label_FireWorshipButton.text = string.Format(Text.Get(50013), 0, 1);
		}
		this.fireWorshipButton.gameObject.SetActive(!Singleton<Guild>.Inst.fireActivity.TodayIsWorship);
		this.sprite_FireWorshipLight.gameObject.SetActive(!Singleton<Guild>.Inst.fireActivity.TodayIsWorship && !string.IsNullOrEmpty(Singleton<Guild>.Inst.fireActivity.OpenName));
	}

	/// <summary>
	/// Fills up to six slots. Slots past the moneyActivity count are hidden, and collected ones
	/// (HaveGet) are hidden. The icon id is padded to five digits, so 123 becomes "00123". A
	/// missing reward row skips the slot and keeps its previous sprite.
	/// </summary>
	private void SetActivityMoneyInfo()
	{
		for (int i = 0; i < 6; i++)
		{
			if (i < Singleton<Guild>.Inst.moneyActivity.Count)
			{
				this.moneyButton[i].gameObject.SetActive(!Singleton<Guild>.Inst.moneyActivity[i].HaveGet);
				byte npcKind = Singleton<Guild>.Inst.moneyActivity[i].NpcKind;
				GuildActivityRewardData guildActivityRewardData;
				if (!Singleton<Guild>.Inst.TryGetGuildActivityRewardData(npcKind, out guildActivityRewardData))
				{
					continue;
				}
				this.moneyButton[i].normalSprite = guildActivityRewardData.icon.ToString("00000");
			}
			else
			{
				this.moneyButton[i].gameObject.SetActive(false);
			}
		}
		// The donate-count label needs the organizeData row for buschMaxNum; without it the label
		// keeps its old text.
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv))
		{
			return;
		}
		this.label_DonateCount.text = string.Format(Text.Get(50093), Singleton<Guild>.Inst.moneyDonateCount, Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv].buschMaxNum);
	}

	/// <summary>
	/// Fills the search popup from querySeverGuild, or clears the popup when that is null. The
	/// member cap shows 0 when the guild's level has no organizeData row.
	/// </summary>
	public void SetQueryGuildInfo()
	{
		if (Singleton<Guild>.Inst.querySeverGuild == null)
		{
			this.ClearQueryGuildInfo();
			return;
		}
		int num = 0;
		if (Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.querySeverGuild.GuildLv))
		{
			num = Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.querySeverGuild.GuildLv].GuildMemberNum;
		}
		this.label_QueryGuildName.text = Singleton<Guild>.Inst.querySeverGuild.GuildName;
		this.label_QueryGuildDescribe.text = Singleton<Guild>.Inst.querySeverGuild.ShortInfo;
		this.label_QueryGuildLv.text = Singleton<Guild>.Inst.querySeverGuild.GuildLv.ToString();
		this.label_QueryGuildBoss.text = Singleton<Guild>.Inst.querySeverGuild.BossName;
		this.label_QueryGuildMemberNum.text = Singleton<Guild>.Inst.querySeverGuild.MemberNum.ToString() + " / " + num.ToString();
		// Players already in a guild see no apply control. Otherwise the label shows one text for
		// a guild already in haveApplyGuildID and another for a new one.
		if (Singleton<Guild>.Inst.haveGuild)
		{
			this.label_QueryApply.text = string.Empty;
			this.sprite_QueryApply.gameObject.SetActive(false);
		}
		else
		{
			if (Singleton<Guild>.Inst.haveApplyGuildID.Contains(Singleton<Guild>.Inst.querySeverGuild.GuildID))
			{
				this.label_QueryApply.text = Text.Get(50016);
			}
			else
			{
				this.label_QueryApply.text = Text.Get(50015);
			}
			this.sprite_QueryApply.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Resets every popup field, the stored search result and the input box, which gets its
	/// placeholder text back.
	/// </summary>
	public void ClearQueryGuildInfo()
	{
		Singleton<Guild>.Inst.querySeverGuild = null;
		this.label_QueryGuildName.text = string.Empty;
		this.label_QueryGuildDescribe.text = string.Empty;
		this.label_QueryGuildLv.text = string.Empty;
		this.label_QueryGuildBoss.text = string.Empty;
		this.label_QueryGuildMemberNum.text = string.Empty;
		this.label_QueryApply.text = string.Empty;
		this.input_QueryGuildValue.defaultText = Text.Get(52737);
		this.input_QueryGuildValue.value = string.Empty;
		this.sprite_QueryApply.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the cache grid in the same shape as the controller's item array. Every cell prefab
	/// must have children with these exact names.
	/// </summary>
	private void guildController_OnInit(GameObject[,] items)
	{
		this.guildItem = new UIGuild.GuildItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.guildItem[i, j] = new UIGuild.GuildItem();
				this.guildItem[i, j].EventTrigger = items[i, j].transform.FindChild("SpriteBG").GetComponent<UIEventTrigger>();
				this.guildItem[i, j].Label_GuildName = items[i, j].transform.FindChild("Label_GuildName").GetComponent<UILabel>();
				this.guildItem[i, j].Label_GuildDescribe = items[i, j].transform.FindChild("Label_GuildDescribe").GetComponent<UILabel>();
				this.guildItem[i, j].Label_GuildLv = items[i, j].transform.FindChild("Label_GuildLv").GetComponent<UILabel>();
				this.guildItem[i, j].Label_GuildBoss = items[i, j].transform.FindChild("Label_GuildBoss").GetComponent<UILabel>();
				this.guildItem[i, j].Label_GuildMemberNum = items[i, j].transform.FindChild("Label_GuildMemberNum").GetComponent<UILabel>();
				this.guildItem[i, j].Label_Apply = items[i, j].transform.FindChild("Label_Apply").GetComponent<UILabel>();
				// Sprite_Apply and EventTrigger come from the same "SpriteBG" child, so hiding
				// Sprite_Apply also hides the clickable area.
				this.guildItem[i, j].Sprite_Apply = items[i, j].transform.FindChild("SpriteBG").GetComponent<UISprite>();
			}
		}
	}

	/// <summary>
	/// Fills a cell from severGuildList[dataIndex] and returns false when dataIndex is outside the
	/// list. The row index is stored in triggerInfo so Apply_OnClick can find the guild.
	/// </summary>
	private bool guildController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= Singleton<Guild>.Inst.severGuildList.Count)
		{
			return false;
		}
		SeverGuildData severGuildData = Singleton<Guild>.Inst.severGuildList[dataIndex];
		int num = 0;
		if (Singleton<Data>.Inst.organizeData.ContainsKey((ushort)severGuildData.GuildLv))
		{
			num = Singleton<Data>.Inst.organizeData[(ushort)severGuildData.GuildLv].GuildMemberNum;
		}
		this.guildItem[lineIndex, itemIndex].Label_GuildName.text = severGuildData.GuildName;
		this.guildItem[lineIndex, itemIndex].Label_GuildDescribe.text = severGuildData.ShortInfo;
		this.guildItem[lineIndex, itemIndex].Label_GuildLv.text = severGuildData.GuildLv.ToString();
		this.guildItem[lineIndex, itemIndex].Label_GuildBoss.text = severGuildData.BossName;
		this.guildItem[lineIndex, itemIndex].Label_GuildMemberNum.text = severGuildData.MemberNum.ToString() + " / " + num.ToString();
		if (Singleton<Guild>.Inst.haveApplyGuildID.Contains(severGuildData.GuildID))
		{
			this.guildItem[lineIndex, itemIndex].Label_Apply.text = Text.Get(50016);
		}
		else
		{
			this.guildItem[lineIndex, itemIndex].Label_Apply.text = Text.Get(50015);
		}
		this.guildItem[lineIndex, itemIndex].Label_Apply.gameObject.SetActive(!Singleton<Guild>.Inst.haveGuild);
		this.guildItem[lineIndex, itemIndex].Sprite_Apply.gameObject.SetActive(!Singleton<Guild>.Inst.haveGuild);
		this.guildItem[lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;
		return true;
	}

	private void menberController_OnInit(GameObject[,] items)
	{
		this.menberItem = new UIGuild.MenberItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.menberItem[i, j] = new UIGuild.MenberItem();
				this.menberItem[i, j].EventTrigger = items[i, j].transform.FindChild("SpriteBG").GetComponent<UIEventTrigger>();
				this.menberItem[i, j].Label_GuildJob = items[i, j].transform.FindChild("Label_GuildJob").GetComponent<UILabel>();
				this.menberItem[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				this.menberItem[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
				this.menberItem[i, j].Label_Career = items[i, j].transform.FindChild("Label_Career").GetComponent<UILabel>();
				this.menberItem[i, j].Label_FightPoint = items[i, j].transform.FindChild("Label_FightPoint").GetComponent<UILabel>();
				this.menberItem[i, j].Label_CountDonate = items[i, j].transform.FindChild("Label_CountDonate").GetComponent<UILabel>();
				this.menberItem[i, j].Label_Online = items[i, j].transform.FindChild("Label_Online").GetComponent<UILabel>();
			}
		}
	}

	/// <summary>
	/// Fills a cell from GuildMemberList[dataIndex]. The job label stays empty for any career other
	/// than Boss, SecondBoss and Normal.
	/// </summary>
	private bool menberController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= Singleton<Guild>.Inst.playerGuildData.GuildMemberList.Count)
		{
			return false;
		}
		GuildMemberData guildMemberData = Singleton<Guild>.Inst.playerGuildData.GuildMemberList[dataIndex];
		string text = string.Empty;
		EGuildCareer guildCareer = Singleton<Guild>.Inst.GetGuildCareer(guildMemberData.FriendData.roleId);
		EGuildCareer eGuildCareer = guildCareer;
		if (eGuildCareer != EGuildCareer.Boss)
		{
			if (eGuildCareer != EGuildCareer.SecondBoss)
			{
				if (eGuildCareer == EGuildCareer.Normal)
				{
					text = Text.Get(50063);
				}
			}
			else
			{
				text = Text.Get(50062);
			}
		}
		else
		{
			text = Text.Get(50017);
		}
		this.menberItem[lineIndex, itemIndex].Label_GuildJob.text = text;
		this.menberItem[lineIndex, itemIndex].Label_Name.text = guildMemberData.FriendData.name;
		this.menberItem[lineIndex, itemIndex].Label_Career.text = Function.GetCareerText(guildMemberData.FriendData.career);
		this.menberItem[lineIndex, itemIndex].Label_Lv.text = guildMemberData.FriendData.level.ToString();
		this.menberItem[lineIndex, itemIndex].Label_FightPoint.text = StringUtil.ToMoneyString(guildMemberData.FriendData.score);
		this.menberItem[lineIndex, itemIndex].Label_CountDonate.text = guildMemberData.CountContribute.ToString();
		// Online members get green text; offline members get grey text filled with their offline
		// month and day values.
		if (guildMemberData.FriendData.isOnline)
		{
			this.menberItem[lineIndex, itemIndex].Label_Online.color = Consts.Unity_Color_Green;
		}
		else
		{
			this.menberItem[lineIndex, itemIndex].Label_Online.color = Consts.Unity_Color_Gray;
		}
		this.menberItem[lineIndex, itemIndex].Label_Online.text = ((!guildMemberData.FriendData.isOnline) ? string.Format(Text.Get(52214), guildMemberData.FriendData.offlineMonth, guildMemberData.FriendData.offlineDay) : Text.Get(52223));
		this.menberItem[lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;
		return true;
	}

	private void MessageItemController_OnInit(GameObject[,] items)
	{
		this.messageItem = new UIGuild.MessageItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.messageItem[i, j] = new UIGuild.MessageItem();
				this.messageItem[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				this.messageItem[i, j].Label_Content = items[i, j].transform.FindChild("Label_Content").GetComponent<UILabel>();
				this.messageItem[i, j].Label_Time = items[i, j].transform.FindChild("Label_Time").GetComponent<UILabel>();
			}
		}
	}

	/// <summary>
	/// Shows the sender's name with a bracketed career title for the three known careers, and the
	/// plain name otherwise. The time is stored as an OLE Automation date and printed as
	/// year-month-day and 24-hour time.
	/// </summary>
	private bool MessageItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= Singleton<Guild>.Inst.messageBoardData.Count)
		{
			return false;
		}
		GuildMessageBoardData guildMessageBoardData = Singleton<Guild>.Inst.messageBoardData[dataIndex];
		string text;
		EGuildCareer guildCareer = Singleton<Guild>.Inst.GetGuildCareer(guildMessageBoardData.roleId);
		switch (guildCareer)
		{
		case EGuildCareer.Boss:
			text = guildMessageBoardData.name + string.Format("({0})", Text.Get(50017));
			break;
		case EGuildCareer.SecondBoss:
			text = guildMessageBoardData.name + string.Format("({0})", Text.Get(50062));
			break;
		case EGuildCareer.Normal:
			text = guildMessageBoardData.name + string.Format("({0})", Text.Get(50063));
			break;
		default:
			text = guildMessageBoardData.name;
			break;
		}
		this.messageItem[lineIndex, itemIndex].Label_Name.text = text;
		this.messageItem[lineIndex, itemIndex].Label_Content.text = guildMessageBoardData.content;
		this.messageItem[lineIndex, itemIndex].Label_Time.text = DateTimeHelper.FromOADate(guildMessageBoardData.time).ToString("yyyy-MM-dd HH:mm:ss");
		return true;
	}

	private void SkillListController_OnInit(GameObject[,] items)
	{
		this.skillItem = new UIGuild.SkillItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.skillItem[i, j] = new UIGuild.SkillItem();
				this.skillItem[i, j].SkillController = items[i, j].transform.FindChild("Sprite_Skill").GetComponent<UISkillController>();
				this.skillItem[i, j].Button_BG = items[i, j].transform.FindChild("Button_BG").GetComponent<UIButton>();
				this.skillItem[i, j].Button_LvUp = items[i, j].transform.FindChild("Button_LvUp").GetComponent<UIButton>();
				this.skillItem[i, j].Sprite_Light = items[i, j].transform.FindChild("Sprite_Light").GetComponent<UISprite>();
			}
		}
	}

	/// <summary>
	/// Fills a skill cell. It returns false for skills whose learnLv is at or above
	/// GetGuildLvUpLimit, so they are not shown. Only the selected skill gets the light, plus the
	/// level-up button when Skill.IsShowSkillLvUpHint agrees.
	/// </summary>
	private bool SkillListController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= Singleton<Guild>.Inst.guildSkillID.Count)
		{
			return false;
		}
		SkillData skillData;
		if (!Singleton<Data>.Inst.skillData.TryGetValue(Singleton<Guild>.Inst.guildSkillID[dataIndex], out skillData))
		{
			return false;
		}
		ushort guildLvUpLimit = this.GetGuildLvUpLimit();
		if ((int)skillData.learnLv >= (int)guildLvUpLimit)
		{
			return false;
		}
		int guildSkillLv = this.GetGuildSkillLv(skillData.Id);
		this.skillItem[lineIndex, itemIndex].SkillController.UpdateSkillShow(skillData.Id, (ushort)guildSkillLv, ESkillUiKind.Guild, 0);
		this.skillItem[lineIndex, itemIndex].Button_LvUp.gameObject.SetActive((int)this.pressGuildSkillId == (int)skillData.Id && Singleton<Skill>.Inst.IsShowSkillLvUpHint(skillData.Id, ESkillUiKind.Guild, 0));
		this.skillItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive((int)this.pressGuildSkillId == (int)skillData.Id);
		this.skillItem[lineIndex, itemIndex].Button_BG.buttonInfo = dataIndex;
		return true;
	}

	/// <summary>
	/// Returns the first organizeData key other than 1 whose row needs zero develop and zero money,
	/// in the dictionary's enumeration order, and 0 when none exists. Example: rows 1 to 10 where
	/// only level 10 needs nothing give 10, so skills with learnLv 10 or more are left out of the
	/// list.
	/// </summary>
	private ushort GetGuildLvUpLimit()
	{
		ushort result = 0;
		foreach (ushort current in Singleton<Data>.Inst.organizeData.Keys)
		{
			if ((int)current == 1)
			{
				continue;
			}
			OrganizeData organizeData = Singleton<Data>.Inst.organizeData[current];
			if (organizeData.GuildDevelope == 0u && organizeData.GuildMoney == 0u)
			{
				result = current;
				break;
			}
		}
		return result;
	}

	private void applyController_OnInit(GameObject[,] items)
	{
		this.applyItem = new UIGuild.ApplyItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.applyItem[i, j] = new UIGuild.ApplyItem();
				this.applyItem[i, j].Label_Career = items[i, j].transform.FindChild("Label_Career").GetComponent<UILabel>();
				this.applyItem[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				this.applyItem[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
				this.applyItem[i, j].Label_FightPoint = items[i, j].transform.FindChild("Label_FightPoint").GetComponent<UILabel>();
				this.applyItem[i, j].Button_Yes = items[i, j].transform.FindChild("Button_Yes").GetComponent<UIButton>();
				this.applyItem[i, j].Button_No = items[i, j].transform.FindChild("Button_No").GetComponent<UIButton>();
			}
		}
	}

	/// <summary>
	/// Fills a join-request cell from guildCheckApplyList[dataIndex] and stores that index on both
	/// buttons for SendAgree and SendReject.
	/// </summary>
	private bool applyController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= Singleton<Guild>.Inst.guildCheckApplyList.Count)
		{
			return false;
		}
		GuildCheckApplyData guildCheckApplyData = Singleton<Guild>.Inst.guildCheckApplyList[dataIndex];
		this.applyItem[lineIndex, itemIndex].Label_Career.text = Function.GetCareerText(guildCheckApplyData.FriendData.career);
		this.applyItem[lineIndex, itemIndex].Label_Name.text = guildCheckApplyData.FriendData.name.ToString();
		this.applyItem[lineIndex, itemIndex].Label_Lv.text = guildCheckApplyData.FriendData.level.ToString();
		this.applyItem[lineIndex, itemIndex].Label_FightPoint.text = StringUtil.ToMoneyString(guildCheckApplyData.FriendData.score);
		this.applyItem[lineIndex, itemIndex].Button_Yes.buttonInfo = dataIndex;
		this.applyItem[lineIndex, itemIndex].Button_No.buttonInfo = dataIndex;
		return true;
	}

	/// <summary>
	/// Every frame, redraws three countdowns as CD minus server time. An elapsed timer blanks its
	/// label, and an elapsed fire timer also clears label_UseName. Example: 1 h 5 min left shows
	/// "1" and "05".
	/// </summary>
	private void Update()
	{
		if (Singleton<Guild>.Inst.location.CD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0.0)
		{
			this.label_doubleCD.text = string.Empty;
		}
		else
		{
			this.label_doubleCD.text = string.Format(Text.Get(50002), new object[]
			{
				Singleton<Guild>.Inst.location.OpenName,
				Singleton<Guild>.Inst.location.CD.Subtract(Singleton<Role>.Inst.serverDateTime).Hours.ToString(),
				Singleton<Guild>.Inst.location.CD.Subtract(Singleton<Role>.Inst.serverDateTime).Minutes.ToString("00")
			});
		}
		if (Singleton<Guild>.Inst.moneyActivityCD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0.0)
		{
			this.label_MoneyCd.text = string.Empty;
		}
		else
		{
			this.label_MoneyCd.text = string.Format(Text.Get(52215), Singleton<Guild>.Inst.moneyActivityCD.Subtract(Singleton<Role>.Inst.serverDateTime).Hours.ToString(), Singleton<Guild>.Inst.moneyActivityCD.Subtract(Singleton<Role>.Inst.serverDateTime).Minutes.ToString("00"));
		}
		if (Singleton<Guild>.Inst.fireActivity.CD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0.0)
		{
			this.label_FireCD.text = string.Empty;
			this.label_UseName.text = string.Empty;
		}
		else
		{
			this.label_FireCD.text = string.Format(Text.Get(50012), Singleton<Guild>.Inst.fireActivity.CD.Subtract(Singleton<Role>.Inst.serverDateTime).Hours.ToString(), Singleton<Guild>.Inst.fireActivity.CD.Subtract(Singleton<Role>.Inst.serverDateTime).Minutes.ToString("00"));
		}
	}

	/// <summary>
	/// Lets the ticker continue by showing the next entry each time this is called.
	/// </summary>
	public void RunLabel_Finish()
	{
		this.SetRunlabel();
	}

	/// <summary>
	/// Sets the flag before closing, so the following RefreshGuildInfo reopens the window as a
	/// member.
	/// </summary>
	public void CreatGuildSucess()
	{
		this.creatGuildSucess = true;
		UIs.CloseUI<UIGuild>(new object[0]);
	}

	/// <summary>
	/// Redraws all panels and scrolls the guild, member and request lists back to the first row.
	/// </summary>
	public void UpdateGuildInfoUI()
	{
		this.SetUIInfo();
		this.guildItemController.UpdateTo(0, 0);
		this.menberItemController.UpdateTo(0, 0);
		this.applyItemController.UpdateTo(0, 0);
	}

	/// <summary>
	/// Shows the server guild list with the search popup closed, and hides the member tabs.
	/// </summary>
	public void OpenSeverGuildTab()
	{
		this.GuildApply.SetActive(true);
		this.queryGuildWindow.SetActive(false);
		this.TabGroup.SetActive(false);
	}

	public void OpenPlayerGuildTab()
	{
		this.GuildApply.SetActive(false);
		this.queryGuildWindow.SetActive(false);
		this.TabGroup.SetActive(true);
	}

	/// <summary>
	/// After a creation, clears the flag, reinitialises guild state and reopens on the Guild tab.
	/// Otherwise it acts only while visible: it redraws every panel, re-shows the current tab
	/// (except Activity) and refreshes four lists in place; the message list is not refreshed.
	/// </summary>
	public void RefreshGuildInfo()
	{
		if (this.creatGuildSucess)
		{
			this.creatGuildSucess = false;
			Singleton<Guild>.Inst.InitGuildInLoging();
			UIs.OpenUI<UIGuild>(new object[]
			{
				UIGuild.eTab.Guild
			});
		}
		else if (base.isVisible)
		{
			this.SetUIInfo();
			if (this.currentTab != UIGuild.eTab.Activity)
			{
				this.OpenCurrenTab();
			}
			this.guildItemController.Refresh();
			this.menberItemController.Refresh();
			this.skillItemController.Refresh();
			this.applyItemController.Refresh();
		}
	}

	/// <summary>
	/// Redraws every panel whatever the current tab, so hidden tabs are current when opened.
	/// </summary>
	public void SetUIInfo()
	{
		this.SetApplyInfo();
		this.SetGuildInfo();
		this.SetGuildSkill();
		this.SetAnnceEditInfo();
		this.SetGoldPlusWindow();
		this.SetLvPluseWindow();
		this.SetActivityLocationInfo();
		this.SetActivityFireInfo();
		this.SetActivityMoneyInfo();
	}

	/// <summary>
	/// The Activity tab dot is the OR of the money, location and fire dots. The rob-transport dot
	/// combines rob count and rob history.
	/// </summary>
	public void UpdateRedDot()
	{
		this.sprite_GuildMoneyPluseRedDot.gameObject.SetActive(this.isNeedDonateGuildMoney());
		this.sprite_MessageBoardRedDot.gameObject.SetActive(!Singleton<Guild>.Inst.isMessageBoardLook);
		this.Sprite_TabActivityRedDot.gameObject.SetActive(Singleton<Guild>.Inst.HaveRedDotMoneyActivity() || Singleton<Guild>.Inst.HaveRedDotLocationActivity() || Singleton<Guild>.Inst.HaveRedDotFireActivity());
		this.sprite_MoneyActivityRedDot.gameObject.SetActive(Singleton<Guild>.Inst.HaveRedDotMoneyActivity());
		this.sprite_LocationActivityRedDot.gameObject.SetActive(Singleton<Guild>.Inst.HaveRedDotLocationActivity());
		this.sprite_RobTransportRedDot.gameObject.SetActive(Singleton<Guild>.Inst.HaveRedDotRobCount() || Singleton<Guild>.Inst.HaveRedDotRobHistory());
		this.sprite_FireActivityRedDot.gameObject.SetActive(Singleton<Guild>.Inst.HaveRedDotFireActivity());
		this.Sprite_TabApplyRedDot.gameObject.SetActive(Singleton<Guild>.Inst.HaveRedDotApply());
	}

	/// <summary>
	/// Handles a Mall price reply: it stores the count and next price and redraws the donation
	/// popup. A kind missing from uiConsumer is ignored, and the count is truncated to a byte.
	/// </summary>
	public void SetUiSell(EUISell consumerId)
	{
		switch (consumerId)
		{
		case EUISell.GuildGoldDonate:
			if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.GuildGoldDonate))
			{
				return;
			}
			this.donateCount = (byte)Singleton<Mall>.Inst.uiConsumer[EUISell.GuildGoldDonate].count;
			this.goldDonatePrice = (int)Singleton<Mall>.Inst.uiConsumer[EUISell.GuildGoldDonate].nextPrice;
			this.SetGoldPlusWindow();
			Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
			break;
		case EUISell.GuildMoneyDonate:
			if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.GuildMoneyDonate))
			{
				return;
			}
			this.donateCount = (byte)Singleton<Mall>.Inst.uiConsumer[EUISell.GuildMoneyDonate].count;
			this.moneyDonatePrice = (int)Singleton<Mall>.Inst.uiConsumer[EUISell.GuildMoneyDonate].nextPrice;
			this.SetGoldPlusWindow();
			Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
			break;
		}
	}

	/// <summary>
	/// True while donateCount is below donateNum for the current guild level; false when that level
	/// has no organizeData row.
	/// </summary>
	public bool isNeedDonateGuildMoney()
	{
		OrganizeData organizeData;
		if (!Singleton<Data>.Inst.organizeData.TryGetValue((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv, out organizeData))
		{
			return false;
		}
		return (int)this.donateCount < (int)organizeData.donateNum;
	}

	/// <summary>
	/// From the server guild list, a player who has a guild goes back to the member tabs on the
	/// Guild tab; any other case closes the window.
	/// </summary>
	public void Close_OnClick()
	{
		if (this.GuildApply.activeSelf && Singleton<Guild>.Inst.haveGuild)
		{
			this.currentTab = UIGuild.eTab.Guild;
			if (this.currentTab != UIGuild.eTab.Activity)
			{
				this.OpenCurrenTab();
			}
			this.OpenPlayerGuildTab();
			this.UpdateUI();
		}
		else
		{
			UIs.CloseUI<UIGuild>(new object[0]);
		}
	}

	/// <summary>
	/// Opens the tutorial whose id matches the selected activity kind. Any other tab or kind uses
	/// id 1.
	/// </summary>
	public void New_OnClick()
	{
		switch (this.currentTab)
		{
		case UIGuild.eTab.Activity:
		{
			EGuildActivityTabKind eGuildActivityTabKind = this.currentActivity;
			switch (eGuildActivityTabKind)
			{
			case EGuildActivityTabKind.Location:
				UIs.OpenUI<UITutorial>(new object[]
				{
					(ushort)6
				});
				break;
			case EGuildActivityTabKind.Money:
				UIs.OpenUI<UITutorial>(new object[]
				{
					(ushort)5
				});
				break;
			case EGuildActivityTabKind.Fire:
				UIs.OpenUI<UITutorial>(new object[]
				{
					(ushort)7
				});
				break;
			default:
				UIs.OpenUI<UITutorial>(new object[]
				{
					(ushort)1
				});
				break;
			}
			break;
		}
		default:
			UIs.OpenUI<UITutorial>(new object[]
			{
				(ushort)1
			});
			break;
		}
	}

	/// <summary>
	/// Activity is not shown directly here; SendQueryTabData calls QueryActivity for it. The Skill
	/// tab sends no server query.
	/// </summary>
	public void Tab_OnClick()
	{
		this.currentTab = (UIGuild.eTab)UIEventTrigger.current.triggerInfo;
		if (this.currentTab != UIGuild.eTab.Activity)
		{
			this.OpenCurrenTab();
		}
		this.SendQueryTabData();
		this.UpdateUI();
	}

	/// <summary>
	/// The CheckApply tab button (index 3) is shown only to the boss and second boss. The loop
	/// relies on CheckApply being the last eTab value.
	/// </summary>
	private void OpenCurrenTab()
	{
		this.tabButton[3].gameObject.SetActive(Singleton<Guild>.Inst.IsBossOrSecBoss());
		for (UIGuild.eTab eTab = UIGuild.eTab.Guild; eTab <= UIGuild.eTab.CheckApply; eTab++)
		{
			if (this.currentTab == eTab)
			{
				this.tabButtonLabel[(int)eTab].color = Consts.Unity_Color_TextChoose;
				this.tabButtonSprite[(int)eTab].color = Consts.Unity_Color_TagChoose;
				this.tab[(int)eTab].SetActive(true);
			}
			else
			{
				this.tabButtonLabel[(int)eTab].color = Consts.Unity_Color_TextNotChoose;
				this.tabButtonSprite[(int)eTab].color = Consts.Unity_Color_TagNotChoose;
				this.tab[(int)eTab].SetActive(false);
			}
		}
		this.tabButtonGrid.enabled = true;
	}

	private void SendQueryTabData()
	{
		switch (this.currentTab)
		{
		case UIGuild.eTab.Guild:
			Singleton<Guild>.Inst.SendGetGuildInfo();
			break;
		case UIGuild.eTab.Activity:
			this.QueryActivity();
			break;
		case UIGuild.eTab.CheckApply:
			Singleton<Guild>.Inst.SendGetApplyCheckList();
			break;
		}
	}

	/// <summary>
	/// Needs at least 10000 money and no pending applications. The flow then goes: name box,
	/// SelectCreatGuildResult, description box, SelectGuildDecribeResult, SendCreatGuild.
	/// </summary>
	public void CreatGuild_Onclick()
	{
		if (Singleton<Role>.Inst.roleData.money < 10000u)
		{
			UIs.AddCenterMessage(Text.Get(50116));
			return;
		}
		if (Singleton<Guild>.Inst.haveApplyGuildID.Count > 0)
		{
			UIs.AddCenterMessage(Text.Get(50056));
			return;
		}
		UIs.OpenUI<UIInputBox>(new object[]
		{
			Text.Get(50057),
			string.Empty,
			Text.Get(50122),
			Text.Get(801),
			Text.Get(802),
			new InputBoxCallback(this.SelectCreatGuildResult)
		});
	}

	/// <summary>
	/// An invalid name returns without closing the box, so the player can edit it. A valid name is
	/// stored, and the description box replaces the name box.
	/// </summary>
	private void SelectCreatGuildResult(EInputResult result, string GuildName, string checkValue)
	{
		if (result == EInputResult.False)
		{
			UIs.CloseUI<UIInputBox>(new object[0]);
			return;
		}
		if (!this.IsGuildNameValid(GuildName))
		{
			return;
		}
		UIs.CloseUI<UIInputBox>(new object[0]);
		this.guildName = GuildName;
		UIs.OpenUI<UIInputBox>(new object[]
		{
			Text.Get(50058),
			string.Empty,
			Text.Get(50123),
			Text.Get(801),
			Text.Get(802),
			new InputBoxCallback(this.SelectGuildDecribeResult)
		});
	}

	/// <summary>
	/// Checks in this order: not empty; at most 7 characters; the regex of CJK ideographs
	/// U+4E00–U+9FA5, ASCII letters, digits and underscore, passed to TextChecker.Check with 0 and
	/// 14; then rejection unless Text.IsIllegalName returns true. Each failure shows a message and
	/// returns false.
	/// </summary>
	private bool IsGuildNameValid(string GuildName)
	{
		if (string.IsNullOrEmpty(GuildName))
		{
			UIs.AddCenterMessage(Text.Get(50057));
			return false;
		}
		if (GuildName.Length > 7)
		{
			UIs.AddCenterMessage(Text.Get(50100));
			return false;
		}
		if (!TextChecker.Check(GuildName, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$", 0, 14))
		{
			UIs.AddCenterMessage(Text.Get(50970));
			return false;
		}
		if (!Text.IsIllegalName(GuildName))
		{
			UIs.AddCenterMessage(Text.Get(50970));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Empty text passes here, because callers check emptiness themselves after the length check.
	/// Non-empty text is rejected unless Text.IsIllegalName returns true.
	/// </summary>
	private bool IsGuildTextValid(string text)
	{
		if (!string.IsNullOrEmpty(text) && !Text.IsIllegalName(text))
		{
			UIs.AddCenterMessage(Text.Get(50970));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks run in this order: text rule, length over 20 by TextChecker.GetLength, then empty.
	/// Any failure keeps the box open for editing.
	/// </summary>
	private void SelectGuildDecribeResult(EInputResult result, string GuildDecribe, string checkValue)
	{
		if (result == EInputResult.False)
		{
			UIs.CloseUI<UIInputBox>(new object[0]);
			return;
		}
		if (!this.IsGuildTextValid(GuildDecribe))
		{
			return;
		}
		if (TextChecker.GetLength(GuildDecribe) > 20)
		{
			UIs.AddCenterMessage(Text.Get(50121));
			return;
		}
		if (string.IsNullOrEmpty(GuildDecribe))
		{
			UIs.AddCenterMessage(Text.Get(50058));
			return;
		}
		UIs.CloseUI<UIInputBox>(new object[0]);
		this.guildShortInfo = GuildDecribe;
		this.SendCreatGuild();
	}

	public void OpenQueryGuildWindow_OnClick()
	{
		this.ClearQueryGuildInfo();
		this.queryGuildWindow.SetActive(true);
	}

	public void CloseQueryGuildWindow_Onclick()
	{
		this.queryGuildWindow.SetActive(false);
	}

	/// <summary>
	/// Sends the raw search text as typed, without any length or character check.
	/// </summary>
	public void QueryGuild_OnClick()
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.input_QueryGuildValue.value);
		ClientSocket.Send(21, 10, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// triggerInfo carries the severGuildList index that guildController_OnUpdate stored.
	/// </summary>
	public void Apply_OnClick()
	{
		int clickIndex = (int)UIEventTrigger.current.triggerInfo;
		this.SendApply(clickIndex);
	}

	public void QueryGuildApply_OnClick()
	{
		this.SendApply(Singleton<Guild>.Inst.querySeverGuild);
	}

	/// <summary>
	/// Players below level 23 get a message instead. Otherwise the UIMission instance switches to
	/// its guild tag and is opened if hidden; nothing happens when GetUI returns no instance.
	/// </summary>
	public void GuildMission_OnClick()
	{
		if (Singleton<Role>.Inst.roleData.level < 23)
		{
			UIs.AddCenterMessage(Text.Get(973));
			return;
		}
		UIMission ui = UIs.GetUI<UIMission>();
		if (ui)
		{
			ui.GuildTag_OnClick();
			if (!ui.isVisible)
			{
				UIs.OpenUI<UIMission>(new object[0]);
			}
		}
	}

	public void GuildStore_OnClick()
	{
		UIs.OpenUI<UIExchange>(new object[]
		{
			UIExchange.EUIExchangeFunction.Tag2
		});
	}

	/// <summary>
	/// A boss cannot leave while GuildMemberList holds more than one entry. Boss and member get
	/// different title and body texts.
	/// </summary>
	public void GuildQuit_OnClick()
	{
		if (Singleton<Guild>.Inst.IsBoss() && Singleton<Guild>.Inst.playerGuildData.GuildMemberList.Count > 1)
		{
			UIs.AddCenterMessage(Text.Get(722));
			return;
		}
		string text = string.Empty;
		string text2 = string.Empty;
		if (Singleton<Guild>.Inst.IsBoss())
		{
			text = Text.Get(50115);
			text2 = Text.Get(50955);
		}
		else
		{
			text = Text.Get(50029);
			text2 = Text.Get(50048);
		}
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			text,
			text2,
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.QuitResult)
		});
	}

	/// <summary>
	/// Only False and Cancel stop here; any other result sends the quit request.
	/// </summary>
	private void QuitResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result == UICheckBox.ECheckResult.False || result == UICheckBox.ECheckResult.Cancel)
		{
			return;
		}
		this.SendQuitGuild();
	}

	/// <summary>
	/// Switches to the server guild list and requests it from the server.
	/// </summary>
	public void GuildLook_OnClick()
	{
		this.OpenSeverGuildTab();
		ClientSocket.Send(21, 21, true);
	}

	public void ChangeGuildName_OnClick()
	{
		UIs.OpenUI<UIInputBox>(new object[]
		{
			Text.Get(52541),
			string.Empty,
			Text.Get(52542),
			Text.Get(801),
			Text.Get(802),
			new InputBoxCallback(this.ChangeGuildNameInput),
			false,
			UIInput.KeyboardType.Default
		});
	}

	/// <summary>
	/// Uses the same name rules as creation; an invalid name keeps the box open. The name travels
	/// to ChangeGuildName as the check box param.
	/// </summary>
	private void ChangeGuildNameInput(EInputResult result, string guildName, string checkValue)
	{
		if (result == EInputResult.False)
		{
			UIs.CloseUI<UIInputBox>(new object[0]);
			return;
		}
		if (!this.IsGuildNameValid(guildName))
		{
			return;
		}
		UIs.CloseUI<UIInputBox>(new object[0]);
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(52541),
			string.Format(Text.Get(52543), guildName),
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.ChangeGuildName),
			guildName
		});
	}

	/// <summary>
	/// Any result other than True just closes the check box.
	/// </summary>
	private void ChangeGuildName(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		if (result != UICheckBox.ECheckResult.True)
		{
			UIs.CloseUI<UICheckBox>(new object[0]);
			return;
		}
		string param2 = (string)param;
		UIs.CloseUI<UICheckBox>(new object[0]);
		this.SendChangeGuildName(param2);
	}

	/// <summary>
	/// Refreshes the popup contents before showing it, so the edit buttons match the current role.
	/// </summary>
	public void AnnceEdit_OnClick()
	{
		this.SetAnnceEditInfo();
		this.AnncementWindow.SetActive(true);
	}

	private void SetAnnceEditInfo()
	{
		this.label_WindowAnnce.text = Singleton<Guild>.Inst.playerGuildData.GuildAnnce;
		this.label_WindowShortInfo.text = Singleton<Guild>.Inst.playerGuildData.GuildShortInfo;
		this.AnnceBtn.SetActive(Singleton<Guild>.Inst.IsBossOrSecBoss());
		this.ShortInfoBtn.SetActive(Singleton<Guild>.Inst.IsBossOrSecBoss());
	}

	/// <summary>
	/// The input box is pre-filled with the current announcement.
	/// </summary>
	public void Anncement_OnClick()
	{
		UIs.OpenUI<UIInputBox>(new object[]
		{
			Text.Get(50140),
			string.Empty,
			Text.Get(50149),
			Text.Get(801),
			Text.Get(802),
			new InputBoxCallback(this.ChangeAnncement),
			false,
			UIInput.KeyboardType.Default,
			Singleton<Guild>.Inst.playerGuildData.GuildAnnce
		});
	}

	/// <summary>
	/// The limit is 40 by TextChecker.GetLength. Empty input logs an error and keeps the box open.
	/// </summary>
	private void ChangeAnncement(EInputResult result, string annce, string checkValue)
	{
		if (result == EInputResult.False)
		{
			UIs.CloseUI<UIInputBox>(new object[0]);
			return;
		}
		if (!this.IsGuildTextValid(annce))
		{
			return;
		}
		if (TextChecker.GetLength(annce) > 40)
		{
			UIs.AddCenterMessage(Text.Get(50148));
			return;
		}
		if (string.IsNullOrEmpty(annce))
		{
			Debug.LogError("Input Error");
			return;
		}
		UIs.CloseUI<UIInputBox>(new object[0]);
		this.anncement = annce;
		this.SendChangeAnncement();
	}

	public void ShortDescribe_OnClick()
	{
		UIs.OpenUI<UIInputBox>(new object[]
		{
			Text.Get(50058),
			string.Empty,
			Text.Get(50123),
			Text.Get(801),
			Text.Get(802),
			new InputBoxCallback(this.ChangeShortInfo)
		});
	}

	/// <summary>
	/// Same rules as the creation description: text check, at most 20 by TextChecker.GetLength, not
	/// empty.
	/// </summary>
	private void ChangeShortInfo(EInputResult result, string shortInfo, string checkValue)
	{
		if (result == EInputResult.False)
		{
			UIs.CloseUI<UIInputBox>(new object[0]);
			return;
		}
		if (!this.IsGuildTextValid(shortInfo))
		{
			return;
		}
		if (TextChecker.GetLength(shortInfo) > 20)
		{
			UIs.AddCenterMessage(Text.Get(50121));
			return;
		}
		if (string.IsNullOrEmpty(shortInfo))
		{
			Debug.LogError("Input Error");
			return;
		}
		UIs.CloseUI<UIInputBox>(new object[0]);
		this.guildShortInfo = shortInfo;
		this.SendChangeShortInfo();
	}

	/// <summary>
	/// Requests current prices, then draws the popup with the cached values at once; SetUiSell
	/// redraws it when the reply arrives.
	/// </summary>
	public void GoldPluse_OnClick()
	{
		this.QueryDonateUiSell();
		this.GoldPlusWindow.SetActive(true);
		this.SetGoldPlusWindow();
	}

	private void QueryDonateUiSell()
	{
		Singleton<Mall>.Inst.Send_UIQuery(new EUISell[]
		{
			EUISell.GuildGoldDonate,
			EUISell.GuildMoneyDonate
		}, null);
	}

	/// <summary>
	/// Money donation shows fixed rewards of 100 develop, 100 contribution and 750 guild money;
	/// gold shows 100, 1000 and 1500. Without the money sell entry nothing is drawn. Without the
	/// gold entry only the money labels update, and without an organizeData row the donate max
	/// label keeps its text.
	/// </summary>
	private void SetGoldPlusWindow()
	{
		if (!Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.GuildMoneyDonate))
		{
			return;
		}
		this.label_MoneyPrice.text = Text.Get(50044) + this.moneyDonatePrice.ToString();
		this.label_MoneyDevelope.text = Text.Get(50045) + 100.ToString();
		this.label_MoneyContributioin.text = Text.Get(50046) + 100.ToString();
		this.label_MoneyGuildMoney.text = Text.Get(50047) + 750.ToString();
		if (!Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.GuildGoldDonate))
		{
			return;
		}
		this.label_GoldPrice.text = Text.Get(50044) + this.goldDonatePrice.ToString();
		this.label_GoldDevelope.text = Text.Get(50045) + 100.ToString();
		this.label_GoldContributioin.text = Text.Get(50046) + 1000.ToString();
		this.label_GoldMoney.text = Text.Get(50047) + 1500.ToString();
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv))
		{
			return;
		}
		OrganizeData organizeData = Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv];
		this.label_DonateMax.text = string.Format(Text.Get(50043), this.donateCount, organizeData.donateNum);
	}

	public void LvPluse_OnClick()
	{
		this.LvPlusWindow.SetActive(true);
		this.SetLvPluseWindow();
	}

	/// <summary>
	/// Shows the current level row. The next level is GuildLv + 1: with no row the next block is
	/// hidden; a row that needs neither develop nor money marks the guild as at full level.
	/// </summary>
	private void SetLvPluseWindow()
	{
		this.Button_LvPlus.gameObject.SetActive(Singleton<Guild>.Inst.IsBossOrSecBoss());
		PlayerGuildInfo playerGuildData = Singleton<Guild>.Inst.playerGuildData;
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)playerGuildData.GuildLv))
		{
			return;
		}
		OrganizeData organizeData = Singleton<Data>.Inst.organizeData[(ushort)playerGuildData.GuildLv];
		this.label_CurrentLv.text = Text.Get(50064) + ":" + organizeData.GuildLv.ToString();
		this.label_CurSecBossNum.text = Text.Get(50034) + organizeData.GuildSecBossNum.ToString();
		this.label_CurMemberNum.text = Text.Get(50035) + organizeData.GuildMemberNum.ToString();
		ushort num = (ushort)(playerGuildData.GuildLv + 1);
		OrganizeData organizeData2 = default(OrganizeData);
		if (!Singleton<Data>.Inst.organizeData.ContainsKey(num))
		{
			this.NextLvBlock.SetActive(false);
			return;
		}
		organizeData2 = Singleton<Data>.Inst.organizeData[num];
		if (organizeData2.GuildDevelope == 0u && organizeData2.GuildMoney == 0u)
		{
			this.label_LvFull.text = Text.Get(52225);
			this.NextLvBlock.SetActive(false);
			return;
		}
		this.label_LvFull.text = string.Empty;
		this.NextLvBlock.SetActive(true);
		this.label_NextLv.text = string.Format(Text.Get(50036), num);
		this.label_NextSecBossNum.text = Text.Get(50034) + organizeData2.GuildSecBossNum.ToString();
		this.label_NextMemberNum.text = Text.Get(50035) + organizeData2.GuildMemberNum.ToString();
		string text = string.Empty;
		string text2 = string.Empty;
		// A requirement turns the current value red while it exceeds what the guild has. The
		// format receives current money, needed money, current develop and needed develop, in that
		// order.
		if (organizeData2.GuildDevelope > Singleton<Guild>.Inst.playerGuildData.GuildDevelope)
		{
			text = "[FF0000]" + Singleton<Guild>.Inst.playerGuildData.GuildDevelope.ToString() + "[-]";
		}
		else
		{
			text = "[FFFFFF]" + Singleton<Guild>.Inst.playerGuildData.GuildDevelope.ToString() + "[-]";
		}
		if (organizeData2.GuildMoney > Singleton<Guild>.Inst.playerGuildData.GuildMoney)
		{
			text2 = "[FF0000]" + Singleton<Guild>.Inst.playerGuildData.GuildMoney.ToString() + "[-]";
		}
		else
		{
			text2 = "[FFFFFF]" + Singleton<Guild>.Inst.playerGuildData.GuildMoney.ToString() + "[-]";
		}
		this.label_LvUpRequire.text = string.Format(Text.Get(50041), new object[]
		{
			text2,
			organizeData2.GuildMoney,
			text,
			organizeData2.GuildDevelope
		});
		string text3 = string.Empty;
		// Lists guild activities whose openLv is the next level. Lines after the first get leading
		// spaces for the label layout.
		for (int i = 0; i < Singleton<Data>.Inst.guildActivityData.Length; i++)
		{
			if ((int)Singleton<Data>.Inst.guildActivityData[i].openLv == playerGuildData.GuildLv + 1)
			{
				if (!string.IsNullOrEmpty(text3))
				{
					text3 += "            ";
				}
				text3 = text3 + Text.Get(Singleton<Data>.Inst.guildActivityData[i].stringNo) + "\n";
			}
		}
		string text4 = string.Empty;
		// Lists guild skills whose learnLv equals the next level.
		for (int j = 0; j < Singleton<Guild>.Inst.guildSkillID.Count; j++)
		{
			SkillData skillData;
			if (!Singleton<Data>.Inst.skillData.TryGetValue(Singleton<Guild>.Inst.guildSkillID[j], out skillData))
			{
				continue;
			}
			if ((int)skillData.learnLv == (int)num)
			{
				text4 = text4 + Text.Get(skillData.name) + "\n                    ";
			}
		}
		// With no new activities, the skill line goes into the first label; otherwise it goes into
		// the second.
		this.label_NextFunction.text = string.Empty;
		this.label_NextFunctionTwo.text = string.Empty;
		this.label_NextFunction.text = Text.Get(50040) + text3;
		if (string.IsNullOrEmpty(text3))
		{
			this.label_NextFunction.text = Text.Get(50039) + text4;
		}
		else
		{
			this.label_NextFunctionTwo.text = Text.Get(50039) + text4;
		}
	}

	/// <summary>
	/// Checks develop before money, both against the next level's row, before sending the level-up
	/// request.
	/// </summary>
	public void GuildLvUp_OnClick()
	{
		PlayerGuildInfo playerGuildData = Singleton<Guild>.Inst.playerGuildData;
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)(playerGuildData.GuildLv + 1)))
		{
			return;
		}
		OrganizeData organizeData = Singleton<Data>.Inst.organizeData[(ushort)(playerGuildData.GuildLv + 1)];
		if (playerGuildData.GuildDevelope < organizeData.GuildDevelope)
		{
			UIs.AddCenterMessage(Text.Get(50138));
			return;
		}
		if (playerGuildData.GuildMoney < organizeData.GuildMoney)
		{
			UIs.AddCenterMessage(Text.Get(50139));
			return;
		}
		this.SendGuildLvUp();
	}

	/// <summary>
	/// Gold and money donations share one limit: donateCount against donateNum for the current
	/// guild level.
	/// </summary>
	public void DonateMoney_OnClick()
	{
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv))
		{
			return;
		}
		OrganizeData organizeData = Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv];
		if ((int)this.donateCount >= (int)organizeData.donateNum)
		{
			UIs.AddCenterMessage(Text.Get(50965));
			return;
		}
		this.SendDonateMoney();
	}

	public void DonateGold_OnClick()
	{
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv))
		{
			return;
		}
		OrganizeData organizeData = Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv];
		if ((int)this.donateCount >= (int)organizeData.donateNum)
		{
			UIs.AddCenterMessage(Text.Get(50965));
			return;
		}
		this.SendDonateGold();
	}

	/// <summary>
	/// triggerInfo is the GuildMemberList index; a click on the player's own row does nothing.
	/// </summary>
	public void Menber_OnClick()
	{
		int num = (int)UIEventTrigger.current.triggerInfo;
		FriendSaveData friendData = Singleton<Guild>.Inst.playerGuildData.GuildMemberList[num].FriendData;
		if (friendData.roleId == Singleton<Role>.Inst.roleId)
		{
			return;
		}
		UIs.OpenUI<UIPlayerHint>(new object[]
		{
			friendData.roleId,
			friendData.name,
			true
		});
	}

	/// <summary>
	/// Marks the board read and updates the guild red dot before showing the list. The list shows
	/// cached messages until the requested ones arrive.
	/// </summary>
	public void MessageBoard_OnClick()
	{
		Singleton<Guild>.Inst.SendGetMessaggeBoard();
		Singleton<Guild>.Inst.isMessageBoardLook = true;
		Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
		this.messageItemController.UpdateTo(0, 0);
		this.MessageBoardWindow.SetActive(true);
	}

	/// <summary>
	/// Rejects text longer than 40 by TextChecker.GetLength, then empty text. The input is cleared
	/// only after sending.
	/// </summary>
	public void MessageBoardSend_OnClick()
	{
		if (TextChecker.GetLength(this.messageBoardInput.value) > 40)
		{
			UIs.AddCenterMessage(Text.Get(52572));
			return;
		}
		if (string.IsNullOrEmpty(this.messageBoardInput.value))
		{
			UIs.AddCenterMessage(Text.Get(52571));
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.messageBoardInput.value);
		ClientSocket.Send(21, 33, ClientSocket.sendPacket, true);
		this.messageBoardInput.value = string.Empty;
	}

	/// <summary>
	/// Closes all four popup windows; UpdateUI calls this when the Guild tab is shown.
	/// </summary>
	public void Mask_OnClick()
	{
		this.MessageBoardWindow.SetActive(false);
		this.AnncementWindow.SetActive(false);
		this.LvPlusWindow.SetActive(false);
		this.GoldPlusWindow.SetActive(false);
	}

	/// <summary>
	/// triggerInfo plus 1 gives the activity kind, matching the i + 1 mapping in
	/// OpenCurrenActivity.
	/// </summary>
	public void ActivityButton_OnClick()
	{
		this.currentActivity = (EGuildActivityTabKind)((int)UIEventTrigger.current.triggerInfo + 1);
		this.QueryActivity();
	}

	/// <summary>
	/// When the window is hidden, it first opens on the Guild tab, then switches to Activity and
	/// draws the chosen activity.
	/// </summary>
	public void OpenActivityTab(EGuildActivityTabKind activityTab)
	{
		if (!UIs.Visible<UIGuild>())
		{
			UIs.OpenUI<UIGuild>(new object[]
			{
				UIGuild.eTab.Guild
			});
		}
		this.currentTab = UIGuild.eTab.Activity;
		this.currentActivity = activityTab;
		this.OpenCurrenTab();
		this.OpenCurrenActivity();
		this.SetActivity();
	}

	/// <summary>
	/// Colours the selected activity tab and shows its panel. Each tab button is visible only while
	/// Guild.GuildActivityTabIsOpen allows its kind.
	/// </summary>
	private void OpenCurrenActivity()
	{
		for (int i = 0; i < 4; i++)
		{
			EGuildActivityTabKind eGuildActivityTabKind = (EGuildActivityTabKind)(i + 1);
			if (this.currentActivity == eGuildActivityTabKind)
			{
				this.activityTabSprite[i].color = Consts.Unity_Color_TagChoose;
				this.activityTabLabel[i].color = Consts.Unity_Color_TextChoose;
				this.activityTab[i].SetActive(true);
			}
			else
			{
				this.activityTabLabel[i].color = Consts.Unity_Color_TagChoose;
				this.activityTabLabel[i].color = Consts.Unity_Color_TextNotChoose;
				this.activityTabSprite[i].color = Consts.Unity_Color_TagNotChoose;
				this.activityTab[i].SetActive(false);
			}
			this.activityTabButton[i].gameObject.SetActive(Singleton<Guild>.Inst.GuildActivityTabIsOpen(eGuildActivityTabKind));
		}
		this.grid_GuildActivity.enabled = true;
	}

	/// <summary>
	/// Only Ground opens its tab directly. Location first resets the GPS hint widgets; Money asks
	/// Mall for six prices and also sends its own request.
	/// </summary>
	private void QueryActivity()
	{
		switch (this.currentActivity)
		{
		case EGuildActivityTabKind.Location:
			this.Tween_LocationGetGpsHint.ResetToBeginning();
			this.sprite_GetGps.gameObject.SetActive(false);
			this.lable_GetGps.text = string.Empty;
			Singleton<Guild>.Inst.SendGetLocationActivity();
			break;
		case EGuildActivityTabKind.Money:
			Singleton<Mall>.Inst.Send_UIQuery(new EUISell[]
			{
				EUISell.GuildMoneyActivityReset,
				EUISell.GuildMoneyActivity1,
				EUISell.GuildMoneyActivity2,
				EUISell.GuildMoneyActivity3,
				EUISell.GuildMoneyActivity4,
				EUISell.GuildMoneyActivity5
			}, null);
			ClientSocket.Send(21, 56, true);
			break;
		case EGuildActivityTabKind.Fire:
			Singleton<Guild>.Inst.SendGetFireActivity();
			break;
		case EGuildActivityTabKind.Ground:
			this.OpenActivityTab(EGuildActivityTabKind.Ground);
			break;
		}
	}

	/// <summary>
	/// Sets the header texts and background for the kind, and marks that activity seen before the
	/// guild red dot update. activity_Group is hidden only for Ground.
	/// </summary>
	private void SetActivity()
	{
		this.activity_Group.SetActive(this.currentActivity != EGuildActivityTabKind.Ground);
		switch (this.currentActivity)
		{
		case EGuildActivityTabKind.Location:
			this.label_ActivityName.text = Text.Get(50082);
			this.label_ActivityTitle.text = Text.Get(50082);
			this.label_ActivityDescribe.text = Text.Get(50090);
			TextureManager.Load("Guild_31009", this.texture_Activity);
			Singleton<Guild>.Inst.isSelfLocationLook = true;
			Singleton<Guild>.Inst.isLocationLook = true;
			this.SetActivityLocationInfo();
			break;
		case EGuildActivityTabKind.Money:
			this.label_ActivityName.text = Text.Get(50084);
			this.label_ActivityTitle.text = Text.Get(50088);
			this.label_ActivityDescribe.text = Text.Get(50087);
			Singleton<Guild>.Inst.isMoneyActivityLook = true;
			TextureManager.Load("Guild_31010", this.texture_Activity);
			this.SetActivityMoneyInfo();
			break;
		case EGuildActivityTabKind.Fire:
			this.label_ActivityName.text = Text.Get(50083);
			this.label_ActivityTitle.text = Text.Get(50011);
			this.label_ActivityDescribe.text = Text.Get(50092);
			TextureManager.Load("Guild_31011", this.texture_Activity);
			Singleton<Guild>.Inst.isFireLook = true;
			this.SetActivityFireInfo();
			break;
		case EGuildActivityTabKind.Ground:
			this.label_ActivityName.text = Text.Get(50110);
			TextureManager.Load("Guild_31014", this.texture_GroundOne);
			TextureManager.Load("Guild_31022", this.texture_GroundTwo);
			break;
		}
		Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
	}

	/// <summary>
	/// Reads the slot from buttonInfo. It is blocked once moneyDonateCount reaches buschMaxNum for
	/// the guild level. The prompt uses the price of the sell entry in condition[0] and the stack
	/// counts of rewards 1 and 0; it is empty when that sell entry is missing. The slot data
	/// becomes the check box param.
	/// </summary>
	public void Money_OnClick()
	{
		int num = (int)UIButton.current.buttonInfo;
		if (num > Singleton<Guild>.Inst.moneyActivity.Count)
		{
			return;
		}
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv))
		{
			return;
		}
		if (!Singleton<Data>.Inst.organizeData.ContainsKey((ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv))
		{
			return;
		}
		if ((int)Singleton<Guild>.Inst.moneyDonateCount >= (int)Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv].buschMaxNum)
		{
			UIs.AddCenterMessage(Text.Get(50960));
			return;
		}
		string text = string.Empty;
		byte npcKind = Singleton<Guild>.Inst.moneyActivity[num].NpcKind;
		GuildActivityRewardData guildActivityRewardData;
		if (!Singleton<Guild>.Inst.TryGetGuildActivityRewardData(npcKind, out guildActivityRewardData))
		{
			return;
		}
		EUISell eUISell = (EUISell)guildActivityRewardData.condition[0];
		if (Singleton<Data>.Inst.uiSellData.ContainsKey(eUISell))
		{
			UISellData uISellData = Singleton<Data>.Inst.uiSellData[eUISell];
			text = string.Format(Text.Get(guildActivityRewardData.rewardString), uISellData.price, guildActivityRewardData.rewardData[1].stackCount, guildActivityRewardData.rewardData[0].stackCount);
		}
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			string.Empty,
			text,
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.BuschCallback),
			Singleton<Guild>.Inst.moneyActivity[num]
		});
	}

	/// <summary>
	/// Declining shows a message. Acceptance looks up the reward row again from the slot's NpcKind,
	/// stores NpcKind in pressMoneyNpcKind, then consumes the sell entry with the slot's Index.
	/// </summary>
	private void BuschCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result != UICheckBox.ECheckResult.True)
		{
			UIs.AddCenterMessage(Text.Get(50117));
			return;
		}
		GuildMoneyActivityData guildMoneyActivityData = (GuildMoneyActivityData)param;
		byte npcKind = guildMoneyActivityData.NpcKind;
		GuildActivityRewardData guildActivityRewardData;
		if (!Singleton<Guild>.Inst.TryGetGuildActivityRewardData(npcKind, out guildActivityRewardData))
		{
			return;
		}
		EUISell uiSell = (EUISell)guildActivityRewardData.condition[0];
		Singleton<Guild>.Inst.pressMoneyNpcKind = guildMoneyActivityData.NpcKind;
		Singleton<Mall>.Inst.Send_UIConsume(uiSell, new UIConsumerParams(guildMoneyActivityData.Index, 0u), null, null, true);
	}

	/// <summary>
	/// Blocked at the same buschMaxNum cap as Money_OnClick, before asking for confirmation to
	/// reset the slots.
	/// </summary>
	public void Refresh_OnClick()
	{
		if ((int)Singleton<Guild>.Inst.moneyDonateCount >= (int)Singleton<Data>.Inst.organizeData[(ushort)Singleton<Guild>.Inst.playerGuildData.GuildLv].buschMaxNum)
		{
			UIs.AddCenterMessage(Text.Get(50960));
			return;
		}
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(38355),
			Text.Get(50147),
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.RefreshCallback)
		});
	}

	private void RefreshCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result == UICheckBox.ECheckResult.True)
		{
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildMoneyActivityReset, null, null, null, true);
		}
	}

	/// <summary>
	/// Location services must be enabled. Starting a check-in when Self has already reached 1000
	/// asks for confirmation first.
	/// </summary>
	public void StartGPS_OnClick()
	{
		if (!Input.location.isEnabledByUser)
		{
			UIs.AddCenterMessage(Text.Get(50005));
			return;
		}
		if (!Singleton<Guild>.Inst.location.IsInLocation && Singleton<Guild>.Inst.location.Self >= 1000u)
		{
			UIs.OpenWaitUI<UICheckBox>(new object[]
			{
				Text.Get(52255),
				Text.Get(52256),
				Text.Get(801),
				Text.Get(802),
				string.Empty,
				new UICheckBox.CheckCallback(this.GetGPSStartCallback)
			});
		}
		else
		{
			this.GetGPSStart();
		}
	}

	private void GetGPSStartCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result != UICheckBox.ECheckResult.True)
		{
			return;
		}
		this.GetGPSStart();
	}

	/// <summary>
	/// Two phases chosen by IsInLocation. Before check-in, a GPS read goes to GPSStart; after it,
	/// the read goes to GPSOver to measure distance. A failed read calls GPSFail in both cases.
	/// </summary>
	private void GetGPSStart()
	{
		if (!Singleton<Guild>.Inst.location.IsInLocation)
		{
			this.sprite_GetGps.gameObject.SetActive(true);
			this.lable_GetGps.text = Text.Get(50971);
			base.StartCoroutine(Singleton<Guild>.Inst.GetGps(new Guild.gpsFinish(this.GPSStart), new Guild.gpsFinish(this.GPSFail)));
		}
		else
		{
			this.sprite_GetGps.gameObject.SetActive(true);
			this.lable_GetGps.text = Text.Get(50972);
			base.StartCoroutine(Singleton<Guild>.Inst.GetGps(new Guild.gpsFinish(this.GPSOver), new Guild.gpsFinish(this.GPSFail)));
		}
	}

	/// <summary>
	/// Stores the check-in point as degrees times 1000, truncated; for example, a longitude of 30.5
	/// becomes 30500. GPSOver later measures the distance from that point.
	/// </summary>
	public void GPSStart(LocationInfo locationInfo)
	{
		this.currentGPSPosition = locationInfo;
		Singleton<Guild>.Inst.location.LocationX = (int)(this.currentGPSPosition.longitude * 1000f);
		Singleton<Guild>.Inst.location.LocationY = (int)(this.currentGPSPosition.latitude * 1000f);
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(Singleton<Guild>.Inst.location.LocationX);
		ClientSocket.sendPacket.Add(Singleton<Guild>.Inst.location.LocationY);
		ClientSocket.Send(21, 53, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Clears the progress text, plays the hint tween and vibrates the device.
	/// </summary>
	public void PlayGpsHint(string hintText)
	{
		this.lable_GetGps.text = string.Empty;
		this.label_LocationGetGpsHint.text = hintText;
		this.Tween_LocationGetGpsHint.ResetToBeginning();
		this.Tween_LocationGetGpsHint.PlayForward();
		Function.MobileVibrate();
	}

	public void TweenGpsFinish()
	{
		this.lable_GetGps.text = string.Empty;
		this.sprite_GetGps.gameObject.SetActive(false);
	}

	/// <summary>
	/// The distance from the stored check-in point is capped at 1000. The prompt shows it plus
	/// Self, and the capped value is passed on to GpsCallback.
	/// </summary>
	public void GPSOver(LocationInfo locationInfo)
	{
		this.currentGPSPosition = locationInfo;
		int num = (int)Singleton<Guild>.Inst.GetGpsDistance(this.currentGPSPosition, Singleton<Guild>.Inst.location.LocationX, Singleton<Guild>.Inst.location.LocationY);
		if (num > 1000)
		{
			num = 1000;
		}
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(50007),
			string.Format(Text.Get(50009), num + Singleton<Guild>.Inst.location.Self),
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.GpsCallback),
			num
		});
	}

	private void GPSFail(LocationInfo location)
	{
		this.sprite_GetGps.gameObject.SetActive(false);
		this.lable_GetGps.text = string.Empty;
	}

	/// <summary>
	/// Confirming sends the capped distance; any other result hides the GPS progress widgets.
	/// </summary>
	private void GpsCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result == UICheckBox.ECheckResult.True)
		{
			this.SendGpsResult((int)param);
		}
		else
		{
			this.sprite_GetGps.gameObject.SetActive(false);
			this.lable_GetGps.text = string.Empty;
		}
	}

	/// <summary>
	/// Sends coordinates as degrees times 1000000, truncated (30.5 becomes 30500000). The capped
	/// distance of at most 1000 fits the ushort.
	/// </summary>
	private void SendGpsResult(int distance)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((int)(this.currentGPSPosition.longitude * 1000000f));
		ClientSocket.sendPacket.Add((int)(this.currentGPSPosition.latitude * 1000000f));
		ClientSocket.sendPacket.Add((ushort)distance);
		ClientSocket.Send(21, 54, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Blocked while the double cooldown runs or while guild money is below 500.
	/// </summary>
	public void GpsDouble_OnClick()
	{
		if (Singleton<Guild>.Inst.location.CD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0.0)
		{
			UIs.AddCenterMessage(Text.Get(50118));
			return;
		}
		if (Singleton<Guild>.Inst.playerGuildData.GuildMoney < 500u)
		{
			UIs.AddCenterMessage(Text.Get(50139));
			return;
		}
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(50008),
			Text.Get(50141),
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.DoubleResult)
		});
	}

	private void DoubleResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result == UICheckBox.ECheckResult.True)
		{
			ClientSocket.Send(21, 52, true);
		}
	}

	/// <summary>
	/// Blocked when Self has reached 1000. Otherwise the prompt shows how many of item 31035 the
	/// bag holds against the 1 needed.
	/// </summary>
	public void MoneyGetLocation_OnClick()
	{
		if (Singleton<Guild>.Inst.location.Self >= 1000u)
		{
			UIs.AddCenterMessage(Text.Get(50959));
			return;
		}
		int itemCount = Singleton<Bag>.Inst.GetItemCount(31035);
		UIs.OpenUI<UICheckBox>(new object[]
		{
			Text.Get(50150),
			string.Format(Text.Get(50120), itemCount, 1),
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.MoneyGetLocationResult)
		});
	}

	/// <summary>
	/// Checks the bag again after confirmation. When Self is above zero, Self + 1000 exceeds 1000
	/// and a second confirmation opens; otherwise the first matching bag entry is used at once.
	/// </summary>
	private void MoneyGetLocationResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result != UICheckBox.ECheckResult.True)
		{
			return;
		}
		List<TryItemData> list;
		if (!Singleton<Bag>.Inst.Get_TryBagList(31035, 1, out list))
		{
			UIs.AddCenterMessage(Text.Get(50119));
			return;
		}
		if (Singleton<Guild>.Inst.location.Self + 1000u > 1000u)
		{
			UIs.OpenUI<UICheckBox>(new object[]
			{
				Text.Get(50089),
				Text.Get(52243),
				Text.Get(801),
				Text.Get(802),
				string.Empty,
				new UICheckBox.CheckCallback(this.MoneyGetLocationDoubleResult)
			});
			return;
		}
		Singleton<Item>.Inst.Send_UseItem((int)list[0].itemNum, (int)list[0].itemId, (int)list[0].bagIndex, (int)list[0].itemIndex, (ETransportKind)1, 0u, 1);
	}

	/// <summary>
	/// Checks the bag again, since items may have changed while the second confirmation was open.
	/// </summary>
	private void MoneyGetLocationDoubleResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result != UICheckBox.ECheckResult.True)
		{
			return;
		}
		List<TryItemData> list;
		if (!Singleton<Bag>.Inst.Get_TryBagList(31035, 1, out list))
		{
			UIs.AddCenterMessage(Text.Get(50119));
			return;
		}
		Singleton<Item>.Inst.Send_UseItem((int)list[0].itemNum, (int)list[0].itemId, (int)list[0].bagIndex, (int)list[0].itemIndex, (ETransportKind)1, 0u, 1);
	}

	/// <summary>
	/// Index from triggerInfo, checked against the location reward list. Each reward entry before
	/// the first LuckyBag one opens a box listing the whole reward array. A LuckyBag entry opens
	/// that bag's rewards and ends the loop.
	/// </summary>
	public void LocationReward_OnClick()
	{
		int num = (int)UIEventTrigger.current.triggerInfo;
		List<GuildActivityRewardData> guildActivityReward = Singleton<Guild>.Inst.GetGuildActivityReward(EGuildActivityRewardKind.Location, EGuildActivityRewardConditionKind.GuildLocation);
		if (num < 0 || num >= guildActivityReward.Count)
		{
			return;
		}
		for (int i = 0; i < guildActivityReward[num].rewardData.Length; i++)
		{
			if (guildActivityReward[num].rewardData[i].kind == EReward.LuckyBag)
			{
				ushort luckyBagId = guildActivityReward[num].rewardData[i].luckyBagId;
				UIs.OpenPushUI<UIGetItemBox>(new object[]
				{
					Text.Get(202),
					string.Empty,
					Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards,
					false,
					true
				});
				break;
			}
			UIs.OpenPushUI<UIGetItemBox>(new object[]
			{
				Text.Get(202),
				string.Empty,
				guildActivityReward[num].rewardData,
				false,
				true
			});
		}
	}

	/// <summary>
	/// Requests the rob-transport data, then closes this window.
	/// </summary>
	public void RobTransport_OnClick()
	{
		Singleton<Guild>.Inst.SendGetRobHorseCarData();
		UIs.CloseUI<UIGuild>(new object[0]);
	}

	public void FireUse_OnClick()
	{
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(50094),
			Text.Get(50142),
			Text.Get(801),
			Text.Get(802),
			string.Empty,
			new UICheckBox.CheckCallback(this.FireUseCallback)
		});
	}

	/// <summary>
	/// Only a confirmed choice consumes the fire-use entry; UseFireFinish shows a message when it
	/// succeeds.
	/// </summary>
	private void FireUseCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result != UICheckBox.ECheckResult.True)
		{
			return;
		}
		Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildFireActivityUse, null, new Mall.UIConsumerCallback(this.UseFireFinish), null, true);
	}

	private void UseFireFinish(bool success, EUISell id)
	{
		if (success && id == EUISell.GuildFireActivityUse)
		{
			UIs.AddCenterMessage(Text.Get(50134));
		}
	}

	/// <summary>
	/// Worship is accepted only while the fire countdown is still running.
	/// </summary>
	public void FireWorship_OnClick()
	{
		if (Singleton<Guild>.Inst.fireActivity.CD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0.0)
		{
			UIs.AddCenterMessage(Text.Get(50146));
			return;
		}
		ClientSocket.Send(21, 61, true);
	}

	public void Ground_OnClick()
	{
		UIActivity.OpenWithTag(EActivityTag.Guild);
	}

	/// <summary>
	/// When Activity.CheckActivity passes, the arena battle opens in the activity list; otherwise
	/// its own window opens with id 0.
	/// </summary>
	public void GuildWar_OnClick()
	{
		ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.ArathiBasin);
		List<TryItemData> list;
		if (Singleton<Activity>.Inst.CheckActivity(activityId, false, out list, false, false))
		{
			UIActivity.OpenWithActivity(activityId, true, false);
		}
		else
		{
			UIs.OpenUI<UIActivity_ArathiBasin>(new object[]
			{
				(ushort)0
			});
		}
	}

	/// <summary>
	/// buttonInfo is the guildSkillID index set by SkillListController_OnUpdate. The list refresh
	/// moves the highlight to the new selection.
	/// </summary>
	public void Skill_OnClick()
	{
		int index = (int)UIButton.current.buttonInfo;
		this.pressGuildSkillId = Singleton<Guild>.Inst.guildSkillID[index];
		this.SetGuildSkill();
		this.skillItemController.Refresh();
	}

	/// <summary>
	/// Remembers the clicked skill's sibling "Sprite_Skill" icon so a later GuildSkillLvUpSucess
	/// can play the effect on it.
	/// </summary>
	public void LearnSkill_OnClick()
	{
		this.sprite_PressSkillSprite = UIButton.current.transform.parent.FindChild("Sprite_Skill").GetComponent<UISprite>();
		this.SendLearnSkill();
	}

	/// <summary>
	/// Three outcomes. Past the current allowed maximum, it shows a cap text and clears the
	/// requirements. At skillMaxLv, it shows a max text in place of the next effect. Otherwise it
	/// lists the required guild level and contribution, red when not met.
	/// </summary>
	private void SetGuildSkill()
	{
		SkillData skillData;
		if (!Singleton<Data>.Inst.skillData.TryGetValue(this.pressGuildSkillId, out skillData))
		{
			return;
		}
		int guildSkillLv = this.GetGuildSkillLv(this.pressGuildSkillId);
		this.Label_SkillTitleName.text = Text.Get(skillData.name);
		this.Label_SkillName.text = Text.Get(skillData.name);
		this.Label_SkillLv.text = "Lv : " + guildSkillLv;
		this.Label_SkillEffect.text = Singleton<Skill>.Inst.GetSkillEffectString(skillData, guildSkillLv, ESkillUiKind.Guild, Singleton<Warrior>.Inst.GetWarrior(0));
		this.Label_SkillNextEffect.text = Singleton<Skill>.Inst.GetSkillEffectString(skillData, guildSkillLv + 1, ESkillUiKind.Guild, Singleton<Warrior>.Inst.GetWarrior(0));
		int num = 0;
		if (Singleton<Guild>.Inst.IsExcessCurrentMaxGuildSkillLv(skillData, guildSkillLv, out num))
		{
			if (num != 0)
			{
				string text = string.Empty;
				text = Singleton<Skill>.Inst.GetSkillEffectString(skillData, num, ESkillUiKind.Guild, Singleton<Warrior>.Inst.GetWarrior(0)).ToString();
				this.Label_LvUpTitle.text = Text.Get(52269) + text;
			}
			else
			{
				this.Label_LvUpTitle.text = Text.Get(52268);
			}
			this.Label_NeedLvTitle.text = string.Empty;
			this.Label_NeedLv.text = string.Empty;
			this.Label_NeedTitle.text = string.Empty;
			this.Label_HaveContribute.text = string.Empty;
			this.Label_NeedContribute.text = string.Empty;
			return;
		}
		if (guildSkillLv >= (int)skillData.skillMaxLv)
		{
			this.Label_SkillNextEffect.text = Text.Get(52801);
			this.Label_LvUpTitle.text = string.Empty;
			this.Label_NeedLvTitle.text = string.Empty;
			this.Label_NeedLv.text = string.Empty;
			this.Label_NeedTitle.text = string.Empty;
			this.Label_HaveContribute.text = string.Empty;
			this.Label_NeedContribute.text = string.Empty;
			return;
		}
		if (guildSkillLv <= 0)
		{
			this.Label_LvUpTitle.text = Text.Get(50137);
		}
		else
		{
			this.Label_LvUpTitle.text = Text.Get(578);
		}
		this.Label_NeedLvTitle.text = Text.Get(50064);
		int num2 = 0;
		// For the first learn, a nonzero learnLv is the required guild level; in every other case
		// learnFormula is evaluated at the current skill level.
		if (skillData.learnLv != 0 && guildSkillLv <= 0)
		{
			num2 = (int)skillData.learnLv;
		}
		else
		{
			num2 = Function.GetFormulaResult(skillData.learnFormula, new int[]
			{
				guildSkillLv
			});
		}
		this.Label_NeedLv.text = num2.ToString();
		if (num2 > Singleton<Guild>.Inst.playerGuildData.GuildLv)
		{
			this.Label_NeedLv.color = Consts.Unity_Color_Red;
		}
		else
		{
			this.Label_NeedLv.color = Consts.Unity_Color_LightYellow;
		}
		this.Label_NeedTitle.text = Text.Get(1018);
		int num3 = Function.GetFormulaResult(skillData.itemFormula, new int[]
		{
			guildSkillLv
		});
		// The comparison is done in long: unsigned GuildContribute is widened through ulong and
		// the formula result from int, so a negative result stays negative instead of wrapping.
		if ((long)((ulong)Singleton<Guild>.Inst.playerGuildData.GuildContribute) < (long)num3)
		{
			this.Label_HaveContribute.color = Consts.Unity_Color_Red;
		}
		else
		{
			this.Label_HaveContribute.color = Consts.Unity_Color_LightYellow;
		}
		this.Label_HaveContribute.text = Singleton<Guild>.Inst.playerGuildData.GuildContribute.ToString();
		this.Label_NeedContribute.text = " / " + num3;
	}

	/// <summary>
	/// Returns 0 for a skill missing from Role.skills, meaning not learned yet.
	/// </summary>
	private int GetGuildSkillLv(ushort skillId)
	{
		if (!Singleton<Role>.Inst.skills.ContainsKey(skillId))
		{
			return 0;
		}
		return (int)Singleton<Role>.Inst.skills[skillId];
	}

	/// <summary>
	/// Redraws first, then plays the effect on the icon stored by LearnSkill_OnClick.
	/// </summary>
	public void GuildSkillLvUpSucess()
	{
		this.RefreshGuildInfo();
		this.PlaySkillLvUpEffect();
	}

	/// <summary>
	/// Stops the previous effect before starting a new one, so only one level-up effect plays at a
	/// time.
	/// </summary>
	private void PlaySkillLvUpEffect()
	{
		this.StopSkillLvUpEffect();
		if (this.sprite_PressSkillSprite != null)
		{
			Effect.Play(5109, false, 5, this.sprite_PressSkillSprite.transform, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, 0u);
		}
		this.sprite_prePressSkillSprite = this.sprite_PressSkillSprite;
	}

	private void StopSkillLvUpEffect()
	{
		if (this.sprite_prePressSkillSprite != null)
		{
			Effect.Stop(5109, this.sprite_prePressSkillSprite.transform);
		}
		this.sprite_prePressSkillSprite = null;
	}

	public void ButtonYes_OnClick()
	{
		this.SendAgree();
	}

	public void ButtonNo_OnClick()
	{
		this.SendReject();
	}

	/// <summary>
	/// Repeats the level and contribution checks with messages before sending. The packet holds the
	/// skill id followed by 0.
	/// </summary>
	private void SendLearnSkill()
	{
		SkillData skillData;
		if (!Singleton<Data>.Inst.skillData.TryGetValue(this.pressGuildSkillId, out skillData))
		{
			return;
		}
		int guildSkillLv = this.GetGuildSkillLv(this.pressGuildSkillId);
		int num;
		if (guildSkillLv == 0)
		{
			num = (int)skillData.learnLv;
		}
		else
		{
			num = Function.GetFormulaResult(skillData.learnFormula, new int[]
			{
				guildSkillLv
			});
		}
		if (num > Singleton<Guild>.Inst.playerGuildData.GuildLv)
		{
			UIs.AddCenterMessage(Text.Get(50135));
			return;
		}
		int num2 = Function.GetFormulaResult(skillData.itemFormula, new int[]
		{
			guildSkillLv
		});
		if ((long)((ulong)Singleton<Guild>.Inst.playerGuildData.GuildContribute) < (long)num2)
		{
			UIs.AddCenterMessage(Text.Get(50136));
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.pressGuildSkillId);
		ClientSocket.sendPacket.Add(0);
		ClientSocket.Send(6, 1, ClientSocket.sendPacket, true);
	}

	private void SendCreatGuild()
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.guildName);
		ClientSocket.sendPacket.Add(this.guildShortInfo);
		ClientSocket.Send(21, 1, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// ClickIndex is the severGuildList index from triggerInfo.
	/// </summary>
	private void SendApply(int ClickIndex)
	{
		SeverGuildData severGuildData = Singleton<Guild>.Inst.severGuildList[ClickIndex];
		this.SendApply(severGuildData);
	}

	/// <summary>
	/// applyGuildID is set before either branch. A guild already applied to gets its GuildID sent
	/// with code 15. Otherwise the cap of 5 applications is checked, and Index plus GuildID are
	/// sent with code 2.
	/// </summary>
	private void SendApply(SeverGuildData data)
	{
		Singleton<Guild>.Inst.applyGuildID = data.GuildID;
		if (Singleton<Guild>.Inst.haveApplyGuildID.Contains(Singleton<Guild>.Inst.applyGuildID))
		{
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(data.GuildID);
			ClientSocket.Send(21, 15, ClientSocket.sendPacket, true);
		}
		else
		{
			if (Singleton<Guild>.Inst.haveApplyGuildID.Count >= 5)
			{
				UIs.AddCenterMessage(Text.Get(707));
				return;
			}
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(data.Index);
			ClientSocket.sendPacket.Add(data.GuildID);
			ClientSocket.Send(21, 2, ClientSocket.sendPacket, true);
		}
	}

	/// <summary>
	/// The row comes from buttonInfo. Approval is refused locally when Guild.ExcessMemberLimit
	/// reports the guild full.
	/// </summary>
	private void SendAgree()
	{
		int num = (int)UIButton.current.buttonInfo;
		GuildCheckApplyData guildCheckApplyData = Singleton<Guild>.Inst.guildCheckApplyList[num];
		if (Singleton<Guild>.Inst.ExcessMemberLimit())
		{
			UIs.AddCenterMessage(Text.Get(50129));
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(guildCheckApplyData.Index);
		ClientSocket.sendPacket.Add(guildCheckApplyData.FriendData.roleId);
		ClientSocket.Send(21, 3, ClientSocket.sendPacket, true);
	}

	private void SendReject()
	{
		int num = (int)UIButton.current.buttonInfo;
		GuildCheckApplyData guildCheckApplyData = Singleton<Guild>.Inst.guildCheckApplyList[num];
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(guildCheckApplyData.Index);
		ClientSocket.sendPacket.Add(guildCheckApplyData.FriendData.roleId);
		ClientSocket.Send(21, 4, ClientSocket.sendPacket, true);
	}

	private void SendChangeGuildName(string guildName)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(guildName);
		ClientSocket.Send(21, 5, ClientSocket.sendPacket, true);
	}

	private void SendChangeAnncement()
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.anncement);
		ClientSocket.Send(21, 6, ClientSocket.sendPacket, true);
	}

	private void SendChangeShortInfo()
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.guildShortInfo);
		ClientSocket.Send(21, 7, ClientSocket.sendPacket, true);
	}

	private void SendQuitGuild()
	{
		ClientSocket.Send(21, 9, true);
	}

	private void SendGuildLvUp()
	{
		ClientSocket.Send(21, 13, true);
	}

	private void SendDonateMoney()
	{
		Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildMoneyDonate, null, new Mall.UIConsumerCallback(this.DonateFinish), null, true);
	}

	private void SendDonateGold()
	{
		Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildGoldDonate, null, new Mall.UIConsumerCallback(this.DonateFinish), null, true);
	}

	/// <summary>
	/// Both donation kinds share this callback; it only shows a message when the reply matches one
	/// of them.
	/// </summary>
	private void DonateFinish(bool success, EUISell id)
	{
		if (success && (id == EUISell.GuildGoldDonate || id == EUISell.GuildMoneyDonate))
		{
			UIs.AddCenterMessage(Text.Get(718));
		}
	}
}

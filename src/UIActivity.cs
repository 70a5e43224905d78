/*
 * Runs the activity window: it builds a tag column and an activity column from the activity table,
 * shows the selected activity's requirements, limits, time, rewards and description, and sends
 * start requests to the server. UpdateUI rebuilds both lists from currentTag and any passed-in
 * activityId, picks currentIndex, then calls UpdateInfo. The two scroll controllers pull each
 * visible row through their OnUpdate callbacks, which read tagList, activityList, currentTag and
 * currentIndex. Row clicks hand data back through UIEventTrigger.triggerInfo: an EActivityTag for
 * tags and a list index for activities. The static openers set public fields on the window before
 * opening it, so OnOpenUI picks them up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIActivity : UIController
{
    /// <summary>
    /// Cached widget references for one pooled row, used by both scroll lists; filled once in the
    /// OnInit callbacks so the OnUpdate callbacks avoid repeated FindChild lookups.
    /// </summary>
    private class ActivityItem
    {
        public UIEventTrigger eventTrigger = null;
        public UILabel label_Name;
        public UISprite sprite_RedDot;
        public UISprite sprite_BG;
    }

    public UISprite sprite_StoreBG;
    public UILabel label_ActivityCoin;
    public UILabel label_GuildCoin;
    public UIScrollView scrollView_Activity;
    public UIScrollView scrollView_Description;
    public UISprite sprite_ActivityBG;
    public UIScrollController scrollController_Tag;
    public UIScrollController scrollController_Activity;
    public UILabel label_Require;
    public UILabel label_Times;
    public UILabel label_Time;
    public UILabel label_Description;
    public UISprite sprite_RewardHint;
    public UISprite sprite_Leaderboard;
    public UISprite sprite_Start;
    public UISprite sprite_Tutorial;
    public UITexture texture_Activity;
    public UITexture texture_Guild;
    /// <summary>
    /// UpdateInfo indexes slots 0 to 4 and OnLoadComplete measures spacing from slots 0 and 1, so
    /// all five entries must be assigned.
    /// </summary>
    public UIItemController[] itemController_Rewards = new UIItemController[5];

    /// <summary>
    /// One representative activity Id per distinct non-None tag kind, sorted by tag value; each tag
    /// row reads its name and kind through that activity's data.
    /// </summary>
    private List<ushort> tagList = new List<ushort>();
    /// <summary>
    /// Row widgets indexed [line, item], as the tag scroll controller lays them out.
    /// </summary>
    private ActivityItem[,] tagItems;
    /// <summary>
    /// Ids of the activities in currentTag that pass the kind and day filters, sorted by required
    /// level then Id; currentIndex indexes this list.
    /// </summary>
    private List<ushort> activityList = new List<ushort>();
    private ActivityItem[,] activityItems;
    /// <summary>
    /// Horizontal gap between the first two reward slots, measured once at load and used to centre
    /// the rewards.
    /// </summary>
    private float rewardWidth = 0f;

    //下列变量可由外部传入
    public EActivityTag currentTag = EActivityTag.Fun;//当前选中的页签
    public int currentIndex = 0;//当前选中的活动在列表中的索引，-1为商店
    public ushort activityId = 0;//当前选中的活动ID，只有外部OPEN UI时传入
    public bool autoStart = false;// 只有外部OPEN UI时传入

  
	/// <summary>
	/// Called by the tag scroll controller with its pooled row objects. Every row prefab needs
	/// Sprite_BG (with a UIEventTrigger), Label_Name and Sprite_RedDot children.
	/// </summary>
	void ScrollController_Tag_OnInit(GameObject[,] items)
	{
        tagItems = new ActivityItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int k = 0; k < items.GetLength(1); ++k)
            {
                tagItems[i, k] = new ActivityItem();
                tagItems[i, k].sprite_BG = items[i, k].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                tagItems[i, k].eventTrigger = items[i, k].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                tagItems[i, k].label_Name = items[i, k].transform.FindChild("Label_Name").GetComponent<UILabel>();
                tagItems[i, k].sprite_RedDot = items[i, k].transform.FindChild("Sprite_RedDot").GetComponent<UISprite>();
            }
        }
	}

    /// <summary>
    /// Fills one visible tag row from tagList[dataIndex]; returning false tells the controller the
    /// slot has no data, either past the list end or an Id missing from the table.
    /// </summary>
    bool ScrollController_Tag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= tagList.Count)
        {
            return false;
        }

        ActivityData activityData;
        if (!Data.Inst.activityData.TryGetValue(tagList[dataIndex], out activityData))
        {
            return false;
        }

        // The selected tag gets depth 48 so it draws above the rest; other tags use dataIndex + 1,
        // e.g. the third tag gets depth 3.
        tagItems[lineIndex, itemIndex].sprite_BG.depth = currentTag == activityData.tagKind ? 
            48 : 
            dataIndex + 1;

        tagItems[lineIndex, itemIndex].sprite_BG.color = currentTag == activityData.tagKind ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose; 
        tagItems[lineIndex, itemIndex].label_Name.color = currentTag == activityData.tagKind ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose; 
        // Storing the tag kind on the trigger lets Tag_OnClick read which tag was clicked.
        tagItems[lineIndex, itemIndex].eventTrigger.triggerInfo = activityData.tagKind;
        tagItems[lineIndex, itemIndex].label_Name.text = Text.Get(activityData.tagName);

        // The red dot stays one depth above its background, whichever depth the background got
        // above.
        tagItems[lineIndex, itemIndex].sprite_RedDot.depth = tagItems[lineIndex, itemIndex].sprite_BG.depth + 1;
        tagItems[lineIndex, itemIndex].sprite_RedDot.gameObject.SetActive(false);

        // Any activity in the whole table with this tag kind counts, including ones left out of
        // the lists by the kind or day filters.
        foreach (ActivityData data in Data.Inst.activityData.Values)
        {
            if (data.tagKind != activityData.tagKind)
            {
                continue;
            }
            if (!Activity.Inst.HaveRedDot(data.Id))
            {
                continue;
            }
            tagItems[lineIndex, itemIndex].sprite_RedDot.gameObject.SetActive(true);
            break;
        }
        return true;
    }

    /// <summary>
    /// Same row caching as the tag list, for the activity list's pooled rows.
    /// </summary>
    void ScrollController_Activity_OnInit(GameObject[,] items)
    {
        activityItems = new ActivityItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int k = 0; k < items.GetLength(1); ++k)
            {
                activityItems[i, k] = new ActivityItem();
                activityItems[i, k].sprite_BG = items[i, k].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                activityItems[i, k].eventTrigger = items[i, k].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                activityItems[i, k].label_Name = items[i, k].transform.FindChild("Label_Name").GetComponent<UILabel>();
                activityItems[i, k].sprite_RedDot = items[i, k].transform.FindChild("Sprite_RedDot").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Fills one activity row. The highlight follows currentIndex, so each change to currentIndex
    /// needs a Refresh of this controller to repaint.
    /// </summary>
    bool ScrollController_Activity_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= activityList.Count)
        {
            return false;
        }

        if (!Data.Inst.activityData.ContainsKey(activityList[dataIndex]))
        {
            return false;
        }

        activityItems[lineIndex, itemIndex].sprite_BG.color = currentIndex == dataIndex ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        activityItems[lineIndex, itemIndex].label_Name.color = currentIndex == dataIndex ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose; 
        // The row's list index goes on the trigger; Activity_OnClick turns it into currentIndex,
        // so it only matches until activityList is rebuilt.
        activityItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
        activityItems[lineIndex, itemIndex].label_Name.text = Text.Get(Data.Inst.activityData[activityList[dataIndex]].name);

        //---------------------------------红点--------------------------------//
        activityItems[lineIndex, itemIndex].sprite_RedDot.gameObject.SetActive(Activity.Inst.HaveRedDot(activityList[dataIndex]));
        return true;
    }

	/// <summary>
	/// Runs after the window's assets load: hooks the row callbacks into both scroll controllers
	/// and measures reward spacing from slots 0 and 1 as laid out, e.g. slots at x = -100 and x = 0
	/// give rewardWidth 100.
	/// </summary>
	protected override void OnLoadComplete() 
    {
		scrollController_Tag.OnInitializeEnd = ScrollController_Tag_OnInit;
		scrollController_Tag.OnItemUpdate = ScrollController_Tag_OnUpdate;
		scrollController_Tag.Initialize();

		scrollController_Activity.OnInitializeEnd = ScrollController_Activity_OnInit;
		scrollController_Activity.OnItemUpdate = ScrollController_Activity_OnUpdate;
		scrollController_Activity.Initialize();

        rewardWidth = Mathf.Abs(itemController_Rewards[0].transform.localPosition.x - itemController_Rewards[1].transform.localPosition.x);
    }

    /// <summary>
    /// Every open reloads both textures, rebuilds both lists and the detail panel and repaints red
    /// dots before the base class opens the window.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        TextureManager.Load("Activity_31018", texture_Activity);
        TextureManager.Load("Activity_31017", texture_Guild);
        scrollView_Activity.enabled = true;
        UpdateUI();
        UpdateRedDot();
        base.OnOpenUI(callByPrevius, paramList);

        // Clears the UIs wait marker when it names this window's type.
        if (UIs.currentWaitUI == typeof(UIActivity).ToString())
        {
            UIs.currentWaitUI = string.Empty;
        }

        // Runs only when a caller passed a known activityId. A tag None activity closes the
        // window, and the autoStart check still follows; both one-shot inputs are then reset so
        // later opens fall back to currentTag and currentIndex.
        ActivityData activityDataCurrent;
        if (Data.Inst.activityData.TryGetValue(activityId, out activityDataCurrent))
        {
            if (activityDataCurrent.tagKind == EActivityTag.None)
            {
                UIs.CloseUI<UIActivity>();
            }
            if (autoStart)
            {
                SendStartActivity(activityId);
            }
            activityId = 0;
            autoStart = false;
        }
    }

    /// <summary>
    /// A known activityId overrides currentTag first, so the rebuilt lists contain that activity's
    /// tag.
    /// </summary>
    public void UpdateUI()
    {
        if (Data.Inst.activityData.ContainsKey(activityId))
        {
            currentTag = Data.Inst.activityData[activityId].tagKind;
        }

        tagList.Clear();
        activityList.Clear();

        // Each entry is skipped unless its kind is set and CheckInDay passes for the server start
        // and current times; the same pass fills both lists.
        foreach (ActivityData activityData in Data.Inst.activityData.Values)
        {
            if (activityData.activityKind == EActivity.None)
            {
                continue;
            }
            if (!activityData.CheckInDay(Role.Inst.serverStartTime, Role.Inst.serverDateTime))
            {
                continue;
            }
            // Activities are added before the None-tag check, so when currentTag is None (taken
            // from a passed-in activity) activityList still fills although no tag row exists for
            // it.
            if (currentTag == activityData.tagKind)
            {
                activityList.Add(activityData.Id);
            }
            if (activityData.tagKind == EActivityTag.None)
            {
                continue;
            }
            // Keeps only the first activity seen per tag kind, e.g. three activities tagged Fun
            // add only the first one's Id.
            bool eixt = false;
            for (int i = 0; i < tagList.Count; ++i)
            {
                if (Data.Inst.activityData[tagList[i]].tagKind == activityData.tagKind)
                {
                    eixt = true; 
                    break;
                }
            }
            if (!eixt)
            {
                tagList.Add(activityData.Id);
            }
        }

        // Tags order by enum value; activities by requireLv with ties broken by Id, so the order
        // is the same on every rebuild.
        tagList.Sort(SortActivityTag);
        activityList.Sort(SortActivityByLv);

        // IndexOf gives -1 when the passed-in activity was filtered out, which the next block
        // handles. With no known activityId, currentIndex keeps its previous value.
        if (Data.Inst.activityData.ContainsKey(activityId))
        {
            currentIndex = activityList.IndexOf(activityId);
        }

        // With no selection, the first activity with a red dot is chosen, else the first; e.g. red
        // dots on entries 2 and 4 select 2. A leftover currentIndex past the list end is kept, and
        // UpdateInfo then shows the store panel.
        if (currentIndex < 0)
        {
            currentIndex = 0;
            for (int i = 0; i < activityList.Count; ++i)
            {
                if (Activity.Inst.HaveRedDot(activityList[i]))
                {
                    currentIndex = i; 
                    break;
                }
            }
        }
      
        // Both lists go back to their start position so the rebuilt data shows from the first row.
        scrollController_Tag.UpdateTo(0, 0);
        scrollController_Activity.UpdateTo(0, 0);
        UpdateInfo();
    }

    /// <summary>
    /// Repaints rows without rebuilding the lists, so red dots and the highlight pick up the
    /// current Activity and currentIndex state.
    /// </summary>
    public void UpdateRedDot()
    {
        scrollController_Tag.Refresh();
        scrollController_Activity.Refresh();
    }

    /// <summary>
    /// Comparison for List.Sort; Ids missing from the table compare equal to everything.
    /// </summary>
    int SortActivityTag(ushort a, ushort b)
    {
        if (!Data.Inst.activityData.ContainsKey(a) || !Data.Inst.activityData.ContainsKey(b))
        {
            return 0;
        }
        EActivityTag l = Data.Inst.activityData[a].tagKind; 
        EActivityTag r = Data.Inst.activityData[b].tagKind; 
        if (l < r)
        {
            return -1;
        }
        else if (l > r)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// E.g. Ids 7 and 3 both at level 20 order as 3 then 7, and a level 10 activity comes before
    /// both.
    /// </summary>
    int SortActivityByLv(ushort a, ushort b)
    {
        if (!Data.Inst.activityData.ContainsKey(a) || !Data.Inst.activityData.ContainsKey(b))
        {
            return 0;
        }
        ushort l = Data.Inst.activityData[a].requireLv; 
        ushort r = Data.Inst.activityData[b].requireLv; 
        if (l < r)
        {
            return -1;
        }
        else if (l > r)
        {
            return 1;
        }
        else
        {
            if (a < b)
            {
                return -1;
            }
            else if (a > b)
            {
                return 1;
            }
            return 0;
        }
    }
   
    /// <summary>
    /// currentActivity starts as a new ActivityData and is replaced only when currentIndex lies
    /// inside activityList.
    /// </summary>
    public void UpdateInfo()
    {
        bool haveActivity = false;
        ActivityData currentActivity = new ActivityData();
        if (currentIndex >= 0 && currentIndex < activityList.Count)
        {
            haveActivity = Data.Inst.activityData.TryGetValue(activityList[currentIndex], out currentActivity);
        }

        // No selection or a None kind shows the store panel with the prestige and guild
        // contribution balances; this is how currentIndex -1 from Store_OnClick becomes the store
        // view.
        if (!haveActivity || currentActivity.activityKind == EActivity.None)
		{
            sprite_StoreBG.gameObject.SetActive(true);
            label_ActivityCoin.text = StringUtil.ToMoneyString(Role.Inst.roleData.prestige);
            label_GuildCoin.text = StringUtil.ToMoneyString(Guild.Inst.playerGuildData.GuildContribute);
		}
		else
		{
			sprite_StoreBG.gameObject.SetActive(false);
		}

		if(haveActivity == true && currentActivity.activityKind != EActivity.None)
		{
			sprite_ActivityBG.gameObject.SetActive(true);
            label_Require.text = Text.Get(38364) + "：" + Text.Get(currentActivity.requireText);
            // A positive timesLimit shows the count followed by a unit text; zero or less shows a
            // different text instead.
            label_Times.text = Text.Get(38365) + "：" + (currentActivity.timesLimit > 0 ? currentActivity.timesLimit.ToString() + " " + Text.Get(38285) : Text.Get(38410));
            label_Time.text = Text.Get(38366) + "：" + currentActivity.GetTimeText(Role.Inst.serverStartTime, Role.Inst.serverDateTime);
            // Counts non-empty rewards so the reward row can be centred on them.
            int rewardCount = 0;
            for (int i = 0; i < 5; ++i)
            {
                if (currentActivity.rewards[i].kind != ERewardType.None)
                {
                    rewardCount++;
                }
            }
            for (int i = 0; i < 5; ++i)
            {
                itemController_Rewards[i].UpdateWidget(true, currentActivity.rewards[i], new EventDelegate(Reward_OnClick), currentActivity.rewards[i]);
                // Slots start half a width left of centre per extra reward: with 3 rewards and
                // rewardWidth 100, slots 0 to 2 sit at -100, 0 and 100, slots 3 and 4 at 200 and
                // 300; all five are updated and placed.
                itemController_Rewards[i].transform.localPosition =
                    new Vector3((rewardCount - 1) * 0.5f * -rewardWidth + i * rewardWidth, itemController_Rewards[i].transform.localPosition.y, 0);
            }
            label_Description.text = Text.Get(currentActivity.descriptionText);
            // ResetPosition brings the description scroll back to its start after the text
            // changes.
            scrollView_Description.ResetPosition();
		}
		else
		{
			sprite_ActivityBG.gameObject.SetActive(false);
		}

        // These three buttons read currentActivity whichever panel is shown above.
        sprite_RewardHint.gameObject.SetActive(currentActivity.rewardText != 0);
        sprite_Leaderboard.gameObject.SetActive(Data.Inst.leaderboardData.ContainsKey(currentActivity.leaderboardId));
        sprite_Tutorial.gameObject.SetActive(Data.Inst.tutorialData.ContainsKey(currentActivity.tutorialId));

        // Start is white only when an activity is selected and CheckInTime passes, gray otherwise;
        // Start_OnClick does not read this colour.
        sprite_Start.color = haveActivity && currentActivity.CheckInTime(Role.Inst.serverStartTime, Role.Inst.serverDateTime) ? Color.white : Color.gray;
    }

    public void Reward_OnClick()
    {
        UIItemHint.OpenRewardHint();
    }

    /// <summary>
    /// Tag rows carry an EActivityTag in triggerInfo; any other value, or the tag already shown, is
    /// ignored. A new tag resets currentIndex to -1 so UpdateUI picks the first red-dot or first
    /// activity.
    /// </summary>
    public void Tag_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is EActivityTag))
        {
            return;
        }
        if (currentTag == (EActivityTag)UIEventTrigger.current.triggerInfo)
        {
            return;
        }
        currentTag = (EActivityTag)UIEventTrigger.current.triggerInfo;
        currentIndex = -1;
        UpdateUI();
    }

    /// <summary>
    /// Activity rows carry their list index; a new selection repaints the detail panel and
    /// refreshes the rows to move the highlight, without rebuilding the lists.
    /// </summary>
    public void Activity_OnClick()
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
        if (currentIndex == (int)UIEventTrigger.current.triggerInfo)
        {
            return;
        }
        currentIndex = (int)UIEventTrigger.current.triggerInfo;
        UpdateInfo();
        scrollController_Activity.Refresh();
    }

    /// <summary>
    /// -1 makes UpdateInfo show the store panel and leaves no activity row highlighted.
    /// </summary>
    public void Store_OnClick()
    {
        currentIndex = -1;
        UpdateInfo();
        scrollController_Activity.Refresh();
    }

    public void ActivityStor_OnClick()
    {
        UIs.OpenUI<UIExchange>(UIExchange.EUIExchangeFunction.Tag1);
    }

    public void GuildStore_OnClick()
    {
        UIs.OpenUI<UIExchange>(UIExchange.EUIExchangeFunction.Tag2);
    }

    /// <summary>
    /// Sends a request only when the selected activity's leaderboardId exists in the leaderboard
    /// table; the packet holds just that id.
    /// </summary>
    public void Leaderboard_OnClick()
    {
		if(currentIndex < 0 || currentIndex >= activityList.Count)
		{
			return;
		}
		
		if(Data.Inst.activityData.ContainsKey(activityList[currentIndex]) == false)
		{
			return;
		}
		
		if(Data.Inst.leaderboardData.ContainsKey(Data.Inst.activityData[activityList[currentIndex]].leaderboardId) == false)
		{
			return;
		}
		
		// sendPacket is a static buffer on ClientSocket, so it is cleared before each request is
		// built.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(Data.Inst.activityData[activityList[currentIndex]].leaderboardId);
		ClientSocket.Send(19, 1, ClientSocket.sendPacket, false);
    }

    /// <summary>
    /// An activityId of 0 means the selected row; a nonzero value starts that activity directly,
    /// whatever is selected.
    /// </summary>
    public void Start_OnClick(ushort activityId = 0)
    {
        if (activityId == 0)
        {
            if (currentIndex < 0 || currentIndex >= activityList.Count)
            {
                return;
            }
            activityId = activityList[currentIndex];
        }

		SendStartActivity(activityId);
    }

    /// <summary>
    /// Presets the tag and clears the selection on the existing window instance so OnOpenUI's
    /// UpdateUI builds that tag's list; nothing happens when GetUI returns no instance.
    /// </summary>
    static public void OpenWithTag(EActivityTag tagKind)
    {
        UIActivity ui = UIs.GetUI<UIActivity>(); 
        if (!ui)
        {
            return;
        }
        ui.currentTag = tagKind;
        ui.currentIndex = -1;
        UIs.OpenUI<UIActivity>();
    }

    /// <summary>
    /// Unknown ids are dropped before the window is touched. OnOpenUI uses the stored id and
    /// autoStart to select and possibly start the activity; waitInTown opens through OpenTownUI
    /// instead of OpenUI.
    /// </summary>
    static public void OpenWithActivity(ushort activityId, bool autoStart = false, bool waitInTown = false)
    {
        if (!Data.Inst.activityData.ContainsKey(activityId))
        {
            return;
        }
        UIActivity ui = UIs.GetUI<UIActivity>();
        if (!ui)
        {
            return;
        }
        ui.activityId = activityId;
        ui.autoStart = autoStart;
        if (waitInTown)
        {
            UIs.OpenTownUI<UIActivity>();
        }
        else
        {
            UIs.OpenUI<UIActivity>();
        }
    }

    /// <summary>
    /// Maps each activity kind to its start request. Most kinds first run
    /// Activity.Inst.CheckActivity with showMessage set and return when it fails; kinds not listed
    /// send nothing.
    /// </summary>
    static public void SendStartActivity(ushort activityId)
    {
        if (!Data.Inst.activityData.ContainsKey(activityId))
        {
            return;
        }
        switch (Data.Inst.activityData[activityId].activityKind)
        {
            // These kinds share one request carrying only the activity id.
            case EActivity.Warrior:
            case EActivity.Ambush:
            case EActivity.BlackBoard:
            case EActivity.ThroughStage:
            case EActivity.PublicEnemy:
            case EActivity.CommonStage:
            case EActivity.BuddhaBecomeAttach:
            case EActivity.SingleTransport:
            case EActivity.EndlessTower:
            case EActivity.ArathiBasin:
            case EActivity.TreasureYang:
            case EActivity.InfernoTrial:
            case EActivity.PVPRoom:
            case EActivity.PVP33:
                {
                    List<TryItemData> itemDataList;
                    if (!Activity.Inst.CheckActivity(activityId, false, out itemDataList, showMessage:true))
                    {
                        return;
                    }
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(activityId);
                    ClientSocket.Send(20, 2, ClientSocket.sendPacket, waitForResponse: true);
                }
                break;
            // Same request as above, but the check also asks for bag space.
            case EActivity.TowerDefense:
                {
                    List<TryItemData> itemDataList;
                    if (!Activity.Inst.CheckActivity(activityId, false, out itemDataList, showMessage:true, checkBagSpace:true))
                    {
                        return;
                    }
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(activityId);
                    ClientSocket.Send(20, 2, ClientSocket.sendPacket, waitForResponse:true);
                }
                break;
            // Here CheckActivity gets true as its second argument, and the items it returns are
            // sent as a byte count, then bag index, item index, item id and item count per item,
            // then a trailing 0. The count is cast to byte.
            case EActivity.OXGame:
                {
                    List<TryItemData> itemDataList;
                    if (!Activity.Inst.CheckActivity(activityId, true, out itemDataList, showMessage:true))
                    {
                        return;
                    }
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(activityId);
                    ClientSocket.sendPacket.Add((byte)itemDataList.Count);
                    for (int i = 0; i < itemDataList.Count; ++i)
                    {
                        ClientSocket.sendPacket.Add(itemDataList[i].bagIndex);
                        ClientSocket.sendPacket.Add((byte)itemDataList[i].itemIndex);
                        ClientSocket.sendPacket.Add(itemDataList[i].itemId);
                        ClientSocket.sendPacket.Add(itemDataList[i].itemNum);
                    }
                    ClientSocket.sendPacket.Add(0);
                    ClientSocket.Send(20, 1, ClientSocket.sendPacket, waitForResponse:true);
					UIs.GetUI<UIActivity_OOXX>().mActivityID = activityId;
                }
                break;
            // Sends the id under its own request and records it on the feast window.
            case EActivity.Feast:
                {
                    List<TryItemData> itemDataList;
                    if (!Activity.Inst.CheckActivity(activityId, false, out itemDataList, showMessage: true))
                    {
                        return;
                    }
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(activityId);
                    ClientSocket.Send(22, 16, ClientSocket.sendPacket, waitForResponse: true);
                    UIs.GetUI<UIActivity_Feast>().mActivityID = activityId;
                }
                break;
            // The two lottery kinds send a byte picking the currency, 1 here and 2 below, instead
            // of the activity id; the draw window records the choice and the id.
            case EActivity.DrawLotsGold:
                {
                    List<TryItemData> itemDataList;
                    if (!Activity.Inst.CheckActivity(activityId, false, out itemDataList, showMessage: true))
                    {
                        return;
                    }
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add((byte)1); //金币
                    ClientSocket.Send(22, 23, ClientSocket.sendPacket, waitForResponse: true);
                    UIs.GetUI<UIActivity_DrawLots>().bGold = true;
                    UIs.GetUI<UIActivity_DrawLots>().mActivityID = activityId;
                }
                break;
            case EActivity.DrawLotsMoney:
                {
                    List<TryItemData> itemDataList;
                    if (!Activity.Inst.CheckActivity(activityId, false, out itemDataList, showMessage: true))
                    {
                        return;
                    }
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add((byte)2); //元宝
                    ClientSocket.Send(22, 23, ClientSocket.sendPacket, waitForResponse: true);
                    UIActivity_DrawLots instance = UIs.GetUI<UIActivity_DrawLots>();
                    if (instance != null)
                    {
                        instance.bGold = false;
                        instance.mActivityID = activityId;
                    }
                }
                break;
            // Sends the request only when the cup window exists, after giving it the id and the
            // MaxTimes type.
            case EActivity.DropCup:
                {
                    List<TryItemData> itemDataList;
                    if (!Activity.Inst.CheckActivity(activityId, false, out itemDataList, showMessage: true))
                    {
                        return;
                    }
                    UIActivity_DropCup instance = UIs.GetUI<UIActivity_DropCup>();
                    if (instance != null)
                    {
                        instance.SetActivityID(activityId, UIActivity_DropCup.DropCupType.MaxTimes);
                        ClientSocket.sendPacket.Clear();
                        ClientSocket.sendPacket.Add(activityId);
                        ClientSocket.Send(22, 1, ClientSocket.sendPacket, waitForResponse: true);
                    }
                }
                break;
            // PVP and HonorGift skip CheckActivity and send a request without the activity id.
            case EActivity.PVP:
                {
                    ClientSocket.Send(24, 1, true);
                }
                break;
			case EActivity.HonorGift:
			{
					ClientSocket.Send(20, 38, true);
			}
				break;
        }
    }

    /// <summary>
    /// Opens the selected activity's tutorial only when its tutorialId exists in the tutorial
    /// table.
    /// </summary>
    public void Tutorial_OnClick()
    {
        if (currentIndex < 0 || currentIndex >= activityList.Count)
        {
            return;
        }
        ushort activityId = activityList[currentIndex];
        ActivityData activityData;
        if (!Data.Inst.activityData.TryGetValue(activityId, out activityData))
        {
            return;
        }
        if (!Data.Inst.tutorialData.ContainsKey(activityData.tutorialId))
        {
            return;
        }
        UIs.OpenUI<UITutorial>(activityData.tutorialId);
    }

    /// <summary>
    /// A rewardText of 0 means the activity has no reward text, so nothing opens.
    /// </summary>
    public void RewardHint_OnClick()
    {
        if (currentIndex < 0 || currentIndex >= activityList.Count)
        {
            return;
        }
        ushort activityId = activityList[currentIndex];
        ActivityData activityData;
        if (!Data.Inst.activityData.TryGetValue(activityId, out activityData))
        {
            return;
        }
        if (activityData.rewardText == 0)
        {
            return;
        }
        UIs.OpenUI<UICheckBox>(Text.Get(38964), Text.Get(activityData.rewardText), Text.Get(38965)); 
    }

    /// <summary>
    /// With appActivityEndExit set and the stage tied to a known activity, closing asks the server
    /// for stage info instead of closing the window itself.
    /// </summary>
    public void Close_OnClick()
    {
        if (Role.Inst.appActivityEndExit && Data.Inst.activityData.ContainsKey(Stage.Inst.activityId))
        {
            Stage.Inst.SendRequestStageInfo();
        }
        else
        {
            UIs.CloseUI<UIActivity>();
        }
    }

    /// <summary>
    /// Callback for a UIMissMa dialog: Button1 reopens this window on the BlackBoard activity with
    /// autoStart; the dialog closes on every result.
    /// </summary>
    static public void BlackboardCallback(UIMissMa.EResult result)
    {
        switch (result)
        {
            case UIMissMa.EResult.Button1:
                OpenWithActivity(Activity.Inst.GetActivityId(EActivity.BlackBoard), true);
                break;
        }
        UIs.CloseUI<UIMissMa>();
    }
}

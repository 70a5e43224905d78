/// <summary>
/// Shows a scrolling list of activity guide entries, each with a name, a description, three reward
/// widgets and a go button, and turns a go click into opening the screen or running the action the
/// entry names. OnLoadComplete assigns the scroll controller's two callbacks and then initializes
/// it. The init callback caches each pooled cell's child widgets in guideItems. The update callback
/// fills one cell from Singleton&lt;Data&gt;.Inst.activityItemData by data index and stores that
/// index on the cell's go trigger. GoUI_OnClick reads the index back, checks it again and passes
/// the entry to OpenActivityUI, which checks the function restriction before dispatching on
/// openUIId.
/// </summary>
public class UIActivityItemGuide : UIController
{    
    public UIScrollController scrollController;

    public struct GuideItem
    {
        public UILabel label_Name;
        public UILabel label_Content;
        public UIItemController itemWidget_Reward_1;
        public UIItemController itemWidget_Reward_2;
        public UIItemController itemWidget_Reward_3;
        public UILabel label_Go;
        public UIEventTrigger eventTrigger_Go;
        public UISprite sprite_Go;
    }
    /// <summary>
    /// Widget references for each pooled cell, indexed by line and item position as the scroll
    /// controller reports them; they are filled only in ScrollController_OnInit, so the array is
    /// null until that callback has run.
    /// </summary>
    GuideItem[,] guideItems;

    private void ScrollController_OnInit(UnityEngine.GameObject[,] items)
    {
        // Sized to the grid of pooled objects passed in; for a 6 by 1 grid, line indexes 0 to 5
        // and item index 0 are the valid cell positions in the update callback.
        guideItems = new GuideItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                guideItems[i, j] = new GuideItem();

                guideItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                guideItems[i, j].label_Content = items[i, j].transform.FindChild("Label_Content").GetComponent<UILabel>();

                guideItems[i, j].itemWidget_Reward_1 = items[i, j].transform.FindChild("ItemWidget_Reward_1").GetComponent<UIItemController>();
                guideItems[i, j].itemWidget_Reward_2 = items[i, j].transform.FindChild("ItemWidget_Reward_2").GetComponent<UIItemController>();
                guideItems[i, j].itemWidget_Reward_3 = items[i, j].transform.FindChild("ItemWidget_Reward_3").GetComponent<UIItemController>();
                guideItems[i, j].label_Go = items[i, j].transform.FindChild("Label_Go").GetComponent<UILabel>();
                // The trigger and the sprite both come from the Sprite_Go child; the trigger is
                // what carries the data index to GoUI_OnClick.
                guideItems[i, j].eventTrigger_Go = items[i, j].transform.FindChild("Sprite_Go").GetComponent<UIEventTrigger>();
                guideItems[i, j].sprite_Go = items[i, j].transform.FindChild("Sprite_Go").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Fills the cell at [lineIndex, itemIndex] with entry dataIndex; an index outside
    /// activityItemData returns false and leaves the cell untouched, and itemPosition is not used.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, UnityEngine.Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= Singleton<Data>.Inst.activityItemData.Length)
        {
            return false;
        }

        ActivityItemGuideData data = Singleton<Data>.Inst.activityItemData[dataIndex];
        // Each entry holds three reward column groups (kind, param1, param2); they are packed into
        // RewardData so each widget gets the same object both as its display data and as its click
        // argument.
        RewardData[] rewardData = new RewardData[3];
        rewardData[0] = new RewardData((EReward)data.reward1, data.reward1param1, data.reward1param2);
        rewardData[1] = new RewardData((EReward)data.reward2, data.reward2param1, data.reward2param2);
        rewardData[2] = new RewardData((EReward)data.reward3, data.reward3param1, data.reward3param2);

        guideItems[lineIndex, itemIndex].label_Name.text = string.Format(Text.Get(data.nameStrId));
        guideItems[lineIndex, itemIndex].label_Content.text = string.Format(Text.Get(data.contentStrId));

        // Each reward widget gets a click handler that opens the reward hint, and the same
        // RewardData is passed again as the last argument.
        guideItems[lineIndex, itemIndex].itemWidget_Reward_1.UpdateWidget(true,
            rewardData[0],
            new EventDelegate(Reward_OnClick),
            rewardData[0]);

        guideItems[lineIndex, itemIndex].itemWidget_Reward_2.UpdateWidget(true,
            rewardData[1],
            new EventDelegate(Reward_OnClick),
            rewardData[1]);

        guideItems[lineIndex, itemIndex].itemWidget_Reward_3.UpdateWidget(true,
            rewardData[2],
            new EventDelegate(Reward_OnClick),
            rewardData[2]);

        // The data index, not the cell position, is stored, so a click still finds the right entry
        // after the cell is recycled for another row.
        guideItems[lineIndex, itemIndex].eventTrigger_Go.triggerInfo = dataIndex;
        return true;
    }

    public void Reward_OnClick()
    {
        UIItemHint.OpenRewardHint();
    }

    protected override void OnLoadComplete()
    {
        // Both callbacks are assigned before Initialize, so they are in place when the controller
        // starts; the update callback writes into the guideItems that the init callback builds.
        scrollController.OnInitializeEnd = new DragItemControllerInitEnd(ScrollController_OnInit);
        scrollController.OnItemUpdate = new DragItemUpdateProc(ScrollController_OnUpdate);
        scrollController.Initialize();

        scrollController.UpdateTo(0, 0);
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// Each guard returns silently: no current trigger, no info, info that is not an int, or an
    /// index the data table does not cover.
    /// </summary>
    public void GoUI_OnClick()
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

        int refId = (int)UIEventTrigger.current.triggerInfo;
        if (refId < 0 || refId >= Singleton<Data>.Inst.activityItemData.Length)
        {
            return;
        }

        ActivityItemGuideData activityData = Singleton<Data>.Inst.activityItemData[refId];
        OpenActivityUI(activityData);
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIActivityItemGuide>();
    }

    /// <summary>
    /// If CheckFunctionRestrict returns true for the entry's condition, a centered message is shown
    /// and nothing opens; otherwise openUIId picks the target.
    /// </summary>
    private void OpenActivityUI(ActivityItemGuideData data)
    {
        // Looked up once here because cases 3, 17, 18 and 19 switch its tab; when it is null or
        // destroyed, Unity's bool conversion is false and those cases do nothing.
        UIMission missionUI = UIs.GetUI<UIMission>();
        FunctionUIData funData = new FunctionUIData();
        funData.conditionKind = (EFunctionUICondition)data.conditionKind;
        funData.conditionValue = data.conditionValue;

        if (Singleton<Role>.Inst.CheckFunctionRestrict(funData))
        {
            string msg = string.Empty;
            // A level condition puts the required value into the message; a main-mission condition
            // puts in the mission's name, but only when that id is found in missionData.
            if (funData.conditionKind == EFunctionUICondition.Level)
            {
                msg = string.Format(Text.Get(52553), funData.conditionValue);
            }
            else if (funData.conditionKind == EFunctionUICondition.MainMissionId)
            {
                MissionData missionData = new MissionData();
                if (Singleton<Data>.Inst.missionData.TryGetValue(funData.conditionValue, out missionData))
                {
                    msg = string.Format(Text.Get(52554), Text.Get(missionData.name));
                }
            }
            // Falls back to a generic message when neither condition kind matched or the mission
            // id was not found, so a message is shown before the return in every case.
            if (msg.Equals(string.Empty))
            {
                UIs.AddCenterMessage(string.Format(Text.Get(38579)));
            }
            else
            {
                UIs.AddCenterMessage(msg);
            }
            return;
        }

        // An openUIId with no matching case does nothing; 0 only shows a message.
        switch (data.openUIId)
        {
            case 0:
                UIs.AddCenterMessage(Text.Get(52550));
                break;
            case 1:
                {
                    StageData stageData;
                    // subParams is used as a stage id: a known stage opens its start screen with
                    // that stage's town, puzzle and difficulty, and an unknown one opens the
                    // general puzzle screen.
                    if (Singleton<Data>.Inst.stageData.TryGetValue(data.subParams, out stageData))
                    {
                        UIs.OpenUI<UIStageStart>(stageData.townId, stageData.puzzleId, stageData.difficulty);
                    }
                    else
                    {
                        UIs.OpenUI<UIPuzzle>();
                    }
                    break;
                }
            case 2:
                {
                    UIs.OpenUI<UIDungeon>();
                    break;
                }
            case 3:
                {
                    // Switches the mission screen's tab first, then opens the screen only if it is
                    // not already visible.
                    if (missionUI)
                    {
                        missionUI.DailyTag_OnClick();
                        if (!missionUI.isVisible)
                        {
                            UIs.OpenUI<UIMission>();
                        }
                    }
                    break;
                }
            case 4:
                UIs.OpenUI<UILoginAward>();
                break;
            case 5:
                UIActivity.OpenWithTag(EActivityTag.Fun);
                break;
            case 6:
                UIActivity.OpenWithTag(EActivityTag.Daily);
                break;
            case 7:
                UIActivity.OpenWithTag(EActivityTag.Limit);
                break;
            case 8:
                UIs.OpenUI<UIInn>(UIInn.eTab.Inn);
                break;
            case 9:
                UIs.OpenUI<UIInn>(UIInn.eTab.Illustrated);
                break;
            case 10:
                Singleton<Role>.Inst.EatCookie();
                break;
            case 11:
                UIs.OpenUI<UIGuild>(UIGuild.eTab.Activity, EGuildActivityTabKind.Location);
                break;
            case 12:
                UIs.OpenUI<UILoginAward>(UILoginAward.eTab.MoneyTree);
                break;
            case 13:
                UIs.OpenUI<UIStore>(UIStore.EUIStoreFunction.Tag4);
                break;
            case 14:
                Singleton<Role>.Inst.buyEnergyShowDetail = true;
                Singleton<Role>.Inst.BuyEnergy(UICheckBox.ECheckResult.False, false, false);
                break;
            case 15:
                {
                    UIs.OpenUI<UIGuild>(UIGuild.eTab.Guild);
                    break;
                }
            case 16:
                {
                    UIs.OpenUI<UIGuild>(UIGuild.eTab.Activity, EGuildActivityTabKind.Money);
                    break;
                }
            case 17:
                {
                    if (missionUI)
                    {
                        missionUI.ActivityTag_OnClick();
                        if (!missionUI.isVisible)
                        {
                            UIs.OpenUI<UIMission>();
                        }
                    }
                    break;
                }
            case 18:
                {
                    if (missionUI)
                    {
                        missionUI.EventTag_OnClick();
                        if (!missionUI.isVisible)
                        {
                            UIs.OpenUI<UIMission>();
                        }
                    }
                    break;
                }
            case 19:
                {
                    if (missionUI)
                    {
                        missionUI.GuildTag_OnClick();
                        if (!missionUI.isVisible)
                        {
                            UIs.OpenUI<UIMission>();
                        }
                    }
                    break;
                }
            case 20:
                UIActivity.OpenWithTag(EActivityTag.Guild);
                break;
            case 21:
                UIs.OpenUI<UILoginAward>(UILoginAward.eTab.Month);
                break;
            case 22:
                UIActivity.OpenWithTag(EActivityTag.Resource);
                break;
            case 23:
                UIs.OpenUI<UILoginAward>(UILoginAward.eTab.Continuous);
                break;
            case 24:
                UIs.OpenUI<UILoginAward>(UILoginAward.eTab.Activity);
                break;
            case 25:
                // The cast to byte is unchecked, so only the low eight bits of subParams reach
                // UIExchange; for example, 260 becomes 4.
                UIs.OpenUI<UIExchange>((byte)data.subParams);
                break;
        }
    }
}

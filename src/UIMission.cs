/*
 * Drives a four-tab mission screen (Daily, Guild, Event, Activity), keeping the selected tab in
 * currentFunction and its visible entries in missionList. UpdateUI rebuilds missionList, recolours
 * the tabs and header, then redraws one of two scroll controllers, whose update callbacks read
 * missionList by dataIndex to fill cached row widgets. Daily, Guild and Activity entries are boxed
 * Byte save indices, while Event entries are boxed UInt16 mission ids, and every cast in the row,
 * sort and click code depends on that split. Row buttons carry a missionList entry in triggerInfo,
 * and the click handlers read it back to open UICheckBox confirmations, whose callbacks send
 * packets or mall consume requests. OnLoadComplete must run before any redraw, because the row
 * caches are only filled by the controllers' initialize callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 每日任务限定是主线剧情完成步兵学校之后

public class UIMission : UIController
{
    /// <summary>
    /// Tab sprite and label pairs, recoloured in UpdateUI so that only the selected and unlocked
    /// tab uses the "choose" colours.
    /// </summary>
    public UISprite sprite_DailyTag;
    public UILabel label_DailyTag;
    public UISprite sprite_GuildTag;
    public UILabel label_GuildTag;
    public UISprite sprite_EventTag;
    public UILabel label_EventTag;
    public UISprite sprite_ActivityTag;
    public UILabel label_ActivityTag;

    /// <summary>
    /// Red dots for the four tabs, switched only by UpdateRedDot from the Mission singleton's own
    /// checks.
    /// </summary>
    public UISprite sprite_DailyRedDot;
    public UISprite sprite_GuildRedDot;
    public UISprite sprite_EventRedDot;
    public UISprite sprite_ActivityRedDot;

    /// <summary>
    /// Header widgets for the list tabs; UpdateUI uses sprite_TitleBG's active state to decide
    /// whether scrollController gets redrawn.
    /// </summary>
    public UISprite sprite_TitleBG;
    public UILabel label_Done;
    public UISprite sprite_ResetDone;
    public UILabel label_RefreshChance;
    public UISprite sprite_Refresh;

    /// <summary>
    /// panel_HaveGuild is shown on the Guild tab when the player has no guild; label_NoMission is
    /// switched on only when the Event list comes out empty.
    /// </summary>
    public UIPanel panel_HaveGuild;
    public UILabel label_NoMission;

    /// <summary>
    /// Activity-only widgets: the achieved count label, the overall bar and the chest sprites
    /// placed along sprite_progress.
    /// </summary>
    public UISprite sprite_ActivityBG;
    public UILabel label_ActivityDone;
    public UIProgressBar progressBar_Activity;
    /// <summary>
    /// Six chest sprites; chest i pairs with ActivityRewardRequire[i], ActivityReward[i] and flag
    /// bit i + 1 of activityRewardFlag, and OnLoadComplete stores i in its trigger.
    /// </summary>
    public UISprite[] sprite_ActivityReward = new UISprite[6];
    public UISprite sprite_progress;

    /// <summary>
    /// The controller for the Daily, Guild and Event lists; missionItems mirrors its GameObject
    /// grid as [line, item] and is indexed the same way in ScrollController_OnUpdate.
    /// </summary>
    public UIScrollController scrollController;
    private MissionItem[,] missionItems;
    public UIScrollController scrollController_Activity;
    private MissionItem[,] activityItems;

    /// <summary>
    /// Activity totals needed to open each chest, in ascending order; the last value, 200, is the
    /// full scale for the bar and the chest positions, so a 40 requirement sits at 40 / 200 = 20%
    /// of the bar.
    /// </summary>
    public static readonly byte[] ActivityRewardRequire = new byte[] { 15, 40, 70, 110, 150, 200 };
    /// <summary>
    /// Lucky bag ids looked up in luckyBagData to preview a chest's contents when the player clicks
    /// it before reaching its requirement.
    /// </summary>
    public static readonly ushort[] ActivityReward = new ushort[] { 12001, 12002, 12003, 12004, 12005, 12153 };

    // Varible
    private EMission currentFunction = EMission.Activity;    // 目前选择的功能UI
    /// <summary>
    /// Holds boxed Byte save indices for Daily, Guild and Activity, and boxed UInt16 mission ids
    /// for Event. Unboxing an entry as the other type throws InvalidCastException, so the tab and
    /// the list contents must always change together, as UpdateUI does.
    /// </summary>
    private List<System.Object> missionList = new List<System.Object>();   // 目前选择的功能UI 所有任务

    /// <summary>
    /// Cached widget references for one scroll cell, so redraws avoid FindChild. The Activity grid
    /// never fills sprite_DoneCash or sprite_Go, and the Activity update never reads them.
    /// </summary>
    class MissionItem
    {
        public UILabel label_Name;
        public UILabel label_Content;
        public UILabel label_Progress;
        public UIProgressBar progressBar;
        public UIItemController itemWidget_Reward_1;
        public UIItemController itemWidget_Reward_2;
        public UILabel label_Reward;
        public UISprite sprite_DoneCash;
        public UILabel label_Done;
        public UILabel label_Go;
        public UIEventTrigger eventTrigger_Done;
        public UIEventTrigger eventTrigger_Go;
        public UISprite sprite_Go;
    }

    // Behaviour
    void ScrollController_OnInit(GameObject[,] items)
    {
        // Called when scrollController finishes initializing, and sized to its grid. Each cell
        // must have children with exactly these names; a missing one makes FindChild return null
        // and the following GetComponent call throws.
        missionItems = new MissionItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                missionItems[i, j] = new MissionItem();

                missionItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                missionItems[i, j].label_Content = items[i, j].transform.FindChild("Label_Content").GetComponent<UILabel>();
                missionItems[i, j].label_Progress = items[i, j].transform.FindChild("Label_Progress").GetComponent<UILabel>();
                missionItems[i, j].progressBar = items[i, j].transform.FindChild("ProgressBar").GetComponent<UIProgressBar>();
                missionItems[i, j].itemWidget_Reward_1 = items[i, j].transform.FindChild("ItemWidget_Reward_1").GetComponent<UIItemController>();
                missionItems[i, j].itemWidget_Reward_2 = items[i, j].transform.FindChild("ItemWidget_Reward_2").GetComponent<UIItemController>();
                missionItems[i, j].label_Reward = items[i, j].transform.FindChild("Label_Reward").GetComponent<UILabel>();
                missionItems[i, j].sprite_DoneCash = items[i, j].transform.FindChild("Sprite_DoneCash").GetComponent<UISprite>();
                missionItems[i, j].label_Done = items[i, j].transform.FindChild("Label_Done").GetComponent<UILabel>();
                missionItems[i, j].eventTrigger_Done = items[i, j].transform.FindChild("Sprite_Done").GetComponent<UIEventTrigger>();
                missionItems[i, j].label_Go = items[i, j].transform.FindChild("Label_Go").GetComponent<UILabel>();
                // Sprite_Go supplies both the click trigger and the sprite that gets recoloured
                // and reskinned per state.
                missionItems[i, j].eventTrigger_Go = items[i, j].transform.FindChild("Sprite_Go").GetComponent<UIEventTrigger>();
                missionItems[i, j].sprite_Go = items[i, j].transform.FindChild("Sprite_Go").GetComponent<UISprite>();
            }
        }
    }
    /// <summary>
    /// Fills one visible cell of the Daily, Guild or Event list from missionList[dataIndex]. It
    /// resolves the save data, reads the static MissionData, works out display rewards and the
    /// target count, then sets the progress and the Done and Go buttons. It returns false for any
    /// row it cannot fill.
    /// </summary>
    bool ScrollController_OnUpdate(Int32 dataIndex, Int32 lineIndex, Int32 itemIndex, Vector3 itemPosition)
    {
        // The controller may ask for indices past the list end, for example when fewer entries
        // than cells exist.
        if (dataIndex < 0 || dataIndex >= missionList.Count) return false;

        // 任务接取或限时领取
        String btnMission_String = String.Empty;

        // Both of these are assigned in every case that falls through to the shared code below;
        // the default case returns first.
        Byte saveIndex;
        MissionSaveData missionSaveData;
        switch (currentFunction)
        {
            case EMission.Daily:
                {
                    // Daily entries are save indices, so the saved mission is read directly.
                    saveIndex = (Byte)missionList[dataIndex];
                    missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, saveIndex);

                    // The Done label sits at 265 on Daily and Guild rows and at 250 on Event rows.
                    missionItems[lineIndex, itemIndex].label_Done.transform.localPosition = new Vector3(265, 0, 0);
                    btnMission_String = Text.Get(Text.Key.Daily_Receive);
                }
                break;
            case EMission.Guild:
                {
                    // Guild entries are save indices, handled the same way as Daily.
                    saveIndex = (Byte)missionList[dataIndex];
                    missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, saveIndex);

                    missionItems[lineIndex, itemIndex].label_Done.transform.localPosition = new Vector3(265, 0, 0);
                    btnMission_String = Text.Get(Text.Key.Guild_Receive);
                }
                break;
            case EMission.Event:
                {
                    // Event entries are mission ids. A save index of 0 is taken to mean the
                    // mission is not held yet, and the row then renders from a placeholder built
                    // from the id, UInt16.MaxValue and 0.
                    UInt16 missionId = (UInt16)missionList[dataIndex];
                    saveIndex = Singleton<Mission>.Inst.GetMissionIndex(currentFunction, missionId);
                    if (saveIndex == 0)
                        missionSaveData = new MissionSaveData(missionId, UInt16.MaxValue, 0);
                    else
                        missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, saveIndex);

                    missionItems[lineIndex, itemIndex].label_Done.transform.localPosition = new Vector3(250, 0, 0);
                    btnMission_String = Text.Get(Text.Key.Common_Button_Receive);
                }
                break;
            // Activity rows are drawn by ScrollController_Activity_OnUpdate on the other
            // controller.
            default:
                return false;
        }

        // Saved missions whose id is missing from the static table are not drawn.
        if (!Singleton<Data>.Inst.missionData.ContainsKey(missionSaveData.Id)) return false;
        MissionData missionData = Singleton<Data>.Inst.missionData[missionSaveData.Id];

        Int32 required = 0;

        // Rwards
        RewardData[] rewardDatas = new RewardData[2];
        // Only the first two configured rewards are shown, so every mission's rewards array needs
        // at least two entries.
        rewardDatas[0] = missionData.rewards[0];
        rewardDatas[1] = missionData.rewards[1];

        switch (missionData.contentKind)
        {
            case EMissionContent.Stage:
                {
                    // Get Data
                    StageData stageData;
                    // Event missions take the stage id from contentParameters[0], while Daily and
                    // Guild missions use the save data's parameter. An unknown stage leaves the
                    // row undrawn.
                    if (!Singleton<Data>.Inst.stageData.TryGetValue(currentFunction == EMission.Event ? missionData.contentParameters[0] : (UInt16)missionSaveData.parameter, out stageData)) return false;

                    // Setting
                    missionItems[lineIndex, itemIndex].label_Name.text = String.Format(Text.Get(missionData.name), Text.Get(stageData.name));
                    missionItems[lineIndex, itemIndex].label_Content.text = String.Format(Text.Get(missionData.description), Text.Get(stageData.name));

                    // Reward
                    switch (currentFunction)
                    {
                        case EMission.Daily:
                            {
                                // The level row's dailyMissionReward, or 0 when the level has no
                                // row, is passed into the first reward's formula; difficulties not
                                // listed keep the configured amounts.
                                Int32 dailyMContentReward = Singleton<Data>.Inst.lvData.ContainsKey(Singleton<Role>.Inst.roleData.level) ? Singleton<Data>.Inst.lvData[Singleton<Role>.Inst.roleData.level].dailyMissionReward : 0;
                                switch (stageData.difficulty)
                                {
                                    case EStageDifficulty.Normal:
                                        rewardDatas[0].parameters[1] = (UInt32)Function.GetFormulaResult(20045, dailyMContentReward);
                                        rewardDatas[1].parameters[1] = (UInt32)Function.GetFormulaResult(20058);
                                        break;
                                    case EStageDifficulty.Nightmare:
                                        rewardDatas[0].parameters[1] = (UInt32)Function.GetFormulaResult(20046, dailyMContentReward);
                                        rewardDatas[1].parameters[1] = (UInt32)Function.GetFormulaResult(20056);
                                        break;
                                    case EStageDifficulty.Hell:
                                        rewardDatas[0].parameters[1] = (UInt32)Function.GetFormulaResult(20047, dailyMContentReward);
                                        rewardDatas[1].parameters[1] = (UInt32)Function.GetFormulaResult(20057);
                                        break;
                                }
                            }
                            break;
                        case EMission.Guild:
                            {
                                // Guild Quest stages pick a formula pair by difficulty, while
                                // Dungeon stages use one pair for every difficulty. Other stage
                                // kinds keep the configured amounts; the level value comes from
                                // guildMissionDevelope, with 0 when there is no row.
                                Int32 dailyGContentReward = Singleton<Data>.Inst.lvData.ContainsKey(Singleton<Role>.Inst.roleData.level) ? Singleton<Data>.Inst.lvData[Singleton<Role>.Inst.roleData.level].guildMissionDevelope : 0;
                                switch (stageData.kind)
                                {
                                    case EStage.Quest:
                                        switch (stageData.difficulty)
                                        {
                                            case EStageDifficulty.Normal:
                                                rewardDatas[0].parameters[1] = (UInt32)Function.GetFormulaResult(20048, dailyGContentReward);
                                                rewardDatas[1].parameters[1] = (UInt32)Function.GetFormulaResult(20041);
                                                break;
                                            case EStageDifficulty.Nightmare:
                                                rewardDatas[0].parameters[1] = (UInt32)Function.GetFormulaResult(20049, dailyGContentReward);
                                                rewardDatas[1].parameters[1] = (UInt32)Function.GetFormulaResult(20042);
                                                break;
                                            case EStageDifficulty.Hell:
                                                rewardDatas[0].parameters[1] = (UInt32)Function.GetFormulaResult(20050, dailyGContentReward);
                                                rewardDatas[1].parameters[1] = (UInt32)Function.GetFormulaResult(20043);
                                                break;
                                        }
                                        break;
                                    case EStage.Dungeon:
                                        rewardDatas[0].parameters[1] = (UInt32)Function.GetFormulaResult(20051, dailyGContentReward);
                                        rewardDatas[1].parameters[1] = (UInt32)Function.GetFormulaResult(20044);
                                        break;
                                }
                            }
                            break;
                    }
                }
                break;
            default:
                {
                    // Non-stage missions show their text with no template arguments.
                    missionItems[lineIndex, itemIndex].label_Name.text = Text.Get(missionData.name);
                    missionItems[lineIndex, itemIndex].label_Content.text = Text.Get(missionData.description);
                }
                break;
        }

        // Content
        required = 0;
        // The target count is read from a different contentParameters slot for each content kind.
        // Kinds without a slot keep 0, which hides the progress widgets; for example, Farm with
        // contentParameters[2] = 30 yields 30.
        switch (missionData.contentKind)
        {
            case EMissionContent.Dialog:
                break;
            case EMissionContent.Stage:
                required = missionData.contentParameters[1]; break;
            case EMissionContent.Activity:
                break;
            case EMissionContent.Farm:
                required = missionData.contentParameters[2]; break;
            case EMissionContent.UseGem:
                break;
            case EMissionContent.EnhanceGem:
                required = missionData.contentParameters[0]; break;
            case EMissionContent.TownAchieve:
                required = missionData.contentParameters[1]; break;
            case EMissionContent.StageAchieve:
                break;
            case EMissionContent.UISell:
                required = missionData.contentParameters[1]; break;
            case EMissionContent.ActivityWin:
                required = missionData.contentParameters[1]; break;
        }

        // Paying to finish a mission is offered only when the mission allows it and the player's
        // VIP row exists with missionDoneEnable set. This drives the cash sprite, and on Daily and
        // Guild it also decides whether the Done button shows at all.
        Boolean sellDone = missionData.canDone && Singleton<Data>.Inst.vipData.ContainsKey((UInt16)Singleton<Role>.Inst.roleData.vip) && Singleton<Data>.Inst.vipData[(UInt16)Singleton<Role>.Inst.roleData.vip].missionDoneEnable;

        // Progress
        missionItems[lineIndex, itemIndex].label_Progress.gameObject.SetActive(required > 1);
        missionItems[lineIndex, itemIndex].progressBar.gameObject.SetActive(required > 1);
        // Progress only shows when the target is above 1, and a mission in state None shows 0
        // whatever its saved progress. For example, progress 3 of 5 gives "3/5" and a bar value of
        // 0.6.
        if (required > 1)
        {
            missionItems[lineIndex, itemIndex].label_Progress.text = String.Format("{0}/{1}", (EMissionState)missionSaveData.state == EMissionState.None ? 0 : missionSaveData.progress, required);
            missionItems[lineIndex, itemIndex].progressBar.value = (EMissionState)missionSaveData.state == EMissionState.None ? 0 : (Single)missionSaveData.progress / required;
        }

        // Rewards
        missionItems[lineIndex, itemIndex].itemWidget_Reward_1.UpdateWidget(true, rewardDatas[0], new EventDelegate(Reward_OnClick), rewardDatas[0]);
        // Both reward widgets open the same hint on click; label_Reward is hidden here because
        // only Activity rows use it.
        missionItems[lineIndex, itemIndex].itemWidget_Reward_2.UpdateWidget(true, rewardDatas[1], new EventDelegate(Reward_OnClick), rewardDatas[1]);
        missionItems[lineIndex, itemIndex].label_Reward.gameObject.SetActive(false);

        // Check Button
        missionItems[lineIndex, itemIndex].sprite_DoneCash.gameObject.SetActive(sellDone);

        // Sell接取按钮颜色
        missionItems[lineIndex, itemIndex].sprite_DoneCash.color = missionSaveData.state.In(EMissionState.Doing) ? Color.white : Color.gray;
        // Mission接取按钮颜色和显示
        missionItems[lineIndex, itemIndex].eventTrigger_Done.gameObject.SetActive(currentFunction == EMission.Event || sellDone);
        missionItems[lineIndex, itemIndex].eventTrigger_Done.GetComponent<UISprite>().color = missionSaveData.state.In(EMissionState.Doing) ? Color.white : Color.gray;
        // The Done trigger carries the list entry only while the mission is Doing; otherwise it is
        // null, and MissionDone_OnClick returns at its null check.
        missionItems[lineIndex, itemIndex].eventTrigger_Done.triggerInfo = missionSaveData.state == EMissionState.Doing ? missionList[dataIndex] : null;
        // Mission接取Label显示
        missionItems[lineIndex, itemIndex].label_Done.gameObject.SetActive(currentFunction == EMission.Event || sellDone);
        // This button text was chosen per tab in the first switch.
        missionItems[lineIndex, itemIndex].label_Done.text = btnMission_String;


        // 前往按钮颜色
        Color go_Color = Color.white;
        if (currentFunction == EMission.Event)
        {
            // An Event row's Go button turns gray once the event's completion flag is set, reading
            // the daily or the permanent flag set according to isDailyFlag.
            go_Color = !(missionData.isDailyFlag ? Function.GetFlag(Singleton<Mission>.Inst.eventDailyFlag, (Int32)missionData.flagId) : Function.GetFlag(Singleton<Mission>.Inst.eventForeverFlag, (Int32)missionData.flagId)) ? Color.white : Color.gray;
        }
        else
        {
            // Daily and Guild rows keep Go active in None and Doing and gray it otherwise.
            go_Color = missionSaveData.state.In(EMissionState.None, EMissionState.Doing) ? Color.white : Color.gray;
        }
        // The Go trigger gets the list entry only when the colour stayed white, so gray Go buttons
        // do nothing when clicked.
        missionItems[lineIndex, itemIndex].sprite_Go.color = go_Color;
        // Mission前往按钮图
        missionItems[lineIndex, itemIndex].sprite_Go.spriteName = missionSaveData.state == EMissionState.Doing ? "common_but4" : "common_but";
        // Mission前往按钮
        missionItems[lineIndex, itemIndex].eventTrigger_Go.triggerInfo = go_Color == Color.white ? missionList[dataIndex] : null;

        // The Go label text follows the save state: go, doing or over.
        switch (missionSaveData.state)
        {
            case EMissionState.None:
                missionItems[lineIndex, itemIndex].label_Go.text = Text.Get(Text.Key.Common_Button_Go);
                break;
            case EMissionState.Doing:
                missionItems[lineIndex, itemIndex].label_Go.text = Text.Get(Text.Key.Common_Button_Doing);
                break;
            case EMissionState.Done:
                missionItems[lineIndex, itemIndex].label_Go.text = Text.Get(Text.Key.Daily_Over);
                break;
        }

        return true;
    }

    /// <summary>
    /// Same caching as ScrollController_OnInit, but for the Activity controller's grid; these cells
    /// have no cash sprite and no separate Go sprite.
    /// </summary>
    void ScrollController_Activity_OnInit(GameObject[,] items)
    {
        activityItems = new MissionItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                activityItems[i, j] = new MissionItem();

                activityItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                activityItems[i, j].label_Content = items[i, j].transform.FindChild("Label_Content").GetComponent<UILabel>();
                activityItems[i, j].label_Progress = items[i, j].transform.FindChild("Label_Progress").GetComponent<UILabel>();
                activityItems[i, j].progressBar = items[i, j].transform.FindChild("ProgressBar").GetComponent<UIProgressBar>();
                activityItems[i, j].itemWidget_Reward_1 = items[i, j].transform.FindChild("ItemWidget_Reward_1").GetComponent<UIItemController>();
                activityItems[i, j].itemWidget_Reward_2 = items[i, j].transform.FindChild("ItemWidget_Reward_2").GetComponent<UIItemController>();
                activityItems[i, j].label_Reward = items[i, j].transform.FindChild("Label_Reward").GetComponent<UILabel>();
                activityItems[i, j].label_Done = items[i, j].transform.FindChild("Label_Done").GetComponent<UILabel>();
                activityItems[i, j].eventTrigger_Done = items[i, j].transform.FindChild("Sprite_Done").GetComponent<UIEventTrigger>();
                activityItems[i, j].label_Go = items[i, j].transform.FindChild("Label_Go").GetComponent<UILabel>();
                activityItems[i, j].eventTrigger_Go = items[i, j].transform.FindChild("Sprite_Go").GetComponent<UIEventTrigger>();
            }
        }
    }
    /// <summary>
    /// Fills one Activity row, where missionList holds Byte save indices; any other tab returns
    /// false.
    /// </summary>
    bool ScrollController_Activity_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= missionList.Count) return false;

        // The unboxing cast to byte assumes UpdateUI built the list for a tab that stores save
        // indices.
        MissionSaveData missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, (byte)missionList[dataIndex]);
        if (!Singleton<Data>.Inst.missionData.ContainsKey(missionSaveData.Id)) return false;

        MissionData missionData = Singleton<Data>.Inst.missionData[missionSaveData.Id];

        Int32 required = 0;
        switch (currentFunction)
        {
            case EMission.Activity:
                {
                    activityItems[lineIndex, itemIndex].label_Name.text = Text.Get(missionData.name);
                    activityItems[lineIndex, itemIndex].label_Content.text = Text.Get(missionData.description);
                    // The Activity target is contentParameters[0], the same value the progress
                    // text and bar divide by.
                    required = missionData.contentParameters[0];
                }
                break;
            default: return false;
        }

        // Progress
        activityItems[lineIndex, itemIndex].label_Progress.text = String.Format("{0}/{1}", Mathf.Min(missionSaveData.progress, missionData.contentParameters[0]), missionData.contentParameters[0]);
        // The label clamps the shown progress to the target, but the bar uses the raw ratio, so
        // progress 7 of 5 reads "5/5" with a ratio of 1.4. This is float division, so a zero
        // target gives an infinite or NaN value rather than throwing.
        activityItems[lineIndex, itemIndex].progressBar.value = (Single)missionSaveData.progress / missionData.contentParameters[0];

        // Rewards
        activityItems[lineIndex, itemIndex].itemWidget_Reward_1.gameObject.SetActive(false);
        // Activity rows swap both item widgets for a text reward label.
        activityItems[lineIndex, itemIndex].itemWidget_Reward_2.gameObject.SetActive(false);
        activityItems[lineIndex, itemIndex].label_Reward.gameObject.SetActive(true);

        // activeSelf was just set to true, so this text is always written.
        if (activityItems[lineIndex, itemIndex].label_Reward.gameObject.activeSelf)
            activityItems[lineIndex, itemIndex].label_Reward.text = Text.Get(Text.Key.Common_Button_Sure) + "+" + missionData.rewards[0].parameters[1];

        // Activity rows have no Done button. Go stays visible only while progress is below the
        // target, and its label switches to the finished text once the target is reached.
        activityItems[lineIndex, itemIndex].eventTrigger_Done.gameObject.SetActive(false);
        activityItems[lineIndex, itemIndex].label_Done.gameObject.SetActive(false);
        activityItems[lineIndex, itemIndex].eventTrigger_Go.gameObject.SetActive(missionSaveData.progress < required);
        activityItems[lineIndex, itemIndex].eventTrigger_Go.triggerInfo = missionList[dataIndex];
        activityItems[lineIndex, itemIndex].label_Go.text = activityItems[lineIndex, itemIndex].eventTrigger_Go.gameObject.activeSelf ? Text.Get(Text.Key.Common_Button_Doing) : Text.Get(Text.Key.Activity_Done);

        return true;
    }

    /// <summary>
    /// Callbacks are assigned before Initialize so the OnInitializeEnd handlers can build the row
    /// caches. Each chest trigger then receives its index as a boxed Int32, the type
    /// ActivityReward_OnClick checks for.
    /// </summary>
    protected override void OnLoadComplete()
    {
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.Initialize();

        scrollController_Activity.OnInitializeEnd = ScrollController_Activity_OnInit;
        scrollController_Activity.OnItemUpdate = ScrollController_Activity_OnUpdate;
        scrollController_Activity.Initialize();

        // TriggerInfo
        for (int i = 0; i < sprite_ActivityReward.Length; i++)
            sprite_ActivityReward[i].GetComponent<UIEventTrigger>().triggerInfo = i;
    }

    /// <summary>
    /// Falls back to Activity if the remembered tab is now locked. It then queries the four mission
    /// sell items, whose Mall.uiConsumer entries the reset and complete dialogs read later and give
    /// up on when absent. Finally it runs the base open, rebuilds the list scrolled to the top, and
    /// updates the red dots.
    /// </summary>
    protected override void OnOpenUI(Boolean callByPrevius, params System.Object[] paramList)
    {
        // Setting
        switch (currentFunction)
        {
            case EMission.Daily:
                {
                    // The same gates that the tab clicks enforce.
                    if (!canUseDaily)
                        currentFunction = EMission.Activity;
                }
                break;
            case EMission.Guild:
                {
                    if (!canUseGuild)
                        currentFunction = EMission.Activity;
                }
                break;
        }

        // Send Packet
        Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.DailyMissionReset, EUISell.DailyMissionCompelete, EUISell.GuildMissionReset, EUISell.GuildMissionCompelete }, null);

        // UIController
        base.OnOpenUI(callByPrevius, paramList);

        // UI
        UpdateUI(true);

        UpdateRedDot();
    }

    /// <summary>
    /// Rebuilds missionList for currentFunction, updates the header and tabs, then redraws
    /// whichever controller belongs to the tab. reset scrolls that controller back to the start,
    /// while false refreshes it in place; checkEffect plays the open effect on chests that have
    /// just been claimed.
    /// </summary>
    public void UpdateUI(Boolean reset = false, Boolean checkEffect = false)
    {
        // The list is cleared first, so stale entries of the other element type never survive a
        // tab change.
        missionList.Clear();

        switch (currentFunction)
        {
            case EMission.Event:
                {
                    // Event missions come from the static eventMissionList in its own order, with
                    // no sort. A mission is kept when it exists, is of kind Event, meets the
                    // level, has its prerequisite satisfied and is not yet flagged complete.
                    for (Int32 i = 0; i < Singleton<Data>.Inst.eventMissionList.Count; i++)
                    {
                        MissionData missionData;
                        if (!Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Data>.Inst.eventMissionList[i], out missionData)) continue;

                        // 任务不符
                        if (missionData.kind != EMission.Event) continue;

                        // 没有达等级
                        if (Singleton<Role>.Inst.roleData.level < missionData.requireLv) continue;
                        MissionData preData;
                        // A requireMission id that is not in the table means there is no
                        // prerequisite. A Main prerequisite passes when its endStage is not beyond
                        // that of the last main mission, so 12 against 15 passes and 18 fails; an
                        // Event prerequisite needs its completion flag set.
                        if (Singleton<Data>.Inst.missionData.TryGetValue(missionData.requireMission, out preData))
                        {
                            // 前置任务没结束
                            switch (preData.kind)
                            {
                                case EMission.Main:
                                    {
                                        MissionData finalData;
                                        // If the last main mission id is unknown, every event with
                                        // a Main prerequisite is hidden.
                                        if (!Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.lastMainMissionId, out finalData)) continue;
                                        if (preData.endStage > finalData.endStage) continue;
                                    }
                                    break;
                                case EMission.Event:
                                    {
                                        if (!Singleton<Mission>.Inst.GetEventMissionFlag(preData.isDailyFlag, preData.flagId)) continue;
                                    }
                                    break;
                            }
                        }

                        // 任务已经完成
                        if (Singleton<Mission>.Inst.GetEventMissionFlag(missionData.isDailyFlag, missionData.flagId)) continue;

                        // The mission id is stored here, which is why Event rows and clicks unbox
                        // UInt16; a teach check is raised for each listed mission.
                        missionList.Add(missionData.Id);

                        Singleton<Teach>.Inst.CheckTeach(ETeachKind.TakeMission, missionData.Id);
                    }
                    label_NoMission.gameObject.SetActive(missionList.Count == 0);
                }
                break;
            default:
                {
                    // The other tabs list held missions keyed by Byte save index, skipping any
                    // whose level is not yet met. Daily and Guild also drop Done missions, while
                    // Activity keeps them.
                    if (Singleton<Mission>.Inst.missions.ContainsKey(currentFunction))
                    {
                        foreach (Byte i in Singleton<Mission>.Inst.missions[currentFunction].Keys)
                        {
                            MissionData missionData;
                            if (!Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.missions[currentFunction][i].Id, out missionData)) continue;

                            // 没有达等级
                            if (Singleton<Role>.Inst.roleData.level < missionData.requireLv) continue;

                            // HideDone
                            if (currentFunction.In(EMission.Daily, EMission.Guild))
                            {
                                if (Singleton<Mission>.Inst.missions[currentFunction][i].state == EMissionState.Done)
                                    continue;
                            }

                            missionList.Add(i);
                        }
                    }

                    // label_NoMission is only meaningful for Event, so it is hidden here even when
                    // the list is empty.
                    missionList.Sort(SortByDone);
                    label_NoMission.gameObject.SetActive(false);
                }
                break;
        }

        // Done - ResetDone - RefreshChance
        switch (currentFunction)
        {
            case EMission.Daily:
                {
                    // The day's cap of 10 is shown as "count/10". The reset-done sprite appears at
                    // 10, the same cap at which CheckCanDoMission diverts clicks into the reset
                    // flow.
                    label_Done.text = Text.Get(Text.Key.Common_Done) + String.Format(" {0}/{1}", Singleton<Mission>.Inst.GetMissionCount(currentFunction), 10);
                    sprite_ResetDone.gameObject.SetActive(Singleton<Mission>.Inst.GetMissionCount(currentFunction) >= 10);
                    label_RefreshChance.text = String.Format(Text.Get(Text.Key.Daily_ResetChance), Singleton<Mission>.Inst.dailyResetChance);
                }
                break;
            case EMission.Guild:
                {
                    label_Done.text = Text.Get(Text.Key.Common_Done) + String.Format(" {0}/{1}", Singleton<Mission>.Inst.GetMissionCount(currentFunction), 10);
                    sprite_ResetDone.gameObject.SetActive(Singleton<Mission>.Inst.GetMissionCount(currentFunction) >= 10);
                    label_RefreshChance.text = String.Format(Text.Get(Text.Key.Daily_ResetChance), Singleton<Mission>.Inst.guildResetChance);
                }
                break;
            case EMission.Event:
                {
                    // Event shows how many event missions are held out of 5, the same cap
                    // MissionGo_OnClick enforces before taking another.
                    label_Done.text = Text.Get(Text.Key.Common_Doing) + String.Format(" {0}/{1}", Singleton<Mission>.Inst.missions.ContainsKey(currentFunction) ? Singleton<Mission>.Inst.missions[currentFunction].Count : 0, 5);
                    sprite_ResetDone.gameObject.SetActive(false);
                    label_RefreshChance.text = Text.Get(Text.Key.Common_LimitTime);
                }
                break;
            case EMission.Activity:
                {
                    // Activity shows only the running achieved count.
                    label_ActivityDone.text = Text.Get(Text.Key.Activity_Achieve) + " " + Singleton<Mission>.Inst.GetMissionCount(currentFunction).ToString();
                }
                break;
        }

        // BarTag
        sprite_DailyTag.color = Singleton<Mission>.Inst.lastMainMissionId >= 109 && currentFunction == EMission.Daily ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        // Daily and Guild tabs highlight only when they are both selected and unlocked, using the
        // same 109 and 23 thresholds as canUseDaily and canUseGuild.
        label_DailyTag.color = Singleton<Mission>.Inst.lastMainMissionId >= 109 && currentFunction == EMission.Daily ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_GuildTag.color = Singleton<Role>.Inst.roleData.level >= 23 && currentFunction == EMission.Guild ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_GuildTag.color = Singleton<Role>.Inst.roleData.level >= 23 && currentFunction == EMission.Guild ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_EventTag.color = currentFunction == EMission.Event ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_EventTag.color = currentFunction == EMission.Event ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_ActivityTag.color = Singleton<Role>.Inst.roleData.level >= 1 && currentFunction == EMission.Activity ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_ActivityTag.color = Singleton<Role>.Inst.roleData.level >= 1 && currentFunction == EMission.Activity ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

        // Common
        sprite_TitleBG.gameObject.SetActive(currentFunction.In(EMission.Daily, EMission.Guild, EMission.Event));
        // Refresh chance and the refresh button belong only to Daily and Guild; the title
        // background also covers Event.
        label_RefreshChance.gameObject.SetActive(currentFunction.In(EMission.Daily, EMission.Guild));
        sprite_Refresh.gameObject.SetActive(currentFunction.In(EMission.Daily, EMission.Guild));

        // Guild
        panel_HaveGuild.gameObject.SetActive(currentFunction.In(EMission.Guild) && !Singleton<Guild>.Inst.haveGuild);

        //Update
        if (sprite_TitleBG.gameObject.activeSelf)
        {
            // activeSelf reflects the SetActive just above, so scrollController is redrawn only on
            // Daily, Guild and Event.
            if (reset)
                scrollController.UpdateTo(0, 0);
            else
                scrollController.Refresh();
        }

        // 历练
        sprite_ActivityBG.gameObject.SetActive(currentFunction.In(EMission.Activity));
        // The Activity block runs only on the Activity tab, again keyed off the widget it just
        // activated.
        progressBar_Activity.gameObject.SetActive(currentFunction == EMission.Activity);
        if (progressBar_Activity.gameObject.activeSelf)
        {
            // The bar is the count over the last requirement; for example, 55 gives 55 / 200 =
            // 0.275.
            progressBar_Activity.value = (Single)Singleton<Mission>.Inst.GetMissionCount(currentFunction) / ActivityRewardRequire[5];
            for (Int32 i = 0; i < sprite_ActivityReward.Length; i++)
            {
                // A chest turns white once its requirement is met, so with a count of 55 the first
                // two chests (15 and 40) are white.
                sprite_ActivityReward[i].color = Singleton<Mission>.Inst.GetMissionCount(currentFunction) >= ActivityRewardRequire[i] ? Color.white : Color.gray;

                // Flag bit i + 1 set means chest i is claimed and shows its opened sprite.
                String spriteName = Function.GetFlag(Singleton<Mission>.Inst.activityRewardFlag, (i + 1)) ? "stage_treasure_2" : "stage_treasure";
                // This compares against the sprite name before it is overwritten below, so the
                // sound and effect fire only when a chest changes to opened during a checkEffect
                // update.
                if (checkEffect && spriteName == "stage_treasure_2" && spriteName != sprite_ActivityReward[i].spriteName)
                {
                    Audio.PlaySound(20010, sprite_ActivityReward[i].transform);
                    Effect.Play(5004, false, 5, sprite_ActivityReward[i].transform, Vector3.zero, Vector3.zero, 1, 1, 0, 0, null);
                }
                sprite_ActivityReward[i].spriteName = spriteName;
                // Each chest's x position scales with its requirement over 200, at a fixed height
                // of 40.
                sprite_ActivityReward[i].transform.localPosition = new Vector3(sprite_progress.width * ((Single)ActivityRewardRequire[i] / (Single)ActivityRewardRequire[5]), 40, 0);

                // The looping effect is stopped before it may be replayed, so repeated updates do
                // not stack copies; it replays only on chests that are reachable but not yet
                // claimed.
                Effect.Stop(5121, sprite_ActivityReward[i].transform);
                if (sprite_ActivityReward[i].color == Color.white && sprite_ActivityReward[i].spriteName.Equals("stage_treasure"))
                    Effect.Play(5121, true, 5, sprite_ActivityReward[i].transform, 0.6f, 0, 0);
            }

            // Activity rows get the same reset or refresh choice as the main list.
            if (reset)
                scrollController_Activity.UpdateTo(0, 0);
            else
                scrollController_Activity.Refresh();
        }
    }

    // 领取状态在最上,已完成最下
    Int32 SortByDone(System.Object a, System.Object b)
    {
        // Unboxes both entries as Byte save indices, so it only suits non-Event lists. Done
        // missions go last, and ties are ordered by ascending Id; for example, (Doing, 12), (Done,
        // 3) and (None, 7) sort to 7, 12, 3.
        MissionSaveData left = Singleton<Mission>.Inst.GetMission(currentFunction, (Byte)a);
        MissionSaveData right = Singleton<Mission>.Inst.GetMission(currentFunction, (Byte)b);

        if (left.state != EMissionState.Done && right.state == EMissionState.Done) return -1;
        if (left.state == EMissionState.Done && right.state != EMissionState.Done) return 1;

        if (left.Id < right.Id) return -1;
        if (left.Id > right.Id) return 1;
        return 0;
    }

    // 红点判断
    public void UpdateRedDot()
    {
        // Each dot mirrors one Mission-side check and does not depend on the current tab.
        sprite_DailyRedDot.gameObject.SetActive(Singleton<Mission>.Inst.DailyHaveRedDot());
        sprite_GuildRedDot.gameObject.SetActive(Singleton<Mission>.Inst.GuildHaveRedDot());
        sprite_EventRedDot.gameObject.SetActive(Singleton<Mission>.Inst.EventHaveRedDot());
        sprite_ActivityRedDot.gameObject.SetActive(Singleton<Mission>.Inst.ActivityHaveRedDot());
    }

    /// <summary>
    /// These gates are shared by OnOpenUI, the tab clicks and the tab colouring in UpdateUI.
    /// </summary>
    Boolean canUseDaily { get { return Singleton<Mission>.Inst.lastMainMissionId >= 109; } } // 步兵学校
    Boolean canUseGuild { get { return Singleton<Role>.Inst.roleData.level >= 23; } }  // 军团
    // Tag
    public void DailyTag_OnClick()
    {
        // A locked tab shows a centre message and leaves the current tab unchanged.
        if (!canUseDaily)
        {
            UIs.AddCenterMessage(Text.Get(Text.Key.Common_Open_Daily));
            return;
        }

        // Clicking the tab that is already selected does nothing; a switch rebuilds the list and
        // scrolls it to the top.
        if (currentFunction == EMission.Daily) return;
        currentFunction = EMission.Daily;
        UpdateUI(true);
    }
    public void GuildTag_OnClick()
    {
        if (!canUseGuild)
        {
            UIs.AddCenterMessage(Text.Get(Text.Key.Common_Open_Guild));
            return;
        }

        // Same pattern as the Daily tab, with the guild level gate.
        if (currentFunction == EMission.Guild) return;
        currentFunction = EMission.Guild;
        UpdateUI(true);
    }
    public void EventTag_OnClick()
    {
        // The Event tab has no unlock gate.
        if (currentFunction == EMission.Event) return;
        currentFunction = EMission.Event;
        UpdateUI(true);
    }
    public void ActivityTag_OnClick()
    {
        // The Activity tab is gated on level 1.
        if (Singleton<Role>.Inst.roleData.level < 1)
        {
            UIs.AddCenterMessage(Text.Get(Text.Key.Common_Open_Daily));
            return;
        }

        if (currentFunction == EMission.Activity) return;
        currentFunction = EMission.Activity;
        UpdateUI(true);
    }

    // Button
    public void ResetDone_OnClick()
    {
        // Only Daily and Guild have a reset item; on other tabs the click is ignored. The price
        // query is sent first, and ResetQueryCallback shows the confirmation.
        EUISell eUISell = EUISell.None;
        switch (currentFunction)
        {
            case EMission.Daily: eUISell = EUISell.DailyMissionReset; break;
            case EMission.Guild: eUISell = EUISell.GuildMissionReset; break;
            default: return;
        }

        Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { eUISell }, ResetQueryCallback);
    }
    /// <summary>
    /// Works out the reset item again from currentFunction when the reply arrives, and needs its
    /// uiConsumer entry to show nextPrice in the confirmation.
    /// </summary>
    void ResetQueryCallback(Boolean success, EUISell[] ids)
    {
        if (success)
        {
            EUISell eUISell = EUISell.None;
            switch (currentFunction)
            {
                case EMission.Daily: eUISell = EUISell.DailyMissionReset; break;
                case EMission.Guild: eUISell = EUISell.GuildMissionReset; break;
                default: return;
            }

            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(eUISell)) return;
            UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Consume_Special), String.Format(Text.Get(Text.Key.Daily_ResetMission), Singleton<Mall>.Inst.uiConsumer[eUISell].nextPrice), Text.Get(Text.Key.Common_Sure), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(ResetCheckCallback));
        }
    }
    /// <summary>
    /// On confirm, it closes the box and consumes the reset item for the current tab. Cancel only
    /// closes, and any other result leaves the box open.
    /// </summary>
    void ResetCheckCallback(UICheckBox.ECheckResult result, System.Object param, Boolean extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();

                EUISell eUISell = EUISell.None;
                switch (currentFunction)
                {
                    case EMission.Daily: eUISell = EUISell.DailyMissionReset; break;
                    case EMission.Guild: eUISell = EUISell.GuildMissionReset; break;
                    default: return;
                }

                Singleton<Mall>.Inst.Send_UIConsume(eUISell, null, null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }
    /// <summary>
    /// With no refresh chances left, it scans VIP levels from the player's own upward for the first
    /// whose dailyMissionResetLimit is greater than the current one, and offers a charge naming
    /// that level. For example, limits 3, 3 and 5 at VIP 2, 3 and 4 offer VIP 4. If no level
    /// qualifies, it shows the no-chance message.
    /// </summary>
    public void Refresh_OnClick()
    {
        switch (currentFunction)
        {
            case EMission.Daily:
                {
                    if (Singleton<Mission>.Inst.dailyResetChance <= 0)
                    {
                        if (Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
                        {
                            Byte currentLimit = Singleton<Data>.Inst.vipData[(UInt16)Singleton<Role>.Inst.roleData.vip].dailyMissionResetLimit;
                            for (Byte index = Singleton<Role>.Inst.roleData.vip; index <= Singleton<Data>.Inst.vipData.Count - 1; index++)
                            {
                                if (Singleton<Data>.Inst.vipData[(UInt16)index].dailyMissionResetLimit > currentLimit)
                                {
                                    UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Role_VipError), String.Format(Text.Get(Text.Key.Consume_VIPEnable), index), Text.Get(Text.Key.Common_Charge), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), index);
                                    return;
                                }
                            }
                        }
                       
                        UIs.AddCenterMessage(Text.Get(Text.Key.Common_NoChance));
                        return;
                    }

                    // With chances left, the confirmation carries the tab it was opened from as
                    // its parameter, and RefreshCheckCallback reads that parameter rather than the
                    // tab at callback time.
                    UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Daily_Refresh), Text.Get(Text.Key.Daily_RefreshMission), Text.Get(Text.Key.Common_Sure), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(RefreshCheckCallback), currentFunction);
                }
                break;
            case EMission.Guild:
                {
                    if (Singleton<Mission>.Inst.guildResetChance <= 0)
                    {
                        if (Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
                        {
                            // The same upgrade scan as the Daily branch.
                            Byte currentLimit = Singleton<Data>.Inst.vipData[(UInt16)Singleton<Role>.Inst.roleData.vip].dailyMissionResetLimit;
                            for (Byte index = Singleton<Role>.Inst.roleData.vip; index <= Singleton<Data>.Inst.vipData.Count - 1; index++)
                            {
                                if (Singleton<Data>.Inst.vipData[(UInt16)index].dailyMissionResetLimit > currentLimit)
                                {
                                    UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Role_VipError), String.Format(Text.Get(Text.Key.Consume_VIPEnable), index), Text.Get(Text.Key.Common_Charge), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), index);
                                    return;
                                }
                            }
                        }

                        UIs.AddCenterMessage(Text.Get(Text.Key.Common_NoChance));
                        return;
                    }

                    UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Daily_Refresh), Text.Get(Text.Key.Daily_RefreshMission), Text.Get(Text.Key.Common_Sure), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(RefreshCheckCallback), currentFunction);
                }
                break;
            case EMission.Event:
                return;
        }
    }
    /// <summary>
    /// Closes the box for every result, and sends the refresh protocol that matches the tab stored
    /// in param only on confirm.
    /// </summary>
    private void RefreshCheckCallback(UICheckBox.ECheckResult result, System.Object param, Boolean extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                switch ((EMission)(Byte)param)
                {
                    case EMission.Daily: ClientSocket.Send((Byte)EPacketType.UI, (Byte)EUIProtocol.MissionRefreshDaily); break;
                    case EMission.Guild: ClientSocket.Send((Byte)EPacketType.UI, (Byte)EUIProtocol.MissionRefreshGuild); break;
                }
                break;
        }
    }
    /// <summary>
    /// Confirmation handler that consumes the daily reset directly, with no price lookup first.
    /// </summary>
    private void DailyResetCallback(UICheckBox.ECheckResult result, System.Object param, Boolean extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.DailyMissionReset, null, null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }
    /// <summary>
    /// The guild counterpart of DailyResetCallback.
    /// </summary>
    private void GuildResetCallback(UICheckBox.ECheckResult result, System.Object param, Boolean extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildMissionReset, null, null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

    // 活动和每日任务不一样
    Boolean CheckCanDoMission(EMission kind)
    {
        // At 10 completed Daily or Guild missions, a click starts the reset purchase flow instead
        // and returns false. Event and Activity always pass, and any other kind fails.
        Byte missionCount = Singleton<Mission>.Inst.GetMissionCount(kind);
        switch (kind)
        {
            case EMission.Daily:
                if (missionCount >= 10)
                {
                    ResetDone_OnClick();
                    return false;
                }
                break;
            case EMission.Guild:
                if (missionCount >= 10)
                {
                    ResetDone_OnClick();
                    return false;
                }
                break;
            case EMission.Event:
                break;
            case EMission.Activity:
                break;
            default:
                return false;
        }

        return true;
    }

    public void Reward_OnClick()
    {
        // Every reward widget shares this handler, which opens the reward hint.
        UIItemHint.OpenRewardHint();
    }
    /// <summary>
    /// On Event, it acts only on a mission that is already held and asks for confirmation with its
    /// save index. On Daily and Guild, it requires a bag check, the VIP cash-completion right and a
    /// mission in Doing, then asks the player to pay the current nextPrice to finish it.
    /// </summary>
    public void MissionDone_OnClick()
    {
        // 判定任务类型
        if (!CheckCanDoMission(currentFunction)) return;

        // 这要事件类型物件
        if (UIEventTrigger.current == null) return;

        // 判定TriggerInfo
        if (UIEventTrigger.current.triggerInfo == null) return;

        Byte index;
        MissionSaveData missionSaveData;
        switch (currentFunction)
        {
            case EMission.Event:
                {
                    // 系统任务Index
                    if (!(UIEventTrigger.current.triggerInfo is UInt16)) return;
                    UInt16 missonId = (UInt16)UIEventTrigger.current.triggerInfo;

                    // 判定是否已有任务
                    index = Singleton<Mission>.Inst.GetMissionIndex(currentFunction, missonId);
                    // Index 0 means the event mission is not held, so there is nothing to act on.
                    if (index == 0) return;

                    UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Common_Button_Receive), Text.Get(Text.Key.Mission_EventHint), Text.Get(Text.Key.Common_Sure), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(EventDeleteCallback), index);
                }
                break;
            default:
                {
                    // 一般任务Index
                    if (!Singleton<Bag>.Inst.CheckBag(1)) return;

                    // The VIP right is checked only when the player's VIP row exists; a missing
                    // row skips this block.
                    if (Singleton<Data>.Inst.vipData.ContainsKey((UInt16)Singleton<Role>.Inst.roleData.vip)
                        && !Singleton<Data>.Inst.vipData[(UInt16)Singleton<Role>.Inst.roleData.vip].missionDoneEnable)
                    {
                        if (Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
                        {
                            // Offers the first VIP level from the player's own upward that enables
                            // paid completion; if none does, it shows the no-completion message.
                            for (Byte index2 = Singleton<Role>.Inst.roleData.vip; index2 <= Singleton<Data>.Inst.vipData.Count - 1; index2++)
                            {
                                if (Singleton<Data>.Inst.vipData[(UInt16)index2].missionDoneEnable)
                                {
                                    UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Role_VipError), String.Format(Text.Get(Text.Key.Mission_VIPHint), index2), Text.Get(Text.Key.Common_Charge), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), index2);
                                    return;
                                }
                            }
                        }

                        UIs.AddCenterMessage(Text.Get(Text.Key.Mission_NoMissionDone));
                        return;
                    }

                    // 这要是Byte
                    if (!(UIEventTrigger.current.triggerInfo is Byte)) return;
                    // Daily and Guild triggers carry Byte save indices, set only while the row was
                    // Doing.
                    index = (Byte)UIEventTrigger.current.triggerInfo;
                    missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, index);
                    // The state is checked again, because the save may have changed since the row
                    // was drawn.
                    if (missionSaveData.state != EMissionState.Doing) return;

                    switch (currentFunction)
                    {
                        case EMission.Daily:
                            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.DailyMissionCompelete)) return;
                            UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Guild_Receive), String.Format(Text.Get(Text.Key.Daily_Complete), Singleton<Mall>.Inst.uiConsumer[EUISell.DailyMissionCompelete].nextPrice), Text.Get(Text.Key.Common_Sure), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(DailyCompleteCallback), index);
                            break;
                        case EMission.Guild:
                            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.GuildMissionCompelete)) return;
                            UIs.OpenWaitUI<UICheckBox>(Text.Get(Text.Key.Guild_Receive), String.Format(Text.Get(Text.Key.Guild_Compelete), Singleton<Mall>.Inst.uiConsumer[EUISell.GuildMissionCompelete].nextPrice), Text.Get(Text.Key.Common_Sure), Text.Get(Text.Key.Common_Cancel), String.Empty, new UICheckBox.CheckCallback(GuildCompleteCallback), index);
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Closes the box, then acts only on confirm with a Byte save index. The packet appends the
    /// Event kind, the save index and the mission id in that order.
    /// </summary>
    private void EventDeleteCallback(UICheckBox.ECheckResult result, System.Object param, Boolean extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.True) return;
        if (param == null) return;
        if (!(param is Byte)) return;

        Byte Index = (Byte)param;
        MissionSaveData missionSaveData = Singleton<Mission>.Inst.GetMission(EMission.Event, Index);
        if (!Singleton<Data>.Inst.missionData.ContainsKey(missionSaveData.Id)) return;

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(EMission.Event);
        ClientSocket.sendPacket.Add(Index);
        ClientSocket.sendPacket.Add(missionSaveData.Id);
        ClientSocket.Send((Byte)EPacketType.UI, (Byte)EUIProtocol.MissionDone, ClientSocket.sendPacket, true);
    }
    /// <summary>
    /// Reads the save again with currentFunction at confirm time. It sends the paid completion only
    /// when both the mission and its stage parameter exist in the static tables, passing the index
    /// and the stage parameter.
    /// </summary>
    private void DailyCompleteCallback(UICheckBox.ECheckResult result, System.Object param, Boolean extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                Byte Index = (Byte)param;
                MissionSaveData missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, Index);
                if (Singleton<Data>.Inst.missionData.ContainsKey(missionSaveData.Id) && Singleton<Data>.Inst.stageData.ContainsKey((UInt16)missionSaveData.parameter))
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.DailyMissionCompelete, new UIConsumerParams(Index, missionSaveData.parameter), null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }
    /// <summary>
    /// The guild counterpart of DailyCompleteCallback.
    /// </summary>
    private void GuildCompleteCallback(UICheckBox.ECheckResult result, System.Object param, Boolean extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                Byte Index = (Byte)param;
                MissionSaveData missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, Index);
                if (Singleton<Data>.Inst.missionData.ContainsKey(missionSaveData.Id) && Singleton<Data>.Inst.stageData.ContainsKey((UInt16)missionSaveData.parameter))
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildMissionCompelete, new UIConsumerParams(Index, missionSaveData.parameter), null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }
    // 任务没有 : 接取 NONE 前往
    // 任务进行 : 完成 进行 前往
    // 任务结束 : 领取 完成 领取
    public void MissionGo_OnClick()
    {
        // 判定任务类型
        if (!CheckCanDoMission(currentFunction)) return;

        // 这要事件类型物件
        if (UIEventTrigger.current == null) return;

        // 判定TriggerInfo
        if (UIEventTrigger.current.triggerInfo == null) return;

        // For Event rows, a mission not yet held gets placeholder save data with save index 0, and
        // taking a new one is refused once 5 are held. All tabs end by passing the tab, save index
        // and mission id to Mission.DoMission together with the save data.
        Byte index;
        MissionSaveData missionSaveData;
        switch (currentFunction)
        {
            case EMission.Event:
                {
                    // 系统任务Index
                    if (!(UIEventTrigger.current.triggerInfo is UInt16)) return;
                    UInt16 missonId = (UInt16)UIEventTrigger.current.triggerInfo;

                    // 判定是否已有任务
                    index = Singleton<Mission>.Inst.GetMissionIndex(currentFunction, missonId);
                    if (index == 0)
                        missionSaveData = new MissionSaveData(missonId, UInt16.MaxValue, 0);
                    else
                        missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, index);

                    // The cap applies only to missions not yet taken; ones already held can always
                    // continue.
                    if (missionSaveData.state == EMissionState.None)
                    {
                        // 任务数量限制
                        if (Singleton<Mission>.Inst.missions.ContainsKey(currentFunction) && Singleton<Mission>.Inst.missions[currentFunction].Count >= 5)
                        {
                            UIs.AddCenterMessage(Text.Get(Text.Key.Mission_NoSpace));
                            return;
                        }
                    }
                }
                break;
            default:
                {
                    // 这要是Byte
                    if (!(UIEventTrigger.current.triggerInfo is Byte)) return;
                    // Daily, Guild and Activity triggers carry Byte save indices.
                    index = (Byte)UIEventTrigger.current.triggerInfo;
                    missionSaveData = Singleton<Mission>.Inst.GetMission(currentFunction, index);
                }
                break;
        }

        // For an Event mission not yet held, index is 0 here and the save data is the placeholder.
        Singleton<Mission>.Inst.DoMission(new MissionInfo(currentFunction, index, missionSaveData.Id), missionSaveData);
    }
    /// <summary>
    /// The trigger holds the chest index set in OnLoadComplete. A claimed chest does nothing, and
    /// an unreached one previews ActivityReward[index]'s lucky bag contents. A reached, unclaimed
    /// chest sends a claim with the 1-based index, so index 2 is sent as 3, matching flag bit 3.
    /// </summary>
    public void ActivityReward_OnClick()
    {
        // 这要事件类型物件
        if (UIEventTrigger.current == null) return;

        // 判定TriggerInfo
        if (UIEventTrigger.current.triggerInfo == null) return;

        if (!(UIEventTrigger.current.triggerInfo is Int32)) return;
        Int32 index = (Int32)UIEventTrigger.current.triggerInfo;

        if (Function.GetFlag(Singleton<Mission>.Inst.activityRewardFlag, (index + 1))) return;

        if (Singleton<Mission>.Inst.GetMissionCount(EMission.Activity) < ActivityRewardRequire[index])
        {
            LuckyBagData luckyBagData;
            if (Singleton<Data>.Inst.luckyBagData.TryGetValue(ActivityReward[index], out luckyBagData))
                UIs.OpenPushUI<UIGetItemBox>(Text.Get(Text.Key.Mission_Rewawd), String.Empty, luckyBagData.rewards, false, true);
            return;
        }
            
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((Byte)(index + 1));
        ClientSocket.Send((Byte)EPacketType.UI, (Byte)EUIProtocol.ActivityReward, ClientSocket.sendPacket, true);
    }

    // Other
    public void JoinGuild_OnClick()
    {
        // Only requests guild info; what follows depends on the Guild handler.
        Singleton<Guild>.Inst.SendGetGuildInfo();
    }
    public void Close_OnClick()
    {
        // Closes this screen through the UI manager.
        UIs.CloseUI<UIMission>();
    }
}

/*
 * Keeps the client's copy of the player's missions, per-kind completion counts and event flags,
 * and turns clicks on NPCs or mission entries into navigation, UI screens and server requests.
 * Server updates arrive through SetMission, RemoveMission and SetMissionCount, which write the
 * nested missions dictionary and then refresh the main, mission and battle UIs and the HUD marks
 * of mission NPCs. UpdateMainMission derives mainMission from the stored Main entry at index 1 or,
 * failing that, from the configured main list via lastMainMissionId, so that id must be current
 * before it runs. TalkToRole and DoMission route the player to the right NPC or screen, and the
 * sequencer callbacks send begin or finish requests only if the stored state still matches.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pathfinding;
using UnityEngine;

/// <summary>
/// All fields are public, so other code can read and write them directly; the methods below treat
/// missions as kind → slot index → save data, with Main always at slot 1.
/// </summary>
public class Mission : Singleton<Mission>
{
    #region 参数

    // 最后的导航副本Id
    public ushort lastNavigationStageId = 0;
    // 最后的主线任务Id
    public ushort lastMainMissionId = 0;
    // 任务副本Id
    public ushort currentMissionStageId = 0;
    // 挑战任务NPCId
    public ushort currentMissionNpcId = 0;
    // 追捕NPCId
    public ushort currentMoveNpcId = 0;
    // 玩家今天可快速完成的任务次数
    public Byte dailyResetChance = 0;
    // 玩家今天可快速完成的帮派任务次数
    public Byte guildResetChance = 0;
    // 任务奖励标记
    public Byte activityRewardFlag = 0;
    // 玩家开放的最大城镇Id
    public byte lastTownId = 0;

    // 任务
    public Dictionary<EMission, Dictionary<byte, MissionSaveData>> missions = new Dictionary<EMission, Dictionary<byte, MissionSaveData>>(EMissionComparer.comparer);
    // 每日、常规任务完成数
    public Dictionary<EMission, byte> missionCount = new Dictionary<EMission, byte>(EMissionComparer.comparer);

    // 任务永久标记
    public Byte[] eventForeverFlag = new Byte[73];
    // 任务每日标记
    public Byte[] eventDailyFlag = new Byte[26];

    // 当前主线任务
    MissionSaveData currentMainMission = new MissionSaveData();
    /// <summary>
    /// Exposes currentMainMission without a setter, so other code cannot replace it; in this class,
    /// UpdateMainMission and Reset are the members that change it.
    /// </summary>
    public MissionSaveData mainMission { get { return currentMainMission; } }
    #endregion

    #region 接口

    /// <summary>
    /// 任务重置
    /// </summary>
    public void Reset()
    {
        // Returns the mission state to empty defaults, for example before a new login's data is
        // loaded. lastNavigationStageId and lastTownId are not assigned here and keep their
        // previous values.
        lastMainMissionId = 0;
        missions.Clear();
        missionCount.Clear();
        currentMissionStageId = 0;
        currentMissionNpcId = 0;
        currentMoveNpcId = 0;
        dailyResetChance = 0;
        guildResetChance = 0;
        activityRewardFlag = 0;

        // Fresh zero-filled arrays of the same lengths as the field initializers; anything still
        // holding the old arrays keeps their old contents.
        eventForeverFlag = new Byte[73];
        eventDailyFlag = new Byte[26];

        // Replaced with a new instance rather than cleared in place, unlike UpdateMainMission,
        // which calls Clear first.
        currentMainMission = new MissionSaveData();
    }

    /// <summary>
    /// 更新主线任务
    /// </summary>
    public void UpdateMainMission()
    {
        // Starts from a cleared value so that, if neither branch below finds a mission,
        // mainMission stays in its cleared state.
        currentMainMission.Clear();

        // 有任务中的主线任务
        if (missions.ContainsKey(EMission.Main) && missions[EMission.Main].ContainsKey(1))
        {
            // A stored Main entry takes priority; SetMission and RemoveMission force every Main
            // write to slot 1, so this single key covers it.
            currentMainMission = missions[EMission.Main][1];
        }
        else
        {
            // 找下一个主线任务
            MissionData missionData;

            // Scans the configured main list in order and takes the first entry whose
            // requireMission equals lastMainMissionId. Example: with lastMainMissionId 0, the
            // first listed mission whose requireMission is 0 is picked; entries missing from
            // missionData are skipped.
            for (int i = 0; i < Singleton<Data>.Inst.mainMissionList.Count; ++i)
            {
                if (!Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Data>.Inst.mainMissionList[i], out missionData))
                    continue;
                if (missionData.requireMission != lastMainMissionId)
                    continue;

                currentMainMission.Clear();
                // Only Id is filled in; every other field keeps the value Clear gave it, which is
                // how an untaken next mission is represented.
                currentMainMission.Id = Singleton<Data>.Inst.mainMissionList[i];
                break;
            }
        }

        // 更新主界面显示
        UIMain uiMain = UIs.GetUI<UIMain>();
        // The implicit bool check skips the quest-light refresh when the main UI is not available.
        if (uiMain)
            uiMain.UpdateQuestLight();
    }

    /// <summary>
    /// 获取活动任务标记
    /// </summary>
    public bool GetEventMissionFlag(bool isDaily, ushort flagId)
    {
        // isDaily picks the 26-byte daily array or the 73-byte permanent array; flagId is passed
        // to Function.GetFlag unchanged.
        if (isDaily)
            return Function.GetFlag(eventDailyFlag, flagId);
        else
            return Function.GetFlag(eventForeverFlag, flagId);
    }

    /// <summary>
    /// 获取任务类型完成数
    /// </summary>
    public byte GetMissionCount(EMission missionKind)
    {
        // Kinds that have never been set count as 0.
        return missionCount.ContainsKey(missionKind) ? missionCount[missionKind] : (Byte)0;
    }
    /// <summary>
    /// 设置任务类型完成数
    /// </summary>
    public void SetMissionCount(EMission missionKind, byte count, bool updateRedDot = true)
    {
        // Inserts or overwrites the count. Passing updateRedDot as false lets a caller apply
        // several counts without recalculating the mission red dot each time.
        if (!missionCount.ContainsKey(missionKind))
            missionCount.Add(missionKind, count);
        else
            missionCount[missionKind] = count;

        // 更新任务界面显示
        UIMission uiMission = UIs.GetUI<UIMission>();
        // The mission panel is refreshed only while it is visible; a hidden panel is left as it
        // is.
        if (uiMission && uiMission.isVisible)
            uiMission.UpdateUI(false, false);

        // 更新红点
        if (updateRedDot)
            Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Mission);
    }

    /// <summary>
    /// 获取任务下标
    /// </summary>
    public byte GetMissionIndex(EMission missionKind, ushort missionId)
    {
        // Linear search by Id within one kind; the first matching slot in dictionary enumeration
        // order is returned.
        if (missions.ContainsKey(missionKind))
            foreach (byte missionIndex in missions[missionKind].Keys)
            {
                MissionSaveData missionSaveData = missions[missionKind][missionIndex];
                if (missionSaveData.Id == missionId)
                    return missionIndex;
            }

        // 0 is also the result when the kind or the Id is not stored, so a caller cannot tell it
        // apart from a real entry at slot 0.
        return 0;
    }

    /// <summary>
    /// 获取任务
    /// </summary>
    public MissionSaveData GetMission(EMission missionKind, byte missionIndex)
    {
        // Returns the stored entry for this kind and slot when both keys exist.
        if (missions.ContainsKey(missionKind)
            && missions[missionKind].ContainsKey(missionIndex))
            return missions[missionKind][missionIndex];

        // Otherwise a new placeholder built from (0, 65535, 0) is returned on each call, so the
        // result is never null and callers such as the sequencer callbacks can read its state
        // directly.
        return new MissionSaveData(0, 65535, 0);
    }
    /// <summary>
    /// 设置任务
    /// </summary>
    public void SetMission(EMission missionKind, byte missionIndex, MissionSaveData missionSaveData, bool updateRedDot = true)
    {
        // Logs every incoming mission write with kind, slot, Id and parameter before any checks.
        D.Log(string.Format("Add Mission Kind [{0}] Index [{1}] ID[{2}] Para[{3}]",
            missionKind,
            missionIndex,
            missionSaveData.Id,
            missionSaveData.parameter));

        // 保持主线任务数据的一致性
        if (missionKind == EMission.Main)
            missionIndex = 1;

        // 获取任务配置
        MissionData missionData;
        // An Id unknown to the mission config clears the slot instead of storing data that cannot
        // be resolved; for Main that slot is 1, because the index was already forced above.
        if (!Singleton<Data>.Inst.missionData.TryGetValue(missionSaveData.Id, out missionData))
        {
            RemoveMission(missionKind, missionIndex);
            return;
        }

        // 添加任务
        if (!missions.ContainsKey(missionKind))
            missions.Add(missionKind, new Dictionary<byte, MissionSaveData>());

        // Holds the previous occupant of the slot, or a cleared instance for a new slot, so the
        // None branch further down can look up the config of the mission that was replaced.
        MissionSaveData oldMissionSaveData;
        if (!missions[missionKind].ContainsKey(missionIndex))
        {
            oldMissionSaveData = new MissionSaveData();
            missions[missionKind].Add(missionIndex, missionSaveData);
        }
        else
        {
            oldMissionSaveData = missions[missionKind][missionIndex];
            missions[missionKind][missionIndex] = missionSaveData;
        }

        // 刷新界面显示
        UIMain uiMain = UIs.GetUI<UIMain>();
        switch (missionKind)
        {
            case EMission.Main:
                // Runs after the dictionary write so that mainMission already refers to the new
                // entry when the HUD refresh and the teach check below read it.
                UpdateMainMission();
                
                // updateRedDot also acts as a switch for interactive feedback here: when false,
                // the auto-navigation to a Stage mission is skipped even though the mission is
                // Doing.
                if (missionSaveData.state == EMissionState.Doing)
                {
                    // 更新主界面滚动提示
                    if(uiMain != null && uiMain.isVisible)
                        uiMain.ShowQuestMessage(string.Format("{0}{1}", Text.Get(missionData.name), Text.Get(506)));

                    // 副本类任务自动前往
                    if (updateRedDot && missionData.contentKind==EMissionContent.Stage)
                        DoMission(new MissionInfo(missionKind, missionIndex, missionSaveData.Id), missionSaveData);
                }
		
			// Refreshes the HUD marks on the begin and end NPCs; either may be absent from the
			// current stage, in which case GetNpcRole's result fails the null check and is
			// skipped.
			RoleController role = Singleton<Stage>.Inst.GetNpcRole(missionData.beginNpc);
			if (role != null && role.hudController != null)
				role.hudController.UpdateMission(true);

		    RoleController role1 = Singleton<Stage>.Inst.GetNpcRole(missionData.endNpc);
			if (role1 != null && role1.hudController != null)
				role1.hudController.UpdateMission(true);
                
                // Mission NPC visibility is recalculated after the HUDs; the teach check that
                // follows uses currentMainMission.Id as just recomputed by UpdateMainMission.
                Singleton<Stage>.Inst.UpdateMissionNpcVisible(true);

                // 检查新手引导触发
                Singleton<Teach>.Inst.CheckTeach(ETeachKind.NewHand, ETeachCondition.TakeMission, currentMainMission.Id);

                break;
            case EMission.Random:
                // Random missions are shown on the main UI only, so the mission panel and red dot
                // are left alone for this kind.
                if (uiMain != null && uiMain.isVisible)
                    uiMain.UpdateRandomMission();
                break;
            default:
                // Every other kind shares the mission panel and the mission red dot.
                UIMission uiMission = UIs.GetUI<UIMission>();
                if (uiMission != null && uiMission.isVisible)
                    uiMission.UpdateUI(false, false);

                if (updateRedDot)
                    Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Mission);
                break;
        }

        // 刷新采集NPC状态
        switch (missionSaveData.state)
        {
            // Doing and Done share the same handling; only Farm content has any effect here.
            case EMissionState.Doing:
            case EMissionState.Done:
                // For Farm content, contentParameters[1] is looked up as an NPC id and
                // contentParameters[2] is shown as the total. Example: progress 3 with a
                // configured 10 shows "name : 3/10" as a center message.
                if (missionData.contentKind == EMissionContent.Farm)
                {
                    if (updateRedDot)
                    {
                        // A progress of 0 shows no message, so a freshly accepted farm mission
                        // stays silent.
                        if (missionSaveData.progress > 0)
                        {
                            // The message is skipped when the NPC id is not in npcData, since
                            // GetNpcName would have nothing to resolve.
                            if(Singleton<Data>.Inst.npcData.ContainsKey(missionData.contentParameters[1]))
                            UIs.AddCenterMessage(string.Format("{0} : {1}/{2}",
                                Function.GetNpcName(missionData.contentParameters[1]),
                                missionSaveData.progress,
                                missionData.contentParameters[2]));
                        }

                    }

                    // The visible battle UI's mission info is updated whether or not a message was
                    // shown.
                    UIBattle uiBattle = UIs.GetUI<UIBattle>();
                    if (uiBattle && uiBattle.isVisible)
                        uiBattle.UpdateMissionInfo();
                }
                break;
            // A None state means the slot was reset; the old occupant's config decides whether the
            // battle UI must reinitialise its farm display. missionData is reassigned here and no
            // longer describes the new mission.
            case EMissionState.None:
                if (Singleton<Data>.Inst.missionData.TryGetValue(oldMissionSaveData.Id, out missionData))
                {
                    switch (missionData.contentKind)
                    {
                        case EMissionContent.Farm:
                            UIBattle uiBattle = UIs.GetUI<UIBattle>();
                            if (uiBattle && uiBattle.isVisible)
                                uiBattle.InitMissionInfo();
                            break;
                        default:
                            break;
                    }

                }
                break;
        }
    }

    /// <summary>
    /// 移出任务
    /// </summary>
    public void RemoveMission(EMission missionKind, byte missionIndex, bool updateRedDot = true)
    {
        // Logs the slot number under the label ID before any checks.
        D.LogWarning(string.Format("Remove Mission Kind [{0}] ID [{1}]", missionKind, missionIndex));

        // 保持主线任务数据的一致性
        if (missionKind == EMission.Main)
            missionIndex = 1;

        // Removing a slot that is not stored returns silently, with no UI refresh.
        if (!missions.ContainsKey(missionKind))
            return;

        if (!missions[missionKind].ContainsKey(missionIndex))
            return;

        // The removed data is kept so its config can still be looked up after the entry is gone.
        MissionSaveData missionSaveData = missions[missionKind][missionIndex];
        missions[missionKind].Remove(missionIndex);


        // 刷新界面显示
        UIMain uiMain = UIs.GetUI<UIMain>();
        MissionData missionData;
        switch (missionKind)
        {
            case EMission.Main:
                // After removal, UpdateMainMission falls back to the list lookup, so mainMission
                // becomes the next mission chained from lastMainMissionId.
                UpdateMainMission();

                // Clears or updates the HUD marks on the NPCs of the mission that was just
                // removed.
                if (Singleton<Data>.Inst.missionData.TryGetValue(missionSaveData.Id, out missionData))
                {
			RoleController role = Singleton<Stage>.Inst.GetNpcRole(missionData.beginNpc);
			if (role != null && role.hudController != null)
				role.hudController.UpdateMission(true);

		    RoleController role1 = Singleton<Stage>.Inst.GetNpcRole(missionData.endNpc);
			    if (role1 != null && role1.hudController != null)
				    role1.hudController.UpdateMission(true);
		    Singleton<Stage>.Inst.UpdateMissionNpcVisible(true);
                }

                // Then marks the NPCs of the newly derived main mission and, while it is untaken
                // and the role's level meets requireLv, announces it on the visible main UI.
                if (Singleton<Data>.Inst.missionData.TryGetValue(mainMission.Id, out missionData))
                {
			RoleController role = Singleton<Stage>.Inst.GetNpcRole(missionData.beginNpc);
			if (role != null && role.hudController != null)
				role.hudController.UpdateMission(true);

			RoleController role1 = Singleton<Stage>.Inst.GetNpcRole(missionData.endNpc);
			if (role1 != null && role1.hudController != null)
				role1.hudController.UpdateMission(true);

                    // 更新主界面滚动提示
                    if (mainMission.state == EMissionState.None && Singleton<Role>.Inst.roleData.level >= missionData.requireLv && uiMain != null && uiMain.isVisible)
                        uiMain.ShowQuestMessage(string.Format("{0}{1}", Text.Get(missionData.name), Text.Get(508)));
                }
                break;
            // Same per-kind refresh split as in SetMission.
            case EMission.Random:
                if (uiMain != null && uiMain.isVisible)
                    uiMain.UpdateRandomMission();
                break;
            default:
                UIMission uiMission = UIs.GetUI<UIMission>();
                if (uiMission != null && uiMission.isVisible)
                    uiMission.UpdateUI(false, false);

                if (updateRedDot)
                    Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Mission);
                break;
        }


        // 刷新采集NPC状态

        if (Singleton<Data>.Inst.missionData.ContainsKey(missionSaveData.Id))
        {
            // A removed Farm mission resets the battle UI's mission display regardless of kind.
            MissionData localMissionData = Singleton<Data>.Inst.missionData[missionSaveData.Id];

            switch (localMissionData.contentKind)
            {
                case EMissionContent.Farm:
                    UIBattle uiBattle = UIs.GetUI<UIBattle>();
                    if (uiBattle && uiBattle.isVisible)
                        uiBattle.InitMissionInfo();
                    break;
                default:
                    break;
            }

        }
    }

    /// <summary>
    /// 达到等级提示等级突破的回调函数
    /// </summary>
    private void CheckLevelUpCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Called with the result of the level prompt opened by DoMission; the dialog is closed in
        // every case and the puzzle screen opens only on True.
        UIs.CloseUI<UICheckBox>();

        if (result == UICheckBox.ECheckResult.True)
        {
            UIs.OpenUI<UIPuzzle>();
        }
    }

    /// <summary>
    /// 提交任务
    /// </summary>
    public void DoMission(MissionInfo missionInfo, MissionSaveData missionSaveData)
    {
        // Acts on a mission the player selected: unknown config shows text 510 and does nothing
        // else.
        MissionData missionData;
        if (!Singleton<Data>.Inst.missionData.TryGetValue(missionSaveData.Id, out missionData))
        {
            UIs.AddCenterMessage(Text.Get(510));
            return;
        }

        // 等级不足提示
        if (missionData.requireLv > Singleton<Role>.Inst.roleData.level)
        {
            // Below requireLv the mission is blocked. Example: requireLv 20 at level 18 opens a
            // confirm dialog for Main, wired to CheckLevelUpCallback, and a center message with
            // the level 20 for any other kind.
            if (missionInfo.kind == EMission.Main)
            {
                UIs.OpenWaitUI<UICheckBox>(Text.Get(52211),
                                string.Format(Text.Get(52212), missionData.requireLv),
                                Text.Get(52213),
                                Text.Get(802),
                                string.Empty,
                                new UICheckBox.CheckCallback(CheckLevelUpCallback));
            }
            else
            {
                UIs.AddCenterMessage(string.Format(Text.Get(509), missionData.requireLv));
            }
            return;
        }

        // 获取UI
        UIMain uiMain = UIs.GetUI<UIMain>();
        UIMission uiMission = UIs.GetUI<UIMission>();

        // The stored state picks the step: None goes to the begin NPC, Doing goes to the content
        // target, Done goes to the end NPC.
        switch (missionSaveData.state)
        {
            // With neither a begin stage nor a begin NPC configured, BeginSequencerCallback is
            // called directly and sends the begin request with no walking or dialogue.
            case EMissionState.None:
                // 直接开始任务
                if (missionData.beginStage == 0 && missionData.beginNpc == 0)
                    BeginSequencerCallback(missionInfo);
                else
                {
                    // Non-main missions clear the UI stack and close the mission panel so the
                    // player can see the walk; Main gets the scrolling message below instead.
                    if (missionInfo.kind != EMission.Main)
                    {
                        UIs.ClearUIStack(string.Empty);
                        UIs.CloseUI<UIMission>();
                        UIs.AddCenterMessage(Text.Get(missionData.name) + Text.Get(505));
                    }

                    // Walks the player to the begin NPC; RoleTrigMission handles the click once
                    // the player talks to that NPC.
                    Singleton<Stage>.Inst.player.MoveToNpc(missionData.beginStage, missionData.beginNpc);
                }

                // 更新主界面滚动提示
                if (missionInfo.kind == EMission.Main && uiMain != null && uiMain.isVisible)
                    uiMain.ShowQuestMessage(Text.Get(missionData.name) + Text.Get(505));
                break;
            case EMissionState.Doing:
                switch (missionData.contentKind)
                {
                    #region 对话

                    // Dialog missions have no target screen; they advance by talking to the NPC in
                    // RoleTrigMission.
                    case EMissionContent.Dialog:
                        break;

                    #endregion

                    #region 跳转副本

                    // For Stage content, the save data's parameter, cast to ushort, is used as the
                    // stage id; a stage missing from stageData returns without opening anything.
                    case EMissionContent.Stage:
                        // 判断副本是否有效
                        StageData stageData;
                        if (!Singleton<Data>.Inst.stageData.TryGetValue((ushort)missionSaveData.parameter, out stageData))
                            return;

                        // 副本指向
                        lastNavigationStageId = (ushort)missionSaveData.parameter;

                        switch (stageData.kind)
                        {
                            // Quest stages open the town's puzzle map for Main and go straight to
                            // the stage start screen for other kinds, with assist reset first.
                            case EStage.Quest:
                                if (missionInfo.kind == EMission.Main)
                                {
                                    UIs.OpenUI<UIPuzzle>(stageData.townId);
                                }
                                else
                                {
                                    Singleton<Social>.Inst.ResetAssist();
                                    UIs.OpenUI<UIStageStart>(stageData.townId, stageData.puzzleId, stageData.difficulty);
                                }
                                break;
                            // Activity id and remaining times are zeroed before the dungeon UI
                            // opens with this stage id.
                            case EStage.Dungeon:
                                Singleton<Activity>.Inst.activityId = 0;
                                Singleton<Activity>.Inst.leftTimes = 0;
                                UIs.OpenUI<UIDungeon>((ushort)missionSaveData.parameter);
                                break;
                        }
                        break;

                    #endregion

                    #region 跳转活动

                    // contentParameters[1] selects one of sixteen destination screens or actions;
                    // any other value does nothing.
                    case EMissionContent.Activity:
                        switch (missionData.contentParameters[1])
                        {
                            case 1:
                                // Case 1 opens the puzzle map on the current stage's town when
                                // that stage is configured, otherwise with no town argument.
                                if(Singleton<Data>.Inst.stageData.TryGetValue(Singleton<Stage>.Inst.stageId, out stageData))
                                    UIs.OpenUI<UIPuzzle>(stageData.townId);
                                else
                                    UIs.OpenUI<UIPuzzle>();
                                break;
                            case 2:
                                Singleton<Activity>.Inst.activityId = 0;
                                Singleton<Activity>.Inst.leftTimes = 0;
                                UIs.OpenUI<UIDungeon>();
                                break;
                            case 3:
                                // Cases that switch a mission tab need an existing UIMission
                                // instance; the tab is selected first and the panel opened only if
                                // it is hidden.
                                if (uiMission)
                                {
                                    uiMission.DailyTag_OnClick();

                                    if (!uiMission.isVisible)
                                        UIs.OpenUI<UIMission>();
                                }
                                break;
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
				// Case 10 performs the action directly instead of opening a screen.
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
                                // The detail flag is set before BuyEnergy is called with False and
                                // two false arguments.
                                Singleton<Role>.Inst.buyEnergyShowDetail = true;
                                Singleton<Role>.Inst.BuyEnergy(UICheckBox.ECheckResult.False, false, false);
                                break;
                            case 15:
                                UIs.OpenUI<UIGuild>(UIGuild.eTab.Guild);
                                break;
                            case 16:
                                UIs.OpenUI<UIGuild>(UIGuild.eTab.Activity, EGuildActivityTabKind.Money);
                                break;
                        }
                        break;

                    #endregion

                    #region 打宝箱

                    case EMissionContent.Farm:
                        // Farm navigation requires both the target stage in contentParameters[0]
                        // and the current stage to be configured; either missing returns silently.
                        if (!Singleton<Data>.Inst.stageData.ContainsKey(missionData.contentParameters[0]))
                            return;
                        if (!Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId))
                            return;

                        // 副本指向
                        lastNavigationStageId = missionData.contentParameters[0];

                        // 自动跳转
                        UIs.ClearUIStack(string.Empty);
                        UIs.CloseUI<UIMission>();
                        // Walks to doingStage and doingNpc, which may differ from the stage
                        // recorded in lastNavigationStageId.
                        Singleton<Stage>.Inst.player.MoveToNpc(missionData.doingStage, missionData.doingNpc);
                        break;

                    #endregion

                    #region 宝石镶嵌

                    case EMissionContent.UseGem:
                        // Gem socketing and gem enhancing both open the same gem function of the
                        // warrior UI.
                        UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Gem);
                        break;

                    #endregion

                    #region 宝石打磨

                    case EMissionContent.EnhanceGem:
                        UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Gem);
                        break;

                    #endregion

                    #region 主线任务到达章节

                    case EMissionContent.TownAchieve:
                        // contentParameters[0] is cast to byte and used as the town id.
                        UIs.OpenUI<UIPuzzle>((byte)missionData.contentParameters[0]);
                        break;

                    #endregion

                    #region 主线任务到达副本

                    case EMissionContent.StageAchieve:
                        // Opens the stage start screen for a configured stage, otherwise the
                        // puzzle map with no town argument.
                        if (Singleton<Data>.Inst.stageData.TryGetValue(missionData.contentParameters[0], out stageData))
                            UIs.OpenUI<UIStageStart>(stageData.townId, stageData.puzzleId, stageData.difficulty);
                        else
                            UIs.OpenUI<UIPuzzle>();
                        break;

                    #endregion

                    case EMissionContent.UISell:
                        // contentParameters[0] is cast to EUISell; only the daily and guild reset
                        // or complete values act, selecting the matching mission tab, and every
                        // other value falls through with no effect.
                        EUISell uiSell = (EUISell)missionData.contentParameters[0];
                        switch (uiSell)
                        {
                            case EUISell.EnegerAdd:
                                break;
                            case EUISell.Ambush:
                                break;
                            case EUISell.Blows:
                                break;
                            case EUISell.FreeMoneyTree:
                                break;
                            case EUISell.FreeBeautyTalk:
                                break;
                            case EUISell.FreeStealth:
                                break;
                            case EUISell.MoneyRevive:
                                break;
                            case EUISell.CashRevive:
                                break;
                            case EUISell.MeritGoldDonate:
                                break;
                            case EUISell.MeritMoneyDonate:
                                break;
                            case EUISell.GuildGoldDonate:
                                break;
                            case EUISell.GuildMoneyDonate:
                                break;
                            case EUISell.BlackMarketRefresh:
                                break;
                            case EUISell.BeautySendGift1:
                                break;
                            case EUISell.BeautySendGift2:
                                break;
                            case EUISell.BeautyTalk:
                                break;
                            case EUISell.MoneyTree:
                                break;
                            case EUISell.InnGetCustom:
                                break;
                            case EUISell.PublicEnemyEnhance:
                                break;
                            case EUISell.BuyHotSpring:
                                break;
                            case EUISell.BuyBagSpace:
                                break;
                            case EUISell.DailyMissionReset:
                                if (uiMission)
                                {
                                    uiMission.DailyTag_OnClick();

                                    if (!uiMission.isVisible)
                                        UIs.OpenUI<UIMission>();
                                }
                                break;
                            case EUISell.DailyMissionCompelete:
                                if (uiMission)
                                {
                                    uiMission.DailyTag_OnClick();

                                    if (!uiMission.isVisible)
                                        UIs.OpenUI<UIMission>();
                                }
                                break;
                            case EUISell.GuildMissionReset:
                                if (uiMission)
                                {
                                    uiMission.GuildTag_OnClick();

                                    if (!uiMission.isVisible)
                                        UIs.OpenUI<UIMission>();
                                }
                                break;
                            case EUISell.GuildMissionCompelete:
                                if (uiMission)
                                {
                                    uiMission.GuildTag_OnClick();

                                    if (!uiMission.isVisible)
                                        UIs.OpenUI<UIMission>();
                                }
                                break;
                            case EUISell.DungeonReset:
                                break;
                            case EUISell.BlackBoard:
                                break;
                            case EUISell.FreeTrace:
                                break;
                            case EUISell.Stealth:
                                break;
                            case EUISell.Stealth10:
                                break;
                            case EUISell.Trace:
                                break;
                            case EUISell.Trace10:
                                break;
                            case EUISell.TopWarrior:
                                break;
                            case EUISell.InnTitleLv1:
                                break;
                            case EUISell.InnTitleLv2:
                                break;
                            case EUISell.InnTitleLv3:
                                break;
                            case EUISell.GuildMoneyActivityReset:
                                break;
                            case EUISell.GuildFireActivityUse:
                                break;
                            case EUISell.BeautySendGift:
                                break;
                            case EUISell.BuyLoginDay:
                                break;
                            case EUISell.GuildMoneyActivity1:
                                break;
                            case EUISell.GuildMoneyActivity2:
                                break;
                            case EUISell.GuildMoneyActivity3:
                                break;
                            case EUISell.GuildMoneyActivity4:
                                break;
                            case EUISell.InnWineIntermediate:
                                break;
                            case EUISell.InnWineHigh:
                                break;
                            case EUISell.InnGerMoneyAgain:
                                break;
                            case EUISell.InnVip:
                                break;
                            case EUISell.ActivityOOXXGold:
                                break;
                            case EUISell.ActivityOOXXMoney:
                                break;
                            case EUISell.WolrdChat:
                                break;
                            case EUISell.ThroughStage_Ask:
                                break;
                            case EUISell.ThroughStage_Unlock:
                                break;
                            case EUISell.PublicEnemyResetCD:
                                break;
                        }
                        break;

                    #region 活动胜利

                    case EMissionContent.ActivityWin:
                        // Opens the activity given by contentParameters[0], passing two false
                        // arguments.
                        UIActivity.OpenWithActivity(missionData.contentParameters[0], false, false);
                            break;

                    #endregion
                }
                break;
            // Mirrors the None case with the end stage and end NPC, DoneSequencerCallback and text
            // 507.
            case EMissionState.Done:
                // 直接结束任务
                if (missionData.endStage == 0 && missionData.endNpc == 0)
                    DoneSequencerCallback(missionInfo);
                else
                {
                    if (missionInfo.kind != EMission.Main)
                    {
                        UIs.ClearUIStack(string.Empty);
                        UIs.CloseUI<UIMission>();
                        UIs.AddCenterMessage(Text.Get(missionData.name) + Text.Get(507));
                    }
                    Singleton<Stage>.Inst.player.MoveToNpc(missionData.endStage, missionData.endNpc);
                }

                // 更新主界面滚动提示
                if (missionInfo.kind == EMission.Main && uiMain != null && uiMain.isVisible)
                    uiMain.ShowQuestMessage(Text.Get(missionData.name) + Text.Get(507));
                break;
        }
    }
    #endregion

    #region 函数

    /// <summary>
    /// 主动点击角色
    /// </summary>
    public void TalkToRole(RoleController senderRole, ushort missionStageId = 0)
    {
        // Roles without npcStage config are ignored, so the facing turn below does not happen
        // either.
        if (!Singleton<Data>.Inst.npcStageData.ContainsKey(senderRole.npcStageId))
            return;

        // Turns the NPC and the player to face each other before any sequence plays.
        senderRole.FaceTo(Singleton<Stage>.Inst.player.position, true);
        Singleton<Stage>.Inst.player.FaceTo(senderRole.position, true);

        switch (Singleton<Data>.Inst.npcStageData[senderRole.npcStageId].rank)
        {
            // Tries missions in a fixed priority order: main, then guild, daily and random slots,
            // then each configured event mission. The first one RoleTrigMission accepts consumes
            // the click.
            case ENpcRank.Mission:
                // 主线任务
                if (RoleTrigMission(senderRole, new MissionInfo(EMission.Main, 1, mainMission.Id), mainMission))
                    return;

                // 接取任务
                if (missions.ContainsKey(EMission.Guild))
                    foreach (byte missionIndex in missions[EMission.Guild].Keys)
                    {
                        if (RoleTrigMission(senderRole, new MissionInfo(EMission.Guild, missionIndex, missions[EMission.Guild][missionIndex].Id), missions[EMission.Guild][missionIndex]))
                            return;
                    }
                if (missions.ContainsKey(EMission.Daily))
                    foreach (byte missionIndex in missions[EMission.Daily].Keys)
                    {
                        if (RoleTrigMission(senderRole, new MissionInfo(EMission.Daily, missionIndex, missions[EMission.Daily][missionIndex].Id), missions[EMission.Daily][missionIndex]))
                            return;
                    }
                if (missions.ContainsKey(EMission.Random))
                    foreach (byte missionIndex in missions[EMission.Random].Keys)
                    {
                        if (RoleTrigMission(senderRole, new MissionInfo(EMission.Random, missionIndex, missions[EMission.Random][missionIndex].Id), missions[EMission.Random][missionIndex]))
                            return;
                    }
                
                for (int i = 0; i < Singleton<Data>.Inst.eventMissionList.Count; ++i)
                {
                    // Event missions are tried at slot 0 with a fresh placeholder save data, so
                    // the state is the one that constructor gives rather than anything stored.
                    if (RoleTrigMission(senderRole, new MissionInfo(EMission.Event, 0, Singleton<Data>.Inst.eventMissionList[i]),
                            new MissionSaveData(Singleton<Data>.Inst.eventMissionList[i], 65535, 0)))
                        return;
                }

                // 路人对话
                if (Singleton<Data>.Inst.npcData.ContainsKey(senderRole.npcId))
                {
                    // With no mission match, the NPC's own sequence plays; without one,
                    // Random.Range(9001, 9020) on ints picks a sequence from 9001 to 9019, the
                    // upper bound being exclusive.
                    if (Singleton<Data>.Inst.npcData[senderRole.npcId].seqId != 0)
                        SquencerMgr.Play(Singleton<Data>.Inst.npcData[senderRole.npcId].seqId, senderRole.roleId);
                    else
                        SquencerMgr.Play((ushort)UnityEngine.Random.Range(9001, 9020), senderRole.roleId);
                }
                else
                    SquencerMgr.Play((ushort)UnityEngine.Random.Range(9001, 9020), senderRole.roleId);
                break;
            case ENpcRank.Portal:
                // A different, configured target stage sends the transfer request; the same stage,
                // or one not in stageData, opens the portal UI instead.
                if (missionStageId != Singleton<Stage>.Inst.stageId && Singleton<Data>.Inst.stageData.ContainsKey(missionStageId))
                {
                    // 判断资源是否更新
                    if(!RMS.CheckResourcesScene(missionStageId))
                        return;
                    
                    // The shared send buffer is cleared first so no leftover values from another
                    // request are sent with it.
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(missionStageId);
                    ClientSocket.sendPacket.Add(0);
                    ClientSocket.Send(4, 1, ClientSocket.sendPacket, true);
                }
                else
                {
                    UIs.OpenUI<UIPortal>(UIPortal.EKind.Stage, missionStageId);
                }
                break;
            case ENpcRank.Exchange:
                UIs.OpenUI<UIExchange>();
                break;
            case ENpcRank.Outskirt:
                // Opens the stage start screen for the current stage's town with a zero second
                // argument; an unconfigured current stage does nothing.
                if (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId))
                {
                    Singleton<Social>.Inst.ResetAssist();
                    UIs.OpenUI<UIStageStart>(Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].townId, (Byte)0);
                }
                break;
            case ENpcRank.Appraiser:
                UIs.OpenUI<UIAppraiser>();
                break;
        }
    }

    /// <summary>
    /// Role触发任务
    /// </summary>
    bool RoleTrigMission(RoleController senderRole, MissionInfo missionInfo, MissionSaveData missionSaveData)
    {
        // Returns true when this mission consumed the click, which stops TalkToRole from trying
        // the rest; unknown config or too low a level returns false.
        MissionData missionData;
        if (!Singleton<Data>.Inst.missionData.TryGetValue(missionSaveData.Id, out missionData))
            return false;

        // 角色等级不满足要求
        if (Singleton<Role>.Inst.roleData.level < missionData.requireLv)
            return false;

        // Event missions whose flag is already set are skipped, using the same daily or permanent
        // array choice as GetEventMissionFlag.
        if (missionData.kind == EMission.Event &&
            (missionData.isDailyFlag ? Function.GetFlag(eventDailyFlag, missionData.flagId) : Function.GetFlag(eventForeverFlag, missionData.flagId)))
            return false;

        switch (missionSaveData.state)
        {
            // In every state the check needs both the current stage and the clicked NPC to match
            // the configured pair.
            case EMissionState.None:
                // 任务开始
                if (Singleton<Stage>.Inst.stageId == missionData.beginStage && senderRole.npcId == missionData.beginNpc)
                {
                    // Begin sequence with BeginSequencerCallback and missionInfo passed back as
                    // its parameter.
                    SquencerMgr.Play(missionData.beginSequencerId, senderRole.roleId, null, null, BeginSequencerCallback, missionInfo);
                    return true;
                }
                break;
            case EMissionState.Doing:
                // 任务中
                if (Singleton<Stage>.Inst.stageId == missionData.beginStage && senderRole.npcId == missionData.beginNpc)
                {
                    // Replays the doing dialogue only; no callback, so the state does not change.
                    SquencerMgr.Play(missionData.doingSequencerId, senderRole.roleId);
                    return true;
                }
                break;
            case EMissionState.Done:
                // 任务完成
                if (Singleton<Stage>.Inst.stageId == missionData.endStage && senderRole.npcId == missionData.endNpc)
                {
                    // With the bag check for 1 failing, the click is still consumed, so no other
                    // mission's dialogue plays in its place.
                    if (!Singleton<Bag>.Inst.CheckBag(1))
                        return true;

                    SquencerMgr.Play(missionData.doneSequencerId, senderRole.roleId, null, null, DoneSequencerCallback, missionInfo);
                    return true;
                }

                // 继续任务中
                if (Singleton<Stage>.Inst.stageId == missionData.beginStage && senderRole.npcId == missionData.beginNpc && missionData.contentKind == EMissionContent.Dialog)
                {
                    SquencerMgr.Play(missionData.doingSequencerId, senderRole.roleId);
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// 任务开始剧情回调
    /// </summary>
    void BeginSequencerCallback(object parameter)
    {
        // Reached from the begin sequence or directly from DoMission; anything other than a
        // MissionInfo is ignored.
        if (parameter == null)
            return;
        if (!(parameter is MissionInfo))
            return;

        MissionInfo missionInfo = (MissionInfo)parameter;
        MissionSaveData missionSaveData = GetMission(missionInfo.kind, missionInfo.index);
        // Re-reads the stored state; if it has already left None while the sequence played,
        // nothing is sent, so the begin request goes out at most once per stored None state.
        if (missionSaveData.state != EMissionState.None)
            return;

        // Packet layout: kind as a byte, slot index, mission Id, sent as request 11/2.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((Byte)missionInfo.kind);
        ClientSocket.sendPacket.Add(missionInfo.index);
        ClientSocket.sendPacket.Add(missionInfo.Id);
        ClientSocket.Send(11, 2, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// 任务完成剧情回调
    /// </summary>
    void DoneSequencerCallback(object parameter)
    {
        // Same checks as BeginSequencerCallback, but for the finish step.
        if (parameter == null)
            return;
        if (!(parameter is MissionInfo))
            return;


        MissionInfo missionInfo = (MissionInfo)parameter;
        MissionSaveData missionSaveData = GetMission(missionInfo.kind, missionInfo.index);
        // Sends only while the stored state is still Done.
        if (missionSaveData.state != EMissionState.Done)
            return;

        // Same layout as the begin packet, sent as request 11/1.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((Byte)missionInfo.kind);
        ClientSocket.sendPacket.Add(missionInfo.index);
        ClientSocket.sendPacket.Add(missionInfo.Id);
        ClientSocket.Send(11, 1, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// 获取副本相关的任务信息
    /// </summary>
    public MissionInfo GetStageMissionInfo(ushort stageId)
    {
        // Returns the first Doing mission of Stage content whose contentParameters[0] equals
        // stageId, in dictionary enumeration order, or null when none matches.
        MissionData missionData;
        foreach (EMission missionKind in missions.Keys)
            foreach (byte missionIndex in missions[missionKind].Keys)
            {
                MissionSaveData missionSaveData = missions[missionKind][missionIndex];
                if (missionSaveData.state != EMissionState.Doing)
                    continue;

                if (!Singleton<Data>.Inst.missionData.TryGetValue(missions[missionKind][missionIndex].Id, out missionData))
                    continue;

                if (missionData.contentKind != EMissionContent.Stage)
                    continue;

                if (missionData.contentParameters[0] != stageId)
                    continue;

                return new MissionInfo(missionKind, missionIndex, missions[missionKind][missionIndex].Id);
            }

        return null;
    }
    /// <summary>
    /// Builds the set of stage ids the player may travel to: each configured town id from 1 to
    /// lastTownId maps to a stage, plus the main mission's begin stage, plus its end stage once it
    /// is Done. Example: lastTownId 3 with towns 1 to 3 configured and an untaken main mission
    /// gives those three town stages plus one begin stage, fewer if any of them coincide.
    /// </summary>
    public HashSet<ushort> GetAllowStage()
    {
        HashSet<ushort> stages = new HashSet<ushort>();

        // 城镇
        for (byte i = 1; i <= lastTownId; ++i)
        {
            if (!Singleton<Data>.Inst.towns.ContainsKey(i))
                continue;

            stages.Add(Singleton<Data>.Inst.towns[i]);
        }
        

        // 主线任务
        MissionData missionData;
        if (Singleton<Data>.Inst.missionData.TryGetValue(mainMission.Id, out missionData))
        {
            if (!stages.Contains(missionData.beginStage))
                stages.Add(missionData.beginStage);
            if (mainMission.state == EMissionState.Done && !stages.Contains(missionData.endStage))
                stages.Add(missionData.endStage);
        }

        return stages;
    }

    /// <summary>
    /// 是否有日常任务红点提示
    /// </summary>
    public bool DailyHaveRedDot()
    {
        // Off until lastMainMissionId reaches 109, then on while fewer than 10 daily missions are
        // counted; a count of 9 shows the dot, 10 hides it.
        if (lastMainMissionId < 109)
            return false;
        
        return GetMissionCount(EMission.Daily) < 10;
    }

    /// <summary>
    /// 是否有活动任务红点提示
    /// </summary>
    public bool EventHaveRedDot()
    {
        // Looks for at least one event mission the player can still take, then also requires fewer
        // than 5 event completions.
        bool isHave = false;
        for (int i = 0; i < Singleton<Data>.Inst.eventMissionList.Count; ++i)
        {
            MissionData missionData;
            if (!Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Data>.Inst.eventMissionList[i], out missionData))
                continue;
            if (missionData.kind != EMission.Event)
                continue;
            if (Singleton<Role>.Inst.roleData.level < missionData.requireLv)
                continue;
            // A prerequisite mission that exists in config must have its own flag set; a
            // prerequisite id absent from config imposes no condition.
            if (Singleton<Data>.Inst.missionData.ContainsKey(missionData.requireMission))
            {
                if (!GetEventMissionFlag(Singleton<Data>.Inst.missionData[missionData.requireMission].isDailyFlag, Singleton<Data>.Inst.missionData[missionData.requireMission].flagId))
                    continue;
            }
            // Missions whose own flag is already set no longer count.
            if (GetEventMissionFlag(missionData.isDailyFlag, missionData.flagId))
                continue;

            isHave = true;
            break;
        }

        return isHave && GetMissionCount(EMission.Event) < 5;
    }
    /// <summary>
    /// 是否有运营任务红点提示
    /// </summary>
    public bool ActivityHaveRedDot()
    {
        if (Singleton<Role>.Inst.roleData.level < 1)
            return false;

        // The local byte shadows the missionCount dictionary field inside this method.
        byte missionCount = GetMissionCount(EMission.Activity);
        // Checks six reward tiers: tier i is pending when the activity count reaches
        // UIMission.ActivityRewardRequire[i] and reward flag i + 1 is still unset. Example: a
        // count of 12 against a tier requirement of 10 with its flag unset returns true.
        for (int i = 0; i < 6; ++i)
            if (missionCount >= UIMission.ActivityRewardRequire[i] &&
                !Function.GetFlag(activityRewardFlag, i + 1))
                return true;

        return false;
    }

    /// <summary>
    /// 是否有帮派任务红点提示
    /// </summary>
    public bool GuildHaveRedDot()
    {
        // Requires level 23 or more and membership in a guild, then shows the dot while fewer than
        // 10 guild missions are counted.
        if (Singleton<Role>.Inst.roleData.level < 23)
            return false;

        if (!Singleton<Guild>.Inst.haveGuild)
            return false;

        return GetMissionCount(EMission.Guild) < 10;
    }
    #endregion
}

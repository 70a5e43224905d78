/*
 * Holds the player's dungeon state: remaining attempts, a 35-byte completion flag array, known
 * teams keyed by id, and the current team and PVP parameters. CheckDungeon gates entry by stage
 * level, remaining attempts, energy and bag space. CheckDungeonPass runs that gate first and then
 * requires every achievement flag of the stage. With no attempts left and messages on, a mall
 * query leads to a confirm box whose OK sends a reset purchase. Team updates add, replace or
 * remove entries, then refresh the team UI if it is visible.
 */
using System;
using System.Collections.Generic;

public class Dungeon : Singleton<Dungeon>
{
	// 今天还可以进行副本的次数
	public byte dungeonChance; //副本挑战剩余次数
	// 副本完成情况
	public byte[] dungeonFlag = new byte[35];
	// 团队
	public Dictionary<uint, TeamInfo> teams = new Dictionary<uint, TeamInfo>();
	public uint currentTeamId;
	// 当前副本参数
	public TeamMateInfo currentTeamMateInfo = new TeamMateInfo();
	// 当前PVP副本参数
	public PVPRoomInfo currentPVPRoomInfo = new PVPRoomInfo();

	public void Reset()
	{
		dungeonChance = 0;
		dungeonFlag = new byte[35];
		teams.Clear();
		currentTeamId = 0;
		currentTeamMateInfo = new TeamMateInfo();
	}

	/// <summary>
	/// 能否进入副本
	/// </summary>
	/// <param name="showMessage">是否展示失败消息</param>
	public bool CheckDungeon(ushort stageId, bool showMessage = true)
	{
		StageData _stageData = new StageData();

		// Unknown stage ids fail silently, even when showMessage is true.
		if(!Data.Inst.stageData.TryGetValue(stageId, out _stageData))
			return false;

		// 等级判断
		if (Role.Inst.roleData.level < _stageData.requireLevel)
		{
			if (showMessage)
				UIs.AddCenterMessage(string.Format(Text.Get(490), _stageData.requireLevel));
			return false;
		}

		// 剩余挑战次数判断
		if (dungeonChance == 0)
		{
			// Instead of a text message, queries the reset price; the reply arrives in
			// DungeonResetQueryCallback, which opens the confirm dialog.
			if(showMessage)
				Mall.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.DungeonReset }, DungeonResetQueryCallback);
			return false;
		}

		// 是否能进入副本
		if (!Role.Inst.CheckEnergy(_stageData.requireEnergy, showMessage))
		{
			if (showMessage)
				UIs.AddCenterMessage(Text.Get(478));
			return false;
		}

		// 是否能增加奖品
		if (!Bag.Inst.CheckBag(1))
			return false;

		return true;
	}

	/// <summary>
	/// 判断副本对应成就是否完成
	/// </summary>
	public bool CheckDungeonPass(ushort stageId, bool showMessage = true)
	{
		// 现判断是否可以进入副本
		if (!CheckDungeon(stageId, showMessage))
			return false;

		Dictionary<ushort, DungeonAchievementData> _dungeonAchievementData = new Dictionary<ushort, DungeonAchievementData>();
		if (!Data.Inst.dungeonAchievementData.TryGetValue(stageId, out _dungeonAchievementData))
			return false;

		foreach (var id in _dungeonAchievementData.Keys)
		{
			// Each achievement key of the stage maps through stageLogicData to a flag index in
			// dungeonFlag; one unset flag fails the whole check.
			if (!Function.GetFlag(Dungeon.Inst.dungeonFlag, (int)Data.Inst.stageLogicData[stageId][id].achievementId))
			{
				if (showMessage)
					UIs.AddCenterMessage(Text.Get(52473));
				return false;
			}
		}
		return true;
	}

	void DungeonResetQueryCallback(bool success, EUISell[] ids)
	{
		// The dialog needs both a successful query and a cached DungeonReset entry, whose
		// nextPrice fills the message.
		if(success && Mall.Inst.uiConsumer.ContainsKey(EUISell.DungeonReset))
		{
			UIs.OpenWaitUI<UICheckBox>(
				Text.Get(990),
				string.Format(Text.Get(988), Mall.Inst.uiConsumer[EUISell.DungeonReset].nextPrice),
				Text.Get(801),
				Text.Get(802),
				String.Empty,
				new UICheckBox.CheckCallback(DungeonResetCheckCallback)
			);
		}
	}

	void DungeonResetCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		// Only OK sends the reset purchase; any other result just closes the box.
		switch(result)
		{
		case UICheckBox.ECheckResult.OK:
			Mall.Inst.Send_UIConsume(EUISell.DungeonReset);
			break;
		}
	}

	#region 副本队伍
	public void SetDungeonTeamInfo(uint teamId, TeamInfo teamInfo)
	{
		// 副本队伍
		if (teamInfo.mateCount > 0)
		{
			if (!teams.ContainsKey(teamId))
			{
				teams.Add(teamId, teamInfo);
			}
			else
			{
				teams[teamId] = teamInfo;
			}
		}
		// 队伍取消
		else
		{
			// A mateCount of zero means the team was cancelled; an unknown id is ignored.
			if (teams.ContainsKey(teamId))
			{
				teams.Remove(teamId);
			}
		}

		// 更新团队UI列表
		UIDungeonTeam _ui = UIs.GetUI<UIDungeonTeam>();
		if (_ui != null && _ui.isVisible)
			_ui.UpdateTeam();
	}

	public void ClearDungeonTeamInfo()
	{
		teams.Clear();
	}
	#endregion
}

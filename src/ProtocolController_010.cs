/*
 * Map and stage packets are handled here: joining, phase changes, end-of-stage results, map state,
 * trigger enter and exit, map chests, and dungeon team management. Each handler reads fields in
 * the order of its Get calls and routes them to singletons. Stage gets playback and stage state,
 * Dungeon and Activity get team data, and Role gets flags and chat messages. The matching UI is
 * then refreshed when it exists and is visible. The team handlers share
 * Dungeon.currentTeamMateInfo: 010_040 rebuilds it, 010_042 and 010_043 patch one slot only when
 * the packet's team id matches, and 010_039 resets it when the team id becomes 0. Slot numbers on
 * the wire are 1-based and are shifted to 0-based.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ProtocolController
{
	/// <summary>
	/// 加入地图
	/// </summary>
	public void Protocol_010_001(Packet packet)
	{
		byte kind = packet.Get<byte>(0);

		// The kind is logged. Of the kinds shown, only 1 acts here, by closing the stage-start
		// screen.
		D.Log(kind);

		switch (kind)
		{
			case 1:
				UIs.CloseUI<UIStageStart>();
				break;
			case 5:
				break;
		}
	}

	/// <summary>
	/// 地图中，新的阶段完成
	/// </summary>
	public void Protocol_010_002(Packet packet)
	{
		// C# evaluates arguments left to right, so the two ushorts and the uint are read in
		// parameter order before ChangePhase starts as a coroutine.
		CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangePhase(packet.Get<ushort>(0), packet.Get<ushort>(0), packet.Get<uint>(0)));
	}

	/// <summary>
	/// 地图中，某对象已死亡
	/// </summary>
	public void Protocol_010_003(Packet packet)
	{
		Singleton<Stage>.Inst.PlayStageShow(EStageShow.StopSequeencer, packet.Get<ushort>(0));
	}

	/// <summary>
	/// 地图中，AI3C扩展，结算
	/// </summary>
	public void Protocol_010_004(Packet packet)
	{
		ushort sequenceId = packet.Get<ushort>(0);

		// An unknown stage id returns before any result fields are read.
		if (!Singleton<Data>.Inst.stageData.ContainsKey(sequenceId))
		{
			return;
		}

		uint maxCombo = packet.Get<uint>(0);
		uint killedCount = packet.Get<uint>(0);
		uint score = packet.Get<uint>(0);

		bool forceIndex0 = packet.Get<bool>(false);
		byte id = packet.Get<byte>(0);

		// Exactly five reward entries are always read, whatever the stage awarded.
		RewardData[] rewardIndex = new RewardData[5];
		for (int i = 0; i < 5; i++)
		{
			rewardIndex[i] = packet.Get<RewardData>(new RewardData());
		}

		// The gear achievement is checked before the end show plays.
		Singleton<Achievement>.Inst.CheckDone(EAchievement.PassStageByGear, sequenceId);

		string sequenceName = Text.Get(Singleton<Data>.Inst.stageData[sequenceId].name);
		Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, sequenceId, maxCombo, score, killedCount, forceIndex0, id, rewardIndex);
	}

	/// <summary>
	/// 3C扩展，更精确，推荐
	/// </summary>
	public void Protocol_010_005(Packet packet)
	{
		ushort sequenceId = packet.Get<ushort>(0);

		StageData data;

		// TryGetValue keeps the StageData, so its name and endShow flag can be used below without
		// a second lookup.
		if (!Singleton<Data>.Inst.stageData.TryGetValue(sequenceId, out data))
		{
			return;
		}

		uint maxCombo = packet.Get<uint>(0);
		uint killedCount = packet.Get<uint>(0);

		byte playerCount = packet.Get<byte>(0);

		Dictionary<uint, string> players = new Dictionary<uint, string>();

		// A repeated player key keeps the first name. Later duplicates are still read, so the
		// fields after the list stay in line.
		for (int i = 0; i < playerCount; i++)
		{
			uint playerKey = packet.Get<uint>(0);
			string playerName = packet.Get<string>(string.Empty);

			if (!players.ContainsKey(playerKey))
			{
				players.Add(playerKey, playerName);
			}
		}

		// Read right after the player list: career, name and weapon id of the top damage dealer.
		ECareer maxHarmCareer = packet.Get<ECareer>(0);
		string maxHarmerName = packet.Get<string>(string.Empty);
		ushort maxHarmWeapon = packet.Get<ushort>(0);

		byte rewardCount = packet.Get<byte>(0);

		// The array is sized by the count byte, so a count of 0 gives an empty reward array.
		RewardData[] rewards = new RewardData[rewardCount];

		for (int i = 0; i < rewardCount; i++)
		{
			rewards[i] = packet.Get<RewardData>(new RewardData());
		}

		Singleton<Achievement>.Inst.CheckDone(EAchievement.PassStageByGear, sequenceId);

		string sequenceName = Text.Get(data.name);
		// Stages marked endShow play StageEndShow first, then the StageEnd result.
		if (data.endShow)
		{
			Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEndShow, true);
		}
		Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, sequenceId, maxCombo, killedCount, players, maxHarmCareer, maxHarmerName, maxHarmWeapon, rewards);
	}

	/// <summary>
	/// 就更精确一些了
	/// Combo之类
	/// </summary>
	public void Protocol_010_006(Packet packet)
	{
	}

	/// <summary>
	/// 开启一个地图宝箱
	/// </summary>
	public void Protocol_010_010(Packet packet)
	{
		// Only needKey 1 opens a reward box. Values 0, 2 and any others read nothing further.
		byte needKey = packet.Get<byte>(0);

		switch (needKey)
		{
			case 1:
			{
				byte index = packet.Get<byte>(0);
				// An index of 0 or 1 uses two joined texts as the title. A larger index, for
				// example 3, is formatted into a numbered title. The packet is passed by ref so
				// the reward box reads the reward fields that follow.
				UIGetItemBox.RecieveAndShowReward(0, (index <= 1) ? Text.Get(461) + Text.Get(468) : string.Format(Text.Get(52920), index), ref packet);
			}
			break;
			case 0:
			case 2:
			default:
				break;
		}
	}

	/// <summary>
	/// 城镇标志
	/// </summary>
	public void Protocol_010_011(Packet packet)
	{
		// Two bytes are read left to right as the two SetTownFlag arguments.
		Singleton<Role>.Inst.SetTownFlag(packet.Get<byte>(0), packet.Get<byte>(0));
	}

	/// <summary>
	/// 地图贡献度
	/// 館榮譽
	/// </summary>
	public void Protocol_010_012(Packet packet)
	{
		// The ushort and then the byte become the two SetStageAchieve arguments.
		Singleton<Role>.Inst.SetStageAchieve(packet.Get<ushort>(0), packet.Get<byte>(0));
	}

	/// <summary>
	/// 通天塔通关标志
	/// </summary>
	public void Protocol_010_013(Packet packet)
	{
		// The ushort picks the flag position in dungeonFlag and the bool is its new value. The
		// achievement check runs afterwards so it sees the updated flag.
		Function.SetFlag(Singleton<Dungeon>.Inst.dungeonFlag, packet.Get<ushort>(0), packet.Get<bool>(false));
		Singleton<Achievement>.Inst.CheckDone(EAchievement.DungeonFlag);

	}

	/// <summary>
	/// 玩家放弃地图
	/// CCMD_TEST_STAGE_QUIT
	/// </summary>
	public void Protocol_010_014(Packet packet)
	{
		byte kind = packet.Get<byte>(0);

		switch (kind)
		{
			case 0:
				break;
			case 1:
				break;
		}
	}

	/// <summary>
	/// 3C扩展，更精确，新玩法
	/// </summary>
	public void Protocol_010_015(Packet packet)
	{
		// Fields arrive in this fixed order: two single values, then lose and win titles, each
		// followed by a count byte and that many uint parameters, then count-prefixed rewards.
		bool forceIndex0 = packet.Get<bool>(false);
		uint id = packet.Get<uint>(0);
		ushort winScore = packet.Get<ushort>(0);
		uint parameter = packet.Get<uint>(0);
		uint loseTitle = packet.Get<uint>(0);
		byte loseTitleParam1Count = packet.Get<byte>(0);
		uint[] loseTitleParam1 = new uint[loseTitleParam1Count];
		for (int i = 0; i < loseTitleParam1Count; i++)
		{
			loseTitleParam1[i] = packet.Get<uint>(0);
		}
		uint winTitle = packet.Get<uint>(0);
		byte winTitleParam1Count = packet.Get<byte>(0);
		uint[] winTitleParam1 = new uint[winTitleParam1Count];
		for (int i = 0; i < winTitleParam1Count; i++)
		{
			winTitleParam1[i] = packet.Get<uint>(0);
		}

		byte rewardCount = packet.Get<byte>(0);
		// The list capacity is preset from the count byte. A count of 0 gives an empty list.
		List<RewardData> rewards = new List<RewardData>((int)rewardCount);
		for (int i = 0; i < rewardCount; i++)
		{
			rewards.Add(packet.Get<RewardData>(new RewardData()));
		}

		// Unlike 010_005, the end-show decision uses the current Stage.stageId rather than an id
		// from the packet. No show runs if that id is not in stageData.
		if (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId))
		{
			if (Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].endShow)
			{
				Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEndShow, forceIndex0);
			}
		}

		// ParseMailContent fills each title template with its parameter array before both strings
		// go to the activity end show.
		Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, forceIndex0, id, winScore, parameter, Function.ParseMailContent(Text.Get(loseTitle), loseTitleParam1), Function.ParseMailContent(Text.Get(winTitle), winTitleParam1), rewards);
	}

	/// <summary>
	/// 3C扩展，更精确，新玩法
	/// </summary>
	public void Protocol_010_016(Packet packet)
	{
		// No field is read here; UIComposite reads the fight result from the packet.
		UIs.GetUI<UIComposite>().UpdateFightResult(packet);
	}

	/// <summary>
	/// 地图状态
	/// </summary>
	public void Protocol_010_020(Packet packet)
	{
		// The kind selects one of the cases below. A kind not listed reads nothing more.
		byte kind = packet.Get<byte>(0);

		switch (kind)
		{
			// 0	= 地图结算，转向UIStageEnd
			case 0:
			{
				Singleton<Stage>.Inst.PlayStageShow(EStageShow.Finished);
				break;
			}
			// 1	= 收到邀请
			case 1:
			{
				// The invite data is passed to the check box, so InviteCheckCallback gets it back
				// when the player answers.
				FriendSaveData inviteData = packet.Get<FriendSaveData>(new FriendSaveData());

				UIs.OpenTownUI<UICheckBox>(Text.Get(488), string.Format(Text.Get(489), Function.GetCareerText(inviteData.career), inviteData.name, inviteData.score), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Singleton<Social>.Inst.InviteCheckCallback), inviteData);
				break;
			}
			// 2	= 地图中的消息，显示在屏幕上方
			case 2:
			{
				// Four flag bytes are always read in turn, and each nonzero one adds its own
				// marquee line. For example, bytes 1,0,0,2 show the first and fourth messages.
				if (packet.Get<byte>(0) > 0)
				{
					UIs.AddMarqueeMessage(Text.Get(38240));
				}

				if (packet.Get<byte>(0) > 0)
				{
					UIs.AddMarqueeMessage(Text.Get(38241));
				}

				if (packet.Get<byte>(0) > 0)
				{
					UIs.AddMarqueeMessage(Text.Get(38242));
				}

				if (packet.Get<byte>(0) > 0)
				{
					UIs.AddMarqueeMessage(Text.Get(38243));
				}

				break;
			}
			/// 3	= 地图信息1	DWORD
			/// 询问和回答
			case 3:
			{
				// Kind 3 stores a uint and kind 4 a ushort in the same stageInfo field.
				Singleton<Stage>.Inst.stageInfo = packet.Get<uint>(0);
				break;
			}
			/// 4	= 地图信息2	WORD
			/// 询问和回答
			case 4:
			{
				Singleton<Stage>.Inst.stageInfo = packet.Get<ushort>(0);
				break;
			}
			/// 5	= 矿场活动开采剩余时间	WORD
			/// 服务器验证和每3000ms回答
			case 5:
			{
				// startTime is set that many seconds before server time. For example, 120 puts it
				// 120 seconds earlier. The battle UI then recomputes its timer if it is visible.
				Singleton<Stage>.Inst.startTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(-1 * packet.Get<ushort>(0));

				UIBattle ui1 = UIs.GetUI<UIBattle>();
				if ((UnityEngine.Object)ui1 != null && ui1.isVisible)
				{
					ui1.UpdateTimeLeft();
				}
				break;
			}
			/// 6	= 修改士气值	BYTE
			/// 服务器修改
			case 6:
			{
				// The fury byte is stored first, then the battle UI is redrawn if visible, then
				// the teaching check runs.
				Singleton<Stage>.Inst.currentFury = packet.Get<byte>(0);

				UIBattle ui6 = UIs.GetUI<UIBattle>();
				if ((UnityEngine.Object)ui6 != null && ui6.isVisible)
				{
					ui6.UpdateTransform();
				}

				Singleton<Teach>.Inst.ResultTeachNeed(1);
				break;
			}
			/// 7	= 更新自己的队伍
			/// 数据
			case 7:
			{
				// If the battle UI does not exist, the team list in this packet is not read at
				// all.
				UIBattle ui7 = UIs.GetUI<UIBattle>();
				if ((UnityEngine.Object)ui7 != null)
				{
					// The list is cleared and rebuilt. The leader is the last entry whose bool is
					// true. If none is true, mateLeaderRoleId keeps its earlier value.
					ui7.teamMateRoleId.Clear();

					byte teamMateCount = packet.Get<byte>(0);
					for (int i = 0; i < teamMateCount; i++)
					{
						uint roleId = packet.Get<uint>(0);

						ui7.teamMateRoleId.Add(roleId);

						if (packet.Get<bool>(false))
						{
							ui7.mateLeaderRoleId = roleId;
						}
					}

					// The role ids are stored even while hidden. Only the redraw waits for
					// visibility.
					if (ui7.isVisible)
					{
						ui7.UpdateTeam();
					}
				}
				break;
			}
			/// 8	= 正在召唤的怪物或士兵消息
			/// 序列ID、等级（服务器自己计算等级）
			case 8:
			{
				// Two uints are read left to right and passed with the General show.
				Singleton<Stage>.Inst.PlayStageShow(EStageShow.General, packet.Get<uint>(0), packet.Get<uint>(0));
				break;
			}
			/// 9	= 更新敌人的队伍
			/// 数据
			case 9:
			{
				// Same rebuild as kind 7, but for the enemy list and enemy leader.
				UIBattle ui9 = UIs.GetUI<UIBattle>();
				if ((UnityEngine.Object)ui9 != null)
				{
					ui9.enemyMateRoleId.Clear();

					byte teamMateCount = packet.Get<byte>(0);
					for (int i = 0; i < teamMateCount; i++)
					{
						uint roleId = packet.Get<uint>(0);

						ui9.enemyMateRoleId.Add(roleId);

						if (packet.Get<bool>(false))
						{
							ui9.enemyLeaderRoleId = roleId;
						}
					}

					if (ui9.isVisible)
					{
						ui9.UpdateEnemy();
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// 地图中，触发TriggerIndex，服务器需要验证
	/// </summary>
	public void Protocol_010_022(Packet packet)
	{
		// Only kind 1 is handled. An index with no plant object in the stage returns without
		// change.
		byte kind = packet.Get<byte>(0);

		switch (kind)
		{
			case 1:
			{
				ushort index = packet.Get<ushort>(0);

				PlantObjectController plantObject;
				if (!Singleton<Stage>.Inst.plantObjects.TryGetValue(index, out plantObject))
				{
					return;
				}

				switch (plantObject.kind)
				{
					case EPlantObject.Trigger:
					{
						// The object's enterSwitch decides activation. Deactive and Active are
						// fixed, and only ServerControl reads one more bool from the packet.
						switch (plantObject.enterSwitch)
						{
							case ETriggerEnterSwitch.Deactive:
							{
								plantObject.SetActive(false);
								break;
							}
							case ETriggerEnterSwitch.Active:
							{
								plantObject.SetActive(true);
								break;
							}
							case ETriggerEnterSwitch.ServerControl:
							{
								plantObject.SetActive(packet.Get<bool>(false));
								break;
							}
						}

						StageTriggerData data;

						// The trigger's parameter, narrowed to ushort, is the key into
						// stageTriggerData. The event kind picks the effect, and Flag and Skill do
						// nothing here.
						if (Singleton<Data>.Inst.stageTriggerData.TryGetValue((ushort)plantObject.parameter, out data))
						{
							switch (data.kind)
							{
								case ETriggerEvent.Flag:
								{
									break;
								}
								case ETriggerEvent.Skill:
								{
									break;
								}
								case ETriggerEvent.EarthQuake:
								{
									// The duration comes from the trigger's first parameter, and
									// the shake strength is fixed at 0.2 on each axis.
									CameraController.Inst.RandomShakeCamera(data.parameters[0], Vector3.one * 0.2f);
									break;
								}
								case ETriggerEvent.CenterMessage:
								{
									UIs.AddCenterMessage(Text.Get(data.parameters[0]));
									break;
								}
								case ETriggerEvent.Sequencer:
								{
									// The first parameter is the sequencer id.
									// Stage.SequencerCallback is passed so Stage is notified by
									// the sequencer.
									Singleton<Stage>.Inst.PlayStageShow(EStageShow.Sequeencer, (ushort)data.parameters[0], new SquencerMgr.ObjectCallBack(Singleton<Stage>.Inst.SequencerCallback), (uint)0);
									break;
								}
							}
						}
						break;
					}
					case EPlantObject.NpcLock:
					{
						// NpcLock objects are always switched off on enter.
						plantObject.SetActive(false);
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// 地图中，触发TriggerExitIndex，服务器需要验证
	/// </summary>
	public void Protocol_010_024(Packet packet)
	{
		byte kind = packet.Get<byte>(0);

		switch (kind)
		{
			case 1:
			{
				ushort index = packet.Get<ushort>(0);

				if (!Singleton<Stage>.Inst.plantObjects.ContainsKey(index))
				{
					return;
				}

				// Only Trigger objects whose exitChange is set react, by switching to their
				// exitSwitch state. Other kinds are left as they are.
				EPlantObject triggerType = Singleton<Stage>.Inst.plantObjects[index].kind;

				switch (triggerType)
				{
					case EPlantObject.Trigger:
					{
						if (Singleton<Stage>.Inst.plantObjects[index].exitChange)
						{
							Singleton<Stage>.Inst.plantObjects[index].SetActive(Singleton<Stage>.Inst.plantObjects[index].exitSwitch);
						}
					}
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// 组队成功
	/// 更新组队信息
	/// 带着 activityId
	/// </summary>
	public void Protocol_010_030(Packet packet)
	{
		// activityId and leftTimes are stored before the type byte, so they update even when the
		// type is not 1.
		Singleton<Activity>.Inst.activityId = packet.Get<ushort>(0);

		Singleton<Activity>.Inst.leftTimes = packet.Get<byte>(0);

		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
			{
				// Type 1 clears the team table and refills it with count entries, each keyed by a
				// uint team id.
				Singleton<Dungeon>.Inst.ClearDungeonTeamInfo();

				ushort count = packet.Get<ushort>(0);

				for (int i = 0; i < count; i++)
				{
					Singleton<Dungeon>.Inst.SetDungeonTeamInfo(packet.Get<uint>(0), packet.Get<TeamInfo>(new TeamInfo()));
				}
			}
			break;
		}

		UIDungeonTeam ui = UIs.GetUI<UIDungeonTeam>();

		// If the team UI does not exist nothing is shown. A hidden one is opened with the activity
		// id and remaining times, and a visible one is refreshed.
		if ((UnityEngine.Object)ui != null)
		{
			if (ui.isVisible)
			{
				ui.UpdateTeam();
				ui.UpdateActivity(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
			}
			else
			{
				UIs.OpenUI<UIDungeonTeam>(Singleton<Activity>.Inst.activityId, Singleton<Activity>.Inst.leftTimes);
			}
		}
	}

	/// <summary>
	/// 新建组队成功
	/// </summary>
	public void Protocol_010_031(Packet packet)
	{
		// The team id key is read first, then its TeamInfo.
		Singleton<Dungeon>.Inst.SetDungeonTeamInfo(packet.Get<uint>(0), packet.Get<TeamInfo>(new TeamInfo()));
	}

	/// <summary>
	/// 新的组队信息
	/// </summary>
	public void Protocol_010_032(Packet packet)
	{
		Singleton<Dungeon>.Inst.SetDungeonTeamInfo(packet.Get<uint>(0), packet.Get<TeamInfo>(new TeamInfo()));
	}

	/// <summary>
	/// 退出组队
	/// </summary>
	public void Protocol_010_033(Packet packet)
	{
		// Leaving stores a fresh, empty TeamInfo under the team id rather than removing the entry.
		Singleton<Dungeon>.Inst.SetDungeonTeamInfo(packet.Get<uint>(0), new TeamInfo());
	}

	/// <summary>
	/// 别人组队战开始成功
	/// </summary>
	public void Protocol_010_034(Packet packet)
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
			{
				// This only matters while the stage-end screen exists. Team ids not already listed
				// there are ignored.
				UIStageEnd ui = UIs.GetUI<UIStageEnd>();

				if (ui == null)
				{
					return;
				}

				uint teamId = packet.Get<uint>(0);

				if (!ui.teamReady.ContainsKey(teamId))
				{
					return;
				}

				// The bool replaces that team's ready state before the list is redrawn.
				ui.teamReady[teamId] = packet.Get<bool>(false);

				ui.UpdateTeam();
			}
			break;
		}
	}

	/// <summary>
	/// 有组队结束
	/// </summary>
	public void Protocol_010_035(Packet packet)
	{
		UIStageEnd ui = UIs.GetUI<UIStageEnd>();

		if (ui == null)
		{
			return;
		}

		uint teamId = packet.Get<uint>(0);

		if (!ui.teamReady.ContainsKey(teamId))
		{
			return;
		}

		// The finished team is removed from the stage-end list.
		ui.teamReady.Remove(teamId);

		ui.UpdateTeam();
	}

	/// <summary>
	/// 组队ID
	/// </summary>
	public void Protocol_010_039(Packet packet)
	{
		// The team UI is refreshed with the new id first. An id of 0 then also clears the mate
		// info and redraws the mate slots.
		Singleton<Dungeon>.Inst.currentTeamId = packet.Get<uint>(0);

		UIDungeonTeam ui = UIs.GetUI<UIDungeonTeam>();

		if ((ui != null) && (ui.isVisible))
		{
			ui.UpdateTeam();
		}

		if (Singleton<Dungeon>.Inst.currentTeamId == 0)
		{
			Singleton<Dungeon>.Inst.currentTeamMateInfo = new TeamMateInfo();

			if ((ui != null) && (ui.isVisible))
			{
				ui.UpdateMate();
			}
		}
	}

	/// <summary>
	/// 组队队友信息
	/// </summary>
	public void Protocol_010_040(Packet packet)
	{
		// The info is rebuilt from scratch, so any slot not sent in this packet ends up empty.
		Singleton<Dungeon>.Inst.currentTeamMateInfo = new TeamMateInfo();

		Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId = packet.Get<uint>(0);

		// 1-based on the wire. Mathf.Max stops 0 from going negative, so 0 and 1 both become slot
		// 0, and 3 becomes slot 2.
		Singleton<Dungeon>.Inst.currentTeamMateInfo.leaderIndex = (byte)Mathf.Max(packet.Get<byte>(0) - 1, 0);

		byte count = packet.Get<byte>(0);

		for (int i = 0; i < count; i++)
		{
			byte index = (byte)Mathf.Max(packet.Get<byte>(0) - 1, 0);

			if (index < 0 || index >= Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length)
			{
				continue;
			}

			// The server id is taken from the local login server, not from the packet.
			Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].serverId = Singleton<Role>.Inst.loginServerId;
			Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].roleId = packet.Get<uint>(0);
			Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].name = packet.Get<string>(string.Empty);
			Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].ready = packet.Get<bool>(false);
			Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].score = packet.Get<uint>(0);
			Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].career = packet.Get<ECareer>(0);
			ushort weaponItemId = packet.Get<ushort>(0);
			// The weapon comes from the item's data. An item id not in itemData gives
			// EWeapon.None.
			Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponItemId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponItemId]) : EWeapon.None;
		}

		UIDungeonTeam ui = UIs.GetUI<UIDungeonTeam>();

		// A hidden team UI is opened with no arguments, and a visible one only redraws its mate
		// slots.
		if ((UnityEngine.Object)ui != null)
		{
			if (ui.isVisible)
			{
				ui.UpdateMate();
			}
			else
			{
				UIs.OpenUI<UIDungeonTeam>();
			}
		}
	}

	/// <summary>
	/// 退出组队
	/// </summary>
	public void Protocol_010_041(Packet packet)
	{
		// Types 3, 4, 6 and 8 show a center message, and 5 asks for confirmation through
		// ArathiBasin's give-up callback. The rest show nothing.
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
			{
			}
			break;
			case 2:
			{
			}
			break;
			case 3:
			{
				UIs.AddCenterMessage(Text.Get(38983));
			}
			break;
			case 4:
			{
				UIs.AddCenterMessage(Text.Get(52338));
			}
			break;
			case 5:
			{
				UIs.OpenUI<UICheckBox>(Text.Get(38989), Text.Get(38988), Text.Get(499), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Singleton<ArathiBasin>.Inst.GiveUpCheckCallback));
			}
			break;
			case 6:
			{
				UIs.AddCenterMessage(Text.Get(38982));
			}
			break;
			case 7:
			{
			}
			break;
			case 8:
			{
				UIs.AddCenterMessage(Text.Get(38469));
			}
			break;
		}
	}

	/// <summary>
	/// 队员修改
	/// </summary>
	public void Protocol_010_042(Packet packet)
	{
		// A packet for another team returns here, before the slot fields are read.
		if (Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId != packet.Get<uint>(0))
		{
			return;
		}

		// Same 1-based to 0-based conversion as in 010_040. Out-of-range slots return without
		// change.
		byte index = (byte)Mathf.Max(packet.Get<byte>(0) - 1, 0);

		if (index < 0 || index >= Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length)
		{
			return;
		}

		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].serverId = Singleton<Role>.Inst.loginServerId;
		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].roleId = packet.Get<uint>(0);
		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].name = packet.Get<string>(string.Empty);
		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].ready = packet.Get<bool>(false);
		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].score = packet.Get<uint>(0);
		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].career = packet.Get<ECareer>(0);
		ushort weaponItemId = packet.Get<ushort>(0);
		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponItemId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponItemId]) : EWeapon.None;

		UIDungeonTeam ui = UIs.GetUI<UIDungeonTeam>();

		if ((ui != null) && (ui.isVisible))
		{
			ui.UpdateMate();
		}
	}

	/// <summary>
	/// 队员退出
	/// </summary>
	public void Protocol_010_043(Packet packet)
	{
		if (Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId != packet.Get<uint>(0))
		{
			return;
		}

		byte index = (byte)Mathf.Max(packet.Get<byte>(0) - 1, 0);

		if (index < 0 || index >= Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length)
		{
			return;
		}

		// The new leader slot is converted the same way. If it is out of range, the whole packet
		// is ignored and the leaving mate's slot is not cleared.
		byte newLeaderIndex = (byte)Mathf.Max(packet.Get<byte>(0) - 1, 0);

		if (newLeaderIndex < 0 || newLeaderIndex >= Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length)
		{
			return;
		}

		Singleton<Dungeon>.Inst.currentTeamMateInfo.leaderIndex = newLeaderIndex;

		// The leaving mate's slot is reset to a default TeamMate.
		Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index] = new TeamMate();

		UIDungeonTeam ui = UIs.GetUI<UIDungeonTeam>();

		if ((ui != null) && (ui.isVisible))
		{
			ui.UpdateMate();
		}
	}

	/// <summary>
	/// 接受请求结果
	/// </summary>
	public void Protocol_010_045(Packet packet)
	{
		// Only result type 3 shows a message.
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
			{
				break;
			}
			case 2:
			{
				break;
			}
			case 3:
			{
				UIs.AddCenterMessage(Text.Get(52244));
				break;
			}
		}
	}

	/// <summary>
	/// 拒绝请求结果
	/// </summary>
	public void Protocol_010_046(Packet packet)
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
			{
				break;
			}
			case 2:
			{
				break;
			}
			case 3:
			{
				break;
			}
		}
	}

	/// <summary>
	/// 漆白邀请队伍
	/// </summary>
	public void Protocol_010_047(Packet packet)
	{
		ChatData data = new ChatData();

		data.dungeonInfo = new DungeonInfo();
		// The stage id, activity id and team id come first. A stage id missing from stageData
		// returns before the inviter fields are read.
		data.dungeonInfo.stageId = packet.Get<ushort>(0);
		data.dungeonInfo.activityId = packet.Get<ushort>(0);
		data.dungeonInfo.teamId = packet.Get<uint>(0);

		StageData stageData;

		if (!Singleton<Data>.Inst.stageData.TryGetValue(data.dungeonInfo.stageId, out stageData))
		{
			return;
		}

		data.roleVIP = packet.Get<byte>(0);
		data.roleId = packet.Get<uint>(0);
		data.roleName = packet.Get<string>(string.Empty);

		ActivityData activityData;

		// 组队战邀请
		if (Singleton<Data>.Inst.activityData.TryGetValue(data.dungeonInfo.activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
				// 宝库
				case EActivity.TreasureYang:
				{
					data.channel = EChannel.Dungeon;
					data.message = string.Format(Text.Get(75007), stageData.requireLevel, Text.Get(stageData.name));
					break;
				}
				// 光速阿拉希
				case EActivity.ArathiBasin:
				// 塔防战
				case EActivity.TowerDefense:
				{
					data.channel = EChannel.Guild;
					data.message = string.Format(Text.Get(52289), stageData.requireLevel, Text.Get(stageData.name));
					break;
				}
				case EActivity.PVP33:
				{
					data.channel = EChannel.World;
					// PVP33 uses the activity's own level and name, while the other cases use the
					// stage's.
					data.message = string.Format(Text.Get(76277), activityData.requireLv, Text.Get(activityData.name));
					break;
				}
				default:
				{
					break;
				}
			}
		}
		// 副本邀请
		else
		{
			// An activity id not in activityData is treated as a dungeon invite built from the
			// stage data.
			data.channel = EChannel.Dungeon;
			data.message = string.Format(Text.Get(52286), stageData.requireLevel, Text.Get(stageData.name));
		}

		Singleton<Role>.Inst.AddMessage(data);
	}

	/// <summary>
	/// 更新排行信息
	/// </summary>
	public void Protocol_010_048(Packet packet)
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
			{
				// Type 1 shows a reward box that reads its rewards from the rest of the packet.
				UIGetItemBox.RecieveAndShowReward(EOpenUI.UI, Text.Get(52475), ref packet);
				break;
			}
		}
	}
}

/*
 * Mission result packets from the server are handled here. Most handlers only read and log a
 * result byte. A successful new-hand mission resolves its name from missionData and fills in a
 * stage or activity name where the mission kind needs one. It then shows a center message and a
 * reward box and runs the teaching checks. The remaining handlers store the activity reward flag
 * or pass a new mission to Mission.
 */
using System;
using UnityEngine;

public partial class ProtocolController
{
	/// <summary>
	/// 领取了新手任务
	/// </summary>
	public void Protocol_011_001(Packet packet)
	{
		// Only result 1 goes on to read the mission save data.
		byte error = packet.Get<byte>(0);

		D.Log(error);

		switch (error)
		{
			case 1:
			{
				MissionSaveData sd = packet.Get<MissionSaveData>(new MissionSaveData());

				MissionData data;

				// An unknown mission id returns before the message, the reward box or the teaching
				// checks.
				if (!Singleton<Data>.Inst.missionData.TryGetValue(sd.Id, out data))
				{
					return;
				}

				string missionName = Text.Get(data.name);

				// Some mission names are templates. Stage and Activity fill them with the name
				// found through sd.parameter narrowed to ushort, and ActivityWin uses the
				// mission's first content parameter. All other kinds keep the name as it is.
				switch (data.contentKind)
				{
					case EMissionContent.Dialog:
					{
						break;
					}
					case EMissionContent.Stage:
					{
						if (Singleton<Data>.Inst.stageData.ContainsKey((ushort)sd.parameter))
						{
							missionName = string.Format(missionName, Text.Get(Singleton<Data>.Inst.stageData[(ushort)sd.parameter].name));
						}
						break;
					}
					case EMissionContent.Activity:
					{
						if (Singleton<Data>.Inst.activityData.ContainsKey((ushort)sd.parameter))
						{
							missionName = string.Format(missionName, Text.Get(Singleton<Data>.Inst.activityData[(ushort)sd.parameter].name));
						}
						break;
					}
					case EMissionContent.Farm:
					{
						break;
					}
					case EMissionContent.UseGem:
					{
						break;
					}
					case EMissionContent.EnhanceGem:
					{
						break;
					}
					case EMissionContent.TownAchieve:
					{
						break;
					}
					case EMissionContent.StageAchieve:
					{
						break;
					}
					case EMissionContent.UISell:
					{
						break;
					}
					case EMissionContent.ActivityWin:
					{
						if (Singleton<Data>.Inst.activityData.ContainsKey(data.contentParameters[0]))
						{
							missionName = string.Format(missionName, Text.Get(Singleton<Data>.Inst.activityData[data.contentParameters[0]].name));
						}
						break;
					}
				}

				UIs.AddCenterMessage(string.Format(Text.Get(535), missionName));

				// The packet is passed by ref, so the reward box reads the reward fields that
				// follow the save data.
				UIGetItemBox.RecieveAndShowReward(EOpenUI.TownUI, missionName, ref packet);

				// Both teaching checks run after the reward box and are keyed by the finished
				// mission's id.
				Singleton<Teach>.Inst.CheckTeach(ETeachKind.NewHand, ETeachCondition.EndMission, sd.Id);
				Singleton<Teach>.Inst.CheckTeach(ETeachKind.OverMission, sd.Id);


				break;
			}
		}
	}

	/// <summary>
	/// 撤销新手任务
	/// </summary>
	public void Protocol_011_002(Packet packet)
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
				// Only type 2 shows a message. Other types do nothing.
				UIs.AddCenterMessage(Text.Get(52309));
				break;
			}
			default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// 放弃指定ID任务
	/// </summary>
	public void Protocol_011_003(Packet packet)
	{
		byte error = packet.Get<byte>(0);

		D.Log(error);

		switch (error)
		{
			case 0:
			{
				break;
			}
			case 1:
			{
				break;
			}
		}
	}

	/// <summary>
	/// 完成指定ID任务
	/// </summary>
	public void Protocol_011_004(Packet packet)
	{
		byte error = packet.Get<byte>(0);

		D.Log(error);

		switch (error)
		{
			case 0:
			{
				break;
			}
			case 1:
			{
				break;
			}
		}
	}

	/// <summary>
	/// 得到指定ID任务的活跃度奖励
	/// </summary>
	public void Protocol_011_006(Packet packet)
	{
		// The flag byte is stored before the UI reads it. The mission UI is redrawn only while
		// visible, but the red dot is updated either way.
		Singleton<Mission>.Inst.activityRewardFlag = packet.Get<byte>(0);

		UIMission ui = UIs.GetUI<UIMission>();

		if ((UnityEngine.Object)ui != null && ui.isVisible)
		{
			ui.UpdateUI(false, true);
		}

		Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Mission);
	}

	/// <summary>
	/// 放弃当前任务
	/// </summary>
	public void Protocol_011_007(Packet packet)
	{
		byte error = packet.Get<byte>(0);

		D.Log(error);

		switch (error)
		{
			case 0:
			{
				break;
			}
			case 1:
			{
				break;
			}
		}
	}

	/// <summary>
	/// 完成当前任务
	/// </summary>
	public void Protocol_011_009(Packet packet)
	{
		byte error = packet.Get<byte>(0);

		D.Log(error);

		switch (error)
		{
			case 0:
			{
				break;
			}
			case 1:
			{
				break;
			}
		}
	}

	/// <summary>
	/// 增加一个任务
	/// </summary>
	public void Protocol_011_021(Packet packet)
	{
		// The kind, the byte and the save data are read left to right. The save data falls back to
		// default(MissionSaveData), and true is passed as the last SetMission argument.
		Singleton<Mission>.Inst.SetMission(packet.Get<EMission>(0), packet.Get<byte>(0), packet.Get<MissionSaveData>(default(MissionSaveData)), true);
	}
}

/*
 * Applies server pushes to client state: the player's own attributes, scene objects such as roles,
 * NPCs, skills, treasures and plants, position and teleport broadcasts, and bag, equipment and
 * wardrobe results. Each handler reads fields from the Packet in sequence with Get<T>, so the read
 * order must match the layout the server sends. Most handlers first read an index that decides
 * which fields follow. They write into shared singletons such as Role, Stage, Bag and Mission,
 * then refresh only those UIs that GetUI finds and that are visible. Skill positions arrive
 * relative to a role and are made absolute here, while item and bag packets are handed whole to
 * Item, Bag or Mall.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// 场景单位数据.
/// </summary>
public partial class ProtocolController {
	/// <summary>
	/// 更新玩家数据.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_003_000 (Packet packet) {
		// The index selects the one attribute this packet carries, and each case reads only that
		// attribute's fields. An index with no case reads nothing further and changes no state.
		UInt16 index = packet.Get <UInt16> ();
		D.Log (index);

		// 指示是否需要更新玩家信息
		bool flag = false;

		// 临时变量记录旧数据
		uint old;

		// Fetched once because many cases refresh the warrior UI. GetUI can return null, so every
		// use checks for null and most also check visibility.
		UIWarrior uiWarrior = UIs.GetUI <UIWarrior> ();

		// Cases that set flag defer the main and battle player-info refresh to the end of the
		// method, so the refresh runs once whichever attribute changed.
		switch (index) {
		case 3:
			// 经验
			Singleton <Role>.Inst.roleData.exp = packet.Get <UInt32> ();
			flag = true;
			break;
		case 4:
			// 等级
			Singleton <Role>.Inst.roleData.level = packet.Get <UInt16> ();
			// The level-up panel is looked up before the effects run. Its LevelNoChange and
			// IsNeedOpen state decide below whether it refreshes in place or opens.
			UILevelUp uiLevelUp = UIs.GetUI <UILevelUp> ();
			flag = true;
			// 特效
			if (uiWarrior != null && uiWarrior.isVisible) {
				RenderTextureManager.ShowEffect (0, 5001);
				RenderTextureManager.PlayAttack (0, 3);
			}
			// If the panel is visible and reports a level change, it only refreshes its display.
			// If it is hidden, reports a change and IsNeedOpen is not already true, it is opened
			// in town and flagged, so later level packets do not open it again while the flag
			// stays set.
			if(uiLevelUp && uiLevelUp.isVisible && !uiLevelUp.LevelNoChange()){
				if(uiLevelUp){
					uiLevelUp.SetLevelShow();
				}
			}
			else if(uiLevelUp && !uiLevelUp.LevelNoChange() && uiLevelUp.IsNeedOpen != true){
				UIs.OpenTownUI <UILevelUp> ();
				uiLevelUp.IsNeedOpen = true;
				var vipUI = UIs.GetUI<UIVIP>();
				if (vipUI != null) {
					vipUI.VipRedDotUpdate ();
				}

				if (uiWarrior != null) {
					// Both warrior hint flags are raised only in the branch that opens the
					// level-up panel, and only when the warrior UI exists.
					Singleton <Warrior>.Inst.HintForLvUp = true;
					Singleton <Warrior>.Inst.HintForMainUI = true;
					uiWarrior.HintUpdate ();
				}
			}

			// 功能开启
			Singleton <Role>.Inst.UpdateRestrictedFunctionUI (EFunctionUICondition.Level);

			// 如果是任务NPC, 需要刷新头顶特效
			var missionData = Singleton <Data>.Inst.missionData;
			// The main mission's id is looked up in mission data to find its starting NPC in the
			// current stage, and that NPC's HUD mission marker is refreshed. Nothing happens if
			// the id has no data or the NPC has no role or HUD controller.
			var saveData = Singleton <Mission>.Inst.mainMission;
			MissionData mission;
			if (missionData.TryGetValue (saveData.Id, out mission)) {
				var role = Singleton <Stage>.Inst.GetNpcRole (mission.beginNpc);
				if (role && role.hudController) {
					role.hudController.UpdateMission ();
				}
			}

			// 玩家升级
			Singleton <Skill>.Inst.PlayerLevelUp ();

			// 技能更新
			FightFormula.UpdatePlayerFightPoint (true);

			// 如果装备界面打开, 更新界面
			if (uiWarrior != null && uiWarrior.isVisible) {
				// This runs after the skill and fight-point updates above, so the warrior UI shows
				// values that are already recalculated.
				uiWarrior.UpdateWarrior ();
			}
			break;
		case 5:
			// 免费币
			old = Singleton <Role>.Inst.roleData.money;
			Singleton <Role>.Inst.roleData.money = packet.Get <UInt32> ();
			// Outside town, a rise posts a system chat line made of text entry 807, the gained
			// amount and text entry 845. For example, going from 100 to 150 inserts 50. A drop, or
			// any change while in town, posts nothing.
			if (Singleton <Stage>.Inst.kind != EStage.Town && Singleton <Role>.Inst.roleData.money > old) {
				var messageMoney = new ChatData ();
				messageMoney.channel = EChannel.System;
				messageMoney.message = string.Format (
						"{0} {1} {2}",
						Text.Get (807u),
						Singleton <Role>.Inst.roleData.money - old,
						Text.Get (845u)
				);
				Singleton<Role>.Inst.AddMessage (messageMoney);
			}

			// Bag.lockUpdateUI suppresses the bag refresh even when the warrior UI is visible.
			if (uiWarrior != null && uiWarrior.isVisible && !Singleton <Bag>.Inst.lockUpdateUI) {
				uiWarrior.UpdateBagData ();
			}
			break;
		case 7:
			// 充值币
			old = Singleton <Role>.Inst.roleData.cash;
			// Works like the money case but on cash, and uses text entry 846 as the trailing word
			// of the chat line.
			Singleton <Role>.Inst.roleData.cash = packet.Get <UInt32> ();
			if (Singleton <Stage>.Inst.kind != EStage.Town && Singleton <Role>.Inst.roleData.cash > old) {
				var messageCash = new ChatData ();
				messageCash.channel = EChannel.System;
				messageCash.message = string.Format (
						"{0} {1} {2}",
						Text.Get (807u),
						Singleton <Role>.Inst.roleData.cash - old,
						Text.Get (846u)
				);
				Singleton<Role>.Inst.AddMessage (messageCash);
			}

			if (uiWarrior != null && uiWarrior.isVisible && !Singleton <Bag>.Inst.lockUpdateUI) {
				uiWarrior.UpdateBagData ();
			}
			break;
		// Index 8 reads no payload and changes no state.
		case 8:
			// 技能点
			break;
		case 9:
			// 成就ID
			Singleton <Role>.Inst.appearanceData.achievementId = packet.Get <UInt16> ();
			break;
		case 10:
			// 职业
			Singleton <Role>.Inst.appearanceData.career = (ECareer)packet.Get <byte> ();
			flag = true;
			break;
		case 11:
			// VIP等级
			Singleton <Role>.Inst.roleData.vip = packet.Get <byte> ();
			Singleton <Role>.Inst.UpdateRestrictedFunctionUI (EFunctionUICondition.Vip);
			var uiVIP1 = UIs.GetUI <UIVIP> ();
			if (uiVIP1 != null) {
				uiVIP1.UpdateUI (true);
			}
			break;
		case 12:
			// 体力
			Singleton <Role>.Inst.roleData.energy = packet.Get <UInt16> ();
			var uiStageStart = UIs.GetUI <UIStageStart> ();
			if (uiStageStart && uiStageStart.isVisible) {
				uiStageStart.UpdateEnergy ();
			}
			break;
		case 13:
			// 体力上限
			Singleton <Role>.Inst.roleData.energyLimit = packet.Get <UInt16> ();
			uiStageStart = UIs.GetUI <UIStageStart> ();
			if (uiStageStart && uiStageStart.isVisible) {
				uiStageStart.UpdatePassStage ();
			}
			break;
		case 14:
			// 体力恢复时间
			Singleton <Role>.Inst.roleData.energyRestoreTime = packet.Get <UInt16> ();
			// The wire value is a number of seconds. Adding it to serverDateTime gives the
			// absolute restore moment; for example, 90 gives server time plus 90 seconds.
			Singleton <Role>.Inst.energyRestoreTime = Singleton <Role>.Inst.serverDateTime.AddSeconds (Singleton <Role>.Inst.roleData.energyRestoreTime);
			break;
		case 17:
			// 声望
			Singleton <Role>.Inst.roleData.prestige = packet.Get <UInt32> ();
			var uiActivity = UIs.GetUI <UIActivity> ();
			if (uiActivity && uiActivity.isVisible) {
				uiActivity.UpdateInfo ();
			}
			var uiExchange = UIs.GetUI <UIExchange> ();
			if (uiExchange && uiExchange.isVisible) {
				uiExchange.UpdateUI ();
			}
			break;
		case 20:
			// 背包空位
			Singleton <Bag>.Inst.bagLimit = packet.Get <UInt16> ();
			if (uiWarrior != null && uiWarrior.isVisible && !Singleton <Bag>.Inst.lockUpdateUI) {
				uiWarrior.UpdateBagData ();
			}
			break;
		case 30:
			// Activity save point
			Singleton <Role>.Inst.roleData.activitySavePoint = packet.Get <UInt32> ();
			break;
		case 31:
			// Activity spend point
			Singleton <Role>.Inst.roleData.activitySpendPoint = packet.Get <UInt32> ();
			break;
		case 32:
			// Is save money for the first time
			Singleton <Role>.Inst.roleData.firstSavePoint = packet.Get <bool> ();
			Singleton <Role>.Inst.UpdateRestrictedFunctionUI (EFunctionUICondition.FirstSave);
			break;
		case 33:
			// Get save money reward times
			for (var i = 0; i < Singleton <Role>.Inst.roleData.savePoiteGetRewardCount.Length; i++) {
				Singleton <Role>.Inst.roleData.savePoiteGetRewardCount[i] = packet.Get <byte> ();
			}
			break;
		case 36:
			// Activities Coins
			var kind = packet.Get <byte> ();
			var price = packet.Get <UInt32> ();
			Singleton <Role>.Inst.roleData.ActivitiesCoins[kind-1] = price;
			switch (kind){
			case 1:
				var uiSavellHonor = UIs.GetUI<UIActivity_HonorGift>();
				if (uiSavellHonor != null && uiSavellHonor.isVisible) {
					uiSavellHonor.Set_HaveHonorPrice();
				}
				break;
			default:
				break;
			}
			break;
		case 37:
			// Activity save point part 2
			Singleton <Role>.Inst.roleData.activitySavePointPart2 = packet.Get <UInt32> ();
			break;
		case 38:
			// Activity spend point part2
			Singleton <Role>.Inst.roleData.activitySpendPointPart2 = packet.Get <UInt32> ();
			break;
		case 39:
			// Furnace coin  0
			Singleton<Role>.Inst.furnaceCoin[0] = packet.Get<UInt32>();
			var uiFurnace39 = UIs.GetUI<UIFurnace>();
			if (uiFurnace39 && uiFurnace39.isVisible)
				uiFurnace39.Set_FurnaceCoin();
			break;
		case 40:
			// Furnace coin 1
			Singleton<Role>.Inst.furnaceCoin[1] = packet.Get<UInt32>();
			var uiFurnace40 = UIs.GetUI<UIFurnace>();
			if (uiFurnace40 && uiFurnace40.isVisible)
				uiFurnace40.Set_FurnaceCoin();
			break;
		case 41:
			// Furnace coin 2
			Singleton<Role>.Inst.furnaceCoin[2] = packet.Get<UInt32>();
			var uiFurnace41 = UIs.GetUI<UIFurnace>();
			if (uiFurnace41 && uiFurnace41.isVisible)
				uiFurnace41.Set_FurnaceCoin();
			break;
		case 42:
			// Activity save point part 3
			Singleton<Role>.Inst.roleData.activitySavePointPart3 = packet.Get<UInt32>();
			break;
		case 43:
			// accept chapter reward
			Singleton<WarriorStory>.Inst.SetGetChapterFlag(packet.Get<UInt16>());
			break;
		case 44:
			Singleton<Social>.Inst.newInviteCount = packet.Get <byte> ();
			break;
		case 45:
			// paipi day reset convey change
			Singleton<Mission>.Inst.dailyResetChance = packet.Get<byte>();
			break;
		case 46:
			// guild day reset convey change
			Singleton<Mission>.Inst.guildResetChance = packet.Get<byte>();
			break;
		case 47:
			// pass stage chance remainder
			Singleton<Role>.Inst.passStageChance = packet.Get<UInt16>();
			var uiStageStart1 = UIs.GetUI<UIStageStart>();
			if (uiStageStart1 && uiStageStart1.isVisible)
				uiStageStart1.UpdatePassStage();
			break;
		case 48:
			// 设置角色标记
			var flagId = packet.Get <UInt16> ();
			var flagValue = packet.Get <bool> ();
			Function.SetFlag (Singleton <Role>.Inst.commonFlag, flagId, flagValue);
			Singleton <Role>.Inst.UpdateRestrictedFunctionUI (EFunctionUICondition.CommonFlag);
			Singleton <Achievement>.Inst.CheckDone (EAchievement.CommonFlag, null);

			var uiBattle = UIs.GetUI <UIBattle> ();
			if (uiBattle && uiBattle.isVisible) {
				uiBattle.UpdateExitButton ();
			}
			if (flagId == 28) {
				// Flag id 28 also runs Protocol_002_012 with a null packet, so that handler must
				// cope with null on this path.
				Protocol_002_012 (null);
			}
			if (uiWarrior != null && uiWarrior.isVisible) {
				uiWarrior.UpdateEditName ();
			}
			break;
		case 49:
			// 活动标记
			Function.SetFlag (Singleton <Role>.Inst.activityFlag, packet.Get <byte> (), packet.Get <bool> ());
			break;
		case 55:
			// 副本连击
			Singleton <Dungeon>.Inst.dungeonChance = packet.Get <byte> ();
			// The dungeon red dot is updated before the dungeon and stage-end panels, and each
			// panel refreshes only if visible.
			Singleton <Role>.Inst.UpdateRedDot (EUIFunction.Dungeon);
			var uiDungeon = UIs.GetUI <UIDungeon> ();
			if (uiDungeon && uiDungeon.isVisible) {
				uiDungeon.UpdateInfo ();
			}
			var uiStageEnd = UIs.GetUI <UIStageEnd> ();
			if (uiStageEnd && uiStageEnd.isVisible) {
				uiStageEnd.UpdateDungeonChance ();
			}
			break;
		case 56:
			// Furnace coin  5
			Singleton<Role>.Inst.furnaceCoin[3] = packet.Get<UInt32>();
			var uiFurnace59 = UIs.GetUI<UIFurnace>();
			if (uiFurnace59 && uiFurnace59.isVisible)
				uiFurnace59.Set_FurnaceCoin();
			break;
		case 57:
			// Furnace coin 6
			Singleton<Role>.Inst.furnaceCoin[4] = packet.Get<UInt32>();
			var uiFurnace60 = UIs.GetUI<UIFurnace>();
			if (uiFurnace60 && uiFurnace60.isVisible)
				uiFurnace60.Set_FurnaceCoin();
			break;
		case 58:
			// Furnace coin 7
			Singleton<Role>.Inst.furnaceCoin[5] = packet.Get<UInt32>();
			var uiFurnace61 = UIs.GetUI<UIFurnace>();
			if (uiFurnace61 && uiFurnace61.isVisible)
				uiFurnace61.Set_FurnaceCoin();
			break;
		case 59:
			// void state exp
			Singleton<Role>.Inst.voidStateExp = packet.Get<UInt32>();
			if (uiWarrior != null && uiWarrior.isVisible)
				uiWarrior.UpdateUI(true);
			break;
		case 60:
			// void state level
			Singleton<Role>.Inst.voidStateLv = packet.Get<UInt16>();
			if (uiWarrior != null && uiWarrior.isVisible)
				uiWarrior.UpdateUI(true);
			break;
		case 61:
			// void state power
			Singleton<Role>.Inst.voidStatePower = packet.Get<UInt16>();
			if (uiWarrior != null && uiWarrior.isVisible)
				uiWarrior.UpdateUI(true);
			break;
		case 62:
			// void state effect
			for (int i = 0; i < 4; i++)
				Singleton<Role>.Inst.voidStateEffect[i] = packet.Get<UInt16>();
			if (uiWarrior != null && uiWarrior.isVisible)
				uiWarrior.UpdateUI(true);
			FightFormula.UpdatePlayerFightPoint (true);
			break;
		case 63:
			// void state effect
			Singleton<Role>.Inst.voidStateLv = packet.Get<UInt16>();
			Singleton<Role>.Inst.voidStatePower = packet.Get<UInt16>();
			for (int i = 0; i < 4; i++)
				Singleton<Role>.Inst.voidStateEffect[i] = packet.Get<UInt16>();
			if (uiWarrior != null && uiWarrior.isVisible)
				uiWarrior.UpdateUI(true);
			FightFormula.UpdatePlayerFightPoint (true);
			break;

		}
		// Only the experience, level and career cases reach this refresh.
		if (flag) {
			// 更新玩家相关的信息
			var ui = UIs.GetUI <UIMain> ();
			if (ui != null && ui.isVisible) {
				ui.UpdatePlayerInfo ();
				ui.UpdateQuestLight ();
			}
			var uiB = UIs.GetUI <UIBattle> ();
			if (uiB != null && uiB.isVisible) {
				uiB.UpdatePlayerInfo ();
			}
		}
	}

	/// <summary>
	/// Update sign for requiring to lock bag function
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_003_010(Packet packet)
	{
		// The packet is handed to Bag unread, and Bag consumes the whole payload.
		Singleton<Bag>.Inst.Protocol_RecLockBag(packet);
	}

	/// <summary>
	/// 玩家相关.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_000 (Packet packet) {
		// Unlike Protocol_003_000, this index is a single byte. Indexes other than 2 to 5 read
		// nothing more.
		var index = packet.Get <byte> ();
		D.Log (index);
		if (index == 2) {
			// 玩家联队相关信息 (不包含自己)
			UInt16 count = packet.Get <UInt16>();
			// A UInt16 count is followed by that many role records. DecodeRoleAppear reads each
			// record itself, so it must consume exactly one record per call to keep the stream
			// aligned.
			for (int i = 0; i < count; i++) {
				Singleton <Stage>.Inst.DecodeRoleAppear (packet);
			}
		} else if (index == 3) {
			// 怪物/NPC群组登场
			UInt16 count = packet.Get <UInt16>();
			for (int i = 0; i < count; i++) {
				// This is the same count-then-records layout, but each NPC is decoded with false,
				// whereas the single-NPC handler Protocol_004_005 passes true.
				Singleton <Stage>.Inst.DecodeNpcAppear (packet, false);
			}
		} else if (index == 4) {
			// 关卡阶段
			Singleton <Stage>.Inst.phase = packet.Get <UInt16> ();
			// The deploy index is clamped to at least 1, so a wire value of 0 is stored as 1.
			Singleton <Warrior>.Inst.deployIndex = (byte)Mathf.Max (packet.Get <byte>(), 1);
			//关卡助战
			Singleton <Social>.Inst.assistantCareer = packet.Get<ECareer>();
			Singleton <Social>.Inst.assistantName = packet.Get<string>();
			// 更新界面
			var ui = UIs.GetUI <UIBattle> ();
			if (ui && ui.isVisible) {
				ui.UpdateWarrior ();
				ui.UpdateFriend ();
			}
		} else if (index == 5) {
			// 是否观战
			Singleton <Stage>.Inst.isWatching = packet.Get <bool> ();
		}
	}

	/// <summary>
	/// 传送相关.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_001 (Packet packet) {
		var index = packet.Get <byte> ();
		switch (index) {
		case 1:
			// 传送
			// 先关闭传送界面
			UIs.CloseUI <UIPortal> ();
			UInt16 fromStageId = packet.Get <UInt16> ();
			UInt16 toStageType = packet.Get <UInt16> ();
			UInt16 toStageId = packet.Get <UInt16> ();
			// All three ids are read first. If the source stage is missing from stage data, the
			// method returns without changing stage.
			if (!Singleton<Data>.Inst.stageData.ContainsKey(fromStageId)) {
				return;
			}
			Singleton<Stage>.Inst.ChangeStage (fromStageId, toStageType, toStageId);
			break;
		case 2:
			// 金币不足无法自动传送
			UIs.AddCenterMessage (Text.Get (52315u));
			break;
		}
	}

	/// <summary>
	/// 移动相关
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_002 (Packet packet) {
		uint id = packet.Get <uint> ();
		// Broadcasts about the local player's own role are ignored before the position is read.
		if (Singleton<Role>.Inst.roleId == id) {
			return;
		}
		Vector3 position = packet.Get <HEVector3> ().vector3;
		// Known visible roles walk to the position through MoveToPosition with the AI sender.
		// Invisible players have their transform set directly, and unknown ids are dropped.
		if (Singleton <Stage>.Inst.roles.ContainsKey (id)) {
			// 角色移动
			Singleton <Stage>.Inst.roles [id].MoveToPosition (position, false, EMoveSender.AI);
		} else if (Singleton <Stage>.Inst.invisiblePlayers.ContainsKey (id)) {
			// 隐身玩家
			Singleton <Stage>.Inst.invisiblePlayers [id].transform.position = position;
		}
	}

	/// <summary>
	/// 其他角色登场
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_003 (Packet packet) {
		Singleton <Stage>.Inst.DecodeRoleAppear (packet);
	}


	/// <summary>
	/// 其他角色消逝
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_004 (Packet packet) {
		// Arguments are read left to right: the uint id first, then the disappear kind.
		Singleton <Stage>.Inst.RoleDisappear (packet.Get <uint>(), packet.Get <EObjectDisappear>());
	}

	/// <summary>
	/// 其他怪物/NPC登场
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_005 (Packet packet) {
		Singleton <Stage>.Inst.DecodeNpcAppear (packet, true);
	}

	/// <summary>
	/// 技能登场
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_006 (Packet packet) {
		uint id = packet.Get <uint> ();
		uint ownerId = packet.Get <uint> ();
		UInt16 skillId = packet.Get <UInt16> ();
		Vector3 position = packet.Get <HEVector3> ().vector3;
		Vector3 direction = packet.Get <HEVector3> ().vector3;
		// 相对坐标转换为绝对坐标
		if (Singleton <Stage>.Inst.roles.ContainsKey (ownerId)) {
			// Offsets are added to the owner's current position; an owner at (10,0,5) with offset
			// (1,0,2) gives (11,0,7). If the owner is unknown, the values stay as received.
			// SkillAppear receives only the position.
			position = Singleton <Stage>.Inst.roles [ownerId].position + position;
			direction = Singleton <Stage>.Inst.roles [ownerId].position + direction;
		} else if (Singleton <Stage>.Inst.invisiblePlayers.ContainsKey (ownerId)) {
			position = Singleton <Stage>.Inst.invisiblePlayers [ownerId].position + position;
			direction = Singleton <Stage>.Inst.invisiblePlayers [ownerId].position + direction;
		}

		Singleton <Stage>.Inst.SkillAppear (id, ownerId, skillId, position);
	}

	/// <summary>
	/// 技能消逝
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_007 (Packet packet) {
		// SkillDisappear is run as a coroutine through CoroutineMgr rather than called directly,
		// so removing the skill may span several frames.
		CoroutineMgr.StartCoroutineEx (Singleton <Stage>.Inst.SkillDisappear (packet.Get <uint>()));
	}

	/// <summary>
	/// 技能位移
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_008 (Packet packet) {
		uint id = packet.Get <uint> ();
		// Packets for skill objects that do not exist return before the rest of the payload is
		// read.
		if (!Singleton <Stage>.Inst.skillObjects.ContainsKey (id)) {
			return;
		}
		// The duration is sent in hundredths of a second, so 150 becomes 1.5 seconds.
		float time = 0.01f * packet.Get <UInt16> ();
		uint targetId = packet.Get <uint> ();
		Vector3 targetPosition = packet.Get <HEVector3> ().vector3;
		// 相对坐标转换为绝对坐标
		if (Singleton <Stage>.Inst.roles.ContainsKey (targetId)) {
			// The target position is relative to the target role when that role is known, as for
			// skill spawning; otherwise it is used as received.
			targetPosition = Singleton <Stage>.Inst.roles [targetId].position + targetPosition;
		} else if (Singleton <Stage>.Inst.invisiblePlayers.ContainsKey (targetId)) {
			targetPosition = Singleton <Stage>.Inst.invisiblePlayers [targetId].position + targetPosition;
		}

		Singleton <Stage>.Inst.skillObjects [id].Move (time, targetId, targetPosition);
	}


	/// <summary>
	/// 关卡传送
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_009 (Packet packet) {
		var stageId = packet.Get <UInt16> ();
		// Packets for a stage other than the current one are ignored. The next UInt16 is passed to
		// the portal UI as its Zone argument.
		if (stageId != Singleton <Stage>.Inst.stageId) {
			return;
		}
		// 打开触屏选关界面
		UIs.OpenUI <UIPortal> (UIPortal.EKind.Zone, packet.Get <UInt16> ());
	}


	public void Protocol_004_012 (Packet packet) {
		// A UInt16 count is followed by id and bool pairs. Each pair is read even when its plant
		// id is unknown, which keeps later pairs aligned.
		var count = packet.Get <UInt16> ();
		for (var i = 0; i< count; i++) {
			var id = packet.Get <UInt16> ();
			var appear = packet.Get <bool> ();
			if (Singleton <Stage>.Inst.plantObjects.ContainsKey (id)) {
				Singleton <Stage>.Inst.plantObjects [id].SetActive (appear);
			}
		}
	}

	/// <summary>
	/// Creature death treasure appear.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_013 (Packet packet) {
		var id = packet.Get <uint> ();
		var ownerId = packet.Get <uint> ();
		// The reward count is a single byte, so at most 255 rewards are decoded. A count of 0
		// passes an empty array to CreateTreasures.
		var count = packet.Get <byte>();
		RewardData[] rewards = new RewardData[count];
		for (var i = 0; i < count; i++) {
			rewards [i] = packet.Get <RewardData> ();
		}
		TreasureController.CreateTreasures (id, ownerId, rewards);
	}

	/// <summary>
	/// 角色状态改变
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_020 (Packet packet) {
		uint id = packet.Get <uint> ();
		BaseRoleController role;
		// 是玩家
		if (Singleton <Stage>.Inst.roles.ContainsKey (id)) {
			role = Singleton <Stage>.Inst.roles [id];
		}
		// 是隐身玩家
		else if (Singleton <Stage>.Inst.invisiblePlayers.ContainsKey (id)) {
			role = Singleton <Stage>.Inst.invisiblePlayers [id];
		} else {
			return;
		}

		// 角色状态更新
		var uiAll = UIs.GetUI <UIWarrior> ();
		// Several cases write the value onto the role and, when the id is the local player, mirror
		// it into Role.appearanceData so both stay equal.
		byte stateT = packet.Get<byte> ();
		switch (stateT) {
		case 1:
			// 移动速度
			UInt16 moveSpeed = packet.Get <UInt16> ();
			role.moveSpeed = moveSpeed;
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.moveSpeed = moveSpeed;
			}
			break;
		case 2:
			// Stage changes the force first; the local copy is then taken back from role.force
			// rather than from the packet.
			Singleton<Stage>.Inst.RoleChangeForce (id, packet.Get <byte> ());
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.force = (byte)role.force;
			}
			break;
		case 3:
			// Arguments are read left to right: a UInt16 status id, then a uint value.
			role.AddStatus (packet.Get <UInt16> (), packet.Get <uint>());
			break;
		case 4:
			role.RemoveStatus (packet.Get <UInt16> ());
			break;
		case 5:
			// 公会
			role.guildName = packet.Get <string> ();
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.guildName = role.guildName;
			}
			break;
		case 6:
			// 成就ID
			role.achievementId = packet.Get <UInt16> ();
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.achievementId = role.achievementId;
			}
			var uiAchievement = UIs.GetUI <UIAchievement> ();
			if (uiAchievement != null && uiAchievement.isVisible) {
				uiAchievement.UpdateUI ();
			}
			break;
		case 7:
			var weaponId = packet.Get <UInt16> ();
			role.weaponId = weaponId;
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.weaponId = weaponId;
			}
			break;
		case 8:
			var clothesId = packet.Get <UInt16> ();
			role.clothes = clothesId;
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.clothesId = clothesId;
			}
			break;
		case 9:
			// 血量
			var hp = packet.Get <uint>();
			role.currentHp = hp;
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.currentHp = hp;
			}
			break;
		case 10:
			// 玩家金钱
			break;
		case 11:
			// 经验值和等级
			break;
		case 12:
			var cashWeaponId = packet.Get <UInt16> ();
			role.cashWeaponId = cashWeaponId;
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.cashWeaponId = cashWeaponId;
			}
			break;
		case 13:
			// 角色所属玩家
			var ownerId = packet.Get <uint>();
			role.ownerId = ownerId;
			break;
		case 14:
			// 战败复活
			role.currentHp = role.maxHp;
			role.RemoveAllStatus ();
			break;
		case 15:
			var enhanceLevel = packet.Get <byte> ();
			role.enhanceLevel = enhanceLevel;
			if (id == Singleton <Role>.Inst.roleId) {
				Singleton <Role>.Inst.appearanceData.enhanceLevel = enhanceLevel;
			}
			break;
		case 16:
			// 名字
			role.name = packet.Get <string> ();
			if (uiAll != null && uiAll.isVisible) {
				uiAll.UpdateGear (EGear.None, -1);
			}
			break;
		case 17:
			// 职业
			role.career = packet.Get <ECareer> ();
			if (uiAll != null && uiAll.isVisible) {
				uiAll.UpdateWarrior ();
			}
			break;
		default:
			break;
		}

		// The warrior UI's role view refreshes after every state case, including unknown ones and
		// changes to other roles.
		if (uiAll != null && uiAll.isVisible) {
			uiAll.UpdateRole ();
		}
    }


	/// <summary>
	/// 位置的广播
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_101 (Packet packet) {
		uint id = packet.Get <uint> ();
		Vector3 position = packet.Get <HEVector3> ().vector3;
		// 重新校正坐标
		if (Singleton <Stage>.Inst.roles.ContainsKey (id)) {
			// The role's current y is kept and only x and z come from the server; for example,
			// server (3,0,4) with role y 1.2 moves to (3,1.2,4). Invisible players take the full
			// position.
			position.y = Singleton <Stage>.Inst.roles [id].position.y;
			Singleton <Stage>.Inst.roles [id].MoveToPosition (position, true, EMoveSender.Server);
		} else if (Singleton <Stage>.Inst.invisiblePlayers.ContainsKey (id)) {
			Singleton <Stage>.Inst.invisiblePlayers [id].transform.position = position;
		}
	}

	/// <summary>
	/// 坐标的强制更新(仅在战败传送,使图传送,开始剧情对话(特殊NPC技能动作))
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_102 (Packet packet) {
		uint id = packet.Get <uint> ();
		Vector3 position = packet.Get <HEVector3> ().vector3;
		EObjectTeleport type = packet.Get <EObjectTeleport> ();
		if (Singleton <Stage>.Inst.roles.ContainsKey (id)) {
			// The teleport type is passed to the role. StartPoint is the only type with an extra
			// step, which closes the settings UI.
			Singleton <Stage>.Inst.roles [id].TeleportToPosition (position, type);
			switch (type) {
			case EObjectTeleport.None:
				break;
			case EObjectTeleport.Skill:
				break;
			case EObjectTeleport.StartPoint:
				UIs.CloseUI <UISetting> ();
				break;
			case EObjectTeleport.WalkObstacle:
				break;
			}
		} else if (Singleton <Stage>.Inst.invisiblePlayers.ContainsKey (id)) {
			Singleton <Stage>.Inst.invisiblePlayers [id].transform.position = position;
		}
	}

	/// <summary>
	/// 终点的广播
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_004_104 (Packet packet) {
		uint id = packet.Get <uint> ();
		Vector3 position = packet.Get <HEVector3> ().vector3;
		if (Singleton <Stage>.Inst.roles.ContainsKey (id)) {
			position.y = Singleton <Stage>.Inst.roles [id].position.y;
			// 玩家及玩家所属的在一些特定位置进行移动矫正
			if (Singleton <Stage>.Inst.roles [id].isPlayer || Singleton <Stage>.Inst.roles [id].ownerIsPlayer) {
				Singleton <Stage>.Inst.roles [id].StopMove ();
			} else {
				Singleton <Stage>.Inst.roles [id].MoveToPosition (position, true, EMoveSender.Server);
			}
		} else if (Singleton <Stage>.Inst.invisiblePlayers.ContainsKey (id)) {
			Singleton <Stage>.Inst.invisiblePlayers [id].transform.position = position;
		}
	}

    /// <summary>
    /// 查看是否激活
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void Protocol_005_039(Packet packet)
    {
        // Item reads the whole packet for this check.
        Singleton<Item>.Inst.Protocol_Check(packet);
    }
    /// <summary>
    /// 使用幸运袋(塞子)
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void Protocol_005_040(Packet packet)
    {
        Singleton<Item>.Inst.Protocol_RecLuckyBag(packet);
    }
	/// <summary>
	/// Warrior point to Warrior coin
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_005_041(Packet packet) {
		Singleton<Mall>.Inst.Protocol_RecWarriorToWarriorCoin(packet);
	}
    /// <summary>
    /// 背包道具添加
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void Protocol_005_050(Packet packet)
    {
        // Bag reads the packet for the added item.
        Singleton<Bag>.Inst.Protocol_AddBagItem(packet);
    }


    /// <summary>
    /// 背包道具删除
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void Protocol_005_051(Packet packet)
    {
        // Bag.Protocol_ModifyBagItem handles this packet and decides how the item entry changes.
        Singleton<Bag>.Inst.Protocol_ModifyBagItem(packet);
    }
    /// <summary>
    /// 拆除宝石
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void Protocol_005_053(Packet packet)
    {
        Singleton<Item>.Inst.Protocol_OffEquipMosaic(packet);
    }
    /// <summary>
    /// 镶嵌宝石
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void Protocol_005_054(Packet packet)
    {
        Singleton<Item>.Inst.Protocol_SetEquipMosaic(packet);
    }



    /// <summary>
	/// 穿上装备(item)
	/// </summary>
	/// <param name="packet">Packet.</param>
    public void Protocol_005_055(Packet packet)
    {
        Singleton<Item>.Inst.Protocol_SetEquip(packet);
    }

    /// <summary>
    /// 脱下装备(item)
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void Protocol_005_056(Packet packet)
    {

        Singleton<Item>.Inst.Protocol_OffEquip(packet);
    }

	/// <summary>
	/// Warrior put on clothes
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_005_057(Packet packet)
	{
		// 标识
		var index = packet.Get <byte> ();

		switch (index) {
		case 1:
			{
				// The gear slot is a byte and the item id a UInt16. Only CashClothes and
				// CashWeapon change state; any other slot still recalculates the fight point and
				// refreshes the wardrobe.
				var gear = packet.Get<byte>();
				var clothesId = packet.Get<UInt16>();
				switch ((EGear)gear) {
				case EGear.CashClothes:
					Singleton <Role>.Inst.roleData.cashClothes = clothesId;
					Singleton <Role>.Inst.appearanceData.clothesId = clothesId;
					// The achievement check runs only if the id exists in item data.
					if (Singleton <Data>.Inst.itemData.ContainsKey(clothesId)) {
						Singleton <Achievement>.Inst.CheckDone(EAchievement.CashGearItemId, null);
					}
					break;
				case EGear.CashWeapon:
					Singleton <Role>.Inst.roleData.cashWeapon = clothesId;
					Singleton <Role>.Inst.appearanceData.cashWeaponId = clothesId;
					if (Singleton <Data>.Inst.itemData.ContainsKey(clothesId)) {
						Singleton <Achievement>.Inst.CheckDone(EAchievement.CashGearItemId, null);
					}
					break;
				}
				FightFormula.UpdatePlayerFightPoint (true);
				var uiWardrobe = UIs.GetUI<UIWardrobe>();
				if (uiWardrobe != null) {
					uiWardrobe.UpdateUI (true, (EGear)gear);
				}
				break;
			}
		// Indexes 2 to 4 only write a debug log and change no state.
		case 2:
			Debug.Log("5_57_2 not open");
			break;
		case 3:
			Debug.Log("5_57_3 item not found");
			break;
		case 4:
			Debug.Log("5_57_4");
			break;
		}
	}

	/// <summary>
	/// Warrior put off clothes
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_005_058(Packet packet)
	{
		// 标识
		var index = packet.Get <byte> ();

		switch (index) {
		case 1:
			{
				// Here the gear slot is read as a UInt16 and narrowed to a byte before the EGear
				// cast, so this packet uses two bytes where Protocol_005_057 uses one.
				var gear = packet.Get<UInt16>();
				switch ((EGear)(byte)gear) {
				case EGear.CashWeapon:
					// Taking off an item writes 0 into both roleData and appearanceData.
					Singleton <Role>.Inst.roleData.cashWeapon = 0;
					Singleton <Role>.Inst.appearanceData.cashWeaponId = 0;
					break;
				case EGear.CashClothes:
					Singleton <Role>.Inst.roleData.cashClothes = 0;
					Singleton <Role>.Inst.appearanceData.clothesId = 0;
					break;
				}
				FightFormula.UpdatePlayerFightPoint (true);
				var uiWardrobe = UIs.GetUI<UIWardrobe>();
				if (uiWardrobe != null) {
					uiWardrobe.UpdateUI (true, (EGear)(byte)gear);
				}
				break;
			}
		case 2:
			Debug.Log("5_58_2");
			break;
		}
	}

	/// <summary>
	/// Warrior exchange clothes.
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void Protocol_005_059(Packet packet)
	{
		// 标识
		var index = packet.Get <byte> ();

		switch (index) {
		case 1:
			{

				// Success only refreshes the wardrobe with false and gear 0. Indexes 2 and 3 do
				// nothing.
				var uiWardrobe = UIs.GetUI<UIWardrobe>();
				if (uiWardrobe != null) {
					uiWardrobe.UpdateUI (false, 0);
				}
				break;
			}
		case 2:
			break;
		case 3:
			break;
		}
	}

    public void Protocol_005_060(Packet packet)
    {
		// Bag reads the packet for the sell result.
		Singleton <Bag>.Inst.Protocol_RecSellItem(packet);
    }

    public void Protocol_005_061(Packet packet)
    {
        // Bag reads the packet for the gem count change.
        Singleton<Bag>.Inst.Protocol_ModifyGemNum(packet);
    }


    public void Protocol_005_062(Packet packet)
    {
        // Bag reads the packet for the gem bag data.
        Singleton<Bag>.Inst.Protocol_GetGemBags(packet);
    }
}

public partial class ProtocolController
{
	/// <summary>
	/// 登入資料 依類型分派
	/// </summary> 
	public void Protocol_002_003(Packet packet)
	{
		// Protocol_002_003 reads a leading byte that picks which block of login data follows. Each
		// case then reads the rest of the packet in a fixed field order, so the reads must match
		// the server's layout exactly. Case 0 does not read the packet further. It reads role
		// state that other cases fill, such as commonFlag from case 11, so its checks see current
		// values only when it arrives after those blocks.
		byte result = packet.Get<byte>();    // 資料類型
		D.LogWarning("Start Game Result = " + result);
		// Values with no case reach default and do nothing, and the rest of the packet is left
		// unread.
		switch (result)
		{
			case 0:
				//關閉登入畫面,角色創建畫面
				UIs.CloseUI<UILogin>();
				UIs.CloseUI<UICreateRole>();
				//Bag 

				Singleton<Bag>.Inst.Send_GetGemBag(EGemBag.Body);
				Singleton<Bag>.Inst.Send_GetGemBag(EGemBag.Mouth);
				Singleton<Bag>.Inst.Send_GetGemBag(EGemBag.Soul);

				//初始化邏輯
				ClientSocket.Send(15, 5);  //送出查詢黑市功能是否開啟
				ClientSocket.Send(15, 6);  //送出查詢超級黑市功能是否開啟
				ClientSocket.Send(15, 8); //送出查詢霸主戰功能狀態資料  
				ClientSocket.Send(15, 9);  //送出查詢新評比功能狀態資料
				ClientSocket.Send(15, 31); //送出查詢在線禮金功能狀態資訊

				// The queries from here on go out under main code 12, unlike the code 15 group
				// above.
				ClientSocket.Send(12, 1);  // 送出查詢神兵打造
				ClientSocket.Send(12, 11);  //送出查詢吃餅乾功能狀態資訊 

				Singleton<Skill>.Inst.SendQuerySkillBag(false);  //送出查詢招式包

				Singleton<Social>.Inst.RecieveLocalMail();    //接收主城郵件

				//初始化限制功能介面
				Singleton<Role>.Inst.InitRestrictedFunctionUI();

				//開啟悠閒茶室
				Singleton<Inn>.Inst.InitInnInLogin();

				//工會
				Singleton<Guild>.Inst.InitGuildInLoging();
				Singleton<Guild>.Inst.UpdateAddAttribute(true);


				//增加上陣武將
				Singleton<TeamFormat>.Inst.CaulculateAttribute();

				//計算戰力
				FightFormula.UpdateAllFightPoint();

				// The as-cast yields an array only when EAchievement's underlying type is byte.
				// Otherwise enums is null and the loop below throws on Length.
				byte[] enums = System.Enum.GetValues(typeof(EAchievement)) as byte[];
				// Runs CheckDone once for every declared achievement value, each time with a zero
				// second argument, so the completion state is checked after login data has loaded.
				for (int i = 0; i < enums.Length; i++)
				{
					Singleton<Achievement>.Inst.CheckDone((EAchievement)enums[i], (ushort)0);
				}

				//更新重要功能TIP
				Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Warrior);

				//在線禮金 開啟進入遊戲計時
				UILoginAward.roleLoginTime = Singleton<Role>.Inst.serverDateTime;

				// Clearing the flag inside the block means the award UI setup, scratch timer and
				// possible announcement run once per time the flag is set true.
				if (Singleton<Role>.Inst.showFirstLoginUI)
				{
					//第一次登入
					Singleton<Role>.Inst.showFirstLoginUI = false;
					UILoginAward ui = UIs.GetUI<UILoginAward>();
					if (ui) ui.InitUIInLogin();
					// The scratch card's timer, now that the role's tutorial flags are known (Role.Reset's
					// UIScratch.LoginReset ran before them).
					UIScratch scratch = UIs.GetUI<UIScratch>();
					if (scratch) scratch.RandomTimeSendStage();

					//如果第一次登入已領取獎勵，或者跳過教學任務，開啟公告
					if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 28) ||
						Singleton<Teach>.Inst.isJumpNewTeach)
						UIs.OpenTownUI<UIAnnouncement>();
				}
				// Runs on every case 0 packet, whether or not the first-login block ran.
				Notifications.Init();
				break;
			case 1:
				{
					//進入遊戲
					Singleton<Role>.Inst.roleData = packet.Get<RoleData>(Singleton<Role>.Inst.roleData);
					Singleton<Role>.Inst.roleThinkExp = packet.Get<ThinkExp>(Singleton<Role>.Inst.roleThinkExp);
					// The restore time is absolute: server time plus the remaining seconds from
					// roleData. For example, a server time of 12:00:00 with energyRestoreTime 90
					// gives 12:01:30.
					Singleton<Role>.Inst.energyRestoreTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(Singleton<Role>.Inst.roleData.energyRestoreTime);

					//前一等級初始化
					UILevelUp levelUpUI = UIs.GetUI<UILevelUp>();
					if (levelUpUI != null) //為避免重新登入Role等級重置後,產生下一等級後,區別
						levelUpUI.initPreLv();

					// Guild membership data is wiped here on entering the game; case 31 reads
					// guild info into it again from its own packet.
					Singleton<Guild>.Inst.ClearPlayerGuildData();

					// Case 45 passes the negation of this flag to Protocol_GetSoulData and then
					// clears it. So the first soul packet after a case 1 gets false, and later
					// ones get true until the next case 1.
					Singleton<Bag>.Inst.isStartSetPlayerSoul = true;
				}
				break;
			case 4:
				{
					//任務列表
					Singleton<Mission>.Inst.lastTownId = packet.Get<byte>();
					Singleton<Mission>.Inst.lastMainMissionId = packet.Get<ushort>();
					Singleton<Mission>.Inst.SetMissionCount(EMission.Daily, packet.Get<byte>(), false);
					Singleton<Mission>.Inst.dailyResetChance = packet.Get<byte>();
					Singleton<Mission>.Inst.SetMissionCount(EMission.Guild, packet.Get<byte>(), false);
					Singleton<Mission>.Inst.guildResetChance = packet.Get<byte>();
					Singleton<Mission>.Inst.SetMissionCount(EMission.Activity, packet.Get<byte>(), false);
					Singleton<Mission>.Inst.activityRewardFlag = packet.Get<byte>();
					// The event flag blocks are fixed-size, 26 and 73 bytes, so any change to
					// their length on the server shifts every later read in this case.
					Singleton<Mission>.Inst.eventDailyFlag = packet.GetBytes(26, false);
					Singleton<Mission>.Inst.eventForeverFlag = packet.GetBytes(73, false);
					// Missions are cleared first so that entries missing from this packet do not
					// survive from an earlier login.
					Singleton<Mission>.Inst.missions.Clear();
					byte missionCount = packet.Get<byte>();
					for (int m = 0; m < missionCount; m++)
					{
						// C# evaluates arguments left to right, so each entry is read as type,
						// then a byte, then MissionSaveData. Reordering the arguments would
						// misparse the packet.
						Singleton<Mission>.Inst.SetMission(packet.Get<EMission>(), packet.Get<byte>(), packet.Get<MissionSaveData>(default(MissionSaveData)), false);
					}
					// Main mission and the red dot are recalculated only after every entry is
					// stored, so they see the full list.
					Singleton<Mission>.Inst.UpdateMainMission();
					Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Mission);
				}
				break;
			case 5:
				{
					//在線禮金 登入天數
					UILoginAward.onlineTime = packet.Get<uint>();
					UILoginAward.onlineGet = packet.Get<byte>();
					UILoginAward.dailyLoginDay = packet.Get<byte>();
					UILoginAward.dailyGetDay = packet.Get<byte>();
					UILoginAward.monthLoginDay = packet.Get<byte>();
					UILoginAward.monthGetDay = packet.Get<byte>();
					UILoginAward awardUI = UIs.GetUI<UILoginAward>();
					if (awardUI)
						awardUI.QueryMoneyTree();
					// Four reward flag bytes follow the login-day fields. Protocol_002_030's
					// Activity branch refreshes the same four slots.
					for (int i = 0; i < 4; i++)
					{
						UILoginAward.getRewardFlag[i] = packet.Get<byte>();
					}
				}
				break;
			case 11:
				{
					//成就
					Singleton<Achievement>.Inst.rank = packet.Get<byte>();
					byte progressCount = packet.Get<byte>();
					for (int p = 0; p < progressCount; p++)
					{
						Singleton<Achievement>.Inst.SetProgress(packet.Get<EAchievement>(), packet.Get<uint>());
					}
					// Done flags and reward flags are each 125 bytes, read back to back.
					Singleton<Achievement>.Inst.SetDoneFlag(packet.GetBytes(125, false));
					Singleton<Achievement>.Inst.SetRewardFlag(packet.GetBytes(125, false));
					// The byte count is taken from the current array length, so commonFlag and
					// activityFlag must already be sized to match the server's data. Bit 28 of
					// commonFlag is what case 0 and Protocol_002_012 test.
					Singleton<Role>.Inst.commonFlag = packet.GetBytes(Singleton<Role>.Inst.commonFlag.Length, false);
					Singleton<Role>.Inst.activityFlag = packet.GetBytes(Singleton<Role>.Inst.activityFlag.Length, false);
					Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Achievement);
					Singleton<Role>.Inst.UpdateRedDot(EUIFunction.LimitReward);
					Singleton<Teach>.Inst.UpdateLoginInfo();
				}
				break;
			case 15:
				{
					//城鎮
					Singleton<Role>.Inst.towns.Clear();
					// The pass-stage chance comes before the town count. Each town entry then
					// carries its id, a puzzle count, that many puzzle bytes, and a reward flag.
					Singleton<Role>.Inst.passStageChance = packet.Get<ushort>();
					byte townCount = packet.Get<byte>();
					for (int t = 0; t < townCount; t++)
					{
						TownSaveData town = new TownSaveData();
						byte townId = packet.Get<byte>();
						byte puzzleCount = packet.Get<byte>();
						// Puzzle indexes start at 1, so a puzzleCount of 3 stores entries 1, 2 and
						// 3. A count of 0 adds none.
						for (byte s = 1; s <= puzzleCount; s++)
						{
							town.AddPuzzleAchieve(s, packet.Get<byte>());
						}
						town.rewardFlag = packet.Get<byte>();
						// The last argument is true only for the final town. With townCount 4, it
						// is true at t = 3 and false before that.
						Singleton<Role>.Inst.SetTown(townId, town, t + 1 == townCount);
					}
				}
				break;
			case 16:
				{
					//招式
					Singleton<Role>.Inst.skills.Clear();
					// The attack level is read before the skill count, as the first ushort of this
					// case.
					Singleton<Skill>.Inst.InitAttackLv(packet.Get<ushort>());
					ushort skillCount = packet.Get<ushort>();
					for (int k = 0; k < skillCount; k++)
					{
						ushort skillId = packet.Get<ushort>();
						ushort skillLv = packet.Get<ushort>();
						// A repeated skill id overwrites the earlier level, so the last entry in
						// the packet wins.
						if (Singleton<Role>.Inst.skills.ContainsKey(skillId))
							Singleton<Role>.Inst.skills[skillId] = skillLv;
						else
							Singleton<Role>.Inst.skills.Add(skillId, skillLv);
					}
				}
				break;
			case 17:
				//快捷鍵
				Singleton<Role>.Inst.SetHotKey(EWeapon.Knife, packet.Get<SkillHotKey>(new SkillHotKey()));
				Singleton<Role>.Inst.SetHotKey(EWeapon.Sword, packet.Get<SkillHotKey>(new SkillHotKey()));
				Singleton<Role>.Inst.SetHotKey(EWeapon.Fist, packet.Get<SkillHotKey>(new SkillHotKey()));
				Singleton<Role>.Inst.SetHotKey(EWeapon.Stick, packet.Get<SkillHotKey>(new SkillHotKey()));
				break;
			case 20:
				{
					//背包
					Singleton<Bag>.Inst.bags.Clear();
					Singleton<Bag>.Inst.bagLimit = packet.Get<ushort>();
					byte bagCount = packet.Get<byte>();
					for (int b = 0; b < bagCount; b++)
					{
						byte itemCount = packet.Get<byte>();
						for (int n = 0; n < itemCount; n++)
						{
							// Bags are numbered from 1 here, so the first bag block is bag 1.
							// Within each item, the slot byte is read before the ItemSaveData.
							Singleton<Bag>.Inst.AddBagItem((byte)(b + 1), packet.Get<byte>(), packet.Get<ItemSaveData>(default(ItemSaveData)), false, false);
						}
					}
					Singleton<Item>.Inst.Reset_SendCount();
				}
				break;
			case 21:
				// Cases 21, 28 and 29 hand the packet to Mall, which reads the remaining fields
				// itself.
				Singleton<Mall>.Inst.Protocol_RecBlackInfo(packet);
				break;
			case 22:
				{
					//武將
					Singleton<Warrior>.Inst.ResetWarrior();
					ushort warriorCount = packet.Get<ushort>();
					// ReSetSouls is called only when souls holds more than one entry.
					if (Singleton<Bag>.Inst.souls.Count > 1)
						Singleton<Bag>.Inst.ReSetSouls();
					for (int w = 0; w < warriorCount; w++)
					{
						ushort warriorId = packet.Get<ushort>();
						WarriorSaveData warriorData = packet.Get<WarriorSaveData>(default(WarriorSaveData));
						Singleton<Warrior>.Inst.AddWarrior(warriorId, warriorData, false);
						byte extraCount = packet.Get<byte>();
						for (int e = 0; e < extraCount; e++)
						{
							// Extra attributes are stored under the npcId from the saved data, not
							// under the warriorId read above.
							Singleton<Warrior>.Inst.AddExtraAttribute(warriorData.npcId, packet.Get<EAttribute>(), packet.Get<int>(), packet.Get<byte>());
						}
						// Dictionary.Add throws if this warriorId is already in souls, so a
						// duplicate warrior id in the packet stops parsing.
						Singleton<Bag>.Inst.souls.Add(warriorId, new System.Collections.Generic.Dictionary<EAttribute, ushort>(EAttributeComparer.comparer));
						// The number of ushorts read per warrior depends on the client data table.
						// One value is read for each spListData entry of kind 0 or 2. For example,
						// with five entries of which three qualify, three values are read. The
						// client table must therefore agree with the server.
						for (int s = 0; s < Singleton<Data>.Inst.spListData.Length; s++)
						{
							if (Singleton<Data>.Inst.spListData[s].kind == 0 || Singleton<Data>.Inst.spListData[s].kind == 2)
								Singleton<Bag>.Inst.souls[warriorId].Add((EAttribute)Singleton<Data>.Inst.spListData[s].effectIndex, packet.Get<ushort>());
						}
						Singleton<Warrior>.Inst.SetWarriorThinkExpData(warriorId, packet.Get<ThinkExp>(new ThinkExp()));
					}
				}
				break;
			case 23:
				{
					//武將碎片
					Singleton<Warrior>.Inst.ResetWarriorCoin();
					ushort coinCount = packet.Get<ushort>();
					for (int c = 0; c < coinCount; c++)
					{
						// Each coin entry is two ushorts, read in argument order.
						Singleton<Warrior>.Inst.SetWarriorCoin(packet.Get<ushort>(), packet.Get<ushort>(), false, false);
					}
				}
				break;
			case 24:
				{
					//佈陣
					byte deployCount = packet.Get<byte>();
					// Deploy entries are set one by one with no reset first, so slots not in the
					// packet keep their old data.
					for (int d = 0; d < deployCount; d++)
					{
						Singleton<Warrior>.Inst.SetDeploy(packet.Get<byte>(), packet.Get<DeploySaveData>(default(DeploySaveData)));
					}
				}
				break;
			case 25:
				//副本
				Singleton<Dungeon>.Inst.dungeonChance = packet.Get<byte>();
				Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Dungeon);
				// The red dot above is updated before the 35-byte dungeon flag block is read.
				Singleton<Dungeon>.Inst.dungeonFlag = packet.GetBytes(35, false);
				break;
			case 28:
				Singleton<Mall>.Inst.Protocol_RecBlackGoods(packet);
				break;
			case 29:
				Singleton<Mall>.Inst.Protocol_RecBuyRecords(packet);
				break;
			case 30:
				{
					//美女
					byte beautyCount = packet.Get<byte>();
					Singleton<Inn>.Inst.beautyData.Clear();
					for (int n = 0; n < beautyCount; n++)
					{
						BeautySaveData beauty = packet.Get<BeautySaveData>(default(BeautySaveData));
						if (!Singleton<Inn>.Inst.beautyData.ContainsKey(beauty.NpcId))
							Singleton<Inn>.Inst.beautyData.Add(beauty.NpcId, beauty);
						else
							Singleton<Inn>.Inst.beautyData[beauty.NpcId] = beauty;
					}
					// The kiss count follows the beauty list in the packet.
					Singleton<Inn>.Inst.kissNum = packet.Get<ushort>();
					UIInn innUI = UIs.GetUI<UIInn>();
					if (innUI)
						innUI.QueryBeautyUiSell();
					Singleton<Inn>.Inst.UpdateAddAttribute();
				}
				break;
			case 31:
				Singleton<Guild>.Inst.GetPlayerGuildInfo(packet);
				// The apply check list is requested only when the player is boss or second boss of
				// the guild.
				if (Singleton<Guild>.Inst.IsBossOrSecBoss())
					Singleton<Guild>.Inst.SendGetApplyCheckList();
				break;
			case 32:
				Singleton<Inn>.Inst.innCostomList.Clear();
				Singleton<Inn>.Inst.GetInnCustomList(packet);
				break;
			case 33:
				{
					//溫泉
					Singleton<Inn>.Inst.playerInn.HotSpringCount = packet.Get<byte>();
					Singleton<Inn>.Inst.playerInn.HotSpring.Clear();
					byte springCount = packet.Get<byte>();
					for (int h = 0; h < springCount; h++)
					{
						byte springId = packet.Get<byte>();
						if (Singleton<Inn>.Inst.playerInn.HotSpring.ContainsKey(springId))
							Singleton<Inn>.Inst.playerInn.HotSpring[springId] = Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>());
						else
							Singleton<Inn>.Inst.playerInn.HotSpring.Add(springId, Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>()));
					}
				}
				break;
			case 34:
				// Three wine counts then three eat counts are read, so both arrays must hold at
				// least three slots.
				for (int n = 0; n < 3; n++)
				{
					Singleton<Inn>.Inst.playerInn.WineCount[n] = packet.Get<ushort>();
				}
				for (int n = 0; n < 3; n++)
				{
					Singleton<Inn>.Inst.playerInn.EatCount[n] = packet.Get<ushort>();
				}
				break;
			case 35:
				Singleton<Inn>.Inst.GetPlayerInn(packet);
				break;
			case 36:
				Singleton<Role>.Inst.eatCookieState = packet.Get<byte>();
				Singleton<Role>.Inst.UpdateRedDot(EUIFunction.EatCookie);
				break;
			case 37:
				Singleton<Item>.Inst.Protocol_SetUpWardrobeData(packet);
				Singleton<Collect>.Inst.UpdateAddAttribute(false);
				break;
			case 38:
				{
					UIComposite compositeUI = UIs.GetUI<UIComposite>();
					if (compositeUI)
						compositeUI.InitServerClipData(packet);
				}
				break;
			case 40:
				// Case 40 reads nothing more from the packet and only opens the dialog.
				UIs.OpenTownUI<UIMissMa>(Text.Get(38513),
					Text.Get(38514),
					Text.Get(504),
					string.Empty,
					string.Empty,
					new UIMissMa.MissMaCallback(UIActivity.BlackboardCallback));
				break;
			case 41:
				UIComposite.bShowRedDot = 1;
				Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Composite);
				break;
			// While the teaching lock is on, the offline energy dialog is skipped. The early
			// return has the same effect as break here because nothing follows the switch.
			case 42:
				//離線體力提示
				if (Singleton<Teach>.Inst.IsTeachLock())
					return;
				UIs.OpenTownUI<UIMissMa>(Text.Get(52556),
					Text.Get(52557),
					string.Empty,
					Text.Get(52558),
					Text.Get(52570),
					new UIMissMa.MissMaCallback(Singleton<Role>.Inst.OfflineEnergyMissMaCallback));
				break;
			case 43:
				// As with commonFlag, the length read comes from the existing array, so its size
				// must match the server's.
				Singleton<Role>.Inst.warriorStoryFlag = packet.GetBytes(Singleton<Role>.Inst.warriorStoryFlag.Length, false);
				Singleton<Collect>.Inst.UpdateAddAttribute(false);
				Singleton<WarriorStory>.Inst.UpdateAddAttribute(false);
				break;
			case 44:
				{
					//陣型
					byte formatCount = packet.Get<byte>();
					for (int f = 0; f < formatCount; f++)
					{
						// The slot byte is converted to zero-based, so 1 becomes 0. A 0 byte wraps
						// to 255 in this unchecked byte cast.
						Singleton<TeamFormat>.Inst.AddTeamFormat((byte)(packet.Get<byte>() - 1), packet.Get<TeamFormatSaveData>(new TeamFormatSaveData()), false);
					}
				}
				break;
			case 45:
				Singleton<Bag>.Inst.Protocol_GetSoulData(packet, -1, !Singleton<Bag>.Inst.isStartSetPlayerSoul);
				Singleton<Bag>.Inst.isStartSetPlayerSoul = false;
				break;
			case 46:
				// Six furnace coin values are read into fixed slots 0 to 5.
				for (int n = 0; n < 6; n++)
				{
					Singleton<Role>.Inst.furnaceCoin[n] = packet.Get<uint>();
				}
				break;
			case 47:
				{
					//虛空
					byte voidResult = packet.Get<byte>();
					// Only sub-result 1 carries data. For 0, only a log line is written, and any
					// other value reads nothing.
					switch (voidResult)
					{
						case 0:
							D.Log("虛空資料錯誤!");
							break;
						case 1:
							Singleton<Role>.Inst.voidStateLv = packet.Get<ushort>();
							Singleton<Role>.Inst.voidStateExp = packet.Get<uint>();
							Singleton<Role>.Inst.voidStatePower = packet.Get<ushort>();
							byte effectCount = packet.Get<byte>();
							for (int v = 0; v < effectCount; v++)
							{
								// voidStateEffect is indexed from 0 up to effectCount, so the
								// array must be at least that long.
								Singleton<Role>.Inst.voidStateEffect[v] = packet.Get<ushort>();
							}
							break;
					}
				}
				break;
			case 48:
				// This refreshes the think exp data alone, using the same read as case 1.
				Singleton<Role>.Inst.roleThinkExp = packet.Get<ThinkExp>(Singleton<Role>.Inst.roleThinkExp);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 創建角色結果
	/// </summary>
	public void Protocol_002_004(Packet packet)
	{
		// Result 1 makes the client resend the create request, but only while the create UI is
		// visible. Any other unlisted value, including 0, reaches the log line in default.
		byte result = packet.Get<byte>();    // Result //0新建角色成功 1創建失敗 2角色名使用 3超過人數
		switch (result)
		{
			case 1:
				{
					UICreateRole ui = UIs.GetUI<UICreateRole>();
					if (ui && ui.isVisible)
						ui.SendCreatRole();
				}
				break;
			case 2:
				//呼叫UIMssage顯示角色名稱重複訊息
				UIs.AddCenterMessage(Text.Get(889));
				break;
			case 3:
				//呼叫UIMssage顯示角色人數已滿訊息
				UIs.AddCenterMessage(Text.Get(890));
				break;
			default:
				D.Log("Role name create fail !! Cause " + result);
				break;
		}
	}

	/// <summary>
	/// 每周贈送鮮花數貨替換為月累積贈送鮮花數
	/// </summary>
	public void Protocol_002_006(Packet packet)
	{
		// The count is a single byte. The social UI is refreshed only if it is open and visible.
		Singleton<Social>.Inst.sendGiftCount = packet.Get<byte>();
		//更新界面
		UISocial ui = UIs.GetUI<UISocial>();
		if (ui && ui.isVisible)
			ui.UpdateSendGift();
	}

	/// <summary>
	/// 送鮮花
	/// </summary>
	public void Protocol_002_007(Packet packet)
	{
		//結果 0成功 1等級不足 2俸祿資金不足 3元寶不足 4送花數已達上限 5你無此好友
		byte result = packet.Get<byte>();    // Result
		// This byte is read only to advance past it. Its value is discarded.
		packet.Get<byte>();     // PrivateTalkFlag //是否允許贈送鮮花 1允許 0拒絕

		// 0 shows nothing. Unknown codes reuse the same text as code 2.
		switch (result)
		{
			case 0:
				break;
			case 1:
				UIs.AddCenterMessage(Text.Get(771));
				break;
			case 2:
				UIs.AddCenterMessage(Text.Get(772));
				break;
			case 3:
				UIs.AddCenterMessage(Text.Get(53007));
				break;
			case 4:
				UIs.AddCenterMessage(Text.Get(50344));
				break;
			case 5:
				UIs.AddCenterMessage(Text.Get(50343));
				break;
			default:
				UIs.AddCenterMessage(Text.Get(772));
				break;
		}
	}

	/// <summary>
	/// 回報GM
	/// </summary>
	public void Protocol_002_008(Packet packet)
	{
		// The type is read before the result, and only type 1 is handled. Within it, result 3 and
		// unknown results are silent.
		ushort type = packet.Get<ushort>();
		byte result = packet.Get<byte>();    // Result 

		switch (type)
		{
			case 1: //回報GM
				switch (result)
				{
					case 1:   //回報GM——成功
						UIs.AddCenterMessage(Text.Get(777));
						break;
					case 2:   //回報GM——冷卻時間尚未結束
						UIs.AddCenterMessage(Text.Get(781));
						break;
					case 3:   //回報GM——文字訊息過長
						break;
					default:
						break;
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 修改密碼
	/// </summary>
	public void Protocol_002_011(Packet packet)
	{
		byte result = packet.Get<byte>();    // Result
		D.Log(result);
		switch (result)
		{
			case 0:
				break;
			case 1:
				//密碼成功更正
				string account = packet.Get<string>(string.Empty);
				string password = packet.Get<string>(string.Empty);
				if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
				{
					// The old saved account is removed before the new pair is stored. If either
					// string is empty, the stored credentials stay unchanged, but the success
					// message still appears.
					Singleton<Setting>.Inst.RemoveAccount(Singleton<Role>.Inst.loginAccount);
					Singleton<Role>.Inst.loginAccount = account;
					Singleton<Role>.Inst.loginPassword = password;
					Singleton<Setting>.Inst.SaveAccount(account, password);
				}

				UIs.AddCenterMessage(Text.Get(790));
				UIs.CloseUI<UIInputBox>();
				break;
			case 2:
				break;
			case 3:
				UIs.AddCenterMessage(Text.Get(894));
				break;
		}
	}

	/// <summary>
	/// 綁定提示
	/// </summary>
	public void Protocol_002_012(Packet packet)
	{
		// The packet's content is not read. The dialog opens only when commonFlag bit 28 is set
		// and bit 209 is not.
		if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 28) &&
			 !Function.GetFlag(Singleton<Role>.Inst.commonFlag, 209))
		{
			// 如果第一次登入領取獎勵後並且第一次還沒點綁定，才跳這個視窗
			UIs.OpenTownUI<UICheckBox>(Text.Get((uint)50767),
				Text.Get((uint)50765),
				Text.Get((uint)50766),
				Text.Get((uint)802),
				string.Empty,
				new UICheckBox.CheckCallback(Singleton<Role>.Inst.BindingCheckCallback));
		}
	}

	/// <summary>
	/// 取名回應
	/// 角色名稱設定成功 1角色名稱設定失敗(相同名字) 2角色名稱設定失敗(已改名過)
	/// </summary>
	public void Protocol_002_013(Packet packet)
	{
		byte result = packet.Get<byte>();    // Result 
		// The UI is fetched before the switch. Result 1 returns early and skips the name reset,
		// while 0, 2 and unknown values all reach it.
		UIWarrior ui = UIs.GetUI<UIWarrior>();

		switch (result)
		{
			case 0:
				break;
			case 1:
				UIs.AddCenterMessage(Text.Get(790));
				return;
			case 2:
				UIs.AddCenterMessage(Text.Get(890));
				break;
			default:
				break;
		}

		//重設名稱ui
		if (ui != null && ui.isVisible)
			ui.EditName_OnClick();
	}

	/// <summary>
	/// 留言板申請回應
	/// 如果是申請任務 Param 0 是 Msg | 1 是 MissMa 提示
	/// 其他留言板皆不帶參數
	/// </summary>
	public void Protocol_002_014(Packet packet)
	{
		byte result = packet.Get<byte>();    // Result 
		switch (result)
		{
			case 0:
				// Result 0 carries a server-supplied string that is shown as is. Result 1 uses
				// fixed text.
				string Str = packet.Get<string>(string.Empty);   //msg
				UIs.AddCenterMessage(Str);
				break;
			case 1:
				UIs.AddCenterMessage(Text.Get(972));
				return;
			default:
				break;
		}
	}

	/// <summary>
	/// VIP
	/// </summary>
	public void Protocol_002_020(Packet packet)
	{
		// The (2, 45) request is sent before the packet goes to the VIP UI. Protocol_002_046 sends
		// the same pair, and Protocol_002_045 passes that pair's reply to SetVipStage.
		ClientSocket.Send(2, 45, true);           // 先請求 VIP 次數等基本資料
		UIVIP ui = UIs.GetUI<UIVIP>();
		if (ui != null)
			ui.GetProtocol2_20(packet);
	}

	/// <summary>
	/// 每日登陆天数
	/// </summary>
	public void Protocol_002_030(Packet packet)
	{
		byte result = packet.Get<byte>();

		switch (result)
		{
			case 0: //開啟失敗
				break;

			case 1: //領取禮金成功
				// Result 1 reads a reward type and then the matching claim flag, or four flags for
				// Activity. Every type shows the same success message.
				byte type = packet.Get<byte>();
				switch ((ELoginreward)type)
				{
					case ELoginreward.Daily:
						UILoginAward.dailyGetDay = packet.Get<byte>();  // getDayFlag
						break;
					case ELoginreward.Month:
						UILoginAward.monthGetDay = packet.Get<byte>();  // getDayFlag
						break;
					case ELoginreward.Online:
						UILoginAward.onlineGet = packet.Get<byte>();     // getDayFlag
						break;
					case ELoginreward.Activity:
						for (int i = 0; i < 4; i++)
						{
							UILoginAward.getRewardFlag[i] = packet.Get<byte>();     // getDayFlag
						}
						break;
				}
				UIs.AddCenterMessage(Text.Get((uint)50326));
				break;

			case 2: //其他错误
				break;

			case 3: // 重置成功
				break;

			case 4: // 在線授時成功
				// This reuses the type variable declared in case 1. The kind byte is read only to
				// reach the online time that follows.
				type = packet.Get<byte>();     // kind 
				UILoginAward.onlineTime = packet.Get<uint>();

				break;

		}
		// The award UI is refreshed for every result, including failures, whenever it is visible.
		UILoginAward ui = UIs.GetUI<UILoginAward>();
		if (ui != null && ui.isVisible)
		{
			ui.Refresh();
		}
	}

	#region VIP

	/// <summary>
	/// 請求VIP
	/// </summary>
	public void Protocol_002_040(Packet packet)
	{
		// VIP 專區協議
		Singleton<Item>.Inst.Protocol_RecQueryVipInfo(packet);
	}

	/// <summary>
	/// 請求VIP獎勵
	/// </summary>
	public void Protocol_002_041(Packet packet)
	{
		// VIP award results are parsed entirely by Item.
		Singleton<Item>.Inst.Protocol_RecGetVipAward(packet);
	}

	/// <summary>
	/// 昨天Vip等級
	/// </summary>
	public void Protocol_002_045(Packet packet)
	{
		UIVIP ui = UIs.GetUI<UIVIP>();
		if (ui != null)
			ui.SetVipStage(packet);
	}

	/// <summary>
	/// 等待結算結果
	/// </summary>
	public void Protocol_002_046(Packet packet)
	{
		// It asks again for yesterday's VIP level before passing the settlement packet to the UI.
		ClientSocket.Send(2, 45, true);       // 昨天VIP等級
		UIVIP ui = UIs.GetUI<UIVIP>();
		if (ui != null)
			ui.GetProtocl2_46(packet);
	}

	#endregion

	#region 離線體力

	/// <summary>
	/// 玩家 離線體力 領取結果
	/// </summary>
	public void Protocol_002_050(Packet packet)
	{
		byte nGiftCount = packet.Get<byte>();    //禮物數量
		// A zero count returns before any array or UI is created.
		if (nGiftCount == 0)
			return;

		RewardData[] RewardList = new RewardData[nGiftCount];
		for (int i = 0; i < nGiftCount; i++)
		{
			RewardList[i] = new RewardData(EReward.OfflineEnergy, 0);
			// The ushort is read first but stored in parameters[1]; the uint that follows goes to
			// parameters[0]. So a gift sent as (7, 300) becomes parameters {300, 7}.
			RewardList[i].parameters[1] = packet.Get<ushort>();
			RewardList[i].parameters[0] = packet.Get<uint>();
		}

		UIUseItemBox.OpenChooseReward(Text.Get(52559), Text.Get(52560), false, Singleton<Role>.Inst.OfflineEnergyChooseCallback, RewardList);
	}

	/// <summary>
	/// 主城內 離線體力狀態 之 返回
	/// </summary>
	public void Protocol_002_051(Packet packet)
	{

	}

	#endregion

	#region 鳳凰重生

	/// <summary>
    /// 鳳凰重生
    /// </summary>
    public void Protocol_002_060(Packet packet)
    {
        //resutl //0：没有功能 1：正确重生 2：没有鳳凰 3：体力不足 4：铜钱不足 5：前置武将没有项链4格
        byte result = packet.Get<byte>();
        // Only result 1 acts: it clears the UI stack, closes the career UI and plays the effect on
        // the player if one exists. Every other code is only logged.
        switch (result)
        {
            case 1: //鳳凰重生協議——成功
                UIs.ClearUIStack();
                UIs.CloseUI<UISelectReincarnationCareer>();
                //播放重生特效
                if (Singleton<Stage>.Inst.player)
                    Effect.Play(16015, false, Singleton<Stage>.Inst.player.transform);
                break;
            default:
                D.Log(result);
                break;
        }
    }

    #endregion
}

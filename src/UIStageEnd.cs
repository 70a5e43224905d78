/*
 * Shows the stage-clear screen in one of two layouts, chosen by the stage kind found in
 * Data.stageData. Quest stages show time, money, experience, one star per reward and five
 * face-down cards that the player flips to collect rewards. Dungeon stages show time, money,
 * remaining chances, the MVP, phase achievements, up to five rewards and each teammate's ready
 * state. OnOpenUI reads positional paramList entries whose meaning depends on the kind, then calls
 * StarTweenEnd, and each further call reveals the next star. Picks come from card clicks or from
 * Update when the countdown expires. Every pick sends a packet, and Exit_OnClick only proceeds
 * once all rewards are revealed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 副本通关UI
/// </summary>
public class UIStageEnd : UIController {


	#region 任务UI

	public UILabel label_Time;
	public UILabel label_Money;
	public UILabel label_Exp;
	public UISprite sprite_Exit;
	/// <summary>
	/// Five card slots; index i matches sprite_RewardMask[i] and the triggerInfo set in
	/// OnLoadComplete.
	/// </summary>
	public UIItemController[] itemWidget_Reward = new UIItemController[5];
	public UIItemController itemWidget_Achieve;
	public TweenScale[] tweenScale_Star = new TweenScale[3];
	public UISprite[] sprite_StarLight = new UISprite[3];
	public UISprite sprite_AchieveGet;
	public UILabel label_AchieveNotGet;
	public UILabel label_Hint;
	public UILabel label_CountDown;
	public UILabel label_AchievementTime;
	public UISprite[] sprite_RewardMask = new UISprite[5];
	public GameObject stage;
	public UITexture texture_StageBG;
	public UITexture[] texture_StagePass;
	public TweenAlpha[] tweenAlpha_StagePass;
	public TweenScale[] tweenScale_StagePass;
	/// <summary>
	/// Starts at -1 so the first StarTweenEnd call shows star 0.
	/// </summary>
	private int showStarIndex = -1;
	/// <summary>
	/// Handed out in order by rewardGetCount, not by the card index the player picks.
	/// </summary>
	private RewardData[] rewards;
	private bool alreadyGetAchieve;
	
	
	/// <summary>
	/// Cards revealed so far, including cards turned grey automatically after the last pick.
	/// </summary>
	private byte rewardGetCount;
	/// <summary>
	/// Rewards earned in a Quest stage; this also sets how many stars (at most 3) are shown. It
	/// stays 0 for Dungeon stages.
	/// </summary>
	private byte rewardCount;

	#endregion


	#region 副本UI

	public GameObject dungeon;

	public GameObject dungeonTweener;
	/// <summary>
	/// 副本名
	/// </summary>
	public UILabel label_DungeonName;
	/// <summary>
	/// 完成阶段
	/// </summary>
	public UILabel label_DonePhase;
	/// <summary>
	/// 副本时间
	/// </summary>
	public UILabel label_DungeonTime;
	/// <summary>
	/// 副本金币
	/// </summary>
	public UILabel label_DungeonMoney;
	/// <summary>
	/// 副本次数
	/// </summary>
	public UILabel label_DungeonChance;
	/// <summary>
	/// MVP职业
	/// </summary>
	public UISprite sprite_MVPCareer;
	/// <summary>
	/// MVP名
	/// </summary>
	public UILabel label_MVPName;
	/// <summary>
	/// 副本过区条件
	/// </summary>
	public UILabel[] label_PhaseCondition = new UILabel[4];
	public UISprite[] sprite_PhaseCondition = new UISprite[4];
	/// <summary>
	/// 副本阶段名
	/// </summary>
	public UILabel label_PhaseTitle;
	/// <summary>
	/// 队友名
	/// </summary>
	public UILabel[] label_MateName = new UILabel[2];
	/// <summary>
	/// 队友状态图
	/// </summary>
	public UISprite[] sprite_MateReady = new UISprite[2];
	/// <summary>
	/// 自己状态
	/// </summary>
	public UISprite sprite_Ready;
	/// <summary>
	/// 自己准备显示
	/// </summary>
	public UILabel label_Ready;
	public UILabel[] label_Achieve = new UILabel[4];
	public UISprite[] sprite_Achieve = new UISprite[4];

	#endregion

	/// <summary>
	/// Captured once in OnLoadComplete so the time label can be moved and later restored.
	/// </summary>
	private Vector3 timePosition = Vector3.zero;
	/// <summary>
	/// Both dictionaries are keyed by role id. teamReady is rebuilt with false for every key of
	/// teamName when a Dungeon stage opens.
	/// </summary>
	public Dictionary<uint, string> teamName = new Dictionary<uint, string>();
	public Dictionary<uint, bool> teamReady = new Dictionary<uint, bool>();

	/// <summary>
	/// An absolute Time.time deadline for picking cards; 0 means no countdown is running.
	/// </summary>
	private float chooseTime = 0;
	void Update()
	{
		if (chooseTime != 0)
		{
			if (chooseTime > Time.time)
			{
				// Whole seconds left, floored: a deadline of 40.7 at time 10 shows 30.
				label_CountDown.text = string.Format(Text.Get(473), Mathf.FloorToInt(chooseTime - Time.time).ToString());
			}
			else 
			{
				chooseTime = 0;
				// Tries each of the first rewardCount cards. ChooseReward skips cards that are
				// already revealed and stops once every reward is taken, so only unpicked cards
				// are filled.
				for (int i = 0; i < rewardCount; ++i)
				{
					ChooseReward(i);
				}
				label_CountDown.text = Text.Get(50979);
			}
		}
	}

	protected override void OnLoadComplete()
	{
		for (int i = 0; i < sprite_RewardMask.Length; ++i)
		{
			// Stores the slot index on each card so that RewardMask_OnClick knows which one was
			// pressed.
			sprite_RewardMask[i].GetComponent<UIEventTrigger>().triggerInfo = i;
		}
		timePosition = label_Time.transform.localPosition;
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		//清除自动战斗状态
		if (Singleton<Stage>.Inst.player != null)
		if (Singleton<Stage>.Inst.player.AI != null)
		{
			Singleton<Stage>.Inst.player.AI.auto = false;
		}

		rewardGetCount = 0;
		rewardCount = 0;
		

		// Unboxing casts need the exact boxed type, so paramList[0] must be a ushort and
		// paramList[1] a uint.
		ushort stageId = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
		uint time = paramList.Length >= 2 ? (uint)paramList[1] : 0;
		uint money = paramList.Length >= 3 ? (uint)paramList[2] : 0;

		sprite_AchieveGet.gameObject.SetActive(false);
		bool dungeonTween = false;
		StageData stageData;
		if (Singleton<Data>.Inst.stageData.TryGetValue(stageId, out stageData))
		{
			// If stageId is not found, neither root changes visibility and no fields are refilled.
			stage.gameObject.SetActive(stageData.kind == EStage.Quest);
			dungeon.gameObject.SetActive(stageData.kind == EStage.Dungeon);
			switch (stageData.kind)
			{ 
				case EStage.Quest:

					uint exp = paramList.Length >= 4 ? (uint)paramList[3] : 0;
					bool getFame = paramList.Length >= 5 ? (bool)paramList[4] : false;

					rewardCount = paramList.Length >= 6 ? (byte)paramList[5] : (byte)0;
					rewards = paramList.Length >= 7 ? (RewardData[])paramList[6] : null;

					TextureManager.Load("store_pap", texture_StageBG);
        			if ( texture_StagePass != null )
        			{
	        			for( int i =0; i < texture_StagePass.Length; ++i )
	        			{
	        				TextureManager.Load("StageClearText", texture_StagePass[i] );
	        			}
        			}
        			if ( tweenAlpha_StagePass != null )
        			{
		        		for( int i = 0; i < tweenAlpha_StagePass.Length; ++i )
		        		{
		               		tweenAlpha_StagePass[i].ResetToBeginning();
	                		tweenAlpha_StagePass[i].PlayForward();
		        		}
        			}
        			if ( tweenScale_StagePass != null )
        			{
		        		for( int i = 0; i < tweenScale_StagePass.Length; ++i )
		        		{
		               		tweenScale_StagePass[i].ResetToBeginning();
		                	tweenScale_StagePass[i].PlayForward();
		        		}
        			}
	        		
					// True when at most one reward was earned.
					Singleton<Stage>.Inst.showAchieveTip = rewardCount <= 1;

					// True when the stored achievement value is at least 3 and this clear did not
					// grant fame.
					alreadyGetAchieve = Singleton<Role>.Inst.GetStageAchieve(stageId) >= 3 && !getFame;

					// Only x moves to 0; y and z keep their loaded values.
					label_Time.transform.localPosition = alreadyGetAchieve ? new Vector3(0, timePosition.y, timePosition.z) : timePosition;
					// 125 seconds becomes "02:05".
					label_Time.text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
					label_Money.text = StringUtil.ToMoneyString(money);
					label_Exp.text = StringUtil.ToMoneyString(exp);
					// The minutes are not zero-padded, so an achieveTime of 90 shows "1:30". The
					// text is empty when 3 or more rewards were earned.
					label_AchievementTime.text = rewardCount < 3 ? Text.Get(495) + " " + (stageData.achieveTime / 60).ToString() + ":" + (stageData.achieveTime % 60).ToString("00") : string.Empty;

					if (!alreadyGetAchieve)
					{
						itemWidget_Achieve.UpdateWidget(false, stageData.achieveReward, new EventDelegate(Reward_OnClick), stageData.achieveReward);
					}
					else
					{
						itemWidget_Achieve.UpdateWidget(true, 0, 1, ECompare.None, null, null, EGear.None, true, 0);
					}

					label_AchieveNotGet.gameObject.SetActive(rewardCount < 3);

					showStarIndex = -1;
					// Only the stars that will be shown are rewound; all three are hidden until
					// StarTweenEnd reveals them.
					for (int i = 0; i < 3; ++i)
					{
						if (i < rewardCount)
						{
						tweenScale_Star[i].ResetToBeginning();
						}
						tweenScale_Star[i].gameObject.SetActive(false);
						sprite_StarLight[i].gameObject.SetActive(false);
					}
					// Every card returns face-down and spinning, with its item hidden, before any
					// pick.
					for (int i = 0; i < 5; ++i)
					{
						sprite_RewardMask[i].color = Color.white;
						sprite_RewardMask[i].spriteName = "stage_card";
						sprite_RewardMask[i].GetComponent<TweenRotation>().enabled = true;
						itemWidget_Reward[i].gameObject.SetActive(false);
					}
					label_Hint.text = string.Format(Text.Get(472), rewardCount, rewardCount);
					// Visible at once only when rewardCount is 0.
					sprite_Exit.gameObject.SetActive(rewardGetCount >= rewardCount);
					// With 3 rewards and a star duration of 0.5, the deadline is now plus 31.5:
					// the star animations plus 30 seconds.
					chooseTime = Time.time + rewardCount * tweenScale_Star[0].duration + 30;
					if (rewardCount >= 3)
					{
						Audio.PlaySound(20023, transform, 0.0f);
					}
					break;
				case EStage.Dungeon:
					dungeonTween = true;

					label_DungeonName.text = Text.Get(stageData.name);
					label_DungeonTime.text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
					label_DungeonMoney.text = StringUtil.ToMoneyString(money);
					UpdateDungeonChance();

					// Holds the passed dictionary itself rather than a copy.
					teamName = paramList.Length >= 4 ? (Dictionary<uint, string>)paramList[3] : new Dictionary<uint, string>();
					teamReady.Clear();
					foreach ( uint key in teamName.Keys)
					{
						teamReady.Add(key, false);
					}
					
					sprite_MVPCareer.spriteName = paramList.Length >= 5 ? Function.GetCareerPicture((ECareer)(byte)paramList[4]) : string.Empty;
					label_MVPName.text = paramList.Length >= 6 ? (string)paramList[5] : string.Empty;

					ushort donePhase = paramList.Length >= 7 ? (ushort)paramList[6] : (ushort)0;
					// Achievement data for this stage, keyed by phase id.
					Dictionary<ushort, DungeonAchievementData> achieveData = Singleton<Data>.Inst.dungeonAchievementData.ContainsKey(stageId) ? Singleton<Data>.Inst.dungeonAchievementData[stageId] : null;
					label_DonePhase.text = achieveData != null && achieveData.ContainsKey(donePhase) ? Text.Get(achieveData[donePhase].name) : string.Empty;
					
					for (int i = 0; i < 4; ++i)
					{
						// Reads conditions 0 to 3 of the completed phase; a condition's sprite is
						// shown only when its text is non-empty.
						label_PhaseCondition[i].text = achieveData != null && achieveData.ContainsKey(donePhase) ? Text.Get(achieveData[donePhase].conditions[i]) : string.Empty;
						sprite_PhaseCondition[i].gameObject.SetActive(!string.IsNullOrEmpty(label_PhaseCondition[i].text));
					}


					//时达成状态
					ushort[] achieve = null;
					
					if (achieveData != null)
					{
						// Phase ids are copied in dictionary enumeration order, and slot i shows
						// phase achieve[i]. It is marked when that phase is donePhase, and it
						// shows the phase name only when its achievementId flag is set in
						// dungeonFlag.
						achieve = new ushort[achieveData.Count];
						achieveData.Keys.CopyTo(achieve, 0);
					}
					for (int i = 0; i < 4; ++i)
					{
						if (achieve != null && i < achieve.Length)
						{
							sprite_Achieve[i].gameObject.SetActive(achieve[i] == donePhase);
							if (Function.GetFlag(Singleton<Dungeon>.Inst.dungeonFlag, (int)Singleton<Data>.Inst.stageLogicData[stageId][achieve[i]].achievementId))
							{
								label_Achieve[i].text = Text.Get(achieveData[achieve[i]].name);
							}
							else
							{
								label_Achieve[i].text = Text.Get(985);
							}

						}
						else
						{
							label_Achieve[i].text = string.Empty;
							sprite_Achieve[i].gameObject.SetActive(false);
						}
					}




					rewards = paramList.Length >= 8 ? (RewardData[])paramList[7] : null;
					// Dungeon rewards are shown directly in the first slots; slots past the array
					// get the empty widget form.
					for (int i = 0; i < 5; ++i)
					{
						if (rewards != null && i < rewards.Length)
						{
							itemWidget_Reward[i].UpdateWidget(false, rewards[i], new EventDelegate(Reward_OnClick), rewards[i]);
						}
						else
						{
							itemWidget_Reward[i].UpdateWidget(false, 0, 1, ECompare.None, null, null, EGear.None, true, 0);
						}
					}

					UpdateTeam();
					break;
			}
		}

		base.OnOpenUI(callByPrevius, paramList);
		// Tweens under dungeonTweener are rewound and played for both kinds but stay enabled only
		// for a Dungeon stage.
		UITweener[] tweeners = dungeonTweener.GetComponentsInChildren<UITweener>(true);
		for (int i = 0; i < tweeners.Length; ++i)
		{
			tweeners[i].ResetToBeginning();
			tweeners[i].PlayForward();
			tweeners[i].enabled = dungeonTween;
		}

		// With rewardCount 0 this goes straight to ShowWhenStarEnd, which then does nothing.
		StarTweenEnd();
	}

	public void UpdateTeam()
	{
		//组队状态
		for (int i = 0; i < label_MateName.Length; ++i)
		{
			label_MateName[i].text = string.Empty;
			sprite_MateReady[i].gameObject.SetActive(false);
		}
		int j = 0;
		// Fills slots in dictionary order, skips the local role, and stops after
		// label_MateName.Length teammates.
		foreach (uint id in teamName.Keys)
		{
			if (j >= label_MateName.Length)
			{
				break;
			}
			if (id == Singleton<Role>.Inst.roleId)
			{
				continue;
			}
			if (teamReady.ContainsKey(id))
			{
				label_MateName[j].text = teamName[id];
				sprite_MateReady[j].gameObject.SetActive(true);
				sprite_MateReady[j].spriteName = teamReady[id] ? "instance_icon03" : "instance_icon02";
			}
			else
			{
				// A member without a teamReady entry gets an extra text line and no ready icon.
				label_MateName[j].text = teamName[id] + "\n" + Text.Get(679);
				sprite_MateReady[j].gameObject.SetActive(false);
			}
			j++;
		}
		//自身状态
		if (teamReady.ContainsKey(Singleton<Role>.Inst.roleId))
		{
			// The local role's line is left empty when it has no entry.
			label_Ready.text = teamReady[Singleton<Role>.Inst.roleId] ? Text.Get(677) : Text.Get(485);
		}
		else
		{
			label_Ready.text = string.Empty;
		}
	}

	/// <summary>
	/// 更新副本次数
	/// </summary>
	public void UpdateDungeonChance()
	{
		if ( Singleton<Dungeon>.Inst.dungeonChance > 0)
		{
			label_DungeonChance.text = Text.Get(453) + " " + Singleton<Dungeon>.Inst.dungeonChance.ToString();
		}
		else
		{
			label_DungeonChance.text = Text.Get(38528);//""次数已用完"
		}
	}

	public void StarTweenEnd()
	{
		// Reveals the next star until min(rewardCount, 3) stars are shown, then runs the end step.
		showStarIndex++;
		if (showStarIndex >= rewardCount)
		{
			ShowWhenStarEnd();
			return;
		}
		if (showStarIndex >= 3)
		{
			ShowWhenStarEnd();
			return;
		}
		//显示效果
		tweenScale_Star[showStarIndex].gameObject.SetActive(true);
		tweenScale_Star[showStarIndex].PlayForward();
		Audio.PlaySound(20009, tweenScale_Star[showStarIndex].transform, 0.0f);
		Effect.Play(5003, false, 5, tweenScale_Star[showStarIndex].transform, 1.0f, 0.4f, 0);
	}

	public void ShowWhenStarEnd()
	{
		// Only a full three-star clear lights all stars; the achievement badge also plays unless
		// the achievement was already held.
		if (rewardCount >= 3)
		{
			for (int i = 0; i < 3; ++i)
			{
				sprite_StarLight[i].gameObject.SetActive(true);
			}
			if (!alreadyGetAchieve)
			{
				sprite_AchieveGet.gameObject.SetActive(true);
				sprite_AchieveGet.GetComponent<TweenScale>().PlayForward();
				sprite_AchieveGet.GetComponent<TweenAlpha>().PlayForward();
			}
		}
	}

	public void Reward_OnClick()
	{
		UIItemHint.OpenRewardHint();
	}
	
	public void RewardMask_OnClick()
	{
		if (UIEventTrigger.current == null) { return; }
		if (UIEventTrigger.current.triggerInfo == null) { return; }
		// Only an int triggerInfo, as set in OnLoadComplete, reaches ChooseReward.
		if (!(UIEventTrigger.current.triggerInfo is int)) { return; }
		
		ChooseReward((int)UIEventTrigger.current.triggerInfo);
	}

	void ChooseReward(int index)
	{
		// Rejects bad indexes, picks once all rewards are taken, a missing or used-up rewards
		// array, and cards already face-up.
		if (index < 0 || index >= 5) { return; }
		if (rewardGetCount >= rewardCount) { return; }
		if (rewards == null || rewardGetCount >= rewards.Length) { return; }
		if (itemWidget_Reward[index].gameObject.activeSelf) { return; }
		
		//显示挑选结果
		sprite_RewardMask[index].color = Color.white;
		sprite_RewardMask[index].spriteName = "stage_card2";
		sprite_RewardMask[index].GetComponent<TweenRotation>().enabled = false;
		sprite_RewardMask[index].transform.rotation = Quaternion.identity;
		Effect.Play(5003, false, 5, sprite_RewardMask[index].transform, 1.0f, 0.0f, 0);
		itemWidget_Reward[index].gameObject.SetActive(true);
		itemWidget_Reward[index].GetComponent<UIWidget>().alpha = 1.0f;
		itemWidget_Reward[index].transform.localScale = Vector3.one;
		// Clicking card 4 first still shows rewards[0], because the order comes from
		// rewardGetCount.
		itemWidget_Reward[index].UpdateWidget(false, rewards[rewardGetCount], new EventDelegate(Reward_OnClick), rewards[rewardGetCount]);
		rewardGetCount++;
		
		if (rewardGetCount >= rewardCount)
		{
			chooseTime = 0;
			label_CountDown.text = Text.Get(50979);
		}
		// After the last real pick, every unrevealed card turns grey and is filled with the
		// following rewards entries. This needs rewards to hold one entry for each of the five
		// cards.
		if (rewardGetCount >= rewardCount)
		{
			for (int i = 0; i < 5; ++i)
			{
				if (!itemWidget_Reward[i].gameObject.activeSelf) 
				{
					sprite_RewardMask[i].color = Color.gray;
					sprite_RewardMask[i].spriteName = "stage_card2";
					sprite_RewardMask[i].GetComponent<TweenRotation>().enabled = false;
					sprite_RewardMask[i].transform.rotation = Quaternion.identity;
					Effect.Play(5003, false, 5, sprite_RewardMask[i].transform, 1.0f, 0.0f, 0);
					itemWidget_Reward[i].gameObject.SetActive(true);
					itemWidget_Reward[i].GetComponent<UIWidget>().alpha = 1.0f;
					itemWidget_Reward[i].transform.localScale = Vector3.one;
					
					itemWidget_Reward[i].UpdateWidget(false, rewards[rewardGetCount], new EventDelegate(Reward_OnClick), rewards[rewardGetCount]);
					rewardGetCount++;
				}
			}
			sprite_Exit.gameObject.SetActive(true);
		}
		//发送选择结果
		ClientSocket.Send((byte)10, (byte)7, false);
	}

	/// <summary>
	/// Blocked until every reward is revealed; the final flag on Send differs from the pick packet.
	/// </summary>
	public void Exit_OnClick()
	{
		if (rewardGetCount < rewardCount) { return; }

		ClientSocket.Send((byte)10, (byte)9, true);
		if ( Singleton<Role>.Inst.appActivityEndExit)
		{
			Singleton<Stage>.Inst.SendRequestStageInfo();
		}
	}

	public void Mask_OnClick()
	{
		// Ignored when no rewards were earned, which includes every Dungeon stage.
		if (rewardCount == 0) { return; }
		Exit_OnClick();
	}

	public void Ready_OnClick()
	{
		if( !Singleton<Dungeon>.Inst.CheckDungeon(Singleton<Stage>.Inst.stageId, true))
		{
			return;
		}
		ClientSocket.sendPacket.Clear();
		// Sends the opposite of the local role's current ready state; a missing entry counts as
		// not ready, so true is sent.
		ClientSocket.sendPacket.Add(!(teamReady.ContainsKey(Singleton<Role>.Inst.roleId) && teamReady[Singleton<Role>.Inst.roleId]));
		ClientSocket.Send((byte)10, (byte)34, ClientSocket.sendPacket, true);
	}
}

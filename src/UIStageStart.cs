/*
 * Runs the stage-selection panel for a town puzzle or for an activity, and starts, sweeps or
 * multi-sweeps the chosen stage. OnLoadComplete hooks three callbacks into the scroll controller:
 * OnInit caches the widgets of each grid cell once, OnUpdate fills a cell from stageList, and
 * OnChange records the centred stage in currentStageId and sets the bottom controls. OnOpenUI
 * reads positional parameters into fields before any Update method reads them, then rebuilds
 * stageList and scrolls to a starting stage. Activity mode applies whenever activityId is found in
 * activityData, and town mode applies otherwise. The button handlers check the stage with
 * CheckStage, then either send a packet through ClientSocket or open a UICheckBox whose callback
 * sends it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStageStart : UIController
{
	public UILabel label_Name;
	public UILabel label_Energy;
	public UISprite sprite_Pass;
	/// <summary>
	/// Shown only in town mode, and only for passable stages; see ScrollController_OnChange.
	/// </summary>
	public UISprite sprite_MultiPass;
	/// <summary>
	/// Its text is written by UpdatePassStage, and ScrollController_OnChange decides whether it is
	/// visible.
	/// </summary>
	public UILabel label_VipRequire;
	public UISprite sprite_Start;
	public UILabel label_EnergyRequire;
	public UILabel label_LeftTimes;

	/// <summary>
	/// Drives the three ScrollController_ callbacks wired in OnLoadComplete.
	/// </summary>
	public UIScrollController scrollController;

	/// <summary>
	/// Cached widget references for one cell of the scroll grid, so ScrollController_OnUpdate does
	/// not have to search children on every refresh; quest and outskirt are two subtrees, and only
	/// one of them is active at a time.
	/// </summary>
	private class StageItem
	{
		public GameObject quest;
		public GameObject outskirt;

		public UISprite sprite_TitleBG;
		public UILabel label_Title;
		public UILabel label_Score;
		public UISprite sprite_InfernoPassed;
		public UISprite sprite_Mask;
		public UILabel label_MaskInfo;
		/// <summary>
		/// Four reward slots, found under quest by the 1-based names ItemWidget_Reward_1 to
		/// ItemWidget_Reward_4.
		/// </summary>
		public UIItemController[] itemWidget_Reward = new UIItemController[4];
		public UIItemController itemWidget_AchieveReward;
		public UISprite sprite_AchieveRewardGet;
		/// <summary>
		/// Three achievement marks, one per achievement point of the stage.
		/// </summary>
		public UISprite[] sprite_Achieve = new UISprite[3];

		public UITexture texture_Outskirt;
		public UILabel label_Outskirt;
	}

	/// <summary>
	/// Indexed [lineIndex, itemIndex], with the same shape as the grid handed to
	/// ScrollController_OnInit.
	/// </summary>
	private StageItem[,] stageItems;

	/// <summary>
	/// Stage ids in scroll order; the dataIndex given by the scroll controller indexes this list,
	/// and UpdateStage rebuilds it.
	/// </summary>
	private List<ushort> stageList = new List<ushort>();

	/// <summary>
	/// It is 0 when the open call passes fewer than four parameters; if the id is found in
	/// activityData, every method takes its activity branch.
	/// </summary>
	private ushort activityId;
	/// <summary>
	/// The value 255 means no count was given, and UpdateTimes then hides the label in activity
	/// mode; the value 0 blocks activity starts and sweeps.
	/// </summary>
	private byte leftTimes = 0;
	private byte townId;
	private byte puzzleId;

    /// <summary>
    /// Reset on each open and set in ScrollController_OnChange; OnOpenTweenFinish passes it to
    /// UIAssistant.
    /// </summary>
    private bool cannotUseWarrior = false;

	/// <summary>
	/// The stage every button acts on; it is set only by ScrollController_OnChange.
	/// </summary>
	private ushort currentStageId;

	/// <summary>
	/// These inferno fields are set only from open parameters 5 to 9 and are read in the
	/// InfernoTrial branches.
	/// </summary>
	private ushort infernoStageId;
	private bool infernoEverPass;
	private bool infernoPass;
	private byte infernoPassStageCount;
	private byte infernoPassStageMax;

	/// <summary>
	/// Runs once the scroll controller finishes Initialize; each grid cell must have every named
	/// child, because a null FindChild result is dereferenced at once.
	/// </summary>
	private void ScrollController_OnInit(GameObject[,] items)
	{
		stageItems = new StageItem[items.GetLength(0), items.GetLength(1)];

		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				stageItems[i, j] = new StageItem();

				stageItems[i, j].quest = items[i, j].transform.FindChild("Quest").gameObject;
				stageItems[i, j].outskirt = items[i, j].transform.FindChild("Outskirt").gameObject;
				stageItems[i, j].sprite_TitleBG = items[i, j].transform.FindChild("Sprite_TitleBG").GetComponent<UISprite>();
				stageItems[i, j].label_Title = items[i, j].transform.FindChild("Label_Title").GetComponent<UILabel>();
				stageItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();

				stageItems[i, j].sprite_InfernoPassed = items[i, j].transform.FindChild("Sprite_InfernoPassed").GetComponent<UISprite>();

				// The mask and the reward widgets live under the quest subtree, while the title
				// and score widgets sit directly on the cell root.
				stageItems[i, j].sprite_Mask = stageItems[i, j].quest.transform.FindChild("Sprite_Mask").GetComponent<UISprite>();
				stageItems[i, j].label_MaskInfo = stageItems[i, j].sprite_Mask.transform.FindChild("Label").GetComponent<UILabel>();
				for (int x = 0; x < 4; x++)
				{
					stageItems[i, j].itemWidget_Reward[x] = stageItems[i, j].quest.transform.FindChild("ItemWidget_Reward_" + (x + 1).ToString()).GetComponent<UIItemController>();
				}
				stageItems[i, j].itemWidget_AchieveReward = stageItems[i, j].quest.transform.FindChild("ItemWidget_AchieveReward").GetComponent<UIItemController>();
				stageItems[i, j].sprite_AchieveRewardGet = stageItems[i, j].quest.transform.FindChild("Sprite_AchieveRewardGet").GetComponent<UISprite>();
				for (int x = 0; x < 3; x++)
				{
					stageItems[i, j].sprite_Achieve[x] = stageItems[i, j].quest.transform.FindChild("Sprite_Achieve_" + (x + 1).ToString()).GetComponent<UISprite>();
				}

				stageItems[i, j].texture_Outskirt = stageItems[i, j].outskirt.transform.FindChild("Texture_Outskirt").GetComponent<UITexture>();
				stageItems[i, j].label_Outskirt = stageItems[i, j].outskirt.transform.FindChild("Label_Outskirt").GetComponent<UILabel>();
			}
		}
	}
	/// <summary>
	/// Fills one visible cell; it returns false, leaving the cell untouched, when dataIndex is
	/// outside stageList or the stage id has no StageData.
	/// </summary>
	private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= stageList.Count)
		{
			return false;
		}

		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(stageList[dataIndex], out stageData))
		{
			return false;
		}

		// Cleared first so that only the InfernoTrial case below can turn the badge on.
		stageItems[lineIndex, itemIndex].sprite_InfernoPassed.gameObject.SetActive(false);

		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					stageItems[lineIndex, itemIndex].sprite_InfernoPassed.gameObject.SetActive(infernoEverPass);
					break;
			}

			// Activity mode shows the stage name, and town mode shows the stage title.
			stageItems[lineIndex, itemIndex].label_Title.text = Text.Get(stageData.name);
		}
		else
		{
			stageItems[lineIndex, itemIndex].label_Title.text = Text.Get(stageData.title);
		}
		// Tints the title background from the stage's own RGB values, fully opaque.
		stageItems[lineIndex, itemIndex].sprite_TitleBG.color = new Color32(stageData.titleR, stageData.titleG, stageData.titleB, 255);

		// Passable stages show the quest panel, and the others show the outskirt panel.
		stageItems[lineIndex, itemIndex].quest.SetActive(stageData.canPass);
		stageItems[lineIndex, itemIndex].outskirt.SetActive(!stageData.canPass);

		stageItems[lineIndex, itemIndex].label_Score.text = Text.Get(52226) + " " + StringUtil.ToMoneyString(stageData.dungeonScore);
		// Colours the score against the role level; at level 20, a score of 24 gets Difficulty1,
		// 25 to 29 get Difficulty2, and 30 or more get Difficulty3.
		if (stageData.dungeonScore < Singleton<Role>.Inst.roleData.level + 5)
		{
			stageItems[lineIndex, itemIndex].label_Score.color = Consts.Unity_Color_Difficulty1;
		}
		else if (stageData.dungeonScore < Singleton<Role>.Inst.roleData.level + 10)
		{
			stageItems[lineIndex, itemIndex].label_Score.color = Consts.Unity_Color_Difficulty2;
		}
		else
		{
			stageItems[lineIndex, itemIndex].label_Score.color = Consts.Unity_Color_Difficulty3;
		}

		if (stageData.canPass)
		{
			// Read once per cell; below, it is compared with 3 to gate Nightmare and with 6 to
			// gate Hell.
			byte puzzleAchieve = Singleton<Role>.Inst.GetPuzzleAchieve(townId, puzzleId);

			// Slots beyond the loot array, or all slots when the loot table is missing, get an
			// empty widget with item 0.
			for (int x = 0; x < stageItems[lineIndex, itemIndex].itemWidget_Reward.Length; x++)
			{
				NpcLootData npcLootData;
				if (Singleton<Data>.Inst.npcLootData.TryGetValue(stageData.generalRewardId, out npcLootData)
					&& x < npcLootData.loot.Length)
				{
					stageItems[lineIndex, itemIndex].itemWidget_Reward[x].UpdateWidget(true, npcLootData.loot[x], new EventDelegate(Reward_OnClick), npcLootData.loot[x]);
				}
				else
				{
					stageItems[lineIndex, itemIndex].itemWidget_Reward[x].UpdateWidget(true, 0, 1, ECompare.None, null, null, EGear.None, true);
				}
			}
			stageItems[lineIndex, itemIndex].itemWidget_AchieveReward.UpdateWidget(true, stageData.achieveReward, new EventDelegate(Reward_OnClick), stageData.achieveReward);
			// The claimed marker appears at 3 or more achievement points, the same value that
			// drives the marks below.
			stageItems[lineIndex, itemIndex].sprite_AchieveRewardGet.gameObject.SetActive(Singleton<Role>.Inst.GetStageAchieve(stageData.Id) >= 3);

			byte achieve = Singleton<Role>.Inst.GetStageAchieve(stageData.Id);
			for (int x = 0; x < stageItems[lineIndex, itemIndex].sprite_Achieve.Length; x++)
			{
				// The first achieve marks are white and the rest gray; with achieve 2 they are
				// white, white, gray.
				stageItems[lineIndex, itemIndex].sprite_Achieve[x].color = x < achieve ? Color.white : Color.gray;
			}

			// The mask covers a Nightmare stage until the puzzle has 3 achievement points and a
			// Hell stage until it has 6; other difficulties are never masked.
			switch (stageData.difficulty)
			{
				case EStageDifficulty.Nightmare:
					stageItems[lineIndex, itemIndex].sprite_Mask.gameObject.SetActive(puzzleAchieve < 3);
					stageItems[lineIndex, itemIndex].label_MaskInfo.text = Text.Get(467);
					break;
				case EStageDifficulty.Hell:
					stageItems[lineIndex, itemIndex].sprite_Mask.gameObject.SetActive(puzzleAchieve < 6);
					stageItems[lineIndex, itemIndex].label_MaskInfo.text = Text.Get(53129);
					break;
				default:
					stageItems[lineIndex, itemIndex].sprite_Mask.gameObject.SetActive(false);
					break;
			}
		}
		else
		{
			// Cleared before the load so the cell does not keep the picture it showed for another
			// stage.
			stageItems[lineIndex, itemIndex].texture_Outskirt.mainTexture = null;

			TextureManager.Load(Function.GetStagePicture(stageData.Id), stageItems[lineIndex, itemIndex].texture_Outskirt);
			stageItems[lineIndex, itemIndex].label_Outskirt.text = Text.Get(stageData.dungeonTip);
		}

		return true;
	}
	/// <summary>
	/// Called when the centred item changes; currentStageId is set before the StageData lookup, so
	/// with missing data the buttons still target that id and CheckStage then rejects it.
	/// </summary>
	private void ScrollController_OnChange(int dataIndex, int lineIndex, int itemIndex)
	{
		if (dataIndex < 0 || dataIndex >= stageList.Count)
		{
			return;
		}

		currentStageId = stageList[dataIndex];

		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(stageList[dataIndex], out stageData))
		{
			return;
		}

        // 不能用武将
        cannotUseWarrior = (EStageWarrior.Hide == stageData.warriorKind);
        // UIAssistant may not be open yet during the first change, because it opens in
        // OnOpenTweenFinish, so the field above carries the flag to that open call.
        UIAssistant uiAssistant = UIs.GetUI<UIAssistant>();
        if (uiAssistant)
        {
            uiAssistant.cannotUse = cannotUseWarrior;
            uiAssistant.UpdateCannotUse();
            uiAssistant.UpdateFriend();
        }

		// The energy cost is shown as a negative number; InfernoTrial hides it again below.
		label_EnergyRequire.text = string.Format("-{0}", stageData.requireEnergy);
		label_EnergyRequire.gameObject.SetActive(true);

		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			label_Name.text = Text.Get(activityData.name);

			sprite_MultiPass.gameObject.SetActive(false);

			// InfernoTrial hides the pass sprite and shows label_VipRequire with its pass count;
			// other activities show the pass controls only when the activity flag at the stage's
			// doneFlagId is set.
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					label_EnergyRequire.gameObject.SetActive(false);
					sprite_Pass.gameObject.SetActive(false);

					label_VipRequire.gameObject.SetActive(true);
					break;
				default:
					sprite_Pass.gameObject.SetActive(Function.GetFlag(Singleton<Role>.Inst.activityFlag, (int)stageData.doneFlagId));
					// The activity layout places the pass sprite at y -185, and town mode places
					// it at y -165.
					sprite_Pass.transform.localPosition = new Vector3(sprite_Pass.transform.localPosition.x, -185, 0);

					label_VipRequire.gameObject.SetActive(Function.GetFlag(Singleton<Role>.Inst.activityFlag, (int)stageData.doneFlagId));
					break;
			}
		}
		else
		{
			// Town mode shows the pass, multi-pass and pass-info controls only for stages the
			// player can pass.
			label_Name.text = Text.Get(stageData.name);

			sprite_Pass.gameObject.SetActive(stageData.canPass);
			sprite_Pass.transform.localPosition = new Vector3(sprite_Pass.transform.localPosition.x, -165, 0);

			sprite_MultiPass.gameObject.SetActive(stageData.canPass);

			label_VipRequire.gameObject.SetActive(stageData.canPass);
		}
	}

    protected override void OnLoadComplete()
    {
        // The callbacks are assigned before Initialize so they are in place when the controller
        // starts calling them.
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.OnRootChange = ScrollController_OnChange;
        scrollController.Initialize();
    }

	/// <summary>
	/// Parameter layout: [0] townId byte, [1] puzzleId byte, [2] start difficulty byte, [3]
	/// activityId ushort, [4] leftTimes byte, [5] infernoStageId ushort, [6] infernoEverPass bool,
	/// [7] infernoPass bool, [8] pass count byte, [9] pass max byte; each cast is an unboxing cast,
	/// so a value boxed as another type throws InvalidCastException.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		townId = paramList.Length >= 1 ? (byte)paramList[0] : (byte)0;
		puzzleId = paramList.Length >= 2 ? (byte)paramList[1] : (byte)0;
		activityId = paramList.Length >= 4 ? (ushort)paramList[3] : (ushort)0;

		infernoStageId = paramList.Length >= 6 ? (ushort)paramList[5] : (ushort)0;
		infernoEverPass = paramList.Length >= 7 ? (bool)paramList[6] : false;
		infernoPass = paramList.Length >= 8 ? (bool)paramList[7] : false;
		infernoPassStageCount = paramList.Length >= 9 ? (byte)paramList[8] : (byte)0;
		infernoPassStageMax = paramList.Length >= 10 ? (byte)paramList[9] : (byte)0;

        // Reset so the value from a previous open cannot reach the assistant before a stage is
        // centred.
        cannotUseWarrior = false;
        base.OnOpenUI(callByPrevius, paramList);
		// The fields above must be set before these calls, because each of them branches on
		// activityId or the inferno fields; a missing [4] becomes 255.
		UpdateEnergy();
		UpdatePassStage();
		UpdateStage(paramList.Length >= 3 ? (EStageDifficulty)(byte)paramList[2] : EStageDifficulty.None);
		UpdateTimes(paramList.Length >= 5 ? (byte)paramList[4] : (byte)255);
	}
	protected override void OnOpenTweenFinish()
	{
        // Opens the assistant only after the panel's open tween, using the warrior restriction
        // that ScrollController_OnChange has set by then.
        UIs.OpenUI<UIAssistant>(puzzleId > 0, 0f, null, cannotUseWarrior);
		base.OnOpenTweenFinish();
	}
	protected override bool OnCloseUI(params object[] paramList)
	{
		// The assistant panel is closed together with this panel.
		UIs.CloseUI<UIAssistant>();
		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Public so the count can be refreshed after the panel is open; in activity mode a value of
	/// 255 hides the label.
	/// </summary>
	public void UpdateTimes(byte leftTimes)
	{
		this.leftTimes = leftTimes;

		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			label_LeftTimes.gameObject.SetActive(leftTimes != 255);

			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					// For InfernoTrial a cleared trial takes priority over the remaining count,
					// and zero tries get their own text instead of "0".
					if (infernoPass)
					{
						label_LeftTimes.text = Text.Get(75939);
					}
					else if (leftTimes == 0)
					{
						label_LeftTimes.text = Text.Get(76010);
					}
					else
					{
						label_LeftTimes.text = Text.Get(76009) + leftTimes;
					}
					break;
				default:
					label_LeftTimes.text = Text.Get(486) + leftTimes;
					break;
			}
		}
		else
		{
			label_LeftTimes.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Rebuilds stageList and scrolls to a starting index. In activity mode the index starts at 0,
	/// and in town mode it starts at -1 until a stage is chosen.
	/// </summary>
	public void UpdateStage(EStageDifficulty startDifficulty)
	{
		int index = -1;

		sprite_Start.color = Color.white;

		stageList.Clear();
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			index = 0;
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					sprite_Start.color = infernoPass ? Color.gray : Color.white;
					stageList.Add(infernoStageId);
					break;
				default:
					// The loop keeps overwriting index, so it ends on the last listed stage the
					// role level allows; with required levels 10, 20 and 30 at level 25 the index
					// is 1, and if none qualify it stays 0.
					stageList.AddRange(activityData.parameter);

					for (int i = 0; i < activityData.parameter.Length; i++)
					{
						if (Singleton<Data>.Inst.stageData.ContainsKey(activityData.parameter[i])
							&& Singleton<Data>.Inst.stageData[activityData.parameter[i]].requireLevel <= Singleton<Role>.Inst.roleData.level)
						{
							index = i;
						}
					}
					break;
			}
		}
		else
		{
			// Town mode lists Normal, Nightmare and Hell in that order, and Hell only when common
			// flag 363 is set.
			if (Singleton<Data>.Inst.townStages.ContainsKey(townId)
				&& Singleton<Data>.Inst.townStages[townId].ContainsKey(puzzleId))
			{
				ushort stageId = 0;
				if (Singleton<Data>.Inst.townStages[townId][puzzleId].TryGetValue(EStageDifficulty.Normal, out stageId))
				{
					// With no requested difficulty, a match with the last navigation stage always
					// takes the index, while a stage with a mission takes it only if nothing was
					// chosen yet; index = stageList.Count is the position the id is about to take.
					if (startDifficulty == EStageDifficulty.None && (Singleton<Mission>.Inst.lastNavigationStageId == stageId || (index < 0 && Singleton<Mission>.Inst.GetStageMissionInfo(stageId) != null)))
					{
						index = stageList.Count;
					}
					stageList.Add(stageId);
				}

				if (Singleton<Data>.Inst.townStages[townId][puzzleId].TryGetValue(EStageDifficulty.Nightmare, out stageId))
				{
					if (startDifficulty == EStageDifficulty.None && (Singleton<Mission>.Inst.lastNavigationStageId == stageId || (index < 0 && Singleton<Mission>.Inst.GetStageMissionInfo(stageId) != null)))
					{
						index = stageList.Count;
					}
					stageList.Add(stageId);
				}

				if (Singleton<Data>.Inst.townStages[townId][puzzleId].TryGetValue(EStageDifficulty.Hell, out stageId)
					&& Function.GetFlag(Singleton<Role>.Inst.commonFlag, 363))
				{
					if (startDifficulty == EStageDifficulty.None && (Singleton<Mission>.Inst.lastNavigationStageId == stageId || (index < 0 && Singleton<Mission>.Inst.GetStageMissionInfo(stageId) != null)))
					{
						index = stageList.Count;
					}
					stageList.Add(stageId);
				}

				// If no stage was chosen, the difficulty falls back on puzzle achievement: 6 or
				// more points pick Hell when it is listed, 3 or more pick Nightmare, and anything
				// else picks Normal.
				if (startDifficulty == EStageDifficulty.None && index < 0)
				{
					TownSaveData town = Singleton<Role>.Inst.GetTown(townId);
					if (town.puzzleAchieves.ContainsKey(puzzleId))
					{
						if (town.puzzleAchieves[puzzleId] >= 6
						    && Singleton<Data>.Inst.townStages[townId][puzzleId].ContainsKey(EStageDifficulty.Hell)
						    && Function.GetFlag(Singleton<Role>.Inst.commonFlag, 363))
						{
							startDifficulty = EStageDifficulty.Hell;
						}
						else if (town.puzzleAchieves[puzzleId] >= 3
						         && Singleton<Data>.Inst.townStages[townId][puzzleId].ContainsKey(EStageDifficulty.Nightmare))
						{
							startDifficulty = EStageDifficulty.Nightmare;
						}
						else
						{
							startDifficulty = EStageDifficulty.Normal;
						}
					}
					else
					{
						startDifficulty = EStageDifficulty.Normal;
					}
				}

				// Maps a difficulty to the fixed positions 0, 1 and 2; None matches no case, so an
				// index found above is kept.
				switch (startDifficulty)
				{
					case EStageDifficulty.Normal:
						index = 0;
						break;
					case EStageDifficulty.Nightmare:
						index = 1;
						break;
					case EStageDifficulty.Hell:
						index = 2;
						break;
				}
			}
		}

		// Max turns -1, left when the town or puzzle has no stages, into 0.
		scrollController.UpdateTo(0, Mathf.Max(index, 0));
	}
	/// <summary>
	/// Shows energy as current/limit, such as "35/120", except during InfernoTrial, where the label
	/// is hidden and the method returns early.
	/// </summary>
	public void UpdateEnergy()
	{
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					label_Energy.gameObject.SetActive(false);
					return;
			}
		}

		label_Energy.text = string.Format("{0}/{1}", Singleton<Role>.Inst.roleData.energy, Singleton<Role>.Inst.roleData.energyLimit);
		label_Energy.gameObject.SetActive(true);
	}
	/// <summary>
	/// Writes the pass-info text: the InfernoTrial pass count and max, empty text for other
	/// activities, or in town mode the VIP sweep status.
	/// </summary>
	public void UpdatePassStage()
	{
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					label_VipRequire.text = string.Format(Text.Get(75937), infernoPassStageCount, infernoPassStageMax);
					break;
				default:
					label_VipRequire.text = string.Empty;
					break;
			}
		}
		else
		{
			int passItem = Singleton<Bag>.Inst.GetItemCount(31043);
			// A missing VIP tier or a tier with a daily limit of 0 shows text 469; otherwise
			// remaining chances come first, then pass items, and with neither the chance text
			// shows 0.
			if (!Singleton<Data>.Inst.vipData.ContainsKey(Singleton<Role>.Inst.roleData.vip)
				|| Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].dailyStagePassLimit == 0)
			{
				label_VipRequire.text = Text.Get(469);
			}
			else if (Singleton<Role>.Inst.passStageChance > 0)
			{
				label_VipRequire.text = string.Format(Text.Get(470), Singleton<Role>.Inst.passStageChance);
			}
			else if (passItem > 0)
			{
				label_VipRequire.text = string.Format(Text.Get(52251), passItem);
			}
			else
			{
				label_VipRequire.text = string.Format(Text.Get(470), Singleton<Role>.Inst.passStageChance);
			}
		}
	}
	/// <summary>
	/// The gate shared by every button: the stage must exist, energy must cover its cost, the role
	/// level must reach its required level, and the bag must have room for one item. The level
	/// message is shown only after the energy check passes.
	/// </summary>
	private bool CheckStage(ushort stageId)
	{
		if (!Singleton<Data>.Inst.stageData.ContainsKey(stageId))
		{
			return false;
		}

		if (!Singleton<Role>.Inst.CheckEnergy(Singleton<Data>.Inst.stageData[stageId].requireEnergy))
		{
			return false;
		}

		if (Singleton<Role>.Inst.roleData.level < Singleton<Data>.Inst.stageData[stageId].requireLevel)
		{
			UIs.AddCenterMessage(string.Format(Text.Get(490), Singleton<Data>.Inst.stageData[stageId].requireLevel));
			return false;
		}

		if (!Singleton<Bag>.Inst.CheckBag(1))
		{
			return false;
		}

		return true;
	}

	public void Reward_OnClick()
	{
		UIItemHint.OpenRewardHint();
	}
	/// <summary>
	/// Works out how many sweeps one press performs, then hands that count to Pass_OnClick.
	/// </summary>
	public void MultiPass_OnClick()
	{
		if (!CheckStage(currentStageId))
		{
			return;
		}

		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(currentStageId, out stageData))
		{
			return;
		}

		// Energy allows at most 10 sweeps; with energy 47 and a cost of 6 it allows 7, and a stage
		// with no cost allows 10.
		int leftEnergyTimes = Mathf.Min(stageData.requireEnergy > 0 ? Singleton<Role>.Inst.roleData.energy / stageData.requireEnergy : 10, 10);
		byte passTimes = 1;

		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					return;
			}

			if (leftTimes == 0)
			{
				UIs.AddCenterMessage(Text.Get(38414));
				return;
			}

			// Integer division happens before FloorToInt; with 25 items at 3 each, 5 tries left
			// and 7 energy sweeps, the result is 5. A result of 0 is raised to 1 by Pass_OnClick.
			passTimes = (byte)Mathf.Min(Mathf.FloorToInt(Singleton<Bag>.Inst.GetItemCount(31078) / Mathf.Max(stageData.passItemCount, 1)), leftTimes, leftEnergyTimes);
		}
		else
		{
			// In town mode daily sweep chances are used before items; items are counted only when
			// no chances remain.
			if (Singleton<Role>.Inst.passStageChance > 0)
			{
				passTimes = (byte)Mathf.Min(Singleton<Role>.Inst.passStageChance, leftEnergyTimes);
			}
			else
			{
				passTimes = (byte)Mathf.Min(Mathf.FloorToInt(Singleton<Bag>.Inst.GetItemCount(31043) / Mathf.Max(stageData.passItemCount, 1)), leftEnergyTimes);
			}
		}

		Pass_OnClick(passTimes, false);
	}
	/// <summary>
	/// Sweeps currentStageId passTimes times, raised to at least 1; dontCheckItem is set when
	/// CheckItemPassCallback retries without the item route.
	/// </summary>
	public void Pass_OnClick(byte passTimes = 1, bool dontCheckItem = false)
	{
		passTimes = (byte)Mathf.Max(passTimes, 1);

		if (!CheckStage(currentStageId))
		{
			return;
		}

		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(currentStageId, out stageData))
		{
			return;
		}

		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					return;
			}

			if (leftTimes == 0)
			{
				UIs.AddCenterMessage(Text.Get(38414));
				return;
			}

			// In activity mode the actual sweep happens in CheckActivityCallback after the dialog,
			// which receives passTimes as its parameter.
			passTimes = (byte)Mathf.Min(passTimes, leftTimes);

			UIs.OpenUI<UICheckBox>(
				Text.Get(38875),
				string.Format(Text.Get(38876), Mathf.Max(stageData.passItemCount, 1) * passTimes),
				Text.Get(801),
				Text.Get(802),
				string.Empty,
				new UICheckBox.CheckCallback(CheckActivityCallback),
				passTimes,
				string.Format(Text.Get(38877), Singleton<Bag>.Inst.GetItemCount(31078)));
		}
		else
		{
			// Town sweeps are limited to Quest stages the player has cleared with all 3
			// achievement points.
			if (stageData.kind != EStage.Quest)
			{
				return;
			}

			if (Singleton<Role>.Inst.GetStageAchieve(currentStageId) < 3)
			{
				UIs.AddCenterMessage(Text.Get(494));
				return;
			}

			if (Singleton<Data>.Inst.vipData.ContainsKey(Singleton<Role>.Inst.roleData.vip))
			{
				if (Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].dailyStagePassLimit == 0)
				{
					// The scan starts at the current tier, whose limit is 0, and suggests the
					// first tier that allows sweeps; if no tier does, only a message is shown.
					if (Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
					{
						for (byte x = Singleton<Role>.Inst.roleData.vip; x <= Singleton<Data>.Inst.vipData.Count - 1; x++)
						{
							if (Singleton<Data>.Inst.vipData[x].dailyStagePassLimit > 0)
							{
								UIs.OpenWaitUI<UICheckBox>(Text.Get(50628), string.Format(Text.Get(50629), x), Text.Get(52204), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), x);
								return;
							}
						}
					}

					UIs.AddCenterMessage(Text.Get(38469));
					return;
				}
			}

			// With too few daily chances, enough pass items sweep at once through
			// CheckItemPassCallback; otherwise the player is pointed to the first tier with a
			// higher daily limit.
			if (Singleton<Role>.Inst.passStageChance < passTimes)
			{
				if (!dontCheckItem)
				{
					int passItem = Singleton<Bag>.Inst.GetItemCount(31043);
					if (Mathf.FloorToInt(passItem / Mathf.Max(stageData.passItemCount, 1)) >= passTimes)
					{
						CheckItemPassCallback(UICheckBox.ECheckResult.True, passTimes, true);
						return;
					}
				}

				if (Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
				{
					byte vipTimes = Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].dailyStagePassLimit;

					for (byte x = Singleton<Role>.Inst.roleData.vip; x <= Singleton<Data>.Inst.vipData.Count - 1; x++)
					{
						if (Singleton<Data>.Inst.vipData[x].dailyStagePassLimit > vipTimes)
						{
							UIs.OpenWaitUI<UICheckBox>(Text.Get(50628), string.Format(Text.Get(52207), x), Text.Get(52204), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), x);
							return;
						}
					}
				}

				UIs.AddCenterMessage(Text.Get(491));
			}
			else
			{
				// The sweep packet holds the stage id, the deploy index (only for Optional warrior
				// stages, otherwise 0) and the sweep count.
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(currentStageId);
				ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Warrior>.Inst.deployIndex : (byte)0);
				ClientSocket.sendPacket.Add(passTimes);
				ClientSocket.Send(10, 10, ClientSocket.sendPacket);
			}
		}
	}
	/// <summary>
	/// Also called directly by Pass_OnClick with True; param must be the boxed byte sweep count, or
	/// the callback returns after closing the dialog.
	/// </summary>
	private void CheckItemPassCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();

		if (!(param is byte))
		{
			return;
		}

		byte passTimes = (byte)param;

		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				StageData stageData;
				if (!Singleton<Data>.Inst.stageData.TryGetValue(currentStageId, out stageData))
				{
					return;
				}

				List<TryItemData> tryItemList;
				// Collects bag entries covering passItemCount times passTimes items, with a
				// minimum of 1 per sweep, and sends the use-item request for the first entry
				// together with the stage id.
				if (Singleton<Bag>.Inst.Get_TryBagList(31043, (ushort)(Mathf.Max(stageData.passItemCount, 1) * passTimes), out tryItemList))
				{
					Singleton<Item>.Inst.Send_UseItem(tryItemList[0].itemNum, tryItemList[0].itemId, tryItemList[0].bagIndex, tryItemList[0].itemIndex, currentStageId, stageData.warriorKind == EStageWarrior.Optional ? Singleton<Warrior>.Inst.deployIndex : (byte)0);
				}
				break;
			case UICheckBox.ECheckResult.False:
				// False reruns Pass_OnClick with dontCheckItem set, so it skips the item route and
				// moves on to the VIP suggestions.
				Pass_OnClick(passTimes, true);
				break;
		}
	}
	/// <summary>
	/// Starts currentStageId normally, outside a sweep.
	/// </summary>
	public void Start_OnClick()
	{
		if (!CheckStage(currentStageId))
		{
			return;
		}

		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(currentStageId, out stageData))
		{
			return;
		}

		// Cleared so the next UpdateStage no longer centres the stage that navigation last pointed
		// to.
		Singleton<Mission>.Inst.lastNavigationStageId = 0;

		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
				case EActivity.InfernoTrial:
					if (infernoPass)
					{
						UIs.AddCenterMessage(Text.Get(76013));
						return;
					}
					else if (leftTimes == 0)
					{
						// An InfernoTrial with no tries left starts a purchase flow instead of the
						// stage.
						Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.InfernoTrial }, BuyInfernoTialQueryCallback);
						return;
					}
					break;
				default:
					if (leftTimes == 0)
					{
						UIs.AddCenterMessage(Text.Get(38414));
						return;
					}
					break;
			}

			// Activities that need an item first ask for confirmation; the parameter (byte)0 tells
			// CheckActivityCallback that this is a normal entry, not a sweep.
			if (Singleton<Data>.Inst.itemData.ContainsKey(activityData.requireItemId))
			{
				UIs.OpenUI<UICheckBox>(
				Text.Get(38577),
				string.Format(Text.Get(38578), Function.GetItemName(activityData.requireItemId), activityData.requireItemCount),
				Text.Get(801),
				Text.Get(802),
                string.Empty,
				new UICheckBox.CheckCallback(CheckActivityCallback),
				(byte)0);
			}
			else
			{
				CheckActivityCallback(UICheckBox.ECheckResult.True, (byte)0, false);
			}
		}
		else
		{
			// Town mode sends a Quest stage with the warrior, friend and assistant data, which are
			// zeroed unless warriors are Optional, plus the mission kind and index; main missions
			// always send index 1. Outskirt stages use a shorter packet under a different code.
			switch (stageData.kind)
			{
				case EStage.Quest:
				MissionInfo missionInfo = Singleton<Mission>.Inst.GetStageMissionInfo(currentStageId);
				if (missionInfo != null)
				{
					ClientSocket.sendPacket.Clear();
					ClientSocket.sendPacket.Add(currentStageId);
					ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Warrior>.Inst.deployIndex : (byte)0);
					ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Social>.Inst.friendIndex : (byte)0);
					ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Social>.Inst.assistantRoleId : 0);
					ClientSocket.sendPacket.Add(missionInfo.kind);
					ClientSocket.sendPacket.Add(missionInfo.kind == EMission.Main ? (byte)1 : missionInfo.index);
					ClientSocket.Send(10, 1, ClientSocket.sendPacket);
				}
				else
				{
					ClientSocket.sendPacket.Clear();
					ClientSocket.sendPacket.Add(currentStageId);
					ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Warrior>.Inst.deployIndex : (byte)0);
					ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Social>.Inst.friendIndex : (byte)0);
					ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Social>.Inst.assistantRoleId : 0);
					// Without a mission for the stage, the Quest start still sends the Main kind,
					// but with index 0.
					ClientSocket.sendPacket.Add(EMission.Main);
					ClientSocket.sendPacket.Add((byte)0);
					ClientSocket.Send(10, 1, ClientSocket.sendPacket);
				}
				break;
				case EStage.Outskirt:
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(currentStageId);
				ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Warrior>.Inst.deployIndex : (byte)0);
				ClientSocket.Send(10, 14, ClientSocket.sendPacket);
				break;
			}
		}
	}
	/// <summary>
	/// After the mall query succeeds and holds an InfernoTrial consumer, asks the player to confirm
	/// buying a try at its nextPrice.
	/// </summary>
	private void BuyInfernoTialQueryCallback(bool success, EUISell[] ids)
	{
		if (!success)
		{
			return;
		}

		if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.InfernoTrial))
		{
			return;
		}

		UIs.OpenWaitUI<UICheckBox>(Text.Get(52393), string.Format(Text.Get(75655), Singleton<Mall>.Inst.uiConsumer[EUISell.InfernoTrial].nextPrice), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(BuyInfernoTialCheckCallback));
	}
	/// <summary>
	/// Closes the dialog on either answer, and sends the purchase for this activity only on True.
	/// </summary>
	private void BuyInfernoTialCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				UIs.CloseUI<UICheckBox>();
				Singleton<Mall>.Inst.Send_UIConsume(EUISell.InfernoTrial, new UIConsumerParams(activityId, 0));
				break;
			case UICheckBox.ECheckResult.False:
				UIs.CloseUI<UICheckBox>();
				break;
		}
	}
	/// <summary>
	/// Shared by Start_OnClick with parameter 0 and Pass_OnClick with the sweep count; a count of 0
	/// means a normal entry, and a positive count means a sweep.
	/// </summary>
	private void CheckActivityCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				byte passTimes = param != null && param is byte ? (byte)param : (byte)0;
				UIs.CloseUI<UICheckBox>();

				StageData stageData;
				if (!Singleton<Data>.Inst.stageData.TryGetValue(currentStageId, out stageData))
				{
					return;
				}

				ActivityData activityData;
				if (!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
				{
					return;
				}

				switch (activityData.activityKind)
				{
					case EActivity.InfernoTrial:
						if (infernoPass)
						{
							UIs.AddCenterMessage("Already Passed");
							return;
						}
						break;
				}

				// The remaining-times check is repeated here because the state may have changed
				// while the dialog was open; the sweep count is then clamped to the tries left.
				if (leftTimes == 0)
				{
					UIs.AddCenterMessage(Text.Get(38414));
					return;
				}

				passTimes = (byte)Mathf.Min(passTimes, leftTimes);

				List<TryItemData> tryItemList;
				// Returns false when the activity's required items are not all available, and
				// supplies the bag entries to be consumed.
				if (!Singleton<Activity>.Inst.CheckActivity(activityId, true, out tryItemList))
				{
					return;
				}

				// Packet layout: activity id, entry count, then bagIndex, itemIndex as a byte,
				// itemId and itemNum for each entry, followed by a tail that depends on the
				// activity kind.
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(activityId);
				ClientSocket.sendPacket.Add((byte)tryItemList.Count);
				for (int i = 0; i < tryItemList.Count; i++)
				{
					ClientSocket.sendPacket.Add(tryItemList[i].bagIndex);
					ClientSocket.sendPacket.Add((byte)tryItemList[i].itemIndex);
					ClientSocket.sendPacket.Add(tryItemList[i].itemId);
					ClientSocket.sendPacket.Add(tryItemList[i].itemNum);
				}
				switch (activityData.activityKind)
				{
					case EActivity.InfernoTrial:
						ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Warrior>.Inst.deployIndex : (byte)0);
						break;
					default:
						ClientSocket.sendPacket.Add(currentStageId);
						// The flag tells the server whether this is a sweep; a sweep appends its
						// pass-item entries, and a normal entry appends the deploy index instead.
						ClientSocket.sendPacket.Add(passTimes > 0);
						if (passTimes > 0)
						{
							// If the sweep items are short, the half-built packet is not sent;
							// each sender clears the packet before adding to it.
							if (!Singleton<Bag>.Inst.Get_TryBagList(31078, (ushort)(Mathf.Max(stageData.passItemCount, 1) * passTimes), out tryItemList))
							{
								UIs.AddCenterMessage(Text.Get(38879));
								return;
							}
							ClientSocket.sendPacket.Add((byte)tryItemList.Count);
							for (int i = 0; i < tryItemList.Count; i++)
							{
								ClientSocket.sendPacket.Add(tryItemList[i].bagIndex);
								ClientSocket.sendPacket.Add((byte)tryItemList[i].itemIndex);
								ClientSocket.sendPacket.Add(tryItemList[i].itemId);
								ClientSocket.sendPacket.Add(tryItemList[i].itemNum);
							}
						}
						else
						{
							ClientSocket.sendPacket.Add(stageData.warriorKind == EStageWarrior.Optional ? Singleton<Warrior>.Inst.deployIndex : (byte)0);
						}
						break;
				}
				ClientSocket.Send(20, 1, ClientSocket.sendPacket);
				break;
			case UICheckBox.ECheckResult.False:
				UIs.CloseUI<UICheckBox>();
				break;
		}
	}

	/// <summary>
	/// Closes this panel; OnCloseUI also closes the assistant.
	/// </summary>
	public void Close_OnClick()
	{
		UIs.CloseUI<UIStageStart>();
	}
}

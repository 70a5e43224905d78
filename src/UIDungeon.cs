/*
 * Drives a dungeon-selection screen that scrolls through a list of stage ids. Outside an activity
 * these are the regular dungeon stages for one difficulty; while an activity is running they are
 * the TreasureYang stages for a town and key passed in on open. OnLoadComplete wires three
 * callbacks into the scroll controller: OnInit caches widget references for each cell, OnUpdate
 * fills a cell from the stage, loot, achievement and activity tables, and OnChange records the
 * centered stage in currentIndex. OnOpenUI picks the difficulty and starting index, then UpdateUI
 * rebuilds stageList and scrolls to currentIndex. The click handlers read stageList[currentIndex],
 * so they depend on UpdateUI having filled the list first.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDungeon : UIController
{
	/// <summary>
	/// Holds the widget references for one scroll cell, resolved once by child name in
	/// ScrollController_OnInit; the array sizes (4 achievement labels, 5 reward widgets) decide how
	/// many numbered children are looked up.
	/// </summary>
	public class DungeonItem
	{
		public UITexture texture_Dungeon;

		public UILabel label_Name;

		public UILabel label_Score;

		public UILabel label_Content;

		public UILabel label_Loot1;

		public UILabel label_Loot2;

		public UISprite sprite_Mask;

		public UILabel label_RewardTitle;

		public UISprite sprite_SwitchPhaseAchieve;

		public UISprite sprite_PhaseAchieve;

		public UILabel[] label_Achieves = new UILabel[4];

		public UIItemController[] itemWidget_Rewards = new UIItemController[5];
	}

	/// <summary>
	/// Indexed [line, item] to match the GameObject grid given to ScrollController_OnInit; OnUpdate
	/// writes through the same line and item indices it receives from the scroll controller.
	/// </summary>
	private UIDungeon.DungeonItem[,] dungeonItems;

	public UITexture texture_Title;

	public UITexture[] texture_GearWheel;

	public UILabel label_Pass;

	public UILabel label_Join;

	public UILabel label_Create;

	public UILabel label_Difficulty;

	public UILabel label_Count;

	public UILabel label_LeftTimes;

	public UICenterOnChild centerOnChild;

	public UIScrollController scrollController;

	public Transform assistAnchor;

	/// <summary>
	/// Only matters outside activities; Difficulty_OnClick cycles it, and OnOpenUI may replace it
	/// with the difficulty of a requested stage.
	/// </summary>
	private EStageDifficulty currentDifficulty = EStageDifficulty.Normal;

	/// <summary>
	/// Position in stageList of the selected stage; OnChange sets it when the scroll centers a
	/// cell, and every click handler uses it to pick the stage.
	/// </summary>
	private int currentIndex;

	/// <summary>
	/// Stage ids shown in the scroll; UpdateUI clears and refills it, and dataIndex values from the
	/// scroll controller index into it.
	/// </summary>
	private List<ushort> stageList = new List<ushort>();

	/// <summary>
	/// Taken from the first open parameter in TreasureYang mode; a nonzero value changes the Create
	/// text, hides Join, and makes OnOpenTweenFinish open the assistant panel.
	/// </summary>
	private byte townId;

	/// <summary>
	/// Toggled by SwitchAchieve_OnClick and reset to false on every open; when true, OnUpdate shows
	/// achievement labels in place of the stage tip and swaps the score label text.
	/// </summary>
	private bool showPhaseAchieve;

	/// <summary>
	/// Builds the DungeonItem grid with the same dimensions as items, so a 3-line by 2-item grid
	/// gives a 3x2 array. Every child is resolved by exact name, so each cell prefab must contain
	/// all of these children.
	/// </summary>
	private void ScrollController_OnInit(GameObject[,] items)
	{
		dungeonItems = new UIDungeon.DungeonItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				dungeonItems[i, j] = new UIDungeon.DungeonItem();
				dungeonItems[i, j].texture_Dungeon = items[i, j].transform.FindChild("Texture_Dungeon").GetComponent<UITexture>();
				dungeonItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				dungeonItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
				dungeonItems[i, j].label_Content = items[i, j].transform.FindChild("Label_Content").GetComponent<UILabel>();
				dungeonItems[i, j].label_Loot1 = items[i, j].transform.FindChild("Label_Loot1").GetComponent<UILabel>();
				dungeonItems[i, j].label_Loot2 = items[i, j].transform.FindChild("Label_Loot2").GetComponent<UILabel>();
				dungeonItems[i, j].sprite_Mask = items[i, j].transform.FindChild("Sprite_Mask").GetComponent<UISprite>();
				dungeonItems[i, j].label_RewardTitle = items[i, j].transform.FindChild("Label_RewardTitle").GetComponent<UILabel>();
				dungeonItems[i, j].sprite_SwitchPhaseAchieve = items[i, j].transform.FindChild("Sprite_SwitchPhaseAchieve").GetComponent<UISprite>();
				dungeonItems[i, j].sprite_PhaseAchieve = items[i, j].transform.FindChild("Sprite_PhaseAchieve").GetComponent<UISprite>();
				// Achievement labels are named Label_Achieve_1 to Label_Achieve_4, so k + 1 maps
				// the zero-based slot to the one-based name; reward widgets follow the same
				// scheme.
				for (int k = 0; k < dungeonItems[i, j].label_Achieves.Length; k++)
				{
					dungeonItems[i, j].label_Achieves[k] = items[i, j].transform.FindChild("Label_Achieve_" + (k + 1)).GetComponent<UILabel>();
				}
				for (int l = 0; l < dungeonItems[i, j].itemWidget_Rewards.Length; l++)
				{
					dungeonItems[i, j].itemWidget_Rewards[l] = items[i, j].transform.FindChild("ItemWidget_Reward_" + (l + 1)).GetComponent<UIItemController>();
				}
			}
		}
	}

	/// <summary>
	/// Fills the cell at [lineIndex, itemIndex] for stageList[dataIndex]. It returns false when the
	/// index is out of range or the stage id is missing from the stage table, and true once the
	/// cell has been written.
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
		NpcLootData npcLootData;
		// The result is not checked; the reward loop at the end tests npcLootData.Id to choose
		// between real loot widgets and empty ones.
		Singleton<Data>.Inst.npcLootData.TryGetValue(stageData.dungeonRewards[0], out npcLootData);
		ActivityData activityData;
		// flag is true while the current activity id has an entry in the activity table; it
		// switches the cell between the activity layout and the regular dungeon layout below.
		bool flag = Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData);
		// Clearing the texture first keeps the previous stage's picture from staying visible while
		// the new one loads.
		dungeonItems[lineIndex, itemIndex].texture_Dungeon.mainTexture = null;
		TextureManager.Load(Function.GetStagePicture(stageData.Id), dungeonItems[lineIndex, itemIndex].texture_Dungeon);
		dungeonItems[lineIndex, itemIndex].label_Name.text = Text.Get(stageData.name);
		dungeonItems[lineIndex, itemIndex].label_Score.text = ((!showPhaseAchieve) ? (Text.Get(482u) + " " + stageData.dungeonScore) : Text.Get(459u));
		dungeonItems[lineIndex, itemIndex].label_Content.text = Text.Get(stageData.dungeonTip);
		// All four achievement labels are hidden first; only the showPhaseAchieve branch turns
		// them back on.
		for (int i = 0; i < 4; i++)
		{
			dungeonItems[lineIndex, itemIndex].label_Achieves[i].gameObject.SetActive(false);
		}
		// Both achievement sprites appear only outside activities. sprite_PhaseAchieve is hidden
		// again below as soon as one listed achievement is unearned, so it stays visible only when
		// none of the first four is missing, which includes a stage with no achievements.
		dungeonItems[lineIndex, itemIndex].sprite_SwitchPhaseAchieve.gameObject.SetActive(!flag);
		dungeonItems[lineIndex, itemIndex].sprite_PhaseAchieve.gameObject.SetActive(!flag);
		if (!flag)
		{
			// The stage's achievement dictionary keys are copied into an array so they can be read
			// by position; only the first four keys get a label, and slots past the key count get
			// empty text.
			Dictionary<ushort, DungeonAchievementData> dictionary = (!Singleton<Data>.Inst.dungeonAchievementData.ContainsKey(stageList[dataIndex])) ? null : Singleton<Data>.Inst.dungeonAchievementData[stageList[dataIndex]];
			ushort[] array = null;
			if (dictionary != null)
			{
				array = new ushort[dictionary.Count];
				dictionary.Keys.CopyTo(array, 0);
			}
			for (int j = 0; j < 4; j++)
			{
				if (array == null || j >= array.Length)
				{
					dungeonItems[lineIndex, itemIndex].label_Achieves[j].text = string.Empty;
					continue;
				}
				// Each key is looked up in stageLogicData for the same stage to get its
				// achievementId, whose bit in the dungeonFlag bytes tells whether it was earned.
				// An unearned achievement shows a fixed text instead of its name.
				byte[] dungeonFlag = Singleton<Dungeon>.Inst.dungeonFlag;
				StageLogicData stageLogicData = Singleton<Data>.Inst.stageLogicData[stageList[dataIndex]][array[j]];
				if (!Function.GetFlag(dungeonFlag, stageLogicData.achievementId))
				{
					dungeonItems[lineIndex, itemIndex].label_Achieves[j].text = Text.Get(985u);
					dungeonItems[lineIndex, itemIndex].sprite_PhaseAchieve.gameObject.SetActive(false);
				}
				else
				{
					dungeonItems[lineIndex, itemIndex].label_Achieves[j].text = Text.Get(dictionary[array[j]].name);
				}
			}
			// In achievement view the tip text is cleared and all four labels are shown, including
			// empty ones.
			if (showPhaseAchieve)
			{
				dungeonItems[lineIndex, itemIndex].label_Content.text = string.Empty;
				for (int k = 0; k < 4; k++)
				{
					dungeonItems[lineIndex, itemIndex].label_Achieves[k].gameObject.SetActive(true);
				}
			}
		}
		if (flag)
		{
			// In activity mode the loot and reward-title texts depend on the activity kind and,
			// for TreasureYang, on whether the stage belongs to town 0 or to another town.
			switch (activityData.activityKind)
			{
			case EActivity.TreasureYang:
				if (stageData.townId == 0)
				{
					dungeonItems[lineIndex, itemIndex].label_Loot1.gameObject.SetActive(false);
					dungeonItems[lineIndex, itemIndex].label_Loot2.text = Text.Get(75011u);
					dungeonItems[lineIndex, itemIndex].label_RewardTitle.text = Text.Get(75012u);
				}
				else
				{
					dungeonItems[lineIndex, itemIndex].label_Loot1.gameObject.SetActive(false);
					dungeonItems[lineIndex, itemIndex].label_Loot2.text = Text.Get(75010u);
					dungeonItems[lineIndex, itemIndex].label_RewardTitle.text = Text.Get(75003u);
				}
				break;
			default:
				dungeonItems[lineIndex, itemIndex].label_Loot1.gameObject.SetActive(false);
				dungeonItems[lineIndex, itemIndex].label_Loot2.text = Text.Get(52246u);
				dungeonItems[lineIndex, itemIndex].label_RewardTitle.text = Text.Get(986u);
				break;
			}
		}
		else
		{
			dungeonItems[lineIndex, itemIndex].label_Loot1.gameObject.SetActive(false);
			dungeonItems[lineIndex, itemIndex].label_Loot2.text = Text.Get(52246u);
		}
		// The mask marks any difficulty above Normal; it follows currentDifficulty even in
		// activity mode.
		dungeonItems[lineIndex, itemIndex].sprite_Mask.gameObject.SetActive(currentDifficulty != EStageDifficulty.Normal);
		// Each of the five reward widgets shows the loot entry at the same position; when the loot
		// Id is 0, every widget is reset to an empty slot.
		for (int l = 0; l < dungeonItems[lineIndex, itemIndex].itemWidget_Rewards.Length; l++)
		{
			if (npcLootData.Id != 0)
			{
				dungeonItems[lineIndex, itemIndex].itemWidget_Rewards[l].UpdateWidget(true, npcLootData.loot[l], new EventDelegate(Reward_OnClick), npcLootData.loot[l]);
			}
			else
			{
				dungeonItems[lineIndex, itemIndex].itemWidget_Rewards[l].UpdateWidget(true, 0, 1u, ECompare.None, null, null, EGear.None, true, 0);
			}
		}
		return true;
	}

	/// <summary>
	/// Called when the scroll centers another stage. currentIndex is updated before the stage
	/// lookup, and if the assistant panel is visible its cannotUse is set from whether the stage's
	/// warriorKind is Hide, followed by a refresh.
	/// </summary>
	private void ScrollController_OnChange(int dataIndex, int lineIndex, int itemIndex)
	{
		if (dataIndex < 0 || dataIndex >= stageList.Count)
		{
			return;
		}
		currentIndex = dataIndex;
		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(stageList[currentIndex], out stageData))
		{
			return;
		}
		UIAssistant uI = UIs.GetUI<UIAssistant>();
		if ((bool)uI && uI.isVisible)
		{
			uI.cannotUse = stageData.warriorKind == EStageWarrior.Hide;
			uI.UpdateCannotUse();
			uI.UpdateFriend();
		}
	}

	/// <summary>
	/// The three callbacks are assigned before Initialize runs, so they are already set on the
	/// controller.
	/// </summary>
	protected override void OnLoadComplete()
	{
		scrollController.OnInitializeEnd = ScrollController_OnInit;
		scrollController.OnItemUpdate = ScrollController_OnUpdate;
		scrollController.OnRootChange = ScrollController_OnChange;
		scrollController.Initialize();
	}

	/// <summary>
	/// Chooses the difficulty, start index and title texture, then hands off to the base class and
	/// UpdateUI. In activity mode the index restarts at 0. Outside activities, a reopen with
	/// callByPrevius true keeps the previous difficulty and index.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		showPhaseAchieve = false;
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			currentIndex = 0;
			switch (activityData.activityKind)
			{
			case EActivity.TreasureYang:
				TextureManager.Load("Dungeon_Title2", texture_Title);
				break;
			default:
				TextureManager.Load("Dungeon_Title", texture_Title);
				break;
			}
		}
		else
		{
			if (!callByPrevius)
			{
				// If the remembered difficulty has no stages, falls back to the first key of
				// dungeonStages in enumeration order.
				if (!Singleton<Data>.Inst.dungeonStages.ContainsKey(currentDifficulty))
				{
					foreach (EStageDifficulty key in Singleton<Data>.Inst.dungeonStages.Keys)
					{
						currentDifficulty = key;
						break;
					}
				}
				// An optional first parameter is a stage id. When that id is known, the difficulty
				// follows that stage and the index becomes its position in that difficulty's list.
				// IndexOf returns -1 when the id is absent, and that value is clamped to 0 below.
				ushort num = (paramList.Length >= 1) ? ((ushort)paramList[0]) : (ushort)0;
				if (Singleton<Data>.Inst.stageData.ContainsKey(num))
				{
					currentDifficulty = Singleton<Data>.Inst.stageData[num].difficulty;
					if (Singleton<Data>.Inst.dungeonStages.ContainsKey(currentDifficulty))
					{
						currentIndex = Singleton<Data>.Inst.dungeonStages[currentDifficulty].IndexOf(num);
					}
				}
				else if (Singleton<Data>.Inst.dungeonStages.ContainsKey(currentDifficulty))
				{
					// Without a requested stage, the last stage whose requireLevel is at or below
					// the role level wins. For example, levels 10, 20, 30 with role level 25 give
					// index 1.
					for (int i = 0; i < Singleton<Data>.Inst.dungeonStages[currentDifficulty].Count; i++)
					{
						if (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Data>.Inst.dungeonStages[currentDifficulty][i]) && Singleton<Data>.Inst.stageData[Singleton<Data>.Inst.dungeonStages[currentDifficulty][i]].requireLevel <= Singleton<Role>.Inst.roleData.level)
						{
							currentIndex = i;
						}
					}
				}
				if (currentIndex < 0)
				{
					currentIndex = 0;
				}
			}
			TextureManager.Load("Dungeon_Title", texture_Title);
		}
		// The gear-wheel texture is loaded only while the first wheel is empty; LoadGearWheelEnd
		// then applies it to every wheel here and in UIDungeonTeam.
		if (texture_GearWheel[0].mainTexture == null)
		{
			TextureManager.Load("Dungeon_GearWheel", LoadGearWheelEnd);
		}
		base.OnOpenUI(callByPrevius, paramList);
		// UpdateUI receives the same paramList, which it reads in TreasureYang mode as town id,
		// key and flag bytes rather than as a stage id.
		UpdateUI(paramList);
	}

	/// <summary>
	/// After the opening animation, a TreasureYang screen for a nonzero town opens the assistant
	/// panel at the anchor's combined height (parent y plus anchor y). It also passes whether the
	/// current stage hides warriors, when that stage is known.
	/// </summary>
	protected override void OnOpenTweenFinish()
	{
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
			case EActivity.TreasureYang:
				if (townId != 0)
				{
					StageData stageData;
					if (Singleton<Data>.Inst.stageData.TryGetValue(stageList[currentIndex], out stageData))
					{
						UIs.OpenUI<UIAssistant>(false, assistAnchor.parent.localPosition.y + assistAnchor.localPosition.y, null, stageData.warriorKind == EStageWarrior.Hide);
					}
					else
					{
						UIs.OpenUI<UIAssistant>(false, assistAnchor.parent.localPosition.y + assistAnchor.localPosition.y);
					}
				}
				break;
			}
		}
		base.OnOpenTweenFinish();
	}

	protected override bool OnCloseUI(object[] paramList)
	{
		// The assistant panel is closed together with this screen.
		UIs.CloseUI<UIAssistant>();
		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Rebuilds stageList and the shared labels for the current mode, then scrolls to currentIndex
	/// and refreshes the count and left-times labels. Join's position and Create's text are reset
	/// to their defaults each time, so earlier TreasureYang changes do not linger.
	/// </summary>
	private void UpdateUI(object[] paramList = null)
	{
		ActivityData activityData;
		bool activity = Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData);
		stageList.Clear();
		label_Pass.gameObject.SetActive(!activity);
		label_Join.transform.localPosition = new Vector3(245f, -58f);
		label_Join.gameObject.SetActive(true);
		label_Create.text = Text.Get(655u);
		label_Create.gameObject.SetActive(true);
		label_Difficulty.gameObject.SetActive(!activity);
		label_Count.gameObject.SetActive(!activity);
		if (activity)
		{
			switch (activityData.activityKind)
			{
			case EActivity.TreasureYang:
			{
				// In TreasureYang mode the open parameters are read as the town id, a key into
				// that town's stage table, and a byte array of flags.
				townId = (paramList.Length >= 1) ? ((byte)paramList[0]) : (byte)0;
				byte key = (paramList.Length >= 2) ? ((byte)paramList[1]) : (byte)0;
				byte[] array = (paramList.Length >= 3) ? ((byte[])paramList[2]) : null;
				if (townId != 0)
				{
					label_Create.text = Text.Get(806u);
					label_Join.gameObject.SetActive(false);
				}
				else if (array != null)
				{
					// For town 0 with flags, the flag of each stage in every nonzero town is
					// checked. If any flag is unset, Create is hidden and Join moves to the freed
					// spot. The break leaves only the inner loop, so later towns are still checked
					// with the same outcome.
					foreach (byte key2 in Singleton<Data>.Inst.treasureYangStages.Keys)
					{
						if (key2 != 0)
						{
							foreach (byte key3 in Singleton<Data>.Inst.treasureYangStages[key2].Keys)
							{
								if (!Function.GetFlag(array, Function.GetTreasureYangFlagId(key2, key3)))
								{
									label_Create.gameObject.SetActive(false);
									label_Join.transform.localPosition = new Vector3(415f, -58f);
									break;
								}
							}
						}
					}
				}
				// The stages shown are the values of treasureYangStages[townId][key].
				stageList.AddRange(Singleton<Data>.Inst.treasureYangStages[townId][key].Values);
				break;
			}
			}
		}
		else
		{
			// Outside activities the difficulty label depends on the difficulty and, for
			// Nightmare, on whether a Hell tier exists.
			string text = string.Empty;
			switch (currentDifficulty)
			{
			case EStageDifficulty.Normal:
				text = Text.Get(52573u);
				break;
			case EStageDifficulty.Nightmare:
				text = ((!Singleton<Data>.Inst.dungeonStages.ContainsKey(EStageDifficulty.Hell)) ? Text.Get(451u) : Text.Get(52757u));
				break;
			case EStageDifficulty.Hell:
				text = Text.Get(451u);
				break;
			}
			label_Difficulty.text = text;
			if (Singleton<Data>.Inst.dungeonStages.ContainsKey(currentDifficulty))
			{
				stageList.AddRange(Singleton<Data>.Inst.dungeonStages[currentDifficulty]);
			}
		}
		// Moves the scroll view to currentIndex over the new list, after which OnUpdate redraws
		// cells from stageList.
		scrollController.UpdateTo(0, currentIndex);
		UpdateInfo();
		UpdateLeftTimes();
	}

	/// <summary>
	/// A null texture, meaning a failed load, is ignored; otherwise the texture goes to each gear
	/// wheel here and, if the team screen exists, to its wheels too.
	/// </summary>
	private void LoadGearWheelEnd(Texture texture, object parameter)
	{
		if (!(texture == null))
		{
			for (int i = 0; i < this.texture_GearWheel.Length; i++)
			{
				this.texture_GearWheel[i].mainTexture = texture;
			}
			UIDungeonTeam uI = UIs.GetUI<UIDungeonTeam>();
			if (uI != null)
			{
				for (int j = 0; j < uI.texture_GearWheel.Length; j++)
				{
					uI.texture_GearWheel[j].mainTexture = texture;
				}
			}
		}
	}

	/// <summary>
	/// Shows the remaining dungeon chance count, or a separate text when the count is zero or less.
	/// </summary>
	public void UpdateInfo()
	{
		if (Singleton<Dungeon>.Inst.dungeonChance > 0)
		{
			label_Count.text = Text.Get(453u) + " " + Singleton<Dungeon>.Inst.dungeonChance;
		}
		else
		{
			label_Count.text = Text.Get(38528u);
		}
	}

	/// <summary>
	/// Only TreasureYang shows a left-times count, formatted into a text template; every other case
	/// clears the label.
	/// </summary>
	public void UpdateLeftTimes()
	{
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
			case EActivity.TreasureYang:
				label_LeftTimes.text = string.Format(Text.Get(75002u), Singleton<Activity>.Inst.leftTimes);
				break;
			default:
				label_LeftTimes.text = string.Empty;
				break;
			}
		}
		else
		{
			label_LeftTimes.text = string.Empty;
		}
	}

	/// <summary>
	/// Loot1 and Loot2 both open the loot box for the current stage and differ only in
	/// TreasureYang, where Loot1 uses colonelRewardId and Loot2 uses generalRewardId, with titles
	/// chosen by whether townId is 0. The VIP bonus text is passed only outside activities.
	/// </summary>
	public void Loot1_OnClick()
	{
		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(stageList[currentIndex], out stageData))
		{
			return;
		}
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
			default:
				ShowLoot(stageData.generalRewardId, Text.Get(stageData.name) + Text.Get(52246u), false);
				break;
			case EActivity.TreasureYang:
				if (townId == 0)
				{
					ShowLoot(stageData.colonelRewardId, Text.Get(75031u), false);
				}
				else
				{
					ShowLoot(stageData.colonelRewardId, Text.Get(75030u), false);
				}
				break;
			}
		}
		else
		{
			ShowLoot(stageData.generalRewardId, Text.Get(stageData.name) + Text.Get(52246u), true);
		}
	}

	public void Loot2_OnClick()
	{
		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(stageList[currentIndex], out stageData))
		{
			return;
		}
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
			default:
				ShowLoot(stageData.generalRewardId, Text.Get(stageData.name) + Text.Get(52246u), false);
				break;
			case EActivity.TreasureYang:
				if (townId == 0)
				{
					ShowLoot(stageData.generalRewardId, Text.Get(75032u), false);
				}
				else
				{
					ShowLoot(stageData.generalRewardId, Text.Get(75030u), false);
				}
				break;
			}
		}
		else
		{
			ShowLoot(stageData.generalRewardId, Text.Get(stageData.name) + Text.Get(52246u), true);
		}
	}

	/// <summary>
	/// Collects loot by following the nextLoot chain from lootId until an id has no table entry. It
	/// skips None entries and Item entries whose item is unknown or of kind Scrap. If nothing
	/// remains, no box opens. With vipBonus, VIP 11 to 14 and VIP 15 and above add different extra
	/// texts; below 11 there is none.
	/// </summary>
	private void ShowLoot(ushort lootId, string titleText, bool vipBonus)
	{
		List<RewardData> list = new List<RewardData>();
		NpcLootData npcLootData;
		while (Singleton<Data>.Inst.npcLootData.TryGetValue(lootId, out npcLootData))
		{
			for (int i = 0; i < npcLootData.loot.Length; i++)
			{
				switch (npcLootData.loot[i].kind)
				{
				case EReward.None:
					// A continue inside the switch continues the for loop, so the entry is
					// skipped; the break in the Item case only leaves the switch and falls through
					// to the Add.
					continue;
				case EReward.Item:
				{
					ItemData itemData;
					if (!Singleton<Data>.Inst.itemData.TryGetValue(npcLootData.loot[i].itemId, out itemData))
					{
						continue;
					}
					if (GUtil.In(itemData.kind, EItem.Scrap))
					{
						continue;
					}
					break;
				}
				}
				list.Add(npcLootData.loot[i]);
			}
			lootId = npcLootData.nextLoot;
		}
		if (list.Count == 0)
		{
			return;
		}
		if (!vipBonus || Singleton<Role>.Inst.roleData.vip < 11)
		{
			UIs.OpenPushUI<UIGetItemBox>(titleText, string.Empty, list.ToArray(), false, true);
		}
		else if (Singleton<Role>.Inst.roleData.vip < 15)
		{
			UIs.OpenPushUI<UIGetItemBox>(titleText, string.Empty, list.ToArray(), false, true, (ushort)0, Text.Get(50670u));
		}
		else
		{
			UIs.OpenPushUI<UIGetItemBox>(titleText, string.Empty, list.ToArray(), false, true, (ushort)0, Text.Get(50671u));
		}
	}

	public void Reward_OnClick()
	{
		UIItemHint.OpenRewardHint();
	}

	/// <summary>
	/// Ignored in activity mode. It moves to the next higher difficulty that has stages, and if the
	/// loop reaches the value just before Max without finding one, it wraps to Normal. For example,
	/// from Normal with only Normal and Hell defined, Nightmare is skipped and Hell is chosen.
	/// </summary>
	public void Difficulty_OnClick()
	{
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			return;
		}
		for (EStageDifficulty eStageDifficulty = EStageDifficulty.Normal; eStageDifficulty < EStageDifficulty.Max; eStageDifficulty++)
		{
			if (currentDifficulty > eStageDifficulty)
			{
				continue;
			}
			if (currentDifficulty != eStageDifficulty && Singleton<Data>.Inst.dungeonStages.ContainsKey(eStageDifficulty))
			{
				currentDifficulty = eStageDifficulty;
				break;
			}
			if (eStageDifficulty + 1 >= EStageDifficulty.Max)
			{
				currentDifficulty = EStageDifficulty.Normal;
				break;
			}
		}
		// As on open, the index lands on the highest stage the role level allows. UpdateUI then
		// runs without parameters; only its activity branch reads them, and activity mode has
		// already returned above.
		currentIndex = 0;
		if (Singleton<Data>.Inst.dungeonStages.ContainsKey(currentDifficulty))
		{
			for (int i = 0; i < Singleton<Data>.Inst.dungeonStages[currentDifficulty].Count; i++)
			{
				if (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Data>.Inst.dungeonStages[currentDifficulty][i]) && Singleton<Data>.Inst.stageData[Singleton<Data>.Inst.dungeonStages[currentDifficulty][i]].requireLevel <= Singleton<Role>.Inst.roleData.level)
				{
					currentIndex = i;
				}
			}
		}
		UpdateUI();
	}

	/// <summary>
	/// Outside activities, CheckDungeon must pass. In TreasureYang, a leftTimes of zero or less
	/// starts the purchase flow instead, and stages of a nonzero town return without sending. The
	/// packet carries only the activity id, not the stage.
	/// </summary>
	public void Join_OnClick()
	{
		ushort num = stageList[currentIndex];
		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(num, out stageData))
		{
			return;
		}
		ActivityData activityData;
		List<TryItemData> list;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			if (!Singleton<Activity>.Inst.CheckActivity(Singleton<Activity>.Inst.activityId, true, out list))
			{
				return;
			}
			switch (activityData.activityKind)
			{
			case EActivity.TreasureYang:
				if (Singleton<Activity>.Inst.leftTimes <= 0)
				{
					Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.TreasureYang }, BuyTreasureYangQueryCallback);
					return;
				}
				if (stageData.townId != 0)
				{
					return;
				}
				break;
			}
		}
		else if (!Singleton<Dungeon>.Inst.CheckDungeon(num, true))
		{
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
		ClientSocket.Send(10, 30, ClientSocket.sendPacket);
	}

	/// <summary>
	/// For a TreasureYang stage of a nonzero town, a separate message lists the items from
	/// CheckActivity's list (bag index, item index, id and count each), then the stage id and
	/// deploy index. Every other case sends the activity id, stage id, a zero and the deploy index.
	/// </summary>
	public void Create_OnClick()
	{
		ushort num = stageList[currentIndex];
		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(num, out stageData))
		{
			return;
		}
		ActivityData activityData;
		List<TryItemData> list;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			if (!Singleton<Activity>.Inst.CheckActivity(Singleton<Activity>.Inst.activityId, true, out list))
			{
				return;
			}
			switch (activityData.activityKind)
			{
			case EActivity.TreasureYang:
				if (Singleton<Activity>.Inst.leftTimes <= 0)
				{
					Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.TreasureYang }, BuyTreasureYangQueryCallback);
					return;
				}
				if (stageData.townId != 0)
				{
					ClientSocket.sendPacket.Clear();
					ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
					ClientSocket.sendPacket.Add((byte)list.Count);
					for (int i = 0; i < list.Count; i++)
					{
						ClientSocket.sendPacket.Add(list[i].bagIndex);
						ClientSocket.sendPacket.Add((byte)list[i].itemIndex);
						ClientSocket.sendPacket.Add(list[i].itemId);
						ClientSocket.sendPacket.Add(list[i].itemNum);
					}
					ClientSocket.sendPacket.Add(num);
					ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
					ClientSocket.Send(20, 1, ClientSocket.sendPacket);
					return;
				}
				break;
			}
		}
		else if (!Singleton<Dungeon>.Inst.CheckDungeon(num, true))
		{
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
		ClientSocket.sendPacket.Add(num);
		ClientSocket.sendPacket.Add(0u);
		ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
		ClientSocket.Send(10, 41, ClientSocket.sendPacket);
	}

	/// <summary>
	/// A confirm dialog showing nextPrice opens only when the query succeeded and a TreasureYang
	/// price entry exists; confirming sends the consume request for the current activity.
	/// </summary>
	private void BuyTreasureYangQueryCallback(bool success, EUISell[] ids)
	{
		if (success && Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.TreasureYang))
		{
			UIs.OpenWaitUI<UICheckBox>(Text.Get(38421u), string.Format(Text.Get(75026u), Singleton<Mall>.Inst.uiConsumer[EUISell.TreasureYang].nextPrice), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(BuyTreasureYangCheckCallback));
		}
	}

	private void BuyTreasureYangCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UICheckBox>();
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.TreasureYang, new UIConsumerParams(Singleton<Activity>.Inst.activityId, 0u));
			break;
		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
			break;
		}
	}

	/// <summary>
	/// Pass is unavailable in activity mode. After CheckDungeonPass succeeds, a dialog shows the
	/// required passItemCount and how many of item 31078 the bag holds.
	/// </summary>
	public void Pass_OnClick()
	{
		ushort num = stageList[currentIndex];
		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(num, out stageData))
		{
			return;
		}
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			return;
		}
		if (!Singleton<Dungeon>.Inst.CheckDungeonPass(num, true))
		{
			return;
		}
		UIs.OpenUI<UICheckBox>(Text.Get(52475u), string.Format(Text.Get(52480u), stageData.passItemCount), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(CheckPassCallback), null, string.Format(Text.Get(52479u), Singleton<Bag>.Inst.GetItemCount(31078)));
	}

	/// <summary>
	/// Confirm repeats the stage and pass checks before spending, then gathers passItemCount of
	/// item 31078 from the bag. It sends their bag positions after the stage id, or shows a message
	/// if the bag cannot supply them.
	/// </summary>
	private void CheckPassCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
		{
			UIs.CloseUI<UICheckBox>();
			ushort num = stageList[currentIndex];
			StageData stageData;
			if (!Singleton<Data>.Inst.stageData.TryGetValue(num, out stageData))
			{
				break;
			}
			if (!Singleton<Dungeon>.Inst.CheckDungeonPass(num, true))
			{
				break;
			}
			List<TryItemData> list = new List<TryItemData>();
			if (!Singleton<Bag>.Inst.Get_TryBagList(31078, stageData.passItemCount, out list))
			{
				UIs.AddCenterMessage(Text.Get(52474u));
				break;
			}
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(num);
			ClientSocket.sendPacket.Add((byte)list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				ClientSocket.sendPacket.Add(list[i].bagIndex);
				ClientSocket.sendPacket.Add((byte)list[i].itemIndex);
				ClientSocket.sendPacket.Add(list[i].itemId);
				ClientSocket.sendPacket.Add(list[i].itemNum);
			}
			ClientSocket.Send(10, 48, ClientSocket.sendPacket);
			break;
		}
		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
			break;
		}
	}

	/// <summary>
	/// Flips between tip view and achievement view; Refresh lets OnUpdate redraw the visible cells
	/// with the new flag.
	/// </summary>
	public void SwitchAchieve_OnClick()
	{
		showPhaseAchieve = !showPhaseAchieve;
		scrollController.Refresh();
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIDungeon>();
	}
}

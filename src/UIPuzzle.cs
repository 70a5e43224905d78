/*
 * Drives a town map screen built from two NGUI scroll views: one holds town tabs and the other
 * holds, per town, a puzzle board of stage tiles or battleground flags. OnLoadComplete scans the
 * child objects once by naming pattern and caches their widgets in townPuzzles, hiding every
 * board. OnOpenUI stores the opening parameters and calls UpdatePuzzle, which rebuilds only the
 * selected town's board from static data, player achievements and battleground state, then
 * positions the scroll view and refreshes the reward bar through UpdateAchieve. Click handlers
 * either switch town and rebuild, open another UI, or send a request packet; Update keeps the
 * battleground labels ticking once per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPuzzle : UIController
{
	public UIScrollView scrollView_Town;
	public UIScrollView scrollView_Puzzle;
	public UIProgressBar progress_Achieve;
	/// <summary>
	/// Fixed to five reward slots; UpdateAchieve walks this length and pairs each sprite with the
	/// label at the same index.
	/// </summary>
	public UISprite[] sprite_Achievement = new UISprite[5];
	public UILabel[] label_Achievement = new UILabel[5];
	public UISprite sprite_AchieveBG;
	public UISprite sprite_Guide;
	public UISprite sprite_Loading;
	public GameObject stage;
	public GameObject arathiBasin;
	public UILabel label_ArathiBasinCount;
	public UILabel label_ArathiBasinScore;
	public UILabel label_ArathiBasinSelfScore;
	public UILabel label_ArathiBasinState;
	public UILabel label_ArathiBasinCd;

	/// <summary>
	/// Used both as the smallest allowed scroll clip offset and as the margin kept from the board's
	/// right edge when clamping in UpdatePuzzle.
	/// </summary>
	private float defaultOffsetX = 512;
	/// <summary>
	/// Selected town id; kept across reopenings that come back from a later UI, and reset to 1 on
	/// close after battleground mode has replaced it.
	/// </summary>
	private byte currentTownId = 1;
	private int totalCurrentAchieve = 0;
	private int totalMaxAchieve = 0;
	/// <summary>
	/// Texture last requested in UpdatePuzzle; LoadPuzzleEnd hides the loading sprite only when
	/// this one finishes.
	/// </summary>
	private UITexture lastLoadingTexture = null;

	/// <summary>
	/// Keyed by the number parsed from each "Town_N" object; only towns present in the town scroll
	/// view get an entry.
	/// </summary>
	private Dictionary<byte, TownPuzzle> townPuzzles = new Dictionary<byte, TownPuzzle>();
	/// <summary>
	/// Widget cache for one town. Each dictionary is keyed by the number parsed from a "Puzzle_N"
	/// or "ArathiBasin_N" child, so one id can have a background, color, star and labels in
	/// parallel dictionaries.
	/// </summary>
	private class TownPuzzle
	{
		public GameObject gameObject_Town;
		public UISprite sprite_Town;
		public UILabel label_Town;

		public UIWidget widget_Puzzle;
		public Dictionary<byte, UITexture> texture_Puzzle = new Dictionary<byte, UITexture>();
		public Dictionary<byte, UISprite> sprite_PuzzleBG = new Dictionary<byte, UISprite>();
		public Dictionary<byte, UISprite> sprite_PuzzleColor = new Dictionary<byte, UISprite>();
		public Dictionary<byte, UILabel> label_PuzzleName = new Dictionary<byte, UILabel>();
		public Dictionary<byte, UILabel> label_PuzzleAchieve = new Dictionary<byte, UILabel>();
		public Dictionary<byte, UISprite> sprite_PuzzleStar = new Dictionary<byte, UISprite>();
		public Dictionary<byte, UISprite> sprite_ArathiBasinFlag = new Dictionary<byte, UISprite>();
		public Dictionary<byte, UISprite> sprite_ArathiBasinColor = new Dictionary<byte, UISprite>();
		public Dictionary<byte, UILabel> label_ArathiBasinName = new Dictionary<byte, UILabel>();
	}

	//===阿拉希盆地==========================
	public ushort activityId;
	public byte arathiBasinCount;
	public uint arathiBasinGuildScore;
	public uint arathiBasinPersonalScore;
	/// <summary>
	/// Keyed by stage id; UpdatePuzzle counts entries owned by the player's guild and reads each
	/// slot's role ids to color the flags.
	/// </summary>
	public Dictionary<ushort, ArathiBasinStageInfo> arathiBasinStageInfos = new Dictionary<ushort, ArathiBasinStageInfo>();
	private bool showArathiBasin = false;
	/// <summary>
	/// Time.time before which UpdateArathiBasinState skips refreshing when not forced.
	/// </summary>
	private float updateTime;
	//===阿拉希盆地==========================
	
	protected override void OnLoadComplete()
	{
		// Clearing first lets a repeated load rebuild the cache without duplicate-key errors from
		// Add.
		townPuzzles.Clear();
		for (int i = 0; i < scrollView_Town.transform.childCount; i++)
		{
			Transform transform = scrollView_Town.transform.GetChild(i);
			// Contains matches the pattern anywhere in the name, and Replace strips every
			// occurrence before parsing the number.
			if (!transform.name.Contains("Town_"))
				continue;
			// The parsed int is narrowed to byte, keeping only its low eight bits; zero is treated
			// as an unparsable or reserved name and skipped, as are repeats of an id already
			// cached.
			byte townId = (byte)StringUtil.ToInt(transform.name.Replace("Town_", string.Empty));
			if (townId == 0 || townPuzzles.ContainsKey(townId))
				continue;
			TownPuzzle townPuzzle = new TownPuzzle();
			townPuzzle.gameObject_Town = transform.gameObject;
			if (transform.FindChild("Sprite_TownBG") != null)
				townPuzzle.sprite_Town = transform.FindChild("Sprite_TownBG").GetComponent<UISprite>();
			if (transform.FindChild("Label_TownName") != null)
				townPuzzle.label_Town = transform.FindChild("Label_TownName").GetComponent<UILabel>();
			if (townPuzzle.sprite_Town != null)
			{
				UIEventTrigger UET = NGUITools.AddMissingComponent<UIEventTrigger>(townPuzzle.sprite_Town.gameObject);
				UET.onClick.Add(new EventDelegate(Town_OnClick));
				// The boxed byte town id is what Town_OnClick checks for and reads back.
				UET.triggerInfo = townId;
			}
			townPuzzles.Add(townId, townPuzzle);
		}
		// Second pass: boards are matched by the same "Town_N" naming, and boards whose town has
		// no tab are ignored.
		for (int i = 0; i < scrollView_Puzzle.transform.childCount; i++)
		{
			Transform transform = scrollView_Puzzle.transform.GetChild(i);
			if (!transform.name.Contains("Town_"))
				continue;
			byte townId = (byte)StringUtil.ToInt(transform.name.Replace("Town_", string.Empty));
			if (!townPuzzles.ContainsKey(townId))
				continue;
			townPuzzles[townId].widget_Puzzle = transform.GetComponent<UIWidget>();
			for (int j = 0; j < transform.childCount; j++)
			{
				Transform transform2 = transform.GetChild(j);
				if (transform2.name.Contains("Puzzle_"))
				{
					byte puzzleId = (byte)StringUtil.ToInt(transform2.name.Replace("Puzzle_", string.Empty));
					if (puzzleId == 0)
						continue;
					for (int m = 0; m < transform2.childCount; m++)
					{
						Transform transform3 = transform2.GetChild(m);
						switch (transform3.name)
						{
						case "Texture_Puzzle":
						{
							UITexture texture_Puzzle = transform3.GetComponent<UITexture>();
							if (texture_Puzzle != null && !townPuzzles[townId].texture_Puzzle.ContainsKey(puzzleId))
								townPuzzles[townId].texture_Puzzle.Add(puzzleId, texture_Puzzle);
						} break;
						case "Sprite_BG":
						{
							UISprite sprite_BG = transform3.GetComponent<UISprite>();
							if (sprite_BG != null && !townPuzzles[townId].sprite_PuzzleBG.ContainsKey(puzzleId))
							{
								townPuzzles[townId].sprite_PuzzleBG.Add(puzzleId, sprite_BG);
								UIEventTrigger UET = NGUITools.AddMissingComponent<UIEventTrigger>(sprite_BG.gameObject);
								UET.onClick.Add(new EventDelegate(Puzzle_OnClick));
								// Boxed byte puzzle id, read by Puzzle_OnClick together with
								// currentTownId.
								UET.triggerInfo = puzzleId;
								UISprite sprite_Color = sprite_BG.transform.FindChild("Sprite_Color").GetComponent<UISprite>();
								if (sprite_Color != null && !townPuzzles[townId].sprite_PuzzleColor.ContainsKey(puzzleId))
									townPuzzles[townId].sprite_PuzzleColor.Add(puzzleId, sprite_Color);
							}
						} break;
						case "Sprite_PuzzleStar":
						{
							UISprite sprite_PuzzleStar = transform3.GetComponent<UISprite>();
							if (sprite_PuzzleStar != null && !townPuzzles[townId].sprite_PuzzleStar.ContainsKey(puzzleId))
								townPuzzles[townId].sprite_PuzzleStar.Add(puzzleId, sprite_PuzzleStar);
						} break;
						case "Label_PuzzleName":
						{
							UILabel label_PuzzleName = transform3.GetComponent<UILabel>();
							if (label_PuzzleName != null && !townPuzzles[townId].label_PuzzleName.ContainsKey(puzzleId))
								townPuzzles[townId].label_PuzzleName.Add(puzzleId, label_PuzzleName);
						} break;
						case "Label_PuzzleAchieve":
						{
							UILabel label_PuzzleAchieve = transform3.GetComponent<UILabel>();
							if (label_PuzzleAchieve != null && !townPuzzles[townId].label_PuzzleAchieve.ContainsKey(puzzleId))
								townPuzzles[townId].label_PuzzleAchieve.Add(puzzleId, label_PuzzleAchieve);
						} break;
						}
					}
				}
				else if (transform2.name.Contains("ArathiBasin_"))
				{
					byte arathiBasinId = (byte)StringUtil.ToInt(transform2.name.Replace("ArathiBasin_", string.Empty));
					if (arathiBasinId == 0)
						continue;
					for (int m = 0; m < transform2.childCount; m++)
					{
						Transform transform3 = transform2.GetChild(m);
						switch (transform3.name)
						{
						case "Sprite_Flag":
						{
							UISprite sprite_Flag = transform3.GetComponent<UISprite>();
							if (sprite_Flag != null && !townPuzzles[townId].sprite_ArathiBasinFlag.ContainsKey(arathiBasinId))
							{
								townPuzzles[townId].sprite_ArathiBasinFlag.Add(arathiBasinId, sprite_Flag);
								UIEventTrigger UET = NGUITools.AddMissingComponent<UIEventTrigger>(sprite_Flag.gameObject);
								UET.onClick.Add(new EventDelegate(ArathiBasin_OnClick));
								// Boxed byte slot id, 1-based; ArathiBasin_OnClick subtracts one
								// to get the stage offset.
								UET.triggerInfo = arathiBasinId;
							}
						} break;
						case "Sprite_Color":
						{
							UISprite sprite_Color = transform3.GetComponent<UISprite>();
							if (sprite_Color != null && !townPuzzles[townId].sprite_ArathiBasinColor.ContainsKey(arathiBasinId))
								townPuzzles[townId].sprite_ArathiBasinColor.Add(arathiBasinId, sprite_Color);
						} break;
						case "Label_Name":
						{
							UILabel label_Name = transform3.GetComponent<UILabel>();
							if (label_Name != null && !townPuzzles[townId].label_ArathiBasinName.ContainsKey(arathiBasinId))
								townPuzzles[townId].label_ArathiBasinName.Add(arathiBasinId, label_Name);
						} break;
						}
					}
				}
			}
			// All boards start hidden; UpdatePuzzle reactivates only the current town's board.
			townPuzzles[townId].widget_Puzzle.gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		// Runs every frame, but the callee returns at once unless the battleground view is shown
		// and its one-second timer has passed.
		UpdateArathiBasinState(false);
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// When returning from a later UI the previous town stays selected; otherwise the first
		// parameter, if given, chooses it.
		if (!callByPrevius)
			currentTownId = paramList.Length >= 1 ? (byte)paramList[0] : currentTownId;
		// Each parameter must be boxed as exactly the type it is unboxed to (byte, ushort, uint),
		// or the cast throws; missing ones default to zero, which later makes showArathiBasin
		// false when no activity with id 0 exists.
		activityId = paramList.Length >= 2 ? (ushort)paramList[1] : (ushort)0;
		arathiBasinCount = paramList.Length >= 3 ? (byte)paramList[2] : (byte)0;
		arathiBasinGuildScore = paramList.Length >= 4 ? (uint)paramList[3] : (uint)0;
		arathiBasinPersonalScore = paramList.Length >= 5 ? (uint)paramList[4] : (uint)0;

		base.OnOpenUI(callByPrevius, paramList);

		// callByPrevius is passed through so a returning UI keeps its scroll position instead of
		// being recentred.
		UpdatePuzzle(callByPrevius);
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		//===阿拉希盆地==========================
		if (showArathiBasin)
		{
			// UpdatePuzzle overwrote currentTownId with the battleground's town, so the next
			// ordinary open starts from town 1.
			showArathiBasin = false;
			currentTownId = 1;
		}
		//===阿拉希盆地==========================

		return base.OnCloseUI(paramList);
	}

	//===阿拉希盆地==========================
	public void UpdatePuzzle(bool callByPrevius = true)
	{
		// Drop-equipment entries are counted over the distribution index range for this town; the
		// equipment button is shown only when at least one entry exists.
		Item.Inst.GetDistributionIndex(true, currentTownId);
		int count = 0;
		for (int i = Item.Inst.distributionIndex; i < Item.Inst.distributionMaxIndex; i++)
		{
			Item.Inst.Init_dropEquipInfoList(currentTownId, i, true);
			count += Item.Inst.dropEquipInfoList_ForCount.Count;
		}
		sprite_EquipInfo.gameObject.SetActive(count != 0);

		// currentArathiBasinId is 1-based: it must lie in 1..arathiBasinData.Length, and the data
		// row used below is at index id - 1.
		showArathiBasin = Data.Inst.activityData.ContainsKey(activityId) && Data.Inst.arathiBasinData != null && ArathiBasin.Inst.currentArathiBasinId > 0 && ArathiBasin.Inst.currentArathiBasinId <= Data.Inst.arathiBasinData.Length;
		// Stage id of the main mission's first content parameter, or 0 when the mission has no
		// data; a puzzle containing this stage gets the guide marker.
		ushort missionStageId = Data.Inst.missionData.ContainsKey(Mission.Inst.mainMission.Id) ? Data.Inst.missionData[Mission.Inst.mainMission.Id].contentParameters[0] : (ushort)0;
		HashSet<ushort> allowStages = Mission.Inst.GetAllowStage();
		lastLoadingTexture = null;
		// Shown until the last requested puzzle texture loads, or switched off at the end if no
		// texture was requested.
		sprite_Loading.gameObject.SetActive(true);
		if (showArathiBasin)
		{
			// In battleground mode the displayed town comes from the battleground data, not from
			// the tab selection.
			currentTownId = Data.Inst.arathiBasinData[ArathiBasin.Inst.currentArathiBasinId - 1].townId;
			int stageNum = 0;
			foreach (ArathiBasinStageInfo asi in arathiBasinStageInfos.Values)
				if (asi.guildId == Guild.Inst.guildId)
					++stageNum;
			// Shows how many of the battleground's stages are held by the player's guild against
			// its total stage count.
			label_ArathiBasinCount.text = string.Format(Text.Get(38734), stageNum, Data.Inst.arathiBasinData[ArathiBasin.Inst.currentArathiBasinId - 1].stageCount);
			label_ArathiBasinScore.text = Text.Get(38735) + " " + StringUtil.ToMoneyString(arathiBasinGuildScore);
			label_ArathiBasinSelfScore.text = Text.Get(38960) + " " + StringUtil.ToMoneyString(arathiBasinPersonalScore);
			UpdateArathiBasinState(true);
		}
		stage.SetActive(!showArathiBasin);
		arathiBasin.SetActive(showArathiBasin);
		sprite_Guide.gameObject.SetActive(false);
		totalCurrentAchieve = 0;
		totalMaxAchieve = 0;
		float scrollOffset = float.MinValue;
		bool fixScrollOffset = false;
		foreach (byte townId in townPuzzles.Keys)
		{
			bool townVisible = false;
			// A town counts as visible only when its puzzle 0 has a Normal stage that the mission
			// system allows and that has stage data; that stage's name also becomes the tab label.
			if (Data.Inst.townStages.ContainsKey(townId) && Data.Inst.townStages[townId].ContainsKey(0) && Data.Inst.townStages[townId][0].ContainsKey(EStageDifficulty.Normal) && allowStages.Contains(Data.Inst.townStages[townId][0][EStageDifficulty.Normal]) && Data.Inst.stageData.ContainsKey(Data.Inst.townStages[townId][0][EStageDifficulty.Normal]))
				townVisible = true;
			townPuzzles[townId].gameObject_Town.SetActive(!showArathiBasin && townVisible);
			if (!showArathiBasin && townVisible)
			{
				townPuzzles[townId].sprite_Town.color = (currentTownId == townId ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose);
				townPuzzles[townId].label_Town.color = (currentTownId == townId ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose);
				townPuzzles[townId].label_Town.text = Text.Get(Data.Inst.stageData[Data.Inst.townStages[townId][0][EStageDifficulty.Normal]].name);
			}
			// Only the current town's board is active; in battleground mode it is shown even if
			// the town's tab would be hidden.
			townPuzzles[townId].widget_Puzzle.gameObject.SetActive((showArathiBasin || townVisible) && townId == currentTownId);
			// Towns that are neither visible nor current stop here, so all work below touches one
			// board per call.
			if (!showArathiBasin && !townVisible)
				continue;
			else if (townId != currentTownId)
				continue;

			// Lock keyed on the town name, released by DelRMSLock after the board update.
			RMS.AddRMSLock("Town_" + townId);

			#region disable all
			// Every cached widget is hidden first; the loops below turn on only what applies to
			// this mode and progress.
			foreach (var val in townPuzzles[townId].sprite_PuzzleBG.Values)
				val.gameObject.SetActive(false);
			foreach (var val in townPuzzles[townId].sprite_PuzzleColor.Values)
				val.gameObject.SetActive(false);
			foreach (var val in townPuzzles[townId].sprite_PuzzleStar.Values)
				val.gameObject.SetActive(false);
			foreach (var val in townPuzzles[townId].label_PuzzleName.Values)
				val.gameObject.SetActive(false);
			foreach (var val in townPuzzles[townId].label_PuzzleAchieve.Values)
				val.gameObject.SetActive(false);

			foreach (var val in townPuzzles[townId].sprite_ArathiBasinFlag.Values)
				val.gameObject.SetActive(false);
			foreach (var val in townPuzzles[townId].sprite_ArathiBasinColor.Values)
				val.gameObject.SetActive(false);
			foreach (var val in townPuzzles[townId].label_ArathiBasinName.Values)
				val.gameObject.SetActive(false);
			#endregion

			// Keys are copied to an array so the loop indexes a snapshot of the town's puzzle ids.
			byte[] puzzleIDs = new byte[Data.Inst.townStages[townId].Count];
			Data.Inst.townStages[townId].Keys.CopyTo(puzzleIDs, 0);
			for (int i = 0; i < puzzleIDs.Length; i++)
			{
				byte puzzleId = puzzleIDs[i];

				string puzzleName = string.Empty;
				int currentAchieve = 0;
				int maxAchieve = 0;
				StageData stageData;
				bool guideExist = false;
				// Aggregates all difficulties of one puzzle. Only Quest stages count, and Hell
				// stages are skipped unless common flag 363 is set; each counted stage adds up to
				// 3 to max. For example, Normal and Hard counted with 3 and 1 earned give 4/6.
				foreach (var val in Data.Inst.townStages[townId][puzzleId].Values)
				{
					if (!Data.Inst.stageData.TryGetValue(val, out stageData))
						continue;
					if (stageData.kind != EStage.Quest)
						continue;
					if (!Function.GetFlag(Role.Inst.commonFlag, 363) && stageData.difficulty == EStageDifficulty.Hell) continue;
					if (missionStageId == val && Mission.Inst.mainMission.state != EMissionState.Completed)
						guideExist = true;
					// The name comes from the first stage that passes the filters above.
					if (puzzleName == string.Empty)
						puzzleName = Text.Get(stageData.name);
					currentAchieve += Role.Inst.GetStageAchieve(val);
					maxAchieve += 3;
				}
				totalCurrentAchieve += currentAchieve;
				totalMaxAchieve += maxAchieve;

				// Puzzles stay grey and unlabelled until the player has earned something there or
				// it holds the mission guide; in battleground mode all are lit.
				bool isShow = showArathiBasin || guideExist || currentAchieve > 0;
				if (townPuzzles[townId].texture_Puzzle.ContainsKey(puzzleId))
				{
					lastLoadingTexture = townPuzzles[townId].texture_Puzzle[puzzleId];
					// Texture name joins town id and a three-digit puzzle id, e.g. town 2 puzzle 5
					// gives "Puzzle_2005"; the UITexture is passed as the callback parameter.
					TextureManager.Load("Puzzle_" + townId + puzzleId.ToString("000"), LoadPuzzleEnd, townPuzzles[townId].texture_Puzzle[puzzleId]);
					townPuzzles[townId].texture_Puzzle[puzzleId].color = (isShow ? Color.white : Color.gray);
				}
				// Battleground boards reuse the puzzle textures but none of the stage tile
				// widgets.
				if (showArathiBasin)
					continue;
				if (townPuzzles[townId].sprite_PuzzleBG.ContainsKey(puzzleId))
				{
					townPuzzles[townId].sprite_PuzzleBG[puzzleId].gameObject.SetActive(isShow);
					townPuzzles[townId].sprite_PuzzleBG[puzzleId].color = Color.white;
					if (guideExist)
					{
						sprite_Guide.gameObject.SetActive(true);
						// The guide sprite is reparented onto the tile so it follows that tile on
						// the board.
						sprite_Guide.transform.parent = townPuzzles[townId].sprite_PuzzleBG[puzzleId].transform;
						sprite_Guide.transform.localPosition = Vector3.zero;
						if (!callByPrevius)
						{
							// Scrolls to the guided tile's parent x, clamped to keep
							// defaultOffsetX of margin. With width 3000, x 200 gives 512 and x
							// 2700 gives 2488. fixScrollOffset stops later tiles from overriding
							// this.
							scrollOffset = Mathf.Clamp(townPuzzles[townId].sprite_PuzzleBG[puzzleId].transform.parent.localPosition.x, defaultOffsetX, townPuzzles[townId].widget_Puzzle.width - defaultOffsetX);
							fixScrollOffset = true;
						}
					}
				}
				if (townPuzzles[townId].sprite_PuzzleColor.ContainsKey(puzzleId))
				{
					townPuzzles[townId].sprite_PuzzleColor[puzzleId].gameObject.SetActive(true);
					// With no counted stages both values are 0, so 0 < 0 is false and the tile
					// gets the completed sprite and "MAX" text.
					townPuzzles[townId].sprite_PuzzleColor[puzzleId].spriteName = (currentAchieve < maxAchieve ? "stage_point" : "Puzzle_point_b");
				}
				if (townPuzzles[townId].label_PuzzleName.ContainsKey(puzzleId))
				{
					townPuzzles[townId].label_PuzzleName[puzzleId].gameObject.SetActive(isShow);
					townPuzzles[townId].label_PuzzleName[puzzleId].text = puzzleName;
				}
				if (townPuzzles[townId].label_PuzzleAchieve.ContainsKey(puzzleId))
				{
					townPuzzles[townId].label_PuzzleAchieve[puzzleId].gameObject.SetActive(isShow);
					townPuzzles[townId].label_PuzzleAchieve[puzzleId].text = (currentAchieve < maxAchieve ? string.Format("{0}/{1}", currentAchieve, maxAchieve) : "MAX");
					townPuzzles[townId].label_PuzzleAchieve[puzzleId].effectColor = (currentAchieve < maxAchieve ? Consts.Unity_Color_TextBlack : Color.yellow);
					townPuzzles[townId].label_PuzzleAchieve[puzzleId].color = (currentAchieve < maxAchieve ? Consts.Unity_Color_TextWhite : Consts.Unity_Color_TextBlack);
				}
				if (townPuzzles[townId].sprite_PuzzleStar.ContainsKey(puzzleId))
				{
					townPuzzles[townId].sprite_PuzzleStar[puzzleId].gameObject.SetActive(isShow);
				}
				// Without a guide, each shown tile overwrites scrollOffset, so the last shown tile
				// in key order decides the position.
				if (!callByPrevius && isShow && !fixScrollOffset && townPuzzles[townId].sprite_PuzzleBG.ContainsKey(puzzleId))
				{
					scrollOffset = Mathf.Clamp(townPuzzles[townId].sprite_PuzzleBG[puzzleId].transform.parent.localPosition.x, defaultOffsetX, townPuzzles[townId].widget_Puzzle.width - defaultOffsetX);
				}
			}
			if (showArathiBasin)
			{
				// Battleground slots 1..stageCount map to consecutive stage ids starting at the
				// row's stageId; ArathiBasin_OnClick uses the same mapping.
				for (int i = 0; i < Data.Inst.arathiBasinData[ArathiBasin.Inst.currentArathiBasinId - 1].stageCount; i++)
				{
					byte puzzleId = (byte)(i + 1);
					StageData stageData;
					if (!Data.Inst.stageData.TryGetValue((ushort)(Data.Inst.arathiBasinData[ArathiBasin.Inst.currentArathiBasinId - 1].stageId + i), out stageData))
						continue;

					ArathiBasinStageInfo asi;
					bool own = false;
					bool empty = true;
					if (arathiBasinStageInfos.TryGetValue(stageData.Id, out asi))
					{
						// Zero role ids are empty seats; any nonzero id marks the stage occupied,
						// and finding the player's own id sets own and ends the scan.
						for (int j = 0; j < asi.roleId.Length; j++)
						{
							if (asi.roleId[j] == 0)
								continue;
							empty = false;
							if (asi.roleId[j] != Role.Inst.roleId)
								continue;
							own = true;
							break;
						}
					}

					if (townPuzzles[townId].sprite_ArathiBasinFlag.ContainsKey(puzzleId))
					{
						townPuzzles[townId].sprite_ArathiBasinFlag[puzzleId].gameObject.SetActive(true);
						townPuzzles[townId].sprite_ArathiBasinFlag[puzzleId].spriteName = own ? "efight_a_02" : string.Empty;
					}
					if (townPuzzles[townId].sprite_ArathiBasinColor.ContainsKey(puzzleId))
					{
						townPuzzles[townId].sprite_ArathiBasinColor[puzzleId].gameObject.SetActive(true);
						// asi is read only when empty is false, which requires TryGetValue to have
						// succeeded.
						if (empty)
							townPuzzles[townId].sprite_ArathiBasinColor[puzzleId].color = Consts.Unity_Color_White;
						else if (asi.guildId == Guild.Inst.guildId)
							townPuzzles[townId].sprite_ArathiBasinColor[puzzleId].color = Consts.Unity_Color_Green;
						else
							townPuzzles[townId].sprite_ArathiBasinColor[puzzleId].color = Consts.Unity_Color_Red;
					}
					if (townPuzzles[townId].label_ArathiBasinName.ContainsKey(puzzleId))
					{
						townPuzzles[townId].label_ArathiBasinName[puzzleId].gameObject.SetActive(true);
						townPuzzles[townId].label_ArathiBasinName[puzzleId].text = Text.Get(stageData.name);
					}
				}
			}
			RMS.DelRMSLock("Town_" + townId);
		}
		if (!callByPrevius)
		{
			// Scroll position is reset only for a fresh open or a town switch; DisableSpring stops
			// any spring motion before the position is set.
			scrollView_Puzzle.enabled = true;
			scrollView_Puzzle.DisableSpring();
			if (scrollOffset != float.MinValue)
			{
				// Clip offset and content position are set to opposite values so the visible
				// region moves to scrollOffset.
				scrollView_Puzzle.panel.clipOffset = new Vector2(scrollOffset, 0);
				scrollView_Puzzle.transform.localPosition = new Vector2(-scrollOffset, 0);
			}
			else
			{
				scrollView_Puzzle.panel.clipOffset = new Vector2(defaultOffsetX, 0);
				scrollView_Puzzle.transform.localPosition = new Vector2(-defaultOffsetX, 0);
			}
		}
		// If no texture load was requested, no callback will hide the loading sprite, so it is
		// hidden here.
		if (lastLoadingTexture == null)
			sprite_Loading.gameObject.SetActive(false);
		if (!showArathiBasin)
			UpdateAchieve(false);
	}

	public void UpdateArathiBasinState(bool forceUpdate = false)
	{
		// Fast exit while the battleground is hidden; Update calls this every frame.
		if (!showArathiBasin)
			return;
		if (!forceUpdate && Time.time < updateTime)
			return;
		// Refreshes at most once a second unless forced, as UpdatePuzzle does when it opens the
		// battleground view.
		updateTime = Time.time + 1;
		if (Data.Inst.stageData.ContainsKey(ArathiBasin.Inst.ownStageId))
			label_ArathiBasinState.text = string.Format(Text.Get(38992), Text.Get(Data.Inst.stageData[ArathiBasin.Inst.ownStageId].name));
		else
			label_ArathiBasinState.text = string.Empty;
		//下次开战时间
		if (Role.Inst.serverDateTime < ArathiBasin.Inst.nextFightTime)
		{
			System.TimeSpan timeSpan = ArathiBasin.Inst.nextFightTime - Role.Inst.serverDateTime;
			// TimeSpan.Minutes and Seconds are components, not totals, so 1 h 05 min 30 s
			// remaining formats as 05 and 30.
			label_ArathiBasinCd.text = string.Format(Text.Get(38742), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
		}
		else
			label_ArathiBasinCd.text = Text.Get(38741);
	}
	//===阿拉希盆地==========================
	
	private void LoadPuzzleEnd(Texture texture, object parameter)
	{
		((UITexture)parameter).mainTexture = texture;
		// Loads may finish in any order; only the last requested texture hides the loading sprite.
		if (lastLoadingTexture == (UITexture)parameter)
			sprite_Loading.gameObject.SetActive(false);
	}
	
	public void UpdateAchieve(bool protocolCallback = true)
	{
		// A slot is shown only when the town has achievement points, reward data exists for the
		// slot index and its reward id is nonzero; otherwise it is hidden.
		for (int i = 0; i < sprite_Achievement.Length; i++)
		{
			TownPuzzleRewardData townPuzzleRewardData;
			if (totalMaxAchieve > 0 && Data.Inst.townPuzzleRewardData.TryGetValue(currentTownId, out townPuzzleRewardData) && i < townPuzzleRewardData.reward.Length && townPuzzleRewardData.reward[i].reward != 0)
			{
				if (!Function.GetFlag(Role.Inst.commonFlag, 363) && townPuzzleRewardData.reward[i].difficulty == EStageDifficulty.Hell)
				{
					sprite_Achievement[i].gameObject.SetActive(false);
					continue;
				}
				sprite_Achievement[i].gameObject.SetActive(true);
				label_Achievement[i].text = townPuzzleRewardData.reward[i].condition.ToString();
				// White marks a slot whose condition is met by the town's total points; the same
				// color is tested below to show the unclaimed glow.
				sprite_Achievement[i].color = (totalCurrentAchieve >= townPuzzleRewardData.reward[i].condition ? Color.white : Color.gray);
				// Town flags are 1-based, so slot i reads flag i + 1; a set flag means the chest
				// is already claimed.
				string spriteName = Role.Inst.GetTownFlag(currentTownId, i + 1) ? "stage_treasure_2" : "stage_treasure";
				if (protocolCallback && sprite_Achievement[i].spriteName != spriteName)
				{
					Audio.PlaySound(20010, sprite_Achievement[i].transform);
					Effect.Play(5004, false, 5, sprite_Achievement[i].transform);
				}
				sprite_Achievement[i].spriteName = spriteName;
				// Places the chest along the bar in proportion to its condition: with a 600-wide
				// background, condition 12 and total 36 it sits at x 200.
				sprite_Achievement[i].transform.localPosition = new Vector3(sprite_AchieveBG.width * ((float)townPuzzleRewardData.reward[i].condition / totalMaxAchieve), sprite_Achievement[i].transform.localPosition.y, sprite_Achievement[i].transform.localPosition.z);
				// Stopped first so a repeated refresh does not stack the looping effect; it is
				// restarted only for reached but unclaimed chests.
				Effect.Stop(5008, sprite_Achievement[i].transform);
				if (sprite_Achievement[i].color == Color.white && spriteName.Equals("stage_treasure"))
				{
					Effect.Play(5008, true, 5, sprite_Achievement[i].transform, 0.6f, 0);
				}
				UIEventTrigger UET = sprite_Achievement[i].GetComponent<UIEventTrigger>();
				// The slot index is boxed as int, which Achieve_OnClick checks before indexing the
				// rewards.
				if (UET != null)
					UET.triggerInfo = i;
			}
			else
				sprite_Achievement[i].gameObject.SetActive(false);
		}
		// Fills the bar to the fraction of points earned, e.g. 12 of 36 gives one third.
		progress_Achieve.value = (float)totalCurrentAchieve / totalMaxAchieve;
	}

	public void Town_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is byte))
			return;
		// Clicking the already selected tab does nothing, avoiding a rebuild and scroll reset.
		if (currentTownId == (byte)UIEventTrigger.current.triggerInfo)
			return;
		currentTownId = (byte)UIEventTrigger.current.triggerInfo;
		// false recentres the board on the new town's guided or last shown tile.
		UpdatePuzzle(false);
	}

	public void Puzzle_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is byte))
			return;
		Social.Inst.ResetAssist();
		// Opens the stage start UI with the selected town and the clicked puzzle id.
		UIs.OpenUI<UIStageStart>(currentTownId, (byte)UIEventTrigger.current.triggerInfo);
	}

	//===阿拉希盆地==========================
	public void ArathiBasin_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is byte))
			return;
		// Converts the 1-based slot id to an offset, then repeats UpdatePuzzle's range checks
		// before building the stage id.
		int index = (byte)UIEventTrigger.current.triggerInfo - 1;
		if (ArathiBasin.Inst.currentArathiBasinId <= 0 || ArathiBasin.Inst.currentArathiBasinId > Data.Inst.arathiBasinData.Length)
			return;
		if (index >= Data.Inst.arathiBasinData[ArathiBasin.Inst.currentArathiBasinId - 1].stageCount)
			return;
		ushort stageId = (ushort)(Data.Inst.arathiBasinData[ArathiBasin.Inst.currentArathiBasinId - 1].stageId + index);
		if (!Data.Inst.stageData.ContainsKey(stageId))
			return;
		// Request body is the activity id followed by the stage id, sent on the shown message ids.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(activityId);
		ClientSocket.sendPacket.Add(stageId);
		ClientSocket.Send(20, 74, ClientSocket.sendPacket);
	}
	//===阿拉希盆地==========================

	public void Achieve_OnClick()
	{
		TownPuzzleRewardData townPuzzleRewardData;
		if (!Data.Inst.townPuzzleRewardData.TryGetValue(currentTownId, out townPuzzleRewardData))
			return;
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is int))
			return;
		int achieveIndex = (int)UIEventTrigger.current.triggerInfo;
		if (achieveIndex < 0 || achieveIndex >= townPuzzleRewardData.reward.Length)
			return;
		// Before the goal is reached the click only previews the chest contents when lucky bag
		// data exists; no request is sent.
		if (totalCurrentAchieve < townPuzzleRewardData.reward[achieveIndex].condition)
		{
			if (Data.Inst.luckyBagData.ContainsKey(townPuzzleRewardData.reward[achieveIndex].reward))
				UIs.OpenPushUI<UIGetItemBox>(Text.Get(202), string.Empty, Data.Inst.luckyBagData[townPuzzleRewardData.reward[achieveIndex].reward].rewards, false, true);
			return;
		}
		// An already claimed chest (town flag set) sends nothing.
		if (Role.Inst.GetTownFlag(currentTownId, achieveIndex + 1))
			return;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(currentTownId);
		// Reward index is sent 1-based, matching the town flag numbering.
		ClientSocket.sendPacket.Add((byte)(achieveIndex + 1));
		ClientSocket.Send(10, 6, ClientSocket.sendPacket);
	}
	
	public void EquipInfo_OnClick()
	{
		// Opens the drop list for the current town; UpdatePuzzle hides this button when the town
		// has no entries.
		UIs.OpenUI<UIDropEquipInfo>(currentTownId);
	}
	/// <summary>
	/// Toggled in UpdatePuzzle by the drop-entry count.
	/// </summary>
	public UISprite sprite_EquipInfo;

	public void Close_OnClick()
	{
		// Closing goes through OnCloseUI, which resets the town after battleground mode.
		UIs.CloseUI<UIPuzzle>();
	}
}

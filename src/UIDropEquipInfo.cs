/*
 * Lists where gear of a chosen kind drops: a scrolling row of town tabs, ten gear-kind buttons, up
 * to five level-range buttons and a scrolling list of stage drop entries built by
 * Item.Init_dropEquipInfoList. The selection lives in currentTownId, equipIndex and
 * Item.distributionIndex; each click changes one of them and calls UpdateUI, which pushes the gear
 * kind to Item, redraws the buttons, rebuilds the drop list and scrolls it back to the start. Both
 * scroll controllers hand over their cell grid once on load and then call back per visible cell.
 * FixedUpdate toggles the two arrows from the list's scroll position.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDropEquipInfo : UIController {
    /// <summary>
    /// Number of level-range buttons; distributions must hold this many.
    /// </summary>
    public const int max_Distribution = 5;
    /// <summary>
    /// Drop entries that fit without scrolling; longer lists get the scroll arrows.
    /// </summary>
    public const int max_ShowCount = 4;

    public UIPanel panel_Tags;
    public UIPanel panel_SubTags;
    public UIScrollController scrollController_Tags;
    public UIScrollController scrollController_SubTags;
    
    /// <summary>
    /// Sized and filled by ScrollController_SubTags_OnInit to match the controller's grid.
    /// </summary>
    public EquipInfoController[,] equipInfos;
    public ButtonController[,] tags;
    public ButtonController[] equips = new ButtonController[10];
	public ButtonController[] distributions = new ButtonController[max_Distribution];

    public UISprite sprite_Empty;

	public UISprite[] Arrows = new UISprite[2];
    /// <summary>
    /// Cached allowed stages: reset on every open, and refetched lazily by the cell callbacks if
    /// still null.
    /// </summary>
    public HashSet<ushort> allowStages;

    /// <summary>
    /// Town ids start at 1: tab data index 0 stands for town 1.
    /// </summary>
    public byte currentTownId;
    public int equipIndex;

    protected override void OnLoadComplete() {
        // 列数量
        scrollController_Tags.OnInitializeEnd = ScrollController_Tags_OnInit;
        scrollController_Tags.OnItemUpdate = ScrollController_Tags_OnUpdate;
        scrollController_Tags.Initialize();

        // 行数量
        scrollController_SubTags.OnInitializeEnd = ScrollController_SubTags_OnInit;
        scrollController_SubTags.OnItemUpdate = ScrollController_SubTags_OnUpdate;
        scrollController_SubTags.Initialize();
    }

    private void ScrollController_Tags_OnInit(GameObject[,] items) {
        tags = new ButtonController[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++) {
            for (int j = 0; j < items.GetLength(1); j++) {
                tags[i, j] = items[i, j].GetComponent<ButtonController>();
            }
        }
    }

    /// <param name="lineIndex">行</param>
    /// <param name="itemIndex">列</param>
    private bool ScrollController_Tags_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
        // Cells outside the grid built at init return false before any array access.
        if (lineIndex < 0 || lineIndex >= tags.GetLength(0)) {
            return false;
        }

        if (itemIndex < 0 || itemIndex >= tags.GetLength(1)) {
            return false;
        }

        if (allowStages == null) {
            allowStages = Singleton<Mission>.Inst.GetAllowStage();
        }

        // Tab data index 0 is town 1; Tag_OnClick adds the 1 back from the stored index.
        byte townId = (byte)(dataIndex + 1);

        // A town is its Normal stage of puzzle 0, as the stage map and the portal take it: the one stage of a town
        // that Mission.GetAllowStage allows.
        bool bValidState = false;
        // The lookups are chained so a missing town, puzzle 0 or Normal entry stops the check
        // before the next index is read.
        if (Singleton<Data>.Inst.townStages.ContainsKey(townId)
        && Singleton<Data>.Inst.townStages[townId].ContainsKey(0)
        && Singleton<Data>.Inst.townStages[townId][0].ContainsKey(EStageDifficulty.Normal)
        && allowStages.Contains(Singleton<Data>.Inst.townStages[townId][0][EStageDifficulty.Normal])
        && Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Data>.Inst.townStages[townId][0][EStageDifficulty.Normal])) {
            bValidState = true;
        }

        if (bValidState) {
            tags[lineIndex, itemIndex].label_Caption.text = Text.Get(Singleton<Data>.Inst.stageData[Singleton<Data>.Inst.townStages[townId][0][EStageDifficulty.Normal]].name);
            // The tab keeps its data index, not the town id, as the value later passed to
            // Tag_OnClick.
            tags[lineIndex, itemIndex].index = (uint)dataIndex;
            // Only the tab of the current town gets the chosen colour.
            tags[lineIndex, itemIndex].sprite_BG.color = currentTownId == townId ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
            return true;
        } else {
            return false;
        }
    }

    private void ScrollController_SubTags_OnInit(GameObject[,] items) {
        equipInfos = new EquipInfoController[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++) {
            for (int j = 0; j < items.GetLength(1); j++) {
                equipInfos[i, j] = items[i, j].GetComponent<EquipInfoController>();
            }
        }
    }

    /// <param name="lineIndex">行</param>
    /// <param name="itemIndex">列</param>
    private bool ScrollController_SubTags_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
        if (lineIndex < 0 || lineIndex >= equipInfos.GetLength(0)) {
            return false;
        }

        if (itemIndex < 0 || itemIndex >= equipInfos.GetLength(1)) {
            return false;
        }
        if (allowStages == null) {
            allowStages = Singleton<Mission>.Inst.GetAllowStage();
        }

        // The empty marker depends only on the list size, so every cell update sets it again.
        sprite_Empty.gameObject.SetActive(Singleton<Item>.Inst.dropEquipInfoList.Count == 0);

        // Cells past the end of the drop list return false.
        if (dataIndex >= 0
        && dataIndex < Singleton<Item>.Inst.dropEquipInfoList.Count) {
            StageData stage;

            // 关卡信息
            if (!Singleton<Data>.Inst.stageData.TryGetValue(Singleton<Item>.Inst.dropEquipInfoList[dataIndex].stageId, out stage)) {
                return false;
            }

            NpcLootData lootData;

            // 英雄掉落
            if (!Singleton<Data>.Inst.npcLootData.TryGetValue(stage.generalRewardId, out lootData)) {
                return false;
            }

            // rewardIndex picks one entry of the stage's general reward loot list; the same entry
            // is kept on the cell as rewardData.
            equipInfos[lineIndex, itemIndex].item.UpdateWidget(false, lootData.loot[Singleton<Item>.Inst.dropEquipInfoList[dataIndex].rewardIndex]);
            equipInfos[lineIndex, itemIndex].sprite_Btn.label_Caption.text = Text.Get(stage.name);
            equipInfos[lineIndex, itemIndex].rewardData = lootData.loot[Singleton<Item>.Inst.dropEquipInfoList[dataIndex].rewardIndex];

            // 主线信息
            ushort mainStageId = Singleton<Data>.Inst.missionData.ContainsKey(Singleton<Mission>.Inst.mainMission.Id)
                               ? Singleton<Data>.Inst.missionData[Singleton<Mission>.Inst.mainMission.Id].contentParameters[0] : (ushort)0;

            byte townId = Singleton<Item>.Inst.dropEquipInfoList[dataIndex].townId;
            byte puzzleId = Singleton<Item>.Inst.dropEquipInfoList[dataIndex].puzzleId;

            int totalCount = 0;
            bool bStageLocked = false;

            // 计算总星数
            foreach (ushort questStageId in Singleton<Data>.Inst.townStages[townId][puzzleId].Values) {
                StageData questStageData;
                if (!Singleton<Data>.Inst.stageData.TryGetValue(questStageId, out questStageData)) {
                    continue;
                }

                if (questStageData.kind != EStage.Quest) {
                    continue;
                }

                if (mainStageId == questStageId) {
                    if (Singleton<Mission>.Inst.mainMission.state != EMissionState.Locking) {
                        //如果主线状态不为Locking，mainMission.Id的值则为下一个Mission.id
                        bStageLocked = true;
                    }
                }

                totalCount += Singleton<Role>.Inst.GetStageAchieve(questStageId);
            }

            // 计算状态
            bool bValidState = bStageLocked || totalCount > 0;

            // Colour, index and collider change only when GUtil.In accepts the difficulty against
            // Normal and Nightmare; otherwise the cell keeps what it last showed.
            if (GUtil.In(stage.difficulty, EStageDifficulty.Normal, EStageDifficulty.Nightmare)) {
                equipInfos[lineIndex, itemIndex].sprite_Btn.sprite_BG.color = bValidState ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
                equipInfos[lineIndex, itemIndex].sprite_Btn.index = (uint)dataIndex;
                // A disabled collider stops the stage button from receiving clicks for entries
                // that are not valid.
                equipInfos[lineIndex, itemIndex].sprite_Btn.sprite_BG.collider.enabled = bValidState;
            }

            return true;
        } else {
            return false;
        }
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
        // With no parameter the previously chosen town stays; a given value must be a boxed byte.
        currentTownId = paramList.Length >= 1 ? (byte)paramList[0] : currentTownId;

        allowStages = null;
        // Refetched on every open so the tabs reflect the current mission state.
        allowStages = Singleton<Mission>.Inst.GetAllowStage();

        // Opening always starts on the first gear kind and a zero level range, which
        // Update_StageStart then replaces.
        equipIndex = 0;
        Singleton<Item>.Inst.distributionIndex = 0;

        UpdateUI(true);
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void Update_EquipBtn(bool init) {
        if (init) {
            string[] labels = {
				Text.Get( 186u ), // 巨剑
				Text.Get( 187u ), // 魔杖
				Text.Get( 188u ), // 长弓
				Text.Get( 189u ), // 双刀
				Text.Get( 190u ), // 拳甲
				Text.Get( 191u ), // 长枪
				Text.Get( 192u ), // 耳环
				Text.Get( 193u ), // 戒指
				Text.Get( 194u ), // 头盔
				Text.Get( 195u ), // 护甲
			};

            // equips must hold ten assigned buttons; index i is what Equip_OnClick receives.
            for (int i = 0; i < 10; i++) {
                equips[i].label_Caption.text = labels[i];
                equips[i].index = (uint)i;
            }
        }

        for (int i = 0; i < 10; i++) {
            // Only the button of the current gear kind gets the chosen colour.
            equips[i].sprite_BG.color = equipIndex == i ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        }
    }

    public void Update_StageStart(bool init) {
		if ( init ) {
			// Tracks the lowest and highest nonzero dungeonScore among the town's stages that pass
			// the difficulty filter; 0 means nothing found yet.
			int itemStartIndex = 0;
			int itemEndIndex = 0;

			if ( Singleton<Data>.Inst.townStages.ContainsKey( currentTownId ) ) {
				foreach ( byte puzzleId in Singleton<Data>.Inst.townStages[currentTownId].Keys ) {
					foreach ( EStageDifficulty difficulty in Singleton<Data>.Inst.townStages[currentTownId][puzzleId].Keys ) {
						if ( GUtil.In( difficulty, EStageDifficulty.Normal, EStageDifficulty.Nightmare ) ) {
							ushort curStageId = 0;
							StageData curStageData;

							if ( Singleton<Data>.Inst.townStages[currentTownId][puzzleId].TryGetValue( difficulty, out curStageId )
							 && Singleton<Data>.Inst.stageData.TryGetValue( curStageId, out curStageData )
							 && curStageData.dungeonScore != 0 ) {
								if ( itemStartIndex == 0 || itemStartIndex > curStageData.dungeonScore ) {
									itemStartIndex = (int)curStageData.dungeonScore;
								}

								if ( itemEndIndex == 0 || itemEndIndex < curStageData.dungeonScore ) {
									itemEndIndex = (int)curStageData.dungeonScore;
								}
							}
						}
					}
				}
			}

			// 等级区间索引
			int value = ( itemStartIndex - 1 ) / 10;
			Singleton<Item>.Inst.distributionIndex = value;

			// Up to five consecutive ranges from the lowest; a range shows while its start is at
			// or below the highest score. Scores 23..47 show LV.21~30, 31~40 and 41~50 and hide
			// the last two buttons.
			for ( int i = 0; i < max_Distribution; i++ ) {
				int valueStart = value * 10 + 1;
				int valueEnd = ( value + 1 ) * 10;

				if ( valueStart <= itemEndIndex ) {
					distributions[i].gameObject.SetActive( true );
					distributions[i].label_Caption.text = string.Format( "LV.{0}~{1}", valueStart, valueEnd );
					// Each button keeps its range index, which Distribution_OnClick writes back to
					// Item.distributionIndex.
					distributions[i].index = (uint)value;
				} else {
					distributions[i].gameObject.SetActive( false );
				}

				value++;
			}
		}

		for ( int i = 0; i < max_Distribution; i++ ) {
			// Hidden buttons are coloured too; only a button whose index matches the selected
			// range gets the chosen colour.
			distributions[i].sprite_BG.color = Singleton<Item>.Inst.distributionIndex == distributions[i].index ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		}
	}

	public void UpdateUI(bool init) {
        // equipIndex 0..9 maps to gear kind 1..10.
        Singleton<Item>.Inst.selectGearKind = (EGear)(byte)(equipIndex + 1);

		// A full init scrolls the tabs to the start; otherwise they are only redrawn in place.
		if ( init ) {
			scrollController_Tags.UpdateTo( 0, 0 );
		} else {
			scrollController_Tags.Refresh();
		}

		Update_EquipBtn( init );
		// With init true the level ranges are recomputed for the current town and the range is
		// reset to the lowest one.
		Update_StageStart( init );

		// Runs after Update_StageStart so the list is built for the range it just picked.
		Singleton<Item>.Inst.Init_dropEquipInfoList( currentTownId, Singleton<Item>.Inst.distributionIndex, false );

		// The drop list scroll always returns to the start after a rebuild.
		scrollController_SubTags.UpdateTo( 0, 0 );
	}

	public void Tag_OnClick(uint index) {
        currentTownId = (byte)(index + 1);
		// A new town needs init so its level ranges are recomputed.
		UpdateUI( true );
	}

	public void Equip_OnClick(uint index) {
		equipIndex = (int)index;
		// Changing gear kind or level range keeps the town, so ranges are not recomputed.
		UpdateUI( false );
	}

	public void Distribution_OnClick(uint index) {
		Singleton<Item>.Inst.distributionIndex = (int)index;
		UpdateUI( false );
	}

	public void LinkTo_OnClick(uint index) {
        // The index is a position in the drop list, as stored on the stage button by the sub-tag
        // update.
        int logIndex = (int)index;

        UIs.CloseUI<UIDropEquipInfo>();
	    UIs.OpenUI<UIStageStart>(Singleton<Item>.Inst.dropEquipInfoList[logIndex].townId,
	                                Singleton<Item>.Inst.dropEquipInfoList[logIndex].puzzleId,
	                                Singleton<Item>.Inst.dropEquipInfoList[logIndex].difficulty);
    }

	public void Hint_OnClick( RewardData rewardData ) {
		EHintFunc hintFunc = EHintFunc.LuckyBagView;
		// The hint UI receives a single dictionary of named arguments.
		UIs.OpenUI<UIItemHint>( new object[] { new Dictionary<string, object> { { "rewardData", rewardData }, { "hintFunc", hintFunc } } } );
	}

	public void Close_OnClick() {
        UIs.CloseUI<UIDropEquipInfo>();
    }

	private void FixedUpdate() {
		// Arrows[0] shows once scrolled past the start and Arrows[1] until the end: with 10
		// entries, y <= 0.5 shows only Arrows[1], y >= 5.5 only Arrows[0], anything between shows
		// both.
		if ( Singleton<Item>.Inst.dropEquipInfoList.Count > max_ShowCount ) {
			if ( scrollController_SubTags.dataIndex.y <= 0.5f ) {
				// The activeSelf checks keep SetActive from being called every physics step when
				// nothing changes.
				if (Arrows[0].gameObject.activeSelf) {
					Arrows[0].gameObject.SetActive( false );
				}
				if (!Arrows[1].gameObject.activeSelf) {
					Arrows[1].gameObject.SetActive( true );
				}
			} else if ( scrollController_SubTags.dataIndex.y >= ( Singleton<Item>.Inst.dropEquipInfoList.Count - max_ShowCount ) - 0.5f ) {
				if ( !Arrows[0].gameObject.activeSelf ) {
					Arrows[0].gameObject.SetActive( true );
				}
				if ( Arrows[1].gameObject.activeSelf ) {
					Arrows[1].gameObject.SetActive( false );
				}
			} else {
				if ( !Arrows[0].gameObject.activeSelf ) {
					Arrows[0].gameObject.SetActive( true );
				}
				if ( !Arrows[1].gameObject.activeSelf ) {
					Arrows[1].gameObject.SetActive( true );
				}
			}
		} else {
			// With max_ShowCount or fewer entries both arrows are hidden.
			for (int i = 0; i < 2; i++) {
				if (Arrows[i].gameObject.activeSelf) {
					Arrows[i].gameObject.SetActive( false );
				}
			}
		}
	}
}

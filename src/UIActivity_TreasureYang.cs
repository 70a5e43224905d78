/*
 * Shows a map of towns with puzzle tiles, colours each tile from a done-flag bit array, and opens
 * a dungeon panel for tiles not yet done. OnLoadComplete builds the town and puzzle widget lookup
 * from the names of this object's children. UpdateUI then hides every widget and re-shows only
 * puzzles whose stages exist in the data tables. A town's background turns white when all its
 * listed puzzles are done, and town 0's background reflects all towns together. Clicks reach
 * Puzzle_OnClick through UIEventTrigger components that carry the town and puzzle ids.
 */
using System.Collections.Generic;
using UnityEngine;

// 寻找杨公的宝藏【31023】寻找杨公的宝藏
public class UIActivity_TreasureYang : UIController
{
	/// <summary>
	/// Widgets of one town, keyed by the puzzle id parsed from the Puzzle_ child names.
	/// </summary>
	private class TownPuzzle
	{
		public UITexture texture_TownBG;
		public Dictionary<byte, UISprite> sprite_PuzzleBG = new Dictionary<byte, UISprite>();
		public Dictionary<byte, UISprite> sprite_PuzzleColor = new Dictionary<byte, UISprite>();
		public Dictionary<byte, UILabel> label_PuzzleName = new Dictionary<byte, UILabel>();
	}
	
	public UILabel label_LeftTimes;
	public UITexture texture_BG;
	
	/// <summary>
	/// Last flag array given to UpdateUI. Puzzle_OnClick reads it and passes it on, and null counts
	/// as nothing done.
	/// </summary>
	private byte[] doneFlag;
	
	private Dictionary<byte, TownPuzzle> townPuzzles = new Dictionary<byte, TownPuzzle>();
	
	protected override void OnLoadComplete()
	{
		townPuzzles.Clear();
		for(int i = 0;i < transform.childCount;i++)
		{
			Transform town = transform.GetChild(i);
			if(!town.name.Contains("Town_"))
			{
				continue;
			}
			
			// The id is the text after Town_, cast to byte; for example, Town_3 gives 3. Children
			// that parse to the same id share one TownPuzzle.
			byte townId = (byte)StringUtil.ToInt(town.name.Replace("Town_", string.Empty));
			if(!townPuzzles.ContainsKey(townId))
			{
				townPuzzles.Add(townId, new TownPuzzle());
			}
			
			for(int j = 0;j < town.childCount;j++)
			{
				Transform townChild  = town.GetChild(j);
				if(townChild.name.Equals("Texture_TownBG"))
				{
					townPuzzles[townId].texture_TownBG = townChild.GetComponent<UITexture>();
				}
				else if(townChild.name.Contains("Puzzle_"))
				{
					byte stageId = (byte)StringUtil.ToInt(townChild.name.Replace("Puzzle_", string.Empty));
					// Puzzle id 0 is skipped, so no widgets are registered for it.
					if(stageId == 0)
					{
						continue;
					}
					
					for(int k = 0;k < townChild.childCount;k++)
					{
						Transform puzzleChild = townChild.GetChild(k);
						switch(puzzleChild.name)
						{
						case "Sprite_BG":
							UISprite sprite_PuzzleBG = puzzleChild.GetComponent<UISprite>();
							// The first Sprite_BG per puzzle id wins; later duplicates get no
							// trigger.
							if(sprite_PuzzleBG != null && !townPuzzles[townId].sprite_PuzzleBG.ContainsKey(stageId))
							{
								townPuzzles[townId].sprite_PuzzleBG.Add(stageId, sprite_PuzzleBG);
								
								UIEventTrigger uiEventTrigger_Puzzle = NGUITools.AddMissingComponent<UIEventTrigger>(sprite_PuzzleBG.gameObject);
								uiEventTrigger_Puzzle.onClick.Add(new EventDelegate(Puzzle_OnClick));
								// The trigger carries {townId, stageId}, which Puzzle_OnClick
								// casts back to byte[] and reads by position.
								uiEventTrigger_Puzzle.triggerInfo = new byte[] { townId, stageId };
								
								// Each Sprite_BG is expected to have a child named Sprite_Color.
								UISprite sprite_PuzzleColor = sprite_PuzzleBG.transform.FindChild("Sprite_Color").GetComponent<UISprite>();
								if(sprite_PuzzleColor != null && !townPuzzles[townId].sprite_PuzzleColor.ContainsKey(stageId))
								{
									townPuzzles[townId].sprite_PuzzleColor.Add(stageId, sprite_PuzzleColor);
								}
							}
							break;
						case "Label_PuzzleName":
							UILabel label_PuzzleName = puzzleChild.GetComponent<UILabel>();
							if(label_PuzzleName != null && !townPuzzles[townId].label_PuzzleName.ContainsKey(stageId))
							{
								townPuzzles[townId].label_PuzzleName.Add(stageId, label_PuzzleName);
							}
							break;
						}
					}
				}
			}
		}
	}
	
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// paramList[0] is the done-flag array; without it every puzzle shows as not done.
		UpdateUI(paramList.Length >= 1 ? (byte[])paramList[0] : null);
		
		TextureManager.Load("Guild_31023", texture_BG);
		
		base.OnOpenUI(callByPrevius, paramList);
	}
	
	public void UpdateUI(byte[] doneFlag)
	{
		this.doneFlag = doneFlag;
		
		bool passTreasureYang = true;
		// Every widget starts hidden, so puzzles absent from the data stay hidden. Towns without
		// stage data are skipped and do not affect the overall pass flag.
		foreach(byte townId in townPuzzles.Keys)
		{
			foreach(UISprite sprite_Puzzle in townPuzzles[townId].sprite_PuzzleBG.Values)
			{
				sprite_Puzzle.gameObject.SetActive(false);
			}
			
			foreach(UISprite sprite_Puzzle in townPuzzles[townId].sprite_PuzzleColor.Values)
			{
				sprite_Puzzle.gameObject.SetActive(false);
			}
			
			foreach(UILabel label_Puzzle in townPuzzles[townId].label_PuzzleName.Values)
			{
				label_Puzzle.gameObject.SetActive(false);
			}
			
			if(!Singleton<Data>.Inst.treasureYangStages.ContainsKey(townId))
			{
				continue;
			}
			
			// The texture name is 32214 plus the town id written as five digits; for example, town
			// 3 loads Activity_TreasureYang_32217.
			TextureManager.Load("Activity_TreasureYang_" + (32214 + townId).ToString("00000"), townPuzzles[townId].texture_TownBG);
			
			bool passTown = true;
			byte[] treasureYangStages = new byte[Singleton<Data>.Inst.treasureYangStages[townId].Count];
			Singleton<Data>.Inst.treasureYangStages[townId].Keys.CopyTo(treasureYangStages, 0);
			for(int i = 0;i < treasureYangStages.Length;i++)
			{
				byte puzzleId = treasureYangStages[i];
				
				StageData stageData = new StageData();
				// Takes the first stage id in this puzzle's list that exists in stageData. The
				// ContainsKey check on stageData.Id below skips puzzles for which that lookup
				// found nothing.
				foreach(ushort id in Singleton<Data>.Inst.treasureYangStages[townId][puzzleId].Values)
				{
					if(Singleton<Data>.Inst.stageData.TryGetValue(id, out stageData))
					{
						break;
					}
				}
				
				if(!Singleton<Data>.Inst.stageData.ContainsKey(stageData.Id))
				{
					continue;
				}
				
				if(townPuzzles[townId].sprite_PuzzleBG.ContainsKey(puzzleId))
				{
					townPuzzles[townId].sprite_PuzzleBG[puzzleId].gameObject.SetActive(true);
				}
				
				if(townPuzzles[townId].sprite_PuzzleColor.ContainsKey(puzzleId))
				{
					townPuzzles[townId].sprite_PuzzleColor[puzzleId].gameObject.SetActive(true);
					townPuzzles[townId].sprite_PuzzleColor[puzzleId].color = doneFlag != null && Function.GetFlag(doneFlag, Function.GetTreasureYangFlagId(townId, puzzleId)) ? Consts.Unity_Color_Green : Consts.Unity_Color_Gray;
				}
				
				if(townPuzzles[townId].label_PuzzleName.ContainsKey(puzzleId))
				{
					townPuzzles[townId].label_PuzzleName[puzzleId].gameObject.SetActive(true);
					townPuzzles[townId].label_PuzzleName[puzzleId].text = Text.Get(stageData.name);
				}
				
				// Any puzzle not done clears both the town flag and the overall flag.
				if(doneFlag == null || !Function.GetFlag(doneFlag, Function.GetTreasureYangFlagId(townId, puzzleId)))
				{
					passTown = false;
					passTreasureYang = false;
				}
			}
			
			townPuzzles[townId].texture_TownBG.color = passTown ? Consts.Unity_Color_White : Consts.Unity_Color_Gray;
		}
		
		// Town 0's background shows the combined result, so a Town_0 child with a Texture_TownBG
		// must exist, or the Dictionary indexer throws. This overrides any colour town 0 got
		// inside the loop.
		townPuzzles[0].texture_TownBG.color = passTreasureYang ? Consts.Unity_Color_White : Consts.Unity_Color_Gray;
		
		label_LeftTimes.text = string.Format(Text.Get(75002), Singleton<Activity>.Inst.leftTimes);
	}
	
	public void Puzzle_OnClick()
	{
		if(UIEventTrigger.current == null)
		{
			return;
		}
		
		if(UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		
		// Ignores triggers whose info is not the byte[] set in OnLoadComplete.
		if(!UIEventTrigger.current.triggerInfo.GetType().IsEquivalentTo(typeof(byte[])))
		{
			return;
		}
			
		byte townId = ((byte[])UIEventTrigger.current.triggerInfo)[0];
		byte puzzleId = ((byte[])UIEventTrigger.current.triggerInfo)[1];
		
		// Finished puzzles only show a message; others open UIDungeon with the ids and the current
		// flags.
		if(doneFlag != null && Function.GetFlag(doneFlag, Function.GetTreasureYangFlagId(townId, puzzleId)))
		{
			UIs.AddCenterMessage(Text.Get(75029));
		}
		else
		{
			UIs.OpenUI<UIDungeon>(townId, puzzleId, doneFlag);
		}
	}
	
	public void Tutorial_OnClick()
	{
		ActivityData activityData;
		// Finds the tutorial through the Activity singleton's current activityId, not through a
		// field of this panel.
		if(!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.activityId, out activityData))
		{
			return;
		}
		
		if(!Singleton<Data>.Inst.tutorialData.ContainsKey(activityData.tutorialId))
		{
			return;
		}
		
		UIs.OpenUI<UITutorial>(activityData.tutorialId);
	}
	
	public void Close_OnClick()
	{
		UIs.CloseUI<UIActivity_TreasureYang>();
	}
}

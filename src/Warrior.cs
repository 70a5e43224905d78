/*
 * Keeps the client's roster of warriors, keyed by warrior index, with a reverse map from npc id to
 * index. Alongside the roster it holds a fight point cache, extra attributes, coins, think exp and
 * team deployments. Index 0 stands for the main character: GetWarrior builds it fresh from Role
 * data, while nonzero indexes are read from the warriors dictionary. Mutators load the stored
 * entry, change it, store it back under the same key, and then refresh whichever warrior, deploy
 * or assistant UI is visible. Reset empties the roster, rebuilds the coin table from npc data and
 * returns the current deploy to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reached through Singleton&lt;Warrior&gt;.Inst, so every caller shares one roster.
/// </summary>
public class Warrior : Singleton<Warrior> {
	/// <summary>
	/// Selects which field SetWarriorAttribute writes, and so how it reads its params array.
	/// </summary>
	public enum EWarriorAttribute : byte {
		LvExp = 0,
		SkillLv = 1,
		Star = 2,
		GemLv = 3,
		FlyLv = 4,
		Gem2Lv = 5,
		Gem3Lv = 6,
	}

	#region Reset!
	/// <summary>
	/// ResetWarriorCoin reseeds from Data npc data, so that data must already be loaded when this
	/// runs.
	/// </summary>
	public void Reset() {
		ResetWarrior();
		ResetWarriorCoin();
		deployIndex = 1;
		deploys.Clear();
		HintForLvUp = false;
		HintForMainUI = false;
	}

	public void ResetWarrior() {
		warriors.Clear();
		warriorsIndex.Clear();
		warriorFightPoint.Clear();
        warriorExtraAttribute.Clear();
	}
	#endregion

	private bool hintForLvUp;
	public bool HintForLvUp {
		get { return hintForLvUp; }
		set { hintForLvUp = value; }
	}
	private bool hintForMainUI;
	public bool HintForMainUI {
		get { return hintForMainUI; }
		set { hintForMainUI = value; }
	}

	/// <summary>
	/// Index 0 is never stored here, because AddWarrior rejects it and GetWarrior builds it from
	/// Role instead.
	/// </summary>
	public Dictionary<int, WarriorSaveData> warriors = new Dictionary<int, WarriorSaveData>();
	/// <summary>
	/// Kept in step with warriors by AddWarrior, through SetWarriorIndex, and by RemoveWarrior.
	/// </summary>
	public Dictionary<ushort, ushort> warriorsIndex = new Dictionary<ushort, ushort>(); // npcId, warriorIndex

	/// <summary>
	/// Returns 0 for an npc the player does not own, and GetWarrior treats 0 as the main character,
	/// so callers chaining the two get main-character data for an unowned npc.
	/// </summary>
	public ushort GetWarriorIndex(ushort npcId) {
		return warriorsIndex.ContainsKey(npcId) ? warriorsIndex[npcId] : (ushort)0;
	}

	/// <summary>
	/// Npc ids missing from the npc data table are ignored; otherwise the mapping is added or
	/// overwritten.
	/// </summary>
	public void SetWarriorIndex(ushort npcId, ushort warriorIndex) {
		if (!Singleton<Data>.Inst.npcData.ContainsKey(npcId)) {
			return;
		}
		if (!warriorsIndex.ContainsKey(npcId)) {
			warriorsIndex.Add(npcId, warriorIndex);
		} else {
			warriorsIndex[npcId] = warriorIndex;
		}
	}

	/// <summary>
	/// otherPlayerData feeds index 0 and otherPlayerData_Npc feeds every nonzero index in
	/// GetCheckOtherWarrior.
	/// </summary>
	public CheckOtherPlayer otherPlayerData = new CheckOtherPlayer();
	public CheckOtherPlayer otherPlayerData_Npc = new CheckOtherPlayer();

    /// <summary>
    /// Builds a new save from inspected-player data on each call; star and score are 0, and skill
    /// levels and hot keys are empty arrays of 6 and 3.
    /// </summary>
    public WarriorSaveData GetCheckOtherWarrior(ushort warriorIndex) {
		if (warriorIndex == 0) {
			return new WarriorSaveData {
				npcId = 0,
				level = otherPlayerData.playerLv,
				star = 0,
				gearLv = otherPlayerData.itemLv,
				gemLv = otherPlayerData.gemLv,
				gear = otherPlayerData.itemData,
				gem = otherPlayerData.gem,
				skillLv = new ushort[6],
				score = 0,
				hotKey = new WarriorHotKeySave[3],
			};
		}
		else  {
			// For a nonzero index, that index is written as the npcId.
			return new WarriorSaveData {
				npcId = warriorIndex,
				level = otherPlayerData_Npc.playerLv,
				star = 0,
				gearLv = otherPlayerData_Npc.itemLv,
				gemLv = otherPlayerData_Npc.gemLv,
				gear = otherPlayerData_Npc.itemData,
				gem = otherPlayerData_Npc.gem,
				skillLv = new ushort[6],
				score = 0,
				hotKey = new WarriorHotKeySave[3],
			};
		}

    }

	/// <summary>
	/// Index 0 gives a snapshot of the main character from Role, with empty skill, relation, hot
	/// key and void effect arrays; an unknown index gives a default WarriorSaveData.
	/// </summary>
	public WarriorSaveData GetWarrior(ushort warriorIndex) {
		if (warriorIndex == 0) {
			return new WarriorSaveData {
				npcId = 0,
				level = Singleton<Role>.Inst.roleData.level,
				exp = Singleton<Role>.Inst.roleData.exp,
				star = 0,
				gearLv = Singleton<Role>.Inst.roleData.gearLv,
				gemLv = Singleton<Role>.Inst.roleData.gemLv,
				gear = Singleton<Role>.Inst.roleData.gear,
				gem = Singleton<Role>.Inst.roleData.gem,
				gem2Lv = Singleton<Role>.Inst.roleData.gem2Lv,
				gem2 = Singleton<Role>.Inst.roleData.gem2,
				gem3Lv = Singleton<Role>.Inst.roleData.gem3Lv,
				skillLv = new ushort[6],
				score = 0,
				relationFlag = new bool[3],
				hotKey = new WarriorHotKeySave[3],
				voidStateLv = Singleton<Role>.Inst.voidStateLv,
				voidStateExp = Singleton<Role>.Inst.voidStateExp,
				voidStatePower = Singleton<Role>.Inst.voidStatePower,
				voidStateEffect = new ushort[4]
			};
		} else {
			return warriors.ContainsKey(warriorIndex) ? warriors[warriorIndex] : new WarriorSaveData();
		}
	}

	/// <summary>
	/// Keyed by npcId rather than warrior index, so the main character caches under npcId 0.
	/// </summary>
	public Dictionary<int, FightPoint> warriorFightPoint = new Dictionary<int, FightPoint>();
	/// <summary>
	/// A nonzero index whose npc is not in npc data gets an empty FightPoint and nothing is cached.
	/// Otherwise the cached value is returned unless forceUpdate is set or nothing is cached yet,
	/// in which case FightFormula computes it and the cache is added or overwritten.
	/// </summary>
	public FightPoint GetWarriorFightPoint(ushort warriorIndex = 0, bool forceUpdate = false) {
		WarriorSaveData warrior = GetWarrior(warriorIndex);
		if (warriorIndex != 0 && !Singleton<Data>.Inst.npcData.ContainsKey(warrior.npcId)) {
			return new FightPoint();
		}
		FightPoint fp;
		if (forceUpdate || !warriorFightPoint.TryGetValue(warrior.npcId, out fp)) {
			fp = FightFormula.GetFightPoint(warrior);
			if (!warriorFightPoint.ContainsKey(warrior.npcId)) {
				warriorFightPoint.Add(warrior.npcId, fp);
			} else {
				warriorFightPoint[warrior.npcId] = fp;
			}
		}
		return fp;
	}

	/// <summary>
	/// Index 0 and npcs unknown to npc data are ignored. Passing updateAttribute false skips the
	/// team attribute and fight point recalculation.
	/// </summary>
	public void AddWarrior(ushort warriorIndex, WarriorSaveData warriorSaveData, bool updateAttribute = true) {
		if (warriorIndex == 0 || !Singleton<Data>.Inst.npcData.ContainsKey(warriorSaveData.npcId)) {
			return;
		}
		if (!warriors.ContainsKey(warriorIndex)) {
			warriors.Add(warriorIndex, warriorSaveData);
			//新戰士embed在這
			if (Singleton<Mall>.Inst.lastConsumerId.In(EUISell.Stealth10, EUISell.Trace10, EUISell.TopWarrior)) {
				Singleton<Mall>.Inst.newWarriorList.Add(warriorSaveData.npcId);
			}
		} else {
			warriors[warriorIndex] = warriorSaveData;
		}
		// Uses the stored entry's npcId, so the reverse map matches whatever now sits at this
		// index.
		SetWarriorIndex(warriors[warriorIndex].npcId, warriorIndex);
		Singleton<Achievement>.Inst.CheckDone(EAchievement.HaveNpcId);
		if (updateAttribute) {
			Singleton<TeamFormat>.Inst.CaulculateAttribute();
			FightFormula.UpdateAllFightPoint();
		}
		UpdateWarriorUI();
	}
    
    public Dictionary<ushort, Dictionary<EAttribute, WarriorExtraAttributeValue>> warriorExtraAttribute = new Dictionary<ushort, Dictionary<EAttribute, WarriorExtraAttributeValue>>();

    /// <summary>
    /// Replaces any earlier value for the same npc and attribute. Each npc's inner dictionary uses
    /// EAttributeComparer.comparer for its keys.
    /// </summary>
    public void AddExtraAttribute(ushort npcId, EAttribute attribute, int value, byte num) {
        var warriorExtraAttributeValue = new WarriorExtraAttributeValue() { value = value, num = num };

        if (!warriorExtraAttribute.ContainsKey(npcId)) {
            var ExtraAttributeDict = new Dictionary<EAttribute, WarriorExtraAttributeValue>(EAttributeComparer.comparer);
            ExtraAttributeDict.Add(attribute, warriorExtraAttributeValue);
            warriorExtraAttribute.Add(npcId, ExtraAttributeDict);
        } else {
            if (warriorExtraAttribute[npcId].ContainsKey(attribute)) {
                warriorExtraAttribute[npcId][attribute] = warriorExtraAttributeValue;
            } else {
                warriorExtraAttribute[npcId].Add(attribute, warriorExtraAttributeValue);
            }
        }
    }

    /// <summary>
    /// Returns only the num part of the stored value, and 0 when the npc or the attribute has no
    /// entry.
    /// </summary>
    public byte GetExtraAttribute(ushort npcId, EAttribute attribute) {
        byte num = 0;
        if(!warriorExtraAttribute.ContainsKey(npcId))
            return num;
        if (!warriorExtraAttribute[npcId].ContainsKey(attribute))
            return num;

        num = warriorExtraAttribute[npcId][attribute].num;
        return num;
    }

    public void RemoveWarrior(ushort warriorIndex) {
		if (!warriors.ContainsKey(warriorIndex)) {
			return;
		}
		// The npcId has to be read before the entry is removed, since the reverse map is keyed by
		// it.
		warriorsIndex.Remove(warriors[warriorIndex].npcId);
		warriors.Remove(warriorIndex);
		UpdateWarriorUI();
	}

	/// <summary>
	/// params must hold exactly the boxed types each case unboxes, or the cast throws
	/// InvalidCastException. For example, LvExp needs (ushort level, uint exp), and the level cases
	/// need (byte slot, byte level).
	/// </summary>
	public void SetWarriorAttribute(EWarriorAttribute kind, ushort warriorIndex, params object[] paramList) {
		if (!warriors.ContainsKey(warriorIndex)) {
			return;
		}
		var warrior = warriors[warriorIndex];
		var updateParticle = false;
		var uiWarrior = UIs.GetUI<UIWarrior>();
		switch (kind) {
		// Level-up effects play only while the warrior UI is visible. Skill level-up runs whenever
		// the level rose, UI or not.
		case EWarriorAttribute.LvExp:
			var oldLv = warrior.level;
			warrior.level = (ushort)paramList[0];
			warrior.exp = (uint)paramList[1];
			if (uiWarrior && uiWarrior.isVisible) {
				if (warrior.level > oldLv) {
					RenderTextureManager.ShowEffect(0, 5001);
					RenderTextureManager.PlayAttack(0, 3);
					updateParticle = true;
				}
				uiWarrior.UpdateWarrior(false);
			}
			if (warrior.level > oldLv) {
				Singleton<Skill>.Inst.WarriorLevelUp(warriorIndex);
			}
			break;
		case EWarriorAttribute.SkillLv:
			// Skill indexes are 1-based, so index 1 is stored in skillLv[0].
			if (!CheckWarriorSkillIndex((byte)paramList[0])) {
				return;
			}
			warrior.skillLv[(byte)paramList[0] - 1] = (ushort)paramList[1];
			break;
		case EWarriorAttribute.Star:
			warrior.star = (byte)paramList[0];
			break;
		case EWarriorAttribute.GemLv:
			if (!GUtil.CheckIndex(warrior.gemLv, (int)(byte)paramList[0])) {
				return;
			}
			warrior.gemLv[(int)(byte)paramList[0]] = (byte)paramList[1];
			break;
		case EWarriorAttribute.FlyLv:
			warrior.flyLevel = (byte)paramList[0];
			break;
		case EWarriorAttribute.Gem2Lv:
			// Gem2 slot numbers start at 6, so slot 6 is element 0 and slot 8 is element 2.
			if (!GUtil.CheckIndex(warrior.gem2Lv, (byte)paramList[0] - 6)) {
				return;
			}
			warrior.gem2Lv[(byte)paramList[0] - 6] = (byte)paramList[1];
			break;
		case EWarriorAttribute.Gem3Lv:
			// Gem3 slot numbers go up to 18 and are shifted down by 12 to a nibble index; slot 14
			// writes nibble 2, which is bits 8 to 11 of gem3Lv.
			if ((byte)paramList[0] > 18) {
				return;
			}
			SetWarriorGem3Lv(ref warrior, (byte)paramList[0] - 12, (int)(byte)paramList[1]);
			break;
		}
		// The edited warrior is stored back before the UI refresh reads it.
		warriors[warriorIndex] = warrior;
		// updateParticle is set only inside the visible-UI branch, so uiWarrior is non-null here.
		if (updateParticle) {
			HintForLvUp = true;
			HintForMainUI = true;
			uiWarrior.HintUpdate();
			updateParticle = false;
		}
		UpdateWarriorUI();
	}

	/// <summary>
	/// Each UI is refreshed only if it exists and is visible.
	/// </summary>
	public void UpdateWarriorUI() {
		UIWarrior uiWarrior = UIs.GetUI<UIWarrior>();
		if (uiWarrior != null && uiWarrior.isVisible) {
			uiWarrior.UpdateWarrior(false);
			uiWarrior.UpdateGear(EGear.None);
		}
		UIDeploy uiDeploy = UIs.GetUI<UIDeploy>();
		if (uiDeploy != null && uiDeploy.isVisible) {
			uiDeploy.UpdateWarrior(true);
		}
		UIAssistant uiAssistant = UIs.GetUI<UIAssistant>();
		if (uiAssistant != null && uiAssistant.isVisible) {
			uiAssistant.UpdateDeploy();
		}
	}

	public void SetWarriorHotKey(ushort warriorIndex, Packet packet) {
		if (!warriors.ContainsKey(warriorIndex)) {
			return;
		}
		var warrior = warriors[warriorIndex];
		// Reads three hot key records in sequence from the packet's current read position, so the
		// packet must be positioned at the first of them.
		for (int i = 0; i < 3; ++i) {
			warrior.hotKey[i] = packet.Get<WarriorHotKeySave>(new WarriorHotKeySave());
		}
		warriors[warriorIndex] = warrior;
	}

	public bool HaveWarrior() {
		return warriors.Count > 0;
	}

	public bool HaveWarrior(ushort npcId) {
		return warriorsIndex.ContainsKey(npcId);
	}

	/// <summary>
	/// Shows the enhance red dot only while HintForMainUI is set. It is true once the character, or
	/// any warrior, has reached the required level and has an equipped gear slot whose enhance
	/// level is below its own level. For example, level 30 with a slot at 28 gives true, while
	/// empty slots (itemId 0) are skipped.
	/// </summary>
	public bool EnhanceHaveRedDot() {
		if (!HintForMainUI) {
			return false;
		}
		if (Singleton<Role>.Inst.roleData.level >= Consts.GearUpgrade_RequireLv) {
			for(int j = 0; j < Role.MaxGearAmount; ++j) {
				var itemRoleData = Singleton<Role>.Inst.roleData.gear[j];
				if(itemRoleData.itemId == 0) {
					continue;
				}
				var enhanceRole = Singleton<Role>.Inst.roleData.gearLv[j];
				if(enhanceRole < Singleton<Role>.Inst.roleData.level) {
					return true;
				}
				
			}
        }
		foreach (var warrior in warriors) {
            var warriorIndex = warrior.Key;
			if (warrior.Value.level >= Consts.GearUpgrade_RequireLv) {
				for(int j = 0; j < Role.MaxGearAmount; j++) {
					var itemData = warriors[warriorIndex].gear[j];
					if(itemData.itemId == 0) {
						continue;
					}
					var enhanceLv = Gear.GetWarriorGearLv(warriors[warriorIndex], (EGear)(j+1));
					if(enhanceLv < warriors[warriorIndex].level) {
						return true;
					}
				}
			}
		}
		return false;
	}
	//戰士特訓紅點
	 public bool WarriorHaveRedDot()
	 {
		// Walks the coin table, whose keys come from npc data up to id 500, so npcs the player
		// does not own are checked too.
		foreach (var warriorCoin in warriorsCoin) {
			var npcId = warriorCoin.Key;
			var coin = GetWarriorCoin(npcId);

			var nextCoin = GetWarriorNextCoin(npcId);//獲得升等到下星級需要的幣
			var nextItem =WarriorNextNeedItem(npcId);
			var warrior = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(npcId));

			var neeCoin=warrior.flyRequireCoin;
			var needItem=warrior.flyRequireItem;//獲得起飛標要的幣
			//星數升級幣>0    持有幣>=升等到下星級需要的幣      需求為itme的時候狀況
			if (nextCoin > 0 && coin >= nextCoin && ((nextItem&&Singleton<Bag>.Inst.GetItemCount(31042)>=5)||(!nextItem))) {
				return true;
			}
			//星數=5  等級<max  持有幣>=起飛標要的幣   擁有的起飛標>=需要的
			if(warrior.star >= 5 && warrior.flyLevel<Warrior.GetMaxFlyLevel()&& coin >= neeCoin && Singleton<Bag>.Inst.GetItemCount(31042) >= needItem){
				return true;
			}
		}
		return false;
	 }
	/// <summary>
	/// Comparer that sorts by level, then exp, then npcId, each descending. An index missing from
	/// the roster compares equal to everything.
	/// </summary>
	public int SortWarriorList(ushort a, ushort b) {
		if (!Singleton<Warrior>.Inst.warriors.ContainsKey(a))
			return 0;
		if (!Singleton<Warrior>.Inst.warriors.ContainsKey(b))
			return 0;
		if (a == b) {
			return 0;
		}
		if (Singleton<Warrior>.Inst.warriors[a].level < Singleton<Warrior>.Inst.warriors[b].level) {
			return 1;
		} else if (Singleton<Warrior>.Inst.warriors[a].level > Singleton<Warrior>.Inst.warriors[b].level) {
			return -1;
		} else if (Singleton<Warrior>.Inst.warriors[a].level == Singleton<Warrior>.Inst.warriors[b].level) {
			if (Singleton<Warrior>.Inst.warriors[a].exp > Singleton<Warrior>.Inst.warriors[b].exp) {
				return -1;
			} else if (Singleton<Warrior>.Inst.warriors[a].exp < Singleton<Warrior>.Inst.warriors[b].exp) {
				return 1;
			} else if (Singleton<Warrior>.Inst.warriors[a].npcId > Singleton<Warrior>.Inst.warriors[b].npcId) {
				return -1;
			} else if (Singleton<Warrior>.Inst.warriors[a].npcId < Singleton<Warrior>.Inst.warriors[b].npcId) {
				return 1;
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Queued rewards are shown one at a time, oldest first, each PushNewWarrior opening the next
	/// UINewWarrior.
	/// </summary>
	List<RewardData> rewardDataSave = new List<RewardData>();
	public void SaveNewWarrior(RewardData rewardData) {
		rewardDataSave.Add(rewardData);
	}
	public void PushNewWarrior() {
		if(rewardDataSave.Count < 1) {
			return;
		}
		UIs.OpenUI<UINewWarrior>(rewardDataSave[0]);
		rewardDataSave.RemoveAt(0);
	}

	/// <summary>
	/// The cap is read from formula 999 on every call rather than stored.
	/// </summary>
	public static int GetMaxFlyLevel() {
		return Function.GetFormulaResult(999);
	}

	#region Warrior Coin
	/// <summary>
	/// Seeds a zero balance for every npc id up to 500; higher ids get no entry.
	/// </summary>
	public void ResetWarriorCoin() {
		warriorsCoin.Clear();
		foreach (var npcId in Singleton<Data>.Inst.npcData.Keys) {
			if (npcId > 500) {
				continue;
			}
			warriorsCoin.Add(npcId, 0);
		}
	}
	public Dictionary<ushort, ushort> warriorsCoin = new Dictionary<ushort, ushort>();
	public ushort GetWarriorCoin(ushort npcId) {
		return warriorsCoin.ContainsKey(npcId) ? (ushort)warriorsCoin[npcId] : (ushort)0;
	}
	/// <summary>
	/// For an owned warrior, the cost to reach the next star depends on its current star: 1→20,
	/// 2→50, 3→100, 4→150, and anything else gives 0. For an unowned npc it uses the base star from
	/// npc data clamped to 1–5, so a base of 3 costs 80. An npc missing everywhere gives 0.
	/// </summary>
	public ushort GetWarriorNextCoin(ushort npcId)
	{
		var warrior=GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(npcId));
		if (Singleton<Data>.Inst.npcData.ContainsKey(warrior.npcId))
		{
			switch (warrior.star)
				{
				case 1:
					return 20;
				case 2:
					return 50;
				case 3:
					return 100;
				case 4:
					return 150;
				default:
					return 0;
			}
		}
		else if(Singleton<Data>.Inst.npcData.ContainsKey(npcId))//訓練所戰士按右下角升等，再回來可能找不到npc資料
		{
			switch(Mathf.Clamp(Singleton<Data>.Inst.npcData[npcId].star,1,5))
			{
			case 1:
					return 10;
			case 2:
				return 30;
			case 3:
				return 80;
			case 4:
				return 180;
			case 5:
				return 330;
			default:
				return 0;
			}
		}
		else
		{
			return 0;
		}
	}
	/// <summary>
	/// True only for an owned warrior at star 4, the step whose upgrade also needs items.
	/// </summary>
	public bool WarriorNextNeedItem(ushort npcId)
	{
		var warrior=GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(npcId));
		if(Singleton<Data>.Inst.npcData.ContainsKey(warrior.npcId)&&warrior.star==4)
			return true;
		else
			return false;

	}
	/// <summary>
	/// Stores the new total rather than adding to it. The chat message reports only a gain, so
	/// going from 10 to 25 reports 15, and a drop reports nothing.
	/// </summary>
	public void SetWarriorCoin(ushort warriorNpcId, ushort coin, bool showMessage = true, bool updateRedDot = true) {
		if (!Singleton<Data>.Inst.npcData.ContainsKey(warriorNpcId)) {
			return;
		}
		ushort oldCoin = 0;
		if (!warriorsCoin.ContainsKey(warriorNpcId)) {
			warriorsCoin.Add(warriorNpcId, coin);
		} else {
			oldCoin = warriorsCoin[warriorNpcId];
			warriorsCoin[warriorNpcId] = coin;
		}
		UIDeploy uiDeploy = UIs.GetUI<UIDeploy>();
		if (uiDeploy != null && uiDeploy.isVisible) {
			uiDeploy.UpdateWarrior(true);
		}
		if (showMessage && coin > oldCoin) {
			ChatData chatData = new ChatData();
			chatData.channel = EChannel.System;
			chatData.message = string.Format(Text.Get(843u), Function.GetNpcName(warriorNpcId) + Text.Get(1016u), coin - oldCoin);
			Singleton<Role>.Inst.AddMessage(chatData);
		}
		if (updateRedDot) {
			Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Warrior);
		}


	}
	#endregion

	#region Warrior ThinkExp
	//主角的warriorIndex=0
	public void SetWarriorThinkExpData(ushort warriorIndex, ThinkExp thinkExp) {
		if (warriorIndex == 0) {
			Singleton<Role>.Inst.roleThinkExp = thinkExp;
			return;
		}
		if (!warriors.ContainsKey(warriorIndex)) {
			return;
		}
		if (!warriorThinkExp.ContainsKey(warriorIndex)) {
			warriorThinkExp.Add(warriorIndex, thinkExp);
		} else {
			warriorThinkExp[warriorIndex] = thinkExp;
		}
	}
    //主角的warriorIndex=0
	public void SetWarriorThinkExpData(ushort warriorIndex, int index, uint exp) {
		if (warriorIndex == 0) {
			Singleton<Role>.Inst.roleThinkExp.exp[index] = exp;
            return;
		}
		if (!warriors.ContainsKey(warriorIndex)) {
			return;
		}
		if (!warriorThinkExp.ContainsKey(warriorIndex)) {
			warriorThinkExp.Add(warriorIndex, new ThinkExp());
			warriorThinkExp[warriorIndex].exp[index] = exp;
		} else {
			warriorThinkExp[warriorIndex].exp[index] = exp;
		}
	}
    /// <summary>
    /// An index with no stored data gets a new ThinkExp, which is not added to the dictionary.
    /// </summary>
    public ThinkExp GetWarriorThinkData(ushort warriorIndex) {
        if (warriorIndex == 0) {
            return Singleton<Role>.Inst.roleThinkExp;
        }
        if (warriorThinkExp.ContainsKey(warriorIndex)) {
            return warriorThinkExp[warriorIndex];
        } else {
            return new ThinkExp();
        }
    }
	//主角的warriorIndex=0
	public Dictionary<ushort, ThinkExp> warriorThinkExp = new Dictionary<ushort, ThinkExp>();
	#endregion

	#region Warrior Gem3
	/// <summary>
	/// gem3Lv packs one 4-bit level per slot, with slot n in bits 4n to 4n+3. With gem3Lv 0x320 and
	/// index 1, shifting by 4 gives 0x32, and masking with 15 gives 2.
	/// </summary>
	public byte GetWarriorGem3Lv (WarriorSaveData warriorSave, int index) {
		uint data = warriorSave.gem3Lv;
		uint mask = 15u;
		data >>= (index * 4);
		return (byte)(data & mask);
	}

	/// <summary>
	/// Clears the slot's nibble and then ORs in the new value. The value must fit in 0–15, because
	/// the shifted value is not masked. For example, index 2 with value 5 uses mask 0xF00 and ORs
	/// in 0x500.
	/// </summary>
	public void SetWarriorGem3Lv(ref WarriorSaveData warriorSave, int index, int value) {
			int shiftBit = index * 4;
			uint mask = 15u << shiftBit;
			uint newBit = (uint)(value << shiftBit);
			warriorSave.gem3Lv = (warriorSave.gem3Lv & ~mask) | newBit;
	}
	/// <summary>
	/// Same packing as above, written to a RoleData.
	/// </summary>
	public void SetWarriorGem3Lv(RoleData warriorSave, int index, int value) {
		int shiftBit = index * 4;
		uint mask = 15u << shiftBit;
		uint newBit = (uint)(value << shiftBit);
		warriorSave.gem3Lv = (warriorSave.gem3Lv & ~mask) | newBit;
	}
	#endregion

	#region Warrior Deploy
	/// <summary>
	/// Team layouts keyed by deploy number; each has two guard slots and three backup slots, and 0
	/// means empty.
	/// </summary>
	public Dictionary<byte, DeploySaveData> deploys = new Dictionary<byte, DeploySaveData>();
	/// <summary>
	/// Read by GetGuardIndex and GetBackupIndex instead of a parameter.
	/// </summary>
	public byte deployIndex = 1; //當前編隊

	public DeploySaveData GetDeploy(byte deployIndex) {
		return deploys.ContainsKey(deployIndex) ? deploys[deployIndex] : new DeploySaveData();
	}

	public void SetDeploy(byte deployIndex, DeploySaveData deploySaveData) {
		if (!deploys.ContainsKey(deployIndex)) {
			deploys.Add(deployIndex, deploySaveData);
		} else {
			deploys[deployIndex] = deploySaveData;
		}

		UIAssistant uiAssistant = UIs.GetUI<UIAssistant>();
		if (uiAssistant != null && uiAssistant.isVisible) {
			uiAssistant.UpdateDeploy();
		}
	}

	/// <summary>
	/// The deploy must exist, since the dictionary indexer throws KeyNotFoundException for a
	/// missing key.
	/// </summary>
	public bool IsDeployWarrior(byte deployIndex, ushort warriorIndex) {
		for (int i = 0; i < 2; ++i) {
			if (deploys[deployIndex].guards[i] == warriorIndex) {
				return true;
			}
		}
		for (int i = 0; i < 3; ++i) {
			if (deploys[deployIndex].backups[i] == warriorIndex) {
				return true;
			}
		}
		return false;
	}

	public bool IsDeployGuardsWarrior(byte deployIndex, ushort warriorIndex) {
		for (int i = 0; i < 2; ++i) {
			if (deploys[deployIndex].guards[i] == warriorIndex) {
				return true;
			}
		}
		return false;
	}
	public bool IsDeployBackupsWarrior(byte deployIndex, ushort warriorIndex) {
		for (int i = 0; i < 3; ++i) {
			if (deploys[deployIndex].backups[i] == warriorIndex) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fails if the deploy or warrior is missing, or if the warrior is already placed. Otherwise it
	/// fills the first empty guard slot, then the first empty backup slot. It stops at the first
	/// backup slot whose role level requirement is not met, so later backups are never tried.
	/// </summary>
	public bool AddDeployWarrior(byte deployIndex, ushort warriorIndex) {
		if (!deploys.ContainsKey(deployIndex)) {
			return false;
		}
		if (!warriors.ContainsKey(warriorIndex)) {
			return false;
		}
		if (IsDeployWarrior(deployIndex, warriorIndex)) {
			return false;
		}
		var deploySave = deploys[deployIndex];
		var add = false;
		for (int i = 0; i < 2; ++i) {
			if (deploySave.guards[i] == 0) {
				deploySave.guards[i] = warriorIndex;
				add = true;
				break;
			}
		}
		if (!add) {
			for (int i = 0; i < 3; ++i) {
				if (Singleton<Role>.Inst.roleData.level < Consts.Deploy_Backup_RequireLv[i]) {
					break;
				}
				if (deploySave.backups[i] == 0) {
					deploySave.backups[i] = warriorIndex;
					add = true;
					break;
				}
			}
		}
		if (add) {
			SetDeploy(deployIndex, deploySave);
		}
		return add;
	}

	/// <summary>
	/// Clears every slot that holds this index and saves through SetDeploy only if something
	/// changed.
	/// </summary>
	public bool RemoveDeployWarrior(byte deployIndex, ushort warriorIndex) {
		if (!deploys.ContainsKey(deployIndex)) {
			return false;
		}
		var deploySave = deploys[deployIndex];
		var remove = false;
		for (int i = 0; i < 2; ++i) {
			if (deploySave.guards[i] == warriorIndex) {
				deploySave.guards[i] = 0;
				remove = true;
			}
		}
		for (int i = 0; i < 3; ++i) {
			if (deploySave.backups[i] == warriorIndex) {
				deploySave.backups[i] = 0;
				remove = true;
			}
		}
		if (remove) {
			SetDeploy(deployIndex, deploySave);
		}
		return remove;
	}
    //EX:取得我當前設定的編隊的戰士左邊的0代表坦克、1代表劍士之類
	public int GetGuardIndex(ushort npcId) {
		//1UIwarrior中新增ro刪除戰士可能會造成此deployIndex(預設是1，目前玩家使用到)編隊跟Warrior()的index不符合
		DeploySaveData deploy = Singleton<Warrior>.Inst.GetDeploy(deployIndex);
		if (deploy.guards != null) {
			for (int i = 0; i < deploy.guards.Length; ++i) {
				if (Singleton<Warrior>.Inst.GetWarrior(deploy.guards[i]).npcId == npcId) {
					return i;
				}
			}
		}
		return -1;
	}
	public int GetBackupIndex(ushort npcId) {
		DeploySaveData deploy = Singleton<Warrior>.Inst.GetDeploy(deployIndex);
		if (deploy.backups != null) {
			for (int i = 0; i < deploy.backups.Length; ++i) {
				if (Singleton<Warrior>.Inst.GetWarrior(deploy.backups[i]).npcId == npcId) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Adds up fight point scores of the filled slots, using the cache unless it is empty; a
	/// missing deploy scores 0.
	/// </summary>
	public uint GetDeployScore(byte deployIndex) {
		uint points = 0;
		if (deploys.ContainsKey(deployIndex)) {
			for (int i = 0; i < deploys[deployIndex].guards.Length; ++i) {
				if (deploys[deployIndex].guards[i] > 0) {
					points += (uint)GetWarriorFightPoint(deploys[deployIndex].guards[i]).score;
				}
			}
			for (int i = 0; i < deploys[deployIndex].backups.Length; ++i) {
				if (deploys[deployIndex].backups[i] > 0) {
					points += (uint)GetWarriorFightPoint(deploys[deployIndex].backups[i]).score;
				}
			}
        }
		return points;
	}
	#endregion

	/// <summary>
	/// The range excludes Start and includes Max, which matches the 1-based skill index used in
	/// SetWarriorAttribute.
	/// </summary>
	public bool CheckWarriorSkillIndex(byte skillIndex) {
		return skillIndex > (byte)EWarriorPassiveSkillIndex.Start && 
			skillIndex <= (byte)EWarriorPassiveSkillIndex.Max;
	}

	public void SetWarriorVoidState (ushort warriorIndex, Packet packet) {
		if (!warriors.ContainsKey(warriorIndex)) {
			return;
		}
		var warrior = warriors[warriorIndex];
		// Fields are read in packet order: level, exp, power, then four effect values.
		warrior.voidStateLv = packet.Get<ushort>((ushort)0);
		warrior.voidStateExp = packet.Get<uint>(0);
		warrior.voidStatePower = packet.Get<ushort>((ushort)0);
		for (int i = 0; i < 4; ++i) {
			warrior.voidStateEffect[i] = packet.Get<ushort>((ushort)0);
		}
		warriors[warriorIndex] = warrior;
	}
}

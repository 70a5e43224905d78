/*
 * Keeps the player's 24 formation slots, each holding the npc placed in it and the slot's level,
 * and turns them into fight-stat bonuses. AddTeamFormat stores a slot and, unless told not to,
 * calls CaulculateAttribute. That method walks every formation record unlocked by the role's
 * level, maps each record's effect to a stat, and routes it through AddValue into either the flat
 * dictionary or the rate dictionary. GetAddAttribute is the read side of those two dictionaries.
 * CountAttribute feeds a warrior's gear, star and fly level, plus the slot level, into each
 * formation's formula, and it also backs the preview helpers.
 */
using System;
using System.Collections.Generic;

//人物對應形態
public class TeamFormat : Singleton<TeamFormat>
{
	//對應表
	private TeamFormatSaveData[] teamFormats = new TeamFormatSaveData[24];

	/// <summary>
	/// 物免魔免fightPoint
	/// </summary>
	private Dictionary<EFightFormulaAttribute, int> valueAttribute = new Dictionary<EFightFormulaAttribute, int>(EFightFormulaAttributeComparer.comparer);

	/// <summary>
	/// 物免魔免fightPoint比率
	/// </summary>
	private Dictionary<EFightFormulaAttribute, int> rateAttribute = new Dictionary<EFightFormulaAttribute, int>(EFightFormulaAttributeComparer.comparer);
	//槽而已，拿來先判斷是不是還沒玩過會$出訊息
	protected override void Init()
	{
		// Fills every empty slot with a blank record, so later reads of npcId and level find an
		// object. GetCanSelectIDList and CheckWarroirInSave read each slot directly without a null
		// test and rely on this.
		for (int i = 0; i < teamFormats.Length; ++i)
		{
			if (teamFormats[i] == null)
			{
				teamFormats[i] = new TeamFormatSaveData();
			}
		}
	}

	/// <summary>
	/// 找到尚未上陣人物ID
	/// </summary>
	List<ushort> GetCanSelectIDList()
	{
		// Slots with npcId 0 count as empty and are skipped. The result holds owned warriors whose
		// npcId is not already placed in any slot.
		List<ushort> inTeamList = new List<ushort>();
		List<ushort> resultList = new List<ushort>();

		//已上陣人物list
		for (int i = 0; i < teamFormats.Length; ++i)
		{
			if (teamFormats[i].npcId != 0)
				inTeamList.Add(teamFormats[i].npcId);
		}

		//如果在上陣list中找不到此人物，放到resultList
		foreach(WarriorSaveData warrior in Singleton<Warrior>.Inst.warriors.Values)
		{
			if (inTeamList.Contains(warrior.npcId) == false)
				resultList.Add(warrior.npcId);
		}

		return resultList;
	}

	/// <summary>
	/// 拿出對應人物形態
	/// </summary>
	/// <returns>The team format.</returns>
	/// <param name="teamFormatIndex">Team format index.</param>
	public TeamFormatSaveData GetTeamFormat(int teamFormatIndex)
	{

		// An out-of-range index gives null rather than throwing, and AddValue tests for that null.
		if (teamFormatIndex < 0 || teamFormatIndex >= teamFormats.Length)
		{
			return null;
		}
			
		return teamFormats[teamFormatIndex];
	}

	/// <summary>
	/// 加入對應表
	/// </summary>
	public void AddTeamFormat(byte teamFormatIndex, TeamFormatSaveData teamFormatSaveData, bool updateAttribute = true)
	{
		// The index is a byte, so only the upper bound can reject it; an index of 24 or more is
		// ignored without notice.
		if (teamFormatIndex < 0 || teamFormatIndex >= teamFormats.Length)
		{
			return;
		}

		//是否第一次上陣
		bool isFirstTime = teamFormats[teamFormatIndex] == null || (teamFormats[teamFormatIndex].npcId == 0 && teamFormats[teamFormatIndex].level == 0);

		teamFormats[teamFormatIndex] = teamFormatSaveData;
       
        //更新人物屬性
        if (updateAttribute)
		{
		    // When updateAttribute is false, the slot is stored without rebuilding the bonus
		    // dictionaries. GetAddAttribute then keeps returning the old totals until
		    // CaulculateAttribute runs again.
		    CaulculateAttribute();
		    FightFormula.UpdateAllFightPoint(true);
			if (isFirstTime)
			{
				// The message names the formation record at the same index as the slot, so
				// formationData must hold an entry for every slot index used here.
				UIs.AddCenterMessage(string.Format(Text.Get(52847), Text.Get(Singleton<Data>.Inst.formationData[teamFormatIndex].nameStr), Function.GetNpcName(teamFormatSaveData.npcId, false)));
			}
		}

		//如果有持有陣型介面 刷新陣型部分
		UIDeploy ui1 = UIs.GetUI<UIDeploy>();
		// The deploy screen is refreshed whether or not the attributes were recomputed.
		if (ui1 && ui1.isVisible)
		{
			ui1.UpdateTeamFormatInfo(true);
		}
	}

	/// <summary>
	/// 取得特定一個陣型戰力加成數值
	/// </summary>
	/// <returns>The team format attribute specific.</returns>
	/// <param name="idx">Index.</param>
	public int GetTeamFormatAttributeSpecific(int idx)
	{
		if (idx < 0 || idx >= teamFormats.Length)
			return 0;

		TeamFormatSaveData tFormatSaveData = GetTeamFormat(idx);
		FormationData tFormatData = Singleton<Data>.Inst.formationData[idx];

		// A GetWarriorIndex result of 0 is treated as "not owned". In that case a blank warrior
		// with a single zero gear entry is used, so the gear total is 0.
		ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(tFormatSaveData.npcId);
		WarriorSaveData warriorSaveData;
		if (warriorIndex == 0)
		{
			warriorSaveData = new WarriorSaveData();
			warriorSaveData.gearLv = new ushort[1];
		}
		else
		{
			warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
		}
		return CountAttribute(warriorSaveData, tFormatData, tFormatSaveData.level);
	}

	/// <summary>
	/// 取得特定陣型戰力加成
	/// </summary>
	public int GetPreCountAttribute(int idx, WarriorSaveData wSaveData)
	{
		if (idx < 0 || idx >= teamFormats.Length)
			return 0;
		TeamFormatSaveData tFormatSaveData = GetTeamFormat(idx);
		FormationData tFormatData = Singleton<Data>.Inst.formationData[idx];
		// Same as GetTeamFormatAttributeSpecific, except that the caller supplies the warrior
		// instead of the slot's own. This lets any warrior be valued at the slot's current level.
		return CountAttribute(wSaveData, tFormatData, tFormatSaveData.level);
	}

	/// <summary>
	/// 陣型技加成算法
	/// </summary>
	public void CaulculateAttribute()
	{
		// Both totals are cleared first, so each call recomputes from the current slots and role
		// level instead of adding onto earlier results.
		valueAttribute.Clear();
		rateAttribute.Clear();

		for (int key = 0; key < Singleton<Data>.Inst.formationData.Count; ++key)
		{
			// Formations whose openLv is above the role's level contribute nothing.
			if (Singleton<Role>.Inst.roleData.level < Singleton<Data>.Inst.formationData[key].openLv)
				continue;

			//拿出陣型資料Effect算攻防血 ，且disValue=True代表陣型沒出戰就要算在總值內
			bool disValue = false;
			bool isRate = false;
			EFightFormulaAttribute attribute = EFightFormulaAttribute.Hp;
			// Each Add/Dec pair maps to the same stat. Dec sets disValue so the amount is
			// subtracted, and RateAdd/RateDec set isRate so the amount lands in rateAttribute. The
			// hit, dodge, block and critical effects are always flat additions. Any other effect
			// skips the record through continue.
			switch ((EAttribute)(Singleton<Data>.Inst.formationData[key].effect))
			{
			case EAttribute.HpRateAdd:
				attribute = EFightFormulaAttribute.Hp;
				isRate = true;
				break;
			
			case EAttribute.HpRateDec:
				disValue = true;
				isRate = true;
				attribute = EFightFormulaAttribute.Hp;
				break;
			
			case EAttribute.HpAdd:
				attribute = EFightFormulaAttribute.Hp;
				break;
			
			case EAttribute.HpDec:
				disValue = true;
				attribute = EFightFormulaAttribute.Hp;
				break;
			
			case EAttribute.PhysicalPowerRateAdd:
				isRate = true;
				attribute = EFightFormulaAttribute.Atk;
				break;
			
			case EAttribute.PhysicalPowerRateDec:
				disValue = true;
				isRate = true;
				attribute = EFightFormulaAttribute.Atk;
				break;
			
			case EAttribute.PhysicalPowerAdd:
				attribute = EFightFormulaAttribute.Atk;
				break;
			
			case EAttribute.PhysicalPowerDec:
				disValue = true;
				attribute = EFightFormulaAttribute.Atk;
				break;
			
			case EAttribute.MagicPowerRateAdd:
				isRate = true;
				attribute = EFightFormulaAttribute.Magic;
				break;
			
			case EAttribute.MagicPowerRateDec:
				disValue = true;
				isRate = true; 
				attribute = EFightFormulaAttribute.Magic;
				break;
			
			case EAttribute.MagicPowerAdd:
				attribute = EFightFormulaAttribute.Magic;
				break;
			
			case EAttribute.MagicPowerDec:
				disValue = true;
				attribute = EFightFormulaAttribute.Magic;
				break;
			
			case EAttribute.DefenseRateAdd:
				isRate = true;
				attribute = EFightFormulaAttribute.Def;
				break;
			
			case EAttribute.DefenseRateDec:
				disValue = true;
				isRate = true; 
				attribute = EFightFormulaAttribute.Def;
				break;
			
			case EAttribute.DefenseAdd:
				attribute = EFightFormulaAttribute.Def;
				break;
			
			case EAttribute.DefenseDec:
				disValue = true;
				attribute = EFightFormulaAttribute.Def;
				break;
			//命中
			case EAttribute.HitRateAdd:
				attribute = EFightFormulaAttribute.Hit;
				break;
			
			// 閃避
			case EAttribute.DodgeRateAdd:
				attribute = EFightFormulaAttribute.Avoid;
				break;

			//格檔
			case EAttribute.BlockRateAdd:
				attribute = EFightFormulaAttribute.Block;
				break;
			
			case EAttribute.AntiBlockRateAdd:
				attribute = EFightFormulaAttribute.AntiBlockRateAdd;
				break;
			//暴擊
			case EAttribute.CriticalRateAdd:
				attribute = EFightFormulaAttribute.Cri;
				break;
			
			case EAttribute.AntiCriticalRateAdd:
				attribute = EFightFormulaAttribute.CriDef;
				break;

			case EAttribute.BlockValueAdd:
				attribute = EFightFormulaAttribute.Savvy;
				break;
			
			case EAttribute.CriticalValueAdd:
				attribute = EFightFormulaAttribute.CriAtk;
				break;
				
			default:
				continue;
			}
			// Records beyond the 24 slots still reach AddValue, but they are dropped there because
			// GetTeamFormat returns null for them.
			AddValue(attribute, key, disValue, isRate);
		}
	}

	/// <summary>
	/// 加上陣型數值
	/// </summary>
	void AddValue(EFightFormulaAttribute attribute, int dataIdx, bool disValue, bool isRate)
	{
		TeamFormatSaveData tFormatSaveData = GetTeamFormat(dataIdx);
		if (tFormatSaveData == null) return;
		ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(tFormatSaveData.npcId);
		// A slot whose npc is not found among the owned warriors adds no bonus, but a reduction
		// still counts, using a blank warrior.
		WarriorSaveData warriorSaveData;
		if (warriorIndex == 0)
		{
			if (!disValue) return;
			warriorSaveData = new WarriorSaveData();
			warriorSaveData.gearLv = new ushort[1];
		}
		else
		{
			warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
			// A found warrior whose npcId is 0 adds nothing, whether the effect is an increase or
			// a reduction.
			if (warriorSaveData.npcId == 0) return;
		}

		// Example: two unlocked HpRateAdd formations worth 5 and 3, plus one HpRateDec worth 2,
		// leave rateAttribute[Hp] at 6.
		int tmpAttribute = 0;
		if (disValue)//若還沒出陣即算百分比可見總值內
		{
			tmpAttribute = -CountAttribute(warriorSaveData, Singleton<Data>.Inst.formationData[dataIdx], tFormatSaveData.level);
		}
		else 
		{
			tmpAttribute = CountAttribute(warriorSaveData, Singleton<Data>.Inst.formationData[dataIdx], tFormatSaveData.level);
		}

		if (isRate)
		{
			if (rateAttribute.ContainsKey(attribute))
			{
				int tmpValue = rateAttribute[attribute];
				tmpValue += tmpAttribute;
				rateAttribute[attribute] = tmpValue;
			}
			else
			{
				rateAttribute.Add(attribute, tmpAttribute);
			}
		}
		else
		{
			if (valueAttribute.ContainsKey(attribute))
			{
				int tmpValue = valueAttribute[attribute];
				tmpValue += tmpAttribute;
				valueAttribute[attribute] = tmpValue;
			}
			else
			{
				valueAttribute.Add(attribute, tmpAttribute);
			}
		}
	}

	/// <summary>
	/// 取戰力加成總值
	/// </summary>
	/// <returns>The add attribute.</returns>
	/// <param name="curAttr">Current attribute.</param>
	/// <param name="isRate">If set to <c>true</c> is rate.</param>
	public int GetAddAttribute(EFightFormulaAttribute curAttr, bool isRate)
	{
		int tmpAttribute = 0;
		if (isRate)
		{
			// TryGetValue leaves 0 when the stat has no entry, so a stat that no formation touches
			// returns 0.
			rateAttribute.TryGetValue(curAttr, out tmpAttribute);
		}
		else
		{
			valueAttribute.TryGetValue(curAttr, out tmpAttribute);
		}
		return tmpAttribute;
	}


	/// <summary>
	/// 人物形態計算值
	/// </summary> 
	private int CountAttribute(WarriorSaveData warriorSaveData, FormationData formationData, byte level)
	{
		// The formula receives its parameters in a fixed order: gear level sum, star, fly level,
		// slot level. Example: gear levels 3, 4 and 5 with star 2, fly level 1 and slot level 6
		// pass [12, 2, 1, 6].
		List<int> parameter = new List<int>();
		int gearTotal = 0;
		foreach (var gear in warriorSaveData.gearLv)
		{
			gearTotal += gear;                                 
		}
		parameter.Add(gearTotal);//裝備等級總和
		parameter.Add((int)warriorSaveData.star);
		parameter.Add((int)warriorSaveData.flyLevel);//羽化
		parameter.Add((int)level);//人物形態等級(等級)

		return Function.GetFormulaResult(formationData.value, parameter.ToArray());
	}

	/// <summary>
	/// 在不在對應表裡(條件:戰鬥中)
	/// </summary>
	/// <returns><c>true</c>, if warroir in save was checked, <c>false</c> otherwise.</returns>
	/// <param name="npcId">Npc identifier.</param>
	public bool CheckWarroirInSave(ushort npcId)
	{
		// Matches on npcId only. Because blank slots hold npcId 0, asking for 0 returns true
		// whenever any slot is empty.
		for (int i = 0; i < teamFormats.Length; ++i)
		{
			if (npcId == teamFormats[i].npcId)
			{
				return true;
			}
		}
		return false;
	}

	public int CalculateMoney(int teamFormatIndex)
	{
		// The range check uses the count of formation records, not the slot count. The formula
		// gets the slot's level as its only parameter.
		if (teamFormatIndex < 0 || teamFormatIndex >= Singleton<Data>.Inst.formationData.Count)
			return 0;

		TeamFormatSaveData tFormatSaveData = GetTeamFormat(teamFormatIndex);

		return Function.GetFormulaResult(Singleton<Data>.Inst.formationData[teamFormatIndex].moneyCost, new int[] {tFormatSaveData.level});
	}

	public ushort CalculateCostItem(int teamFormatIndex)
	{
		if (teamFormatIndex < 0 || teamFormatIndex >= Singleton<Data>.Inst.formationData.Count)
			return 0;
		
		TeamFormatSaveData tFormatSaveData = GetTeamFormat(teamFormatIndex);

		// Uses the same kind of formula call as CalculateMoney, on itemCost, and casts the result
		// to ushort.
		return (ushort)Function.GetFormulaResult(Singleton<Data>.Inst.formationData[teamFormatIndex].itemCost, new int[] {tFormatSaveData.level});
	}
}

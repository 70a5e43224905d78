/*
 * Holds the client's copy of the player's guild, the server's guild list, the application lists
 * and several guild activities, and decodes server packets into that state. Each reader takes
 * fields from a Packet in a fixed order, replaces or patches the stored data, then asks an open
 * guild window to redraw. The Send methods issue the matching requests. The "Look" flags, cooldown
 * times and counters feed the HaveRedDot checks, which compare them with the server time held by
 * Role. Guild skill bonuses are summed into a table per attribute by UpdateAddAttribute, capped by
 * guild level through IsExcessCurrentMaxGuildSkillLv, and read back through GetAddAttribute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Guild : Singleton<Guild>
{
	/// <summary>
	/// Callback type for GetGps. On success it gets the last reading; on failure it gets a default
	/// LocationInfo.
	/// </summary>
	public delegate void gpsFinish (LocationInfo locationInfo);

	public uint applyGuildID;
	public SeverGuildData querySeverGuild;
	public byte guildJobChangeKind;
	
	/// <summary>
	/// HaveRedDotMoneyActivity treats a time already behind the server time as meaning the money
	/// activity is ready again.
	/// </summary>
	public System.DateTime moneyActivityCD;
	/// <summary>
	/// Compared with the level's buschMaxNum; while it is below that limit, donations remain.
	/// </summary>
	public byte moneyDonateCount;
	
	public byte pressMoneyNpcKind;
	
	/// <summary>
	/// Set by the rob horse car replies. A value above zero while the rob transport activity runs
	/// lights a red dot.
	/// </summary>
	public byte leftRobCount;
	
	public Guild() { }

	/// <summary>
	/// Patched by UpadtaeApplyList. SortSeverGuildList reorders it so that guilds in
	/// haveApplyGuildID come first.
	/// </summary>
	public List<SeverGuildData> severGuildList = new List<SeverGuildData>();
	public List<uint> haveApplyGuildID = new List<uint>();
	
	/// <summary>
	/// Replaced as a whole by GetPlayerGuildInfo, ClearPlayerGuildData and Reset rather than edited
	/// in place. Keep references to it short-lived.
	/// </summary>
	public PlayerGuildInfo playerGuildData = new PlayerGuildInfo();
	
	public List<GuildMessageBoardData> messageBoardData = new List<GuildMessageBoardData>();
	/// <summary>
	/// Each "Look" flag set to false means there is unseen content, and it turns on a red dot in
	/// the HaveRedDot checks. Reset sets them all back to true.
	/// </summary>
	public bool isMessageBoardLook = true;
	
	public GuildLocationActivityData location = new GuildLocationActivityData();
	public bool isLocationLook = true, isSelfLocationLook = true;
	
	public List<GuildMoneyActivityData> moneyActivity = new List<GuildMoneyActivityData>();
	public bool isMoneyActivityLook = true;
	
	public GuildFireActivityData fireActivity = new GuildFireActivityData();
	public bool isFireLook = true;
	
	public List<GuildHourseCarData> robHourseCarData = new List<GuildHourseCarData>();
	public List<RobTransportHistoryData> robHistoryData = new List<RobTransportHistoryData>();
	public bool isRobHistoryDataLook = true;
	
	/// <summary>
	/// Skill IDs that UpdateAddAttribute walks when it sums guild bonuses.
	/// </summary>
	public List<ushort> guildSkillID = new List<ushort>();
	
	/// <summary>
	/// Applications to join the player's guild. Any entry at all turns on HaveRedDotApply.
	/// </summary>
	public List<GuildCheckApplyData> guildCheckApplyList = new List<GuildCheckApplyData>();
	
	/// <summary>
	/// Sum of the guild skill bonuses for each fight attribute. It is rebuilt from scratch by
	/// UpdateAddAttribute, and attributes without an entry read as 0.
	/// </summary>
	private Dictionary<EFightFormulaAttribute, int> addAttribute = new Dictionary<EFightFormulaAttribute, int>
		(EFightFormulaAttributeComparer.comparer);
	
	/// <summary>
	/// Membership is judged only by a non-empty guild name, so a fresh PlayerGuildInfo counts as
	/// "no guild".
	/// </summary>
	public bool haveGuild
	{
		get
		{
			return !string.IsNullOrEmpty(playerGuildData.GuildName);
		}
	}
	
	public uint guildId
	{
		get
		{
			return playerGuildData.GuildId;
		}
	}
	
	/// <summary>
	/// Returns the guild state to its starting values. The fields guildSkillID, moneyActivityCD,
	/// moneyDonateCount and the apply and job fields are not touched. Because addAttribute is
	/// replaced, GetAddAttribute gives 0 until UpdateAddAttribute runs again.
	/// </summary>
	public void Reset()
	{
		playerGuildData = new PlayerGuildInfo();
		
		isMessageBoardLook = true;
		
		severGuildList.Clear();
		guildCheckApplyList.Clear();
		haveApplyGuildID.Clear();
		
		location = new GuildLocationActivityData();
		isLocationLook = true;
		isSelfLocationLook = true;
		moneyActivity = new List<GuildMoneyActivityData>();
		isMoneyActivityLook = true;
		fireActivity = new GuildFireActivityData();
		isFireLook = true;
		leftRobCount = 0;
		robHourseCarData.Clear();
		robHistoryData.Clear();
		isRobHistoryDataLook = true;
		
		messageBoardData.Clear();
		addAttribute = new Dictionary<EFightFormulaAttribute, int>();
	}
	
	/// <summary>
	/// Asks the mall for the guild gold donate entry, so that its data is on hand after login.
	/// </summary>
	public void InitGuildInLoging()
	{
        Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.GuildGoldDonate }, null);
	}
	
	/// <summary>
	/// Linear search by roleId. It gives None for a role that is not in the member list, which
	/// includes the case where the player has no guild.
	/// </summary>
	public EGuildCareer GetGuildCareer(uint roleID)
	{
		int index = -1;
		index = playerGuildData.GuildMemberList.FindIndex((GuildMemberData data) => { return data.FriendData.roleId == roleID; });
		if (index >= 0)
		{
			return playerGuildData.GuildMemberList[index].GuildCareer;
		}
		
		return EGuildCareer.None;
	}
	
	/// <summary>
	/// Any career other than Normal and None passes, so both Boss and SecondBoss count.
	/// </summary>
	public bool IsBossOrSecBoss()
	{
		EGuildCareer myCareer = GetGuildCareer(Singleton<Role>.Inst.roleId);
		if (myCareer == EGuildCareer.Normal || myCareer == EGuildCareer.None)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Same test as IsBossOrSecBoss, except that SecondBoss is also excluded.
	/// </summary>
	public bool IsBoss()
	{
		EGuildCareer myCareer = GetGuildCareer(Singleton<Role>.Inst.roleId);
		if (myCareer == EGuildCareer.Normal || myCareer == EGuildCareer.None || myCareer == EGuildCareer.SecondBoss)
		{
			return false;
		}
		return true;
	}
	
	public bool IsNormal(uint roleID)
	{
		EGuildCareer otherCareer = GetGuildCareer(roleID);
		if (otherCareer == EGuildCareer.Normal)
		{
			return true;
		}
		return false;
	}
	
	public bool IsSecBoss(uint roleID)
	{
		EGuildCareer otherCareer = GetGuildCareer(roleID);
		if (otherCareer == EGuildCareer.SecondBoss)
		{
			return true;
		}
		return false;
	}
	
	public bool IsBoss(uint roleID)
	{
		EGuildCareer otherCareer = GetGuildCareer(roleID);
		if (otherCareer == EGuildCareer.Boss)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true (full) when the guild level has no organizeData row. For example, with
	/// GuildMemberNum 30, 29 members gives false and 30 members gives true.
	/// </summary>
	public bool ExcessMemberLimit()
	{
		bool excess = true;
		
		if (!Singleton<Data>.Inst.organizeData.ContainsKey(playerGuildData.GuildLv))
		{
			return excess;
		}
		
		if (playerGuildData.GuildMemberList.Count < Singleton<Data>.Inst.organizeData[playerGuildData.GuildLv].GuildMemberNum)
		{
			excess = false;
		}
		
		return excess;
	}
	
	/// <summary>
	/// Same pattern as ExcessMemberLimit, but counts second bosses against GuildSecBossNum. A level
	/// with no row also counts as full.
	/// </summary>
	public bool ExcessSecBossLimit()
	{
		bool excess = true;
		
		if (!Singleton<Data>.Inst.organizeData.ContainsKey(playerGuildData.GuildLv))
		{
			return excess;
		}
		
		if (GetSecBossCount() < Singleton<Data>.Inst.organizeData[playerGuildData.GuildLv].GuildSecBossNum)
		{
			excess = false;
		}
		
		return excess;
	}
	
	private byte GetSecBossCount ()
	{
		byte secBossCount = 0;
		
		for (int i = 0; i < playerGuildData.GuildMemberList.Count; i++)
		{
			if (playerGuildData.GuildMemberList[i].GuildCareer == EGuildCareer.SecondBoss)
			{
				secBossCount++;
			}
		}
		
		return secBossCount;
	}
	
	/// <summary>
	/// Reads the full guild record in wire order. The count fields GuildMember and RunAnnceNum
	/// drive the loops that follow. The record is built in a local object and only swapped in at
	/// the end, so the stored data is never half-filled.
	/// </summary>
	public void GetPlayerGuildInfo(Packet packet)
	{
		PlayerGuildInfo playerGuildData = new PlayerGuildInfo();
		
		playerGuildData.GuildId = packet.Get<uint>(0);
		playerGuildData.GuildName = packet.Get<string>(string.Empty);
		playerGuildData.GuildLv = packet.Get<ushort>(0);
		playerGuildData.GuildDevelope = packet.Get<uint>(0);
		playerGuildData.GuildMoney = packet.Get<uint>(0);
		playerGuildData.GuildContribute = packet.Get<uint>(0);
		playerGuildData.GuildAnnce = packet.Get<string>(string.Empty);
		playerGuildData.GuildShortInfo = packet.Get<string>(string.Empty);
		
		playerGuildData.GuildMember = packet.Get<ushort>(0);
		for (int i = 0; i < playerGuildData.GuildMember; i++)
		{
			GuildMemberData memberData = new GuildMemberData();
			
			memberData.Index = packet.Get<byte>(0);
			// Members whose career is absent default to Normal.
			memberData.GuildCareer = packet.Get<EGuildCareer>(EGuildCareer.Normal);
			memberData.FriendData = packet.Get<FriendSaveData>(new FriendSaveData());
			memberData.CountContribute = packet.Get<uint>(0);
			
			playerGuildData.GuildMemberList.Add(memberData);
		}
		
		playerGuildData.RunAnnceNum = packet.Get<byte>(0);
		for (int i = 0; i < playerGuildData.RunAnnceNum; i++)
		{
			RunAnnceData runData = new RunAnnceData();
			
			runData.PlayerName = packet.Get<string>(string.Empty);
			runData.StrNo = packet.Get<uint>(0);
			runData.Value = packet.Get<uint>(0);
			
			playerGuildData.GuildRunAnnceList.Add(runData);
		}
		playerGuildData.NeedChangeGuildName = packet.Get<bool>(false);
		
		this.playerGuildData = playerGuildData;
		
		// Members are kept sorted so that lists built from GuildMemberList show the ranking order.
		SortGuildMember();
	}
	
	/// <summary>
	/// Sorts by career in ascending enum order. Within a career, online members come first (true
	/// before false), then higher level, then higher CountContribute. For example, two online
	/// level-40 members with 500 and 800 contribution come out as 800, then 500.
	/// </summary>
	public void SortGuildMember()
	{
		playerGuildData.GuildMemberList.Sort((GuildMemberData a, GuildMemberData b)=>
		{
			if (a.GuildCareer == b.GuildCareer)
			{
				if (a.FriendData.isOnline == b.FriendData.isOnline)
				{
					if (a.FriendData.level == b.FriendData.level)
					{
						return b.CountContribute.CompareTo(a.CountContribute);
					}
					return b.FriendData.level.CompareTo(a.FriendData.level);
				}
				return b.FriendData.isOnline.CompareTo(a.FriendData.isOnline);
			}
			return a.GuildCareer.CompareTo(b.GuildCareer);
		});	
	}
	
	/// <summary>
	/// Walks down from currentSkillLv to find the highest level the guild level allows. Level i+1
	/// needs learnFormula(i) for i greater than 0, and level 1 needs learnLv. Returns true if any
	/// higher level was refused. For example, with currentSkillLv 3, where formula(2) exceeds
	/// GuildLv but formula(1) does not, the result is canUseSkillMaxLv 2 and true. A level of 0 or
	/// less returns false with a cap of 0.
	/// </summary>
	public bool IsExcessCurrentMaxGuildSkillLv (SkillData skillData, int currentSkillLv, out int canUseSkillMaxLv)
	{
		bool excess = false;
		canUseSkillMaxLv = 0;
		
		if (currentSkillLv <= 0)
		{
			return excess;
		}
		
		for (int i = currentSkillLv - 1; i >= 0; i--)
		{
			int playerLvRequest = Function.GetFormulaResult(skillData.learnFormula, new int[] { i });
			
			// Level 1 is checked against the skill's fixed learnLv instead of the formula result.
			if (i == 0)
			{
				if (playerGuildData.GuildLv < skillData.learnLv)
				{
					excess = true;
				}
				else
				{
					canUseSkillMaxLv = i + 1;
				}
			}
			else
			{
				if (playerGuildData.GuildLv < playerLvRequest)
				{
					excess = true;
				}
				else
				{
					canUseSkillMaxLv = i + 1;
					// Stops at the first allowed level. Lower levels are then allowed as well, so
					// there is no need to check them.
					break;
				}		
			}
		}
		
		return excess;
	}
	
	/// <summary>
	/// Coroutine, so it must be run through StartCoroutine. It shows a message and calls
	/// failCallback when location is disabled, still initializing after about 20 one-second waits,
	/// or failed. Otherwise it passes the last reading to callback.
	/// </summary>
	public IEnumerator GetGps (gpsFinish callback, gpsFinish failCallback)
	{
		if (!Input.location.isEnabledByUser)
		{
			UIs.AddCenterMessage(Text.Get(50005));
			if (failCallback != null)
			{
				failCallback(new LocationInfo());
			}
			yield break;
		}
		Input.location.Start();
		
		// Upper bound on the number of one-second polls while the service initializes.
		int maxWait = 20;
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
        	yield return new WaitForSeconds(1);
        	maxWait--;
        }
		
		if (maxWait < 1)
        {
        	UIs.AddCenterMessage(Text.Get(50994));
			if (failCallback != null)
			{
				failCallback(new LocationInfo());
			}
			yield break;
        }
		
		if (Input.location.status == LocationServiceStatus.Failed)
		{
			UIs.AddCenterMessage(Text.Get(50995));
			if (failCallback != null)
			{
				failCallback(new LocationInfo());
			}
			yield break;
		}
		
		LocationInfo currentGPSPosition = Input.location.lastData;
		// Stopped right after one reading, so the location service stays on only for a single fix.
		Input.location.Stop();
		
		if (callback != null)
		{
			callback(currentGPSPosition);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Turns longitude and latitude into thousandths of a degree, truncated to int. It then takes
	/// the straight-line distance to the origin in those units and multiplies it by 100. For
	/// example, a player at (121.5, 25.0) becomes (121500, 25000). With an origin of (121497,
	/// 24996), dx is 3 and dy is 4, the distance is 5, and the result is 500.
	/// </summary>
	public double GetGpsDistance (LocationInfo currentGPSPosition, int orginX, int orginY)
	{
		double distance = 0;
		int playerDataX = (int)(currentGPSPosition.longitude * 1000);
		int playerDataY = (int)(currentGPSPosition.latitude * 1000);
		
		double distX = Math.Pow((double)(orginX - playerDataX), 2);
		double distY = Math.Pow((double)(orginY - playerDataY), 2);
		distance = Math.Sqrt(distX + distY);
		return distance * 100;
	}

	/// <summary>
	/// The first byte selects which single field follows. A kind outside 1 to 11 reads nothing
	/// more. The guild window is refreshed after every kind.
	/// </summary>
	public void UpdatePlayerGuildInfo(Packet packet)
	{
		byte updateKind = packet.Get<byte>(0);
		switch (updateKind)
		{
		case 1:
			playerGuildData.GuildId = packet.Get<uint>(0);
			playerGuildData.GuildName = packet.Get<string>(string.Empty);
			// A change of ID or name can change haveGuild, so the skill bonuses are summed again.
			UpdateAddAttribute();

		break;
		case 2:
			// Guild level caps the guild skill levels, so the bonuses are recomputed. The red dots
			// that depend on guild level are also updated.
			playerGuildData.GuildLv = packet.Get<ushort>(0);
				UpdateAddAttribute();
				Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Activity);
				Singleton<Role>.Inst.UpdateRedDot(EUIFunction.TreasureYang);
				Singleton<Role>.Inst.UpdateRedDot(EUIFunction.BattleShip);
		break;
		case 3:
			playerGuildData.GuildDevelope = packet.Get<uint>(0);
		break;
		case 4:
			playerGuildData.GuildMoney = packet.Get<uint>(0);
		break;
		case 5:
			playerGuildData.GuildContribute = packet.Get<uint>(0);
			// A new contribution value is pushed into the activity and exchange windows, but only
			// while they are visible.
			UIActivity uiActivity = UIs.GetUI<UIActivity>();
			if (uiActivity && uiActivity.isVisible)
			{
				uiActivity.UpdateInfo();
			}
			UIExchange uiExchange = UIs.GetUI<UIExchange>();
			if (uiExchange && uiExchange.isVisible)
			{
				uiExchange.UpdateUI(false, false);
			}
		break;
		case 6:
			playerGuildData.GuildAnnce = packet.Get<string>(string.Empty);
		break;
		case 7:
			playerGuildData.GuildShortInfo = packet.Get<string>(string.Empty);
		break;	
		case 8:
			// Same member layout as in GetPlayerGuildInfo. The list is built aside and then
			// swapped in and re-sorted.
			List<GuildMemberData> tempMemberList = new List<GuildMemberData>();
			
			ushort tempGuildMember = packet.Get<ushort>(0);
			Singleton<Guild>.Inst.playerGuildData.GuildMember = tempGuildMember;
			for (int i = 0; i < tempGuildMember; i++)
			{
				GuildMemberData memberData = new GuildMemberData();
				
				memberData.Index = packet.Get<byte>(0);
				memberData.GuildCareer = packet.Get<EGuildCareer>(EGuildCareer.Normal);
				memberData.FriendData = packet.Get<FriendSaveData>(new FriendSaveData());
				memberData.CountContribute = packet.Get<uint>(0);
				
				tempMemberList.Add(memberData);
			}
			playerGuildData.GuildMemberList = tempMemberList;
			SortGuildMember();
		break;
		case 9:
			List<RunAnnceData> tempRunDataList = new List<RunAnnceData>();
			byte tempRunAnce = packet.Get<byte>(0);
			for (int i = 0; i < tempRunAnce; i++)
			{
				RunAnnceData runData = new RunAnnceData();
				
				runData.PlayerName = packet.Get<string>(string.Empty);
				runData.StrNo = packet.Get<uint>(0);
				runData.Value = packet.Get<uint>(0);
				
				tempRunDataList.Add(runData);
			}
			playerGuildData.GuildRunAnnceList = tempRunDataList;
		break;
		case 10:
			// The player's own contribution. If the player is not in the member list, the value is
			// left unread in the packet.
			bool isHaveData = IsPlayerGuildHaveMember(Singleton<Role>.Inst.roleId);
			if (isHaveData)
			{
				int memberIndex = GetPlayerGuildMemberIndex(Singleton<Role>.Inst.roleId);
				playerGuildData.GuildMemberList[memberIndex].CountContribute = packet.Get<uint>(0);
			}
		break;
		case 11:
			playerGuildData.NeedChangeGuildName = packet.Get<bool>(false);
		break;
		}
		UIGuild ui = UIs.GetUI<UIGuild>();
		if (ui)
		{
			ui.RefreshGuildInfo();
		}
	}
	
	/// <summary>
	/// Object initializers run in written order, so the property order here is the wire order.
	/// </summary>
	public SeverGuildData ReciveSeverGuildData(Packet packet)
	{
		SeverGuildData applyData = new SeverGuildData {
			Index = packet.Get<ushort>(0),
			GuildID = packet.Get<uint>(0),
			GuildName = packet.Get<string>(string.Empty),
			GuildLv = packet.Get<ushort>(0),
			BossName = packet.Get<string>(string.Empty),
			MemberNum = packet.Get<byte>(0),
			ShortInfo = packet.Get<string>(string.Empty)
		};
		
		return applyData;
	}
	
	/// <summary>
	/// The operation byte and a ushort index are read first for both operations. Removal matches on
	/// the entry's Index, while an add reads a full record and is skipped when its GuildID is
	/// already listed.
	/// </summary>
	public void UpadtaeApplyList(Packet packet)
	{
		byte operation = packet.Get<byte>(0);
		ushort idx = packet.Get<ushort>(0);
		switch(operation)
		{
		case 0: // remove;
			if (IsApplyListHaveIndex(idx))
			{
				int removeIndex = GetApplyListIndex(idx);
				severGuildList.RemoveAt(removeIndex);		
			}
		break;
		case 1: // add;
			SeverGuildData data = ReciveSeverGuildData(packet);
			if (!IsSeverGuildListHaveData(data.GuildID))
			{
				Singleton<Guild>.Inst.severGuildList.Add(data);
			}
		break;
		}
		
		UpdateGuildInfoUI();
	}
	
	/// <summary>
	/// Splits severGuildList into guilds the player applied to and the rest, sorts each part by
	/// level and then member count (both descending), and joins them with the applied part first.
	/// For example, applied guilds at levels 3 and 5 come before an unapplied level 9 guild, as 5,
	/// 3, 9.
	/// </summary>
	public void SortSeverGuildList()
	{
		List<SeverGuildData> tempList = new List<SeverGuildData>();
		List<SeverGuildData> haveSort = new List<SeverGuildData>();
		for (int i = 0; i < haveApplyGuildID.Count; i++)
		{
			if (IsSeverGuildListHaveData(haveApplyGuildID[i]))
			{
				int _index = GetSeverGuildListDataIndex(haveApplyGuildID[i]);
				SeverGuildData tempData = severGuildList[_index];
				severGuildList.RemoveAt(_index);
				haveSort.Add(tempData);
			}
		}
		//sort have apply;
		haveSort.Sort((SeverGuildData a, SeverGuildData b)=>
		{
			if (a.GuildLv == b.GuildLv)
			{
				return b.MemberNum.CompareTo(a.MemberNum);
			}
			return b.GuildLv.CompareTo(a.GuildLv);
		});	
		
		//sort noApply;
		severGuildList.Sort((SeverGuildData a, SeverGuildData b)=>
		{
			if (a.GuildLv == b.GuildLv)
			{
				return b.MemberNum.CompareTo(a.MemberNum);
			}
			return b.GuildLv.CompareTo(a.GuildLv);
		});	
		
		for (int i = 0; i < haveSort.Count; i++)
		{
			tempList.Add(haveSort[i]);
		}
		
		for (int i = 0; i < severGuildList.Count; i++)
		{
			tempList.Add(severGuildList[i]);
		}
		
		severGuildList = tempList;
	}
	
	/// <summary>
	/// Same remove/add scheme as UpadtaeApplyList, with a byte index. An add stores that index on
	/// the entry and is skipped when the applicant's roleId is already listed.
	/// </summary>
	public void UpadtaeCheckApplyList(Packet packet)
	{
		byte operation = packet.Get<byte>(0);
		byte idx = packet.Get<byte>(0);
		switch(operation)
		{
		case 0: // remove;
			if (IsCheckApplyListHaveIndex(idx))
			{
				int removeIndex = GetCheckApplyListIndex(idx);
				guildCheckApplyList.RemoveAt(removeIndex);		
			}
		break;
		case 1: // add;
			GuildCheckApplyData data = new GuildCheckApplyData();
			data.Index = idx;
			data.FriendData = packet.Get<FriendSaveData>(new FriendSaveData());
			if (!IsCheckApplyListHaveData(data.FriendData.roleId))
			{
				Singleton<Guild>.Inst.guildCheckApplyList.Add(data);
			}
		break;
		}
		
		UpdateGuildInfoUI();
	}
	
	/// <summary>
	/// The coordinates are present only when IsInLocation is true, so reading them conditionally
	/// keeps the following fields aligned. CD is stored as server time plus the seconds sent.
	/// </summary>
	public void GetLocationActivity(Packet packet)
	{
		location.IsInLocation = packet.Get<bool>(false);
		if (location.IsInLocation)
		{
			location.LocationX = packet.Get<int>(0);
			location.LocationY = packet.Get<int>(0);
		}
		
		location.Self = packet.Get<ushort>(0);
		location.Guild = packet.Get<uint>(0);
		// Converting to an absolute time lets the red-dot checks compare it with the server time
		// without tracking a countdown.
		location.CD = Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>(0));
		location.OpenName = packet.Get<string>(string.Empty);
	}
	
	public void GetFireActivity (Packet packet)
	{
		fireActivity.TodayIsUse = packet.Get<bool>(false);
		fireActivity.TodayIsWorship = packet.Get<bool>(false);
		fireActivity.CD = Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>(0));
		fireActivity.OpenName = packet.Get<string>(string.Empty);
	}
	
	/// <summary>
	/// Closes the confirmation box whatever result it reports.
	/// </summary>
	private void MoneyActivityCallback (UICheckBox.ECheckResult result, object param)
	{
		UIs.CloseUI<UICheckBox>();
	}

	public bool IsApplyListHaveIndex(ushort idx)
	{
		int index = GetApplyListIndex(idx);
		if (index >= 0)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns the position of the first entry with this Index, or -1 when there is none. The other
	/// Get…Index helpers below work the same way on their own key.
	/// </summary>
	public int GetApplyListIndex(ushort idx)
	{
		int index = -1;
		index = severGuildList.FindIndex((SeverGuildData applyData) => { return applyData.Index == idx; });
		return index;
	}
	
	public bool IsSeverGuildListHaveData(uint guildID)
	{
		int index = GetSeverGuildListDataIndex(guildID);
		if (index >= 0)
		{
			return true;
		}
		return false;
	}
	public int GetSeverGuildListDataIndex(uint guildID)
	{
		int index = -1;
		index = severGuildList.FindIndex((SeverGuildData applyData) => { return applyData.GuildID == guildID; });
		return index;
	}
	
	public bool IsCheckApplyListHaveIndex(byte idx)
	{
		int index = GetCheckApplyListIndex(idx);
		if (index >= 0)
		{
			return true;
		}
		return false;
	}
	public int GetCheckApplyListIndex(byte idx)
	{
		int index = -1;
		index = guildCheckApplyList.FindIndex((GuildCheckApplyData checkApplyData) => { return checkApplyData.Index == idx; });
		return index;
	}
	
	public bool IsCheckApplyListHaveData(uint roleID)
	{
		int index = GetCheckApplyListDataIndex(roleID);
		if (index >= 0)
		{
			return true;
		}
		return false;
	}
	
	public int GetCheckApplyListDataIndex(uint roleID)
	{
		int index = -1;
		index = guildCheckApplyList.FindIndex((GuildCheckApplyData checkApplyData) => { return checkApplyData.FriendData.roleId == roleID; });
		return index;
	}
	
	public bool IsPlayerGuildHaveMember(uint roleID)
	{
		int index = GetPlayerGuildMemberIndex(roleID);
		if (index >= 0)
		{
			return true;
		}
		return false;
	}
	
	public int GetPlayerGuildMemberIndex(uint roleID)
	{
		int index = -1;
		index = playerGuildData.GuildMemberList.FindIndex((GuildMemberData memberData) => { return memberData.FriendData.roleId == roleID; });
		return index;
	}
	
	/// <summary>
	/// Swapping in an empty record makes haveGuild false and empties the member list.
	/// </summary>
	public void ClearPlayerGuildData()
	{
		PlayerGuildInfo tempData = new PlayerGuildInfo();
		
		playerGuildData = tempData;
	}
	
	/// <summary>
	/// Calls UpdateGuildInfoUI on an open guild window. RefreshGuildInfoUI below calls
	/// RefreshGuildInfo instead.
	/// </summary>
	public void UpdateGuildInfoUI()
	{
		UIGuild ui = UIs.GetUI<UIGuild>();
		if (ui)
		{
			ui.UpdateGuildInfoUI();
		}
	}
	
	public void RefreshGuildInfoUI()
	{
		UIGuild ui = UIs.GetUI<UIGuild>();
		if (ui)
		{
			ui.RefreshGuildInfo();
		}
	}
	
	public void SendGetGuildInfo()
	{
		ClientSocket.Send(21, 0);
	}
	
	public void GetSeverGuildList()
	{
		ClientSocket.Send(21, 21);
	}
	
	/// <summary>
	/// The request is only sent when the player is a boss or second boss.
	/// </summary>
	public void SendGetApplyCheckList()
	{
		if (!IsBossOrSecBoss())
		{
			return;
		}
		
		ClientSocket.Send(21, 22);
	}
	
	/// <summary>
	/// Puts the new message at the front and keeps at most 20. For example, with 20 stored, the
	/// insert makes 21 and the oldest (last) entry is dropped.
	/// </summary>
	public void ReciveSendMessaggeSucess(Packet packet)
	{
		GuildMessageBoardData data = ReciveOneMessaggeBoardData(packet);
		
		if (messageBoardData.Count >= 20)
		{
			messageBoardData.Insert(0, data);
			messageBoardData.RemoveAt(messageBoardData.Count - 1);
		}
		else
		{
			messageBoardData.Insert(0, data);
		}
	}
	
	public void SendGetMessaggeBoard()
	{
		ClientSocket.Send(21, 34);
	}
	
	/// <summary>
	/// Replaces the whole board with the entries in the packet, then tells an open guild window to
	/// redraw its message list.
	/// </summary>
	public void ReciveMessaggeBoardData(Packet packet)
	{
		byte boardNum = packet.Get<byte>(0);
		messageBoardData.Clear();
		for (int i = 0; i < boardNum; i++)
		{
			GuildMessageBoardData data = ReciveOneMessaggeBoardData(packet);
			messageBoardData.Add(data);
		}
		
		UIGuild ui = UIs.GetUI<UIGuild>();
		if (ui)
		{
			ui.messageItemController.UpdateTo();
		}
	}
	
	/// <summary>
	/// The text is passed through ParseDirtyWord before it is stored. Fields are read in
	/// initializer order: roleId, name, content, time.
	/// </summary>
	private GuildMessageBoardData ReciveOneMessaggeBoardData(Packet packet)
	{
		return new GuildMessageBoardData() {
				roleId = packet.Get<uint>(0),
				name = packet.Get<string>(string.Empty),
				content = Text.ParseDirtyWord(packet.Get<string>(string.Empty)),
				time = packet.Get<double>(0)
		};
	}
	
	public void SendGetLocationActivity()
	{
		ClientSocket.Send(21, 51);
	}
	
	/// <summary>
	/// Queries the mall entry used by the fire activity along with the activity data itself.
	/// </summary>
	public void SendGetFireActivity()
	{
		Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.GuildFireActivityUse }, null);
		ClientSocket.Send(21, 59);
	}
	
	public void SendGetRobHorseCarData()
	{
		Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.UpdateHourseCarProtectPeople }, null);
		ushort activityID = Singleton<Activity>.Inst.GetActivityId(EActivity.GuildRobTransport);
		// sendPacket is a shared buffer, so it is cleared first to keep earlier contents out of
		// this request.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(activityID);
		ClientSocket.Send(20, 2, ClientSocket.sendPacket);
	}
	
	public void SendUpdateRobHorseCar()
	{
		ClientSocket.Send(21, 64);
	}
	
	/// <summary>
	/// leftRobCount is set before the result is checked. Only result 1 replaces the horse car list.
	/// Any other result is logged and leaves the list as it was. The rob transport window is
	/// redrawn in both cases.
	/// </summary>
	public void ReciveRobHorseCarData(byte leftTimes, Packet packet)
	{
		leftRobCount = leftTimes;
		byte result = packet.Get<byte>(0);
		switch(result)
		{
			case 1:
				byte dataNum = packet.Get<byte>(0);
				robHourseCarData.Clear();
				for (int i = 0; i < dataNum; i++)
				{
					GuildHourseCarData guildData = new GuildHourseCarData();
					guildData.index = packet.Get<byte>(0);
					guildData.guildId = packet.Get<uint>(0);
					guildData.guildName = packet.Get<string>(string.Empty);
					guildData.guildLv = packet.Get<ushort>(0);
					guildData.hourseCarColor = packet.Get<byte>(0);
					guildData.isRob = packet.Get<bool>(false);

					// The team info is read through ref packet, so the next horse car starts right
					// after it.
					guildData.protectPeopleData = Function.RecivePlayerTeamInfo(ref packet);
				
					robHourseCarData.Add(guildData);
				}
				break;
			default:
				D.Log(result);
				break;
		}
		
		UIGuildActivity_RobTransport ui = UIs.GetUI<UIGuildActivity_RobTransport>();
		if (ui)
		{
			ui.UpdateHourseCar();
		}
	}
	
	/// <summary>
	/// First pass, for kinds 1 and 2: finds the stored horse car whose index field matches. If none
	/// matches, it returns without reading further or redrawing. Second pass: applies the change.
	/// Kind 3 only updates leftRobCount.
	/// </summary>
	public void ReciveUpdateRobHorseCar(Packet packet)
	{
		byte kind = packet.Get<byte>(0);
		int useIndex = 0;
		switch(kind)
		{
			case 1: // update hourse protect people;
			case 2: // update is rob;
				byte _index = packet.Get<byte>(0);
				bool isFind = false;
				for (int i = 0; i < robHourseCarData.Count; i++)
				{
					if (_index == robHourseCarData[i].index)
					{
						isFind = true;
						useIndex = i;
						break;
					}
				}
				if (!isFind)
				{
					return;
				}
			break;
		}
		
		switch(kind)
		{
			case 1:
				robHourseCarData[useIndex].protectPeopleData = Function.RecivePlayerTeamInfo(ref packet);
			break;
			case 2:
				robHourseCarData[useIndex].isRob = packet.Get<bool>(false);
			break;
			case 3:
				leftRobCount = packet.Get<byte>(0);
			break;
		}
		
		UIGuildActivity_RobTransport ui = UIs.GetUI<UIGuildActivity_RobTransport>();
		if (ui)
		{
			ui.UpdateHourseCar();
		}
	}
	
	public void SendGetRobHistoryData()
	{
		ClientSocket.Send(21, 65);
	}
	
	public void ReciveRobHistoryData(Packet packet)
	{
		byte dataNum = packet.Get<byte>(0);
		robHistoryData.Clear();
		for (int i = 0; i < dataNum; i++)
		{
			RobTransportHistoryData historyData = new RobTransportHistoryData();
			
			historyData.result = packet.Get<byte>(0);
			historyData.guildName = packet.Get<string>(string.Empty);
			historyData.guildLv = packet.Get<ushort>(0);
			
			historyData.playerName = packet.Get<string>(string.Empty);
			historyData.playerScore = packet.Get<uint>(0);

			robHistoryData.Add(historyData);
		}
		
		UIGuildActivity_RobTransport ui = UIs.GetUI<UIGuildActivity_RobTransport>();
		if (ui)
		{
			ui.UpdateHistoryRecord();
		}
	}
	
	/// <summary>
	/// On a miss, the out value is a fresh GuildHourseCarData rather than null.
	/// </summary>
	public bool TryGetRobHourseCarData(int dataIndex, out GuildHourseCarData hourseCarData)
	{
		hourseCarData = new GuildHourseCarData();
		
		if (dataIndex < 0 || dataIndex >= robHourseCarData.Count)
		{
			return false;
		}
		
		hourseCarData = robHourseCarData[dataIndex];
		
		return true;
	}
	
	/// <summary>
	/// An index out of range gives the plain text colour. A robbed car always gets the robbed
	/// colour, before its colour code is looked at. Codes 1 to 3 pick the matching colour and
	/// anything else falls back to white text.
	/// </summary>
	public Color GetRobHourseCarColor(int datIndex)
	{
		GuildHourseCarData carData;
		if (!Singleton<Guild>.Inst.TryGetRobHourseCarData(datIndex, out carData))
		{
			return Consts.Unity_Color_TextWhite;
		}
		
		if (carData.isRob)
		{
			return Consts.Unity_Color_TagNotChoose;
		}
		
		switch(carData.hourseCarColor)
		{
			case 1:
				return Consts.Unity_Color_Gold;
			case 2:
				return Consts.Unity_Color_Sliver;
			case 3:
				return Consts.Unity_Color_Coppery;
			default:
				return Consts.Unity_Color_TextWhite;
		}

	}
	
	/// <summary>
	/// Returns the first config row with this id. On a miss it returns false with a fresh default
	/// object.
	/// </summary>
	public bool TryGetGuildActivityRewardData(byte id, out GuildActivityRewardData activityRewardData)
	{
		bool isGet = false;
		
		activityRewardData = new GuildActivityRewardData();
		
		foreach (var data in Singleton<Data>.Inst.guildActivityRewardData)
		{
			if (data.id == id)
			{
				isGet = true;
				activityRewardData = data;
				break;
			}
		}
		
		return isGet;
	}
	
	/// <summary>
	/// Keeps the rows that match both kinds and whose isOpen() is true, in config order.
	/// </summary>
	public List<GuildActivityRewardData> GetGuildActivityReward (EGuildActivityRewardKind rewardKind, EGuildActivityRewardConditionKind conditionKind)
	{
		List<GuildActivityRewardData> tempData = new List<GuildActivityRewardData>();
		
		foreach (var data in Singleton<Data>.Inst.guildActivityRewardData)
		{
			if (data.activityRewardKind == rewardKind && data.isOpen() && data.conditionKind == conditionKind)
			{
				tempData.Add(data);
			}
		}
		
		return tempData;
	}
	
	public void OpenActivity (EGuildActivityTabKind activityTab)
	{
		UIGuild ui = UIs.GetUI<UIGuild>();
		
		if (ui)
		{
			ui.OpenActivityTab(activityTab);
		}
	}
	
	/// <summary>
	/// Checks in order and stops at the first hit: no guild, unread board, pending applications,
	/// money activity, location activity, fire activity. Last comes the donate check, which needs
	/// the guild window to be open.
	/// </summary>
	public bool HaveRedDot ()
	{
		if (!haveGuild)
		{
			return false;
		}
		
		if (!isMessageBoardLook)
		{
			return true;
		}
		
		if (HaveRedDotApply())
		{
			return true;
		}
		
		if (HaveRedDotMoneyActivity())
		{
			return true;
		}
		
		if (HaveRedDotLocationActivity())
		{
			return true;
		}
		
		if (HaveRedDotFireActivity())
		{
			return true;
		}
		
		UIGuild ui = UIs.GetUI<UIGuild>();
		
		if (ui
			&& ui.isNeedDonateGuildMoney())
		{
			return true;
		}
		
		return false;
	}
	
	public bool HaveRedDotApply()
	{
		if (guildCheckApplyList.Count > 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Sets isMoneyActivityLook to false as a side effect once the cooldown has passed and
	/// donations remain. Later calls then return true at the first test until the flag is set back
	/// to true. For example, with buschMaxNum 3, moneyDonateCount 2 and the CD in the past, it
	/// returns true.
	/// </summary>
	public bool HaveRedDotMoneyActivity()
	{
		if (!isMoneyActivityLook)
		{
			return true;
		}
		
		OrganizeData guildData;
		if (!Singleton<Data>.Inst.organizeData.TryGetValue(playerGuildData.GuildLv, out guildData))
		{
			return false;
		}
		
		if (moneyActivityCD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds < 0 && moneyDonateCount < guildData.buschMaxNum)
		{
			isMoneyActivityLook = false;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Besides the location flags, the rob transport count and history also feed this red dot.
	/// </summary>
	public bool HaveRedDotLocationActivity()
	{
		if (!isSelfLocationLook)
		{
			return true;
		}
		
		// Lights only while the cooldown still lies ahead of server time and the activity has not
		// been viewed.
		if (location.CD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0 && !isLocationLook)
		{
			return true;
		}
		
		if (HaveRedDotRobCount())
		{
			return true;
		}
		
		if (HaveRedDotRobHistory())
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True only while the rob transport activity is within its time window and attempts remain. A
	/// missing activity row gives false.
	/// </summary>
	public bool HaveRedDotRobCount()
	{
		ushort activityID = Singleton<Activity>.Inst.GetActivityId(EActivity.GuildRobTransport);
		
		ActivityData data;
		
		if (!Singleton<Data>.Inst.activityData.TryGetValue(activityID, out data))
		{
			return false;
		}
		
		if (data.CheckInTime(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime) 
			&& leftRobCount > 0)
		{
			return true;
		}
		
		return false;
	}
	
	public bool HaveRedDotRobHistory()
	{
		ushort activityID = Singleton<Activity>.Inst.GetActivityId(EActivity.GuildRobTransport);
		ActivityData data;
		
		if (!Singleton<Data>.Inst.activityData.TryGetValue(activityID, out data))
		{
			return false;
		}
		
		if (data.CheckInTime(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime)
			&& !isRobHistoryDataLook)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Asks Activity to evaluate the red dot for the rob transport activity ID.
	/// </summary>
	public void UpdateRobTransportActivityCount()
	{
		ushort activityID = Singleton<Activity>.Inst.GetActivityId(EActivity.GuildRobTransport);
		Singleton<Activity>.Inst.HaveRedDot(activityID);		
	}
	
	public bool HaveRedDotFireActivity()
	{
		if (fireActivity.CD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0 && !isFireLook)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True when any config row names this activity, with no guild-level test. The tab check below
	/// also requires GuildLv to be at least openLv.
	/// </summary>
	public bool GuildActivityIsOpen(EGuildActivity guildActivity)
	{
		bool returnValue = false;
		for (int i = 0; i < Singleton<Data>.Inst.guildActivityData.Length; i++)
		{
			if (Singleton<Data>.Inst.guildActivityData[i].activity == guildActivity)
			{
				returnValue = true;
				break;
			}
		}
		return returnValue;
	}
	
	public bool GuildActivityTabIsOpen(EGuildActivityTabKind guildActivityTab)
	{
		bool returnValue = false;
		for (int i = 0; i < Singleton<Data>.Inst.guildActivityData.Length; i++)
		{
			if (Singleton<Data>.Inst.guildActivityData[i].tabKind == guildActivityTab
				&&	playerGuildData.GuildLv >= Singleton<Data>.Inst.guildActivityData[i].openLv)
			{
				returnValue = true;
				break;
			}
		}
		return returnValue;
	}
	
	/// <summary>
	/// Rebuilds addAttribute from scratch. When the player has a guild, it sums the attribute
	/// bonuses of every kind-2 skill in guildSkillID. Each skill uses the player's learned level, 0
	/// if not learned, capped by IsExcessCurrentMaxGuildSkillLv. The fight point is updated in
	/// every case, with its flag set to !isLogin.
	/// </summary>
	public void UpdateAddAttribute(bool isLogin = false)
	{
		addAttribute.Clear();
		
		if (haveGuild)
		{
			UIGuild ui = UIs.GetUI<UIGuild>();
			if(ui != null)
				ui.InitGuildSkillData();

			for (int i = 0; i < guildSkillID.Count; i++)
			{
				ushort id = guildSkillID[i];
				SkillData skillData;
				if (!Singleton<Data>.Inst.skillData.TryGetValue(id, out skillData))
				{
					continue;
				}
				
				// Only kind 2 skills add to the guild bonuses. The rest are skipped.
				if (skillData.kind != 2)
				{
					continue;
				}
				
				for (int j = 0; j < skillData.statusAdd.Length; j++)
				{
					if (skillData.attributeAdd[j].kind != EAttribute.None)
					{	
						int skillLv = 0;
						if (Singleton<Role>.Inst.skills.ContainsKey(id))
						{
							skillLv = Singleton<Role>.Inst.skills[id];
						}
						
						int tempSkillLv = 0;
			            // The cap replaces the learned level only when a higher level was refused.
			            // For example, level 4 learned with a cap of 2 gives 2.
			            if(IsExcessCurrentMaxGuildSkillLv(skillData, skillLv, out tempSkillLv))
			            {
				            skillLv = tempSkillLv;
				        }
						
						// The bonus formula is evaluated at the capped level.
						int addValue = Function.GetFormulaResult(skillData.attributeAdd[j].value, new int[] { skillLv });
						
						EFightFormulaAttribute addAttri = FightFormula.ConvertGearEffect((byte)skillData.attributeAdd[j].kind);
						
						int attributeAdd = 0;
						// A missing attribute starts at 0, so bonuses from several skills add up.
						// For example, two skills each giving 10 to the same attribute store 20.
						if (!addAttribute.TryGetValue(addAttri, out attributeAdd))
						{
							addAttribute.Add(addAttri, attributeAdd);
						}
						addAttribute[addAttri] = attributeAdd + addValue;
					}
				} 
			}
		}
		
		FightFormula.UpdatePlayerFightPoint(!isLogin);
	}
	
	/// <summary>
	/// Attributes that no guild skill touched return 0.
	/// </summary>
	public int GetAddAttribute (EFightFormulaAttribute attribute)
	{
		return addAttribute.ContainsKey(attribute) ? addAttribute[attribute] : 0;
	}
}

/*
 * Runs the dungeon team screen. It shows a scrolling list of open teams, the player's own party of
 * three and, in a PVP room, an opposing side of three more slots. OnOpenUI stores the activity id
 * and remaining tries through UpdateActivity, which picks the backdrop. UpdateMate and UpdateTeam
 * then read the shared Dungeon, Data and Role singletons to fill the widgets. Most click handlers
 * find the local player's slot by server and role id and send Team, Activity or Rank requests
 * through ClientSocket. None of them edits that state here, so the screen changes only when
 * UpdateMate or UpdateTeam runs again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDungeonTeam : UIController
{
	#region Class
	/// <summary>
	/// Cached widget references for one cell of the team scroll list, so refreshes do not search
	/// the child hierarchy again.
	/// </summary>
	class TeamItem
	{
		/// <summary>
		/// Background trigger whose triggerInfo holds the row's team id as a uint, which
		/// Team_OnClick reads back.
		/// </summary>
		public UIEventTrigger trigger_Team;
		public UILabel label_DungeonName;
		public UILabel label_LeaderName;
		public UILabel label_Number;
		public UILabel label_Function;
		/// <summary>
		/// Join/leave button. Its triggerInfo also carries the team id, and it is hidden whenever
		/// label_Function ends up empty.
		/// </summary>
		public UIEventTrigger trigger_Function;
		public UISprite sprite_Choose;
	}
	#endregion
	#region Public
	public GameObject assistAnchor;

	// Common
	public UILabel label_TeamScore;
	public UILabel label_DungeonScoreTitle;
	public UILabel label_DungeonScore;
	public UILabel label_DungeonName;
	public UISprite sprite_SwitchStage; 
	public UITexture texture_Dungeon;
	public UITexture[] texture_GearWheel;

	// Mate
	public GameObject mate;
	/// <summary>
	/// The mate arrays are indexed by display row, not by party slot: occupied slots are packed
	/// into the first rows and vacancies fill the rest.
	/// </summary>
	public UISprite[] sprite_MateCareer = new UISprite[3];
	public UISprite[] sprite_MateWeapon = new UISprite[3];
	public UILabel[] label_MateName = new UILabel[3];
	public UILabel[] label_MateScore = new UILabel[3];
	public UISprite[] sprite_MateReady = new UISprite[3];
	public UITexture texture_GuildBG;
	public UISprite[] sprite_ActivityBG;
	public UILabel label_ActivityName;
	public UILabel[] label_Kick = new UILabel[3];
	/// <summary>
	/// triggerInfo of each entry is the real slot index in the mates array, so Kick_OnClick can
	/// address the right member even after packing.
	/// </summary>
	public UIEventTrigger[] eventTrigger_MateKick = new UIEventTrigger[3];
	public UISprite sprite_EnemyInfo;

	// Team
	public GameObject team;
	public UILabel label_NoTeam;
	public UIScrollController scrollController_Team;
	/// <summary>
	/// Sized to match the scroll controller's grid and built in ScrollController_Team_OnInit. It
	/// stays null until the controller has initialized.
	/// </summary>
	TeamItem[,] teamItems;	
	/// <summary>
	/// Team ids taken from Dungeon.teams keys, in dictionary order. A scroll data index maps to a
	/// position in this list.
	/// </summary>
	List<uint> teamList = new List<uint>();
	public UISprite sprite_Ready;
	public UILabel label_Ready;
	public UILabel label_LeftTimes;
	public UISprite sprite_ChatTip;

	// Enemy
	public UISprite[] sprite_EnemyCareer = new UISprite[3];
	public UISprite[] sprite_EnemyWeapon = new UISprite[3];
	public UILabel[] label_EnemyName = new UILabel[3];
	public UILabel[] label_EnemyScore = new UILabel[3];
	public UISprite[] sprite_EnemyReady = new UISprite[3];
	public UILabel[] label_EnemyKick = new UILabel[3];
	/// <summary>
	/// triggerInfo holds the slot index 3 to 5 in the six-slot PVP room array, which lets
	/// Kick_OnClick tell the enemy side apart.
	/// </summary>
	public UIEventTrigger[] eventTrigger_EnemyKick = new UIEventTrigger[3];
	public UISprite sprite_EnemyBG;
	public UILabel label_RoomId;
	public UILabel label_EnemyTeamScore;
	/// <summary>
	/// Six force slots. OnLoadComplete tags each with its own array index, which
	/// SwitchForce_OnClick compares against the local player's slot.
	/// </summary>
	public UIEventTrigger[] eventTrigger_SwitchForce = new UIEventTrigger[6];
	#endregion
	#region Private
	/// <summary>
	/// Activity this screen was opened for. When the id has no entry in Data.activityData, the
	/// screen behaves as a plain dungeon team screen.
	/// </summary>
	ushort activityId;
	/// <summary>
	/// Remaining entries for the activity. TeamFunction_OnClick refuses to join when it is zero.
	/// </summary>
	byte activityLeftTimes;
	#endregion

	#region Callback
	/// <summary>
	/// Called once by the scroll controller with its grid of item objects. It mirrors that grid
	/// into teamItems by finding the named children of each item, so every item prefab must contain
	/// all seven of those children.
	/// </summary>
	void ScrollController_Team_OnInit(GameObject[,] items)
	{
		teamItems = new TeamItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); ++i)
		{
			for (int j = 0; j < items.GetLength(1); ++j)
			{
				teamItems[i,j] = new TeamItem();
				teamItems[i,j].trigger_Team = items[i,j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				teamItems[i,j].label_DungeonName = items[i,j].transform.FindChild("Label_DungeonName").GetComponent<UILabel>();
				teamItems[i,j].label_LeaderName = items[i,j].transform.FindChild("Label_LeaderName").GetComponent<UILabel>();
				teamItems[i,j].label_Number = items[i,j].transform.FindChild("Label_Number").GetComponent<UILabel>();
				teamItems[i,j].label_Function = items[i,j].transform.FindChild("Label_Function").GetComponent<UILabel>();
				teamItems[i,j].trigger_Function = items[i,j].transform.FindChild("Sprite_Function").GetComponent<UIEventTrigger>();
				teamItems[i,j].sprite_Choose = items[i,j].transform.FindChild("Sprite_Choose").GetComponent<UISprite>();

			}
		}
	}		

	/// <summary>
	/// Fills one list cell from teamList[dataIndex]. It reports false when the index is out of
	/// range, the team has left Dungeon.teams since UpdateTeam ran, or the team's stage has no
	/// stage data. Cells are addressed by line and item index, not by data index.
	/// </summary>
	bool ScrollController_Team_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= teamList.Count)
			return false;
		if (!Singleton<Dungeon>.Inst.teams.ContainsKey(teamList[dataIndex]))
			return false;
		TeamInfo ti = Singleton<Dungeon>.Inst.teams[teamList[dataIndex]];
		if (!Singleton<Data>.Inst.stageData.ContainsKey(ti.stageId))
			return false;
		// The uint team id is stored as triggerInfo so the click handlers can recover which team
		// the cell shows.
		teamItems[lineIndex, itemIndex].trigger_Team.triggerInfo = teamList[dataIndex];
		teamItems[lineIndex, itemIndex].label_DungeonName.text = Text.Get(Singleton<Data>.Inst.stageData[ti.stageId].name);
		teamItems[lineIndex, itemIndex].label_LeaderName.text = ti.leaderName;
		teamItems[lineIndex, itemIndex].label_Number.text = string.Format("{0}/{1}", ti.mateCount, ti.mateMax);
		// The function label depends on the player's own team: with no team every row offers one
		// action, in a team only that team's own row offers another, and all other rows get an
		// empty string.
		teamItems[lineIndex, itemIndex].label_Function.text = Singleton<Dungeon>.Inst.currentTeamId == 0 ? Text.Get(656) : 
			(Singleton<Dungeon>.Inst.currentTeamId == teamList[dataIndex] ? Text.Get(657) : string.Empty);
		// An empty label hides the button, so while in a team only the player's own team row has a
		// usable button.
		teamItems[lineIndex, itemIndex].trigger_Function.gameObject.SetActive(!string.IsNullOrEmpty(teamItems[lineIndex, itemIndex].label_Function.text));	
		teamItems[lineIndex, itemIndex].trigger_Function.triggerInfo = teamList[dataIndex];	
		// The selection mark appears only when the player's team id is non-zero and matches this
		// row, so a zero id never marks a row.
		teamItems[lineIndex, itemIndex].sprite_Choose.gameObject.SetActive(Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId != 0 && Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId == teamList[dataIndex]);						
		return true;
	}
	#endregion	
	#region Control
	/// <summary>
	/// Hooks both callbacks before Initialize, so OnInitializeEnd is already set when the
	/// controller builds its items and teamItems exists before any update.
	/// </summary>
	protected override void OnLoadComplete()
	{
		scrollController_Team.OnInitializeEnd = ScrollController_Team_OnInit;
		scrollController_Team.OnItemUpdate = ScrollController_Team_OnUpdate;
		scrollController_Team.Initialize();

		// Gives each force slot its own index, e.g. entry 4 carries triggerInfo 4.
		for (int i = 0; i < eventTrigger_SwitchForce.Length; ++i)
			eventTrigger_SwitchForce[i].triggerInfo = i;
	}

	/// <summary>
	/// Activity and stage state must be set before the list refresh, because UpdateMate reads
	/// activityId and ends by refreshing the scroll list.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// Optional parameters: the first must be a boxed ushort activity id and the second a boxed
		// byte count. Unboxing a boxed int here would throw InvalidCastException. Missing
		// parameters become 0.
		UpdateActivity(paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0, paramList.Length >= 2 ? (byte)paramList[1] : (byte)0); 	
		UpdateMate();
		UpdateTeam();
		base.OnOpenUI(callByPrevius, paramList);
	}

	protected override void OnOpenTweenFinish()
	{
		// Opens the assistant panel at the vertical position of assistAnchor, adding its parent's
		// local y to its own.
		UIs.OpenUI<UIAssistant>(false,  assistAnchor.transform.parent.localPosition.y +  assistAnchor.transform.localPosition.y);
		base.OnOpenTweenFinish();
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		// Closes the assistant opened in OnOpenTweenFinish, so it does not outlive this screen.
		UIs.CloseUI<UIAssistant>();
		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Load callback for the gear wheel texture. A null result leaves every wheel untouched.
	/// Otherwise the texture goes onto this screen's wheels and, if the UIDungeon screen exists,
	/// onto its wheels as well.
	/// </summary>
	void LoadGearWheelEnd(Texture texture, object parameter)
	{
		if (texture == null)
			return;

		for (int i = 0; i < texture_GearWheel.Length; ++i)
			texture_GearWheel[i].mainTexture = texture;

		UIDungeon ui = UIs.GetUI<UIDungeon>();
		if (ui != null)
		{
			for (int i = 0; i < ui.texture_GearWheel.Length; ++i)
				ui.texture_GearWheel[i].mainTexture = texture;
		}
	}

	/// <summary>
	/// Stores the activity, resets every activity-only widget to hidden with the team list shown,
	/// then turns on what the activity kind needs. An unknown id shows the gear wheels instead of
	/// activity backgrounds.
	/// </summary>
	public void UpdateActivity(ushort activityId, byte leftTimes)
	{
		this.activityId = activityId;
		this.activityLeftTimes = leftTimes;
		texture_GuildBG.gameObject.SetActive(false);
		sprite_EnemyInfo.gameObject.SetActive(false);
		sprite_EnemyBG.gameObject.SetActive(false);
		sprite_SwitchStage.gameObject.SetActive(false);
		team.gameObject.SetActive(true);
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			for (int i = 0; i < sprite_ActivityBG.Length; ++i)
				sprite_ActivityBG[i].gameObject.SetActive(true);
			for (int i = 0; i < texture_GearWheel.Length; ++i)
				texture_GearWheel[i].gameObject.SetActive(false);
			label_ActivityName.text = Text.Get(activityData.name); 

			switch (activityData.activityKind)
			{
			// A PVP room replaces the team list with the enemy panel and shows the room id under a
			// text heading.
			case EActivity.PVPRoom:
				sprite_SwitchStage.gameObject.SetActive(true);
				sprite_EnemyBG.gameObject.SetActive(true);
				team.gameObject.SetActive(false);
				label_RoomId.text = Text.Get(75701) + '\n' + Singleton<Dungeon>.Inst.currentPVPRoomInfo.roomId;
				break;
			case EActivity.ArathiBasin:
				// The guild background is resized per kind, 1025x720 here and 683x563 otherwise,
				// before its texture loads.
				texture_GuildBG.width = 1025;
				texture_GuildBG.height = 720;
				TextureManager.Load("Guild_31022", texture_GuildBG);
				texture_GuildBG.gameObject.SetActive(true);
				sprite_EnemyInfo.gameObject.SetActive(true);
				break;
			default:
				texture_GuildBG.width = 683;
				texture_GuildBG.height = 563;
				TextureManager.Load("Dungeon_GuildBG", texture_GuildBG);
				texture_GuildBG.gameObject.SetActive(true);
				break;
			}
		}
		else
		{
			for (int i = 0; i < sprite_ActivityBG.Length; ++i)
				sprite_ActivityBG[i].gameObject.SetActive(false);
			for (int i = 0; i < texture_GearWheel.Length; ++i)
				texture_GearWheel[i].gameObject.SetActive(true);
			label_ActivityName.text = string.Empty;
			// The gear wheel texture is requested only while the first wheel has none, so repeated
			// calls reuse the texture already loaded.
			if (texture_GearWheel[0].mainTexture == null)
				TextureManager.Load("Dungeon_GearWheel", LoadGearWheelEnd);
		}
	}

	/// <summary>
	/// Rebuilds the party, enemy and ready widgets from the current team or PVP room. Slot data
	/// comes from currentPVPRoomInfo when the activity is a PVP room, and from currentTeamMateInfo
	/// otherwise.
	/// </summary>
	public void UpdateMate()
	{
		bool isActivity = Singleton<Data>.Inst.activityData.ContainsKey(activityId);
		ActivityData activityData = default(ActivityData);
		bool isPVPR = false;
		if (isActivity)
		{
			activityData = Singleton<Data>.Inst.activityData[activityId];
			isPVPR = GUtil.In<EActivity>(activityData.activityKind, EActivity.PVPRoom);
		}
		// Leadership in a PVP room needs both server id and role id to match. For a normal team
		// only the role id is compared.
		bool isLeader = isPVPR ? 
			(Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex].serverId == Singleton<Role>.Inst.loginServerId
			 && Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex].roleId == Singleton<Role>.Inst.roleId) :
			(Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[Singleton<Dungeon>.Inst.currentTeamMateInfo.leaderIndex].roleId == Singleton<Role>.Inst.roleId);

		// Mate
		TeamInfo ti = Singleton<Dungeon>.Inst.teams.ContainsKey(Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId)
			? Singleton<Dungeon>.Inst.teams[Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId] : null;
		// A stage id of 0 falls through to the branch that clears the stage widgets unless stage
		// data happens to hold that key.
		ushort stageId = 0;
		if (isPVPR)
		{
			mate.SetActive(true);
			stageId = Singleton<Dungeon>.Inst.currentPVPRoomInfo.stageId;
		}
		else if (ti != null)
		{
			mate.SetActive(true);
			stageId = Singleton<Dungeon>.Inst.teams[Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId].stageId;
		}
		else
			mate.SetActive(false);
		StageData sd;
		if (Singleton<Data>.Inst.stageData.TryGetValue(stageId, out sd))
		{
			// The stage picture loads asynchronously. LoadDungeonEnd puts either the texture or
			// TextureManager.BaseTexture into texture_Dungeon.
			TextureManager.Load(Function.GetStagePicture(sd.Id), LoadDungeonEnd);
			label_DungeonName.text = Text.Get(sd.name);
			label_DungeonScoreTitle.text = Text.Get(482);
			label_DungeonScore.text = StringUtil.ToMoneyString(sd.dungeonScore);
			// Activity kinds override the default dungeon score line: a PVP room blanks it, and
			// Arathi Basin shows the defending guild's name or a fallback text.
			if (isActivity)
			{
				switch (activityData.activityKind)
				{
				case EActivity.PVPRoom:
					label_DungeonScoreTitle.text = string.Empty;
					label_DungeonScore.text = string.Empty;
					break;
				case EActivity.ArathiBasin:
					label_DungeonScoreTitle.text = string.Empty;
					label_DungeonScore.text = Singleton<ArathiBasin>.Inst.defenseInfo != null && !string.IsNullOrEmpty(Singleton<ArathiBasin>.Inst.defenseInfo.guildName) ?
						Text.Get(38967) + Singleton<ArathiBasin>.Inst.defenseInfo.guildName : Text.Get(38738);
					break;
				}
			}
		}
		else
		{
			texture_Dungeon.mainTexture = null;
			label_DungeonName.text = string.Empty;
			label_DungeonScore.text = string.Empty;
		}
		// teamScore is a ulong sum of member scores. careerIndex counts occupied slots and is the
		// next display row; vacancyList collects the slot indices of empty seats.
		ulong teamScore = 0;
		int careerIndex = 0;
		List<int> vacancyList = new List<int>(3);
		for (int i = 0; i < 3; ++i)
		{
			TeamMate mi = isPVPR ? Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i] : Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i];
			bool isMateLeader = i == (isPVPR ? Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex : Singleton<Dungeon>.Inst.currentTeamMateInfo.leaderIndex);
			// A slot counts as occupied when either its server id or its role id is non-zero, so
			// only an all-zero slot is a vacancy.
			if (mi.serverId != 0 || mi.roleId != 0)
			{
				bool isOwn = mi.serverId == Singleton<Role>.Inst.loginServerId && mi.roleId == Singleton<Role>.Inst.roleId;
				sprite_MateCareer[careerIndex].gameObject.SetActive(true);
				sprite_MateCareer[careerIndex].spriteName = Function.GetCareerPicture(mi.career);
				sprite_MateWeapon[careerIndex].spriteName = Function.GetWeaponSpriteName(mi.weapon);
				sprite_MateWeapon[careerIndex].gameObject.SetActive(mi.weapon != EWeapon.None);
				label_MateName[careerIndex].text = mi.name;
				label_MateScore[careerIndex].text = string.Format("{0} {1}", Text.Get(101), mi.score);
				sprite_MateReady[careerIndex].gameObject.SetActive(true);
				// The leader always gets the leader icon. In a PVP room, a slot with exactly one
				// of its two ids zero gets its own icon. Everyone else shows ready or not ready.
				if (isMateLeader)
					sprite_MateReady[careerIndex].spriteName = isPVPR ? "instance_icon05" : "instance_icon04";
				else if (isPVPR && (mi.serverId == 0 || mi.roleId == 0))
					sprite_MateReady[careerIndex].spriteName = "instance_icon06";
				else
					sprite_MateReady[careerIndex].spriteName = mi.ready ? "instance_icon03" : "instance_icon02";
				// The kick/leave button is shown to the leader on every member and to each player
				// on their own row. Its label reads as leave for oneself and kick for others.
				label_Kick[careerIndex].transform.parent.gameObject.SetActive(isLeader || isOwn);
				label_Kick[careerIndex].text = isOwn ? Text.Get(657) : Text.Get(658);
				eventTrigger_MateKick[careerIndex].triggerInfo = i;
				++careerIndex;
				teamScore += mi.score;
			}
			else
				vacancyList.Add(i);
		}
		// Fills the leftover rows after the packed members. Example: slots 0 and 2 filled and 1
		// empty gives careerIndex 2 and vacancyList [1], so row 2 gets triggerInfo 1. Rows at or
		// beyond the team's mateMax show a fixed sprite instead of being hidden.
		for (int i = careerIndex; i < 3; ++i)
		{
			if (ti != null && i >= ti.mateMax)
			{
				sprite_MateCareer[i].gameObject.SetActive(true);
				sprite_MateCareer[i].spriteName = "42013";
			}
			else
				sprite_MateCareer[i].gameObject.SetActive(false);
			sprite_MateWeapon[i].gameObject.SetActive(false);
			label_MateName[i].text = string.Empty;
			label_MateScore[i].text = string.Empty;
			sprite_MateReady[i].gameObject.SetActive(false);
			// Empty rows offer an action only to a PVP room leader. Kick_OnClick turns a click on
			// an empty slot into a player list query.
			label_Kick[i].transform.parent.gameObject.SetActive(isPVPR && isLeader);
			label_Kick[i].text = Text.Get(75760);
			eventTrigger_MateKick[i].triggerInfo = vacancyList[i - careerIndex];
		}
		label_TeamScore.text = StringUtil.ToMoneyString(teamScore);

		// Enemy
		if (isPVPR)
		{
			// The enemy side reuses the counters for slots 3 to 5, so vacancyList and triggerInfo
			// here hold indices 3 to 5.
			teamScore = 0;
			careerIndex = 0;
			vacancyList.Clear();
			for (int i = 3; i < 6; ++i)
			{
				TeamMate mi = Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i];
				bool isMateLeader = i == Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex;
				if (mi.serverId != 0 || mi.roleId != 0)
				{
					bool isOwn = mi.serverId == Singleton<Role>.Inst.loginServerId && mi.roleId == Singleton<Role>.Inst.roleId;
					sprite_EnemyCareer[careerIndex].gameObject.SetActive(true);
					sprite_EnemyCareer[careerIndex].spriteName = Function.GetCareerPicture(mi.career);
					sprite_EnemyWeapon[careerIndex].spriteName = Function.GetWeaponSpriteName(mi.weapon);
					sprite_EnemyWeapon[careerIndex].gameObject.SetActive(mi.weapon != EWeapon.None);
					label_EnemyName[careerIndex].text = mi.name;
					label_EnemyScore[careerIndex].text = string.Format("{0} {1}", Text.Get(101), mi.score);
					sprite_EnemyReady[careerIndex].gameObject.SetActive(true);
					if (isMateLeader)
						sprite_EnemyReady[careerIndex].spriteName = isPVPR ? "instance_icon05" : "instance_icon04";
					else if (isPVPR && (mi.serverId == 0 || mi.roleId == 0))
						sprite_EnemyReady[careerIndex].spriteName = "instance_icon06";
					else
						sprite_EnemyReady[careerIndex].spriteName = mi.ready ? "instance_icon03" : "instance_icon02";
					label_EnemyKick[careerIndex].transform.parent.gameObject.SetActive(isLeader || isOwn);
					label_EnemyKick[careerIndex].text = isOwn ? Text.Get(657) : Text.Get(658);
					eventTrigger_EnemyKick[careerIndex].triggerInfo = i;
					++careerIndex;
					teamScore += mi.score;
				}
				else
					vacancyList.Add(i);
			}
			for (int i = careerIndex; i < 3; ++i)
			{
				if (ti != null && i >= ti.mateMax)
				{
					sprite_EnemyCareer[i].gameObject.SetActive(true);
					sprite_EnemyCareer[i].spriteName = "42013";
				}
				else
					sprite_EnemyCareer[i].gameObject.SetActive(false);
				sprite_EnemyWeapon[i].gameObject.SetActive(false);
				label_EnemyName[i].text = string.Empty;
				label_EnemyScore[i].text = string.Empty;
				sprite_EnemyReady[i].gameObject.SetActive(false);
				// Empty enemy rows are clickable only for the room leader.
				label_EnemyKick[i].transform.parent.gameObject.SetActive(isLeader);
				label_EnemyKick[i].text = Text.Get(75760);
				eventTrigger_EnemyKick[i].triggerInfo = vacancyList[i - careerIndex];
			}
			label_EnemyTeamScore.text = StringUtil.ToMoneyString(teamScore);
		}

		// Ready
		label_LeftTimes.text = string.Empty;
		// The ready button appears by default only when the player's team id is non-zero and
		// equals currentTeamId. The activity kinds listed next force it visible.
		sprite_Ready.gameObject.SetActive(Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId != 0 && Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId == Singleton<Dungeon>.Inst.currentTeamId);
		if (isActivity)
		{
			switch (activityData.activityKind)
			{
			case EActivity.PVPRoom:
			case EActivity.PVP33:
			case EActivity.TowerDefense:
				sprite_Ready.gameObject.SetActive(true);
				break;
			}
		}
		if (isPVPR)
		{
			// The PVP room leader's button is white only when every other occupied slot is ready.
			// Empty slots and the leader's own slot are skipped. Otherwise it is gray.
			if (isLeader)
			{
				bool canCommit = true;
				for (int i = 0; i < Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length; ++i)
				{
					if (i == Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex)
						continue;
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].serverId == 0 && Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].roleId == 0)
						continue;
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].ready)
						continue;
					canCommit = false;
					break;
				}
				sprite_Ready.color = canCommit ? Color.white : Color.gray;
				label_Ready.text = Text.Get(75706);
			}
			else
			{
				// A non-leader's button label shows their own ready state, found by matching both
				// ids. If no slot matches, the label and colour keep their previous values.
				for (int i = 0; i < Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length; ++i)
				{
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
						continue;
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
						continue;
					sprite_Ready.color = Color.white;
					label_Ready.text = Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].ready ? Text.Get(677) : Text.Get(661);
					break;
				}
			}
		}
		else if (Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId != 0 && Singleton<Dungeon>.Inst.currentTeamMateInfo.teamId == Singleton<Dungeon>.Inst.currentTeamId)
		{
			// Same all-ready rule for a normal team leader, followed by a label override for PVP33
			// and Arathi Basin.
			if (isLeader)
			{
				bool canCommit = true;
				for (int i = 0; i < Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length; ++i)
				{
					if (i == Singleton<Dungeon>.Inst.currentTeamMateInfo.leaderIndex)
						continue;
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].serverId == 0 && Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId == 0)
						continue;
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].ready)
						continue;
					canCommit = false;
					break;
				}
				sprite_Ready.color = canCommit ? Color.white : Color.gray;
				label_Ready.text = Text.Get(456);

				if (isActivity)
				{
					switch (activityData.activityKind)
					{
					case EActivity.PVP33:
						label_Ready.text = Text.Get(75673);
						break;
					case EActivity.ArathiBasin:
						label_Ready.text = Text.Get(38961);
						break;
					}
				}
			}
			else
			{
				// Only the first three slots are searched here, the size of a normal party.
				for (int i = 0; i < 3; ++i)
				{
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
						continue;
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
						continue;
					sprite_Ready.color = Color.white;
					label_Ready.text = Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].ready ? Text.Get(677) : Text.Get(661);
					break;
				}
			}
		}
		else if (isActivity)
		{
			// Not in a team but in an activity: the button offers entry. Every kind except PVP33
			// also shows the remaining tries.
			sprite_Ready.color = Color.white;
			label_Ready.text = Text.Get(655);
			switch (activityData.activityKind)
			{
			case EActivity.PVP33:
				break;
			default:
				label_LeftTimes.text = Text.Get(486) + activityLeftTimes;
				break;
			}
		}
		// Refreshes the list last, because the function labels and selection marks depend on the
		// team state used above.
		scrollController_Team.Refresh();
	}

	/// <summary>
	/// Shows or hides the chat hint. The colour is applied only when it is shown.
	/// </summary>
	public void SetChatTip(bool visible, Color tipColor)
	{
		sprite_ChatTip.gameObject.SetActive(visible);
		if (!visible)
			return;
		sprite_ChatTip.color = tipColor;
	}

	/// <summary>
	/// Load callback for the stage picture. A failed load falls back to TextureManager.BaseTexture
	/// rather than leaving the previous stage picture in place.
	/// </summary>
	void LoadDungeonEnd(Texture texture, object parameter)
	{
		if (texture != null)
			texture_Dungeon.mainTexture = texture;
		else 
			texture_Dungeon.mainTexture = TextureManager.BaseTexture;
	}


	/// <summary>
	/// Rebuilds teamList from the current Dungeon.teams keys and shows the no-team label when the
	/// list is empty, then redraws the cells through ScrollController_Team_OnUpdate.
	/// </summary>
	public void UpdateTeam()
	{
		// Team
		teamList.Clear();
		teamList.AddRange(Singleton<Dungeon>.Inst.teams.Keys);
		label_NoTeam.gameObject.SetActive(teamList.Count == 0);
		scrollController_Team.Refresh();
	}

	/// <summary>
	/// Clicking a team row works only while the player has no team. It sends that team id with a
	/// password check request.
	/// </summary>
	public void Team_OnClick()
	{
		if (Singleton<Dungeon>.Inst.currentTeamId != 0)
			return;
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		// triggerInfo is an object; the type test keeps other triggers' int indices from being
		// unboxed as team ids.
		if (!(UIEventTrigger.current.triggerInfo is uint))
			return;		
		uint teamId = (uint)UIEventTrigger.current.triggerInfo;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(teamId);
		ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSCheckPassword, ClientSocket.sendPacket);	
	}

	/// <summary>
	/// Acts on the row's function button. With no team it asks to join, and from within the same
	/// team it asks to leave; clicks on any other team do nothing.
	/// </summary>
	public void TeamFunction_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is uint))
			return;		
		uint teamId = (uint)UIEventTrigger.current.triggerInfo;
		if (!Singleton<Dungeon>.Inst.teams.ContainsKey(teamId))
			return;
		if (Singleton<Dungeon>.Inst.currentTeamId == 0)
		{
			// Joining is gated by remaining activity tries when an activity is set, and by
			// Dungeon.CheckDungeon on the team's stage otherwise.
			if (Singleton<Data>.Inst.activityData.ContainsKey(activityId))
			{
				if (activityLeftTimes == 0)
					return;
			}
			else if (!Singleton<Dungeon>.Inst.CheckDungeon(Singleton<Dungeon>.Inst.teams[teamId].stageId))
				return;
			// Join packet order: activity id, stage id, team id, then the Warrior deploy index.
			// ReadySwitch_OnClick builds the same layout with team id 0.
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(activityId);
			ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.teams[teamId].stageId);
			ClientSocket.sendPacket.Add(teamId);
			ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
			ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSAcceptInvite, ClientSocket.sendPacket);	
		}
		else if (Singleton<Dungeon>.Inst.currentTeamId == teamId)
		{
			// Finds the player's own slot and sends the role id with the 1-based slot number, e.g.
			// slot 0 is sent as 1.
			for (int i = 0; i < Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length; ++i)
			{
				if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
					continue;
				if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
					continue;
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId);
				ClientSocket.sendPacket.Add((byte)(i + 1));
				ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSLeaveTeam, ClientSocket.sendPacket);	
				break;
			}
		}
	}

	/// <summary>
	/// Handles the ready button. In a team it toggles the player's ready flag, except that a PVP33
	/// team leader must confirm through a dialog. Outside a team it readies in a PVP room or asks
	/// to enter PVP33 or TowerDefense.
	/// </summary>
	public void ReadySwitch_OnClick()
	{
		bool isActivity = Singleton<Data>.Inst.activityData.ContainsKey(activityId);
		if (Singleton<Dungeon>.Inst.currentTeamId != 0)
		{
			bool check = false;
			// Only the team leader in a PVP33 activity takes the confirm path, and leadership here
			// compares role id only.
			if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[Singleton<Dungeon>.Inst.currentTeamMateInfo.leaderIndex].roleId == Singleton<Role>.Inst.roleId
				&& isActivity)
			{
				switch (Singleton<Data>.Inst.activityData[activityId].activityKind)
				{
				case EActivity.PVP33:
					check = true;
					break;
				}
			}
			if (check)
			{
				bool canCommit = true;
				for (int i = 0; i < Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length; ++i)
				{
					if (i == Singleton<Dungeon>.Inst.currentTeamMateInfo.leaderIndex)
						continue;
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].serverId == 0 && Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId == 0)
						continue;
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].ready)
						continue;
					canCommit = false;
					break;
				}
				// If any other occupied member is not ready, the leader's click does nothing at
				// all, and the leader's own flag is not sent.
				if (canCommit)
					UIs.OpenUI<UICheckBox>(Text.Get(75669), Text.Get(75674), Text.Get(801), Text.Get(802), string.Empty, (UICheckBox.CheckCallback)StartCheckCallback);
			}
			else
			{
				for (int i = 0; i < Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length; ++i)
				{
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
						continue;
					if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
						continue;
					ClientSocket.sendPacket.Clear();
					// Sends the inverse of the current flag, so each click toggles ready. The
					// Warrior deploy index travels with it.
					ClientSocket.sendPacket.Add(!Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].ready);
					ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
					ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSReady, ClientSocket.sendPacket);	
					break;
				}
			}
		}
		else if (isActivity)
		{
			switch (Singleton<Data>.Inst.activityData[activityId].activityKind)
            {
			case EActivity.PVPRoom:
				for (int i = 0; i < Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length; ++i)
				{
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
						continue;
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
						continue;
					ClientSocket.sendPacket.Clear();
					// Same toggle for the PVP room, sent through the Activity module instead of
					// Team.
					ClientSocket.sendPacket.Add(!Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].ready);
					ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
					ClientSocket.Send(MDF.ModuleId.Activity, (byte)ActivityMsg.CSPVPRReady, ClientSocket.sendPacket);	
					break;
				}
				break;
			case EActivity.PVP33:
			case EActivity.TowerDefense:
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(activityId);
				// The stage comes from the activity's first parameter and the team id is 0U, in
				// the same field order as the join packet in TeamFunction_OnClick.
				ClientSocket.sendPacket.Add(Singleton<Data>.Inst.activityData[activityId].parameter[0]);
				ClientSocket.sendPacket.Add(0U);
				ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
				ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSAcceptInvite, ClientSocket.sendPacket);	
				break;
			}
		}
	}

	/// <summary>
	/// Dialog result for the PVP33 leader. The dialog is closed first for any result, and only
	/// Confirm goes on. The team is checked again because it may have been left while the dialog
	/// was open.
	/// </summary>
	void StartCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		switch (result)
		{
		case UICheckBox.ECheckResult.Confirm:
			if (Singleton<Dungeon>.Inst.currentTeamId == 0)
				return;
			for (int i = 0; i < Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length; ++i)
			{
				if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
					continue;
				if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
					continue;
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(!Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].ready);
				ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
				ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSReady, ClientSocket.sendPacket);	
				break;
			}
			break;
		}
	}

	/// <summary>
	/// The triggerInfo is the real slot index stored by UpdateMate. In a PVP room an occupied slot
	/// triggers a leave request for that member, and an empty slot requests the player list of the
	/// leaderboard tied to the BlackBoard activity. Outside a PVP room the slot's member is removed
	/// from the team.
	/// </summary>
	public void Kick_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is int))
			return;		
		int index = (int)UIEventTrigger.current.triggerInfo;
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData) && activityData.activityKind == EActivity.PVPRoom)
		{
			if (index < 0 || index >= Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length)
				return;
			// PVP leave packet: 1-based slot, then server id, then role id. Example: index 4 is
			// sent as byte 5.
			if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[index].serverId != 0 || Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[index].roleId != 0)
			{
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add((byte)(index + 1));
				ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[index].serverId);
				ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[index].roleId);
				ClientSocket.Send(MDF.ModuleId.Activity, (byte)ActivityMsg.CSPVPRLeave, ClientSocket.sendPacket);
			}
			else
			{
				ActivityData a;
				if (!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.BlackBoard), out a))
					return;
				if (a.leaderboardId == 0)
					return;
				UIActivity_PVPRoom uiPVP = UIs.GetUI<UIActivity_PVPRoom>();
				// Indices 3 and up are the enemy side, so the PVP room screen is told which side
				// the list choice will fill.
				if (uiPVP != null)
					uiPVP.chooseEnemy = index >= 3;
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(a.leaderboardId);
				ClientSocket.Send(MDF.ModuleId.Rank, (byte)RankMsg.CSQueryPlayerList, ClientSocket.sendPacket);
			}
		}
		else
		{
			if (index < 0 || index >= Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length)
				return;
			// A click on an empty team slot sends nothing.
			if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].serverId == 0 && Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].roleId == 0)
				return;
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[index].roleId);
			ClientSocket.sendPacket.Add((byte)(index + 1));
			ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSLeaveTeam, ClientSocket.sendPacket);	
		}
	}

	public void Chat_OnClick()
	{
		UIs.OpenUI<UIChat>();
	}

	/// <summary>
	/// Asks for the Arathi Basin defender's formation using the stored defense info's activity and
	/// stage ids. Nothing is sent while that info is null.
	/// </summary>
	public void EnemyInfo_OnClick()
	{
		if (Singleton<ArathiBasin>.Inst.defenseInfo == null)
			return;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(Singleton<ArathiBasin>.Inst.defenseInfo.activityId);
		ClientSocket.sendPacket.Add(Singleton<ArathiBasin>.Inst.defenseInfo.stageId);
		ClientSocket.Send(MDF.ModuleId.Activity, (byte)ActivityMsg.CSViewEnemyFormation, ClientSocket.sendPacket);
	}

	/// <summary>
	/// Only the PVP room leader, matched by both server and role id, can request a stage switch.
	/// Other activity kinds ignore the click.
	/// </summary>
	public void TextureDungeon_OnClick()
	{
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
			case EActivity.PVPRoom:
				if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex].serverId != Singleton<Role>.Inst.loginServerId)
					return;
				if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex].roleId != Singleton<Role>.Inst.roleId)
					return;
				ClientSocket.Send(MDF.ModuleId.Activity, (byte)ActivityMsg.CSPVPRSwitchStage);
				break;
			}
		}
	}

	/// <summary>
	/// Requests a side change in a PVP room. The player must have a slot and not be ready, and the
	/// clicked slot must lie in the other half. With six slots the halves are 0–2 and 3–5, so own
	/// slot 1 with a click on 4 sends, while a click on 2 returns. The request carries no payload.
	/// </summary>
	public void SwitchForce_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		if (!(UIEventTrigger.current.triggerInfo is int))
			return;	
		int index = (int)UIEventTrigger.current.triggerInfo;
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			switch (activityData.activityKind)
			{
			case EActivity.PVPRoom:
				int oldIndex = -1;
				for (int i = 0; i < Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length; ++i)
				{
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
						continue;
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
						continue;
					if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].ready)
						return;
					oldIndex = i;
					break;
				}
				if (oldIndex < 0)
					return;
				if (index < Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length / 2 && oldIndex < Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length / 2)
					return;
				if (index >= Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length / 2 && oldIndex >= Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length / 2)
					return;
				ClientSocket.Send(MDF.ModuleId.Activity, (byte)ActivityMsg.CSPVPRSwitchForce);
				break;
			}
		}
	}

	/// <summary>
	/// In a PVP room this sends only the leave request and returns early, so the screen is not
	/// closed here. Otherwise it leaves the team, sends the finish request and closes the screen.
	/// Both final requests go out even when the player has no slot.
	/// </summary>
	public void Close_OnClick()
	{
		ActivityData activityData;
		if (Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData) && activityData.activityKind == EActivity.PVPRoom)
		{
			for (int i = 0; i < Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length; ++i)
			{
				if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
					continue;
				if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
					continue;
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add((byte)(i + 1));
				ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].serverId);
				ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[i].roleId);
				ClientSocket.Send(MDF.ModuleId.Activity, (byte)ActivityMsg.CSPVPRLeave, ClientSocket.sendPacket);
				break;
			}
			return;
		}
		else
		{
			for (int i = 0; i < Singleton<Dungeon>.Inst.currentTeamMateInfo.mates.Length; ++i)
			{
				if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].serverId != Singleton<Role>.Inst.loginServerId)
					continue;
				if (Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId != Singleton<Role>.Inst.roleId)
					continue;
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(Singleton<Dungeon>.Inst.currentTeamMateInfo.mates[i].roleId);
				ClientSocket.sendPacket.Add((byte)(i + 1));
				// This send passes an extra false argument that the leave calls elsewhere in this
				// class omit.
				ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSLeaveTeam, ClientSocket.sendPacket, false);	
				break;
			}
		}

		ClientSocket.Send(MDF.ModuleId.Team, (byte)TeamMsg.CSFinishDebate, false);
		UIs.CloseUI<UIDungeonTeam>();
	}

	#endregion	
}

/*
 * Tracks everything that lives in the current stage and drives the stage's presentation flow.
 * Pooled role controllers sit in roles and roleArray and are also indexed by npc, npc-stage, owner
 * and force id. Skill objects and placed plant objects are kept too, the plant objects grouped by
 * phase and kind. PlayStageShow queues shows (sequencer movies, end screens, effects), and Update
 * dispatches them one at a time while the state is Normal. ChangeStage tears down through
 * OnChangeStage and then runs the LoadStage coroutine owned by this object. Initialize must run
 * before any role appears, because it builds rolePool and roleArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Pathfinding;
using DG.Tweening;

public partial class Stage : Singleton<Stage>
{
	/// <summary>
	/// This value is the initial pool size and the initial roleArray capacity. GetFreeRoleId also
	/// uses it as its probe limit: after more than 100 id collisions that method returns 0.
	/// </summary>
	private const int INIT_POOL_NUM = 100;
	/// <summary>
	/// Growth step passed to IndexArray when roleArray outgrows its capacity.
	/// </summary>
	private const int ARRAY_INC_NUM = 40;
	/// <summary>
	/// Town player caps for Low and Medium quality. At Low (0), every other player in a town gets
	/// only a bare invisible object.
	/// </summary>
	private const byte ROLE_LIMIT_LOW = 0;
	private const byte ROLE_LIMIT_MEDIUM = 20;

	/// <summary>
	/// Makes Initialize run its body once; later calls return at once.
	/// </summary>
	private bool initialized = false;

	public bool initCNLoginSubmitRoleData = false;

	private GameObject roleRoot = null;
	private GameObject skillRoot = null;

	/// <summary>
	/// Template built by RoleController.MakePrefab and parented under roleRoot; rolePool clones it
	/// for each new role.
	/// </summary>
	private GameObject emptyRole = null;
	private ResourceManagement.MonoBehaviourPool<RoleController> rolePool = null;
	/// <summary>
	/// Holds the same controllers as roles, for index-based loops. RoleAppear adds to both
	/// collections together, and RoleDisappear removes from both together.
	/// </summary>
	private IndexArray<RoleController> roleArray = null;

	private RoleController myRole = null;
	/// <summary>
	/// Looks the player up lazily by Role.Inst.roleId and caches the result. A failed lookup leaves
	/// myRole null, so the next call tries again; OnChangeStage clears the cache.
	/// </summary>
	public RoleController player { get { if (myRole == null) roles.TryGetValue(Role.Inst.roleId, out myRole); return myRole; } }

	public RoleEventListener playerEventTrigger = null;

	public float cameraAngle = 0.0f;
	public float cameraRotation = 0.0f;

	public Dictionary<uint, RoleController> roles = new Dictionary<uint, RoleController>();
	/// <summary>
	/// Holds the running Disappear coroutine for each role id. While an entry exists, further
	/// RoleDisappear(id, kind) calls are ignored, and RoleAppear stops and removes the entry if the
	/// role comes back.
	/// </summary>
	public Dictionary<uint, CoroutineMgr.CoroutineEx> rolesDisappearing = new Dictionary<uint, CoroutineMgr.CoroutineEx>();
	/// <summary>
	/// Reverse indexes from npc-stage id, npc id, owner id and force to role ids. Removal only
	/// takes ids out of a set and never drops the set itself, so lookups can return an empty set
	/// rather than null.
	/// </summary>
	private Dictionary<ushort, HashSet<uint>> rolesNpcStageId = new Dictionary<ushort, HashSet<uint>>();
	private Dictionary<ushort, HashSet<uint>> rolesNpcId = new Dictionary<ushort, HashSet<uint>>();
	private Dictionary<uint, HashSet<uint>> rolesOwnerId = new Dictionary<uint, HashSet<uint>>();
	private Dictionary<byte, HashSet<uint>> rolesForceId = new Dictionary<byte, HashSet<uint>>();

	/// <summary>
	/// Keyed by plantId. Registering another object with the same plantId replaces the earlier one.
	/// </summary>
	public Dictionary<ushort, PlantObjectController> plantObjects = new Dictionary<ushort, PlantObjectController>();
	/// <summary>
	/// Maps phase, then plant object kind, to the objects registered in that order. GetPlantObject
	/// returns the first entry.
	/// </summary>
	public Dictionary<ushort, Dictionary<EPlantObject, List<PlantObjectController>>> plantObjectSearchTable = new Dictionary<ushort, Dictionary<EPlantObject, List<PlantObjectController>>>();

	public Dictionary<uint, SkillController> skillObjects = new Dictionary<uint, SkillController>();

	public float cameraDistance = 20.0f;
	public float cameraView = 20.0f;

	public byte currentFury = 0;

	public EStage kind { get; private set; }
	public ushort stageId { get; private set; }
	public ushort zoneId { get; private set; }
	public ushort sceneId { get; private set; }
	public ushort plantId { get; private set; }
	public ushort phase { get; set; }
	public ushort activityId { get; private set; }
	public EActivity activityKind { get; private set; }

	public DateTime startTime;

	public uint stageInfo = 0;

	public RoleController generalRole = null;
	public RoleController protectRole = null;

	/// <summary>
	/// Client-created role ids count down from uint.MaxValue. OnChangeStage resets the counter.
	/// </summary>
	private uint lastCreateRoleId = uint.MaxValue;

	/// <summary>
	/// Cap on full-controller players in a town; -1 means no cap.
	/// </summary>
	private short playerLimit = -1;

	/// <summary>
	/// visiblePlayers lists other non-NPC players that have full RoleControllers, and it is what
	/// the cap counts. invisiblePlayers holds players over the cap as bare BaseRoleControllers kept
	/// outside roles.
	/// </summary>
	public List<uint> visiblePlayers = new List<uint>();
	public Dictionary<uint, BaseRoleController> invisiblePlayers = new Dictionary<uint, BaseRoleController>();

	public string loadingPicture = string.Empty;

	/// <summary>
	/// Packs several booleans into one byte. Each property below passes its own index, 1 through 7,
	/// to Function.GetFlag and Function.SetFlag.
	/// </summary>
	private byte flag = 0;
	public bool finished
	{
		get { return Function.GetFlag(flag, 1); }
		set { flag = Function.SetFlag(flag, 1, value); }
	}
	private bool waitForRevive
	{
		get { return Function.GetFlag(flag, 2); }
		set { flag = Function.SetFlag(flag, 2, value); }
	}
	private bool waitForEnd
	{
		get { return Function.GetFlag(flag, 3); }
		set { flag = Function.SetFlag(flag, 3, value); }
	}
	/// <summary>
	/// Only ChangeStage sets this, and nothing here clears it, so the full-screen movie plays at
	/// most once for this instance.
	/// </summary>
	private bool noWatchMovie
	{
		get { return Function.GetFlag(flag, 4); }
		set { flag = Function.SetFlag(flag, 4, value); }
	}
	/// <summary>
	/// Cleared on each ChangeStage and set when Update opens the battle UIs, so those UIs open once
	/// per stage.
	/// </summary>
	private bool stageUIOpened
	{
		get { return Function.GetFlag(flag, 5); }
		set { flag = Function.SetFlag(flag, 5, value); }
	}

	public bool showAchieveTip
	{
		get { return Function.GetFlag(flag, 6); }
		set { flag = Function.SetFlag(flag, 6, value); }
	}

	public bool isWatching
	{
		get { return Function.GetFlag(flag, 7); }
		set { flag = Function.SetFlag(flag, 7, value); }
	}

	/// <summary>
	/// FIFO queue of shows. In Normal state Update takes the head; in Movie state it scans the
	/// whole queue for a stop request.
	/// </summary>
	private List<StageShow> showQueue = new List<StageShow>();
	public EStageState state { get; private set; }
	/// <summary>
	/// Town and CreateRole skip the state machine, so shows queued there wait until a different
	/// stage kind is loaded.
	/// </summary>
	public void Update()
	{
		switch (kind)
		{
			case EStage.Town:
			case EStage.CreateRole:
				break;
			default:
				switch (state)
				{
					case EStageState.None:
						break;
					case EStageState.Loading:
						break;
					case EStageState.Normal:
						if (showQueue.Count > 0)
						{
							StageShow sp = showQueue[0];
							// While UIWaiting is visible, non-sequencer shows wait at the head of
							// the queue, but a sequencer still starts.
							if (sp.kind != EStageShow.Sequeencer)
							{
								if (UIs.Visible<UIWaiting>())
									return;
							}
							// Removed before dispatch so each show runs exactly once, even if its
							// handler queues more shows.
							showQueue.RemoveAt(0);
                            
                            switch (sp.kind)
							{
								// Parameters must be a ushort sequencer id, an ObjectCallBack and
								// its argument, as ChangePhase queues them. State stays Movie
								// until SequencerCallback sets Normal again.
								case EStageShow.Sequeencer:
									state = EStageState.Movie;
									SquencerMgr.Play((ushort)sp.parameters[0], 0, null, null, (SquencerMgr.ObjectCallBack)sp.parameters[1], (object)sp.parameters[2]);
									break;
								// Parameters are the general's role id and the killer's role id.
								// GeneralDisappear sets Normal when the camera sequence ends.
								case EStageShow.General:
									state = EStageState.General;
									UIs.CloseAll();
									CoroutineMgr.StartCoroutineEx(GeneralDisappear((uint)sp.parameters[0], (uint)sp.parameters[1]));
									break;
								case EStageShow.StageEnd:
									// Update has no way out of End; the next ChangeStage moves the
									// state on.
									state = EStageState.End;
									UIs.CloseAll();
									UIs.OpenUI<UIStageEnd>(sp.parameters);
									break;
								case EStageShow.ActivityEnd:
									state = EStageState.End;
									UIs.CloseAll();
									UIs.OpenUI<UIActivityEnd>(sp.parameters);
									break;
								case EStageShow.StageStartShow:
									// Lasts one frame: the next Update hits the StartShow case and
									// returns to Normal.
									state = EStageState.StartShow;
									Effect.Play((ushort)5124, false, (byte)5, Vector3.zero, Vector3.zero, 1.0f, 1.0f, 0.0f, 0.0f, null, 0);
									break;
								case EStageShow.StageEndShow:
									state = EStageState.EndShow;
									// The bool parameter picks between two end effects. Both call
									// StageEndShowCallback when they finish, which restores
									// Normal.
									if ((bool)sp.parameters[0])
									{
										Effect.EndCallback callBack = new Effect.EndCallback(StageEndShowCallback);
										Effect.Play((ushort)5125, false, (byte)5, Vector3.zero, Vector3.zero, 1.0f, 1.0f, 0.0f, 0.0f, callBack, 0);
									}
									else
									{
										Effect.EndCallback callBack = new Effect.EndCallback(StageEndShowCallback);
										Effect.Play((ushort)5126, false, (byte)5, Vector3.zero, Vector3.zero, 1.0f, 1.0f, 0.0f, 0.0f, callBack, 0);
									}
									break;
								case EStageShow.Finished:
									// Leaves state at Normal, so the next frame keeps draining the
									// queue.
									Singleton<Stage>.Inst.finished = true;
									if (Teach.Inst.InTeachStage())
										Teach.Inst.TeachStageEnd();
									break;
								case EStageShow.CompositeFightEnd:
									state = EStageState.End;
									UIs.CloseAll();
									UIs.OpenUI<UICompositeFightEnd>(sp.parameters);
									break;
							}
						}
						else if (!stageUIOpened && stageId != 0)
						{
							stageUIOpened = true;
							UIs.OpenUI<UIBattle>();
							UIs.OpenUI<UIJoystick>();
							UIs.OpenUI<UIHUD>();
						}
						break;
					case EStageState.Movie:
						// A stop request may sit behind other shows, so the whole queue is
						// scanned. Only the first match is handled, and the loop breaks because
						// RemoveAt shifts later indices.
						for (int i = 0; i < showQueue.Count; ++i)
						{
							StageShow sp = showQueue[i];
							if (sp.kind != EStageShow.StopSequeencer)
								continue;
							if (UIs.Visible<UIWaiting>())
								continue;
							SquencerMgr.Skip((ushort)sp.parameters[0]);
							showQueue.RemoveAt(i);
							break;
						}
						break;
					case EStageState.General:
						break;
					case EStageState.End:
						break;
					case EStageState.StartShow:
						// StartShow is a one-frame state that falls back to Normal here.
						state = EStageState.Normal;
						break;
					case EStageState.EndShow:
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Builds two roots that survive scene loads, then the role prefab, a pool of 100 clones and
	/// the matching roleArray.
	/// </summary>
	public void Initialize()
	{
		if (initialized)
			return;
		initialized = true;

		skillRoot = new GameObject("SkillRoot");
		skillRoot.transform.localPosition = Vector3.zero;
		skillRoot.transform.localRotation = Quaternion.identity;
		skillRoot.transform.localScale = Vector3.one;
		UnityEngine.Object.DontDestroyOnLoad(skillRoot);

		roleRoot = new GameObject("RoleRoot");
		roleRoot.transform.localPosition = Vector3.zero;
		roleRoot.transform.localRotation = Quaternion.identity;
		roleRoot.transform.localScale = Vector3.one;
		UnityEngine.Object.DontDestroyOnLoad(roleRoot);

		emptyRole = RoleController.MakePrefab();
		emptyRole.transform.parent = roleRoot.transform;
		emptyRole.transform.localPosition = Vector3.zero;
		emptyRole.transform.localRotation = Quaternion.identity;
		emptyRole.transform.localScale = Vector3.one;

		rolePool = new ResourceManagement.MonoBehaviourPool<RoleController>(roleRoot.transform, INIT_POOL_NUM, emptyRole, Vector3.zero, Quaternion.identity);
		roleArray = new IndexArray<RoleController>(INIT_POOL_NUM, ARRAY_INC_NUM);
	}

	/// <summary>
	/// Maps quality to a player cap and then, in towns only, rebalances existing players across the
	/// cap. Other stage kinds only record the cap.
	/// </summary>
	public void UpdateQuality(EQuality quality)
	{
		switch (quality)
		{
			case EQuality.Low:
				playerLimit = ROLE_LIMIT_LOW;
				break;
			case EQuality.Medium:
				playerLimit = ROLE_LIMIT_MEDIUM;
				break;
			default:
				playerLimit = -1;
				break;
		}

		if (kind != EStage.Town)
			return;

		// Over the cap. Players are sorted so friends, then guild members, come first, and the
		// loop walks from the least preferred end. Each player is disappeared and re-appeared, and
		// the re-appear turns it invisible while the count is at the cap. Example: cap 20 with 25
		// visible demotes the last five, then breaks at 20.
		if (playerLimit != -1 && visiblePlayers.Count > playerLimit)
		{
			visiblePlayers.Sort(SortVisiblePlayer);
			for (int i = visiblePlayers.Count - 1; i >= 0; --i)
			{
				RoleController role = null;
				if (!roles.TryGetValue(visiblePlayers[i], out role))
				{
					visiblePlayers.RemoveAt(i);
				}
				else
				{
					EObject kind = role.kind;
					Appearance appearance = role.appearance;
					Vector3 position = role.position;
					Quaternion rotation = role.rotation;
					bool showApproach = role.showApproach;
					// The skill and status lists are copied because RoleDisappear pools the
					// controller they belong to.
					List<ushort> skills = new List<ushort>(role.skills);
					List<ushort> status = new List<ushort>(role.status);

					Stage.Inst.RoleDisappear(visiblePlayers[i]);
					Stage.Inst.RoleAppear(kind, appearance, position, rotation, showApproach, false, false, skills, status);

					if (visiblePlayers.Count <= playerLimit)
						break;
				}
			}
		}
		else if (playerLimit == -1 || visiblePlayers.Count < playerLimit)
		{
			if (invisiblePlayers.Count > 0)
			{
				List<uint> ids = new List<uint>(invisiblePlayers.Keys);
				ids.Sort(SortVisiblePlayer);
				for (int i = 0; i < ids.Count; ++i)
				{
					BaseRoleController role = null;
					if (!invisiblePlayers.TryGetValue(ids[i], out role))
						continue;
					EObject kind = role.kind;
					Appearance appearance = role.appearance;
					Vector3 position = role.position;
					Quaternion rotation = role.rotation;
					bool showApproach = role.showApproach;
					List<ushort> skills = new List<ushort>(role.skills);
					List<ushort> status = new List<ushort>(role.status);

					Stage.Inst.RoleDisappear(ids[i]);
					Stage.Inst.RoleAppear(kind, appearance, position, rotation, showApproach, false, false, skills, status);

					if (playerLimit != -1 && visiblePlayers.Count >= playerLimit)
						break;
				}
			}
		}
	}

	/// <summary>
	/// Sort comparison: friends (non-zero friend index) come before non-friends, then guild members
	/// before others. All other pairs compare equal, and List.Sort does not keep their order.
	/// </summary>
	private int SortVisiblePlayer(uint roleIdA, uint roleIdB)
	{
		if (Social.Inst.GetFriendIndex(roleIdA) != 0 && Social.Inst.GetFriendIndex(roleIdB) == 0)
			return -1;
		if (Social.Inst.GetFriendIndex(roleIdA) == 0 && Social.Inst.GetFriendIndex(roleIdB) != 0)
			return 1;
		if (Guild.Inst.IsPlayerGuildHaveMember(roleIdA) && !Guild.Inst.IsPlayerGuildHaveMember(roleIdB))
			return -1;
		if (!Guild.Inst.IsPlayerGuildHaveMember(roleIdA) && Guild.Inst.IsPlayerGuildHaveMember(roleIdB))
			return 1;
		return 0;
	}

	/// <summary>
	/// Resets show and UI state, loads stage data (default StageData if the id is missing), and
	/// sets a lower frame rate in towns. Example: the same stage and zone 3 to zone 3, with no load
	/// still running, skips the teardown and only restarts LoadStage.
	/// </summary>
	public void ChangeStage(ushort stageId, ushort zoneId = 0, ushort activityId = 0)
	{
		D.LogWarning("Change Stage[" + stageId + "] Region[" + zoneId + "]!! ");

		state = EStageState.Loading;
		showQueue.Clear();
		UIs.CloseAll();

		StageData stageData = Data.Inst.stageData != null && Data.Inst.stageData.ContainsKey(stageId) ? Data.Inst.stageData[stageId] : default(StageData);
		bool stageChange = this.stageId != stageId;
		// A zone id of 0 always counts as a zone change.
		bool zoneChange = zoneId == 0 || this.zoneId != zoneId;
		kind = stageData.kind;
		this.stageId = stageId;
		this.zoneId = zoneId;
		sceneId = stageData.sceneId;
		plantId = stageData.plantId;
		phase = 0;
		this.activityId = activityId;
		activityKind = Data.Inst.activityData != null && Data.Inst.activityData.ContainsKey(activityId) ? Data.Inst.activityData[activityId].activityKind : EActivity.None;
		stageUIOpened = false;
        switch (kind)
        {
            case EStage.Town:
                Application.targetFrameRate = 20;
                break;
            default:
                Application.targetFrameRate = 30;
                break;
        }

		// A LoadStage still running from an earlier call is owned by this object, so stopping it
		// forces a full teardown and reload rather than a partial one.
		int coroutineCount = CoroutineMgr.StopAllCustomCoroutineEx(this);
		if (coroutineCount > 0)
		{
			stageChange = true;
			zoneChange = true;
		}

		if (stageChange || zoneChange)
		{
			UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.ForceClose);
			// The waiting mask is force-closed and reopened so a fresh mask shows the stage's
			// loading tip, or the achievement text once when showAchieveTip is set.
			UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Stage, showAchieveTip ? Text.Get(50287) : Text.Get(stageData.loadingTip));
			showAchieveTip = false;
			OnChangeStage();
		}

		// Started with this as owner, so the next ChangeStage can stop it through
		// StopAllCustomCoroutineEx.
		CoroutineMgr.StartCoroutineEx(LoadStage(stageData, stageChange, zoneChange), null, this);

		if (!noWatchMovie && stageId == 101)
		{
			noWatchMovie = true;
			Handheld.PlayFullScreenMovie("Story.mp4", Color.black, Singleton<Setting>.Inst.movieFlag ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
			Singleton<Setting>.Inst.movieFlag = true;
		}
	}

	/// <summary>
	/// Closes the stage loading mask and, for stages other than 0 and 101, sends the stage id and
	/// false to the server.
	/// </summary>
	private void CloseLoadStageMask()
	{
		UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Stage);
		if (stageId != 0 && stageId != 101)
		{
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(stageId);
			ClientSocket.sendPacket.Add(false);
			ClientSocket.Send((byte)4, (byte)12, ClientSocket.sendPacket, false);
		}
	}

	/// <summary>
	/// Tears down everything tied to the previous stage. Disappear coroutines are stopped first, so
	/// none of them can touch controllers that are about to be pooled.
	/// </summary>
	public void OnChangeStage()
	{
		lastCreateRoleId = uint.MaxValue;

		waitForRevive = false;
		waitForEnd = false;

		generalRole = null;
		protectRole = null;

		foreach (CoroutineMgr.CoroutineEx coroutine in rolesDisappearing.Values)
		{
			if (coroutine != null)
				coroutine.Stop();
		}
		rolesDisappearing.Clear();

		foreach (BaseRoleController obj in invisiblePlayers.Values)
		{
			if (obj.gameObject)
				GameObject.Destroy(obj.gameObject);
		}
		invisiblePlayers.Clear();
		visiblePlayers.Clear();

		if (roleArray != null)
		{
			for (int i = 0; i < roleArray.Count; ++i)
			{
				RoleController role = roleArray[i];
				rolePool.PoolObject(role);
			}
			roleArray.Clear();
		}
		roles.Clear();
		rolesNpcStageId.Clear();
		rolesNpcId.Clear();
		rolesOwnerId.Clear();
		rolesForceId.Clear();
		myRole = null;

		// Keys are copied because SkillDisappear removes entries. Its body has no yield return, so
		// one MoveNext runs it to completion.
		uint[] skillKeys = new uint[skillObjects.Count];
		skillObjects.Keys.CopyTo(skillKeys, 0);
		for (int i = 0; i < skillKeys.Length; ++i)
			SkillDisappear(skillKeys[i]).MoveNext();

		PlantController.current.Finalization();
		plantObjects.Clear();
		plantObjectSearchTable.Clear();

		TreasureController.ClearCache();

		Effect.ClearAllData();

		SquencerMgr.Clear();
		SquencerMgr.ClearSeqData();
		SquencerMgr.ClearPreLoadData();
		ClearHUDNumber();

		// UnloadAll receives loadingPicture before unused assets are released and a GC is forced.
		TextureManager.UnloadAll(loadingPicture);
		Resources.UnloadUnusedAssets();

		GC.Collect();
	}
	public void ClearHUDNumber()
	{
		UIHUD ui = UIs.GetUI<UIHUD>();
		if (ui)
			ui.ClearHUDNumber();
	}

	public void DecodeNpcAppear(Packet packet, bool showApproach)
	{
		// Get reads successive fields, so the reads here and in AnalysePacket must follow the
		// packet's field order.
		uint roleId = packet.Get<uint>(0);

		NpcAppearanceData data;
		List<ushort> status;
		Vector3 position;
		Quaternion rotation = Quaternion.identity;
		if (!NpcAppearanceData.AnalysePacket(packet, out data, out status, out position))
			return;

		// plantId is a 1-based index into the plant objects, so 3 takes objects[2]. A value of 0
		// or one out of range keeps the identity rotation.
		if (PlantController.data != null && data.plantId > 0 && data.plantId <= PlantController.data.objects.Count)
			rotation = PlantController.data.objects[data.plantId - 1].rotation;

		RoleAppear(EObject.Npc, new Appearance(roleId, data), position, rotation, showApproach, false, false, null, status);
	}

	public void DecodeRoleAppear(Packet packet)
	{
		uint roleId = packet.Get<uint>(0);

		AppearanceData appearance;
		List<ushort> status;
		Vector3 position;
		if (!AppearanceData.AnalysePacket(packet, out appearance, out status, out position))
			return;

		if (roleId == Role.Inst.roleId)
		{
			Role.Inst.appearanceData = appearance;
		}

		Appearance ap = new Appearance(roleId, appearance);
		// Read after the appearance fields. A non-zero owner means five skill ids follow (i runs
		// from 0 to 4).
		ap.ownerId = packet.Get<uint>(0);

		List<ushort> skills = null;
		if (ap.ownerId != 0)
		{
			skills = new List<ushort>();
			for (int i = 0; i <= 4; ++i)
				skills.Add(packet.Get<ushort>(0));
		}

		RoleAppear(EObject.Player, ap, position, Quaternion.identity, false, false, false, skills, status);
	}

	/// <summary>
	/// Creates or updates a role. It first cancels any pending disappearance, then reuses an
	/// existing controller, an invisible one, a new invisible one or a pooled full one. It then
	/// snaps the role to the floor, applies the approach style and starts the role. Exceptions
	/// inside the try are logged, not rethrown.
	/// </summary>
	public void RoleAppear(EObject kind, Appearance appearance, Vector3 position, Quaternion rotation, bool showApproach, bool showImmediate, bool isStatic = false, List<ushort> skills = null, List<ushort> status = null)
	{
		D.LogWarning(kind + " Appear!! " + appearance.Id + position.ToString());

		try
		{
			if (appearance == null)
				return;
			if (appearance.Id == 0)
				return;

			if (rolesDisappearing.ContainsKey(appearance.Id))
			{
				if (rolesDisappearing[appearance.Id] != null)
					rolesDisappearing[appearance.Id].Stop();
				rolesDisappearing.Remove(appearance.Id);
			}

			BaseRoleController baseRoleController = null;
			RoleController roleController = null;

			// Existing roles are updated in place. The index sets keep the entries made when the
			// controller was first created.
			if (roles.ContainsKey(appearance.Id))
			{
				baseRoleController = roles[appearance.Id];
				roleController = roles[appearance.Id];
			}
			else if (invisiblePlayers.ContainsKey(appearance.Id))
			{
				baseRoleController = invisiblePlayers[appearance.Id];
			}
			else if (playerLimit != -1 && this.kind == EStage.Town && appearance.Id != Role.Inst.roleId && !Data.Inst.npcData.ContainsKey(appearance.npcId) && visiblePlayers.Count >= playerLimit)
			{
				GameObject obj = new GameObject(appearance.Id.ToString() + "(Invisible)");
				obj.layer = 8;
				baseRoleController = obj.AddComponent<BaseRoleController>();
				invisiblePlayers.Add(appearance.Id, baseRoleController);
			}
			else
			{
				string objectName = string.Empty;
				if (kind == EObject.Player)
				{
					objectName = (appearance.Id == Role.Inst.roleId) ? "Role" : "Player";
				}
				else
				{
					objectName = (appearance.ownerId != 0) ? "Warrior" : "Npc";
				}

				GameObject obj = rolePool.GetObject().gameObject;
				obj.name = appearance.Id.ToString() + "(" + objectName + ")";
				obj.layer = 8;
    
				baseRoleController = obj.GetComponent<RoleController>();
				roleController = (RoleController)baseRoleController;

				roles.Add(appearance.Id, roleController);
				roleArray.Add(roleController);

				// NPCs are indexed by npc id. Other non-local players go into visiblePlayers,
				// which is the count the town cap checks.
				if (Data.Inst.npcData.ContainsKey(appearance.npcId))
				{
					if (!rolesNpcId.ContainsKey(appearance.npcId))
						rolesNpcId.Add(appearance.npcId, new HashSet<uint>());
					if (!rolesNpcId[appearance.npcId].Contains(appearance.Id))
					{
						rolesNpcId[appearance.npcId].Add(appearance.Id);
					}
				}
				else if (appearance.Id != Role.Inst.roleId)
				{
					if (!visiblePlayers.Contains(appearance.Id))
						visiblePlayers.Add(appearance.Id);
				}

				if (Data.Inst.npcStageData.ContainsKey(appearance.npcStageId))
				{
					if (!rolesNpcStageId.ContainsKey(appearance.npcStageId))
						rolesNpcStageId.Add(appearance.npcStageId, new HashSet<uint>());
					if (!rolesNpcStageId[appearance.npcStageId].Contains(appearance.Id))
						rolesNpcStageId[appearance.npcStageId].Add(appearance.Id);
				}
        
				if (appearance.ownerId != 0)
				{
					if (!rolesOwnerId.ContainsKey(appearance.ownerId))
						rolesOwnerId.Add(appearance.ownerId, new HashSet<uint>());
					if (!rolesOwnerId[appearance.ownerId].Contains(appearance.Id))
						rolesOwnerId[appearance.ownerId].Add(appearance.Id);
				}

				if (appearance.force != 0)
				{
					if (!rolesForceId.ContainsKey(appearance.force))
						rolesForceId.Add(appearance.force, new HashSet<uint>());
					if (!rolesForceId[appearance.force].Contains(appearance.Id))
						rolesForceId[appearance.force].Add(appearance.Id);
				}

				// The local player is tagged Player, and the camera's ClearSight targets are reset
				// to just this transform.
				if (appearance.Id == Role.Inst.roleId)
				{
					obj.tag = "Player";
					ClearSight clearSight = Camera.main.GetComponent<ClearSight>();
					if (clearSight)
					{
						clearSight.Clear();
						clearSight.AddTarget(baseRoleController.transform);
					}
				}
			}

			if (appearance.Id == Role.Inst.roleId)
			{
				myRole = roleController;
				CameraController.Inst.LookAt(baseRoleController.transform);
			}

			// Probes the floor at an offset of min(radius, height/2). Example: radius 1.5 and
			// height 2 probe 1.0 units out.
			position = GetFloorPosition(position, Mathf.Min(appearance.radius, appearance.height * 0.5F));

			baseRoleController.kind = kind;
			baseRoleController.appearance = appearance;
			baseRoleController.transform.parent = roleRoot.transform;
			baseRoleController.transform.position = position;
			baseRoleController.transform.localRotation = rotation;
			baseRoleController.transform.localScale = Vector3.one;

			baseRoleController.showApproach = false;
			// Approach effects apply only in Normal state, when the caller asks and the role has
			// npc data. UpJump starts 20 units up; BackJump also starts 20 units behind, along the
			// rotation set just above.
			if (state == EStageState.Normal && showApproach && Data.Inst.npcData.ContainsKey(appearance.npcId))
			{
				switch (Data.Inst.npcData[appearance.npcId].approach)
				{
					case EApproach.Immediately:
						break;
					case EApproach.Fade:
						baseRoleController.showApproach = true;
						break;
					case EApproach.Stand:
						baseRoleController.showApproach = true;
						break;
					case EApproach.UpJump:
						baseRoleController.transform.position = position + (Vector3.up * 20.0F);
						baseRoleController.showApproach = true;
						break;
					case EApproach.BackJump:
						baseRoleController.transform.position = position + (Vector3.up * 20.0F) + (baseRoleController.transform.forward * -20.0F);
						baseRoleController.showApproach = true;
						break;
				}
			}

			// Full controllers get AI skills, statuses and DoStart. While a sequencer plays, some
			// are hidden and their ids registered with SquencerMgr.
			if (roleController)
			{
				if (skills != null)
					roleController.UpdateAI(skills);

				if (status != null)
				{
					for (int i = 0; i < status.Count; ++i)
						roleController.AddStatus(status[i], 0);
				}
				roleController.DoStart(showImmediate, isStatic);

				if (CheckInvisibleInSeq(roleController))
					SquencerMgr.AddInvisibleRoleID(appearance.Id);
			}
			else
			{
				// Invisible players only store their skills and statuses, so UpdateQuality can
				// rebuild them later as full roles.
				if (skills != null)
					baseRoleController.skills = skills;
				else
					baseRoleController.skills.Clear();

				baseRoleController.status.Clear();
				if (status != null)
				{
					for (int i = 0; i < status.Count; ++i)
						baseRoleController.status.Add(status[i]);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Removes the role from the minimap. A full role then plays its Disappear coroutine, and
	/// repeated calls while it runs are ignored; any other id is removed at once.
	/// </summary>
	public void RoleDisappear(uint roleId, EObjectDisappear kind)
	{
		UIBattle ui = UIs.GetUI<UIBattle>();
		if (ui != null)
			ui.miniMapController.RoleDisappear(roleId);

		if (roles.ContainsKey(roleId))
		{
			if (rolesDisappearing.ContainsKey(roleId))
				return;
			rolesDisappearing.Add(roleId, CoroutineMgr.StartCoroutineEx(roles[roleId].Disappear(kind)));
		}
		else
			RoleDisappear(roleId);
	}

	/// <summary>
	/// Immediate removal. It stops any pending disappear coroutine, unindexes the role and returns
	/// it to the pool, or destroys an invisible player's object. An unknown id only logs.
	/// </summary>
	public void RoleDisappear(uint roleId)
	{
		D.LogWarning("Role " + roleId + " Disappear!!");

		if (rolesDisappearing.ContainsKey(roleId))
		{
			if (rolesDisappearing[roleId] != null)
				rolesDisappearing[roleId].Stop();
			rolesDisappearing.Remove(roleId);
		}

		if (visiblePlayers.Contains(roleId))
			visiblePlayers.Remove(roleId);

		RoleController role = null;
		if (roles.TryGetValue(roleId, out role))
		{
			roles.Remove(roleId);

			HashSet<uint> ids = null;
			if (rolesNpcId.TryGetValue(role.npcId, out ids))
				ids.Remove(roleId);
			if (rolesNpcStageId.TryGetValue(role.npcStageId, out ids))
				ids.Remove(roleId);
			if (rolesOwnerId.TryGetValue(role.appearance.ownerId, out ids))
				ids.Remove(roleId);
			// Uses the role's current force, which RoleChangeForce keeps in step with
			// rolesForceId.
			if (rolesForceId.TryGetValue(role.force, out ids))
				ids.Remove(roleId);

			roleArray.Remove(role);
			rolePool.PoolObject(role);
		}
		else if (invisiblePlayers.ContainsKey(roleId))
		{
			GameObject.Destroy(invisiblePlayers[roleId].gameObject);
			invisiblePlayers.Remove(roleId);
		}
	}

	/// <summary>
	/// Reuses the object for a known id, otherwise creates one under skillRoot. The skill faces its
	/// owner's focus target, flattened to the horizontal plane, else identity, and is
	/// re-initialized on every call.
	/// </summary>
	public void SkillAppear(uint objectId, uint ownerId, ushort skillId, Vector3 position)
	{
		SkillController skill = null;

		if (!skillObjects.ContainsKey(objectId))
		{
			GameObject obj = new GameObject("Skill_" + objectId);
			obj.transform.parent = skillRoot.transform;
			skill = NGUITools.AddMissingComponent<SkillController>(obj);
			skillObjects.Add(objectId, skill);
		}
		else
			skill = skillObjects[objectId];
		
		skill.ownerId = ownerId;
		skill.skillId = skillId;
		skill.transform.position = position;
		skill.transform.localScale = Vector3.one;
		if (roles.ContainsKey(ownerId) && roles[ownerId].focusRole)
		{
			Vector3 v = roles[ownerId].focusRole.position - roles[ownerId].position;
			v.y = 0.0F;
			skill.transform.rotation = Quaternion.LookRotation(v);
		}
		else
			skill.transform.rotation = Quaternion.identity;
		skill.Initialization();
	}

	/// <summary>
	/// Has no yield return, so a single MoveNext finalizes and removes the skill. An unknown id
	/// does nothing.
	/// </summary>
	public IEnumerator SkillDisappear(uint objectId)
	{
		if (!skillObjects.ContainsKey(objectId))
			yield break;

		skillObjects[objectId].Finalization();
		skillObjects.Remove(objectId);
	}

	/// <summary>
	/// The plantId entry is replaced, but the search table only appends, so registering the same
	/// object twice lists it twice.
	/// </summary>
	public void ObjectAppear(PlantObjectController plantObject)
	{
		if (plantObject == null)
			return;
		if (UIDebug.battleLog)
			D.LogWarning(plantObject.kind + " Appear!!");
		if (!plantObjects.ContainsKey(plantObject.plantId))
			plantObjects.Add(plantObject.plantId, plantObject);
		else
			plantObjects[plantObject.plantId] = plantObject;

		if (!plantObjectSearchTable.ContainsKey((ushort)plantObject.phase))
		{
			plantObjectSearchTable.Add((ushort)plantObject.phase, new Dictionary<EPlantObject, List<PlantObjectController>>(EPlantObjectComparer.comparer));
		}
		if (!plantObjectSearchTable[(ushort)plantObject.phase].ContainsKey(plantObject.kind))
		{
			plantObjectSearchTable[(ushort)plantObject.phase].Add(plantObject.kind, new List<PlantObjectController>());
		}
		plantObjectSearchTable[(ushort)plantObject.phase][plantObject.kind].Add(plantObject);
	}

	private float GetHeightByRaycastFromUp(Vector3 oriPosition, float radius, Vector3 dir)
	{
		RaycastHit raycastHit = new RaycastHit();
		// Casts straight down from 1000 units above the point offset by radius along dir.
		// float.MinValue marks a miss.
		if (Physics.Raycast(oriPosition + dir * radius + Vector3.up * 1000.0F, Vector3.down, out raycastHit, float.PositiveInfinity, Function.GetLayerMask(false, 30)))
			return raycastHit.point.y;
		return float.MinValue;
	}
	public Vector3 GetSimpleFloorPosition(Vector3 oriPosition)
	{
		RaycastHit raycastHit = new RaycastHit();
		// Returns Vector3.zero on a miss, which callers cannot tell apart from a hit at the
		// origin.
		if (Physics.Raycast(oriPosition + Vector3.up * 1000.0F, Vector3.down, out raycastHit, float.PositiveInfinity, Function.GetLayerMask(false, 30)))
			return new Vector3(oriPosition.x, raycastHit.point.y + 0.1F, oriPosition.z);
		return Vector3.zero;
	}
	/// <summary>
	/// Takes the highest of four probes along world forward, back, left and right, and lifts it
	/// 0.1. Example: hits at 2.0 and 2.5 give y 2.6. If all four miss, the input position is
	/// returned unchanged.
	/// </summary>
	public Vector3 GetFloorPosition(Vector3 oriPosition, float radius)
	{
		float y = float.MinValue;
		float v = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.forward);
		if (v > y)
			y = v;
		v = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.back);
		if (v > y)
			y = v;
		v = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.left);
		if (v > y)
			y = v;
		v = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.right);
		if (v > y)
			y = v;
		if (y != float.MinValue)
			return new Vector3(oriPosition.x, y + 0.1F, oriPosition.z);
		return oriPosition;
	}

	/// <summary>
	/// Returns the first match in roleArray order; several roles can share an npc id.
	/// </summary>
	public RoleController GetNpcRole(ushort npcId)
	{
		for (int i = 0; i < roleArray.Count; ++i)
		{
			RoleController role = roleArray[i];
			if (role == null)
				continue;
			if (role.npcId != npcId)
				continue;
			return role;
		}
		return null;
	}

	/// <summary>
	/// Roles without npc-stage data are skipped; the first rank match wins.
	/// </summary>
	public RoleController GetRoleByNpcRank(ENpcRank rank)
	{
		for (int i = 0; i < roleArray.Count; ++i)
		{
			RoleController role = roleArray[i];
			if (role == null)
				continue;

			NpcStageData npcStageData;
			if (!Data.Inst.npcStageData.TryGetValue(role.npcStageId, out npcStageData))
				continue;
			if (npcStageData.rank != rank)
				continue;

			return role;
		}
		return null;
	}

	public PlantObjectController GetPlantObject(ushort phase, EPlantObject kind)
	{
		if (!plantObjectSearchTable.ContainsKey(phase))
			return null;
		if (!plantObjectSearchTable[phase].ContainsKey(kind))
			return null;
		if (plantObjectSearchTable[phase][kind].Count <= 0)
			return null;

		return plantObjectSearchTable[phase][kind][0];
	}

	/// <summary>
	/// Goes through kinds in dictionary order. A single name match in a kind wins outright.
	/// Otherwise coordinates are compared after Floor, so pos (3.7, 0.2, -1.4) matches an object
	/// whose floors are (3, 0, -2).
	/// </summary>
	public PlantObjectController GetPlantController(ushort phase, string plantName, Vector3 pos)
	{
		Dictionary<EPlantObject, List<PlantObjectController>> plantObjectDictionary = null;
		if (!plantObjectSearchTable.TryGetValue(phase, out plantObjectDictionary))
			return null;

		EPlantObject[] kinds = new EPlantObject[plantObjectDictionary.Keys.Count];
		plantObjectDictionary.Keys.CopyTo(kinds, 0);
		EPlantObject kind;
		for (int i = 0; i < kinds.Length; ++i)
		{
			kind = kinds[i];

			List<PlantObjectController> ary = plantObjectDictionary[kind];

			List<PlantObjectController> objs = new List<PlantObjectController>();
			for (int j = 0; j < ary.Count; ++j)
			{
				if (!ary[j].ChildObject)
					continue;
				if (ary[j].ChildObject.name.Equals(plantName))
					objs.Add(ary[j]);
			}
			if (objs.Count == 1)
				return objs[0];
			else
			{
				foreach (PlantObjectController controler in objs)
				{
					Vector3 checkPos = controler.ChildObject.transform.position;
					if (Mathf.Floor(checkPos.x).Equals(Mathf.Floor(pos.x)))
						if (Mathf.Floor(checkPos.y).Equals(Mathf.Floor(pos.y)))
							if (Mathf.Floor(checkPos.z).Equals(Mathf.Floor(pos.z)))
								return controler;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Counts down past ids already in roles and returns the current value before moving on. The
	/// first call gives uint.MaxValue, the next uint.MaxValue-1. After more than 100 collisions it
	/// returns 0, an id RoleAppear ignores.
	/// </summary>
	public uint GetFreeRoleId()
	{
		int index = 0;
		while (roles.ContainsKey(lastCreateRoleId) && index < 1000)
		{
			--lastCreateRoleId;
			++index;
			if (index > INIT_POOL_NUM)
				return 0;
		}
		return lastCreateRoleId--;
	}

	/// <summary>
	/// These return the live index set or null. Changing the returned set changes the index.
	/// </summary>
	public HashSet<uint> GetRoleIdByNpcId(ushort npcId)
	{
		return rolesNpcId.ContainsKey(npcId) ? rolesNpcId[npcId] : null;
	}

	public HashSet<uint> GetRoleIdByNpcStageId(ushort npcStageId)
	{
		return rolesNpcStageId.ContainsKey(npcStageId) ? rolesNpcStageId[npcStageId] : null;
	}

	public HashSet<uint> GetRoleIdByOwnerId(uint ownerId)
	{
		return rolesOwnerId.ContainsKey(ownerId) ? rolesOwnerId[ownerId] : null;
	}

	/// <summary>
	/// Moves the id from its old force set to the new one before updating the role. If the role is
	/// a player, every non-player's HUD name is refreshed.
	/// </summary>
	public void RoleChangeForce(uint roleId, byte force)
	{
		if (!roles.ContainsKey(roleId))
			return;

		byte oldForce = roles[roleId].force;
		if (rolesForceId.ContainsKey(oldForce) && rolesForceId[oldForce].Contains(roleId))
			rolesForceId[oldForce].Remove(roleId);

		if (!rolesForceId.ContainsKey(force))
			rolesForceId.Add(force, new HashSet<uint>());
		if (!rolesForceId[force].Contains(roleId))
			rolesForceId[force].Add(roleId);

		roles[roleId].force = force;

		if (roles[roleId].isPlayer)
		{
			foreach (RoleController role in roles.Values)
			{
				if (!role.isPlayer && role.hudController)
					role.hudController.UpdateName(false);
			}
		}
	}

	/// <summary>
	/// With exclude, returns the union of every other force's set, or null when no other force key
	/// exists. Example: {1:{a}, 2:{b,c}} with forceId 1 gives {b,c}.
	/// </summary>
	public HashSet<uint> GetRoleIdByForceId(byte forceId, bool exclude = false)
	{
		if (exclude)
		{
			HashSet<uint> ids = null;
			foreach (byte id in rolesForceId.Keys)
			{
				if (id == forceId)
					continue;

				if (ids == null)
					ids = new HashSet<uint>();
				foreach (uint roleId in rolesForceId[id])
				{
					if (!ids.Contains(roleId))
						ids.Add(roleId);
				}
			}
			return ids;
		}
		else
			return rolesForceId.ContainsKey(forceId) ? rolesForceId[forceId] : null;
	}

	/// <summary>
	/// Switches trigger objects from the old phase's end state to the new phase's start state. It
	/// then waits for normal time scale, for example after GeneralDisappear's 0.05, and queues the
	/// phase's sequencer or shows guides directly.
	/// </summary>
	public IEnumerator ChangePhase(ushort phase, ushort sequencerId, uint messageId)
	{
		D.Log("Change Phase [" + phase + "] Sequencer [" + sequencerId + "] Message [" + messageId + "]");

		CameraController.Inst.StopRandomShake();

		if (this.plantObjectSearchTable.ContainsKey(this.phase))
		{
			foreach (EPlantObject kind in this.plantObjectSearchTable[this.phase].Keys)
			{
				switch (kind)
				{
					case EPlantObject.Trigger:
						foreach (PlantObjectController plantObject in this.plantObjectSearchTable[this.phase][kind])
						{
							// Only triggers flagged endChange are switched when their phase ends.
							if (plantObject.endChange)
								plantObject.SetActive(plantObject.endSwitch);
						}
						break;
					default:
						break;
				}
			}
		}


		this.phase = phase;

		if (this.plantObjectSearchTable.ContainsKey(phase))
		{
			foreach (EPlantObject kind in this.plantObjectSearchTable[this.phase].Keys)
			{
				switch (kind)
				{
					case EPlantObject.Trigger:
						foreach (PlantObjectController plantObject in this.plantObjectSearchTable[this.phase][kind])
						{
							plantObject.SetActive(plantObject.startSwitch);
						}
						break;
					default:
						break;
				}
			}
		}

		ushort waitStageId = stageId;
		// Aborts if the stage changes while waiting, so shows never leak into the next stage.
		while (Time.timeScale != 1.0F && waitStageId == stageId)
			yield return null;
		if (waitStageId != stageId)
			yield break;

		if (sequencerId > 0)
		{
			PlayStageShow(EStageShow.Sequeencer, sequencerId, new SquencerMgr.ObjectCallBack(SequencerCallback), messageId);
		}
		else
		{
			ShowGuide();
            if (messageId > 0)
				UIs.AddCenterMessage(Text.Get(messageId));
		}

		// Phase 1 queues the start effect when the stage data asks for it.
		if (phase == 1 && Data.Inst.stageData.ContainsKey(stageId))
		{
			if (Data.Inst.stageData[stageId].startShow)
			{
				PlayStageShow(EStageShow.StageStartShow);
			}
		}
		Teach.Inst.CheckTeach(ETeachKind.NewHand, ETeachCondition.WaitPhase, phase);
	}

	/// <summary>
	/// Towns only; every role re-evaluates its mission visibility.
	/// </summary>
	public void UpdateMissionNpcVisible(bool fade)
	{
		if (kind != EStage.Town)
			return;
		for (int i = 0; i < roleArray.Count; ++i)
		{
			RoleController role = roleArray[i];
			role.UpdateMissionVisible(Mission.Inst.mainMission, fade);
		}
	}

	/// <summary>
	/// Runs when a phase sequencer ends. The parameter is the boxed message id from ChangePhase,
	/// and it is shown only when it is a non-zero uint.
	/// </summary>
	public void SequencerCallback(object parameter)
	{
		state = EStageState.Normal;
		ClientSocket.Send((byte)10, (byte)3, false);
		ShowGuide();
		if (parameter != null && parameter is uint && (uint)parameter > 0)
			UIs.AddCenterMessage(Text.Get((uint)parameter));
	}

	/// <summary>
	/// Parameters must match the casts the corresponding Update case performs.
	/// </summary>
	public void PlayStageShow(EStageShow kind, params object[] paramList)
	{

		showQueue.Add(new StageShow(kind, paramList));
	}

	public void ShowGuide()
	{
		if (!plantObjectSearchTable.ContainsKey(phase))
			return;
		if (!plantObjectSearchTable[phase].ContainsKey(EPlantObject.Guide))
			return;
		for (int i = 0; i < plantObjectSearchTable[phase][EPlantObject.Guide].Count; ++i)
		{
			plantObjectSearchTable[phase][EPlantObject.Guide][i].SetActive(true);
		}
	}

	/// <summary>
	/// Requires stage data. A player death records whether the stage allows revival, and only then
	/// takes the revive path after the delay; other deaths go to CheckStageEnd.
	/// </summary>
	public void CheckRoleDead(bool isPlayer, float waitSeconds)
	{
		StageData stageDataTmp;
		if (!Data.Inst.stageData.TryGetValue(stageId, out stageDataTmp))
			return;

		if (isPlayer)
			waitForRevive = stageDataTmp.deadCanRevive;

		CoroutineMgr.StartCoroutineEx(DelayCheckRevive(isPlayer && waitForRevive));
	}

	public IEnumerator DelayCheckRevive(bool checkRevive)
	{
		ushort reviveStageId = stageId;

		// Scaled-time delay; aborts if the stage changed meanwhile.
		yield return new WaitForSeconds(2.0F);

		if (reviveStageId != stageId)
			yield break;

		if (checkRevive)
			CheckRevive();
		else
			CheckStageEnd();
	}

	public void CheckRevive()
	{
		// Queries both revive goods; the result arrives in ReviveMoneyQueryCallback.
		Mall.Inst.Send_UIQueryAndConsume(new EUISell[]{ EUISell.MoneyRevive, EUISell.CashRevive }, ReviveMoneyQueryCallback);
	}

	private void ReviveMoneyQueryCallback(bool success, EUISell[] ids)
	{
		if (success)
		{
			EUISell consumeGoods = EUISell.None;
			// MoneyRevive is offered while its consumer count is 0, otherwise CashRevive. The
			// price text uses the mall's nextPrice, or fixed fallback values when the good has no
			// entry.
			if (Mall.Inst.GetUIConsumerCount(EUISell.MoneyRevive) == 0)
			{
				consumeGoods = EUISell.MoneyRevive;
			}
			else
			{
				consumeGoods = EUISell.CashRevive;
			}

			string str = string.Empty;
			if (Mall.Inst.uiConsumer.ContainsKey(consumeGoods))
			{
				if (consumeGoods == EUISell.CashRevive)
				{
					str = string.Format(Text.Get(132), Mall.Inst.uiConsumer[consumeGoods].nextPrice);
				}
				else
				{
					str = string.Format(Text.Get(143), Mall.Inst.uiConsumer[consumeGoods].nextPrice);
				}
			}
			else
			{
				if (consumeGoods == EUISell.CashRevive)
				{
					str = string.Format(Text.Get(143), 10);
				}
				else
				{
					str = string.Format(Text.Get(132), 3000);
				}
			}

			UIs.OpenWaitUI<UICheckBox>(Text.Get(147), str, Text.Get(840), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(ReviveCheckCallback), consumeGoods);
		}
		else
		{
			// A failed query is handled like declining the revive.
			ReviveUIConsumerCallback(false, EUISell.None);
		}
	}

	private void ReviveCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		EUISell consumeGoods = (EUISell)param;

		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				UIs.CloseUI<UICheckBox>();
				// If the player cannot afford the money revive, the dialog reopens offering
				// CashRevive with this same callback.
				if (consumeGoods == EUISell.MoneyRevive && !Role.Inst.CheckPrice(ECurrency.Money, Mall.Inst.uiConsumer[EUISell.MoneyRevive].nextPrice))
				{
					string str = string.Empty;
					if (Mall.Inst.uiConsumer.ContainsKey(EUISell.CashRevive))
					{
						str = string.Format(Text.Get(132), Mall.Inst.uiConsumer[EUISell.CashRevive].nextPrice);
					}
					else
					{
						str = string.Format(Text.Get(132), 10);
					}
					UIs.OpenWaitUI<UICheckBox>(Text.Get(147), str, Text.Get(840), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(ReviveCheckCallback), EUISell.CashRevive);
				}
				else 
				{
					Mall.Inst.Send_UIConsume(consumeGoods, null, ReviveUIConsumerCallback, CheckRevive);
				}
				break;
			case UICheckBox.ECheckResult.False:
				UIs.CloseUI<UICheckBox>();
				ReviveUIConsumerCallback(false, EUISell.None);
				break;
		}
	}

	/// <summary>
	/// Clears the revive wait in every case; only failure goes on to check for the end of the
	/// stage.
	/// </summary>
	public void ReviveUIConsumerCallback(bool success, EUISell id)
	{
		waitForRevive = false;

		if (success)
		{
		}
		else
		{
			CheckStageEnd();
		}
	}

	/// <summary>
	/// Ends the stage once. It returns early while a revive is pending, in towns, or while the
	/// player is alive; a player missing from roles counts as dead. waitForEnd blocks repeats until
	/// OnChangeStage.
	/// </summary>
	public void CheckStageEnd()
	{
		if (waitForRevive)
			return;

		if (kind == EStage.Town)
			return;

		if (roles.ContainsKey(Role.Inst.roleId) && !roles[Role.Inst.roleId].isDead)
			return;

		StageData stageDataTmp;
		if (!Data.Inst.stageData.TryGetValue(stageId, out stageDataTmp))
			return;

		// With team checking, any living owned role with plantId 0 keeps the stage going.
		if (stageDataTmp.deadCheckAllTeam)
		{
			HashSet<uint> ownerRoleIds = GetRoleIdByOwnerId(Role.Inst.roleId);
			if (ownerRoleIds != null)
			{
				foreach (uint roleId in ownerRoleIds)
				{
					if (roles.ContainsKey(roleId) && roles[roleId].plantId == 0 && !roles[roleId].isDead)
						return;
				}
			}
		}

		if (waitForEnd) 
			return;
		waitForEnd = true;

		if (!Teach.Inst.IsTeachLock())
		{
			
            // UIImprove is skipped for PublicEnemy activities; the teach prompt is queued only for
            // quest stages.
            if (!Data.Inst.activityData.ContainsKey(activityId) || 
				!Data.Inst.activityData[activityId].activityKind.In(EActivity.PublicEnemy))
			{
				UIs.OpenTownUI<UIImprove>();
			}
            if (kind == EStage.Quest && !Teach.Inst.IsTeachLock())
            {
                UIs.OpenTownUI<UITeach>(false, Text.Get(70504), Text.Get(70505), Text.Get(70501), null, (ushort)21109);
            }
		}

		if (stageDataTmp.deadSendLeaveStage)
			ClientSocket.Send((byte)10, (byte)9, true);
	}

	/// <summary>
	/// During a sequencer, hides active non-player roles that are owned by the player, have npc id
	/// 0 or have any owner. It returns true so the caller can register the id.
	/// </summary>
	public bool CheckInvisibleInSeq(RoleController role)
	{
		if (!SquencerMgr.IsPlaying)
			return false;

		if (role.isPlayer)
			return false;

		if (!role.gameObject.activeInHierarchy)
			return false;

		if (role.ownerIsPlayer ||
			role.npcId == 0 || 
			role.ownerId != 0)
		{
			role.SetActive(false);
			return true;
		}

		return false;
	}
	public HashSet<uint> SetAllRolesInvisibleExceptPlayer(List<uint> exceptions)
	{
		HashSet<uint> hiddenRoleIds = new HashSet<uint>();
		uint[] roleIds = new uint[roles.Keys.Count];
		roles.Keys.CopyTo(roleIds, 0);
		for (int i = 0; i < roleIds.Length; ++i)
		{
            if (roles[roleIds[i]].isPlayer)
				continue;
			if (!roles[roleIds[i]].gameObject.activeInHierarchy)
				continue;
			// The same rules as CheckInvisibleInSeq, plus NPCs with roleId below 4000000000 and a
			// non-zero force other than the player's. Ids in exceptions stay visible, and the
			// returned set feeds SetRolesVisible.
			if (roles[roleIds[i]].ownerIsPlayer || roles[roleIds[i]].npcId == 0 || roles[roleIds[i]].ownerId != 0 || 
                (roles[roleIds[i]].roleId < 4000000000U && roles[roleIds[i]].npcId != 0 && roles[roleIds[i]].force != 0 && roles[roleIds[i]].force != this.player.force))
            {
				if (!exceptions.Contains(roleIds[i]))
				{
					roles[roleIds[i]].SetActive(false);
					hiddenRoleIds.Add(roleIds[i]);
				}
			}
		}
		return hiddenRoleIds;
	}

	/// <summary>
	/// Ids that left roles in the meantime are skipped.
	/// </summary>
	public void SetRolesVisible(HashSet<uint> idAy)
	{
		foreach (uint roleId in idAy)
		{
            if (roles.ContainsKey(roleId))
            {
                roles[roleId].SetActive(true);
            }
            
		}
	}

	/// <summary>
	/// Accepts only the first general, and only when the player has AI and the general is within
	/// maxChaseDistance. Squared distances are compared: max 10 means 100. It then updates the
	/// battle UI and plays the stage's general music if one is set.
	/// </summary>
	public void GeneralRoleAppear(RoleController generalRole)
	{
		if (!generalRole.isGeneral)
			return;
		if (this.generalRole)
			return;
		if (!player || !player.AI)
			return;
		if ((player.position - generalRole.position).sqrMagnitude > Mathf.Pow(player.AI.maxChaseDistance, 2.0F))
			return;
		this.generalRole = generalRole;

		UIBattle ui = UIs.GetUI<UIBattle>();
		if (ui != null && ui.isVisible)
			ui.UpdateGeneralRoleAppear();

		if (Data.Inst.stageData.ContainsKey(stageId))
		{
			if (Data.Inst.stageData[stageId].generaBGM != 0)
			{
				Audio.PlayMusic(Data.Inst.stageData[stageId].generaBGM, 0.0F);
			}
		}

	}

	/// <summary>
	/// Only the first protect role is kept until OnChangeStage clears it.
	/// </summary>
	public void ProtectRoleAppear(RoleController protectRole)
	{
		if (this.protectRole)
			return;
		this.protectRole = protectRole;

		UIBattle ui = UIs.GetUI<UIBattle>();
		if (ui != null && ui.isVisible)
			ui.UpdateProtectRoleAppear();
	}

	private IEnumerator GeneralDisappear(uint generalRoleId, uint killRoleId)
	{
		RoleController general = roles.ContainsKey(generalRoleId) ? roles[generalRoleId] : null;
		RoleController killer = roles.ContainsKey(killRoleId) ? roles[killRoleId] : null;


		// Slows time to 0.05 for the camera circle's lerp plus rotate durations. While the camera
		// circles the general at 60% of its height, only the general, the killer and their effects
		// are rendered.
		Main.SetTimeScale(0.05F, CameraController.Inst.circleLerpTime + CameraController.Inst.circleRotateTime);
		Effect.Play((ushort)5010, false, (byte)5, Vector3.zero, Vector3.zero);
		Audio.PlaySound((ushort)20027);
		UIs.ShowFullScreenColor(Color.white, 0.04F, Ease.Linear, Ease.Linear);

		if (general)
			CameraController.Inst.StartCircleMoving(general.transform, general.height * 0.6F);

		List<GameObject> visibleList = new List<GameObject>();
		if (general && general.modelController && general.modelController.renderer && general.modelController.renderer.gameObject)
		{
			visibleList.Add(general.modelController.renderer.gameObject);
			visibleList.AddRange(Effect.GetEffectsByOwnerId(generalRoleId));
		}
		if (killer && killer.modelController && killer.modelController.renderer && killer.modelController.renderer.gameObject)
		{
			visibleList.Add(killer.modelController.renderer.gameObject);
			visibleList.AddRange(Effect.GetEffectsByOwnerId(killRoleId));
		}
		if (visibleList.Count > 0)
			yield return CoroutineMgr.StartCoroutineEx(CameraController.Inst.SetOnlySee(visibleList.ToArray(), CameraController.Inst.circleLerpTime + CameraController.Inst.circleRotateTime)).coroutine;

		// WaitForSeconds uses scaled time, so this wait stretches if time is still slowed.
		if (CameraController.Inst.circleEndWaitTime > 0.0F)
			yield return new WaitForSeconds(CameraController.Inst.circleEndWaitTime);

		CameraController.Inst.StopCircleMoving();
		CameraController.Inst.CameraPositionUpdate();

		state = EStageState.Normal;
	}

	private void StageEndShowCallback()
	{
		state = EStageState.Normal;
	}

	/// <summary>
	/// Only quest stages meeting the level requirement pass. The main mission's target stage always
	/// passes; otherwise puzzle achievement must exceed 0, 3 or 6 by difficulty. Example:
	/// achievement 4 allows Normal and Nightmare but not Hell.
	/// </summary>
	public bool CheckStage(ushort stageId)
	{
		StageData stageDataTmp;
		if (!Data.Inst.stageData.TryGetValue(stageId, out stageDataTmp))
			return false;

		if (stageDataTmp.kind != EStage.Quest)
			return false;

		if (Role.Inst.roleData.level < stageDataTmp.requireLevel)
			return false;

		if (stageId == (Data.Inst.missionData.ContainsKey(Mission.Inst.mainMission.Id) ? Data.Inst.missionData[Mission.Inst.mainMission.Id].contentParameters[0] : 0))
			return true;

		switch (stageDataTmp.difficulty)
		{
			case EStageDifficulty.Normal:
				return Role.Inst.GetPuzzleAchieve(stageDataTmp.townId, stageDataTmp.puzzleId) > 0;
			case EStageDifficulty.Nightmare:
				return Role.Inst.GetPuzzleAchieve(stageDataTmp.townId, stageDataTmp.puzzleId) > 3;
			case EStageDifficulty.Hell:
				return Role.Inst.GetPuzzleAchieve(stageDataTmp.townId, stageDataTmp.puzzleId) > 6;
			default:
				return false;
		}
	}

	private float lastSendRequestStageInfo = 0F;
	public void SendRequestStageInfo()
	{
		// Throttles to one request per real-time second. Example: a send at 10.2 blocks any call
		// until after 11.2.
		if (lastSendRequestStageInfo >= Time.realtimeSinceStartup)
			return;
		lastSendRequestStageInfo = Time.realtimeSinceStartup + 1F;

		ClientSocket.Send((byte)10, (byte)19, true);
	}

	public static string GetTimeStamp(DateTime dataTime)
	{
		// Seconds since the Unix epoch, ignoring DateTime.Kind. Convert.ToInt64 rounds to nearest
		// with ties to even, so 1.5 seconds becomes 2.
		return Convert.ToInt64((dataTime - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
	}
}

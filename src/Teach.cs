/*
 * Runs the game's tutorials: it picks a tutorial entry from the tutorial table, walks its chain of
 * finger steps, and reports finished tutorials to the server as flags. CheckTeach either searches
 * for a new tutorial by kind and opens or updates UITeach through DoTeachUI, or forwards a
 * condition report to the matching wait check. SetCondition reads the current step's conditionKind
 * and sets up a wait: click hooks, a target position, a phase, stage, mission or UI name, a timer,
 * or a server request. When a wait is met, SendNext clears the waits and shows the next finger
 * step, or, when the chain has ended, sends the tutorial's checkFlag. The server's reply in
 * ProtocolResult writes that flag into Role.commonFlag and searches again for beginner tutorials.
 * Update polls the position and timer waits every frame, and teachQueue holds tutorials that could
 * not be shown yet until CheckTempQueue can show them.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 教學.
/// </summary>
public class Teach : Singleton<Teach>
{
	/// <summary>
	/// Filled from Data.Inst.teachInfoData on the first read of TeachAy. If that source is still
	/// null, the getter tries again on every read.
	/// </summary>
	private TeachInfo[] mTeachAy = null;
	public TeachInfo[] TeachAy
	{
		get
		{
			if (mTeachAy == null)
				mTeachAy = Data.Inst.teachInfoData;
			return mTeachAy;
		}
	}

	/// <summary>
	/// Lazily cached step table, indexed directly by fingerNo and by TeachFingerinfo.id throughout
	/// this class.
	/// </summary>
	private TeachFingerInfo[] mTeachFingerAy = null;
	public TeachFingerInfo[] TeachFingerAy
	{
		get
		{
			if (mTeachFingerAy == null)
				mTeachFingerAy = Data.Inst.teachFingerInfoData;
			return mTeachFingerAy;
		}
	}

	private bool isCheckPos = false;			// 確認船長位置.
	private bool isCheckWaitTime = false;		// 確認計時.
	private bool isLockSendFlag = false; 		// 是否鎖送教學Flag.
	private bool isJumpNext = false;			// 是否跳教學.
	/// <summary>
	/// Zero means no request is pending. ResultTeachNeed advances only when the server's number
	/// equals this value.
	/// </summary>
	private byte checkTeachNeed = 0;			// 教學交給NG.
	private ushort checkPhase = 0;				// 教學或血量跳.
	private ushort checkStage = 0;				// 關卡跳.
	private ushort checkMissionStart = 0;		// 任務開始跳.
	private ushort checkMissionEnd = 0;			// 任務結束跳.
	/// <summary>
	/// Set only by condition 15. DoFingerTeachNext uses it in place of nextID once TeachStep is 2
	/// or more, then resets it to zero.
	/// </summary>
	private ushort jumpTeachFinger = 0;			// 跳教學指示器編號.

	
	/// <summary>
	/// Most public entry points return at once when this is false: CheckTeach, ProtocolResult,
	/// SetCondition, Update and the click handlers.
	/// </summary>
	public bool isUse = true;
	/// <summary>
	/// Set by SendJumpTeach, or at login from flag 9. While it is true, CheckTeach shows only
	/// achievement-flag tutorials, over-mission tutorials are never picked, and replies for flags
	/// 1–28 start no new-hand search.
	/// </summary>
	public bool isJumpNewTeach = false;
	/// <summary>
	/// CheckTeach sets this to 0 for a new tutorial, and each SendNext adds 1 before choosing a
	/// step. At 1 the tutorial's own fingerNo is shown; from 2 on, the current step's nextID is
	/// followed.
	/// </summary>
	public int TeachStep = 0;
	private string checkWaitUI = string.Empty;	// 確認開UI.
	private string checkCloseUI = string.Empty;	// 確認關UI.
	private Vector3 checkPos = Vector3.zero;	// 確認座標.
	/// <summary>
	/// The current tutorial. Its fingerNo starts the step chain, and its checkFlag is sent when the
	/// chain has no next step.
	/// </summary>
	public TeachInfo Teachinfo = new TeachInfo();
	/// <summary>
	/// The current step. Its conditionKind decides which wait applies, and its id indexes
	/// TeachFingerAy in SetCondition and GetOffSetPos.
	/// </summary>
	public TeachFingerInfo TeachFingerinfo = new TeachFingerInfo();
	public Vector3 OffSetPos = Vector3.zero;
	public int BaseUIDepth = 65;
	public int ExBaseUIDepth = 100;
	//備註:多處跳教學需判斷起手教學Flag
	//StartNewFriends 進關卡
	//DoMissionTakeNewFriends 接任務
	//DoMissionOverNewFriends 點任務對話
	//UpdateLogicData 出FT
	//RefreshSkill 進入菜單
	//教學內加，起手教學結束
	//MainMissionTerm.Main1成功任務直接設置
	//MainMissionManager 中Data.MainMission.IsTerm()判斷需有教學Flag, MissionDataError()

	private List<ushort> teachAddFlagList = new List<ushort>();		//教學結束Flag暫存Ay.
	/// <summary>
	/// TeachStageEnd queues these flags, and SendTeachStageEndFlag sends them one per call.
	/// </summary>
	private ushort[] teachStageEndFlagAy = new ushort[]{1,2,3,4,10};
	/// <summary>
	/// Type names passed to UIs.CheckHaveOpenUI. While that reports true, achievement and
	/// over-mission tutorials are queued instead of shown, and CheckTempQueue waits.
	/// </summary>
	private string[] teachExceptionUI = new string[] {
		typeof(UIMain).ToString(),
		typeof(UIJoystick).ToString(),
		typeof(UIMessage).ToString(),
		typeof(UIHUD).ToString(),
		typeof(UITeach).ToString()
	};
	/// <summary>
	/// Holds deferred tutorial ids without duplicates. The id is later used as an index into
	/// TeachAy.
	/// </summary>
	private Queue<ushort> teachQueue = new Queue<ushort>();			//教學排隊任務Ay
	/// <summary>
	/// The centre of the screen at construction time. Reset recomputes it from the current screen
	/// size.
	/// </summary>
	public Vector2 teachJoystick = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
	/// <summary>
	/// Both timers use this one field: CheckRolePosition counts it up to 0.5 s between distance
	/// checks, and CheckWaitSecond counts it down from a condition-7 value.
	/// </summary>
	private float deltaTime = 0.0f; 		// 暫存秒數.

	//對話教學
	private UIJoystick uiJoystick = null;
	/// <summary>
	/// Parallel to clickFingerED. Index i holds the trigger that got the delegate at index i, so
	/// ClearTeachFinger removes exactly what SetCondition added.
	/// </summary>
	private UIEventTrigger[] clickFingerET = null;
	private EventDelegate[] clickFingerED = null;
	private UITeach mUiTeach = null;
	public UITeach uiTeach
	{
		get
		{
			// Uses Unity's object truth test, so a destroyed UI is looked up again through
			// UIs.GetUI.
			if(!mUiTeach)
				mUiTeach = UIs.GetUI<UITeach>();
			return mUiTeach;
		}
	}
	protected override void Init () {}
	protected override void OnDestoryInst () {}

	/// <summary>
	/// 是在教學關卡.
	/// </summary>
	public bool IsCheckStage()
	{
		// Non-zero only while a condition-4 step waits for a stage. SendNext and Reset set it back
		// to zero.
		return checkStage != 0;
	}

	#region 取教學
	/// <summary>
	/// 取得新手教學.
	/// </summary>
	private TeachInfo GetNewHandTeach()
	{
		// Returned when nothing qualifies. An id of 0 makes DoTeachUI close the tutorial UI.
		TeachInfo newHandInfo = new TeachInfo();
		// Once flag 10 is set, entries whose checkFlag is below 10 are skipped, so earlier
		// beginner entries are not offered again.
		bool Unlock10 = Function.GetFlag(Singleton<Role>.Inst.commonFlag, 10);
		ushort mMissID = Singleton<Mission>.Inst.mainMission.Id;

		// Scans in table order. The first unfinished kind-1 entry decides the result.
		for(int i = 0; i < TeachAy.Length; i++)
		{

			if(TeachAy[i].id == 0)
				continue;
			if(TeachAy[i].teachKind != 1)
				continue;
			if(Function.GetFlag(Singleton<Role>.Inst.commonFlag, TeachAy[i].checkFlag))
				continue;
			if(Unlock10 && TeachAy[i].checkFlag < 10)
				continue;
			// MissionNo 0 means any mission. If the first candidate needs another mission (e.g.
			// MissionNo 5 while the main mission is 7), the whole beginner tutorial is skipped and
			// an empty entry is returned.
			if(TeachAy[i].MissionNo != 0 && TeachAy[i].MissionNo != mMissID)
			{
				//任務教學跳過.
				SendJumpTeach();
				break;
			}
			return TeachAy[i];
		}
		return newHandInfo;
	}

	/// <summary>
	/// 取得功能教學.
	/// </summary>
	private TeachInfo GetFuntionTeach(byte no)
	{
		for(ushort i = 0; i < TeachAy.Length; i++)
		{
			if(TeachAy[i].teachKind != 2)
				continue;
			if(Function.GetFlag(Singleton<Role>.Inst.commonFlag, TeachAy[i].checkFlag))
				continue;
			// Uses a substring match on V1, so V1 "3,12" matches numbers 1, 2, 3 and 12.
			if(TeachFingerAy[TeachAy[i].fingerNo].conditionKind == 12 &&
			   TeachFingerAy[TeachAy[i].fingerNo].V1.Contains(no.ToString()))
				return TeachAy[i];
		}
		return new TeachInfo();
	}

	/// <summary>
	/// 加入狀態UI教學.
	/// </summary>
	public void AddUITagTeach(string UIName)
	{
		bool isWork = false;

		for(ushort i = 0; i < TeachAy.Length; i++)
		{
			// Set to true at the start of each entry, and set to false below if the trigger
			// already carries a DoTeachUITagClick delegate. This keeps repeated calls from adding
			// the handler twice.
			isWork = true;
			if(TeachAy[i].teachKind != 3)
				continue;
			if(!Function.CheckAyIdx(TeachFingerAy, TeachAy[i].fingerNo))
				continue;
			if(TeachFingerAy[TeachAy[i].fingerNo].conditionKind != 12 || 
				!TeachFingerAy[TeachAy[i].fingerNo].V1.Contains(UIName))
				continue;
			
			// V1 serves both as the text searched for UIName and as the scene path passed to
			// GameObject.Find.
			GameObject go = GameObject.Find(TeachFingerAy[TeachAy[i].fingerNo].V1);
			if(!go)
				continue;

			UIEventTrigger uiet = go.GetComponent<UIEventTrigger>();
			if(uiet == null)
			{
				D.Log("AddUITag Error Not Find uiet " + TeachFingerAy[TeachAy[i].fingerNo].V1);
				continue;
			}			
			for(int k = 0; k < uiet.onClick.Count; k++)
			{
				if(uiet.onClick[k].methodName.Contains("DoTeachUITagClick"))
				{
					isWork = false;
				}
			}
			if(uiet && isWork)
			{
				EventDelegate uied = new EventDelegate(uiTeach, "DoTeachUITagClick");
				if(uied == null)
				{
					D.Log("AddUITag Error Not Find uied");
					continue;
				}
				// Binds the entry's array index, not its id, as the delegate's first argument.
				// DoTeachUITagClick then uses it as an index into TeachAy.
				uied.parameters[0].value = i;
				uiet.onClick.Add(uied);
			}
		}
	}

	/// <summary>
	/// 取得郊區教學.
	/// </summary>
	private TeachInfo GetOutskirtBattleTeach(ushort no)
	{
		// Stage 0 means no stage. Unlike function tutorials, V1 must equal the number's text
		// exactly.
		if(no == 0)
			return new TeachInfo();

		for(int i = 0; i < TeachAy.Length; i++)
		{
			if(TeachAy[i].teachKind != 4)
				continue;
			if(Function.GetFlag(Singleton<Role>.Inst.commonFlag, TeachAy[i].checkFlag))
				continue;
			if(!Function.CheckAyIdx(TeachFingerAy, TeachAy[i].fingerNo))
				continue;
			if(TeachFingerAy[TeachAy[i].fingerNo].conditionKind == 12 && 
				TeachFingerAy[TeachAy[i].fingerNo].V1 == no.ToString())
				return TeachAy[i];
		}
		return new TeachInfo();
	}

	/// <summary>
	/// 取得成就點教學.
	/// </summary>
	private TeachInfo GetAchievementFlagTeach(ushort no)
	{
		if(no == 0)
			return new TeachInfo();

		for(int i = 0; i < TeachAy.Length; i++)
		{
			if(TeachAy[i].teachKind != 5)
				continue;
			if(!Function.CheckAyIdx(TeachFingerAy, TeachAy[i].fingerNo))
				continue;
			if(TeachFingerAy[TeachAy[i].fingerNo].conditionKind == 12 && 
				TeachFingerAy[TeachAy[i].fingerNo].V1 == no.ToString())
			{
				// When the listed UIs are open, the id is queued once and an empty entry is
				// returned. CheckTempQueue shows it later. This kind does not test checkFlag.
				if(UIs.CheckHaveOpenUI(teachExceptionUI))
				{
					if(!teachQueue.Contains(TeachAy[i].id))
					{
						teachQueue.Enqueue(TeachAy[i].id);
					}

					return new TeachInfo();
				}
				else
				{
					return TeachAy[i];
				}
			}
		}
		return new TeachInfo();
	}

	/// <summary>
	/// 取得任務結束教學.
	/// </summary>
	private TeachInfo GetOverMissionTeach(ushort no)
	{
		// Once the beginner tutorial is skipped, over-mission tutorials are never offered.
		if(isJumpNewTeach)
			return new TeachInfo();
		if(no == 0)
			return new TeachInfo();

		for(int i = 0; i < TeachAy.Length; i++)
		{
			if(TeachAy[i].teachKind != 6)
				continue;
			if(Function.GetFlag(Singleton<Role>.Inst.commonFlag, TeachAy[i].checkFlag))
				continue;
			if(!Function.CheckAyIdx(TeachFingerAy, TeachAy[i].fingerNo))
				continue;
			if(TeachFingerAy[TeachAy[i].fingerNo].conditionKind == 12 && 
				TeachFingerAy[TeachAy[i].fingerNo].V1 == no.ToString())
			{
				if(UIs.CheckHaveOpenUI(teachExceptionUI))
				{
					if(!teachQueue.Contains(TeachAy[i].id))
					{
						teachQueue.Enqueue(TeachAy[i].id);
					}
					
					return new TeachInfo();
				}
				else
				{
					return TeachAy[i];
				}
			}
		}
		return new TeachInfo();
	}

	/// <summary>
	/// 取得接任務教學.
	/// </summary>
	private TeachInfo GetTakeMissionTeach(ushort no)
	{
		if(no == 0)
			return new TeachInfo();
		
		for(int i = 0; i < TeachAy.Length; i++)
		{
			if(TeachAy[i].teachKind != 7)
				continue;
			if(Function.GetFlag(Singleton<Role>.Inst.commonFlag, TeachAy[i].checkFlag))
				continue;
			if(!Function.CheckAyIdx(TeachFingerAy, TeachAy[i].fingerNo))
				continue;
			if(TeachFingerAy[TeachAy[i].fingerNo].conditionKind == 12 && 
				TeachFingerAy[TeachAy[i].fingerNo].V1 == no.ToString())
				return TeachAy[i];
		}
		return new TeachInfo();
	}
	#endregion

	/// <summary>
	/// 進教學.
	/// </summary>
	private void DoTeachUI(ushort teachNO)
	{
		// Id 0 closes the UI. Otherwise a visible UI is updated in place, or opened by stage kind:
		// Town opens it directly, Quest and NewHand open it through the wait queue, and other
		// kinds open nothing.
		if(teachNO != 0)
		{
			if(uiTeach.isVisible)
			{
				uiTeach.UpDateTeachUI(teachNO);
			}
			else
			{
				switch(Singleton<Stage>.Inst.kind)
				{
				case EStage.Town:
					UIs.OpenTownUI<UITeach>(true, teachNO);
					break;
				case EStage.Quest:
				case EStage.NewHand:
					UIs.OpenWaitUI<UITeach>(true, teachNO);
					break;
				}
			}
		}
		else
		{
			UIs.CloseUI<UITeach>();
		}
	}

	/// <summary>
	/// 清理教學物件.
	/// </summary>
	private void ClearTeachFinger()
	{
		// Handlers are unhooked only when both arrays exist and have equal length. The arrays are
		// set to null afterwards in every case.
		if(clickFingerET != null && 
		   clickFingerED != null && 
		   clickFingerET.Length == clickFingerED.Length)
		{
			for(int i = 0; i < clickFingerET.Length; i++)
			{
				if(clickFingerET[i] != null && clickFingerED[i] != null)
				{
					for(int j = 0; j < clickFingerET[i].onClick.Count; j++)
					{
						if(clickFingerET[i].onClick[j] == clickFingerED[i])
						{
							clickFingerET[i].onClick.Remove(clickFingerED[i]);
						}
					}
					// Steps 49, 52 and 181 hook onPress instead of onClick, so both lists are
					// searched.
					for(int j = 0; j < clickFingerET[i].onPress.Count; j++)
					{
						if(clickFingerET[i].onPress[j] == clickFingerED[i])
						{
							clickFingerET[i].onPress.Remove(clickFingerED[i]);
						}
					}
				}
				clickFingerET[i] = null;
				clickFingerED[i] = null;
			}
		}
		clickFingerET = null;
		clickFingerED = null;
	}

	/// <summary>
	/// 顯示Joystick.
	/// </summary>
	private void ShowJoystick()
	{
		// Runs every frame from Update. Step id 1 holds the joystick at teachJoystick and locks
		// it; any other step releases the lock.
		if(TeachFingerinfo.id == 1)
		{
			if(!uiJoystick)
				uiJoystick = UIs.GetUI<UIJoystick>();
			uiJoystick.OnDragStart(teachJoystick);
			uiJoystick.OnDrag(teachJoystick);
			UIJoystick.dragStart = true;
			UIJoystick.teachLock = true;
		}
		else
		{
			UIJoystick.teachLock = false;
		}
	}

	/// <summary>
	/// 確認座標.
	/// </summary>
	private void CheckRolePosition()
	{
		if(!isCheckPos)
			return;
		deltaTime += Time.deltaTime;
		// Throttles the distance test to about every half second. With 0.2 s frames, the test runs
		// on the third frame (0.6 s). Being within 15 units of checkPos advances the step.
		if(deltaTime > 0.5f)
		{
			deltaTime = 0.0f;
			if(Vector3.Distance(Singleton<Stage>.Inst.player.position, checkPos) < 15)
			{
				isCheckPos = false;
				checkPos = Vector3.zero;
				SendNext();
			}
		}
	}

	/// <summary>
	/// 確認等待時間.
	/// </summary>
	private void CheckWaitSecond()
	{
		if(!isCheckWaitTime)
			return;
		// Counts down from the condition-7 seconds. For example, "3" advances on the first frame
		// where three seconds have gone by.
		deltaTime -= Time.deltaTime;

		if(deltaTime <= 0.0f)
		{
			isCheckWaitTime = false;
			deltaTime = 0.0f;
			SendNext();
		}
	}

	#region Check 教學條件.

	/// <summary>
	/// 教學或血量跳.
	/// </summary>
	private void ChangePhase(ushort phase)
	{
		// Conditions 3 and 13 both wait for a phase. Only an exact match advances, because
		// SetCondition has already advanced if the phase was at or past the target.
		if(TeachFingerinfo.conditionKind != 3 && TeachFingerinfo.conditionKind != 13)
			return;

		if(phase == checkPhase)
		{
			SendNext();
		}
	}

	/// <summary>
	/// 關卡跳.
	/// </summary>
	private void ChangeStage(ushort stage)
	{
		if(TeachFingerinfo.conditionKind != 4)
			return;

		if(stage == checkStage)
		{
			SendNext();
		}
	}

	/// <summary>
	/// 任務開始跳.
	/// </summary>
	private void CheckMissionStart(ushort mission)
	{
		if(TeachFingerinfo.conditionKind != 5)
			return;

		if(mission == checkMissionStart)
		{
			SendNext();
		}
	}

	/// <summary>
	/// 任務結束跳.
	/// </summary>
	private void CheckMissionEnd(ushort mission)
	{
		// Condition 6 only stores the mission number. Unlike condition 5, it never compares it
		// with the current mission, so only a later EndMission report can advance it.
		if(TeachFingerinfo.conditionKind != 6)
			return;

		if(mission == checkMissionEnd)
		{
			SendNext();
		}
	}

	/// <summary>
	/// 打開UI步驟跳.
	/// </summary>
	private void CheckWaitUI(string uiName)
	{
		if(TeachFingerinfo.conditionKind != 8)
			return;

		if(uiName == checkWaitUI)
		{
			SendNext();
		}
	}

	/// <summary>
	/// 關閉UI步驟跳.
	/// </summary>
	private void CheckCloseUI(string uiName)
	{
		if(TeachFingerinfo.conditionKind != 16)
			return;

		if(uiName == checkCloseUI)
		{
			SendNext();
		}
	}

	/// <summary>
	/// 是否可以執行新手教學flag更新
	/// </summary>
	private bool CheckRunNewHandTeach(ushort flag)
	{
		if(isJumpNewTeach)
		{
			// While the beginner tutorial is skipped, flags 1 to 28 do not start a new-hand
			// search; any other flag still does.
			for(ushort i = 1; i <= 28; i++)
			{
				if(i == flag)
					return false;
			}
		}
		return true;
	}
	#endregion

	/// <summary>
	/// 教學到下一個步驟.
	/// </summary>
	public void SendNext()
	{
		// Clears the number-based waits and the click hooks before advancing, so a wait from this
		// step cannot fire again during the next one.
		checkPhase = 0;
		checkStage = 0;
		checkMissionStart = 0;
		checkMissionEnd = 0;
		checkTeachNeed = 0;
		ClearTeachFinger();

		TeachStep++;
		// When no further finger step exists, the tutorial's checkFlag is sent, which finishes it
		// on the server.
		if(!DoFingerTeachNext())
		{
			DoTeachNext(Teachinfo.checkFlag);
		}
	}

	/// <summary>
	/// 執行下一步教學.
	/// </summary>
	private bool DoFingerTeachNext()
	{
		if(Teachinfo.fingerNo == 0)
			return false; 

		ushort uiNo = Teachinfo.fingerNo;
		if(TeachStep >= 2)
		{
			// For example, nextID 40 with jumpTeachFinger 0 shows step 40, while condition 15
			// having set 45 shows step 45. A result of 0 ends the chain.
			uiNo = (jumpTeachFinger == 0) ? TeachFingerinfo.nextID : jumpTeachFinger;
		}
		if(uiNo == 0)
			return false;

		uiTeach.UpDateTeachUI(Teachinfo.id, uiNo);
		jumpTeachFinger = 0;
		return true;
	}

	/// <summary>
	/// 完成步驟更新flag
	/// </summary>
	private void DoTeachNext(ushort flag, bool isLock = false, bool isJump = false)
	{
		// Stored for the reply. When isLock is set, the next one-argument CheckTeach counts as
		// this flag's completion; isJump suppresses SendNext at that point.
		isLockSendFlag = isLock;
		isJumpNext = isJump;
		// sendPacket is a shared buffer, so it is cleared before the single ushort flag is added.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(flag);
		ClientSocket.Send(17, 10, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// 送需求給NG.
	/// </summary>
	private void SendTeachNeed(byte kind)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(kind);
		ClientSocket.Send(2, 10, ClientSocket.sendPacket, false);
	}

	/// <summary>
	/// 送所有新手教學flag.
	/// </summary>
	public void SendNewTeachFlag()
	{
		// Sends 28 separate flag packets, including flag 28, which IsTeachLock reads.
		for(ushort i = 1; i <= 28; i ++)
		{
			DoTeachNext(i);
		}
	}

	/// <summary>
	/// 跳過教學.
	/// </summary>
	public void SendJumpTeach()
	{
		// Set before the flags are sent, so their replies fail CheckRunNewHandTeach and start no
		// new search.
		isJumpNewTeach = true;
		SendNewTeachFlag();

		TeachStep = 0;
		Teachinfo = new TeachInfo();
		TeachFingerinfo = new TeachFingerInfo();
	}

	/// <summary>
	/// 檢查教學.
	/// </summary>
	public void CheckTeach(params object[] paramList)
	{
		if(!isUse)
			return;
		
		// The first argument is the tutorial kind; it defaults to 0 when no argument is given.
		ETeachKind kind = (ETeachKind)(byte)((paramList.Length > 0) ? paramList[0] : 0);

		// While flag 28 is unset, only new-hand checks go further.
		if(IsTeachLock() && kind != ETeachKind.NewHand) return;

		//簡易點按
		if(isLockSendFlag && paramList.Length == 1)
		{
			isLockSendFlag = false;
			if(!isJumpNext) 	SendNext();
			isJumpNext = false;
			SendTeachStageEndFlag();
			return;
		}

		if(TeachAy == null || TeachFingerAy == null) return;

		// Three or more arguments form a condition report (kind, ETeachCondition, value), passed
		// on only when that wait is set up. Fewer arguments start a search for a tutorial.
		if(paramList.Length > 2)
		{
			ETeachCondition conditionKind = (ETeachCondition)(byte)((paramList.Length > 1) ? paramList[1] : 0);
			switch(conditionKind)
			{
			case ETeachCondition.WaitPhase:
				if(checkPhase != 0)					ChangePhase((ushort)paramList[2]);
				break;
			case ETeachCondition.WaitStage:
				if(checkStage != 0)					ChangeStage((ushort)paramList[2]);
				break;
			case ETeachCondition.TakeMission:
				if(checkMissionStart != 0)			CheckMissionStart((ushort)paramList[2]);
				break;
			case ETeachCondition.EndMission:
				if(checkMissionEnd != 0)			CheckMissionEnd((ushort)paramList[2]);
				break;
			case ETeachCondition.WaitUI:
				if(checkWaitUI != string.Empty)		CheckWaitUI((string)paramList[2]);
				break;
			case ETeachCondition.CloseUI:
				if(checkCloseUI != string.Empty)	CheckCloseUI((string)paramList[2]);
				break;
			}
		}
		else
		{
			// A search always resets the position wait and the step counter, even when no tutorial
			// is found.
			isCheckPos = false;
			checkPos = Vector3.zero;
			TeachStep = 0;

			TeachInfo info = new TeachInfo();
			switch(kind)
			{
			case ETeachKind.NewHand:
				info = GetNewHandTeach();
				break;
			case ETeachKind.Funtion:
				byte No = (byte)((paramList.Length > 1) ? paramList[1] : 0);
				info = GetFuntionTeach(No);
				break;
			case ETeachKind.UITag:
				// UITag tutorials are started through AddUITagTeach hooks and DoTeachUITagClick,
				// not here.
				return;
			case ETeachKind.OutskirtBattle:
				ushort stageNo = (ushort)((paramList.Length > 1) ? paramList[1] : 0);
				info = GetOutskirtBattleTeach(stageNo);
				break;
			case ETeachKind.GetAchievementFlag:
				ushort mIdx = (ushort)((paramList.Length > 1) ? paramList[1] : 0);
				info = GetAchievementFlagTeach(mIdx);
				break;
			case ETeachKind.OverMission:
				ushort overMissID = (ushort)((paramList.Length > 1) ? paramList[1] : 0);
				info = GetOverMissionTeach(overMissID);
				break;
			case ETeachKind.TakeMission:
				ushort takeMissID = (ushort)((paramList.Length > 1) ? paramList[1] : 0);
				info = GetTakeMissionTeach(takeMissID);
				break;
			}

			// While the beginner tutorial is skipped, any result other than an achievement-flag
			// tutorial closes the UI instead of showing it.
			if(isJumpNewTeach && info.teachKind != (byte)ETeachKind.GetAchievementFlag)
			{
				info = new TeachInfo();
				UIs.CloseUI<UITeach>();
				return;
			}
			DoTeachUI(info.id);
		}
	}

	/// <summary>
	/// 檢查教學暫存Queue.
	/// </summary>
	public void CheckTempQueue()
	{
		// Shows at most one entry per call. An id that fails the index check is dropped and the
		// next one is tried at once.
		if(teachQueue.Count <= 0)
			return;

		if(UIs.CheckHaveOpenUI(teachExceptionUI))
			return;

		if(UIs.CheckHaveWaitUI())
			return;
		
		ushort teachNo = teachQueue.Dequeue();
		if(Function.CheckAyIdx(TeachAy, teachNo))
		{
			DoTeachUI(teachNo);
		}
		else
		{
			CheckTempQueue();
		}
	}

	/// <summary>
	/// 檢查等待開啟UI.
	/// </summary>
	public bool CheckWaitOpenUI(UIs.UIInfo info)
	{
		// paramList holds a bool and a tutorial index. The result is true only for kind 5 or 6
		// tutorials while the listed UIs are open.
		if(info.paramList.Length == 0)
			return false;
		
		bool isWork = (bool)info.paramList[0];
		if(!isWork)	
			return false;
		
		ushort UINo = (ushort)info.paramList[1];

		byte teachKind = 0;
		if(Function.CheckAyIdx(Singleton<Teach>.Inst.TeachAy, UINo))
		{
			teachKind = Singleton<Teach>.Inst.TeachAy[UINo].teachKind;
		}
		if(teachKind == 5 || teachKind == 6)
		{
			return UIs.CheckHaveOpenUI(teachExceptionUI);
		}
		return false;
	}

	/// <summary>
	/// 新手教學異常重置.
	/// </summary>
	public bool CheckTeachError()
	{
		// Missing either flag 1 or flag 10 makes the whole beginner tutorial be skipped, and true
		// is returned.
		if(!Function.GetFlag(Singleton<Role>.Inst.commonFlag, 1) || 
		   !Function.GetFlag(Singleton<Role>.Inst.commonFlag, 10))
		{
			SendJumpTeach();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 教學結果.
	/// </summary>
	public void ProtocolResult(Packet packet)
	{
		if(!isUse)
			return;
		
		// Only result code 1 is handled; it carries a ushort flag and its bool value.
		switch(packet.Get<byte>(0))
		{
		case 1:
			//教學成功.
			ushort flag = packet.Get<ushort>(0);
			bool value = packet.Get<bool>(false);
			// The flag is stored locally before the search, so GetNewHandTeach passes over the
			// entry just finished.
			Function.SetFlag(Singleton<Role>.Inst.commonFlag, flag, value);
			if(CheckRunNewHandTeach(flag))
			{
				CheckTeach(ETeachKind.NewHand);
			}
			SetTalkingData(flag, value);
			break;
		}
	}

	/// <summary>
	/// 教學交給.
	/// </summary>
	public void ResultTeachNeed(byte needNo)
	{
		if(!isUse)
			return;

		if(needNo == checkTeachNeed)
		{
			SendNext();
		}
	}

	/// <summary>
	/// 設置條件.
	/// </summary>
	public bool SetCondition()
	{
		if(!isUse)
			return false;
		
		// Counts only the non-empty values. Each condition checks that count (e.g. 3 for a
		// position) and logs otherwise; condition 1 uses the first dataCnt entries as object
		// paths.
		string[] dataAy = TeachFingerAy[TeachFingerinfo.id].GetValue();
		int dataCnt = 0;
		for(int i = 0; i < dataAy.Length; i++)
		{
			if(!string.IsNullOrEmpty(dataAy[i]))
			{
				dataCnt ++;
			}
		}

		GameObject go = null;
		// Returns false when the step was settled at once (already met, flag sent, or UI closed)
		// and true when a wait was set up or there was nothing to wait for.
		switch(TeachFingerinfo.conditionKind)
		{
		case 1:
			go = null;
			clickFingerET = new UIEventTrigger[dataCnt];
			clickFingerED = new EventDelegate[dataCnt];
			for(int i = 0; i < dataCnt; i ++)
			{	
				go = GameObject.Find(dataAy[i]);
				if(go)
				{
					clickFingerET[i] = go.GetComponent<UIEventTrigger>();
					if(clickFingerET[i] && uiTeach)
					{
						clickFingerED[i] = new EventDelegate(uiTeach, "DoTeachFingerClick");
						// These three steps need only one press, so they use a one-shot delegate
						// on onPress.
						if(TeachFingerinfo.id == 49 || TeachFingerinfo.id == 52 || TeachFingerinfo.id == 181)
						{
							//點一次，idle教學設為OneShot
							clickFingerED[i].oneShot = true;
							clickFingerET[i].onPress.Add(clickFingerED[i]);
						}
						else
						{
							clickFingerET[i].onClick.Add(clickFingerED[i]);
						}
					}
				}
			}
			break;
		case 2:
			//需求短路點
			if(dataCnt != 3)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}

			isCheckPos = true;
			// The parts are parsed as integers and then compared by CheckRolePosition.
			checkPos = new Vector3(StringUtil.ToInt(dataAy[0]), StringUtil.ToInt(dataAy[1]), StringUtil.ToInt(dataAy[2]));
			break;
		case 3:
			//教學或血量
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			checkPhase = (ushort)StringUtil.ToInt(dataAy[0]);
			// Already at or past the target phase, e.g. target 3 and phase 4, so the step advances
			// at once.
			if(Singleton<Stage>.Inst.phase >= checkPhase)
			{
				SendNext();
				return false;
			}
			break;
		case 4:
			//跳下一關
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			checkStage = (ushort)StringUtil.ToInt(dataAy[0]);
			if(Singleton<Stage>.Inst.stageId == checkStage)
			{
				SendNext();
				return false;
			}
			break;
		case 5:
			//跳開始任務
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			checkMissionStart = (ushort)StringUtil.ToInt(dataAy[0]);
			// Advances at once only if the main mission is already this id and in the Doing state.
			if(Singleton<Mission>.Inst.mainMission.Id == checkMissionStart)
			{
				if(Singleton<Mission>.Inst.mainMission.state == EMissionState.Doing)
				{
					SendNext();
					return false;
				}
			}
			break;
		case 6:
			//跳結束任務
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			checkMissionEnd = (ushort)StringUtil.ToInt(dataAy[0]);
			break;
		case 7:
			//等待秒數
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			isCheckWaitTime = true;
			deltaTime = System.Convert.ToSingle(dataAy[0]);
			break;
		case 8:
			//等待開UI，再跳下一步
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			checkWaitUI = dataAy[0];
			break;
		case 9:
			//直接更新新手教學flag
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}

			// Sent with isLock, so the server's reply goes through CheckTeach's one-argument path,
			// which calls SendNext.
			DoTeachNext((ushort)StringUtil.ToInt(dataAy[0]), true);
			return false;
		case 10:
			//需求主監許可
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			checkTeachNeed = (byte)StringUtil.ToInt(dataAy[0]);
			// Sent with packet 2,10. ResultTeachNeed advances when the matching number comes back.
			SendTeachNeed(checkTeachNeed);
			break;
		case 11:
			//需求pass按鈕
			uiTeach.MissMaTeachGroup.SetActive(true);
			uiTeach.SetMissMaTeach(false, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			break;
		case 12:
			//簡易點按
			SendNext();
			return false;
		case 13:
			//教學或血量
			if(dataCnt != 2)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}

			// Condition 13 hooks a click on dataAy[0] and waits for phase dataAy[1]; whichever
			// happens first advances.
			go = null;
			clickFingerET = new UIEventTrigger[1];
			clickFingerED = new EventDelegate[1];
			go = GameObject.Find(dataAy[0]);
			if(go)
			{
				clickFingerET[0] = go.GetComponent<UIEventTrigger>();
				if(clickFingerET[0] && uiTeach)
				{
					clickFingerED[0] = new EventDelegate(uiTeach, "DoTeachFingerClick");
					clickFingerET[0].onClick.Add(clickFingerED[0]);
				}
			}

			checkPhase = (ushort)StringUtil.ToInt(dataAy[1]);
			if(Singleton<Stage>.Inst.phase >= checkPhase)
			{
				SendNext();
				return false;
			}
			break;
		case 14:
			//開啟商城或開王冠
			break;
		case 15:
			//免費追蹤、免費隱身
			if(dataCnt != 3)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}

			go = null;
			clickFingerET = new UIEventTrigger[1];
			clickFingerED = new EventDelegate[1];
			go = GameObject.Find(dataAy[0]);
			if(go)
			{
				clickFingerET[0] = go.GetComponent<UIEventTrigger>();
				if(clickFingerET[0] && uiTeach)
				{
					clickFingerED[0] = new EventDelegate(uiTeach, "DoTeachFingerClick");
					clickFingerET[0].onClick.Add(clickFingerED[0]);
				}
			}

			// 1 selects free trace and 2 selects free stealth. If that free time still lies after
			// server time, the chain jumps to step dataAy[2]; otherwise the click hook waits.
			int kind = (ushort)StringUtil.ToInt(dataAy[1]);
			switch(kind)
			{
			case 1:
				if(Singleton<Mall>.Inst.GetUIConsumerTime(EUISell.FreeTrace) > Singleton<Role>.Inst.serverDateTime)
				{
					jumpTeachFinger = (ushort)StringUtil.ToInt(dataAy[2]);
					SendNext();
					return false;
				}
				break;
			case 2:
				if(Singleton<Mall>.Inst.GetUIConsumerTime(EUISell.FreeStealth) > Singleton<Role>.Inst.serverDateTime)
				{
					jumpTeachFinger = (ushort)StringUtil.ToInt(dataAy[2]);
					SendNext();
					return false;
				}
				break;
			}
			break;
		case 16:
			//等待關UI，再跳下一步
			if(dataCnt != 1)
			{
				D.Log("TeachFinger Error : " + TeachFingerinfo.id);
				break;
			}
			checkCloseUI = dataAy[0];
			break;
		case 17:
			break;
		case 99:
			// Ends the tutorial display without advancing or sending a flag.
			UIs.CloseUI<UITeach>();
			return false;
		}
		return true;
	}

	/// <summary>
	/// MissMa教學點擊.
	/// </summary>
	public void DoMissMaClick()
	{
		if(!isUse)
			return;

		SendNext();
	}

	/// <summary>
	/// 教學點擊.
	/// </summary>
	public void DoTeachFingerClick()
	{
		if(!isUse)
			return;

		SendNext();
	}

	/// <summary>
	/// 教學UITag點擊.
	/// </summary>
	public void DoTeachUITagClick(ushort teachNO)
	{
		if(isJumpNewTeach)
			return;

		// Ignored if the index is invalid or the entry's flag is already set. V2 is the minimum
		// role level; a non-zero V3 needs a main mission id above it (V3 12: mission 12 is
		// blocked, 13 shows).
		if(!Function.CheckAyIdx(TeachAy, teachNO) || Function.GetFlag(Singleton<Role>.Inst.commonFlag, TeachAy[teachNO].checkFlag))
			return;

		ushort fingerNO = TeachAy[teachNO].fingerNo;

		if(!Function.CheckAyIdx(TeachFingerAy, fingerNO))
			return;

		int teachLv = StringUtil.ToInt(TeachFingerAy[fingerNO].V2);
		int teachMainID = StringUtil.ToInt(TeachFingerAy[fingerNO].V3);

		if(Singleton<Role>.Inst.roleData.level < teachLv)
			return;

		if(teachMainID != 0)
		{
			if(Singleton<Mission>.Inst.mainMission.Id <= teachMainID)
				return;
		}

		DoTeachUI(teachNO);
	}
	
	/// <summary>
	/// 點UI之外範圍.
	/// </summary>
	public void DoTeachUIClickMaskPress()
	{
		if(!isUse)
			return;
		
		SendNext();
	}

	/// <summary>
	/// 點MissMa教學Pass按鈕.
	/// </summary>
	public void DeMissMaButtonClick()
	{
		if(uiTeach)
		{
			uiTeach.MissMaButton1_OnClick();
		}
	}

	/// <summary>
	/// 確認條件.
	/// </summary>
	public void Update()
	{
		if(!isUse)
			return;

		// Order each frame: position poll, timer countdown, joystick hold.
		CheckRolePosition();
		CheckWaitSecond();
		ShowJoystick();
	}

	/// <summary>
	/// 重置.
	/// </summary>
	public void Reset()
	{
		//clear all variable
		isJumpNewTeach = false;
		// Clears state for the session. The cached tables, uiTeach and isUse are kept.
		isCheckPos = false;
		isCheckWaitTime = false;
		isLockSendFlag = false;
		isJumpNext = false;
		checkTeachNeed = 0;
		checkPhase = 0;
		checkStage = 0;
		checkMissionStart = 0;
		checkMissionEnd = 0;
		jumpTeachFinger = 0;
		deltaTime = 0;
		checkWaitUI = string.Empty;
		checkCloseUI = string.Empty;
		checkPos = Vector3.zero;

		ClearTeachFinger();
		teachAddFlagList.Clear();
		teachQueue.Clear();

		TeachStep = 0;
		Teachinfo = new TeachInfo();
		TeachFingerinfo = new TeachFingerInfo();
		OffSetPos = Vector3.zero;
		teachJoystick = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
	}

	/// <summary>
	/// 確認條件是否可執行.
	/// </summary>
	public bool IsUseTeach_BG()
	{
		// True for conditions 5 and 6 only while flag 28 is unset, and always true for conditions
		// 7 and 17.
		return ((TeachFingerinfo.conditionKind == 5 && IsTeachLock()) ||	//任務開始
		        (TeachFingerinfo.conditionKind == 6 && IsTeachLock()) ||	//任務結束
		        TeachFingerinfo.conditionKind == 7 ||						//等待秒數
		        TeachFingerinfo.conditionKind == 17);						//特殊處理
	}

	/// <summary>
	/// 教學關卡結束.
	/// </summary>
	public void TeachStageEnd()
	{
		if(!isUse)
			return;

		// Appends flags 1, 2, 3, 4 and 10 and sends the first. Each reply sends the next one
		// through CheckTeach's lock path.
		for(int i = 0; i < teachStageEndFlagAy.Length; i++)
		{
			teachAddFlagList.Add(teachStageEndFlagAy[i]);
		}
		SendTeachStageEndFlag();
	}

	/// <summary>
	/// 教學關卡結束.
	/// </summary>
	public void SendTeachStageEndFlag()
	{
		// Records whether this call sent a flag, so the cleanup below runs once, right after the
		// last queued flag goes out.
		bool isSend = teachAddFlagList.Count > 0;
		if(teachAddFlagList.Count > 0)
		{
			DoTeachNext(teachAddFlagList[0], true, true);
			teachAddFlagList.RemoveAt(0);
		}

		if(isSend && teachAddFlagList.Count == 0)
		{
			// 清手邊戰艦
			Gear.SetWarriorGear(0, EGear.Ship, new ItemSaveData(), true);

			//清手邊skill
			for(ushort i = 29; i < 37; i++)
			{
				if(Singleton<Role>.Inst.skills.ContainsKey(i))
				{
					Singleton<Role>.Inst.skills[i] = 0;
				}
			}
			ClientSocket.Send(10, 9, true);
		}
	}

	/// <summary>
	/// 設置偏移位置.
	/// </summary>
	public Vector3 GetOffSetPos()
	{
		// Only condition 1 or 13 with one hooked trigger under UIMain or UIBattle gets an offset.
		// For example, world x 0.5 divided by root scale 0.0025 gives 200, and subtracting maskX
		// 20 gives 180.
		string[] dataAy = TeachFingerAy[TeachFingerinfo.id].GetValue();

		if(dataAy.Length <= 0 )
			return Vector3.zero;
		
		//任務對話或技能選擇框
		if(TeachFingerinfo.conditionKind == 1 || 
		   TeachFingerinfo.conditionKind == 13)
		{
			//取偏移
			if(dataAy[0].GetType() == typeof(string) && 
			   clickFingerET.Length == 1)
			{
				if(dataAy[0].Contains("UIRoot/UIMain") || dataAy[0].Contains("UIRoot/UIBattle"))
				{
					float scale = UIRoot.list[0].transform.localScale.x;
					if(clickFingerET[0] != null)
					{
						return new Vector3(clickFingerET[0].transform.position.x / scale -
						                   TeachFingerinfo.maskX, clickFingerET[0].transform.position.y / scale -
						                   TeachFingerinfo.maskY);
					}
					else
					{
						return Vector3.zero;
					}
				}
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// 是否在教學關卡.
	/// </summary>
	public bool InTeachStage()
	{
		// Stage 103 is the tutorial stage.
		return Singleton<Stage>.Inst.stageId == 103;
	}

	/// <summary>
	/// 清除特殊教學關卡Flag.
	/// </summary>
	public void ClearTeachStageFlag()
	{
		for(int i = 1; i <= 10; i ++)
		{
			// Clears flags 1 to 10 locally only; no packet is sent.
			Function.SetFlag(Singleton<Role>.Inst.commonFlag, i, false);
		}
	}

	/// <summary>
	/// 登入時更新Battle和UI.
	/// </summary>
	public void UpdateLoginInfo()
	{
		if(isJumpNewTeach)
			return;
		// This can only turn the skip on, taking it from flag 9, and never turns it off.
		isJumpNewTeach = Function.GetFlag(Singleton<Role>.Inst.commonFlag, 9);
	}

	/// <summary>
	/// 是否處於教學狀況.
	/// </summary>
	/// <returns></returns>
	public bool IsTeachLock()
	{
		// Flag 28 marks the end of the beginner tutorial. Until it is set, most tutorial checks
		// are held back.
		return !Function.GetFlag(Singleton<Role>.Inst.commonFlag, 28);
	}

	/// <summary>
	/// 對TalkingData送狀態.
	/// </summary>
	void SetTalkingData(ushort flag, bool value)
	{
		#region TalkingData
		TeachInfo teachInfo = new TeachInfo();
		for(int i = 0; i < TeachAy.Length; i++)
		{
			if(TeachAy[i].checkFlag == flag)
			{
				teachInfo = TeachAy[i];
			}
		}
		if(flag == 10)
		{
			teachInfo = TeachAy[2];
		}
		#endregion
	}
}

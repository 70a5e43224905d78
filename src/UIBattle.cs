/*
 * Drives the battle HUD. Each frame, Update calls UpdateUI(true) for cheap values such as cooldown
 * fills, smoothed boss and protect HP, teammate HP, timers and enemy markers. Full layout passes
 * call UpdateUI(false) to set visibility, icons and slot positions; OnOpenUI makes one after
 * resetting the boss and protect bars. All data comes from the game singletons (Stage, Role,
 * Setting, Data, Warrior, Social, Mission). Button handlers pass input to the player's AI or send
 * packets through ClientSocket. Several fields carry state between calls: warriorCount links the
 * warrior, friend and background layout, transformTime and transformLv run the transform
 * mini-game, and comboTime and comboCount run the combo display.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIBattle : UIController
{
    /// <summary>
    /// Seconds a combo stays on screen after the latest hit. It is the denominator of the combo
    /// fill in Update and the lifetime of each cloned combo label in DrawCombo.
    /// </summary>
    const float comboDuration = 1.5f;

    public UILabel label_Level;
    public UILabel label_Exp;
    public UISprite sprite_Exp;
    public UISprite sprite_Career;
    public UISprite sprite_SelfLeader;

    public UIProgressBar progressBar_PlayerHP;
    public UILabel label_PlayerHP;
    /// <summary>
    /// Boss HP bars. Each bar stands for one slice of the general's max HP (see
    /// UpdateGeneralRoleAppear), so at most five slices can be shown.
    /// </summary>
    public UIProgressBar[] progressBar_GeneralHP = new UIProgressBar[5];
    public UILabel label_EnemyLeft;
    public UILabel label_Time;
    public UILabel label_StageName;
    public UIMiniMapController miniMapController;

    public UISprite sprite_AutoBattle;
    public UISprite sprite_AutoBattle_Shine;
    public UISprite sprite_EffectEnable;

    public UILabel label_GeneralName;

    public UILabel label_ProtectName;
    public UIProgressBar progressBar_ProtectHP;

    public UISprite sprite_Attack;
    public UISprite sprite_AttackCD;
    /// <summary>
    /// Slot i is skill hotkey i+1. OnLoadComplete stores that number as a boxed byte in
    /// triggerInfo, and Skill_OnClick passes it to UseHotKey. Hotkey 0 is reserved for the basic
    /// attack button.
    /// </summary>
    public UIEventTrigger[] trigger_Skill = new UIEventTrigger[4];
    public UISprite[] sprite_Skill = new UISprite[4];
    public UISprite[] sprite_SkillCD = new UISprite[4];
    public UISprite[] sprite_SkillLock = new UISprite[4];

    /// <summary>
    /// Slot i stores backup warrior number i+1 as a boxed byte, which Warrior_OnClick passes to
    /// UseBackupWarrior.
    /// </summary>
    public UIEventTrigger[] trigger_Warrior = new UIEventTrigger[3];
    public UISprite[] sprite_Warrior = new UISprite[3];
    public UISprite[] sprite_WarriorCD = new UISprite[3];
    public UISprite sprite_FriendBG;
    public UISprite sprite_Friend;
    public UISprite sprite_FriendCD;

    public UISprite sprite_Transform;
    public UISprite sprite_TransformRate;
    public UIPanel panel_Transform;
    /// <summary>
    /// Number labels for the transform mini-game. Each label's trigger holds its own index 0..3 as
    /// a boxed int, which TransformLv_OnClick checks against transformLvTable.
    /// </summary>
    public UILabel[] label_TransformLv = new UILabel[4];
    public UISprite[] sprite_TransformLv = new UISprite[4];
    /// <summary>
    /// Number of backup warrior icons made visible by the last full pass of UpdateWarrior.
    /// UpdateFriend and UpdateFriendBG position and size their widgets from it, so UpdateWarrior
    /// must run before them.
    /// </summary>
    byte warriorCount;
    /// <summary>
    /// Horizontal spacing between warrior slots, measured once in OnLoadComplete from the first two
    /// slots' editor positions.
    /// </summary>
    float oriWarriorOffset;
    /// <summary>
    /// Gap from the third warrior slot to the friend slot, measured once in OnLoadComplete before
    /// any slot is moved.
    /// </summary>
    float oriFriendOffset;
    /// <summary>
    /// HP represented by one boss bar, not the boss's whole max HP. Zero means no boss bars are
    /// shown.
    /// </summary>
    float generalRoleMaxHp;
    /// <summary>
    /// Displayed boss HP. It moves toward the real HP a little each frame, so bars animate instead
    /// of jumping.
    /// </summary>
    float generalRoleCurrentHp;
    /// <summary>
    /// Whole max HP of the protected role. Zero disables the per-frame protect HP animation.
    /// </summary>
    float protectRoleMaxHp;
    float protectRoleCurrentHp;

    public UILabel label_Combo;
    public UISprite sprite_ComboBG;
    public UISprite sprite_Combo;
    /// <summary>
    /// Running hit total shown by the combo label. Update clears it once comboTime has passed.
    /// </summary>
    int comboCount;
    /// <summary>
    /// Time.time at which the current combo window ends. DrawCombo sets it comboDuration seconds
    /// ahead.
    /// </summary>
    float comboTime;
    /// <summary>
    /// The single combo label clone currently on screen. DrawCombo destroys it early whenever a
    /// newer one replaces it.
    /// </summary>
    GameObject latestComboObject;

    public UILabel label_Chat;
    public TweenAlpha tweenAlpha_Chat;

    public UISprite sprite_SupportBG;

    public UISprite sprite_Close;

    public UISprite sprite_ChatSwitch;
    public UISprite sprite_ChatTip;

    public TweenAlpha tweenAlpha_BloodMask;
    /// <summary>
    /// Deadlines used by UpdateTimeLeft. When the stage has no achieveTime, both equal the stage
    /// start time, which marks "no deadline" and switches the label to an elapsed-time clock.
    /// </summary>
    DateTime achieve3Time;
    DateTime achieve2Time;

    public UISprite sprite_ExitShine;
    public UILabel label_MissionInfo;
    /// <summary>
    /// Pool of mission labels. Entry 0 is the scene's template label; the rest are clones added on
    /// demand by UpdateMissionInfo and only ever hidden, never removed.
    /// </summary>
    List<UILabel> label_MissionInfos = new List<UILabel>();
    List<MissionInfo> missionInfos = new List<MissionInfo>();

    Vector3 oriWarriorPosition = Vector3.zero;
    /// <summary>
    /// Numbers shown on the four transform labels. Transform_OnClick shuffles it each time the
    /// mini-game opens, and it always stays a permutation of 1..4.
    /// </summary>
    byte[] transformLvTable = new byte[] { 1, 2, 3, 4 };
    /// <summary>
    /// Time.time at which the open transform mini-game ends and its request is sent. Zero means no
    /// mini-game is running.
    /// </summary>
    float transformTime;
    /// <summary>
    /// How many transform numbers have been clicked in the correct ascending order so far.
    /// </summary>
    byte transformLv;
    bool holdAttack = false;
    /// <summary>
    /// Earliest Time.time at which a held attack button may fire again.
    /// </summary>
    float sendAttackTime;

    /* PVP 组队信息*/
	public uint mateLeaderRoleId;
	public uint enemyLeaderRoleId;
    public List<uint> teamMateRoleId = new List<uint>();//指玩家自己队伍里成员的组队信息
    /// <summary>
    /// Rebuilt on each full pass with exactly two entries, parallel to the mate widget arrays. An
    /// entry is null when its id is missing or not found among the stage roles.
    /// </summary>
    public List<RoleController> teamMateRole = new List<RoleController>();
    public UISprite[] sprite_MateLeader = new UISprite[2];//队长头像图标
    public UISprite[] sprite_MateCareer = new UISprite[2];
    public UILabel[] label_MateName = new UILabel[2];
    public UILabel[] label_MateHp = new UILabel[2];
    public UIProgressBar[] progressBar_MateHp = new UIProgressBar[2];

    /// <summary>
    /// Enemy team ids; UpdateEnemy resolves them into enemyMateRole, which always holds three
    /// entries (null when an id is missing or unknown) so indices match the enemy widget arrays.
    /// </summary>
    public List<uint> enemyMateRoleId = new List<uint>();
    public List<RoleController> enemyMateRole = new List<RoleController>();
    public UISprite[] sprite_EnemyLeader = new UISprite[3];
    public UISprite[] sprite_EnemyCareer = new UISprite[3];
    public UILabel[] label_EnemyName = new UILabel[3];


	/* 组队信息结束*/
    void Update()
    {
        // Per-frame pass; only the parts of UpdateUI that do not return early on inUpdate do any
        // work here.
        UpdateUI(true);

        // comboTime is an expiry time, so the fill drains from 1 to 0. For example, a hit at t=10
        // sets comboTime to 11.5, and at t=10.75 the fill is 0.75/1.5 = 0.5.
        if (comboTime >= Time.time)
        {
            sprite_Combo.fillAmount = (comboTime - Time.time) / comboDuration;

            if (!sprite_Combo.gameObject.activeSelf)
            {
                sprite_Combo.gameObject.SetActive(true);
            }
            if (!sprite_ComboBG.gameObject.activeSelf)
            {
                sprite_ComboBG.gameObject.SetActive(true);
            }
        }
        else
        {
            // Once the window lapses, the total starts over, so the next DrawCombo counts from its
            // own hits.
            comboCount = 0;

            if (sprite_Combo.gameObject.activeSelf)
            {
                sprite_Combo.gameObject.SetActive(false);
            }
            if (sprite_ComboBG.gameObject.activeSelf)
            {
                sprite_ComboBG.gameObject.SetActive(false);
            }
        }

        // Auto-repeat for a held attack button. Attack_OnClick pushes sendAttackTime 0.5s ahead,
        // so holding fires about twice a second, and only while the player can use skills.
        if (holdAttack && Time.time > sendAttackTime && Singleton<Stage>.Inst.player && Singleton<Stage>.Inst.player.canUseSkill)
        {
            Attack_OnClick();
        }

        if (transformTime != 0)
        {
            // If the server locks the player during the mini-game, it closes without sending any
            // request.
            if (Singleton<Stage>.Inst.player && Singleton<Stage>.Inst.player.serverLocked)
            {
                panel_Transform.gameObject.SetActive(false);

                transformTime = 0;
            }
            else if (Time.time > transformTime)
            {
                // When the 3-second window ends, the number of correct clicks is sent as the
                // transform level, raised to at least 1. Zero correct clicks sends 1; all four
                // sends 4.
                panel_Transform.gameObject.SetActive(false);

                transformTime = 0u;

                // sendPacket is a shared buffer, so it is cleared before the payload byte is
                // written.
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add((byte)Mathf.Max(1, transformLv));
                ClientSocket.Send(7, (byte)InstanceService.EMsgID.TransformReq, ClientSocket.sendPacket); // 发送 7 5
            }
        }
    }

    protected override void OnLoadComplete()
    {
        // Trigger payloads are set once here; the click handlers read them back through
        // UIEventTrigger.current.
        for (int i = 0; i < trigger_Skill.Length; ++i)
        {
            trigger_Skill[i].triggerInfo = (byte)(i + 1);
        }

        for (int i = 0; i < trigger_Warrior.Length; ++i)
        {
            trigger_Warrior[i].triggerInfo = (byte)(i + 1);
        }

        for (int i = 0; i < label_TransformLv.Length; ++i)
        {
            // Stored as a boxed int rather than a byte, because TransformLv_OnClick accepts only
            // `is int`.
            label_TransformLv[i].GetComponent<UIEventTrigger>().triggerInfo = i;
        }

        // Captures the editor layout before UpdateWarrior starts moving slots. The offsets below
        // must be measured before any layout pass changes these positions.
        this.oriWarriorPosition = this.sprite_Warrior[0].transform.parent.localPosition;
        this.oriWarriorOffset = this.sprite_Warrior[1].transform.parent.localPosition.x - this.sprite_Warrior[0].transform.parent.localPosition.x;
        this.oriFriendOffset = this.sprite_Friend.transform.parent.localPosition.x - this.sprite_Warrior[2].transform.parent.localPosition.x;

        // The chat line starts empty and invisible until ShowChatMessage plays its fade.
        this.label_Chat.text = string.Empty;
        this.label_Chat.alpha = 0f;

        // Seeds the label pool with the template so UpdateMissionInfo only clones labels from
        // index 1 onward.
        label_MissionInfos.Add(label_MissionInfo);
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Clears a hold state left from an earlier session, in case the release event never
        // arrived.
        this.holdAttack = false;

        UIs.CloseUI<UIMain>();

        // The appear methods reset the displayed HP to 0 before the full pass, so the boss and
        // protect bars animate up from empty.
        UpdateGeneralRoleAppear();
        UpdateProtectRoleAppear();
        UpdateUI(false);
        // The chat toggle stays hidden while Teach reports a teaching lock.
        this.sprite_ChatSwitch.gameObject.SetActive(Singleton<Teach>.Inst.IsTeachLock() == false);
        this.tweenAlpha_Chat.ResetToBeginning();
        this.tweenAlpha_Chat.enabled = false;
        this.panel_Transform.gameObject.SetActive(false);
        this.sprite_Combo.gameObject.SetActive(false);
        this.sprite_ComboBG.gameObject.SetActive(false);
        InitMissionInfo();

        // Preloads two named textures, only for quest stages.
        if (Singleton<Stage>.Inst.kind == EStage.Quest)
        {
            TextureManager.Load("StageClearText");
            TextureManager.Load("store_pap");
        }

        base.OnOpenUI(callByPrevius, paramList);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        // Hides the low-HP mask so it does not stay visible after the battle HUD is closed.
        this.tweenAlpha_BloodMask.gameObject.SetActive(false);

        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// With inUpdate false this is a full layout pass; with true it is the per-frame refresh. Order
    /// matters: UpdateWarrior sets warriorCount before UpdateFriend reads it, and UpdateEnemyLeft
    /// ignores the flag and runs every time.
    /// </summary>
    public void UpdateUI(bool inUpdate)
    {
        UpdateMiniMap(inUpdate);

        UpdateTeam(inUpdate);

        UpdateEnemy(inUpdate);

        UpdateEnemyLeft();

        UpdateTimeLeft(inUpdate);

        UpdatePlayerInfo(inUpdate);

        UpdatePlayerHP(inUpdate);

        UpdateGeneralRoleHP(inUpdate);

        UpdateProtectRoleHP(inUpdate);

        UpdateAttack(inUpdate);

        UpdateTransform(inUpdate);

        UpdateSkill(inUpdate);

        UpdateWarrior(inUpdate);

        UpdateFriend(inUpdate);

        UpdateAutoBattle(inUpdate); 

        UpdateEffectEnable(inUpdate);

        UpdateExitButton(inUpdate);
    }

    //---------------------------------------------------------------------

    public void UpdateMiniMap(bool inUpdate)
    {
        // All minimap and stage-name work happens on full passes only.
        if (!inUpdate)
        {
            StageData stageData;
            if (Singleton<Data>.Inst.stageData.TryGetValue(Singleton<Stage>.Inst.stageId, out stageData))
            {
                label_StageName.text = Text.Get(stageData.name);
                // Initialization still runs when hideMiniMap turns the minimap off.
                miniMapController.gameObject.SetActive(!stageData.hideMiniMap);

                miniMapController.Initialization();
            }
            else
            {
                label_StageName.text = string.Empty;
                miniMapController.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing in the per-frame pass, so level and exp change on screen only when called with
    /// inUpdate false.
    /// </summary>
    public void UpdatePlayerInfo(bool inUpdate = false)
    {
        if (inUpdate)
        {
            return;
        }

        label_Level.text = string.Format(Text.Get(52789), Singleton<Role>.Inst.roleData.level.ToString());
        // The exp rate is a 0..1 fraction shown as a whole percent rounded down. For example,
        // 0.456 becomes "45%".
        label_Exp.text = Mathf.FloorToInt(Singleton<Role>.Inst.expRate * 100).ToString() + "%";
        sprite_Exp.fillAmount = Singleton<Role>.Inst.expRate;
        // Spectators get a fixed portrait instead of their own career picture.
        sprite_Career.spriteName = Singleton<Stage>.Inst.isWatching ? "lookpvp_a" : Function.GetCareerPicture(Singleton<Role>.Inst.appearanceData.career);
    }

    /// <summary>
    /// Also skipped in the per-frame pass, so the HP text and bar change only on calls with
    /// inUpdate false.
    /// </summary>
    public void UpdatePlayerHP(bool inUpdate = false)
    {
        if (inUpdate)
        {
            return;
        }

        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }

        if (Singleton<Stage>.Inst.isWatching == true)
        {
            // Spectators see a fixed text and a full bar instead of real values.
            label_PlayerHP.text = Text.Get(75709);
            progressBar_PlayerHP.value = 1;
        }
        else
        {
            label_PlayerHP.text = Singleton<Stage>.Inst.player.currentHp + "/" + Singleton<Stage>.Inst.player.maxHp;
            progressBar_PlayerHP.value = Singleton<Stage>.Inst.player.hpRate;

            // Below 30% HP this starts the blood mask. BloodMaskStart ignores repeat calls while
            // the mask is already active.
            if (progressBar_PlayerHP.value < 0.3f)
            {
                BloodMaskStart();
            }
        }
    }

    public void UpdateAutoBattle(bool inUpdate = false)
    {
        if (inUpdate)
        {
            return;
        }

        // Auto battle is allowed only when its common flag is unlocked and the player is not
        // spectating.
        bool autoBattleFlag = Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.EAutoBattle) && !Singleton<Stage>.Inst.isWatching;

        sprite_AutoBattle_Shine.transform.parent.gameObject.SetActive(autoBattleFlag);
        if (Singleton<Stage>.Inst.player && Singleton<Stage>.Inst.player.AI)
        {
            // The AI runs automatically only when auto battle is both allowed and switched on in
            // Setting.
            Singleton<Stage>.Inst.player.AI.auto = autoBattleFlag && Singleton<Setting>.Inst.autoBattle;
        }

        // If the setting is on but no longer allowed, it is switched off, so the shine and the AI
        // state agree.
        if (Singleton<Setting>.Inst.autoBattle && !autoBattleFlag)
        {
            Singleton<Setting>.Inst.autoBattle = false;
        }
        sprite_AutoBattle_Shine.gameObject.SetActive(autoBattleFlag && Singleton<Setting>.Inst.autoBattle);
    }

    public void UpdateEffectEnable(bool inUpdate = false)
    {
        if (inUpdate)
        {
            return;
        }

        sprite_EffectEnable.gameObject.SetActive(Singleton<Setting>.Inst.effectEnable);
    }

    public void UpdateGeneralRoleAppear()
    {
        // Resets the displayed HP, so the next per-frame passes fill the bars up from empty.
        this.generalRoleCurrentHp = 0;

        // Boss bars appear only for a living general role whose npcStageId has an npcStageData
        // entry; otherwise all bars are hidden.
        if (Singleton<Stage>.Inst.generalRole && Singleton<Stage>.Inst.generalRole.currentHp > 0 && Singleton<Data>.Inst.npcStageData.ContainsKey(Singleton<Stage>.Inst.generalRole.npcStageId))
        {
            label_GeneralName.text = Singleton<Stage>.Inst.generalRole.name;

            byte hpBarCount = Singleton<Data>.Inst.npcStageData[Singleton<Stage>.Inst.generalRole.npcStageId].hpBarCount;

            // Per-bar HP, with a bar count of 0 treated as 1 for the division. For example, maxHp
            // 3000 with 3 bars gives 1000 per bar.
            generalRoleMaxHp = Singleton<Stage>.Inst.generalRole.maxHp / Mathf.Max(1, hpBarCount);

            for (int i = 0; i < progressBar_GeneralHP.Length && i < hpBarCount; ++i)
            {
                progressBar_GeneralHP[i].value = 0;
                progressBar_GeneralHP[i].gameObject.SetActive(true);
            }

            // Plays a fixed effect id whenever the boss bars are set up.
            Effect.Play(5112);
        }
        else
        {
            label_GeneralName.text = string.Empty;
            generalRoleMaxHp = 0;

            for (int i = 0; i < progressBar_GeneralHP.Length; ++i)
            {
                progressBar_GeneralHP[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpdateGeneralRoleHP(bool inUpdate)
    {
        // Animates only in the per-frame pass and only while a boss bar is set up.
        if (inUpdate && Singleton<Stage>.Inst.generalRole && generalRoleMaxHp > 0)
        {
            if (Singleton<Stage>.Inst.generalRole.currentHp > generalRoleCurrentHp)
            {
                // Rising HP catches up at up to two bars' worth per second, and falling HP at one
                // bar's worth per second. Each step is capped by the remaining gap, so the value
                // lands exactly on the real HP.
                generalRoleCurrentHp += Mathf.Min(Singleton<Stage>.Inst.generalRole.currentHp - generalRoleCurrentHp, generalRoleMaxHp * Time.deltaTime * 2);
            }
            else if (Singleton<Stage>.Inst.generalRole.currentHp < generalRoleCurrentHp)
            {
                generalRoleCurrentHp -= Mathf.Min(generalRoleCurrentHp - Singleton<Stage>.Inst.generalRole.currentHp, generalRoleMaxHp * Time.deltaTime);
            }
            else
            {
                // When the displayed HP already matches, the bars are left as they are for this
                // frame.
                return;
            }

            for (int i = 0; i < progressBar_GeneralHP.Length; ++i)
            {
                // Bar i shows the HP above i slices, divided by the slice size. With slices of
                // 1000 and displayed HP 2500, bar 2 gets 0.5 while bars 0 and 1 get values of 1 or
                // more.
                progressBar_GeneralHP[i].value = Mathf.Max(0f, generalRoleCurrentHp - generalRoleMaxHp * i) / generalRoleMaxHp;
            }
        }
    }

    public void UpdateProtectRoleAppear()
    {
        // Same reset-to-zero start as the boss bars, so the protect bar animates up from empty.
        this.protectRoleCurrentHp = 0;

        if (Singleton<Stage>.Inst.protectRole && Singleton<Stage>.Inst.protectRole.currentHp > 0 && Singleton<Data>.Inst.npcStageData.ContainsKey(Singleton<Stage>.Inst.protectRole.npcStageId))
        {
            label_ProtectName.text = Singleton<Stage>.Inst.protectRole.name;
            // Unlike the boss, the protect bar spans the whole max HP in a single bar.
            protectRoleMaxHp = Singleton<Stage>.Inst.protectRole.maxHp;
            progressBar_ProtectHP.value = 0f;
            progressBar_ProtectHP.gameObject.SetActive(true);
        }
        else
        {
            label_ProtectName.text = string.Empty;
            protectRoleMaxHp = 0;
            progressBar_ProtectHP.gameObject.SetActive(false);
        }
    }

    public void UpdateProtectRoleHP(bool inUpdate)
    {
        if (inUpdate && Singleton<Stage>.Inst.protectRole && protectRoleMaxHp > 0)
        {
            if (Singleton<Stage>.Inst.protectRole.currentHp > protectRoleCurrentHp)
            {
                // Uses the same speeds relative to the whole max HP: an empty bar fills in half a
                // second at most, and a full bar drains in one second.
                protectRoleCurrentHp += Mathf.Min(Singleton<Stage>.Inst.protectRole.currentHp - protectRoleCurrentHp, protectRoleMaxHp * Time.deltaTime * 2);
            }
            else if (Singleton<Stage>.Inst.protectRole.currentHp < protectRoleCurrentHp)
            {
                protectRoleCurrentHp -= Mathf.Min(protectRoleCurrentHp - Singleton<Stage>.Inst.protectRole.currentHp, protectRoleMaxHp * Time.deltaTime);
            }
            else
            {
                return;
            }

            progressBar_ProtectHP.value = Mathf.Max(0f, protectRoleCurrentHp) / protectRoleMaxHp;
        }
    }

    public void UpdateExitButton(bool inUpdate = false)
    {
        if (inUpdate)
        {
            return;
        }

        // The exit button is shown only when its common flag is set.
        this.sprite_Close.gameObject.SetActive(Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.EBattleExit));
    }

    //这个是服务器传过来的组队信息，这里只负责将本地获取的玩家的职业头像，玩家名称等显示出来
    public void UpdateTeam(bool inUpdate = false)
    {
        // A full pass resolves up to two mate ids into controllers and fills in leader mark,
        // career, name and HP. Null entries keep list indices in line with the widget arrays.
        if (!inUpdate)
        {
            // The local player's own leader mark is shown when their roleId is the team leader id.
            sprite_SelfLeader.gameObject.SetActive(Singleton<Role>.Inst.roleId == mateLeaderRoleId);

            teamMateRole.Clear();
            for (int i = 0; i < 2; ++i)
            {
                teamMateRole.Add(i < teamMateRoleId.Count && Singleton<Stage>.Inst.roles.ContainsKey(teamMateRoleId[i]) ? Singleton<Stage>.Inst.roles[teamMateRoleId[i]] : null);
                if (teamMateRole[i] != null)
                {
                    sprite_MateLeader[i].gameObject.SetActive(teamMateRole[i].roleId == mateLeaderRoleId);
                    sprite_MateCareer[i].spriteName = Function.GetCareerPicture(teamMateRole[i].career);
                    label_MateName[i].text = teamMateRole[i].name;
                    label_MateHp[i].text = teamMateRole[i].currentHp + "/" + teamMateRole[i].maxHp;
                    progressBar_MateHp[i].value = teamMateRole[i].hpRate;
                }
            }
        }

        // Per frame, a mate slot stays visible only while the cached controller still matches the
        // id at the same index and its GameObject is active. This covers the id list or the role
        // changing after the last full pass.
        for (int i = 0; i < 2; ++i)
        {
            if (i < teamMateRole.Count && i < teamMateRoleId.Count && teamMateRole[i] != null && teamMateRole[i].roleId == teamMateRoleId[i] && teamMateRole[i].gameObject.activeSelf)
            {
                label_MateHp[i].text = teamMateRole[i].currentHp + "/" + teamMateRole[i].maxHp;
                progressBar_MateHp[i].value = teamMateRole[i].hpRate;
                sprite_MateCareer[i].gameObject.SetActive(true);
            }
            else
            {
                sprite_MateCareer[i].gameObject.SetActive(false);
            }
        }
    }


    public void UpdateEnemy(bool inUpdate = false)
    {
        // Enemies are resolved the same way as mates, but with three slots.
        if (!inUpdate)
        {
            enemyMateRole.Clear();
            for (int i = 0; i < 3; ++i)//组队人数目前是3对3
            {
                enemyMateRole.Add(i < enemyMateRoleId.Count && Singleton<Stage>.Inst.roles.ContainsKey(enemyMateRoleId[i]) ? Singleton<Stage>.Inst.roles[enemyMateRoleId[i]] : null);//初始化名字和职业等信息
                if (enemyMateRole[i] != null)
                {
                    sprite_EnemyLeader[i].gameObject.SetActive(enemyMateRole[i].roleId == enemyLeaderRoleId);
                    sprite_EnemyCareer[i].spriteName = Function.GetCareerPicture(enemyMateRole[i].career);
                    label_EnemyName[i].text = enemyMateRole[i].name;
                    sprite_EnemyCareer[i].gameObject.SetActive(true);
                }
                else
                {
                    sprite_EnemyCareer[i].gameObject.SetActive(false);
                }
            }
        }

        // Per frame, an enemy portrait turns gray once that enemy is dead, inactive or no longer
        // matches its id; otherwise it is white.
        for (int i = 0; i < 3; ++i)
        {
            if (i < enemyMateRole.Count && i < enemyMateRoleId.Count && enemyMateRole[i] != null && enemyMateRole[i].roleId == enemyMateRoleId[i] && enemyMateRole[i].gameObject.activeSelf && !enemyMateRole[i].isDead)
            {
                sprite_EnemyCareer[i].color = Consts.Unity_Color_White;
            }
            else
            {
                sprite_EnemyCareer[i].color = Consts.Unity_Color_Gray;
            }
        }
    }

    public void UpdateEnemyLeft()
    {
        // Starts empty, so unknown stages or battleInfo values other than Phase and Enemy hide the
        // label.
        label_EnemyLeft.text = string.Empty;

        if (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId))
        {
            switch (Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].battleInfo)
            {
                case EStageBattleInfo.Phase:
                    label_EnemyLeft.text = string.Format(Text.Get(977), Singleton<Stage>.Inst.phase);
                    break;
                case EStageBattleInfo.Enemy:
                    label_EnemyLeft.text = string.Format(Text.Get(480), Singleton<Stage>.Inst.stageInfo);
                    break;
            }
        }

        // Visibility follows whether any text was produced.
        label_EnemyLeft.gameObject.SetActive(!string.IsNullOrEmpty(label_EnemyLeft.text));
    }

    public void UpdateTimeLeft(bool inUpdate = false)
    {
        if (!inUpdate)
        {
            StageData stageData;
            // For an unknown stage the whole method stops here, including the label visibility
            // update below.
            if (!Singleton<Data>.Inst.stageData.TryGetValue(Singleton<Stage>.Inst.stageId, out stageData))
            {
                return;
            }

            // Sets the deadlines. For example, achieveTime 120 gives achieve3Time = start + 120s
            // and achieve2Time = start + 150s.
            if (stageData.achieveTime > 0)
            {
                this.achieve3Time = Singleton<Stage>.Inst.startTime.AddSeconds(stageData.achieveTime);
                this.achieve2Time = Singleton<Stage>.Inst.startTime.AddSeconds(stageData.achieveTime + 30);
            }
            else
            {
                // With no achieveTime, both deadlines equal the start time, which the check below
                // reads as "no deadline".
                this.achieve3Time = Singleton<Stage>.Inst.startTime;
                this.achieve2Time = Singleton<Stage>.Inst.startTime;
            }
        }

        // Outskirt stages hide the timer and skip all time text.
        label_Time.gameObject.SetActive(Singleton<Stage>.Inst.kind != EStage.Outskirt);

        if (Singleton<Stage>.Inst.kind == EStage.Outskirt)
        {
            return;
        }

        if (this.achieve3Time != Singleton<Stage>.Inst.startTime)
        {
            if (Singleton<Stage>.Inst.kind == EStage.Quest)
            {
                // Quest stages count down to the first deadline, then run a 30-second countdown to
                // the second, then show fixed text.
                if (Singleton<Role>.Inst.serverDateTime <= this.achieve3Time)
                {
                    TimeSpan t = this.achieve3Time - Singleton<Role>.Inst.serverDateTime;
                    // Only TimeSpan.Minutes and Seconds are printed, so whole hours are dropped.
                    // For example, 1h05m03s shows as "5:03".
                    this.label_Time.text = Text.Get(975) + " " + t.Minutes + ":" + t.Seconds.ToString("00");
                }
                else if (Singleton<Role>.Inst.serverDateTime <= this.achieve2Time)
                {
                    TimeSpan t = this.achieve2Time - Singleton<Role>.Inst.serverDateTime;
                    this.label_Time.text = Text.Get(976) + " " + t.Minutes + ":" + t.Seconds.ToString("00");
                }
                else
                {
                    this.label_Time.text = Text.Get(50951);
                }
            }
            else
            {
                // Other stage kinds have a single countdown followed by fixed text.
                if (Singleton<Role>.Inst.serverDateTime <= this.achieve3Time)
                {
                    TimeSpan t = this.achieve3Time - Singleton<Role>.Inst.serverDateTime;
                    this.label_Time.text = Text.Get(983) + " " + t.Minutes + ":" + t.Seconds.ToString("00");
                }
                else
                {
                    this.label_Time.text = Text.Get(52304);
                }
            }
        }
        else
        {
            // With no deadline, the label counts elapsed time up from the stage start.
            TimeSpan t = Singleton<Role>.Inst.serverDateTime - Singleton<Stage>.Inst.startTime;
            this.label_Time.text = Text.Get(984) + " " + t.Minutes + ":" + t.Seconds.ToString("00");
        }
    }

    public void UpdateAttack(bool inUpdate)
    {
        // skills[0] is the basic attack icon. With no player or no skills, skill id 0 is passed to
        // GetSkillPicture.
        ushort skillId = 0;
        if (Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.skills.Count > 0)
        {
            skillId = Singleton<Stage>.Inst.player.skills[0];
        }

        if (!inUpdate)
        {
            this.sprite_Attack.transform.parent.gameObject.SetActive(Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.EBattleAttack) && !Singleton<Stage>.Inst.isWatching);
        }

        this.sprite_Attack.spriteName = Function.GetSkillPicture(skillId);
        // The attack cooldown overlay is always cleared here; no cooldown is drawn for the basic
        // attack.
        this.sprite_AttackCD.fillAmount = 0;
    }

    public void UpdateTransform(bool inUpdate = false)
    {
        if (inUpdate)
        {
            return;
        }

        float oldFury = Singleton<Stage>.Inst.currentFury;

        // Fury fills toward a fixed threshold of 50. For example, fury 25 gives a fill of 0.5.
        this.sprite_TransformRate.fillAmount = oldFury / 50;

        // The transform button appears at the same 50-fury threshold that Transform_OnClick
        // enforces.
        this.sprite_Transform.gameObject.SetActive(Singleton<Stage>.Inst.currentFury >= 50);
    }

    public void UpdateSkill(bool inUpdate)
    {
        bool activeCheck = false;

        for (byte i = 0; i < 4; ++i)
        {
            ushort skillId = 0;

            // Slot i shows skills[i+1], because index 0 is the basic attack. A missing player, AI
            // or skill leaves skillId at 0.
            if (Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.AI != null && i + 1 < Singleton<Stage>.Inst.player.skills.Count)
            {
                skillId = Singleton<Stage>.Inst.player.skills[i + 1];
            }

            if (!inUpdate)
            {
                this.sprite_SkillCD[i].transform.parent.gameObject.SetActive(Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.EBattleSkill) && !Singleton<Stage>.Inst.isWatching);

                // IsHotKeySpaceOpen decides whether the slot shows its skill icon or the lock
                // overlay.
                activeCheck = Singleton<Role>.Inst.IsHotKeySpaceOpen(i);

                if (i + 1 == 4 && !activeCheck)
                {
                    sprite_SkillCD[i].transform.parent.gameObject.SetActive(false);    //若没开启第四个技能，隐藏整体
                }
                sprite_SkillLock[i].gameObject.SetActive(!activeCheck);
                sprite_Skill[i].gameObject.SetActive(activeCheck);
                sprite_Skill[i].spriteName = Function.GetSkillPicture(skillId);
            }

            // With no player or AI there is no cast delay and the overlay is cleared.
            AIController.CastDelay castDelay = Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.AI != null ? Singleton<Stage>.Inst.player.AI.GetSkillCD(skillId) : null;

            float oldVal = this.sprite_SkillCD[i].fillAmount;

            // fillAmount从大于0转为等于0时，播放一个CD转到的特效
            this.sprite_SkillCD[i].fillAmount = castDelay != null ? 1f - castDelay.completeRate : 0;

            // The ready effect is skipped while SquencerMgr is playing.
            if (!SquencerMgr.IsPlaying && oldVal > 0 && this.sprite_SkillCD[i].fillAmount <= 0)
            {
                Effect.Play(4, false, 5, sprite_SkillCD[i].transform);
            }
        }
    }

    public void UpdateWarrior(bool inUpdate = false)
    {
        // The backups of the current deploy fill the three warrior slots.
        DeploySaveData deployData = Singleton<Warrior>.Inst.GetDeploy(Singleton<Warrior>.Inst.deployIndex);

        if (!inUpdate)
        {
            // Warriors are shown only when not spectating and when the stage's warriorKind is not
            // Hide. An unknown stage counts as Hide.
            bool canEquip = !Singleton<Stage>.Inst.isWatching && (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId) ? Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].warriorKind != EStageWarrior.Hide : false);

            this.warriorCount = 0;

            for (byte i = 0; i < 3; ++i)
            {
                // GetWarrior must return an object here, because its npcId is read without a null
                // check.
                WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(deployData.backups[i]);

                if (canEquip && Singleton<Data>.Inst.npcData.ContainsKey(warriorData.npcId))
                {
                    this.sprite_Warrior[i].transform.parent.gameObject.SetActive(true);
                    this.sprite_Warrior[i].spriteName = Function.GetNpcPicture(warriorData.npcId);
                    // Visible slots are packed to the left with a post-incremented counter. For
                    // example, if only slots 0 and 2 are valid, slot 0 sits at the origin, slot 2
                    // one offset to the right, and warriorCount ends at 2.
                    this.sprite_Warrior[i].transform.parent.localPosition = this.oriWarriorPosition + Vector3.right * this.oriWarriorOffset * this.warriorCount++;
                }
                else
                {
                    this.sprite_Warrior[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }

        for (byte i = 0; i < 3; ++i)
        {
            // Warrior cooldowns are looked up by the same 1-based number used by Warrior_OnClick.
            AIController.CastDelay castDelay = Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.AI != null ? Singleton<Stage>.Inst.player.AI.GetWarriorCD((byte)(i + 1)) : null;

            float oldVal = this.sprite_WarriorCD[i].fillAmount;

            // fillAmount从大于0转为等于0时，播放一个CD转到的特效
            this.sprite_WarriorCD[i].fillAmount = castDelay != null ? 1f - castDelay.completeRate : 0;

            if (!SquencerMgr.IsPlaying && oldVal > 0 && this.sprite_WarriorCD[i].fillAmount <= 0)
            {
                Effect.Play(4, false, 5, sprite_WarriorCD[i].transform);
            }
        }

        // Runs here and again from UpdateFriend; both full-pass calls lay out the background with
        // the current warriorCount.
        this.UpdateFriendBG(inUpdate);
    }

    public void UpdateFriend(bool inUpdate = false)
    {
        if (!inUpdate)
        {
            // Unlike the warrior slots, this check does not look at spectating.
            bool canEquip = Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId) ? Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].warriorKind != EStageWarrior.Hide : false;

            // The friend slot needs a stage that allows warriors and an assistant career other
            // than None.
            if (canEquip && Singleton<Social>.Inst.assistantCareer != ECareer.None)
            {
                this.sprite_Friend.transform.parent.gameObject.SetActive(true);
                this.sprite_Friend.spriteName = Function.GetCareerPicture(Singleton<Social>.Inst.assistantCareer);
                // Placed after the last visible warrior. With warriorCount 3 this is the original
                // friend position (origin + 2 × offset + friend gap); with 2 it moves one warrior
                // step left.
                this.sprite_Friend.transform.parent.localPosition = this.oriWarriorPosition + Vector3.right * this.oriWarriorOffset * (this.warriorCount - 1) + Vector3.right * this.oriFriendOffset;
            }
            else
            {
                this.sprite_Friend.transform.parent.gameObject.SetActive(false);
            }
        }

        // With no player or AI there is no cast delay and the friend overlay is cleared.
        AIController.CastDelay castDelay = Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.AI != null ? Singleton<Stage>.Inst.player.AI.GetFriendCD() : null;

        float oldVal = this.sprite_FriendCD.fillAmount;

        // fillAmount从大于0转为等于0时，播放一个CD转到的特效
        this.sprite_FriendCD.fillAmount = castDelay != null ? 1f - castDelay.completeRate : 0;

        if (!SquencerMgr.IsPlaying && oldVal > 0 && this.sprite_FriendCD.fillAmount <= 0)
        {
            Effect.Play(4, false, 5, sprite_FriendCD.transform);
        }

        this.UpdateFriendBG(inUpdate);
    }

    public void UpdateFriendBG(bool inUpdate)
    {
        if (inUpdate)
        {
            return;
        }

        // The background shows if any warrior or a friend assistant is visible.
        this.sprite_FriendBG.gameObject.SetActive(this.warriorCount > 0 || Singleton<Social>.Inst.assistantCareer != ECareer.None);
        // Width = 265 + |warrior offset| × (warriorCount − 1) + |friend gap| when a friend is
        // present. For example, offset 100, gap 120, three warriors and a friend give 265 + 200 +
        // 120 = 585.
        this.sprite_FriendBG.width = Mathf.FloorToInt(265 + Mathf.FloorToInt(Mathf.Abs(this.oriWarriorOffset) * (this.warriorCount - 1)) + (Singleton<Social>.Inst.assistantCareer != ECareer.None ? Mathf.Abs(this.oriFriendOffset) : 0));
    }

    public void InitMissionInfo()
    {
        this.sprite_ExitShine.gameObject.SetActive(false);

        this.missionInfos.Clear();
        // The mission panel exists only on Outskirt stages; other kinds stop right after hiding
        // it.
        this.label_MissionInfo.transform.parent.gameObject.SetActive(Singleton<Stage>.Inst.kind == EStage.Outskirt);
        if (Singleton<Stage>.Inst.kind != EStage.Outskirt)
        {
            return;
        }

        ushort moveNpcId = 0;
        // Collects every tracked mission that is started, known in missionData, of Farm kind, on
        // this stage, aimed at a known NPC, and not yet at its required count.
        // contentParameters[0] is the stage, [1] the NPC and [2] the required count.
        foreach (EMission kind in Singleton<Mission>.Inst.missions.Keys)
        {
            foreach (byte index in Singleton<Mission>.Inst.missions[kind].Keys)
            {
                MissionSaveData missionSaveData = Singleton<Mission>.Inst.missions[kind][index];

                if (missionSaveData.state == EMissionState.None)
                {
                    continue;
                }

                MissionData missionData;
                if (!Singleton<Data>.Inst.missionData.TryGetValue(missionSaveData.Id, out missionData))
                {
                    continue;
                }

                if (missionData.contentKind != EMissionContent.Farm)
                {
                    continue;
                }

                if (Singleton<Stage>.Inst.stageId != missionData.contentParameters[0])
                {
                    continue;
                }

                if (!Singleton<Data>.Inst.npcData.ContainsKey(missionData.contentParameters[1]))
                {
                    continue;
                }

                if (missionSaveData.progress >= missionData.contentParameters[2])
                {
                    continue;
                }

                this.missionInfos.Add(new MissionInfo(kind, index, missionSaveData.Id));

                // Only the first qualifying mission's NPC becomes the auto-move target.
                if (moveNpcId == 0)
                {
                    moveNpcId = missionData.contentParameters[1];
                }
            }
        }

        this.UpdateMissionInfo();

        // With auto battle on, the player walks straight to that NPC.
        if (moveNpcId != 0 && Singleton<Setting>.Inst.autoBattle)
        {
            Singleton<Stage>.Inst.player.MoveToNpc(Singleton<Stage>.Inst.stageId, moveNpcId);
        }
    }

    public void UpdateMissionInfo()
    {
        if (Singleton<Stage>.Inst.kind != EStage.Outskirt)
        {
            return;
        }

        bool isDone = true;

        // Loops to the larger of the mission count and the label count, so it both grows the pool
        // and hides surplus labels. For example, 3 missions and 1 label clone labels at 40 and 80
        // units below the template.
        for (int i = 0; i < Mathf.Max(this.missionInfos.Count, this.label_MissionInfos.Count); ++i)
        {
            if (i >= this.label_MissionInfos.Count)
            {
                GameObject newInfo = (GameObject)GameObject.Instantiate(this.label_MissionInfo.gameObject);

                newInfo.transform.parent = this.label_MissionInfo.transform.parent;
                newInfo.transform.localPosition = this.label_MissionInfo.transform.localPosition + Vector3.down * 40 * i;
                newInfo.transform.localScale = Vector3.one;

                this.label_MissionInfos.Add(newInfo.GetComponent<UILabel>());
            }

            if (i >= this.missionInfos.Count)
            {
                this.label_MissionInfos[i].gameObject.SetActive(false);
            }
            else
            {
                this.label_MissionInfos[i].gameObject.SetActive(true);

                MissionSaveData missionSaveData = Singleton<Mission>.Inst.GetMission(this.missionInfos[i].kind, this.missionInfos[i].index);
                // Missions still in progress show progress/required in white and keep isDone
                // false. Any other state shows required/required plus a suffix in green and asks
                // Teach for a teaching check.
                if (missionSaveData.state == EMissionState.Doing)
                {
                    this.label_MissionInfos[i].text = string.Format(Text.Get(989), Function.GetNpcName(Singleton<Data>.Inst.missionData[this.missionInfos[i].Id].contentParameters[1], false), missionSaveData.progress, Singleton<Data>.Inst.missionData[this.missionInfos[i].Id].contentParameters[2]);
                    this.label_MissionInfos[i].color = Text.white;
                    isDone = false;
                }
                else
                {
                    this.label_MissionInfos[i].text = string.Format(Text.Get(989), Function.GetNpcName(Singleton<Data>.Inst.missionData[this.missionInfos[i].Id].contentParameters[1], false), Singleton<Data>.Inst.missionData[this.missionInfos[i].Id].contentParameters[2], Singleton<Data>.Inst.missionData[this.missionInfos[i].Id].contentParameters[2]) + Text.Get(50975);
                    this.label_MissionInfos[i].color = Text.green;

                    Singleton<Teach>.Inst.CheckTeach(ETeachKind.OutskirtBattle, Singleton<Mission>.Inst.mainMission.Id);
                }

                UIEventTrigger trigger = this.label_MissionInfos[i].GetComponent<UIEventTrigger>();

                if (trigger)
                {
                    // Stores the target NPC id for MissionInfo_OnClick, which acts only when the
                    // stored value is a boxed ushort.
                    trigger.triggerInfo = Singleton<Data>.Inst.missionData[this.missionInfos[i].Id].contentParameters[1];
                }
            }
        }

        // The exit shine lights only when at least one mission is listed and none is still in
        // progress.
        this.sprite_ExitShine.gameObject.SetActive(this.missionInfos.Count > 0 && isDone);
    }

    /// <summary>
    /// Walks the player to the NPC stored on the clicked mission label, after checking that the
    /// player, trigger and payload are present and valid.
    /// </summary>
    public void MissionInfo_OnClick()
    {
        if (!Singleton<Stage>.Inst.player)
        {
            return;
        }

        if (UIEventTrigger.current == null)
        {
            return;
        }

        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }

        if (!(UIEventTrigger.current.triggerInfo is ushort))
        {
            return;
        }

        ushort npcId = (ushort)UIEventTrigger.current.triggerInfo;

        if (!Singleton<Data>.Inst.npcData.ContainsKey(npcId))
        {
            return;
        }

        Singleton<Stage>.Inst.player.MoveToNpc(Singleton<Stage>.Inst.stageId, npcId);
    }

    /// <summary>
    /// Restarts the chat fade from its beginning, so a new message gets the full display time even
    /// if an earlier fade was still running.
    /// </summary>
    public void ShowChatMessage(string text, Color textColor)
    {
        this.label_Chat.text = text;
        this.label_Chat.color = textColor;
        this.tweenAlpha_Chat.ResetToBeginning();
        this.tweenAlpha_Chat.PlayForward();
    }

    /// <summary>
    /// Together with Attack_OnRelease, sets the hold flag that Update reads for auto-repeat.
    /// </summary>
    public void Attack_OnPress()
    {
        holdAttack = true;
    }
    public void Attack_OnRelease()
    {
        holdAttack = false;
    }
    /// <summary>
    /// Fires hotkey 0, the basic attack, and delays the next held repeat by 0.5 seconds.
    /// </summary>
    public void Attack_OnClick()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }
        sendAttackTime = Time.time + 0.5f;
        Singleton<Stage>.Inst.player.AI.UseHotKey(0);
    }
    /// <summary>
    /// Uses the 1..4 hotkey stored in OnLoadComplete; clicks whose payload is not a byte are
    /// ignored.
    /// </summary>
    public void Skill_OnClick()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }


        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is byte))
        {
            return;
        }

        Singleton<Stage>.Inst.player.AI.UseHotKey((byte)UIEventTrigger.current.triggerInfo);
    }

    /// <summary>
    /// Calls up the backup warrior whose 1-based number is stored on the clicked trigger.
    /// </summary>
    public void Warrior_OnClick()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }


        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is byte))
        {
            return;
        }

        Singleton<Stage>.Inst.player.AI.UseBackupWarrior((byte)UIEventTrigger.current.triggerInfo);
    }

    /// <summary>
    /// Calls up the friend assistant with no payload; the AI decides whether it is available.
    /// </summary>
    public void Friend_OnClick()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }


        Singleton<Stage>.Inst.player.AI.UseFriendWarrior();
    }

    /// <summary>
    /// Transforming needs a living player that is not server-locked and has at least 50 fury.
    /// </summary>
    public void Transform_OnClick()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }

        if (Singleton<Stage>.Inst.currentFury < 50)
        {
            return;
        }

        if (Singleton<Stage>.Inst.player.serverLocked)
        {
            return;
        }

        if (Singleton<Stage>.Inst.player.isDead)
        {
            return;
        }

        // Without the ETransformTip flag, level 1 is requested at once and no mini-game is shown.
        if (!Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.ETransformTip))
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add((byte)1);
            ClientSocket.Send(7, (byte)InstanceService.EMsgID.TransformReq, ClientSocket.sendPacket); // 发送 7 5
        }
        else
        {
            this.transformLv = 0;

            // Swaps each position with a random index 0..3 (the int Range excludes its upper
            // bound). The table stays a permutation of 1..4, though not every order is equally
            // likely.
            for (int i = 0; i < 4; ++i)
            {
                int index = UnityEngine.Random.Range(0, 4);
                byte temp = this.transformLvTable[i];
                this.transformLvTable[i] = this.transformLvTable[index];
                this.transformLvTable[index] = temp;
            }

            for (int i = 0; i < 4; ++i)
            {
                this.sprite_TransformLv[i].gameObject.SetActive(false);

                // Scatters each label to a random x from −250 to 249 and keeps its y.
                this.label_TransformLv[i].transform.localPosition = new Vector3(UnityEngine.Random.Range(-250, 250), this.label_TransformLv[i].transform.localPosition.y, 0);
                this.label_TransformLv[i].text = this.transformLvTable[i].ToString();
            }

            this.panel_Transform.gameObject.SetActive(true);
            // Update sends the request once these 3 seconds have passed, using however many
            // numbers were clicked in order.
            this.transformTime = Time.time + 3;
        }
    }

    /// <summary>
    /// Accepts a click only when the label shows the next expected number. For example, with table
    /// {3,1,4,2} the correct order is index 1, 3, 0, 2. Wrong clicks are ignored without resetting
    /// progress, and after all four nothing more can match.
    /// </summary>
    public void TransformLv_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is int))
        {
            return;
        }

        int index = (int)UIEventTrigger.current.triggerInfo;

        if (index < 0 || index >= 4)
        {
            return;
        }

        if (this.transformLv + 1 != this.transformLvTable[index])
        {
            return;
        }

        this.transformLv++;

        this.sprite_TransformLv[index].gameObject.SetActive(true);
    }

    public void Chat_OnClick()
    {
        UIs.OpenUI<UIChat>();
    }

    /// <summary>
    /// Ignored until the auto battle flag is unlocked. UpdateAutoBattle then syncs the shine and
    /// the AI.
    /// </summary>
    public void AutoBattle_OnClick()
    {
        if (!Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.EAutoBattle))
        {
            return;
        }

        Singleton<Setting>.Inst.autoBattle = !Singleton<Setting>.Inst.autoBattle;
        UpdateAutoBattle();
    }

    /// <summary>
    /// Flips the effect setting, refreshes its icon and shows a fixed center message.
    /// </summary>
    public void EffectEnable_OnClick()
    {
        Singleton<Setting>.Inst.effectEnable = !Singleton<Setting>.Inst.effectEnable;
        UpdateEffectEnable();

        UIs.AddCenterMessage(Text.Get(38872));
    }

    /// <summary>
    /// Ignored once the stage is finished; otherwise asks for confirmation before leaving.
    /// </summary>
    public void Close_OnClick()
    {
        if (Singleton<Stage>.Inst.finished)
        {
            return;
        }

        UIs.OpenWaitUI<UICheckBox>(Text.Get(657), Text.Get(816), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(CloseCheckCallback));
    }

    void CloseCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // The dialog closes whatever the result.
        UIs.CloseUI<UICheckBox>();

        if (result != UICheckBox.ECheckResult.Yes)
        {
            return;
        }

        // Only a Yes answer stops the player's movement, clears waiting UIs and sends the escape
        // request, which has no payload.
        if (Singleton<Stage>.Inst.player)
        {
            Singleton<Stage>.Inst.player.StopMove();
        }

        UIs.ClearWaitUI();

        ClientSocket.Send(10, (byte)InstanceService.EMsgID.EscapeReq); // 发送 10 9
    }

    public void DrawCombo(int combo)
    {
        // A zero combo neither extends the window nor redraws the label.
        if (combo == 0)
        {
            return;
        }

        if (this.latestComboObject)
        {
            // Only one combo label is on screen at a time; the previous clone is destroyed before
            // a new one is made.
            GameObject.Destroy(this.latestComboObject);
        }

        // Adds to the running total. For example, hits of 3 then 2 within 1.5 seconds show 5.
        this.comboCount += combo;
        this.comboTime = Time.time + comboDuration;

        this.latestComboObject = (GameObject)GameObject.Instantiate(this.label_Combo.gameObject);

        latestComboObject.transform.parent = this.label_Combo.transform.parent;
        latestComboObject.transform.localPosition = this.label_Combo.transform.localPosition;
        latestComboObject.transform.localRotation = this.label_Combo.transform.localRotation;
        latestComboObject.transform.localScale = Vector3.one;

        latestComboObject.SetActive(true);
        // Each clone also removes itself after comboDuration, so the last one disappears together
        // with the combo window.
        GameObject.Destroy(latestComboObject, comboDuration);

        UILabel comboLabel = latestComboObject.GetComponent<UILabel>();
        if (comboLabel != null)
        {
            comboLabel.text = this.comboCount.ToString();
        }
    }

    /// <summary>
    /// Shows a temporary support banner, cloned from a template, that removes itself after 1.83
    /// seconds.
    /// </summary>
    public void DrawSupport(ushort npcId, RoleController owner)
    {
        if (!owner || !Singleton<Stage>.Inst.player)
        {
            return;
        }

        GameObject newObject = (GameObject)GameObject.Instantiate(this.sprite_SupportBG.gameObject);

        newObject.transform.parent = this.sprite_SupportBG.transform.parent;
        newObject.transform.localPosition = this.sprite_SupportBG.transform.localPosition;
        newObject.transform.localRotation = this.sprite_SupportBG.transform.localRotation;
        newObject.transform.localScale = Vector3.one;

        newObject.SetActive(true);
        GameObject.Destroy(newObject, 1.83f);

        UISprite textSprite = newObject.transform.FindChild("Sprite_Text").GetComponent<UISprite>();
        if (textSprite)
        {
            // An npcId found in npcData selects the NPC style; any other id is treated as the
            // social assistant.
            textSprite.spriteName = Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? "fight_text05" : "fight_text06";
        }

        UISprite textBgSprite = newObject.transform.FindChild("Sprite_TextBG").GetComponent<UISprite>();
        if (textBgSprite)
        {
            textBgSprite.spriteName = Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? "fight_text05_b" : "fight_text05_6";
        }

        UILabel nameLabel = newObject.transform.FindChild("Label_Name").GetComponent<UILabel>();
        if (nameLabel)
        {
            // NPC banners show the NPC name; assistant banners show the assistant's name from
            // Social.
            nameLabel.text = Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? Function.GetNpcName(npcId, false) : Singleton<Social>.Inst.assistantName;
        }

        UISprite iconSprite = newObject.transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
        if (iconSprite)
        {
            // Switches the atlas before the sprite name, since NPC and career pictures come from
            // different atlases.
            iconSprite.atlas = Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? UIs.GetAtlas(UIs.EAtlas.Npc) : UIs.GetAtlas(UIs.EAtlas.Achievement);
            iconSprite.spriteName = Singleton<Data>.Inst.npcData.ContainsKey(npcId) ? Function.GetNpcPicture(npcId) : Function.GetCareerPicture(Singleton<Social>.Inst.assistantCareer);
        }

        UISprite bgSprite = newObject.transform.FindChild("Sprite_BG").GetComponent<UISprite>();
        if (bgSprite)
        {
            // The background color is chosen by owner: the player, the player's force, or any
            // other force.
            if (owner.isPlayer)
            {
                bgSprite.spriteName = "fight_supB";
            }
            else if (owner.force == Singleton<Stage>.Inst.player.force)
            {
                bgSprite.spriteName = "fight_supG";
            }
            else
            {
                bgSprite.spriteName = "fight_supR";
            }
        }
    }

    /// <summary>
    /// Returns at once while the mask is already active, so repeated low-HP refreshes do not
    /// restart the pulse.
    /// </summary>
    public void BloodMaskStart()
    {
        if (!Singleton<Stage>.Inst.player)
        {
            return;
        }

        if (this.tweenAlpha_BloodMask.gameObject.activeSelf == true)
        {
            return;
        }

        // The mask turns on only below 30% HP.
        this.tweenAlpha_BloodMask.gameObject.SetActive(Singleton<Stage>.Inst.player.hpRate < 0.3f);
        if (Singleton<Stage>.Inst.player.hpRate >= 0.3f)
        {
            return;
        }

        // Lower HP gives a faster pulse. For example, 0.25 gives 3 seconds, 0.15 gives 2 seconds
        // and 0.05 gives 1 second.
        if (Singleton<Stage>.Inst.player.hpRate >= 0.2f)
        {
            this.tweenAlpha_BloodMask.duration = 3;
        }
        else if (Singleton<Stage>.Inst.player.hpRate >= 0.1f)
        {
            this.tweenAlpha_BloodMask.duration = 2;
        }
        else
        {
            this.tweenAlpha_BloodMask.duration = 1;
        }

        this.tweenAlpha_BloodMask.ResetToBeginning();
        this.tweenAlpha_BloodMask.PlayForward();
    }

    /// <summary>
    /// Turns the mask off and then calls BloodMaskStart again, so the HP tier is checked anew. If
    /// HP has recovered to 30% or more, the mask stays off.
    /// </summary>
    public void BloodMaskEnd()
    {
        this.tweenAlpha_BloodMask.gameObject.SetActive(false);

        BloodMaskStart();
    }

    /// <summary>
    /// Hides the chat tip or shows it in the given color; the color is changed only when the tip is
    /// visible.
    /// </summary>
    public void SetChatTip(bool visible, Color tipColor)
    {
        this.sprite_ChatTip.gameObject.SetActive(visible);

        if (!visible)
        {
            return;
        }

        this.sprite_ChatTip.color = tipColor;
    }
}

/*
 * Keeps a floating head-up display over one role in step with that role. Initialization binds the
 * role and fills every element once; UpdateUI then follows the role's anchor position, model alpha
 * and camera angle and drains the trailing HP bar. The name, guild, title and mission updaters
 * each toggle their widget and, by default, call UpdatePosition so the visible widgets restack
 * upward. The mission icon is kept in oriMissionHUD so SetTalk can show the talking icon and later
 * fall back to it. DrawHit borrows pooled hit numbers from the UIHUD screen and parents them under
 * this HUD.
 */
using UnityEngine;
using DG.Tweening;

public class HUDController : MonoBehaviourEx
{
    /// <summary>
    /// The role whose state is shown; most methods hide their widgets or return when it is null or
    /// destroyed, using Unity's object-to-bool check.
    /// </summary>
    public RoleController self;

    public UIWidget widget;
    public UISprite sprite_Mission;
    public UISprite sprite_Title;
    public UILabel label_Guild;
    public UILabel label_Name;
    public UISprite[] sprite_Career;

    /// <summary>
    /// Trailing bar behind progressBar_HP: UpdateShowHP lowers it 0.05 per call toward the real
    /// value, so a hit leaves a visible shrinking strip.
    /// </summary>
    public UIProgressBar progressBar_ShowHP;
    public UIProgressBar progressBar_HP;

    private UIHUD mUIHUD;
    /// <summary>
    /// Looked up on first use and cached once a UIHUD is found; a failed lookup is retried on the
    /// next access.
    /// </summary>
    private UIHUD uiHUD { get { if (!mUIHUD) { mUIHUD = UIs.GetUI<UIHUD>(); }  return mUIHUD; } }

    /// <summary>
    /// Talking is only ever produced inside SetTalk and is never stored in oriMissionHUD.
    /// </summary>
    enum EMissionHUD : byte
    {
        None,
        Talking,
        GettingQuest,
        DoingQuest,
        DoneQuest,
    }
    /// <summary>
    /// Icon chosen by the last UpdateMission; SetTalk(false) restores it after a talking icon.
    /// </summary>
    private EMissionHUD oriMissionHUD;

    /// <summary>
    /// Time.time before which the trailing bar must not move; UpdateHP pushes it 0.5 s ahead on
    /// each change, and the start value of 1 holds the bar still during the first second of game
    /// time.
    /// </summary>
    private float updateHpTime = 1f;

    public void UpdateUI()
    {
        if (!self)
        {
            return;
        }
        // A HUD hidden by UpdateShowHP when the trailing bar reached zero is reactivated here once
        // the role is active and not dead again.
        if (!this.gameObject.activeSelf)
        {
            if (self.gameObject.activeSelf && !self.isDead)
            {
                this.gameObject.SetActive(true);
            }
        }

        if (self.hudAnchor)
        {
            // Copying a world position into localPosition places the HUD at the anchor only when
            // the parent transform adds no offset, rotation or scale.
            this.transform.localPosition = self.hudAnchor.transform.position;
        }

        // Each link and the _Color property are checked before material.color is read; the HUD
        // then fades with the model, e.g. a model alpha of 0.3 gives a widget alpha of 0.3.
        if (self.modelController && self.modelController.renderer && self.modelController.renderer.material && self.modelController.renderer.material.HasProperty("_Color"))
        {
            widget.alpha = self.modelController.renderer.material.color.a;
        }

        // Faces the HUD the same way as the stage camera by copying its pitch and yaw, with no
        // roll.
        this.transform.rotation = Quaternion.Euler(new Vector3(Stage.Inst.cameraAngle, Stage.Inst.cameraRotation, 0f));
        UpdateShowHP();
    }

    /// <summary>
    /// Order matters: UpdateHP decides whether the bars are shown before UpdateShowHP sets the
    /// trailing bar and fill colour, and the text widgets are toggled with updatePosition false so
    /// the single UpdatePosition at the end stacks them once, using their final visibility.
    /// </summary>
    public void Initialization(RoleController selfRole)
    {
        self = selfRole;
        UpdateHP();
        UpdateShowHP(true);
        UpdateName(false);
        UpdateGuild(false);
        UpdateTitle(false);
        UpdateMission(false);
        UpdatePosition();
    }

    /// <summary>
    /// Picks the icon from the main mission only, and only for town roles listed in npcData; every
    /// path ends in SetTalk(false) so the icon refreshes at once. Moving the widgets before the
    /// icon changes does no harm, because the mission sprite is the top of the stack and never
    /// shifts the others.
    /// </summary>
    public void UpdateMission(bool updatePosition = true)
    {
        if (updatePosition)
        {
            UpdatePosition();
        }
        if (self && Stage.Inst.kind == EStage.Town && Data.Inst.npcData.ContainsKey(self.npcId))
        {
            MissionData missionData;
            // A main mission id with no missionData entry falls through to None.
            if (Data.Inst.missionData.TryGetValue(Mission.Inst.mainMission.Id, out missionData))
            {
                switch (Mission.Inst.mainMission.state)
                {
                    case EMissionState.None:// 未接
                        // An unaccepted mission marks its begin NPC only once the player reaches
                        // requireLv, e.g. requireLv 10 shows nothing at level 9.
                        if (Role.Inst.roleData.level >= missionData.requireLv)
                        {
                            if (missionData.beginNpc == self.npcId)
                            {
                                oriMissionHUD = EMissionHUD.GettingQuest;
                                SetTalk(false);
                                return;
                            }
                        }
                        break;
                    case EMissionState.Doing:// 进行中
                        if (missionData.beginNpc == self.npcId)
                        {
                            oriMissionHUD = EMissionHUD.DoingQuest;
                            SetTalk(false);
                            return;
                        }
                        break;
                    case EMissionState.Done:// 已完成
                        // A done mission marks its end NPC; a Count-kind mission also keeps its
                        // begin NPC showing as in progress.
                        if (missionData.endNpc == self.npcId)
                        {
                            oriMissionHUD = EMissionHUD.DoneQuest;
                            SetTalk(false);
                            return;
                        }
                        else if (missionData.beginNpc == self.npcId && (EMissionKind)missionData.contentKind == EMissionKind.Count)
                        {
                            oriMissionHUD = EMissionHUD.DoingQuest;
                            SetTalk(false);
                            return;
                        }
                        break;
                }
            }
        }
        // Every unmatched case, including other stages and roles that are not NPCs, clears the
        // icon.
        oriMissionHUD = EMissionHUD.None;
        SetTalk(false);
    }

    /// <summary>
    /// Talking overrides the stored mission icon without replacing it, so SetTalk(false) returns to
    /// whatever UpdateMission last chose.
    /// </summary>
    public void SetTalk(bool isTalking)
    {
        if (!self)
        {
            return;
        }
        var mission = isTalking ? EMissionHUD.Talking : oriMissionHUD;
        switch (mission)
        {
            case EMissionHUD.Talking:     //对话中
                sprite_Mission.spriteName = "04999"; sprite_Mission.gameObject.SetActive(true);
                break;
            case EMissionHUD.GettingQuest: //待接
                sprite_Mission.spriteName = "04997"; sprite_Mission.gameObject.SetActive(true);
                break;
            case EMissionHUD.DoingQuest: //进行中
                sprite_Mission.spriteName = "04996"; sprite_Mission.gameObject.SetActive(true);
                break;
            case EMissionHUD.DoneQuest: // 已完成
                sprite_Mission.spriteName = "04998"; sprite_Mission.gameObject.SetActive(true);
                break;
            default:
                sprite_Mission.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The title always shows for the player's own role, and for others only when showPlayerTitle
    /// is on. A star of 1 to 6 picks a fixed sprite; any other star falls back to the achievement
    /// title, which stays hidden when achievementId has no achievementData entry.
    /// </summary>
    public void UpdateTitle(bool updatePosition = true)
    {
        if (!self || !(self.isPlayer || Setting.Inst.showPlayerTitle))
        {
            sprite_Title.gameObject.SetActive(false);
            if (updatePosition)
            {
                UpdatePosition();
            }
            return;
        }
        switch (self.star)
        {
            case 1: sprite_Title.spriteName = "05001"; sprite_Title.gameObject.SetActive(true);break;
            case 2: sprite_Title.spriteName = "05002"; sprite_Title.gameObject.SetActive(true); break;
            case 3: sprite_Title.spriteName = "05003"; sprite_Title.gameObject.SetActive(true);break;
            case 4: sprite_Title.spriteName = "05004"; sprite_Title.gameObject.SetActive(true);break;
            case 5: sprite_Title.spriteName = "05005"; sprite_Title.gameObject.SetActive(true);break;
            case 6: sprite_Title.spriteName = "05006"; sprite_Title.gameObject.SetActive(true); break;
            default:
                sprite_Title.gameObject.SetActive(Data.Inst.achievementData.ContainsKey(self.achievementId));
                if (Data.Inst.achievementData.ContainsKey(self.achievementId))
                {
                    sprite_Title.spriteName = Function.GetTitlePicture(self.achievementId);
                }
                break;
        }
        if (updatePosition)
        {
            UpdatePosition();
        }
    }

    public void UpdateGuild(bool updatePosition = true)
    {
        // Visibility is set before UpdatePosition runs so the stack uses the new state; the text
        // is only written when shown, e.g. guild Alpha becomes <Alpha>.
        label_Guild.gameObject.SetActive(self && (self.isPlayer || Setting.Inst.showPlayerGuild) && !string.IsNullOrEmpty(self.guildName));
        if (updatePosition)
        {
            UpdatePosition();
        }
        if (!label_Guild.gameObject.activeSelf)
        {
            return;
        }
        label_Guild.text = "<" + self.guildName + ">";
    }

    /// <summary>
    /// Career icons first share the name's visibility and are narrowed at the end to roles that
    /// have a career.
    /// </summary>
    public void UpdateName(bool updatePosition = true)
    {
        bool bShow = (self && (self.isPlayer || Setting.Inst.showPlayerName) && !string.IsNullOrEmpty(self.name));
        label_Name.gameObject.SetActive(bShow);
        for (int i = 0; i < sprite_Career.Length; ++i)
        {
            sprite_Career[i].gameObject.SetActive( bShow); 
        }

        if (updatePosition)
        {
            UpdatePosition();
        }
        if (!bShow)
        {
            return;
        }

        label_Name.text = self.name;
        // In town the player is green, a known NPC yellow and anything else white; elsewhere the
        // colour goes by player, owned by the player, NPC rank below General, enemy force, then
        // level gap.
        if (Stage.Inst.kind == EStage.Town)
        {
            if (self.isPlayer)
            {
                label_Name.color = Consts.Unity_Color_Green;
            }
            else if (Data.Inst.npcData.ContainsKey(self.npcId))
            {
                label_Name.color = Consts.Unity_Color_Yellow;
            }
            else
            {
                label_Name.color = Consts.Unity_Color_TextWhite;
            }
        }
        else// 地图
        {
            if (self.isPlayer)
            {
                label_Name.color = Consts.Unity_Color_Green;
            }
            else if (self.ownerIsPlayer)
            {
                label_Name.color = Consts.Unity_Color_SkyBlue;
            }
            else
            {
                // 势力 普通怪
                if (Data.Inst.npcStageData.ContainsKey(self.npcStageId) && Data.Inst.npcStageData[self.npcStageId].rank < ENpcRank.General)
                {
                    label_Name.color = Consts.Unity_Color_Yellow;
                }
                else if (self.force != (byte)EForce.Null && self.force != Role.Inst.appearanceData.force)
                {
                    // Roles of another, non-null force: in the listed activities every such name
                    // is Difficulty3.
                    switch (Stage.Inst.activityKind)
                    {
                        case EActivity.BlackBoard:
                        case EActivity.ThroughStage:
                        case EActivity.ArathiBasin:
                        case EActivity.PVP:
                        case EActivity.PVPRoom:
                        case EActivity.PVP33:
                            label_Name.color = Consts.Unity_Color_Difficulty3;
                            break;
                        default:
                            // Outside those activities a General-rank role is orange, an unowned
                            // role is coloured by its level above the player's, and an owned role
                            // is pink.
                            if (Data.Inst.npcStageData.ContainsKey(self.npcStageId) && Data.Inst.npcStageData[self.npcStageId].rank == ENpcRank.General)
                            {
                                label_Name.color = Consts.Unity_Color_Orange;
                            }
                            else if(self.ownerId == 0)
                            {
                                // 玩家 怪物 怪物类型 颜色提示
                                if (self.level < Role.Inst.roleData.level + 4)
                                {
                                    // Level gap example: at player level 20, levels up to 23 give
                                    // Difficulty1, 24 to 26 give Difficulty2 and 27 or more give
                                    // Difficulty3.
                                    label_Name.color = Consts.Unity_Color_Difficulty1;
                                }
                                else if (self.level < Role.Inst.roleData.level + 7)
                                {
                                    label_Name.color = Consts.Unity_Color_Difficulty2;
                                }
                                else
                                {
                                    label_Name.color = Consts.Unity_Color_Difficulty3;
                                }
                            }   
                            else 
                            {
                                label_Name.color = Consts.Unity_Color_Pink;
                            }
                            break;
                    }
                }
                else
                {
                    // Same or no force: white when unowned, dark blue when the role has an owner.
                    if(self.ownerId == 0)
                    {
                        label_Name.color = Consts.Unity_Color_TextWhite;
                    }
                    else
                    {
                        label_Name.color = Consts.Unity_Color_DarkBlue;
                    }
                }
            }
        }

        for (int i = 0; i < sprite_Career.Length; ++i)
        {
            if (self.career != ECareer.Null)
            {
                sprite_Career[i].spriteName = Function.GetCareerPicture(self.career);
                sprite_Career[i].gameObject.SetActive(true);
            }
            else
            {
                sprite_Career[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The HP bar shows only for roles that are neither the player nor a General, have showBlood
    /// set and are not at full HP, so a full-health monster shows no bar. The trailing bar follows
    /// it except for roles owned by the player, and each visible change delays the trailing bar by
    /// 0.5 s so the lost chunk stays in view before it shrinks.
    /// </summary>
    public void UpdateHP()
    {
        if (!self)
        {
            return;
        }
        float hp = self.currentHp;
        float maxHp = self.maxHp;

        progressBar_HP.gameObject.SetActive(!self.isPlayer 
                                            && !self.isGeneral 
                                            && hp != maxHp
                                            && self.showBlood);
        progressBar_ShowHP.gameObject.SetActive(progressBar_HP.gameObject.activeSelf && !self.ownerIsPlayer);
        if (!progressBar_HP.gameObject.activeSelf)
        {
            return;
        }
        // Example: 300 of 400 HP gives a fill of 0.75.
        progressBar_HP.value = hp / maxHp;
        updateHpTime = Time.time + 0.5f;
    }

    /// <summary>
    /// With isInit it resets the trailing bar to full and colours the HP fill by the role's side;
    /// both paths then step the trailing bar.
    /// </summary>
    private void UpdateShowHP(bool isInit = false)
    {
        if (isInit)
        {
            progressBar_ShowHP.value = 1.0f;
            if (self.isPlayer)
            {
                progressBar_HP.foregroundWidget.color = new Color32(255, 0, 0, 255);
            }
            else if (self.ownerIsPlayer)
            {
                progressBar_HP.foregroundWidget.color = new Color32(0, 255, 19, 255);
            }
            else
            {
                if (Data.Inst.npcStageData.ContainsKey(self.npcStageId) && Data.Inst.npcStageData[self.npcStageId].rank < ENpcRank.General)
                {
                    progressBar_HP.foregroundWidget.color = Consts.Unity_Color_Yellow;
                }
                else if (self.force == (byte)EForce.Null || self.force == Role.Inst.appearanceData.force)
                {
                    if (self.ownerId == 0)
                    {
                        progressBar_HP.foregroundWidget.color = new Color32(51, 202, 255, 255);
                    }
                    else
                    {
                        progressBar_HP.foregroundWidget.color = new Color32(0, 176, 240, 255);
                    }
                }
                else
                {
                    if (Data.Inst.npcStageData.ContainsKey(self.npcStageId) && Data.Inst.npcStageData[self.npcStageId].rank == ENpcRank.General)
                    {
                        progressBar_HP.foregroundWidget.color = new Color32(244, 99, 10, 255);
                    }
                    else if (self.ownerId == 0)
                    {
                        progressBar_HP.foregroundWidget.color = new Color32(244, 99, 10, 255);
                    }
                    else//怪物小弟
                    {
                        progressBar_HP.foregroundWidget.color = new Color32(244, 99, 10, 255);
                    }
                }
            }
        }

        // 延迟显示
        if (updateHpTime > Time.time)
        {
            // Waits until the delay set by UpdateHP has passed.
            return;
        }

        if (!progressBar_ShowHP.gameObject.activeSelf)
        {
            return;
        }
        // 相同时
        if (progressBar_HP.value == progressBar_ShowHP.value)
        {
            // When both bars reach zero the whole HUD is hidden; UpdateUI can reactivate it later.
            if (progressBar_ShowHP.value == 0f)
            {
                this.gameObject.SetActive(false);
            }
            return;
        }
        // Moves 0.05 per call but never below the real HP; the clamp lands exactly on that value,
        // so the equality test above ends the animation. E.g. 0.75 toward 0.72 takes one step, and
        // 1.0 toward 0.5 takes ten.
        progressBar_ShowHP.value = Mathf.Max(progressBar_ShowHP.value - 0.05f, progressBar_HP.value);
    }

    /// <summary>
    /// Stacks the widgets upward: each one sits at the running offset, which grows only by the
    /// height of visible widgets. Example: with the bar, name and title shown and no guild, the
    /// name sits at 10, guild and title at 35 and the mission icon at 90.
    /// </summary>
    public void UpdatePosition()
    {
        float offsetPos = 0f;
        if (progressBar_HP.gameObject.activeSelf)
        {
            offsetPos += 10f;
        }

        label_Name.transform.localPosition = new Vector3(0f, offsetPos, 0f);
        if (label_Name.gameObject.activeSelf)
        {
            offsetPos += 25f;
        }
        label_Guild.transform.localPosition = new Vector3(0f, offsetPos, 0f);
        if (label_Guild.gameObject.activeSelf)
        {
            offsetPos += 20f;
        }
        sprite_Title.transform.localPosition = new Vector3(0f, offsetPos, 0f);
        if (sprite_Title.gameObject.activeSelf)
        {
            offsetPos += 55f;
        }
        sprite_Mission.transform.localPosition = new Vector3(0f, offsetPos, 0f);
    }

    /// <summary>
    /// Takes a pooled number from UIHUD and returns quietly if none is available, then reparents it
    /// here with its local transform reset. A critical hit doubles the label scale and a value of 0
    /// hides the label; the sprite shows only when spriteName is set and rises 100 units over one
    /// second with linear easing.
    /// </summary>
    public void DrawHit(HitFlag hitFlag, int hitValue, Color color)
    {
        float duration = 1f;

        var number = uiHUD.GetNumber();
        if (number == null)
        {
            return;
        }
        number.number.transform.parent = this.transform;
        number.number.transform.localPosition = Vector3.zero;
        number.number.transform.localRotation = Quaternion.identity;
        number.number.transform.localScale = Vector3.one;

        if (number.label)
        {
            number.label.transform.localScale = Vector3.one*(hitFlag.Critical ? 2f : 1f);
            number.label.gameObject.SetActive(hitValue != 0);
            number.label.color = color;
            number.label.text = hitValue.ToString();
        }

        if (number.sprite != null)
        {
            number.sprite.gameObject.SetActive(!string.IsNullOrEmpty(hitFlag.spriteName));
            number.sprite.spriteName = hitFlag.spriteName;
            number.sprite.transform.localPosition = Vector3.zero;
            number.sprite.transform.DOLocalMove(new Vector3(0f, 100f, 0f), duration).SetEase(Ease.Linear);
        }
    }

}

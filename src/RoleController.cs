/*
 * Drives one scene role (the player, an NPC or a player-owned unit) on top of BaseRoleController.
 * Each LateUpdate it walks a waypoint list, applies gravity and knock-up jumps through the
 * CharacterController, and turns toward the move or face direction. Move requests come in through
 * MoveToPosition, MoveToDirection, MoveToNpc and TeleportToPosition. A* results arrive later in
 * SearchPathCallback, which fills vectorPath and realMoveSpeed for LateUpdate, while ClearMove and
 * StopMove reset that shared state. Change hooks refresh the HUD, battle UI and AI, status changes
 * recompute tint, alpha and scale, and DoStart and DoClear set an instance up and return it to a
 * blank state for reuse.
 */
#define DEBUG_LEVEL_ERROR

using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using Pathfinding;

using UnityEngine;

/// <summary>
/// Besides the move and combat logic, implements ICanIndex through AryIndex and the recycle
/// interface through DoReset and DoClear, so one instance can be cleared and started again for
/// another role.
/// </summary>
public class RoleController : BaseRoleController, ICanIndex, ResourceManagement.IRecycled
{
    #region Property

    /// <summary>
    /// Who issued the current move. MoveToPosition sets it and ClearMove resets it to None.
    /// SearchPathCallback reads it to stretch speed for server moves, and OnSpeedChanged reuses it
    /// when it re-plans.
    /// </summary>
    public EMoveSender moveSender { get; private set; }
    /// <summary>
    /// Set true in InitAppearance and cleared in UpdateBodyEnd. While true, AddStatus records
    /// statuses without attaching particles. UpdateBodyEnd later re-plays them through
    /// UpdateStatusEffect(true).
    /// </summary>
    public bool loadingModel { get; private set; }

    /// <summary>
    /// Returns null whenever no ModelController is assigned, so callers test it before every HUD
    /// update.
    /// </summary>
    public HUDController hudController
    {
        get { return modelController != null ? modelController.hudController : null; }
    }
    #endregion

    /// <summary>
    /// Set in DoStart for General-rank NPCs. While true, Update reports the role to the stage every
    /// frame.
    /// </summary>
    public bool isGeneral;
    public bool gravityActive = true;
    /// <summary>
    /// Downward acceleration used while airborne. It is also the fall-speed limit: once
    /// verticalSpeed drops below -gravity, LateUpdate snaps the role to the floor. With 20 and
    /// gravity active from rest, that happens after about one second of falling.
    /// </summary>
    public float gravity = 20;
    /// <summary>
    /// Used as a per-second Lerp factor. At 20 and 60 frames per second, each frame closes about a
    /// third of the remaining angle (20 × 1/60 ≈ 0.33).
    /// </summary>
    public float rotateAcceleration = 20;

    /// <summary>
    /// Horizontal speed for this frame: the length of moveDirection, capped at 1, times
    /// realMoveSpeed.
    /// </summary>
    private float currentSpeed;
    private float verticalSpeed;

    /// <summary>
    /// Speed along the current path. ClearMove and SearchPathCallback reset it to moveSpeed. For
    /// server-issued moves it is stretched so the whole path takes the same time as the straight
    /// line.
    /// </summary>
    private float realMoveSpeed;

    /// <summary>
    /// One-frame jump request, set by SetState on KnockUp and consumed in LateUpdate. jumping stays
    /// true until the controller is grounded, and jumpStartHeight keeps the height where that jump
    /// began.
    /// </summary>
    private bool jump;
    private bool jumping;
    private float jumpStartHeight;

    private Vector3 moveDirection = Vector3.zero;
    private Vector3 currentDirection = Vector3.zero;
    private Vector3 tempVector3 = Vector3.zero;

    /// <summary>
    /// Peak height above jumpStartHeight. The launch speed is sqrt(2 × remaining height × gravity),
    /// so a fresh jump with 4 and gravity 20 starts at sqrt(160) ≈ 12.6 upward.
    /// </summary>
    private float jumpMaxHeight = 4;
    /// <summary>
    /// A waypoint counts as reached within this horizontal distance. It is compared squared, so the
    /// check is sqrMagnitude &lt; 0.16.
    /// </summary>
    private float nextPathDistance = 0.4f;

    public ModelController modelController;
    public CharacterController characterController;
    public GameObject hudAnchor;
    public Seeker seeker;
    public FunnelModifier funnelModifier;
    public RadiusModifier radiusModifier;

    /// <summary>
    /// Remaining waypoints, or null when no point-to-point move is active. currentPathIndex is the
    /// next waypoint to head for. Once it reaches Count, LateUpdate ends the move through
    /// ClearMove.
    /// </summary>
    private List<Vector3> vectorPath;
    private int currentPathIndex;
    /// <summary>
    /// Deadline for reaching the next waypoint: distance / realMoveSpeed + 0.5 s. For example, 3
    /// units at speed 6 gives now + 1.0. Passing it ends the move in LateUpdate.
    /// </summary>
    private float moveFailTime;
    /// <summary>
    /// MoveToPosition drops a request for currentTargetPosition until this time, which it sets to
    /// one second after accepting a target.
    /// </summary>
    public float currentTargetTime;
    public Vector3 currentTargetPosition = Vector3.zero;
    /// <summary>
    /// Horizontal facing used only while canMove is false. FaceTo sets it, and LateUpdate clears it
    /// whenever the role actually moves.
    /// </summary>
    public Vector3 faceDirection = Vector3.zero;

    public RoleEventListener eventListener;
    public AIController AI;
    /// <summary>
    /// Afterimage effect, created on first need for very fast movement or skill teleports, and then
    /// re-enabled or disabled instead of being recreated.
    /// </summary>
    private RoleStayImage stayImage;

    /// <summary>
    /// When a face target is less than 1 unit away, FaceTo turns toward this role instead.
    /// </summary>
    public RoleController focusRole;

    #region Logic Frame
    /// <summary>
    /// A target closer than 1 unit (sqrMagnitude &lt; 1) gives an unstable direction, so the focus
    /// role is used instead when one exists. The y component is zeroed so the role only turns
    /// around the vertical axis. Without immediate, only faceDirection changes and LateUpdate turns
    /// toward it gradually when canMove is false.
    /// </summary>
    public void FaceTo(Vector3 targetPosition, bool immediate = false)
    {
        if ((targetPosition - position).sqrMagnitude < 1 && (focusRole != null))
        {
            targetPosition = focusRole.position;
        }

        // Returns before building a zero faceDirection, which would give LookRotation no
        // direction.
        if (targetPosition == position)
        {
            return;
        }

        faceDirection = targetPosition - position;
        faceDirection.y = 0;
        if (immediate)
        {
            transform.rotation = Quaternion.LookRotation(faceDirection);
        }
    }

    /// <summary>
    /// Keeps re-announcing a General-rank role to the stage every frame while isGeneral stays set.
    /// </summary>
    private void Update()
    {
        if (isGeneral)
        {
            Singleton<Stage>.Inst.GeneralRoleAppear(this);
        }
    }

    /// <summary>
    /// All movement runs here, after other Update calls: waypoint following, gravity and jump,
    /// rotation, move timeout, and then the camera and HUD refresh.
    /// </summary>
    private void LateUpdate()
    {
        // Move
        if (GUtil.In(Singleton<Stage>.Inst.state, EStageState.Loading, EStageState.Movie))
        {
            return;
        }

        // A playing sequence or a pending approach animation freezes movement. The else branch
        // drops the remembered target so the same point can be requested again afterwards.
        if (!SquencerMgr.IsPlaying && !showApproach)
        {
            // Reset every frame, so rotation only follows a direction found in this frame.
            currentDirection = Vector3.zero;
            // Static roles never move or fall.
            if (characterController && !GUtil.In(state, ERoleState.Static))
            {
                if ((vectorPath != null) && (vectorPath.Count > 0) && currentPathIndex < vectorPath.Count)
                {
                    // Waypoints are flattened to the role's own height so only horizontal distance
                    // decides arrival.
                    tempVector3 = vectorPath[currentPathIndex];
                    tempVector3.y = position.y;

                    // Skips every waypoint already within 0.4 units and restarts the fail deadline
                    // for each new one. Past the end, tempVector3 holds the last waypoint, so
                    // moveDirection stays valid for this frame and the index equal to Count ends
                    // the move below.
                    while ((currentPathIndex < vectorPath.Count) && (tempVector3 - position).sqrMagnitude < nextPathDistance * nextPathDistance)
                    {
                        currentPathIndex++;
                        if (currentPathIndex < vectorPath.Count)
                        {
                            tempVector3 = vectorPath[currentPathIndex];
                            tempVector3.y = position.y;
                        }
                        else
                        {
                            tempVector3 = vectorPath[vectorPath.Count - 1];
                            tempVector3.y = position.y;
                        }
                        moveFailTime = Time.time + (tempVector3 - position).magnitude / realMoveSpeed + 0.5f;
                    }

                    // Left unnormalized on purpose: its length caps the speed in the next steps,
                    // which slows the role as it nears the final point.
                    moveDirection = tempVector3 - position;
                }

                // During KnockBack the role keeps its facing even while it slides.
                if (state != ERoleState.KnockBack && moveDirection != Vector3.zero)
                {
                    faceDirection = Vector3.zero;

                    currentDirection = moveDirection.normalized;
                }

                // For example, 0.3 units left at realMoveSpeed 6 gives a speed of 1.8. A
                // MoveToDirection input shorter than 1 likewise gives part speed.
                currentSpeed = Mathf.Min(moveDirection.magnitude, 1) * realMoveSpeed;
                // Falling speed builds only while airborne with gravity enabled. Otherwise it is
                // zeroed, which also stops any upward velocity on landing.
                verticalSpeed = (!characterController.isGrounded && gravityActive) ? (verticalSpeed - gravity * Time.deltaTime) : 0;

                // A repeated KnockUp during a jump keeps the first start height, so the combined
                // rise never passes start + jumpMaxHeight. Once the role is already at that
                // height, no new launch is applied.
                if (jump)
                {
                    //jump
                    jump = false;
                    if (!jumping)
                    {
                        jumping = true;
                        jumpStartHeight = position.y;
                    }

                    float deltaHeight = jumpStartHeight + jumpMaxHeight - position.y;
                    if (deltaHeight > 0)
                    {
                        verticalSpeed = Mathf.Sqrt(2 * deltaHeight * gravity);
                    }
                }

                // Falling faster than one gravity unit is taken as a fall through or off the
                // floor, so the role is placed on the stage floor directly.
                if (verticalSpeed < -gravity)
                {
                    transform.position = Singleton<Stage>.Inst.GetFloorPosition(transform.position, characterController.radius);
                    verticalSpeed = 0;
                }

                // Horizontal motion uses the normalized direction times the speed, so the
                // magnitude cap above only affects speed. Vertical motion is added separately.
                characterController.Move((moveDirection.normalized * currentSpeed + new Vector3(0, verticalSpeed, 0)) * Time.deltaTime);

                // On the last segment, or when there is no path, the animation follows the actual
                // speed. Between waypoints it uses moveSpeed, so brief slow-downs near corners do
                // not show in the walk cycle.
                modelController.Speed = ((vectorPath == null) || (currentPathIndex + 1 >= vectorPath.Count)) ? currentSpeed : moveSpeed;

                // Direction input is consumed each frame, so MoveToDirection must be called again
                // every frame to keep moving.
                moveDirection = Vector3.zero;
            }

            // Unable to move: turn toward faceDirection. Moving: turn toward the travel direction.
            // Both rotations ease in with Lerp.
            if (!canMove && faceDirection != Vector3.zero)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(faceDirection), rotateAcceleration * Time.deltaTime);
            }
            else if (currentDirection != Vector3.zero)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(currentDirection), rotateAcceleration * Time.deltaTime);
            }
        }
        else
        {
            if (!currentTargetPosition.Equals(Vector3.zero))
            {
                currentTargetPosition = Vector3.zero;
            }
        }

        // jumping ends on the first grounded frame, so the next KnockUp records a new start
        // height.
        if (jumping)
        {
            if (characterController.isGrounded)
            {
                jumping = false;
            }
        }

        // The move ends either on arrival (index past the last waypoint) or on timeout. On
        // timeout, a role controlled by neither the player nor a player owner sends its roleId and
        // current position to the server before the path is dropped.
        if (vectorPath != null)
        {
            if (Time.time > moveFailTime || currentPathIndex >= vectorPath.Count)
            {
                if (Time.time > moveFailTime && !isPlayer && !ownerIsPlayer)
                {
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(roleId);
                    ClientSocket.sendPacket.Add(Vector3Util.ToHEVector3(transform.position));
                    ClientSocket.Send(4, 103, ClientSocket.sendPacket);
                }

                ClearMove();
            }
        }

        // CameraUpdate
        if (isPlayer)
        {
            CameraController.Inst.CameraPositionUpdate();
        }

        if (hudController)
        {
            hudController.UpdateUI();
        }
    }
    #endregion

    #region OnChanged
    /// <summary>
    /// Ownership decides which UpdateAI branch applies, so AI and skills are rebuilt. The minimap
    /// entry is then refreshed.
    /// </summary>
    protected override void OnOwnerChanged()
    {
        UpdateAI();

        UIBattle battleUi = UIs.GetUI<UIBattle>();
        if (battleUi)
        {
            battleUi.miniMapController.UpdateRole(roleId);
        }
    }

    /// <summary>
    /// An NPC with an hpAlert text shows a centre message when HP falls through 80 %, 50 % or 20 %.
    /// A drop from 0.85 to 0.45 crosses two thresholds but gives one message, because a single
    /// combined test is used. The text receives the name and the new rate as a whole percentage.
    /// </summary>
    protected override void OnHpChanged(float oriHpRate)
    {
        if (hudController != null)
        {
            hudController.UpdateHP();
        }

        UIBattle battleUi = UIs.GetUI<UIBattle>();
        if ((battleUi != null) && battleUi.isVisible)
        {
            battleUi.UpdatePlayerHP(false);
        }

        NpcStageData npcStageData;
        if (Singleton<Data>.Inst.npcStageData.TryGetValue(npcStageId, out npcStageData) && (npcStageData.hpAlert != 0))
        {
            float newHpRate = hpRate;
            if ((oriHpRate > 0.8f && newHpRate <= 0.8f) || (oriHpRate > 0.5f && newHpRate <= 0.5f) || (oriHpRate > 0.2f && newHpRate <= 0.2f))
            {
                UIs.AddCenterMessage(string.Format(Text.Get(npcStageData.hpAlert), name, newHpRate.ToString("P0")));
            }
        }
    }

    /// <summary>
    /// Roles with moveSpeed of 2000 or more, and not knocked back, show the afterimage. An active
    /// path is then requested again toward its last waypoint with the same sender, so realMoveSpeed
    /// and the deadline are recomputed.
    /// </summary>
    protected override void OnSpeedChanged()
    {
        if (appearance.moveSpeed >= 2000 && !modelController.Back)
        {
            if (stayImage == null)
            {
                stayImage = RoleStayImage.Create(this, 0.1f, 0, 1, Color.white);
            }
            else
            {
                stayImage.Enable(0.1f, 0, 1, Color.white);
            }
        }
        else if (stayImage != null)
        {
            stayImage.Disable();
        }

        if ((vectorPath != null) && (vectorPath.Count > 0) && currentPathIndex < vectorPath.Count)
        {
            MoveToPosition(vectorPath[vectorPath.Count - 1], true, moveSender);
        }
    }

    protected override void OnNameChanged()
    {
        if (hudController != null)
        {
            hudController.UpdateName(true);
        }
    }

    protected override void OnGuildChanged()
    {
        if (hudController != null)
        {
            hudController.UpdateGuild(true);
        }
    }

    protected override void OnAchievementChanged()
    {
        if (hudController != null)
        {
            hudController.UpdateTitle(true);
        }
    }

    protected override void OnAppearanceChanged()
    {
        // Rebuilds the body as a coroutine through ModelController.UpdateBody.
        CoroutineMgr.StartCoroutineEx(modelController.UpdateBody(transform, appearance, false, true, true));
    }

    /// <summary>
    /// Works only in town and never for the local role. A role whose npcId has NPC data makes the
    /// player walk to it (MoveToNpc with this role given, so no lookup by stage is done). Any other
    /// role opens the player hint UI with its id and name.
    /// </summary>
    public void OnClick()
    {
        if (Singleton<Stage>.Inst.kind != EStage.Town)
        {
            return;
        }

        if (roleId == Singleton<Role>.Inst.roleId)
        {
            return;
        }

        if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
        {
            if (Singleton<Stage>.Inst.player != null)
            {
                Singleton<Stage>.Inst.player.MoveToNpc(0, 0, this);
            }
        }
        else
        {
            UIs.OpenUI<UIPlayerHint>(new object[] { roleId, name });
        }
    }
    #endregion

    #region Appearance
    /// <summary>
    /// Sizes the capsule from appearance. The radius is capped at half the height to keep the
    /// capsule valid, so height 1.8 and radius 1.2 give radius 0.9. The center is at half height so
    /// the capsule base sits at the transform origin. The path radius modifier gets 0.2 extra
    /// clearance. Nothing happens when appearance is null.
    /// </summary>
    public void InitAppearance(bool showImmediate = true)
    {
        if (appearance == null)
        {
            return;
        }

        loadingModel = true;

        characterController.height = appearance.height;
        characterController.radius = Mathf.Min(appearance.radius, 0.5f * appearance.height);
        characterController.center = new Vector3(0, appearance.height * 0.5f, 0);
        radiusModifier.radius = appearance.radius + 0.2f;

        CoroutineMgr.StartCoroutineEx(modelController.UpdateBody(transform, appearance, false, false, showImmediate));

        InitHUD();
    }

    /// <summary>
    /// Finishes a model load. It clears loadingModel, removes particle children named with PARTICLE
    /// from the hand bones, re-attaches the enhance effect for the weapon, plays a first approach
    /// if one is pending, and restarts status particles on the new model.
    /// </summary>
    public IEnumerator UpdateBodyEnd()
    {
        loadingModel = false;
        if (!modelController.model)
        {
            yield break;
        }

        // Each bone is scanned from its last child down to the first.
        if (modelController.bone_MainHandWeapon)
        {
            for (int i = modelController.bone_MainHandWeapon.childCount - 1; i >= 0; i--)
            {
                if (modelController.bone_MainHandWeapon.GetChild(i).name.Contains("PARTICLE"))
                {
                    Destroy(modelController.bone_MainHandWeapon.GetChild(i).gameObject);
                }
            }
        }

        if (modelController.bone_RightHand)
        {
            for (int i = modelController.bone_RightHand.childCount - 1; i >= 0; i--)
            {
                if (modelController.bone_RightHand.GetChild(i).name.Contains("PARTICLE"))
                {
                    Destroy(modelController.bone_RightHand.GetChild(i).gameObject);
                }
            }
        }

        if (modelController.bone_LeftHand)
        {
            for (int i = modelController.bone_LeftHand.childCount - 1; i >= 0; i--)
            {
                if (modelController.bone_LeftHand.GetChild(i).name.Contains("PARTICLE"))
                {
                    Destroy(modelController.bone_LeftHand.GetChild(i).gameObject);
                }
            }
        }

        // Runs only when the enhance level has a table entry. Fist weapons get the effect on both
        // hands, and the other kinds on the main-hand weapon bone.
        if (Singleton<Data>.Inst.enhanceEffectData != null && Singleton<Data>.Inst.enhanceEffectData.ContainsKey(enhanceLevel))
        {
            switch (weaponKind)
            {
                case EWeapon.Knife:
                    {
                        EnhanceEffectData data = Singleton<Data>.Inst.enhanceEffectData[enhanceLevel];
                        Effect.Play(data.knifeParticleId, true, 0, modelController.bone_MainHandWeapon, Vector3.zero, roleId);
                    }
                    break;
                case EWeapon.Sword:
                    {
                        EnhanceEffectData data = Singleton<Data>.Inst.enhanceEffectData[enhanceLevel];
                        Effect.Play(data.swordParticleId, true, 0, modelController.bone_MainHandWeapon, Vector3.zero, roleId);
                    }
                    break;
                case EWeapon.Fist:
                    {
                        EnhanceEffectData data = Singleton<Data>.Inst.enhanceEffectData[enhanceLevel];
                        Effect.Play(data.fistParticleId, true, 0, modelController.bone_RightHand, Vector3.zero, roleId);
                        data = Singleton<Data>.Inst.enhanceEffectData[enhanceLevel];
                        Effect.Play(data.fistParticleId, true, 0, modelController.bone_LeftHand, Vector3.zero, roleId);
                    }
                    break;
                case EWeapon.Stick:
                    {
                        EnhanceEffectData data = Singleton<Data>.Inst.enhanceEffectData[enhanceLevel];
                        Effect.Play(data.stickParticleId, true, 0, modelController.bone_MainHandWeapon, Vector3.zero, roleId);
                    }
                    break;
            }
        }

        // The approach runs once per spawn, because showApproach is cleared at the end.
        // approachTime comes from animator data in milliseconds, converted by
        // Consts.f_Millisecond2Second, and stays 0 when no entry exists.
        if (showApproach && (Singleton<Data>.Inst.npcData != null) && Singleton<Data>.Inst.npcData.ContainsKey(npcId))
        {
            float approachTime = 0;
            ushort animatorDataId = Function.GetAnimatorDataId(weaponKind, animatorId);
            if (Singleton<Data>.Inst.animatorData.ContainsKey(animatorDataId))
            {
                const float multiple = Consts.f_Millisecond2Second;
                AnimatorData data = Singleton<Data>.Inst.animatorData[animatorDataId];
                approachTime = multiple * data.approachTime;
            }

            NpcData npcData = Singleton<Data>.Inst.npcData[npcId];
            switch (npcData.approach)
            {
                case EApproach.Immediately:
                    break;
                // Starts the material fully transparent and then fades it to opaque white over 0.5
                // seconds.
                case EApproach.Fade:
                    if (modelController.renderer && modelController.renderer.material)
                    {
                        modelController.renderer.material.color = new Color32(255, 255, 255, 0);
                        Function.Fade(modelController.renderer, 0.5f, Color.white, 0);
                    }
                    break;
                case EApproach.Stand:
                    if (approachTime > 0)
                    {
                        modelController.Approach();
                    }
                    break;
                // Tweens the transform to 20 units below its position and waits out the approach
                // before the particle plays. BackJump also adds 20 units along forward, since
                // -forward × -20 equals +forward × 20.
                case EApproach.UpJump:
                    if (approachTime > 0)
                    {
                        transform.DOMove(position - Vector3.up * 20, approachTime);

                        modelController.Approach();
                        yield return new WaitForSeconds(approachTime);
                    }
                    break;
                case EApproach.BackJump:
                    if (approachTime > 0)
                    {
                        transform.DOMove(position - Vector3.up * 20 - transform.forward * (-20), approachTime);

                        modelController.Approach();
                        yield return new WaitForSeconds(approachTime);
                    }
                    break;
            }

            NpcData npcData1 = Singleton<Data>.Inst.npcData[npcId];
            if (npcData1.approachParticle > 0)
            {
                uint startRoleId = roleId;
                Effect.Play(Singleton<Data>.Inst.npcData[npcId].approachParticle, false, 0, transform.position, transform.rotation.eulerAngles, 1, 1, 0, 0, null, startRoleId);
            }
            showApproach = false;
        }

        // reset = true stops every attached effect and re-plays the ActionStart particles of
        // current statuses on the newly built model.
        UpdateStatusEffect(true);
    }
    #endregion

    /// <summary>
    /// Places the role on the floor after a stage load. The player takes the rotation of the start
    /// point for the current phase. Other roles take their plant object's rotation, and plantId is
    /// 1-based, so plantId 3 reads objects[2].
    /// </summary>
    public void OnStageLoadEnd()
    {
        transform.position = Singleton<Stage>.Inst.GetFloorPosition(transform.position, characterController.radius);

        if (isPlayer)
        {
            PlantObjectController playerPoint = Singleton<Stage>.Inst.GetPlantObject(Singleton<Stage>.Inst.phase, EPlantObject.StartPoint);
            if (playerPoint != null)
            {
                transform.rotation = playerPoint.rotation;
            }
        }
        else if (PlantController.data != null && (plantId > 0) && (plantId <= PlantController.data.objects.Count))
        {
            transform.rotation = PlantController.data.objects[plantId - 1].rotation;
        }
    }

    #region Event
    /// <summary>
    /// Only the player gets trigger callbacks. The child listener object is created once, with
    /// identity local transform on the Default layer, and reused. On later calls it is reactivated
    /// and its callbacks are assigned again.
    /// </summary>
    private void InitEventListener()
    {
        if (!isPlayer)
        {
            return;
        }

        if (eventListener == null)
        {
            GameObject listenerGO = new GameObject("EventListener");
            listenerGO.layer = (int)ELayer.Default;
            listenerGO.transform.parent = transform;
            listenerGO.transform.localPosition = Vector3.zero;
            listenerGO.transform.localRotation = Quaternion.identity;
            listenerGO.transform.localScale = Vector3.one;

            eventListener = listenerGO.AddComponent<RoleEventListener>();
        }

        eventListener.gameObject.SetActive(true);
        eventListener.Initialization(this);

        eventListener.onEnter = OnRoleEnterTrigger;
        eventListener.onExit = OnRoleExitTrigger;
    }

    /// <summary>
    /// Player trigger entry. Another player ends handling when an NPC walk is in progress. An NPC
    /// must have stage data and one of the listed ranks. A plant trigger or NPC lock sends its
    /// plantId to the server.
    /// </summary>
    private void OnRoleEnterTrigger(GameObject sender)
    {
        if (!isPlayer)
        {
            return;
        }

        if (UIDebug.battleLog)
        {
            D.LogWarning(sender.name + " Enter !!");
        }

        RoleController role = sender.GetComponent<RoleController>();
        if (role)
        {
            switch (role.kind)
            {
                case EObject.Player:
                    {
                        if (Singleton<Mission>.Inst.currentMoveNpcId != 0)
                        {
                            return;
                        }
                    }
                    break;
                case EObject.Npc:
                    {
                        NpcStageData data;
                        if (!Singleton<Data>.Inst.npcStageData.TryGetValue(role.npcStageId, out data))
                        {
                            return;
                        }

                        if (!GUtil.In(data.rank, ENpcRank.Mission, ENpcRank.Portal, ENpcRank.Exchange, ENpcRank.Outskirt, ENpcRank.Appraiser))
                        {
                            return;
                        }

                        // The touched NPC is the walk target. StopMove clears the mission fields
                        // for the player, so they are saved first. They are restored when the
                        // mission NPC differs from the one touched, for example a portal reached
                        // on the way to another stage.
                        if ((Singleton<Mission>.Inst.currentMoveNpcId != 0) && Singleton<Mission>.Inst.currentMoveNpcId == role.npcId)
                        {
                            ushort missionStageId = Singleton<Mission>.Inst.currentMissionStageId;
                            ushort missionNpcId = Singleton<Mission>.Inst.currentMissionNpcId;

                            StopMove();

                            if (missionNpcId != role.npcId)
                            {
                                Singleton<Mission>.Inst.currentMissionStageId = missionStageId;
                                Singleton<Mission>.Inst.currentMissionNpcId = missionNpcId;
                                Singleton<Mission>.Inst.currentMoveNpcId = missionNpcId;
                            }
                            Singleton<Mission>.Inst.TalkToRole(role, missionStageId);
                        }
                        else
                        {
                            // Any other eligible NPC only offers a talk button on the visible
                            // joystick.
                            UIJoystick joystick = UIs.GetUI<UIJoystick>();
                            if ((joystick != null) && joystick.isVisible)
                            {
                                joystick.ShowTalk(role);
                            }
                        }
                    }
                    break;
            }

            return;
        }

        PlantObjectController plant = sender.GetComponent<PlantObjectController>();
        if (plant)
        {
            switch (plant.kind)
            {
                // Phase-bound triggers act only in their phase unless ignorePhase is set. The two
                // switches are independent, so one entry can send both packets.
                case EPlantObject.Trigger:
                    {
                        if (!plant.ignorePhase && plant.phase != Singleton<Stage>.Inst.phase)
                        {
                            return;
                        }

                        if (plant.changePhaseSwitch)
                        {
                            ClientSocket.sendPacket.Clear();
                            ClientSocket.sendPacket.Add(plant.plantId);
                            ClientSocket.Send(10, 21, ClientSocket.sendPacket);
                        }

                        if (plant.enterEventSwitch)
                        {
                            ClientSocket.sendPacket.Clear();
                            ClientSocket.sendPacket.Add(plant.plantId);
                            ClientSocket.Send(10, 22, ClientSocket.sendPacket);
                        }
                    }
                    break;
                case EPlantObject.NpcLock:
                    {
                        if (plant.phase != Singleton<Stage>.Inst.phase)
                        {
                            return;
                        }

                        ClientSocket.sendPacket.Clear();
                        ClientSocket.sendPacket.Add(plant.plantId);
                        ClientSocket.Send(10, 22, ClientSocket.sendPacket);
                    }
                    break;
            }

            return;
        }
    }

    /// <summary>
    /// Only Trigger plants with exitEventSwitch report leaving, again limited to their phase unless
    /// ignorePhase is set.
    /// </summary>
    private void OnRoleExitTrigger(GameObject sender)
    {
        if (!isPlayer)
        {
            return;
        }

        if (UIDebug.battleLog)
        {
            D.LogWarning(sender.name + " Exit !!");
        }

        PlantObjectController plant = sender.GetComponent<PlantObjectController>();
        if (plant)
        {
            switch (plant.kind)
            {
                case EPlantObject.Trigger:
                    {
                        if (!plant.ignorePhase && plant.phase != Singleton<Stage>.Inst.phase)
                        {
                            return;
                        }

                        if (plant.exitEventSwitch)
                        {
                            ClientSocket.sendPacket.Clear();
                            ClientSocket.sendPacket.Add(plant.plantId);
                            ClientSocket.Send(10, 24, ClientSocket.sendPacket);
                        }
                    }
                    break;
            }

            return;
        }
    }
    #endregion

    #region Action

    /// <summary>
    /// Builds AI and skill slots for roles controlled by the player or a player owner. Any other
    /// role that already has an AI only gets auto turned off. Owned roles are always set to auto,
    /// and the owner becomes null when ownerId is not among the stage roles.
    /// </summary>
    public void UpdateAI(List<ushort> skills = null)
    {
        if (isPlayer || ownerIsPlayer)
        {
            if (AI == null)
            {
                AI = NGUITools.AddMissingComponent<AIController>(gameObject);
            }

            AI.self = this;
            AI.owner = Singleton<Stage>.Inst.roles.ContainsKey(ownerId) ? Singleton<Stage>.Inst.roles[ownerId] : null;
            AI.auto = ownerIsPlayer ? true : AI.auto;
            AI.maxChaseDistance = 18;

            // Player slot 0 is always filled. Slots 1–4 need the SkillAutoUse flag and an open
            // hotkey space i - 1. With the flag on and spaces 0 and 2 open, hotkeys 0, 1 and 3 are
            // added. Hotkeys are read for the transformed or normal form.
            if (isPlayer)
            {
                if (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId))
                {
                    AI.maxChaseDistance = Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].chaseDistance;
                }

                this.skills.Clear();
                for (byte i = 0; i < 5; i++)
                {
                    if (i > 0)
                    {
                        if (!Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)EFlag.SkillAutoUse))
                        {
                            continue;
                        }

                        if (!Singleton<Role>.Inst.IsHotKeySpaceOpen((byte)(i - 1)))
                        {
                            continue;
                        }
                    }
                    this.skills.Add(Singleton<Role>.Inst.GetHotKey(i, AI.isTransformed));
                }

                UIBattle ui = UIs.GetUI<UIBattle>();
                if (ui && ui.isVisible)
                {
                    ui.UpdateAttack(false);
                    ui.UpdateSkill(false);
                }
            }
            else if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
            {
                AI.maxChaseDistance = Singleton<Data>.Inst.npcData[npcId].chaseDistance;

                this.skills.Clear();
                this.skills.Add(Singleton<Data>.Inst.npcData[npcId].attackSkill);
                this.skills.Add(Singleton<Data>.Inst.npcData[npcId].normalSkill);

                if (plantId == 0)
                {
                    WarriorSaveData data = new WarriorSaveData();
                    // In Endless Tower the warrior comes from its index, and index 0 leaves the
                    // default record. If the record's npcId has no NPC data, the two default
                    // skills stay.
                    if (Singleton<Data>.Inst.activityData.ContainsKey(Singleton<Stage>.Inst.activityId) && (Singleton<Stage>.Inst.activityKind == EActivity.EndlessTower))
                    {
                        ushort index = Singleton<Warrior>.Inst.GetWarriorIndex(npcId);
                        if (index > 0)
                        {
                            data = Singleton<Warrior>.Inst.GetWarrior(index);
                        }

                        NpcData npcData;
                        if (Singleton<Data>.Inst.npcData.TryGetValue(data.npcId, out npcData))
                        {
                            this.skills.Clear();
                            this.skills.Add(npcData.attackSkill);

                            if (data.star > 1)
                            {
                                this.skills.Add(npcData.normalSkill);
                            }
                            else
                            {
                                this.skills.Add(0);
                            }

                            for (int i = 0; i < data.hotKey.Length; i++)
                            {
                                if (Singleton<Data>.Inst.skillData.ContainsKey(data.hotKey[i].skillId) && Singleton<Data>.Inst.skillData[data.hotKey[i].skillId].isActive)
                                {
                                    this.skills.Add(data.hotKey[i].skillId);
                                }
                                else
                                {
                                    this.skills.Add(0);
                                }
                            }

                            this.skills.Add(0);
                        }
                    }
                    else
                    {
                        // Outside the tower, the warrior is looked up in the current deploy as a
                        // guard first, then as a backup. Only a backup gets backupSkill in the
                        // last slot.
                        int guardIndex = Singleton<Warrior>.Inst.GetGuardIndex(npcId);
                        int backupIndex = Singleton<Warrior>.Inst.GetBackupIndex(npcId);

                        if (guardIndex >= 0)
                        {
                            data = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetDeploy(Singleton<Warrior>.Inst.deployIndex).guards[guardIndex]);
                        }
                        else if (backupIndex >= 0)
                        {
                            data = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetDeploy(Singleton<Warrior>.Inst.deployIndex).backups[backupIndex]);
                        }

                        NpcData npcData;
                        if (Singleton<Data>.Inst.npcData.TryGetValue(data.npcId, out npcData))
                        {
                            this.skills.Clear();
                            this.skills.Add(npcData.attackSkill);

                            if (data.star > 1)
                            {
                                this.skills.Add(npcData.normalSkill);
                            }
                            else
                            {
                                this.skills.Add(0);
                            }

                            for (int i = 0; i < data.hotKey.Length; i++)
                            {
                                if (Singleton<Data>.Inst.skillData.ContainsKey(data.hotKey[i].skillId) && Singleton<Data>.Inst.skillData[data.hotKey[i].skillId].isActive)
                                {
                                    this.skills.Add(data.hotKey[i].skillId);
                                }
                                else
                                {
                                    this.skills.Add(0);
                                }
                            }

                            if (backupIndex >= 0)
                            {
                                this.skills.Add(npcData.backupSkill);
                            }
                            else
                            {
                                this.skills.Add(0);
                            }
                        }
                    }
                }
            }
            else if (skills != null)
            {
                this.skills = skills;
            }
        }
        else if (AI != null)
        {
            AI.auto = false;
        }
    }

    /// <summary>
    /// Needs appearance. The anchor sits at (height + 0.2) × scale above the origin, so height 1.8
    /// and scale 1 give 2.0. The HUD copies the anchor's world position and small scale.
    /// </summary>
    public void InitHUD()
    {
        if (appearance == null)
        {
            return;
        }

        if (hudAnchor == null)
        {
            hudAnchor = new GameObject("HUDAnchor");
        }
        hudAnchor.transform.parent = transform;
        hudAnchor.transform.localPosition = Vector3.up * (appearance.height + 0.2f) * appearance.scale;
        hudAnchor.transform.localScale = Vector3.one * 0.017f;

        modelController.UpdateHUD();
        if (hudController)
        {
            hudController.transform.localPosition = hudAnchor.transform.position;
            hudController.transform.localScale = hudAnchor.transform.localScale;
            hudController.Initialization(this);
        }

        // When the player's HUD is set up, every other role's name label is refreshed as well.
        if (isPlayer)
        {
            foreach (RoleController role in Singleton<Stage>.Inst.roles.Values)
            {
                if (!role.isPlayer && role.hudController)
                {
                    role.hudController.UpdateName(false);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that removes the role. Dead roles linger 2 seconds. Owned units play a particle
    /// and leave at once, while others fade out over 3 seconds first.
    /// </summary>
    public IEnumerator Disappear(EObjectDisappear kind)
    {
        ushort startStageId = Singleton<Stage>.Inst.stageId;
        uint startRoleId = roleId;
        switch (kind)
        {
            case EObjectDisappear.Dead:
                currentHp = 0;
                yield return new WaitForSeconds(2);

                break;
        }

        // After each wait, a stage change or a different roleId means this instance was cleared or
        // reused, so the coroutine stops without removing anything.
        if ((startStageId != Singleton<Stage>.Inst.stageId) || (startRoleId != roleId))
        {
            yield break;
        }

        if (ownerIsPlayer)
        {
            uint effectRoleId = 0;
            if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
            {
                effectRoleId = this.roleId;
                Effect.Play(Singleton<Data>.Inst.npcData[npcId].approachParticle, false, 0, position, Vector3.zero, 1, 1, 0, 0, null, effectRoleId);
            }
            else if (name.Equals(Singleton<Social>.Inst.assistantName))
            {
                effectRoleId = this.roleId;
                Effect.Play((ushort)EEffect.LegendWeaponProtectDisappear, false, 0, position, Vector3.zero, 1, 1, 0, 0, null, effectRoleId);
            }
        }
        else if (modelController && modelController.renderer && modelController.renderer.material)
        {
            Function.Fade(modelController.renderer, 3, new Color32(255, 255, 255, 0), 0);

            yield return new WaitForSeconds(3);
        }

        if ((startStageId != Singleton<Stage>.Inst.stageId) || (startRoleId != roleId))
        {
            yield break;
        }

        Singleton<Stage>.Inst.RoleDisappear(roleId);
    }

    /// <summary>
    /// The HUD object is toggled along with the role. On activation, the animator values are pushed
    /// again to the model.
    /// </summary>
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);

        if (hudController)
        {
            hudController.gameObject.SetActive(isActive);
        }

        if (modelController && isActive)
        {
            modelController.UpdateAnimatorValue(false);
        }
    }

    /// <summary>
    /// Snapshots canMove, loopAttack and attacking before the state changes, then acts on
    /// transitions.
    /// </summary>
    public void SetState(ERoleState state)
    {
        if (UIDebug.battleLog)
        {
            D.LogWarning("Role [" + roleId.ToString() + "] Change State [" + state.ToString() + "]");
        }

        ERoleState prevState = this.state;
        bool prevCanMove = canMove;
        bool prevLoopAttack = loopAttack;
        bool prevAttacking = attacking;

        this.state = state;
        // An auto AI whose role returns to None has its update timer zeroed.
        if (AI && AI.auto && (prevState != ERoleState.None) && (this.state == ERoleState.None))
        {
            AI.updateAITime = 0;
        }

        // Losing canMove stops the move only for player-controlled roles.
        if (isPlayer || ownerIsPlayer)
        {
            if (prevCanMove && !canMove)
            {
                StopMove();
            }
        }

        if (prevLoopAttack && !loopAttack)
        {
            StopAttack();
        }

        if (prevAttacking && !attacking)
        {
            modelController.ClearEffect(true, true, true);
        }

        // Entering Dead runs Dead() once. Leaving Dead lifts the knocked-down pose.
        if ((prevState != ERoleState.Dead) && (this.state == ERoleState.Dead))
        {
            Dead();
        }
        else if ((prevState == ERoleState.Dead) && (this.state != ERoleState.Dead))
        {
            modelController.Down = false;
        }

        // KnockUp only queues a jump, which LateUpdate executes on the next frame.
        if (state == ERoleState.KnockUp)
        {
            jump = true;
        }
    }
    #endregion

    #region Move & Rotate
    /// <summary>
    /// Drops the path and restores realMoveSpeed. It leaves moveDirection and currentTargetPosition
    /// untouched, so a direction set this frame still applies.
    /// </summary>
    private void ClearMove()
    {
        realMoveSpeed = moveSpeed;
        currentPathIndex = 0;
        vectorPath = null;

        moveSender = EMoveSender.None;
    }

    /// <summary>
    /// Also zeroes animation speed. For the player it cancels mission navigation, which callers
    /// that need those fields must save first.
    /// </summary>
    public void StopMove()
    {
        ClearMove();

        moveDirection = Vector3.zero;
        modelController.Speed = 0;

        if (isPlayer)
        {
            Singleton<Mission>.Inst.currentMissionStageId = 0;
            Singleton<Mission>.Inst.currentMissionNpcId = 0;
            Singleton<Mission>.Inst.currentMoveNpcId = 0;
        }
    }

    /// <summary>
    /// With no target role, one on the same stage is looked up by NPC id. Otherwise the stage's
    /// portal role is used. Nothing happens when none is found.
    /// </summary>
    public void MoveToNpc(ushort targetStageId, ushort targetNpcId, RoleController targetRole = null)
    {
        if (targetRole == null)
        {
            if (targetStageId == Singleton<Stage>.Inst.stageId)
            {
                targetRole = Singleton<Stage>.Inst.GetNpcRole(targetNpcId);
            }
            else
            {
                targetRole = Singleton<Stage>.Inst.GetRoleByNpcRank(ENpcRank.Portal);
            }
        }

        if (targetRole == null)
        {
            return;
        }

        if (isPlayer)
        {
            // Within 3 + the target's radius the target counts as reached. With radius 0.5, a
            // distance of 3.4 talks at once through OnRoleEnterTrigger.
            if ((targetRole.position - position).magnitude <= 3 + targetRole.radius)
            {
                Singleton<Mission>.Inst.currentMissionStageId = targetStageId;
                Singleton<Mission>.Inst.currentMissionNpcId = targetNpcId;
                Singleton<Mission>.Inst.currentMoveNpcId = targetRole.npcId;

                OnRoleEnterTrigger(targetRole.gameObject);
            }
            else
            {
                // The mission fields are set after MoveToPosition because that call clears them
                // for the player. Reversing the order would lose the walk target.
                MoveToPosition(targetRole.position, true, EMoveSender.Player);

                Singleton<Mission>.Inst.currentMissionStageId = targetStageId;
                Singleton<Mission>.Inst.currentMissionNpcId = targetNpcId;
                Singleton<Mission>.Inst.currentMoveNpcId = targetRole.npcId;
            }
        }
        else
        {
            MoveToPosition(targetRole.position, true, EMoveSender.Player);
        }
    }

    /// <summary>
    /// Ignored while the role cannot move. Otherwise it cancels the path and target, and LateUpdate
    /// uses the direction for one frame.
    /// </summary>
    public void MoveToDirection(Vector3 direction)
    {
        if (!canMove)
        {
            return;
        }

        currentTargetPosition = Vector3.zero;
        ClearMove();

        moveDirection = direction;

        if (isPlayer)
        {
            Singleton<Mission>.Inst.currentMissionStageId = 0;
            Singleton<Mission>.Inst.currentMissionNpcId = 0;
            Singleton<Mission>.Inst.currentMoveNpcId = 0;
        }
    }

    /// <summary>
    /// Server moves skip every check. Other senders ignore targets within sqrt(0.2) ≈ 0.45 units
    /// horizontally. A role that cannot move ignores the target, except the auto player, which
    /// hands it to its AI. A player-owned unit only sends the target to the server.
    /// </summary>
    public void MoveToPosition(Vector3 targetPosition, bool findPath, EMoveSender moveSender)
    {
        // Drops a repeat of the same target within the one second set below.
        if (currentTargetPosition == targetPosition && Time.time < currentTargetTime)
        {
            return;
        }

        switch (moveSender)
        {
            case EMoveSender.Server:
                break;
            default:
                {
                    Vector3 distance = targetPosition - position;
                    distance.y = 0;
                    if (distance.sqrMagnitude < 0.2f)
                    {
                        return;
                    }

                    if (!canMove)
                    {
                        if (moveSender == EMoveSender.Player && isPlayer && AI && AI.auto)
                        {
                            AI.targetPosition = targetPosition;
                        }

                        return;
                    }

                    if (ownerIsPlayer)
                    {
                        ClientSocket.sendPacket.Clear();
                        ClientSocket.sendPacket.Add(roleId);
                        ClientSocket.sendPacket.Add(Vector3Util.ToHEVector3(targetPosition));
                        ClientSocket.Send(4, 101, ClientSocket.sendPacket);

                        return;
                    }
                }
                break;
        }

        this.moveSender = moveSender;

        currentTargetTime = Time.time + 1.0f;
        currentTargetPosition = targetPosition;
        // Path mode requests an A* path from the current position. The result arrives in
        // SearchPathCallback, and no request is made without an active AstarPath.
        if (findPath)
        {
            if (UIDebug.battleLog)
            {
                D.LogWarning("Role [" + roleId.ToString() + "] Move [" + currentTargetPosition.ToString() + "] " + Time.time.ToString());
            }

            if (AstarPath.active != null)
            {
                seeker.StartPath(transform.position, currentTargetPosition, SearchPathCallback);
            }
        }
        else
        {
            ClearMove();

            // Straight mode teleports during a sequence or beyond 10 units. Otherwise it builds a
            // one-waypoint path whose deadline is distance / realMoveSpeed + 0.5, so 4 units at
            // speed 8 gives now + 1.0.
            if (SquencerMgr.IsPlaying || (currentTargetPosition - position).sqrMagnitude > Mathf.Pow(10, 2))
            {
                TeleportToPosition(currentTargetPosition, EObjectTeleport.None);
            }
            else
            {
                vectorPath = new List<Vector3>();
                vectorPath.Add(currentTargetPosition);

                moveFailTime = Time.time + (currentTargetPosition - position).magnitude / realMoveSpeed + 0.5f;
            }
        }

        // A new move cancels the player's mission navigation. MoveToNpc sets those fields again
        // afterwards.
        if (isPlayer)
        {
            Singleton<Mission>.Inst.currentMissionStageId = 0;
            Singleton<Mission>.Inst.currentMissionNpcId = 0;
            Singleton<Mission>.Inst.currentMoveNpcId = 0;
        }
    }

    /// <summary>
    /// Skill teleports show the afterimage. WalkObstacle does not teleport: remote roles walk there
    /// as a server move, and player-controlled roles ignore it. Every other kind stops, turns
    /// toward the target and lands on the floor.
    /// </summary>
    public void TeleportToPosition(Vector3 targetPosition, EObjectTeleport kind)
    {
        if (UIDebug.battleLog)
        {
            D.LogWarning("Role [" + roleId.ToString() + "] Teleport [" + targetPosition.ToString() + "] " + Time.time.ToString());
        }

        switch (kind)
        {
            case EObjectTeleport.Skill:
                {
                    if (stayImage == null)
                    {
                        stayImage = RoleStayImage.Create(this, 1, 0.2f, 0.8f, Color.white);
                    }
                    else
                    {
                        stayImage.Enable(1, 0.2f, 0.8f, Color.white);
                    }
                }
                break;
            case EObjectTeleport.WalkObstacle:
                {
                    if (isPlayer || ownerIsPlayer)
                    {
                        return;
                    }

                    MoveToPosition(targetPosition, true, EMoveSender.Server);
                }
                return;
        }

        StopMove();
        FaceTo(targetPosition);
        transform.position = Singleton<Stage>.Inst.GetFloorPosition(targetPosition, characterController.radius);

        if (stayImage != null)
        {
            stayImage.Disable();
        }
    }

    /// <summary>
    /// A path error leaves no path. The first waypoint is removed because it is the start point of
    /// the search.
    /// </summary>
    private void SearchPathCallback(Path path)
    {
        realMoveSpeed = moveSpeed;
        currentPathIndex = 0;
        vectorPath = path.error ? null : path.vectorPath;
        if ((vectorPath != null) && (vectorPath.Count > 0))
        {
            vectorPath.RemoveAt(0);
        }

        if ((vectorPath != null) && (vectorPath.Count > 0))
        {
            // Server moves get a speed that covers the path length in the time of the straight
            // line at moveSpeed, using ×1.1 for roles outside player control. Example: straight
            // 10, moveSpeed 5, rate 1.1 gives an ideal time of 10 / 5.5 ≈ 1.82 s. A path length of
            // 12 then gives realMoveSpeed 6.6.
            if (moveSender == EMoveSender.Server)
            {
                const float rate = 1.1f;
                float idealTime = (vectorPath[vectorPath.Count - 1] - position).magnitude / (moveSpeed * (isPlayer || ownerIsPlayer ? 1 : rate));

                float distance = 0;
                for (int i = 0; i < vectorPath.Count; i++)
                {
                    if (i == 0)
                    {
                        distance += (vectorPath[0] - position).magnitude;
                    }
                    else
                    {
                        distance += (vectorPath[i] - vectorPath[i - 1]).magnitude;
                    }
                }

                realMoveSpeed = distance / idealTime;
            }

            moveFailTime = Time.time + (vectorPath[0] - position).magnitude / realMoveSpeed + 0.5f;
        }
    }
    #endregion

    #region Skill
    /// <summary>
    /// Plays the cast effects of a known skill. Unknown ids are ignored.
    /// </summary>
    public void SkillSpell(ushort skillId)
    {
        if (UIDebug.battleLog)
        {
            D.LogWarning("Role [" + roleId.ToString() + "] Spell Skill [" + skillId.ToString() + "]");
        }

        SkillData skillData;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
        {
            return;
        }

        modelController.Spell(skillData.effects);
    }

    /// <summary>
    /// Plays a skill action. A non-zero actionTime scales the animation to fit it. The role faces
    /// the target role when it exists, otherwise a non-default point.
    /// </summary>
    public void SkillStart(ushort skillId, ushort actionTime = 0, uint targetRoleId = 0, Vector3 targetPosition = default(Vector3))
    {
        if (UIDebug.battleLog)
        {
            D.LogWarning(string.Format("Role [" + roleId.ToString() + "] Use Skill [{1}] Action [{2}] {3}", roleId, skillId, actionTime, Time.time));
        }

        SkillData skillData;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
        {
            return;
        }

        float attackSpeed = 0;
        if (actionTime > 0)
        {
            ushort animatorDataId = Function.GetAnimatorDataId(weaponKind, animatorId);
            if (Singleton<Data>.Inst.animatorData.ContainsKey(animatorDataId))
            {
                // skillData.animation is 1-based into attackTime. Speed is totalTime / actionTime,
                // so 1200 and 800 give 1.5. With actionTime 0 the speed stays 0.
                int index = skillData.animation - 1;
                if (index >= 0)
                {
                    if (index < Singleton<Data>.Inst.animatorData[animatorDataId].attackTime.Length)
                    {
                        attackSpeed = Singleton<Data>.Inst.animatorData[animatorDataId].attackTime[index].totalTime / (float)actionTime;
                    }
                }
            }
        }

        if (Singleton<Stage>.Inst.roles.ContainsKey(targetRoleId))
        {
            FaceTo(Singleton<Stage>.Inst.roles[targetRoleId].position);
        }
        else if (targetPosition != default(Vector3))
        {
            FaceTo(targetPosition);
        }

        ushort roleSoundId = 0;
        // Voice sounds play only for player-controlled roles. A female role uses the id plus 10000
        // when an id is set.
        if (isPlayer || ownerIsPlayer)
        {
            if (gender == EGender.Male)
            {
                roleSoundId = skillData.roleSoundId;
            }
            else if (skillData.roleSoundId != 0)
            {
                roleSoundId = (ushort)(skillData.roleSoundId + 10000);
            }
        }

        // The camera effect applies only to the player. The sound delay is 0.01 × soundDelay,
        // scaled by attackSpeed when set, so 50 at speed 1.5 gives 0.75.
        modelController.Attack(skillData.animation, skillData.effects, isPlayer ? skillData.cameraEffect.flag : (byte)0, attackSpeed, Consts.f_Millisecond2Second * actionTime, roleSoundId,
            attackSpeed == 0 ? 0.01f * skillData.soundDelay : attackSpeed * 0.01f * skillData.soundDelay);
    }

    public void StopAttack()
    {
        modelController.StopAttack();
    }

    /// <summary>
    /// Draws the hit number, plays hit effects and then stores the HP the caller reported.
    /// </summary>
    public void Hit(uint sourceRoleId, ushort skillId, ushort statusId, HitFlag hitFlag, int hitValue, uint currentHp)
    {
        if (UIDebug.battleLog)
        {
            D.LogWarning("Role [" + roleId.ToString() + "] Hit By [" + sourceRoleId.ToString() + "] Skill [" + skillId.ToString() + "] Status [" + statusId.ToString() + "] hit[" + hitValue.ToString() + "]" + Time.time.ToString());
        }

        // Positive values are green for the player's force and dark green otherwise. Negative
        // values are red on the player's side. Against other forces the attacker decides: none or
        // a hostile role gives red, the player white, a player's unit the warrior colour, and an
        // ally of the player friendly-fire. A value of 0, or no player, gives white.
        if (hudController && showBlood)
        {
            Color hudColor = Text.white;
            if (Singleton<Stage>.Inst.player)
            {
                if (hitValue > 0)
                {
                    if (force == Singleton<Stage>.Inst.player.force)
                    {
                        hudColor = Consts.Unity_Color_Green;
                    }
                    else
                    {
                        hudColor = Consts.Unity_Color_DarkGreen;
                    }
                }
                else if (hitValue < 0)
                {
                    if (force == Singleton<Stage>.Inst.player.force)
                    {
                        hudColor = Consts.Unity_Color_Red;
                    }
                    else
                    {
                        RoleController attacker = Singleton<Stage>.Inst.roles.ContainsKey(sourceRoleId) ? Singleton<Stage>.Inst.roles[sourceRoleId] : null;

                        if (!attacker)
                        {
                            hudColor = Consts.Unity_Color_Red;
                        }
                        else if (attacker.isPlayer)
                        {
                            hudColor = Text.white;
                        }
                        else if (attacker.ownerIsPlayer)
                        {
                            hudColor = Consts.Unity_Color_WarriorFire;
                        }
                        else if (attacker.force == Singleton<Stage>.Inst.player.force)
                        {
                            hudColor = Consts.Unity_Color_FriendlyFire;
                        }
                        else
                        {
                            hudColor = Consts.Unity_Color_Red;
                        }
                    }
                }
            }

            hudController.DrawHit(hitFlag, hitValue, hudColor);
        }

        if (Singleton<Data>.Inst.skillData.ContainsKey(skillId))
        {
            modelController.Hit(Singleton<Data>.Inst.skillData[skillId].effects, hitValue < 0);
        }

        if (Singleton<Data>.Inst.statusData.ContainsKey(statusId))
        {
            modelController.Hit(Singleton<Data>.Inst.statusData[statusId].effects, hitValue < 0);
        }

        this.currentHp = currentHp;
    }

    /// <summary>
    /// Stops movement, clears statuses and plays the death pose. HP-alert NPCs announce the death,
    /// an owned unit's death in Endless Tower opens that UI, and player-side deaths are reported to
    /// the stage.
    /// </summary>
    public void Dead()
    {
        StopMove();
        RemoveAllStatus();
        modelController.Dead();

        NpcStageData npcStageData;
        if (Singleton<Data>.Inst.npcStageData.TryGetValue(npcStageId, out npcStageData) && (npcStageData.hpAlert != 0))
        {
            UIs.AddCenterMessage(name + Text.Get(36159));
        }

        ActivityData activityData;
        if (Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Stage>.Inst.activityId, out activityData))
        {
            switch (activityData.activityKind)
            {
                case EActivity.EndlessTower:
                    {
                        if (ownerIsPlayer)
                        {
                            UIs.OpenWaitUI<UIActivity_EndlessTower>(true);
                        }
                    }
                    break;
            }
        }

        if (isPlayer || ownerIsPlayer)
        {
            Singleton<Stage>.Inst.CheckRoleDead(isPlayer, 2);
        }
    }

    /// <summary>
    /// Duplicate and unknown ids are ignored. Particles are attached only once the model has
    /// loaded. A role animation starts only if no status already present shares it, which is
    /// checked before the new id is added.
    /// </summary>
    public override void AddStatus(ushort statusId, uint ownerRoleId = 0, bool updateLook = true)
    {
        if (UIDebug.battleLog)
        {
            D.LogWarning("Role [" + roleId.ToString() + "] Add Status [" + statusId.ToString() + "] " + Time.time.ToString());
        }

        if (status.Contains(statusId))
        {
            return ;
        }

        StatusData statusData;
        if (!Singleton<Data>.Inst.statusData.TryGetValue(statusId, out statusData))
        {
            return;
        }

        if (updateLook)
        {
            if (!loadingModel) // Attach effect
            {
                for (int i = 0; i < statusData.effects.Length; i++)
                {
                    if (statusData.effects[i].particleId == 0)
                    {
                        continue;
                    }
                    switch (statusData.effects[i].timing)
                    {
                        case ESkillEffectTiming.ActionStart:
                            {
                                uint startRoleId = roleId;
                                Effect.Play(statusData.effects[i].particleId, true, modelController, statusData.effects[i].particlePart, 1, 1, 0, 0, null, startRoleId);
                            }
                            break;
                        case ESkillEffectTiming.ActionHit:
                            {
                                uint startRoleId = roleId;
                                Effect.Play(statusData.effects[i].particleId, false, modelController, statusData.effects[i].particlePart, 1, 1, 0, 0, null, startRoleId);
                            }
                            break;
                    }
                }
            }

            bool roleAnimation = statusData.roleAnimation != EStatusAnimation.None;
            foreach (ushort existingStatus in status)
            {
                if (Singleton<Data>.Inst.statusData.ContainsKey(existingStatus) && roleAnimation)
                {
                    if (Singleton<Data>.Inst.statusData[existingStatus].roleAnimation == statusData.roleAnimation)
                    {
                        roleAnimation = false;
                        break;
                    }
                }
            }
            if (roleAnimation)
            {
                switch (statusData.roleAnimation)
                {
                    // Knock animations first turn the role at once toward the source role, when it
                    // is on the stage.
                    case EStatusAnimation.KnockBack:
                        {
                            if (Singleton<Stage>.Inst.roles.ContainsKey(ownerRoleId))
                            {
                                FaceTo(Singleton<Stage>.Inst.roles[ownerRoleId].position, true);
                            }
                            modelController.KnockBack();
                        }
                        break;
                    case EStatusAnimation.KnockDown:
                        {
                            if (Singleton<Stage>.Inst.roles.ContainsKey(ownerRoleId))
                            {
                                FaceTo(Singleton<Stage>.Inst.roles[ownerRoleId].position, true);
                            }
                            modelController.KnockDown();
                        }
                        break;
                    case EStatusAnimation.Dizzy:
                        {
                            modelController.Dizzy = true;
                        }
                        break;
                    // Transform switches the AI flag and rebuilds skills, so hotkeys for the
                    // transformed form are used.
                    case EStatusAnimation.Transform:
                        {
                            if (AI)
                            {
                                AI.isTransformed = true;
                            }

                            UpdateAI();
                        }
                        break;
                }
            }
        }

        status.Add(statusId);
        UpdateStatusEffect();
    }

    /// <summary>
    /// Removes from a copy, because RemoveStatus changes the collection during the loop.
    /// </summary>
    public override void RemoveAllStatus()
    {
        if (status.Count == 0)
        {
            return;
        }

        ushort[] tempAry = new ushort[status.Count];
        status.CopyTo(tempAry);
        for (int i = 0; i < tempAry.Length; i++)
        {
            RemoveStatus(tempAry[i]);
        }
    }

    /// <summary>
    /// The id is removed before the animation check, so only the remaining statuses can keep an
    /// animation alive. For each ActionStart effect, the first attached particle with the same id
    /// is stopped.
    /// </summary>
    public override void RemoveStatus(ushort statusId)
    {
        if (UIDebug.battleLog)
        {
            D.LogWarning("Role [" + roleId.ToString() + "] Remove Status [" + statusId.ToString() + "] " + Time.time.ToString());
        }

        if (!status.Contains(statusId))
        {
            return ;
        }
        status.Remove(statusId);

        StatusData statusData;
        if (!Singleton<Data>.Inst.statusData.TryGetValue(statusId, out statusData))
        {
            return;
        }

        for (int i = 0; i < statusData.effects.Length; i++)
        {
            if (statusData.effects[i].timing == ESkillEffectTiming.ActionStart)
            {
                List<Effect.EffectData> attaches = modelController.effAttach.attaches;
                for (int j = 0; j < attaches.Count; j++)
                {
                    if (statusData.effects[i].particleId == attaches[j].particleId)
                    {
                        Effect.Stop(attaches[j]);
                        break;
                    }
                }
            }
        }

        bool roleAnimation = statusData.roleAnimation != EStatusAnimation.None;
        foreach (ushort existingStatus in status)
        {
            if (Singleton<Data>.Inst.statusData.ContainsKey(existingStatus) && roleAnimation)
            {
                if (Singleton<Data>.Inst.statusData[existingStatus].roleAnimation == statusData.roleAnimation)
                {
                    roleAnimation = false;
                    break;
                }
            }
        }
        if (roleAnimation)
        {
            switch (statusData.roleAnimation) // 特殊状态动画
            {
                case EStatusAnimation.KnockBack:
                    {
                        modelController.Back = false;
                    }
                    break;
                case EStatusAnimation.KnockDown:
                    {
                        modelController.Down = false;
                    }
                    break;
                case EStatusAnimation.Dizzy:
                    {
                        modelController.Dizzy = false;
                    }
                    break;
                case EStatusAnimation.Transform:
                    {
                        if (AI)
                        {
                            AI.isTransformed = false;
                        }

                        UpdateAI();
                    }
                    break;
            }
        }

        UpdateStatusEffect();
    }

    /// <summary>
    /// Recomputes the look from all current statuses. Alpha is the mean of the non-zero roleAlpha
    /// values, so 0.5 and 0.3 give 0.4, and with none it stays 1. Colour codes 1–5 map to fixed
    /// colours. A non-zero roleScale is read in thousandths, so 1500 gives 1.5, and a later status
    /// in the loop overrides an earlier one.
    /// </summary>
    public void UpdateStatusEffect(bool reset = false)
    {
        int roleAlphaCount = 0;
        float roleAlpha = 0;
        ushort roleColorStatus = ushort.MaxValue;
        byte roleColorPriority = 0;
        Color roleColor = Consts.Unity_Color_White;
        float roleScale = 1;

        if (reset && modelController.effAttach)
        {
            List<Effect.EffectData> attaches = modelController.effAttach.attaches;
            for (int j = 0; j < attaches.Count; j++)
            {
                Effect.Stop(attaches[j]);
            }
        }

        bool startTween = false;
        foreach (ushort statusId in status)
        {
            StatusData data;
            if (!Singleton<Data>.Inst.statusData.TryGetValue(statusId, out data))
            {
                continue;
            }

            if (reset)
            {
                for (int i = 0; i < data.effects.Length; i++)
                {
                    if ((data.effects[i].timing == ESkillEffectTiming.ActionStart) &&
                        (data.effects[i].particleId != 0))
                    {
                        uint startRoleId = roleId;
                        Effect.Play(data.effects[i].particleId, true, modelController, data.effects[i].particlePart, 1, 1, 0, 0, null, startRoleId);
                    }
                }
            }

            if (data.roleAlpha != 0)
            {
                roleAlphaCount++;
                roleAlpha += data.roleAlpha;
            }

            if (data.roleColor != 0)
            {
                startTween = true;
                if ((data.priority > roleColorPriority) ||
                    (data.priority == roleColorPriority) && (statusId < roleColorStatus))
                {
                    switch (data.roleColor)
                    {
                        case 1:
                            roleColor = Consts.Unity_Color_Red;
                            break;
                        case 2:
                            roleColor = Consts.Unity_Color_White;
                            break;
                        case 3:
                            roleColor = Consts.Unity_Color_Orange;
                            break;
                        case 4:
                            roleColor = Consts.Unity_Color_Green;
                            break;
                        case 5:
                            roleColor = Consts.Unity_Color_Black;
                            break;
                    }
                }
            }

            if (data.roleScale != 0)
            {
                roleScale = 0.001f * data.roleScale;
            }
        }

        if (modelController.renderer && modelController.renderer.material)
        {
            // While watching, the player's own role is drawn white at 0.1 alpha whatever its
            // statuses.
            if (isPlayer && Singleton<Stage>.Inst.isWatching)
            {
                roleColor = Consts.Unity_Color_White;
                roleColor.a = 0.1f;
            }
            else
            {
                roleColor.a = roleAlphaCount > 0 ? roleAlpha / roleAlphaCount : 1;
            }

            Function.Fade(modelController.renderer, 0.5f, roleColor, startTween ? 0.5f : 0);
        }

        // The scale is tweened over 0.5 seconds and returns to 1 when no status sets it.
        transform.DOScale(Vector3.one * roleScale, 0.5f);
    }
    #endregion

    #region Mission
    /// <summary>
    /// Shows or hides an NPC by mission progress. appearMissionId 0 starts visible. An appear id
    /// below the current mission, or at or below the last main mission, shows the NPC, and an equal
    /// id depends on state. Disappear rules are applied afterwards and win. Example: current 110,
    /// appear 105, disappear 108 gives hidden.
    /// </summary>
    public void UpdateMissionVisible(MissionSaveData missionSaveData, bool fade)
    {
        NpcStageData npcStageData;
        if (!Singleton<Data>.Inst.npcStageData.TryGetValue(npcStageId, out npcStageData))
        {
            return;
        }

        bool value = npcStageData.appearMissionId == 0;
        if (npcStageData.appearMissionId > 0)
        {
            if (npcStageData.appearMissionId < missionSaveData.Id || npcStageData.appearMissionId <= Singleton<Mission>.Inst.lastMainMissionId)
            {
                value = true;
            }
            else if (npcStageData.appearMissionId == missionSaveData.Id)
            {
                switch (npcStageData.appearMissionState)
                {
                    case EMissionState.None:
                        {
                            MissionData data;
                            if (Singleton<Data>.Inst.missionData.TryGetValue(missionSaveData.Id, out data)
                               && (Singleton<Role>.Inst.roleData.level >= data.requireLv))
                            {
                                value = true;
                            }
                        }
                        break;
                    case EMissionState.Doing:
                        {
                            if (missionSaveData.state != EMissionState.None)
                            {
                                value = true;
                            }
                        }
                        break;
                    case EMissionState.Done:
                        {
                            if (missionSaveData.state == EMissionState.Done)
                            {
                                value = true;
                            }
                        }
                        break;
                }
            }
        }

        if (npcStageData.disappearMissionId > 0)
        {
            if (npcStageData.disappearMissionId < missionSaveData.Id || npcStageData.disappearMissionId <= Singleton<Mission>.Inst.lastMainMissionId)
            {
                value = false;
            }
            else if (npcStageData.disappearMissionId == missionSaveData.Id)
            {
                switch (npcStageData.disappearMissionState)
                {
                    case EMissionState.None:
                        {
                            value = false;
                        }
                        break;
                    case EMissionState.Doing:
                        {
                            if (missionSaveData.state != EMissionState.None)
                            {
                                value = false;
                            }
                        }
                        break;
                    case EMissionState.Done:
                        {
                            if (missionSaveData.state == EMissionState.Done)
                            {
                                value = false;
                            }
                        }
                        break;
                }
            }
        }

        // Activation comes before the fade so a fade-in is visible. Deactivation comes after it.
        if (value)
        {
            SetActive(true);
        }

        if (modelController.renderer && modelController.renderer.material && modelController.renderer.material.HasProperty("_Color"))
        {
            Color color = modelController.renderer.material.color;
            color.a = value ? 1 : 0;

            if (fade)
            {
                Function.Fade(modelController.renderer, 2, color, 0);
            }
        }

        if (!value)
        {
            SetActive(false);
        }
    }
    #endregion

    #region Spawn
    /// <summary>
    /// Builds a template role with its controller, pathfinding and modifier components on layer 8.
    /// The template survives scene loads and stays inactive.
    /// </summary>
    public static GameObject MakePrefab()
    {
        GameObject prefab = new GameObject("EmptyRole");
        prefab.layer = 8;

        RoleController role = prefab.AddComponent<RoleController>();
        role.modelController = prefab.AddComponent<ModelController>();
        role.characterController = NGUITools.AddMissingComponent<CharacterController>(prefab);
        role.seeker = prefab.AddComponent<Seeker>();
        role.funnelModifier = prefab.AddComponent<FunnelModifier>();
        role.radiusModifier = prefab.AddComponent<RadiusModifier>();

        DontDestroyOnLoad(prefab);
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>
    /// The order matters: appearance starts the model load and HUD, then the player listener, then
    /// AI, which needs isPlayer and ownership.
    /// </summary>
    public void DoStart(bool showImmediate, bool isStatic)
    {
        loadingModel = false;
        state = isStatic ? ERoleState.Static : ERoleState.None;

        InitAppearance(showImmediate);
        InitEventListener();
        UpdateAI();

        if (isPlayer)
        {
            UIBattle battleUi = UIs.GetUI<UIBattle>();
            if ((battleUi != null) && battleUi.isVisible)
            {
                battleUi.UpdateUI(false);
            }
        }

        // isGeneral is cleared first so a reused instance does not keep an old rank.
        isGeneral = false;
        NpcStageData npcStageData;
        if (Singleton<Data>.Inst.npcStageData.TryGetValue(npcStageId, out npcStageData))
        {
            switch (npcStageData.rank)
            {
                case ENpcRank.General:
                    {
                        isGeneral = true;
                        Singleton<Stage>.Inst.GeneralRoleAppear(this);
                    }
                    break;
                case ENpcRank.Protect:
                    {
                        Singleton<Stage>.Inst.ProtectRoleAppear(this);
                    }
                    break;
            }
        }

        // Player-owned backup warriors and the assistant play an arrival particle.
        if (ownerIsPlayer)
        {
            if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
            {
                if (Singleton<Warrior>.Inst.GetBackupIndex(npcId) >= 0)
                {
                    uint startRoleId = roleId;
                    Effect.Play(Singleton<Data>.Inst.npcData[npcId].approachParticle, false, 0, position, Vector3.zero, 1, 1, 0, 0, null, startRoleId);
                }
            }
            else if (name.Equals(Singleton<Social>.Inst.assistantName))
            {
                uint startRoleId = roleId;
                Effect.Play((ushort)5013, false, 0, position, Vector3.zero, 1, 1, 0, 0, null, startRoleId);
            }
        }

        // Roles owned by this one may have been set up before it, when UpdateAI set their AI owner
        // to null. Here those owners are linked back.
        HashSet<uint> ownedRoleIds = Singleton<Stage>.Inst.GetRoleIdByOwnerId(roleId);
        if (ownedRoleIds != null)
        {
            foreach (uint ownedRoleId in ownedRoleIds)
            {
                if (Singleton<Stage>.Inst.roles.ContainsKey(ownedRoleId) && Singleton<Stage>.Inst.roles[ownedRoleId].AI)
                {
                    Singleton<Stage>.Inst.roles[ownedRoleId].AI.owner = this;
                }
            }
        }
    }
    #endregion

    #region ICanIndex
    /// <summary>
    /// Slot index used by ICanIndex.
    /// </summary>
    public int AryIndex { get; set; }
    #endregion

    #region ResourceManagement.IRecycled
    public void DoReset()
    {

    }

    /// <summary>
    /// Returns the instance to a blank state for reuse. If it was the stage's general role, the UI
    /// is refreshed and the stage BGM is restarted when set. A protect role refreshes its UI.
    /// </summary>
    public void DoClear()
    {
        ClearMove();

        loadingModel = false;
        appearance = null;

        currentTargetTime = 0;
        currentTargetPosition = Vector3.zero;

        status.Clear();

        focusRole = null;
        faceDirection = Vector3.zero;

        if (Singleton<Stage>.Inst.generalRole == this)
        {
            UIBattle ui = UIs.GetUI<UIBattle>();
            if (ui && ui.isVisible)
            {
                ui.UpdateGeneralRoleAppear();
            }

            if (Singleton<Data>.Inst.stageData.ContainsKey(Singleton<Stage>.Inst.stageId))
            {
                if (Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].BGM != 0)
                {
                    Audio.PlayMusic(Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].BGM, 0);
                }
            }
        }

        if (Singleton<Stage>.Inst.protectRole == this)
        {
            UIBattle ui = UIs.GetUI<UIBattle>();
            if (ui && ui.isVisible)
            {
                ui.UpdateProtectRoleAppear();
            }
        }

        if (AI)
        {
            AI.Clear();
        }

        if (modelController)
        {
            modelController.Clear();
        }

        if (stayImage)
        {
            Destroy(stayImage.gameObject);
        }

        // The listener is only deactivated. InitEventListener reactivates and rebinds it on the
        // next start.
        if (eventListener)
        {
            eventListener.gameObject.SetActive(false);
        }
    }

    public void ChangeAnimation(ERoleState prevSt, ERoleState nextSt)
    {
    }
    #endregion
}

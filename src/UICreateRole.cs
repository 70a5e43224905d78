/*
 * Runs the character-creation screen. Click handlers store the chosen career, gender, weapon, hair
 * style and hair color in private fields. Each change starts the UpdateRole coroutine, which moves
 * the selection highlights through UpdateChoose, rebuilds the preview model's Appearance, waits
 * for ModelController.UpdateBody and then plays the weapon effects. Career and weapon clicks also
 * fill skillQueue with skill ids, and Update plays these one at a time on the preview model once
 * the animator is idle. Create_OnClick sends the validated name, and SendCreatRole sends the full
 * choice set, sometimes after a tutorial prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UICreateRole : UIController
{
    public UISprite sprite_Custmize;
    public UILabel label_CareerDescription;
    public UIInput input_Name;
    public UISprite sprite_ChooseGender;
    public UISprite sprite_Boy;
    public UISprite sprite_Girl;
    public UISprite sprite_ChooseCareer;
    public UISprite sprite_Buddhism;
    public UISprite sprite_Taoism;
    public UISprite sprite_Cult;
    public UITexture texture_Attribute_Buddhism;
    public UITexture texture_Attribute_Taoism;
    public UITexture texture_Attribute_Cult;
    public UITexture texture_Bg;
    public UILabel label_Weapon;
    public UISprite sprite_ChooseWeapon;
    public UISprite sprite_Knife;
    public UISprite sprite_Sword;
    public UISprite sprite_Fist;
    public UISprite sprite_Stick;
    public UISprite sprite_ChooseHair;
    public UISprite sprite_ChooseColor;

    public TweenAlpha tween_Basic;
    public TweenPosition tween_Info;
    public TweenAlpha tween_Customize;
    public TweenAlpha tweenAlpha_Weapon;
    public TweenPosition tweenPosition_Weapon;

    /// <summary>
    /// The sizes 5 and 9 match the ranges RandomHair_OnClick draws from (0-4 and 0-8).
    /// OnLoadComplete tags each element with its index, so Inspector arrays of another length break
    /// that match.
    /// </summary>
    public UITexture[] texture_Hair = new UITexture[5];
    public UIEventTrigger[] eventTrigger_Hair = new UIEventTrigger[5];
    public UISprite[] sprite_Colors = new UISprite[9];

    public ModelController modelController;

    /// <summary>
    /// Marks a pending refresh of the career info panel. TweenInfoEnd acts only while this is true
    /// and clears it.
    /// </summary>
    bool updateCareer = false;
    /// <summary>
    /// True while the customize panel is shown. SwitchUI flips it, and Back_OnClick reads it to
    /// decide between leaving customize and leaving the screen.
    /// </summary>
    bool customize = false;
    /// <summary>
    /// The career whose background effect (10002-10004) was last started by a weapon click. None
    /// means no such effect is running. Update resets it to None when the demo queue empties, so
    /// the next weapon click restarts the effect.
    /// </summary>
    ECareer particleCareer = ECareer.None;
    ECareer chooseCareer = ECareer.Buddhism;
    EGender chooseGender = EGender.Boy;
    byte hairStyle = 0;
    byte hairColor = 0;
    EWeapon chooseWeapon = EWeapon.Knife;
    /// <summary>
    /// Update plays no queued skill while Time.time is below this. Clicks push it 5 seconds ahead,
    /// and UpdateRole sets it back to 0 once the new model is built.
    /// </summary>
    float skillCheckTime = 0;
    /// <summary>
    /// Skill ids to demonstrate, in order. Every career or weapon click clears it before enqueuing,
    /// so an earlier demo never carries over.
    /// </summary>
    Queue<ushort> skillQueue = new Queue<ushort>();
    /// <summary>
    /// Tracks whether the weapon panel tweens were last played forward, so Weapon_OnClick can
    /// reverse them.
    /// </summary>
    bool weaponShowing = false;

    /// <summary>
    /// Starts at most one queued skill per frame. It waits until skillCheckTime has passed, the
    /// animator exists, layer 0 is not mid-transition, and the current state is Idle. Because of
    /// these checks, each skill in the queue begins only after the previous one has returned to
    /// Idle.
    /// </summary>
    void Update()
    {
        if (Time.time < skillCheckTime)
            return;
        if (modelController.animator == null)
            return;
        if (modelController.animator.IsInTransition(0))
            return;
        AnimatorStateInfo currentState = modelController.animator.GetCurrentAnimatorStateInfo(0);
        if (!currentState.IsName("Idle"))
            return;
        // An empty queue means the demo has finished. The three career background effects are
        // stopped and particleCareer is reset.
        if (skillQueue.Count == 0)
        {
            particleCareer = ECareer.None;
            Effect.Stop((ushort)10002, null);
            Effect.Stop((ushort)10003, null);
            Effect.Stop((ushort)10004, null);
            return;
        }
        SkillData dataSkill;
        // The id is dequeued before the lookup. An id missing from skillData is therefore dropped,
        // and the next frame moves on to the following id.
        if (!Data.Inst.skillData.TryGetValue(skillQueue.Dequeue(), out dataSkill))
            return;
        // Battle stays true while more skills remain and becomes false for the last one.
        modelController.Battle = skillQueue.Count > 0;
        ushort roleSoundId = 0;
        // Girls use the table's sound id as is. Boys add 10000 to any non-zero id, so 123 becomes
        // 10123. Zero stays zero, and the ushort cast wraps any id above 55535.
        if (chooseGender == EGender.Girl)
            roleSoundId = dataSkill.roleSoundId;
        else
        {
            if (dataSkill.roleSoundId != 0)
                roleSoundId = (ushort)(dataSkill.roleSoundId + 10000);
        }
        modelController.Attack(dataSkill.animation, dataSkill.effects, dataSkill.cameraEffect.flag, 1, 0, roleSoundId, 0);
    }

    /// <summary>
    /// Stores each hair and color trigger's index as a boxed byte. Hair_OnClick and Color_OnClick
    /// accept only byte triggerInfo. Each color button's child named "Sprite" is tinted with the
    /// matching Consts.Hair_Color entry, so that array needs at least as many entries as
    /// sprite_Colors.
    /// </summary>
    protected override void OnLoadComplete()
    {
        // The loop counter is a byte so that triggerInfo holds a byte rather than an int, which
        // the click handlers' is-byte checks require.
        for (byte i = 0; i < eventTrigger_Hair.Length; i++)
            eventTrigger_Hair[i].triggerInfo = i;
        for (byte i = 0; i < sprite_Colors.Length; i++)
        {
            sprite_Colors[i].GetComponent<UIEventTrigger>().triggerInfo = i;
            sprite_Colors[i].transform.FindChild("Sprite").GetComponent<UISprite>().color = Consts.Hair_Color[i];
        }
        sprite_Custmize.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the screen each time it opens. Career, gender, weapon and hair choices are not reset,
    /// so the previous selections carry over.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        UIs.CloseUI<UILogin>();
        customize = false;
        input_Name.value = string.Empty;
        Initialization();
        SetTexture();
        base.OnOpenUI(callByPrevius, paramList);
        // updateCareer is set just before TweenInfoEnd, so the info panel fills in for the current
        // career at once rather than waiting for PlayTweenInfo.
        updateCareer = true;
        TweenInfoEnd();
        // The basic panel fades in from zero alpha. The customize panel is hidden, and its tween
        // stays disabled until SwitchUI plays it.
        tween_Basic.GetComponent<UIWidget>().alpha = 0;
        tween_Basic.PlayForward();
        tween_Customize.GetComponent<UIWidget>().alpha = 0;
        tween_Customize.enabled = false;
        // The weapon panel starts collapsed. Both of its tweens are rewound, matching
        // weaponShowing = false.
        weaponShowing = false;
        tweenAlpha_Weapon.ResetToBeginning();
        tweenAlpha_Weapon.enabled = false;
        tweenPosition_Weapon.ResetToBeginning();
        tweenPosition_Weapon.enabled = false;
        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Loads the background and the three career attribute images by name. TweenInfoEnd then shows
    /// only the chosen career's image.
    /// </summary>
    void SetTexture()
    {
        TextureManager.Load("CreateRole_00000", texture_Bg);
        TextureManager.Load("CreateRole_00001", texture_Attribute_Buddhism);
        TextureManager.Load("CreateRole_00002", texture_Attribute_Taoism);
        TextureManager.Load("CreateRole_00003", texture_Attribute_Cult);
    }

    /// <summary>
    /// The preview model is only deactivated, not destroyed, so Initialization can reactivate it on
    /// the next open.
    /// </summary>
    protected override bool OnCloseUI(params object[] paramList)
    {
        if (modelController)
            modelController.gameObject.SetActive(false);
        return base.OnCloseUI(paramList);
    }

	/// <summary>
	/// Reuses the existing preview model if there is one. Otherwise it creates one on a new object
	/// at the origin, turned 180 degrees about Y. Unity's bool check on modelController also treats
	/// a destroyed object as missing. All five update flags are passed so the first build refreshes
	/// every highlight and the full appearance.
	/// </summary>
	public void Initialization()
	{
        if (modelController)
            modelController.gameObject.SetActive(true);
        else
        {
            GameObject go = new GameObject("CreateRole");
            go.transform.position = Vector3.zero;
            go.transform.rotation = Quaternion.Euler(0, 180, 0);
            go.transform.localScale = Vector3.one;
            modelController = NGUITools.AddMissingComponent<ModelController>(go);
        }
        CameraController.Inst.LookAt(modelController.transform);
        CoroutineMgr.StartCoroutineEx(UpdateRole(true, true, true, true, true));
	}

    /// <summary>
    /// Moves the highlight sprites onto the selected buttons, but only for the groups whose flags
    /// are set.
    /// </summary>
    public void UpdateChoose(bool updateCareer = false, bool updateGender = false, bool updateWeapon = false,
        bool updateHairStyle = false, bool updateHairColor = false)
    {
        // All six career effect ids are stopped before the chosen career's pair is played, so
        // switching careers does not leave the previous career's effects running. The voice line
        // depends on both career and gender.
        if (updateCareer)
        {
            Effect.Stop(5115, null);
            Effect.Stop(5118, null);
            Effect.Stop(5116, null);
            Effect.Stop(5119, null);
            Effect.Stop(5117, null);
            Effect.Stop(5120, null);
            switch (chooseCareer)
            {
                case ECareer.Buddhism:
                    sprite_ChooseCareer.transform.localPosition = sprite_Buddhism.transform.localPosition;
                    Effect.Play(5115, false, 0, new Vector3(0, 2f, 1f), Vector3.zero, 1f, 1f, 0, 0, null, 0);
                    Effect.Play(5118, true, 0, new Vector3(0, 2f, 1f), Vector3.zero, 1f, 1f, 0, 0, null, 0);
                    switch (chooseGender)
                    {
                        case EGender.Boy:
                            Audio.PlaySound((ushort)60003, null);
                            break;
                        case EGender.Girl:
                            Audio.PlaySound((ushort)50003, null);
                            break;
                    }
                    break;
                case ECareer.Taoism:
                    sprite_ChooseCareer.transform.localPosition = sprite_Taoism.transform.localPosition;
                    Effect.Play(5116, false, 0, new Vector3(0, 2f, 1f), Vector3.zero, 1f, 1f, 0, 0, null, 0);
                    Effect.Play(5119, true, 0, new Vector3(0, 2f, 1f), Vector3.zero, 1f, 1f, 0, 0, null, 0);
                    switch (chooseGender)
                    {
                        case EGender.Boy:
                            Audio.PlaySound((ushort)60004, null);
                            break;
                        case EGender.Girl:
                            Audio.PlaySound((ushort)50004, null);
                            break;
                    }
                    break;
                case ECareer.Cult:
                    sprite_ChooseCareer.transform.localPosition = sprite_Cult.transform.localPosition;
                    Effect.Play(5117, false, 0, new Vector3(0, 2f, 1f), Vector3.zero, 1f, 1f, 0, 0, null, 0);
                    Effect.Play(5120, true, 0, new Vector3(0, 2f, 1f), Vector3.zero, 1f, 1f, 0, 0, null, 0);
                    switch (chooseGender)
                    {
                        case EGender.Boy:
                            Audio.PlaySound((ushort)60005, null);
                            break;
                        case EGender.Girl:
                            Audio.PlaySound((ushort)50005, null);
                            break;
                    }
                    break;
            }
        }
        if (updateGender)
        {
            switch (chooseGender)
            {
                case EGender.Boy:
                    sprite_ChooseGender.transform.localPosition = sprite_Boy.transform.localPosition;
                    break;
                case EGender.Girl:
                    sprite_ChooseGender.transform.localPosition = sprite_Girl.transform.localPosition;
                    break;
            }
            // A gender change reloads all five hair thumbnails with that gender's image names from
            // GetCreateRoleHairPicture.
            for (int i = 0; i < texture_Hair.Length; i++)
                TextureManager.Load(GetCreateRoleHairPicture(chooseGender, (byte)i), texture_Hair[i]);
        }
        if (updateWeapon)
        {
            switch (chooseWeapon)
            {
                case EWeapon.Knife:
                    sprite_ChooseWeapon.transform.localPosition = sprite_Knife.transform.localPosition;
                    break;
                case EWeapon.Sword:
                    sprite_ChooseWeapon.transform.localPosition = sprite_Sword.transform.localPosition;
                    break;
                case EWeapon.Fist:
                    sprite_ChooseWeapon.transform.localPosition = sprite_Fist.transform.localPosition;
                    break;
                case EWeapon.Stick:
                    sprite_ChooseWeapon.transform.localPosition = sprite_Stick.transform.localPosition;
                    break;
            }
        }
        if (updateHairStyle)
        {
            // hairStyle and hairColor index the trigger and swatch arrays directly, so they must
            // stay below those arrays' lengths.
            sprite_ChooseHair.transform.localPosition = eventTrigger_Hair[hairStyle].transform.localPosition;
        }
        if (updateHairColor)
        {
            sprite_ChooseColor.transform.localPosition = sprite_Colors[hairColor].transform.localPosition;
        }
    }

	/// <summary>
	/// The flags only control which labels and highlights refresh. The Appearance is always rebuilt
	/// in full from the current choice fields.
	/// </summary>
	public IEnumerator UpdateRole(bool updateCareer = false, bool updateGender = false, bool updateWeapon = false, 
        bool updateHairStyle = false, bool updateHairColor = false)
	{
        if (updateWeapon)
            label_Weapon.text = Function.GetWeaponDescription(chooseWeapon);
        UpdateChoose(updateCareer, updateGender, updateWeapon, updateHairStyle, updateHairColor);

        Appearance appearance = new Appearance();

        appearance.career = chooseCareer;
        appearance.gender = chooseGender;

        // The numeric animator, material and mesh values are passed to ModelController as they
        // stand. Hair color is used directly as the hair material index.
        appearance.animator = 111;
        
        appearance.bodyMesh = Function.GetPlayerBody(chooseGender, chooseCareer);
        appearance.bodyMaterial = 2;

        appearance.faceMesh = Function.GetPlayerFace(chooseGender);
        appearance.faceMaterial = 0;

        appearance.hairMesh = Function.GetPlayerHair(chooseGender, hairStyle);
        appearance.hairMaterial = hairColor;

        appearance.weapon = chooseWeapon;
        appearance.mainHandMesh = GetCreateRoleWeapon(chooseWeapon);
        appearance.mainHandMaterial = 0;
        appearance.offHandMesh = GetCreateRoleWeapon(chooseWeapon, true);
        appearance.offHandMaterial = 0;

        // Waits for UpdateBody to finish, so the bone fields read below belong to the model after
        // the update.
        yield return CoroutineMgr.StartCoroutineEx(modelController.UpdateBody(modelController.transform, appearance, false, true, true)).coroutine;

        // Clearing the delay lets Update start the queued demo as soon as the rebuilt model is
        // idle, instead of waiting out the 5 seconds set by the click.
        skillCheckTime = 0;
        // Destroys children whose names contain "PARTICLE" on the main-hand weapon bone and both
        // hand bones before the new weapon effect is played on those same bones. Each loop runs
        // from the last child down to index 0.
        if (modelController.bone_MainHandWeapon)
        {
            for (int i = modelController.bone_MainHandWeapon.childCount - 1; i >= 0; i--)
            {
                if (modelController.bone_MainHandWeapon.GetChild(i).name.Contains("PARTICLE"))
                    Destroy(modelController.bone_MainHandWeapon.GetChild(i).gameObject);
            }
        }
        if (modelController.bone_RightHand)
        {
            for (int i = modelController.bone_RightHand.childCount - 1; i >= 0; i--)
            {
                if (modelController.bone_RightHand.GetChild(i).name.Contains("PARTICLE"))
                    Destroy(modelController.bone_RightHand.GetChild(i).gameObject);
            }
        }
        if (modelController.bone_LeftHand)
        {
            for (int i = modelController.bone_LeftHand.childCount - 1; i >= 0; i--)
            {
                if (modelController.bone_LeftHand.GetChild(i).name.Contains("PARTICLE"))
                    Destroy(modelController.bone_LeftHand.GetChild(i).gameObject);
            }
        }
        // Fist plays its effect on both hands. Every other weapon plays one effect on the
        // main-hand weapon bone.
        switch (chooseWeapon)
        {
            case EWeapon.Knife:
                Effect.Play(50009, true, 0, modelController.bone_MainHandWeapon, 1f, 0, 0);
                break;
            case EWeapon.Sword:
                Effect.Play(50010, true, 0, modelController.bone_MainHandWeapon, 1f, 0, 0);
                break;
            case EWeapon.Fist:
                Effect.Play(50011, true, 0, modelController.bone_RightHand, 1f, 0, 0);
                Effect.Play(50011, true, 0, modelController.bone_LeftHand, 1f, 0, 0);
                break;
            case EWeapon.Stick:
                Effect.Play(50012, true, 0, modelController.bone_MainHandWeapon, 1f, 0, 0);
                break;
        }
	}

    /// <summary>
    /// Toggles between the basic and customize panels by running their tweens in opposite
    /// directions. Leaving customize restores the stage's camera values with the zoom-out offset.
    /// Entering it uses the fixed values 0, 15 and 5 with the zoom-in offset. lerpMove is set
    /// before each SetCamera call.
    /// </summary>
    public void SwitchUI()
    {
        if (customize)
        {
            tween_Basic.PlayForward();
            tween_Customize.PlayReverse();
            CameraController.Inst.lerpMove = true;
            CameraController.Inst.SetCamera(Stage.Inst.cameraAngle, Stage.Inst.cameraRotation, Stage.Inst.cameraDistance,
                Stage.Inst.cameraView, CameraController.LookOffset_ZoomOut);
        }
        else
        {
            tween_Basic.PlayReverse();
            tween_Customize.PlayForward();
            CameraController.Inst.lerpMove = true;
            CameraController.Inst.SetCamera(0, 15f, 5f, Stage.Inst.cameraView, CameraController.LookOffset_ZoomIn);
        }
        customize = !customize;
    }

    /// <summary>
    /// Flags a pending refresh and plays the info panel tween backward. TweenInfoEnd later fills in
    /// the new career's content.
    /// </summary>
    void PlayTweenInfo()
    {
        updateCareer = true;
        tween_Info.PlayReverse();
    }

    /// <summary>
    /// Does nothing unless a refresh is pending. The flag is cleared before the content is updated,
    /// so a repeat call has no effect until PlayTweenInfo or OnOpenUI sets it again.
    /// </summary>
    public void TweenInfoEnd()
    {
        if (!updateCareer)
            return;
        updateCareer = false;

        // Only the chosen career's attribute image stays active. The description comes from text
        // 862, 863 or 864, and any other career gets an empty label.
        texture_Attribute_Buddhism.gameObject.SetActive(chooseCareer == ECareer.Buddhism);
        texture_Attribute_Taoism.gameObject.SetActive(chooseCareer == ECareer.Taoism);
        texture_Attribute_Cult.gameObject.SetActive(chooseCareer == ECareer.Cult);
        switch (chooseCareer)
        {
            case ECareer.Buddhism:
                label_CareerDescription.text = Text.Get(862); 
                break;
            case ECareer.Taoism:
                label_CareerDescription.text = Text.Get(863);
                break;
            case ECareer.Cult:
                label_CareerDescription.text = Text.Get(864);
                break;
            default:
                label_CareerDescription.text = string.Empty;
                break;
        }
        tween_Info.PlayForward();
    }

    /// <summary>
    /// Interrupts the current animation and holds off the demo for 5 seconds. It then queues a
    /// single skill chosen by the current weapon (912-915). The info tween runs only when the
    /// career actually changes, but UpdateRole always runs, so clicking the same career again still
    /// replays that career's effects and voice line.
    /// </summary>
    public void Buddhism_OnClick()
    {
        modelController.StopAttack();
        skillCheckTime = Time.time + 5f;
        skillQueue.Clear();
        switch (chooseWeapon)
        {
            case EWeapon.Knife:
                skillQueue.Enqueue(912);
                break;
            case EWeapon.Sword:
                skillQueue.Enqueue(913);
                break;
            case EWeapon.Fist:
                skillQueue.Enqueue(914);
                break;
            case EWeapon.Stick:
                skillQueue.Enqueue(915);
                break;
        }
        // PlayTweenInfo runs before chooseCareer is updated. This is fine because TweenInfoEnd
        // reads the field later, after the assignment.
        if (chooseCareer != ECareer.Buddhism)
            PlayTweenInfo();
        chooseCareer = ECareer.Buddhism;
        CoroutineMgr.StartCoroutineEx(UpdateRole(true, false, false, false, false));
    }

    /// <summary>
    /// Follows the same steps as Buddhism_OnClick, using skill ids 916-919 for this career.
    /// </summary>
    public void Taoism_OnClick()
    {
        modelController.StopAttack();
        skillCheckTime = Time.time + 5f;
        skillQueue.Clear();
        switch (chooseWeapon)
        {
            case EWeapon.Knife:
                skillQueue.Enqueue(916);
                break;
            case EWeapon.Sword:
                skillQueue.Enqueue(917);
                break;
            case EWeapon.Fist:
                skillQueue.Enqueue(918);
                break;
            case EWeapon.Stick:
                skillQueue.Enqueue(919);
                break;
        }
        if (chooseCareer != ECareer.Taoism)
            PlayTweenInfo();
        chooseCareer = ECareer.Taoism;
        CoroutineMgr.StartCoroutineEx(UpdateRole(true, false, false, false, false));
    }

    /// <summary>
    /// Follows the same steps as Buddhism_OnClick, using skill ids 920-923 for this career.
    /// </summary>
    public void Cult_OnClick()
    {
        modelController.StopAttack();
        skillCheckTime = Time.time + 5f;
        skillQueue.Clear();
        switch (chooseWeapon)
        {
            case EWeapon.Knife:
                skillQueue.Enqueue(920);
                break;
            case EWeapon.Sword:
                skillQueue.Enqueue(921);
                break;
            case EWeapon.Fist:
                skillQueue.Enqueue(922);
                break;
            case EWeapon.Stick:
                skillQueue.Enqueue(923);
                break;
        }
        if (chooseCareer != ECareer.Cult)
            PlayTweenInfo();
        chooseCareer = ECareer.Cult;
        CoroutineMgr.StartCoroutineEx(UpdateRole(true, false, false, false, false));
    }

    /// <summary>
    /// Covers skill ids 900-923, which are all the weapon and career demo skills queued on this
    /// screen; ids missing from skillData are skipped. Particle ids are collected without
    /// duplicates and then preloaded one at a time, each load finishing before the next starts.
    /// </summary>
    public static IEnumerator PreloadSkillEffect()
    {
        List<ushort> idList = new List<ushort>();
        for (ushort i = 900; i < 924; i++)
        {
            SkillData dataSkill;
            if (!Data.Inst.skillData.TryGetValue(i, out dataSkill))
                continue;
            for (int j = 0; j < dataSkill.effects.Length; j++)
            {
                if (!idList.Contains(dataSkill.effects[j].particleId))
                    idList.Add(dataSkill.effects[j].particleId);
            }
        }
        for (int i = 0; i < idList.Count; i++)
            yield return CoroutineMgr.StartCoroutineEx(Effect.PreLoad(idList[i])).coroutine;
    }

    /// <summary>
    /// Returns early when the gender is unchanged, so the highlight and hair thumbnails are not
    /// rebuilt.
    /// </summary>
    public void Boy_OnClick()
    {
        if (chooseGender == EGender.Boy)
            return;
        chooseGender = EGender.Boy;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, true, false, false, false));
    }

    public void Girl_OnClick()
    {
        if (chooseGender == EGender.Girl)
            return;
        chooseGender = EGender.Girl;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, true, false, false, false));
    }

    /// <summary>
    /// Both weapon panel tweens always run in the same direction, chosen by weaponShowing.
    /// </summary>
    public void Weapon_OnClick()
    {
        if (weaponShowing)
        {
            weaponShowing = false;
            tweenAlpha_Weapon.PlayReverse();
            tweenPosition_Weapon.PlayReverse();
        }
        else
        {
            weaponShowing = true;
            tweenAlpha_Weapon.PlayForward();
            tweenPosition_Weapon.PlayForward();
        }
    }

    /// <summary>
    /// The career background effect is restarted only when particleCareer differs from
    /// chooseCareer. That restart calls StopAllEffects first, which also stops any other effect
    /// running at that moment. The three knife demo skills (900-902) are then queued, and the
    /// weapon change is applied through UpdateRole.
    /// </summary>
    public void Knife_OnClick()
    {
        if (particleCareer != chooseCareer)
        {
            Effect.StopAllEffects();
            particleCareer = chooseCareer;
            switch (chooseCareer)
            {
                case ECareer.Buddhism:
                    Effect.Play(10002, true);
                    break;
                case ECareer.Taoism:
                    Effect.Play(10003, true);
                    break;
                case ECareer.Cult:
                    Effect.Play(10004, true);
                    break;
            }
        }
        modelController.StopAttack();
        skillCheckTime = Time.time + 5f;
        skillQueue.Clear();
        skillQueue.Enqueue(900);
        skillQueue.Enqueue(901);
        skillQueue.Enqueue(902);
        chooseWeapon = EWeapon.Knife;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, false, true, false, false));
    }

    /// <summary>
    /// Follows the same steps as Knife_OnClick, queuing sword skills 903-905.
    /// </summary>
    public void Sword_OnClick()
    {
        if (particleCareer != chooseCareer)
        {
            Effect.StopAllEffects();
            particleCareer = chooseCareer;
            switch (chooseCareer)
            {
                case ECareer.Buddhism:
                    Effect.Play(10002, true);
                    break;
                case ECareer.Taoism:
                    Effect.Play(10003, true);
                    break;
                case ECareer.Cult:
                    Effect.Play(10004, true);
                    break;
            }
        }
        modelController.StopAttack();
        skillCheckTime = Time.time + 5f;
        skillQueue.Clear();
        skillQueue.Enqueue(903);
        skillQueue.Enqueue(904);
        skillQueue.Enqueue(905);
        chooseWeapon = EWeapon.Sword;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, false, true, false, false));
    }

    /// <summary>
    /// Follows the same steps as Knife_OnClick, queuing fist skills 906-908.
    /// </summary>
    public void Fist_OnClick()
    {
        if (particleCareer != chooseCareer)
        {
            Effect.StopAllEffects();
            particleCareer = chooseCareer;
            switch (chooseCareer)
            {
                case ECareer.Buddhism:
                    Effect.Play(10002, true);
                    break;
                case ECareer.Taoism:
                    Effect.Play(10003, true);
                    break;
                case ECareer.Cult:
                    Effect.Play(10004, true);
                    break;
            }
        }
        modelController.StopAttack();
        skillCheckTime = Time.time + 5f;
        skillQueue.Clear();
        skillQueue.Enqueue(906);
        skillQueue.Enqueue(907);
        skillQueue.Enqueue(908);
        chooseWeapon = EWeapon.Fist;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, false, true, false, false));
    }

    /// <summary>
    /// Follows the same steps as Knife_OnClick, queuing stick skills 909-911.
    /// </summary>
    public void Stick_OnClick()
    {
        if (particleCareer != chooseCareer)
        {
            Effect.StopAllEffects();
            particleCareer = chooseCareer;
            switch (chooseCareer)
            {
                case ECareer.Buddhism:
                    Effect.Play(10002, true);
                    break;
                case ECareer.Taoism:
                    Effect.Play(10003, true);
                    break;
                case ECareer.Cult:
                    Effect.Play(10004, true);
                    break;
            }
        }
        modelController.StopAttack();
        skillCheckTime = Time.time + 5f;
        skillQueue.Clear();
        skillQueue.Enqueue(909);
        skillQueue.Enqueue(910);
        skillQueue.Enqueue(911);
        chooseWeapon = EWeapon.Stick;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, false, true, false, false));
    }

    /// <summary>
    /// Picks a random sublist, then one entry in it for the surname. Values in randomNameList are
    /// keys into randomNameData. Random.Range(0, 0) returns 0, so every sublist needs at least one
    /// entry.
    /// </summary>
    public void RandomName_OnClick()
    {
        int subL = Random.Range(0, Data.Inst.randomNameList.Count);
        int randomNameId = Random.Range(0, Data.Inst.randomNameList[subL].Count);
        string lastName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][randomNameId]].lastName;
        string firstName = string.Empty;

        // Unity's integer Random.Range excludes the upper bound, so randomValue falls in 1-99.
        int randomValue = Random.Range(1, 100);
        // For entries with combineName, the roll decides the given name. 1-25 gives one single
        // name, 26-50 gives two single names joined, and 51-99 gives one double name. Every part
        // is drawn from an independently chosen entry of the same sublist. For example, a roll of
        // 40 for a girl joins two firstNameGirlSingle values.
        if (Data.Inst.randomNameData[Data.Inst.randomNameList[subL][randomNameId]].combineName)
        {
            if (randomValue <= 25)
            {
                if (chooseGender == EGender.Boy)
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameBoySingle;
                else
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameGirlSingle;
            }
            else if (randomValue <= 50)
            {
                if (chooseGender == EGender.Boy)
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameBoySingle
                        + Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameBoySingle;
                else
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameGirlSingle
                        + Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameGirlSingle;
            }
            else
            {
                if (chooseGender == EGender.Boy)
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameBoyDouble;
                else
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameGirlDouble;
            }
        }
        else
        {
            // Without combineName, rolls of 1-50 give a single name and 51-99 give a double name.
            if (randomValue <= 50)
            {
                if (chooseGender == EGender.Boy)
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameBoySingle;
                else
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameGirlSingle;
            }
            else
            {
                if (chooseGender == EGender.Boy)
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameBoyDouble;
                else
                    firstName = Data.Inst.randomNameData[Data.Inst.randomNameList[subL][Random.Range(0, Data.Inst.randomNameList[subL].Count)]].firstNameGirlDouble;
            }
        }

        input_Name.value = lastName + firstName;
    }

    #region OnClick

    public void Customize_OnClick()
    {
        SwitchUI();
    }

    /// <summary>
    /// Takes the new style index from the clicked trigger's triggerInfo. It ignores clicks with no
    /// current trigger, a non-byte value or an unchanged style.
    /// </summary>
    public void Hair_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is byte))
            return;
        if (hairStyle == (byte)UIEventTrigger.current.triggerInfo)
            return;
        hairStyle = (byte)UIEventTrigger.current.triggerInfo;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, false, false, true, false));
    }

    /// <summary>
    /// Takes the new color index from the clicked swatch's triggerInfo, with the same guards as
    /// Hair_OnClick.
    /// </summary>
    public void Color_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is byte))
            return;
        if (hairColor == (byte)UIEventTrigger.current.triggerInfo)
            return;
        hairColor = (byte)UIEventTrigger.current.triggerInfo;
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, false, false, false, true));
    }

    /// <summary>
    /// Draws a style from 0-4 and a color from 0-8, since the upper bound is exclusive. It always
    /// rebuilds, even when the draw matches the current look.
    /// </summary>
    public void RandomHair_OnClick()
    {
        hairStyle = (byte)Random.Range(0, 5);
        hairColor = (byte)Random.Range(0, 9);
        CoroutineMgr.StartCoroutineEx(UpdateRole(false, false, false, true, true));
    }

    #endregion

    /// <summary>
    /// In the customize view this only returns to the basic view. Otherwise it closes the screen
    /// and starts the login coroutine.
    /// </summary>
    public void Back_OnClick()
    {
        if (customize)
            SwitchUI();
        else
        {
            UIs.CloseUI<UICreateRole>();
            CoroutineMgr.StartCoroutineEx(Main.Login());
        }
    }

    public void Submit_OnClick()
    {
        SwitchUI();
    }

    public void Name_OnChange()
    {
    }

    /// <summary>
    /// Before anything is sent, Text.IsIllegalName must return true for the name. TextChecker.Check
    /// must also accept it against a pattern of CJK ideographs U+4E00-U+9FA5, ASCII letters, digits
    /// and underscore, with the arguments 4 and 14. Either failure shows a centered message and
    /// returns.
    /// </summary>
    public void Create_OnClick()
    {
        if (!Text.IsIllegalName(input_Name.value))
        {
            UIs.AddCenterMessage(Text.Get(888));
            return;
        }
        if (!TextChecker.Check(input_Name.value, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$", 4, 14))
        {
            UIs.AddCenterMessage(Text.Get(889));
            return;
        }

        // sendPacket is shared, so it is cleared before use. This message carries only the name.
        // The role choices go out separately in SendCreateRole.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(input_Name.value);
        ClientSocket.Send(2, 4, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Chooses the isTeach value sent with the role. With Teach.Inst.isUse and takeTeachFlag both
    /// set, the player is asked in a UICheckBox and CheckCreateRole sends the result. With isUse
    /// alone it sends 1, and otherwise 0.
    /// </summary>
    public void SendCreatRole()
    {
        if (Teach.Inst.isUse)
        {
            if (Setting.Inst.takeTeachFlag)
            {
                UIs.OpenWaitUI<UICheckBox>(Text.Get(70033),Text.Get(70034),Text.Get(70036),Text.Get(70035), string.Empty, new UICheckBox.CheckCallback(CheckCreateRole));
            }
            else
            {
                SendCreateRole(1);
            }
        }
        else
        {
            SendCreateRole(0);
        }
    }

   /// <summary>
   /// Cancel sends nothing and leaves the dialog open. Yes sends 1, and any other result sends 0.
   /// </summary>
   void CheckCreateRole(UICheckBox.ECheckResult result, object param, bool extraCheck)
   {
       if (result == UICheckBox.ECheckResult.Cancel)
           return;
       
       byte isTeach = (byte)(result == UICheckBox.ECheckResult.Yes ? 1 : 0);
       SendCreateRole(isTeach);
   }

    /// <summary>
    /// Sends the fields in a fixed order: career, gender, hair style, hair color, isTeach, weapon,
    /// name. Each enum is written as a single byte. isJumpNewTeach is set true unless isTeach is 1,
    /// and the check box is closed whether or not it was opened.
    /// </summary>
    void SendCreateRole(byte isTeach)
    {
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)chooseCareer);
        ClientSocket.sendPacket.Add((byte)chooseGender);
        ClientSocket.sendPacket.Add(hairStyle);
        ClientSocket.sendPacket.Add(hairColor);
        ClientSocket.sendPacket.Add(isTeach);
        ClientSocket.sendPacket.Add((byte)chooseWeapon);
        ClientSocket.sendPacket.Add(input_Name.value);
        ClientSocket.Send(2, 2, ClientSocket.sendPacket, true);
        Teach.Inst.isJumpNewTeach = (isTeach != 1);
        UIs.CloseUI<UICheckBox>();
    }

	/// <summary>
	/// Builds a thumbnail name from a base of 5001 for boys or 5011 for girls plus the style,
	/// padded to five digits. For example, a girl with style 2 gives 5013, which becomes
	/// "CreateRole_05013". Any other gender returns an empty string.
	/// </summary>
	string GetCreateRoleHairPicture(EGender gender, byte value)
	{
        switch (gender)
        {
            case EGender.Boy:
                return ("CreateRole_" + (5001 + value).ToString("00000"));
            case EGender.Girl:
                return ("CreateRole_" + (5011 + value).ToString("00000"));
            default:
                return string.Empty;
        }
	}

    /// <summary>
    /// Maps each weapon to item id 61003-61006 and asks Item for that item's main-hand or off-hand
    /// mesh id. An unknown weapon returns 0.
    /// </summary>
    public ushort GetCreateRoleWeapon(EWeapon weapon, bool isOffHand = false)
    {
        switch (weapon)
        {
            case EWeapon.Knife:
                return Item.Inst.GetMeshID(61003, isOffHand);
            case EWeapon.Sword:
                return Item.Inst.GetMeshID(61004, isOffHand);
            case EWeapon.Fist:
                return Item.Inst.GetMeshID(61005, isOffHand);
            case EWeapon.Stick:
                return Item.Inst.GetMeshID(61006, isOffHand);
            default:
                return 0;
        }
    }
}

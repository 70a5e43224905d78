using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The body of a role (or of a model shown alone: the role creation screen, a sequence's NPC, a
/// portrait render): it builds the model from an Appearance through CombineManager, finds the bones
/// that effects attach to, drives the model's Animator (the Consts.Animator_* parameters), plays
/// the particle effects and sounds of skills on the body, and owns the role's HUD.
/// Animator parameters are kept here too, so they can be given again to an Animator that lost them
/// (a new model, or an object turned off and on).
/// </summary>
public class ModelController : MonoBehaviourEx
{
    // Bone names of the models' skeleton (3ds Max biped). A bone a model lacks is taken to be the
    // model's root.
    public const string BONE_BODY = "Bip01 Spine1";
    public const string BONE_HEAD = "Bip01 Head";
    public const string BONE_LEFTHAND = "Bip01 L Hand";
    public const string BONE_RIGHTHAND = "Bip01 R Hand";
    public const string BONE_LEFTFOOT = "Bip01 L Foot";
    public const string BONE_RIGHTFOOT = "Bip01 R Foot";
    public const string BONE_WEAPON = "Bip01 Prop1";
    public const string SHADOW_NAME = "Shadow";
    public const string BATTLEDIR_NAME = "BattleDir";

    public GameObject model;
    public Animator animator;
    public new SkinnedMeshRenderer renderer;

    public Transform bone_Body;
    public Transform bone_Head;
    public Transform bone_MainHandWeapon;
    public Transform bone_Floor;
    public Transform bone_LeftHand;
    public Transform bone_RightHand;
    public Transform bone_LeftFoot;
    public Transform bone_RightFoot;

    /// <summary>
    /// Effects that follow the body.
    /// </summary>
    public AttachedEffects effAttach;

    public HUDController hudController;

    private float gender;
    private float weapon;
    private float battle;
    private float speed;
    private bool down;
    private bool back;
    private bool dizzy;
    private bool fall;
    private bool grounded = true;
    private bool fJump;

    /// <summary>
    /// Counts UpdateBody calls, so a body that finishes loading after a newer call is dropped.
    /// </summary>
    private int bodyVersion;

    /// <summary>
    /// Particles started by Spell, Attack and Hit, so that ClearEffect can stop them by kind.
    /// </summary>
    private HashSet<ushort> spellParticles = new HashSet<ushort>();
    private HashSet<ushort> actionParticles = new HashSet<ushort>();
    private HashSet<ushort> hitParticles = new HashSet<ushort>();

    private void Awake()
    {
        effAttach = NGUITools.AddMissingComponent<AttachedEffects>(gameObject);
    }

    private void OnDestroy()
    {
        if (hudController)
        {
            Destroy(hudController.gameObject);
        }
    }

    #region Animator values
    public bool Battle
    {
        get { return battle > 0; }
        set { battle = value ? 1 : 0; if (animator) animator.SetFloat(Consts.Animator_Float_Battle, battle); }
    }

    /// <summary>
    /// Move speed, which picks idle, walk or run.
    /// </summary>
    public float Speed
    {
        get { return speed; }
        set { speed = value; if (animator) animator.SetFloat(Consts.Animator_Float_Speed, speed); }
    }

    public bool Down
    {
        get { return down; }
        set { down = value; if (animator) animator.SetBool(Consts.Animator_Boolean_Down, down); }
    }

    public bool Back
    {
        get { return back; }
        set { back = value; if (animator) animator.SetBool(Consts.Animator_Boolean_Back, back); }
    }

    public bool Dizzy
    {
        get { return dizzy; }
        set { dizzy = value; if (animator) animator.SetBool(Consts.Animator_Boolean_Dizzy, dizzy); }
    }

    public bool Fall
    {
        get { return fall; }
        set { fall = value; if (animator) animator.SetBool(Consts.Animator_Boolean_Fall, fall); }
    }

    public bool Grounded
    {
        get { return grounded; }
        set { grounded = value; if (animator) animator.SetBool(Consts.Animator_Boolean_Grounded, grounded); }
    }

    public bool FJump
    {
        get { return fJump; }
        set { fJump = value; if (animator) animator.SetBool(Consts.Animator_Boolean_FJump, fJump); }
    }

    /// <summary>
    /// Gives the Animator every kept value again. With rebind it first goes back to its default
    /// state, as at the end of a sequence that moved it.
    /// </summary>
    public void UpdateAnimatorValue(bool rebind)
    {
        if (!animator)
        {
            return;
        }
        if (rebind)
        {
            animator.Rebind();
        }
        animator.SetFloat(Consts.Animator_Float_Gender, gender);
        animator.SetFloat(Consts.Animator_Float_Weapon, weapon);
        animator.SetFloat(Consts.Animator_Float_Battle, battle);
        animator.SetFloat(Consts.Animator_Float_Speed, speed);
        animator.SetBool(Consts.Animator_Boolean_Down, down);
        animator.SetBool(Consts.Animator_Boolean_Back, back);
        animator.SetBool(Consts.Animator_Boolean_Dizzy, dizzy);
        animator.SetBool(Consts.Animator_Boolean_Fall, fall);
        animator.SetBool(Consts.Animator_Boolean_Grounded, grounded);
        animator.SetBool(Consts.Animator_Boolean_FJump, fJump);
    }
    #endregion

    #region Body
    /// <summary>
    /// Builds the body of appearance and puts it under parent, in place of the body shown so far.
    /// onUI and cacheOverlay go to CombineManager.LoadCombineModel; without showImmediate the new
    /// body fades in. A role's UpdateBodyEnd runs once the body is in place.
    /// </summary>
    public IEnumerator UpdateBody(Transform parent, Appearance appearance, bool onUI, bool cacheOverlay = true, bool showImmediate = true)
    {
        if (appearance == null)
        {
            yield break;
        }

        int version = ++bodyVersion;
        RMSUnityObject combined = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(CombineManager.LoadCombineModel(CombineManager.GetCombineName(appearance), appearance, combined, onUI, cacheOverlay)).coroutine;

        GameObject newModel = combined.data as GameObject;
        if (version != bodyVersion || this == null)
        {
            if (newModel)
            {
                Destroy(newModel);
            }
            yield break;
        }

        effAttach.DeattachAll();
        if (model)
        {
            Destroy(model);
        }
        SetModel(newModel, parent, appearance, onUI);

        gender = (float)appearance.gender;
        weapon = (float)appearance.weapon;
        UpdateAnimatorValue(false);

        if (renderer && renderer.material && !showImmediate)
        {
            Color color = renderer.material.color;
            Color clear = color;
            clear.a = 0;
            renderer.material.color = clear;
            Function.Fade(renderer, 0.5f, color, 0);
        }

        RoleController role = GetComponent<RoleController>();
        if (role)
        {
            yield return CoroutineMgr.StartCoroutineEx(role.UpdateBodyEnd()).coroutine;
        }
    }

    private void SetModel(GameObject newModel, Transform parent, Appearance appearance, bool onUI)
    {
        model = newModel;
        animator = null;
        renderer = null;
        bone_Body = bone_Head = bone_MainHandWeapon = bone_Floor = null;
        bone_LeftHand = bone_RightHand = bone_LeftFoot = bone_RightFoot = null;
        if (!model)
        {
            return;
        }

        model.transform.parent = parent;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one * (appearance.scale > 0 ? appearance.scale : 1f);
        SetLayer(model.transform, parent.gameObject.layer);
        model.SetActive(true);

        animator = model.GetComponent<Animator>();
        if (!animator)
        {
            animator = model.GetComponentInChildren<Animator>();
        }
        renderer = model.GetComponentInChildren<SkinnedMeshRenderer>();

        bone_Floor = model.transform;
        bone_Body = FindBone(BONE_BODY);
        bone_Head = FindBone(BONE_HEAD);
        bone_LeftHand = FindBone(BONE_LEFTHAND);
        bone_RightHand = FindBone(BONE_RIGHTHAND);
        bone_LeftFoot = FindBone(BONE_LEFTFOOT);
        bone_RightFoot = FindBone(BONE_RIGHTFOOT);
        bone_MainHandWeapon = FindBone(BONE_WEAPON);

        if (!onUI)
        {
            // The shadow under every role, and the facing marker under the player's.
            AddModelChild(CombineManager.Shadow, SHADOW_NAME);
            RoleController role = GetComponent<RoleController>();
            if (role && role.isPlayer)
            {
                AddModelChild(CombineManager.BattleDir, BATTLEDIR_NAME);
            }
        }
    }

    private Transform FindBone(string boneName)
    {
        Transform bone = FindChildRecursive(model.transform, boneName);
        return bone ? bone : model.transform;
    }

    private static Transform FindChildRecursive(Transform root, string childName)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == childName)
            {
                return child;
            }
            Transform found = FindChildRecursive(child, childName);
            if (found)
            {
                return found;
            }
        }
        return null;
    }

    private void AddModelChild(Object prefab, string childName)
    {
        if (!prefab)
        {
            return;
        }
        GameObject child = Instantiate(prefab) as GameObject;
        if (!child)
        {
            return;
        }
        child.name = childName;
        child.transform.parent = model.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.SetActive(true);
    }

    private static void SetLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        for (int i = 0; i < root.childCount; i++)
        {
            SetLayer(root.GetChild(i), layer);
        }
    }

    /// <summary>
    /// Makes the role's HUD from UIHUD's template the first time.
    /// </summary>
    public void UpdateHUD()
    {
        if (hudController)
        {
            return;
        }
        UIHUD ui = UIs.GetUI<UIHUD>();
        if (!ui || !ui.hudObject)
        {
            return;
        }
        GameObject go = Instantiate(ui.hudObject) as GameObject;
        go.name = gameObject.name + "_HUD";
        go.transform.parent = ui.transform;
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(true);
        hudController = go.GetComponent<HUDController>();
    }

    /// <summary>
    /// Frees the body, its effects and the HUD, for a pooled role going back to its pool.
    /// </summary>
    public void Clear()
    {
        ++bodyVersion;
        ClearEffect(true, true, true);
        effAttach.DeattachAll();
        if (model)
        {
            Destroy(model);
        }
        SetModel(null, transform, null, true);
        if (hudController)
        {
            Destroy(hudController.gameObject);
            hudController = null;
        }

        battle = 0;
        speed = 0;
        down = back = dizzy = fall = fJump = false;
        grounded = true;
    }
    #endregion

    #region Actions
    public void Approach()
    {
        if (animator)
        {
            animator.SetTrigger(Consts.Animator_Trigger_Approach);
        }
    }

    /// <summary>
    /// Starts casting: the Spell animation and the Spell effects, which loop until ClearEffect.
    /// </summary>
    public void Spell(SkillEffect[] effects)
    {
        if (animator)
        {
            animator.SetTrigger(Consts.Animator_Trigger_Spell);
        }
        PlayEffects(effects, ESkillEffectTiming.Spell, true, 1f, 0f, spellParticles);
    }

    /// <summary>
    /// Plays attack animation number animation (AttackId), at animatorSpeed when it is above 0.
    /// ActionStart effects play at once and ActionHit effects after actionTime seconds; the
    /// role's voice plays after soundDelay seconds. cameraEffect holds the skill's camera effect
    /// flags (SkillCameraEffect), whose pause is applied when the hit lands (7 101).
    /// </summary>
    public void Attack(byte animation, SkillEffect[] effects = null, byte cameraEffect = 0, float animatorSpeed = 0f, float actionTime = 0f, ushort roleSoundId = 0, float soundDelay = 0f)
    {
        float playSpeed = animatorSpeed > 0 ? animatorSpeed : 1f;
        if (animator)
        {
            animator.speed = playSpeed;
            animator.SetFloat(Consts.Animator_Float_AttackId, animation);
            animator.SetTrigger(Consts.Animator_Trigger_Attack);
        }

        ClearEffect(true, false, false);
        PlayEffects(effects, ESkillEffectTiming.ActionStart, false, playSpeed, 0f, actionParticles);
        PlayEffects(effects, ESkillEffectTiming.ActionHit, false, playSpeed, actionTime, actionParticles);

        if (roleSoundId != 0)
        {
            Audio.PlaySound(roleSoundId, transform, soundDelay);
        }
    }

    public void StopAttack()
    {
        if (animator)
        {
            animator.speed = 1f;
            animator.SetBool(Consts.Animator_Boolean_LoopAttack, false);
            animator.SetTrigger(Consts.Animator_Trigger_Break);
        }
        ClearEffect(true, true, false);
    }

    /// <summary>
    /// A hit taken: the Hurt effects play on the body, and damage (hurt) plays the hit reaction
    /// unless the body is down.
    /// </summary>
    public void Hit(SkillEffect[] effects, bool hurt)
    {
        PlayEffects(effects, ESkillEffectTiming.Hurt, false, 1f, 0f, hitParticles);
        if (hurt && animator && !down)
        {
            animator.SetTrigger(Consts.Animator_Trigger_Hit);
        }
    }

    public void Dead()
    {
        ClearEffect(true, true, true);
        if (animator)
        {
            animator.speed = 1f;
            animator.SetTrigger(Consts.Animator_Trigger_Dead);
        }
        Down = true;
    }

    public void KnockBack()
    {
        if (animator)
        {
            animator.SetTrigger(Consts.Animator_Trigger_KnockBack);
        }
        Back = true;
    }

    public void KnockDown()
    {
        if (animator)
        {
            animator.SetTrigger(Consts.Animator_Trigger_KnockDown);
        }
        Down = true;
    }

    /// <summary>
    /// Stops the effects started by Spell (spell), Attack (action) and Hit (hit) that still follow
    /// the body.
    /// </summary>
    public void ClearEffect(bool spell, bool action, bool hit)
    {
        List<Effect.EffectData> attaches = effAttach.attaches;
        for (int i = attaches.Count - 1; i >= 0; i--)
        {
            if (i >= attaches.Count)
            {
                continue;
            }
            ushort particleId = attaches[i].particleId;
            if ((spell && spellParticles.Contains(particleId)) ||
                (action && actionParticles.Contains(particleId)) ||
                (hit && hitParticles.Contains(particleId)))
            {
                Effect.Stop(attaches[i]);
            }
        }
        if (spell) spellParticles.Clear();
        if (action) actionParticles.Clear();
        if (hit) hitParticles.Clear();
    }

    /// <summary>
    /// Plays on the body each effect of this timing, with its sound. With effects turned off in
    /// the settings only the effects marked ignoreHide are shown.
    /// </summary>
    private void PlayEffects(SkillEffect[] effects, ESkillEffectTiming timing, bool loop, float playSpeed, float delay, HashSet<ushort> started)
    {
        if (effects == null)
        {
            return;
        }
        RoleController role = GetComponent<RoleController>();
        uint ownerId = role ? role.roleId : 0u;
        for (int i = 0; i < effects.Length; i++)
        {
            if (effects[i].timing != timing)
            {
                continue;
            }
            if (effects[i].particleId != 0 && (Singleton<Setting>.Inst.effectEnable || effects[i].ignoreHide))
            {
                Effect.Play(effects[i].particleId, loop, this, effects[i].particlePart, 1f, playSpeed, 0f, delay, null, ownerId);
                started.Add(effects[i].particleId);
            }
            if (effects[i].soundId != 0)
            {
                Audio.PlaySound(effects[i].soundId, transform, delay);
            }
        }
    }
    #endregion
}

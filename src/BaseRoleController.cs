/*
 * Holds the shared data and derived flags for a role in the scene. Almost every value is read from
 * its Appearance record, and getters fall back to zero, empty or fixed defaults when no record is
 * attached. Setters write into the record and then call protected virtual hooks, which are empty
 * here so subclasses can refresh head labels, health bars or models. Several setters skip both the
 * write and the hook when the value is unchanged. The protected state field is checked against
 * fixed lists of states to answer whether the role is dead, attacking, server-locked, able to move
 * or able to cast, and a set of status ids records applied statuses.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseRoleController : MonoBehaviourEx
{
    /// <summary>
    /// 对象类型
    /// </summary>
    public EObject kind = EObject.Role;

    /// <summary>
    /// 角色状态
    /// </summary>
    protected ERoleState state = ERoleState.None;

    /// <summary>
    /// 表现层数据（动画、模型、名称、动作、受伤框等）
    /// </summary>
    public Appearance appearance;

    /// <summary>
    /// 技能列表
    /// </summary>
    public List<ushort> skills = new List<ushort>();

    /// <summary>
    /// 状态列表
    /// </summary>
    public HashSet<ushort> status = new HashSet<ushort>();

    //是否需要延迟显示
    public bool showApproach = false;

    /// <summary>
    /// 角色ID
    /// </summary>
    public uint roleId
    {
        // Returns 0 without an Appearance; the getters below use the same null-fallback pattern,
        // each with its own default.
        get { return this.appearance != null ? this.appearance.Id : 0; }
    }

    /// <summary>
    /// 是否是主角自己
    /// </summary>
    public bool isPlayer
    {
        // Reads Role.Inst.roleId on every call, so the result follows whichever role that global
        // instance holds at the time.
        get { return roleId == Role.Inst.roleId; }
    }

    /// <summary>
    /// 怪物ID
    /// </summary>
    public ushort npcId
    {
        get { return this.appearance != null ? this.appearance.npcId : (ushort) 0; }
    }

    /// <summary>
    /// 关联怪物ID
    /// </summary>
    public ushort npcStageId
    {
        get { return this.appearance != null ? this.appearance.npcStageId : (ushort)0; }
    }

    /// <summary>
    /// 植物ID
    /// </summary>
    public ushort plantId
    {
        get { return this.appearance != null ? this.appearance.plantId : (ushort) 0; }
    }

    /// <summary>
    /// 角色名称
    /// </summary>
    public string name
    {
        get { return this.appearance != null ? this.appearance.name : string.Empty; }
        set
        {
            // Unlike career, there is no equality check or early return here: OnNameChanged runs
            // on every assignment, even when no Appearance is attached.
            if (this.appearance != null)
            {
				this.appearance.name = value;
            }

            // 更新角色s头顶显示信息
            OnNameChanged();
        }
    }

    /// <summary>
    /// 所属者ID
    /// </summary>
    public uint ownerId
    {
        get { return this.appearance != null ? this.appearance.ownerId : 0; }
        set
        {
            if (this.appearance != null)
            {
                this.appearance.ownerId = value;
            }

            // Same as name: the hook fires on every assignment, with or without an Appearance.
            OnOwnerChanged();
        }
    }

    /// <summary>
    /// 是否是玩家拥有者
    /// </summary>
    public bool ownerIsPlayer
    {
        // Checking against 0 first means an unowned role (ownerId 0) never counts as player-owned,
        // whatever Role.Inst.roleId holds.
        get { return this.ownerId != 0 && this.ownerId == Role.Inst.roleId; }
    }

    /// <summary>
    /// 星级
    /// </summary>
    public byte star
    {
        get { return this.appearance != null ? this.appearance.star : (byte) 0; }
    }

    /// <summary>
    /// 失效（已销毁GameObject）
    /// </summary>
    public bool invalid
    {
        get { return this.appearance != null ? this.appearance.invalid : false; }
    }

	public EGender gender
	{
		// Without an Appearance, gender falls back to Girl, not to a "none" value as career does.
		get { return this.appearance != null ? this.appearance.gender : EGender.Girl; }
	}

    /// <summary>
    /// 职业
    /// </summary>
	public ECareer career
	{
		get { return this.appearance != null ? this.appearance.career : ECareer.None; }
		set
		{
			if (this.appearance == null)
			{
				return;
			}
			
			// Assigning the career the role already has changes nothing and does not refresh the
			// head display.
			if (this.appearance.career == value)
			{
				return;
			}
			
			this.appearance.career = value;
			
			// 更新角色s头顶显示信息
			this.OnNameChanged();
		}
	}

    /// <summary>
    /// 阵营
    /// </summary>
    public byte force
    {
        get { return this.appearance != null ? this.appearance.force : (byte)0; }
        set
        {
            if (this.appearance == null)
            {
                return;
            }

            // There is no equality check, so the minimap refresh runs on every assignment, even
            // when the value is the same.
            this.appearance.force = value;

            //UPDATE MINIMAP ROLE INFO
            var ui = UIs.GetUI<global::UIBattle>();
            // The Unity object test is false when the battle UI is not open, so the minimap is
            // only touched while it exists.
            if (ui)
            {
                ui.miniMapController.UpdateRole(this.roleId);
            }
        }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public ushort level
    {
        get { return this.appearance != null ? this.appearance.level : (ushort) 0; }
    }

    /// <summary>
    /// 血量百分比
    /// </summary>
    public float hpRate
    {
        get
        {
            if (this.appearance == null)
            {
                return 0;
            }
            else
            {
                // Example: currentHp 30 and maxHp 120 give 0.25. Any currentHp at or above maxHp
                // is reported as exactly 1.
                if (this.appearance.currentHp >= this.appearance.maxHp)
                {
                    return 1;
                }

                if (this.appearance.maxHp == 0)
                {
                    return 0;
                }

                // Dividing in double before narrowing keeps precision for large uint values.
                return (float) ((double) this.appearance.currentHp/(double) this.appearance.maxHp);
            }
        }
    }

    /// <summary>
    /// 当前血量
    /// </summary>
    public uint currentHp
    {
        get { return this.appearance != null ? this.appearance.currentHp : 0; }
        set
        {
            if (this.appearance == null)
            {
                return;
            }

            // An unchanged value returns early so OnHpChanged is not fired for no-op updates.
            if (this.appearance.currentHp == value)
            {
                return;
            }

            // The ratio is captured before the write, so OnHpChanged receives the previous
            // percentage and can compare it with the new hpRate.
            float oriHp = this.hpRate;

            this.appearance.currentHp = value;

            this.OnHpChanged(oriHp);
        }
    }

    /// <summary>
    /// 最大血量
    /// </summary>
    public uint maxHp
    {
        get { return this.appearance != null ? this.appearance.maxHp : 0; }
        set
        {
            if (this.appearance == null)
            {
                return;
            }

            if (this.appearance.maxHp == value)
            {
                return;
            }

            // Same order as currentHp: the old ratio is taken first, then the maximum is written
            // and the hook is called.
            float oriHp = this.hpRate;

            this.appearance.maxHp = value;

            this.OnHpChanged(oriHp);
        }
    }

    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed
    {
        // The stored value is scaled by 0.01, so a stored 500 reads as 5.0. Without an Appearance
        // the getter returns 5.
        get { return this.appearance != null ? this.appearance.moveSpeed * 0.01f : 5; }
        set
        {
            // The log line is written before the null check, so assignments are logged even when
            // no Appearance is attached.
            if (UIDebug.battleLog)
            {
                Debug.LogWarning("Role [" + this.roleId + "] Change Speed [" + value + "]");
            }

            if (this.appearance == null)
            {
                return;
            }

            this.appearance.moveSpeed = value;
            OnSpeedChanged();
        }
    }

	/// <summary>
	/// 公会名称
	/// </summary>
	public string guildName
	{
		get { return this.appearance != null ? this.appearance.guildName : string.Empty; }
		set
		{
			if (this.appearance == null)
            {
                return;
            }
			
			// An unchanged guild name skips both the write and OnGuildChanged.
			if (this.appearance.guildName == value)
            {
                return;
            }

			this.appearance.guildName = value;

			this.OnGuildChanged();
		}
	}

	/// <summary>
	/// 成就Id
	/// </summary>
	public ushort achievementId
	{
		get { return this.appearance != null ? this.appearance.achievementId : (ushort) 0; }
		set
		{
			if (this.appearance == null)
			{
				return;
			}

			if (this.appearance.achievementId == value)
			{
				return;
			}
			
			this.appearance.achievementId = value;

			this.OnAchievementChanged();
		}
	}

    /// <summary>
    /// 强化等级
    /// </summary>
    public byte enhanceLevel
    {
        get { return this.appearance != null ? this.appearance.enhanceLevel : (byte) 0; }
        set
        {
            if (appearance == null)
            {
                return;
            }

            // There is no equality check, so OnAppearanceChanged runs on every assignment.
            this.appearance.enhanceLevel = value;
            this.OnAppearanceChanged();
        }
    }

    /// <summary>
    /// 武器
    /// </summary>
    public ushort weaponId
    {
        set
        {
            if (this.appearance == null)
            {
                return;
            }

            // The current cash weapon id is passed back unchanged, so only the base weapon id
            // moves; cashWeaponId below mirrors this. Both are write-only.
            this.appearance.UpdateWeapon(value, this.appearance.cashWeaponId);

            this.OnAppearanceChanged();
        }
    }

    /// <summary>
    /// 武器
    /// </summary>
    public ushort cashWeaponId
    {
        set
        {
            if (this.appearance == null)
            {
                return;
            }

            this.appearance.UpdateWeapon(this.appearance.weaponId, value);

            this.OnAppearanceChanged();
        }
    }

    /// <summary>
    /// 武器动作类型
    /// </summary>
    public EWeapon weaponKind
    {
        get { return this.appearance != null ? this.appearance.weapon : EWeapon.None; }
    }

    /// <summary>
    /// 衣服
    /// </summary>
    public ushort clothes
    {
        set
        {
            if (this.appearance == null)
            {
                return;
            }

            // Clothes go through Appearance.UpdateClothes, then trigger the same appearance
            // refresh as weapons.
            this.appearance.UpdateClothes(value);

            this.OnAppearanceChanged();
        }
    }

    /// <summary>
    /// 是否死亡
    /// </summary>
    public bool isDead
    {
        // Dead is the only state checked; canMove and canUseSkill also consult this flag.
        get { return GUtil.In(this.state, ERoleState.Dead); }
    }

    /// <summary>
    /// 半径
    /// </summary>
    public float radius
    {
        get { return this.appearance != null ? this.appearance.radius : (float) 0; }
    }

    /// <summary>
    /// 动画ID
    /// </summary>
    public byte animatorId
    {
        get { return this.appearance != null ? this.appearance.animator : (byte) 0; }
    }

    /// <summary>
    /// 高度
    /// </summary>
    public float height
    {
        get { return this.appearance != null ? this.appearance.height : (float) 0; }
    }

    /// <summary>
    /// 是否是循环攻击
    /// </summary>
    public bool loopAttack
    {
        get
        {
            // Every state listed here also appears in attacking, so loopAttack implies attacking.
            return GUtil.In(this.state, ERoleState.FreezeLoopAttack, ERoleState.FreezeRemoteAttack, ERoleState.LoopAttack,
                            ERoleState.FreezeLoopAttack2);
        }
    }

    /// <summary>
    /// Movement is allowed in the None and LoopAttack states only, and never while dead.
    /// </summary>
    public bool canMove
    {
        get
        {
            if (!GUtil.In(this.state, ERoleState.None, ERoleState.LoopAttack))
            {
                return false;
            }

            if (this.isDead)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Stricter than canMove: skills need the None state, so a role in LoopAttack can move but not
    /// cast.
    /// </summary>
    public bool canUseSkill
    {
        get
        {
            if (!GUtil.In(this.state, ERoleState.None))
            {
                return false;
            }

            if (this.isDead)
            {
                return false;
            }

            return true;
        }
    }

    public bool serverLocked
    {
        get
        {
            // Includes Dead, scene change, revive and the knock and stun states; none of them is
            // in the set that canMove accepts.
            return GUtil.In(this.state, ERoleState.ReviveWake, ERoleState.Approach, ERoleState.ChangeScene,
                            ERoleState.Reviving, ERoleState.Dead, ERoleState.KnockBack, ERoleState.Dizzy,
                            ERoleState.KnockDownWake, ERoleState.KnockDown, ERoleState.KnockUp, ERoleState.Static);
        }
    }

    public bool attacking
    {
        get
        {
            return GUtil.In(this.state, ERoleState.Spell, ERoleState.StartAction, ERoleState.EndAction,
                            ERoleState.FreezeLoopAttack, ERoleState.FreezeRemoteAttack, ERoleState.LoopAttack,
                            ERoleState.FreezeLoopAttack2);
        }
    }

    public bool showInMiniMap
    {
        get
        {
            // Roles without an npcStageData entry for their npcStageId are always shown. Roles
            // with an entry are shown unless it sets hideInMiniMap.
            return !Data.Inst.npcStageData.ContainsKey(this.npcStageId) || !Data.Inst.npcStageData[npcStageId].hideInMiniMap;
        }
    }

    public bool showBlood
    {
        get
        {
            // Same lookup as showInMiniMap, but it reads the hideBlood flag to decide whether the
            // health bar appears.
            return !Data.Inst.npcStageData.ContainsKey(this.npcStageId) || !Data.Inst.npcStageData[npcStageId].hideBlood;
        }
    }

    /// <summary>
    /// 所属者ID刷新
    /// </summary>
    protected virtual void OnOwnerChanged()
    {
    }

    /// <summary>
    /// HP刷新
    /// </summary>
    protected virtual void OnHpChanged(float oriHp)
    {
    }

    /// <summary>
    /// 速度刷新
    /// </summary>
    protected virtual void OnSpeedChanged()
    {
    }

    /// <summary>
    /// 名称刷新
    /// </summary>
    protected virtual void OnNameChanged()
    {
    }

	/// <summary>
	/// 公会刷新
	/// </summary>
	protected virtual void OnGuildChanged()
    {
    }

	/// <summary>
	/// 成就刷新
	/// </summary>
	protected virtual void OnAchievementChanged()
    {
    }

    /// <summary>
    /// 装备 武器 衣服 等外表做了刷新
    /// </summary>
    protected virtual void OnAppearanceChanged()
    {
    }

    /// <summary>
    /// The base version only records statusId. Adding an id already in the set leaves it unchanged.
    /// </summary>
    public virtual void AddStatus(ushort statusId, uint ownerRoleId = 0, bool updateLook = true)
    {
        if (!this.status.Contains(statusId))
        {
            this.status.Add(statusId);
        }
    }

    /// <summary>
    /// Removing an id that is not present does nothing.
    /// </summary>
    public virtual void RemoveStatus(ushort statusId)
    {
        if (this.status.Contains(statusId))
        {
            this.status.Remove(statusId);
        }
    }

    public virtual void RemoveAllStatus()
    {
        // Clears the set directly without going through RemoveStatus, so an override of
        // RemoveStatus is not called for each id.
        this.status.Clear();
    }
}

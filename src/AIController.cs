using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Acts for the player's role and the roles the player owns (warriors). It keeps the cooldowns the
/// server starts (skills, backup warriors, the friend's help), sends the skill and support requests
/// that the battle screen's buttons ask for, and under auto battle chooses a target by itself:
/// the nearest role of another force within maxChaseDistance, which it walks up to and attacks with
/// the first ready skill. An owned role with nothing to fight follows its owner.
/// Requests: skill 7 1 (role id, skill id, target role id, target position), backup warrior 7 3
/// (slot, numbered as in the server's 7 103), friend's help 7 4.
/// </summary>
public class AIController : MonoBehaviourEx
{
    /// <summary>
    /// A cooldown that the server started: completeRate runs from 0 to 1 over its time.
    /// </summary>
    public class CastDelay
    {
        public float startTime;
        public float endTime;

        public CastDelay(float seconds)
        {
            startTime = Time.time;
            endTime = startTime + seconds;
        }

        public float completeRate
        {
            get
            {
                if (endTime <= startTime)
                {
                    return 1f;
                }
                return Mathf.Clamp01((Time.time - startTime) / (endTime - startTime));
            }
        }

        public bool isDone
        {
            get { return Time.time >= endTime; }
        }
    }

    /// <summary>
    /// Seconds between two decisions of the auto battle.
    /// </summary>
    const float AI_INTERVAL = 0.5f;
    /// <summary>
    /// Skill distances in the tables are in tenths of a unit.
    /// </summary>
    const float DISTANCE_UNIT = 0.1f;
    /// <summary>
    /// An owned role with nothing to fight walks back when farther than this from its owner.
    /// </summary>
    const float FOLLOW_DISTANCE = 4f;
    /// <summary>
    /// After a skill request no other is sent for this long, while the server's answer is on its
    /// way.
    /// </summary>
    const float REQUEST_INTERVAL = 0.3f;

    public RoleController self;
    public RoleController owner;
    public bool auto;
    public float maxChaseDistance = 18;
    /// <summary>
    /// Time of the next auto battle decision; zero decides on the next frame.
    /// </summary>
    public float updateAITime;
    /// <summary>
    /// A place the player asked to walk to while the role could not move; auto battle walks there
    /// first.
    /// </summary>
    public Vector3 targetPosition = Vector3.zero;
    public bool isTransformed;

    private RoleController target;
    private float nextRequestTime;
    private Dictionary<ushort, CastDelay> skillCDs = new Dictionary<ushort, CastDelay>();
    private Dictionary<byte, CastDelay> warriorCDs = new Dictionary<byte, CastDelay>();
    private CastDelay friendCD;

    private void Update()
    {
        if (!auto || !self)
        {
            return;
        }
        if (Time.time < updateAITime)
        {
            return;
        }
        updateAITime = Time.time + AI_INTERVAL;
        Think();
    }

    private void Think()
    {
        if (self.isDead || SquencerMgr.IsPlaying || Singleton<Stage>.Inst.state != EStageState.Normal || Singleton<Stage>.Inst.isWatching)
        {
            return;
        }

        if (targetPosition != Vector3.zero)
        {
            Vector3 distance = targetPosition - self.position;
            distance.y = 0;
            if (distance.sqrMagnitude < 1f)
            {
                targetPosition = Vector3.zero;
            }
            else
            {
                if (self.canMove)
                {
                    self.MoveToPosition(targetPosition, true, EMoveSender.AI);
                }
                return;
            }
        }

        if (!IsEnemy(target) || !InChaseRange(target))
        {
            target = FindTarget();
        }

        if (!target)
        {
            if (owner && (owner.position - self.position).sqrMagnitude > FOLLOW_DISTANCE * FOLLOW_DISTANCE && self.canMove)
            {
                self.MoveToPosition(owner.position, true, EMoveSender.AI);
            }
            return;
        }

        ushort skillId = ChooseSkill();
        if (skillId == 0)
        {
            return;
        }

        float range = GetSkillRange(skillId) + self.radius + target.radius;
        if ((target.position - self.position).sqrMagnitude > range * range)
        {
            if (self.canMove)
            {
                self.MoveToPosition(target.position, true, EMoveSender.AI);
            }
            return;
        }

        if (self.canUseSkill)
        {
            CastSkill(skillId, target);
        }
    }

    /// <summary>
    /// A living, shown role of another force.
    /// </summary>
    private bool IsEnemy(RoleController role)
    {
        return role && role != self && !role.isDead && role.gameObject.activeInHierarchy && role.force != self.force;
    }

    /// <summary>
    /// Within maxChaseDistance of the owner, or of the role itself when it has none.
    /// </summary>
    private bool InChaseRange(RoleController role)
    {
        Vector3 center = owner ? owner.position : self.position;
        return (role.position - center).sqrMagnitude <= maxChaseDistance * maxChaseDistance;
    }

    private RoleController FindTarget()
    {
        RoleController nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (RoleController role in Singleton<Stage>.Inst.roles.Values)
        {
            if (!IsEnemy(role) || !InChaseRange(role))
            {
                continue;
            }
            float distance = (role.position - self.position).sqrMagnitude;
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = role;
            }
        }
        return nearest;
    }

    /// <summary>
    /// The first ready skill among the role's skills after the basic attack, else the basic attack
    /// (skills[0]) when it is ready.
    /// </summary>
    private ushort ChooseSkill()
    {
        for (int i = 1; i < self.skills.Count; i++)
        {
            if (IsSkillReady(self.skills[i]))
            {
                return self.skills[i];
            }
        }
        if (self.skills.Count > 0 && IsSkillReady(self.skills[0]))
        {
            return self.skills[0];
        }
        return 0;
    }

    private bool IsSkillReady(ushort skillId)
    {
        if (skillId == 0 || !Singleton<Data>.Inst.skillData.ContainsKey(skillId))
        {
            return false;
        }
        CastDelay castDelay;
        return !skillCDs.TryGetValue(skillId, out castDelay) || castDelay.isDone;
    }

    private float GetSkillRange(ushort skillId)
    {
        SkillData skillData;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
        {
            return 0f;
        }
        return skillData.maxDistance * DISTANCE_UNIT;
    }

    private void CastSkill(ushort skillId, RoleController targetRole)
    {
        if (Time.time < nextRequestTime)
        {
            return;
        }
        nextRequestTime = Time.time + REQUEST_INTERVAL;

        Vector3 position;
        if (targetRole)
        {
            self.FaceTo(targetRole.position, true);
            position = targetRole.position;
        }
        else
        {
            position = self.position + self.transform.forward * GetSkillRange(skillId);
        }

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(self.roleId);
        ClientSocket.sendPacket.Add(skillId);
        ClientSocket.sendPacket.Add(targetRole ? targetRole.roleId : 0u);
        ClientSocket.sendPacket.Add(Vector3Util.ToHEVector3(position));
        // No waiting mask: the server answers only a skill that it lets start, and the stage's
        // shows wait while the mask is up.
        ClientSocket.Send(7, 1, ClientSocket.sendPacket, false);
    }

    /// <summary>
    /// The battle screen's attack (0) and skill (1 to 4) buttons: the skill in that place of the
    /// role's list, at the current target, or the nearest enemy in reach.
    /// </summary>
    public void UseHotKey(byte index)
    {
        if (!self || index >= self.skills.Count)
        {
            return;
        }
        ushort skillId = self.skills[index];
        if (!IsSkillReady(skillId) || !self.canUseSkill)
        {
            return;
        }
        if (!IsEnemy(target) || !InChaseRange(target))
        {
            target = FindTarget();
        }
        CastSkill(skillId, target);
    }

    /// <summary>
    /// Calls the backup warrior in place index (1 to 3, as the battle screen numbers them).
    /// </summary>
    public void UseBackupWarrior(byte index)
    {
        CastDelay castDelay = GetWarriorCD(index);
        if ((castDelay != null && !castDelay.isDone) || !self || self.isDead)
        {
            return;
        }
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(index + 2));
        // Answered by the warrior's cooldown (7 103), not by a 7 3: no waiting mask.
        ClientSocket.Send(7, 3, ClientSocket.sendPacket, false);
    }

    /// <summary>
    /// Calls the friend's help.
    /// </summary>
    public void UseFriendWarrior()
    {
        if ((friendCD != null && !friendCD.isDone) || !self || self.isDead)
        {
            return;
        }
        ClientSocket.Send(7, 4);
    }

    public void SetSkillCD(ushort skillId, uint milliseconds)
    {
        skillCDs[skillId] = new CastDelay(milliseconds * Consts.f_Millisecond2Second);
    }

    public void SetWarriorCD(byte index, uint milliseconds)
    {
        warriorCDs[index] = new CastDelay(milliseconds * Consts.f_Millisecond2Second);
    }

    public void SetFriendCD(uint milliseconds)
    {
        friendCD = new CastDelay(milliseconds * Consts.f_Millisecond2Second);
    }

    /// <summary>
    /// The skill's cooldown, or null when none was started.
    /// </summary>
    public CastDelay GetSkillCD(ushort skillId)
    {
        CastDelay castDelay;
        return skillCDs.TryGetValue(skillId, out castDelay) ? castDelay : null;
    }

    public CastDelay GetWarriorCD(byte index)
    {
        CastDelay castDelay;
        return warriorCDs.TryGetValue(index, out castDelay) ? castDelay : null;
    }

    public CastDelay GetFriendCD()
    {
        return friendCD;
    }

    /// <summary>
    /// Back to the start, for a pooled role going back to its pool.
    /// </summary>
    public void Clear()
    {
        auto = false;
        isTransformed = false;
        owner = null;
        target = null;
        targetPosition = Vector3.zero;
        updateAITime = 0;
        nextRequestTime = 0;
        skillCDs.Clear();
        warriorCDs.Clear();
        friendCD = null;
    }
}

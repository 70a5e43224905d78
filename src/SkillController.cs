/*
 * Moves a skill object toward a target and plays the skill's effects and sounds at start and
 * removal, all looked up by skillId in the shared skill data. Move chooses the path: with a live
 * target role, or for a DirArc1 skill, SetBezier builds a three-node curve that Update advances
 * each frame while following the role's chest; otherwise a linear DOTween move goes to a fixed
 * point. Initialization plays effects tagged Object attached to the transform; Finalization plays
 * those tagged ObjectEnd, then destroys the object.
 */
using UnityEngine;
using DG.Tweening;


public class SkillController : MonoBehaviourEx {

    public uint ownerId;
    public ushort skillId;

    private float moveSpeed;

    private float timeCount;
    private float requireTime;
    private RoleController targetRole;
    private Tweener tweener;
    private bool bezierInit = false;
    private Bezier bezier = new Bezier();

    void Update() {

        // A non-positive speed stops curve movement; the tween path needs no per-frame work here.
        if( bezierInit == false) {
            return;
        }

        if (moveSpeed <= 0) {
            return;
        }

        if( targetRole != null ) {
            //保证目标的位置在胸口
            bezier.endNode = targetRole.position + Vector3.up * targetRole.height * 0.5f;
        }

       // Progress is elapsed time over the straight-line travel time; with distance 10 and speed 5
       // the parameter reaches 0.5 after one second.
       transform.position = bezier.PointOnBezier(timeCount / requireTime);
       transform.LookAt(bezier.endNode);
       timeCount += Time.deltaTime;

    }

    public void Move(float moveSpeed, uint targetRoleId, Vector3 targetPosition) {

        SkillData data;
        if (!Singleton<Data>.Inst.skillData.TryGetValue( skillId, out data )) {
            return;
        }

        // A zero speed returns before any state changes, keeping the previous motion.
        if (moveSpeed == 0) {
            return;
        }

        this.moveSpeed = moveSpeed;

        // Ids not on the stage leave only the fixed targetPosition to aim at.
        if (Singleton<Stage>.Inst.roles.ContainsKey(targetRoleId)) {
            targetRole = Singleton<Stage>.Inst.roles[ targetRoleId ];
        }
        else {
            targetRole = null;
        }


        if (targetRole == null) {
            switch (data.kind) {
                case ESkillKind.DirArc1:
                    SetBezier(targetPosition, moveSpeed, data);
                    break;

                default:

                    // The earlier tween is killed so two tweens never drive the transform at once.
                    if (tweener != null) {
                        tweener.Kill(false);
                    }

                    // Distance over speed keeps the pace constant: 20 units at speed 10 take 2
                    // seconds.
                    float duration = (targetPosition - transform.position).magnitude / moveSpeed;
                    tweener = transform.DOMove(targetPosition, duration);
                    tweener.SetEase(Ease.Linear);

                    transform.LookAt(targetPosition);
                    break;

            }
        } 
        else {
            SetBezier( targetPosition, moveSpeed, data );
        }

    }

    private void SetBezier(Vector3 targetPosition, float moveSpeed, SkillData data) {

        float distance = Vector3.Distance(transform.position, targetPosition);
        requireTime = distance / moveSpeed;


        bezier.startNode = transform.position;
        bezier.endNode = targetPosition;

        Vector3 curveOffset = new Vector3(data.curveX, data.curveY, 0);
        float curvePercent = data.curvePercent;
        // Facing the target first makes the offset below read in that frame, curveX sideways and
        // curveY up.
        transform.LookAt(targetPosition);
        Vector3 hitPointOffsetInWorld = transform.localToWorldMatrix.MultiplyPoint3x4(curveOffset) - transform.position;
        // The offset keeps its direction but is capped at half the distance; with distance 6, an
        // offset of length 5 becomes 3.
        hitPointOffsetInWorld = hitPointOffsetInWorld.normalized * Mathf.Min(hitPointOffsetInWorld.magnitude, distance / 2);


        bezier.middleNode = bezier.CouculateMiddle(hitPointOffsetInWorld, curvePercent);
        // Set last, so Update moves the object only once all three nodes exist.
        bezierInit = true;
    }

    public void Initialization() {

        SkillData data;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(skillId, out data)) {
            return;
        }

        for (int i = 0; i < data.effects.Length; i++) {

            if (data.effects[i].timing != ESkillEffectTiming.Object) {
                continue;
            }

            if (Singleton<Setting>.Inst.effectEnable) {
                // With effects disabled in settings, a fixed particle id is played instead of the
                // skill's own.
                Effect.Play(data.effects[i].particleId, true, transform, Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, ownerId);
            }
            else {
                Effect.Play((ushort)50000, true, transform, Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, ownerId);
            }
            Audio.PlaySound(data.effects[i].soundId, transform);
        }

    }

    public void Finalization() {

        SkillData data;
        if (Singleton<Data>.Inst.skillData.TryGetValue(skillId, out data)) {
            for (int i = 0; i < data.effects.Length; i++) {

                if (data.effects[i].timing != ESkillEffectTiming.ObjectEnd) {
                    continue;
                }

                if (Singleton<Setting>.Inst.effectEnable) {
                    // End effects get the current position rather than the transform, since the
                    // object is destroyed at the end of this method.
                    Effect.Play(data.effects[i].particleId, false, 0, transform.position, Vector3.zero, 1, 1, 0, 0, null, ownerId);
                }
                else {
                    Effect.Play((ushort)50000, false, 0, transform.position, Vector3.zero, 1, 1, 0, 0, null, ownerId);
                }

                Audio.PlaySound(data.effects[i].soundId, null);
            }
        }
        //技能销毁
        Destroy( gameObject );
    }

}

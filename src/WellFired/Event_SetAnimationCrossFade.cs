/*
 * A uSequencer event that, on firing, jumps the affected object's animator straight to the state
 * named by triggerName, using CrossFade with zero transition time. The Animator is taken from the
 * object's ModelController on first use. Firing exactly at the sequence end does nothing, and
 * there is no per-frame work or undo.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("Custom/Animator/Event_SetAnimationCrossFade")]
    [USequencerEventHideDuration]
    [USequencerFriendlyName("Event_SetAnimationCrossFade")]
    class Event_SetAnimationCrossFade : USEventBase
    {
        /// <summary>
        /// Member names are hashed as state names through ToString and Animator.StringToHash, so
        /// renaming a member changes which state is targeted.
        /// </summary>
        public enum MyAnimatorState
        {
            Move,
            Dizzy,
            Hit,
            Rush,
            DownHit,
            Down,
            DownWake,
            Idle,
            KnockDown,
            Dead,
            KnockBack,
            Back,
            Attack,
            Approach,
            Jump,
            Jumping,
            Falling,
            Grounded,
            FJump,
            Sic
        }

        public MyAnimatorState triggerName;

        private int hash;
        private Animator modelAnimator;

        private string GetTriggerString()
        {
            return triggerName.ToString();
        }

        private void Init()
        {
            ModelController modelController = AffectedObject.GetComponent<ModelController>();
            if (!modelController)
            {
                return;
            }
            modelAnimator = modelController.animator;
        }
        
        public override void FireEvent()
        {
            if (!modelAnimator)
            {
                Init();
            }
            if (!modelAnimator)
            {
                D.LogWarning("Affected Object has no Animator component, for uSequencer Event", this);
                return;
            }

            if (Sequence.RunningTime == Sequence.Duration)
            {
                return;
            }

            hash = Animator.StringToHash(GetTriggerString());

            modelAnimator.CrossFade(hash, 0f);
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }
}

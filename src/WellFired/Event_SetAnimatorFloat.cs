/*
 * A uSequencer event that sets one animator float, chosen by floatKind, to Value when fired, first
 * saving the animator's current value. StopEvent and UndoEvent restore the saved value once per
 * firing. The Animator comes from the affected object's ModelController, looked up on first fire,
 * and firing exactly at the sequence end does nothing.
 */
using UnityEngine;

namespace WellFired
{
	[USequencerEvent("Custom/Animator/Event_SetAnimatorFloat")]
	[USequencerEventHideDuration]
	[USequencerFriendlyName("Event_SetAnimatorFloat")]
	public class Event_SetAnimatorFloat : USEventBase
	{
		private Animator modelAnimator;

		public enum AnimatorFloat
		{
			Battle,
			Gender,
			Weapon,
			Speed,
			AttackId
		}

		public float Value;
		public AnimatorFloat floatKind = AnimatorFloat.Battle;

		private bool fired;
		private float prevValue;
		private int hash;

		private void Start()
		{
			FireOnSkip = true;
			fired = false;
		}

		/// <summary>
		/// Maps floatKind to its Consts hash; a value outside the enum falls back to the Speed
		/// hash.
		/// </summary>
		private int GetFloatHash()
		{
			switch (floatKind)
			{
				case AnimatorFloat.AttackId:
					return Consts.Animator_Float_AttackId;
				case AnimatorFloat.Battle:
					return Consts.Animator_Float_Battle;
				case AnimatorFloat.Gender:
					return Consts.Animator_Float_Gender;
				case AnimatorFloat.Speed:
					return Consts.Animator_Float_Speed;
				case AnimatorFloat.Weapon:
					return Consts.Animator_Float_Weapon;
			}
			return Consts.Animator_Float_Speed;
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
			
			fired = true;

			hash = GetFloatHash();
			prevValue = modelAnimator.GetFloat(hash);

			modelAnimator.SetFloat(hash, Value);
		}

		public override void ProcessEvent(float runningTime)
		{
		}

		public override void StopEvent()
		{
			ResetValue();
		}

		public override void UndoEvent()
		{
			ResetValue();
		}

		/// <summary>
		/// Clears fired before restoring, so only the first Stop or Undo after a firing writes
		/// prevValue back.
		/// </summary>
		private void ResetValue()
		{
			if (!modelAnimator)
			{
				return;
			}

			if (!fired)
			{
				return;
			}

			fired = false;

			modelAnimator.SetFloat(hash,prevValue);
		}
	}
}

/*
 * A uSequencer event that sets one animator parameter chosen by triggerName: trigger parameters
 * get SetTrigger, and boolean ones are set to value. Before setting a boolean it records the
 * animator's previous value, and StopEvent or UndoEvent write that value back once per firing;
 * triggers are not undone. The Animator comes from the affected object's ModelController, found on
 * first fire.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
	[USequencerEvent("Custom/Animator/Event_AnimatorBool")]
	[USequencerEventHideDuration]
	[USequencerFriendlyName("Event_AnimatorBool")]
	class Event_SetAnimatorBool : USEventBase
	{
		/// <summary>
		/// Each member maps to a Consts hash and a parameter type in GetTriggerString; the enum
		/// names themselves are not hashed.
		/// </summary>
		public enum AnimatorTrigger
		{
			Approach,
			Attack,
			Hit,
			Dead,
			KnockBack,
			KnockDown,
			Back,
			Down,
			Dizzy,
			Break,
			LoopAttack,
			Grounded,
			Jump,
			Fall,
			FJmup,
			Sic
		}

		/// <summary>
		/// None comes only from GetTriggerString's default branch, and FireEvent handles it on the
		/// boolean path.
		/// </summary>
		public enum ValueType
		{
			None,
			Trigger,
			Boolean,
		}
		
		public AnimatorTrigger triggerName;
		public bool value = true;
		
		private int hash;
		private ValueType type;
		
		private bool preValue;
		private bool fired;

		private Animator modelAnimator;

		private void Start()
		{
			preValue = false;
			fired = false;
		}

		/// <summary>
		/// Returns the parameter hash and whether it is a trigger or a boolean. A member with no
		/// case gives hash 0 and type None, so each new enum member needs a case here.
		/// </summary>
		private KeyValuePair<int,ValueType> GetTriggerString()
		{
			int hash = 0;
			ValueType type = ValueType.None;
			switch (triggerName)
			{
				case AnimatorTrigger.Approach:
					hash = Consts.Animator_Trigger_Approach;
					type = ValueType.Trigger;
					break;
				case AnimatorTrigger.Attack:
					hash = Consts.Animator_Trigger_Attack;
					type = ValueType.Trigger;
					break;
				case AnimatorTrigger.Dead:
					hash = Consts.Animator_Trigger_Dead;
					type = ValueType.Trigger;
					break;
				case AnimatorTrigger.Back:
					hash = Consts.Animator_Boolean_Back;
					type = ValueType.Boolean;
					break;
				case AnimatorTrigger.Down:
					hash = Consts.Animator_Boolean_Down;
					type = ValueType.Boolean;
					break;
				case AnimatorTrigger.Hit:
					hash = Consts.Animator_Trigger_Hit;
					type = ValueType.Trigger;
					break;
				case AnimatorTrigger.KnockBack:
					hash = Consts.Animator_Trigger_KnockBack;
					type = ValueType.Trigger;
					break;
				case AnimatorTrigger.KnockDown:
					hash = Consts.Animator_Trigger_KnockDown;
					type = ValueType.Trigger;
					break;
				case AnimatorTrigger.Dizzy:
					hash = Consts.Animator_Boolean_Dizzy;
					type = ValueType.Boolean;
					break;
				case AnimatorTrigger.Break:
					hash = Consts.Animator_Trigger_Break;
					type = ValueType.Trigger;
					break;
				case AnimatorTrigger.LoopAttack:
					hash = Consts.Animator_Boolean_LoopAttack;
					type = ValueType.Boolean;
					break;
				case AnimatorTrigger.Grounded:
					hash = Consts.Animator_Boolean_Grounded;
					type = ValueType.Boolean;
					break;
			case AnimatorTrigger.Jump:
				hash = Consts.Animator_Trigger_Jump;
				type = ValueType.Trigger;
					break;
			case AnimatorTrigger.Fall:
				hash = Consts.Animator_Boolean_Fall;
				type = ValueType.Boolean;
					break;
			case AnimatorTrigger.FJmup:
				hash = Consts.Animator_Boolean_FJump;
				type = ValueType.Boolean;
					break;
			case AnimatorTrigger.Sic:
				hash = Consts.Animator_Boolean_Sic;
				type = ValueType.Boolean;
					break;
	        default:
				break;
			}

			return new KeyValuePair<int, ValueType>(hash,type);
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

			// Set before the type is known; ResetValue acts on it only for non-trigger parameters.
			fired = true;

			KeyValuePair<int, ValueType> kvPair = GetTriggerString();

			hash = kvPair.Key;
			type = kvPair.Value;

			if (type == ValueType.Trigger)
			{
				modelAnimator.SetTrigger(hash);
			}
			else
			{
				// The previous value is read before writing so that ResetValue can restore it.
				preValue = modelAnimator.GetBool(hash);
				modelAnimator.SetBool(hash, value);
			}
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
		/// Restores the boolean only if this event fired and the parameter is not a trigger, then
		/// clears fired so a second Stop or Undo does nothing.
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

			if (type == ValueType.Trigger)
			{
				return;
			}

			modelAnimator.SetBool(hash, preValue);
			fired = false;
		}
	}
}

/*
 * A uSequencer event that sets the animator integer named by valueName to Value. It does so when
 * fired and on every ProcessEvent call with a non-negative running time, so the value is reapplied
 * while the sequence runs. The value held before the event is kept in prevValue and written back
 * by UndoEvent, which StopEvent also calls. An empty valueName logs a warning and changes nothing.
 */
using UnityEngine;

namespace WellFired
{
	[USequencerEvent("Custom/Animator/Event_SetAnimatorInteger")]
	[USequencerEventHideDuration]
	[USequencerFriendlyName("Event_SetAnimatorInteger")]
	public class Event_SetAnimatorInteger : USEventBase
	{
		
		public int Value;
		public string valueName = string.Empty;

		private Animator modelAnimator;
		
		private int prevValue;

		private int hash;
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

			if (valueName.Length == 0)
			{
				D.LogWarning("Invalid name passed to the uSequencer Event Set Float", this);
				return;
			}
			
			hash = Animator.StringToHash(valueName);
			prevValue = modelAnimator.GetInteger(hash);
	        modelAnimator.SetInteger(hash, Value);
		}

		public override void ProcessEvent(float runningTime)
		{
			if (runningTime < 0)
			{
				return;
			}

			if (!modelAnimator)
			{
				Init();
			}

			if(!modelAnimator)
			{
				return;
	        }

			if (valueName.Length == 0)
			{
				D.LogWarning("Invalid name passed to the uSequencer Event Set Float", this);
				return;
			}
			
			hash = Animator.StringToHash(valueName);
			// prevValue is only taken while the animator does not yet hold Value, so undo
			// restores the value from before the event.
			if (modelAnimator.GetInteger(hash) != Value)
			{
				prevValue = modelAnimator.GetInteger(hash);
			}
	        modelAnimator.SetInteger(hash, Value);
		}

		public override void StopEvent()
		{
			UndoEvent();
		}

		/// <summary>
		/// Restores prevValue under the hash from the last fire or process call; with no animator
		/// or an empty name it does nothing.
		/// </summary>
		public override void UndoEvent()
		{
			if (!modelAnimator)
			{
				return;
			}

			if (valueName.Length == 0)
			{
				return;
			}

			modelAnimator.SetInteger(hash,prevValue);
		}
	}
}

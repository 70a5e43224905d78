/*
 * Sets the speed of the Animator held by the affected object's ModelController. FireEvent saves
 * the previous speed first. UndoEvent and StopEvent put it back. The Animator is found lazily
 * through Init and then cached.
 */
using UnityEngine;

namespace WellFired
{
	[USequencerFriendlyName("Event_SetAnimatorPlaybackSpeed")]
	[USequencerEvent("Custom/Animator/Event_SetAnimatorPlaybackSpeed")]
	[USequencerEventHideDuration]
	public class Event_SetAnimatorPlaybackSpeed : USEventBase
	{
		public float playbackSpeed=1;
		
		private float prevPlaybackSpeed;
		private bool hasFired;
		private Animator modelAnimator;
		
		private void Init(){
			ModelController controller = AffectedObject.GetComponent<ModelController>();
			if(controller == null)
				return;
			modelAnimator = controller.animator;
		}
		
		public override void FireEvent()
		{
			if(modelAnimator == null)
				Init();
			// If there is still no Animator after Init, the event only logs a warning and changes
			// nothing.
			if(modelAnimator == null){
				D.LogWarning("Affected Object has no Animator component, for uSequencer Event",this);
				return;
			}
			
			prevPlaybackSpeed = modelAnimator.speed;
			modelAnimator.speed = playbackSpeed;
			hasFired = true;
		}
		
		public override void ProcessEvent (float runningTime)
		{
		}
		
		public override void StopEvent ()
		{
			UndoEvent();
		}
		
		public override void UndoEvent ()
		{
			if(modelAnimator == null)
				Init();
			if(modelAnimator == null){
				D.LogWarning("Affected Object has no Animator component, for uSequencer Event",this);
				return;
			}
			// Without an earlier fire there is no saved speed, so nothing is restored. Clearing
			// hasFired means a second undo does nothing.
			if(!hasFired)
				return;
			modelAnimator.speed = prevPlaybackSpeed;
			hasFired = false;
		}
	}
}

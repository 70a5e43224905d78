/*
 * A sequencer event that blends into a named legacy clip. FireEvent sets that clip's state to play
 * once on layer 1 and calls TriggerDelegate. Each ProcessEvent calls CrossFade toward it, with no
 * sampling, so scrubbing the timeline does not pose the object. Duration is taken from the clip
 * length only while it is still negative.
 */
using UnityEngine;
using System;

namespace WellFired
{
	[USequencerFriendlyName("Event_BlendAnimationNoScrub")]
	[USequencerEventHideDuration]
	[USequencerEvent("Custom/Animation/Event_BlendAnimationNoScrub")]
	public class Event_BlendAnimationNoScrub : USEventBase
	{
		public string blendedAnimation;
		
		public Action TriggerDelegate;
		public Action EndDelegate;

		public void Update()
		{
			if(Application.isPlaying)
				return;
			DurationUpdate();
		}

		private void OnEnable(){
			DurationUpdate();
		}

		private void DurationUpdate()
		{
			// A negative Duration counts as unset. Once a value is stored, later clip changes do
			// not update it.
			if(Duration < 0){
				var anim = AffectedObject.GetComponent<Animation>();
				if(anim == null) return;
				var ac = anim.GetClip(blendedAnimation);
				if(ac)
					Duration = ac.length;
			}
		}
		
		public override void FireEvent()
		{
			Animation anim = AffectedObject.GetComponent<Animation>();
			if(anim == null)
			{
				D.Log("Attempting to play an animation on a GameObject without an Animation Component from USPlayAnimEvent.FireEvent");
				return;
			}

			AnimationState animationState = anim[blendedAnimation];
			if(animationState != null)
			{
				animationState.wrapMode = WrapMode.Once;
				// Layer 1 lets this clip blend over clips on layer 0.
				animationState.layer = 1;
			}

			if(TriggerDelegate != null)
				TriggerDelegate();
		}

		public override void EndEvent ()
		{
			if(EndDelegate != null)
				EndDelegate();
		}

		public override void ProcessEvent (float deltaTime)
		{
			Animation anim = AffectedObject.GetComponent<Animation>();
			if(anim == null)
				return;
			// CrossFade is called every frame of the event, so the blend keeps heading toward this
			// clip.
			anim.CrossFade(blendedAnimation);
		}
		
		public override void StopEvent ()
		{
			if(AffectedObject == null)
				return;
			var anim = AffectedObject.GetComponent<Animation>();
			if(anim != null){
				anim.Stop();
			}
		}
	}
}

/*
 * A sequencer event that plays a named legacy Animation clip at playbackSpeed with a chosen wrap
 * mode, and calls TriggerDelegate on fire and EndDelegate on end. Duration is LoopTime for Loop or
 * PingPong wrap, otherwise the clip length divided by playbackSpeed. It is refreshed on OnEnable
 * and every editor frame outside play mode. ProcessEvent samples the clip at a given time for
 * scrubbing. Stopping the animation only happens in StopEvent, not EndEvent.
 */
using UnityEngine;
using System;

namespace WellFired
{
	[USequencerEventHideDuration]
	[USequencerFriendlyName("Event_AnimationPlay (Legacy)")]
	[USequencerEvent("Custom/Animation/Event_AnimationPlay")]
	public class Event_AnimationPlay : USEventBase
	{
		public float playbackSpeed = 1;
		public string animationClip;
		public float LoopTime = 1;
		public WrapMode wrapMode;

		public Action TriggerDelegate;
		public Action EndDelegate;

		
		private void Update()
		{
			if(Application.isPlaying)
				return;
			UpdateDuration();
		}

		private void OnEnable()
		{
			UpdateDuration();
		}

		private void UpdateDuration()
		{
			if(wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong){
				Duration = LoopTime;
			}else if(animationClip != string.Empty){
				// This reads the clip through the animation shortcut of AffectedObject, with no
				// check that an Animation component exists.
				AnimationClip theAnimationClip = AffectedObject.animation.GetClip(animationClip);
				if(theAnimationClip)
				{
					// For example, a 3-second clip at playbackSpeed 1.5 gives a Duration of 2.
					Duration = theAnimationClip.length / playbackSpeed;
				}
			}
		}
		
		public override void FireEvent()
		{
			if(animationClip == string.Empty)
			{
				D.Log("Attempting to play an animation on a GameObject but you haven't given the event an animation clip from USPlayAnimEvent::FireEvent");
				return;
			}
			
			Animation animationToPlay = AffectedObject.GetComponent<Animation>();
			if(animationToPlay == null)
			{
				D.Log("Attempting to play an animation on a GameObject without an Animation Component from USPlayAnimEvent.FireEvent");
				return;
			}
			
			animationToPlay.wrapMode = wrapMode;
			// Unlike the advanced variant, this always uses Play, with no cross-fade and no
			// weight, layer or blend settings.
			animationToPlay.Play(animationClip);
			
			AnimationState animationState = animationToPlay[animationClip];
			if(animationState == null){
				return;
			}
			animationState.speed = playbackSpeed;
			
			if(TriggerDelegate != null)
				TriggerDelegate();
		}
		
		public override void EndEvent (){
			if(EndDelegate != null)
				EndDelegate();
		}
		
		public override void ProcessEvent (float deltaTime)
		{
			Animation animationToPlay = AffectedObject.GetComponent<Animation>();
			if(animationClip == string.Empty){
				return;
			}
			if(animationToPlay == null)
			{
				Debug.LogError("Trying to play an animation : " + animationClip + " but : " + AffectedObject + " doesn't have an animation component, we will add one, this time, though you should add it manually");
				animationToPlay = AffectedObject.AddComponent<Animation>();
			}
			
			if(animationToPlay[animationClip] == null){
				Debug.LogError("Trying to play an animation : " + animationClip + " but it isn't in the animation list.");
				return;
			}
			AnimationState animationState = animationToPlay[animationClip];
			
			// Play is only called when the clip is not already playing, so the wrap mode is
			// applied once per start.
			if(!animationToPlay.IsPlaying(animationClip)){
				animationToPlay.wrapMode = wrapMode;
				animationToPlay.Play(animationClip);
			}
			
			animationState.speed = playbackSpeed;
			
			// The argument is used as the clip's absolute time. For example, 0.5 at playbackSpeed
			// 2 samples the clip at 1 second.
			animationState.time = deltaTime*playbackSpeed;
			animationState.enabled = true;
			animationToPlay.Sample();
			// The state is disabled again after sampling, so the pose stays but the clip does not
			// advance on its own between calls.
			animationState.enabled = false;
		}

		/// <summary>
		/// Every clip on the Animation component is stopped, not only this one.
		/// </summary>
		public override void StopEvent (){
			if(AffectedObject == null)
				return;
			var anim = AffectedObject.GetComponent<Animation>();
			if(anim != null){
				anim.Stop();
			}
		}
	}
}

/*
 * A sequencer event that plays a named legacy Animation clip on the affected object, with set
 * speed, weight, layer, blend mode and wrap mode, and optionally cross-fades into it. Duration is
 * LoopTime for Loop or PingPong wrap, otherwise the clip length divided by playbackSpeed. Start
 * computes it, and it is recomputed every editor frame outside play mode. FireEvent starts the
 * clip and calls TriggerDelegate. ProcessEvent poses the object at a given time so the timeline
 * can be scrubbed. EndEvent stops the Animation component and calls EndDelegate.
 */
using UnityEngine;
using System;

namespace WellFired
{
	[USequencerFriendlyName("Event_AdvancedAniPlay")]
	[USequencerEvent("Custom/Animation/Event_AdvancedAniPlay")]
	[USequencerEventHideDuration]
	public class Event_AdvancedAniPlay : USEventBase
	{
		public float playbackSpeed = 1;
		public string animationClip;
		public float animationWeight = 1;
		public int animationLayer = 1;
		public AnimationBlendMode blendMode;
		public WrapMode wrapMode;
		public bool crossFadeAnimation = false;
		public float LoopTime = 1;

		public Action TriggerDelegate;
		public Action EndDelegate;

		public void Update()
		{
			// In play mode Duration is only set once, in Start.
			if(Application.isPlaying)
				return;
			DurationUpdate();
		}
		void Start(){
			DurationUpdate();
		}
		private void DurationUpdate()
		{
			if(AffectedObject == null)
				return;
			var anim = AffectedObject.GetComponent<Animation>();
			if(wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong){
				Duration = LoopTime;
			}else if(animationClip != string.Empty){
				if(anim == null) return;
				AnimationClip theAnimationClip = anim.GetClip(animationClip);
				if(theAnimationClip)
				{
					// For example, a 2-second clip at playbackSpeed 0.5 gives a Duration of 4.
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
			if(crossFadeAnimation)
			{
				animationToPlay.CrossFade(animationClip);
			}
			else
			{
				animationToPlay.Play(animationClip);
			}
			
			// The state is read after Play. If it is missing, the settings are skipped and
			// TriggerDelegate is not called.
			AnimationState animationState = animationToPlay[animationClip];
			if(animationState == null)
			{
				D.Log("There is no AnimationClip named:"+animationClip+" in the Animatior");
				return;
			}
			
			animationState.enabled = true;
			animationState.weight = animationWeight;
			animationState.blendMode = blendMode;
			animationState.layer = animationLayer;
			animationState.speed = playbackSpeed;
			
			if(TriggerDelegate != null)
				TriggerDelegate();
		}
		
		public override void ProcessEvent (float deltaTime)
		{
			if(animationClip == string.Empty){
				return;
			}

			Animation animationToPlay = AffectedObject.GetComponent<Animation>();
			if(animationToPlay == null)
			{
				Debug.LogError("Trying to play an animation : " + animationClip + " but : " + AffectedObject + " doesn't have an animation component, we will add one, this time, though you should add it manually");
				// With no component present, an Animation component is added on the spot rather
				// than giving up.
				animationToPlay = AffectedObject.AddComponent<Animation>();
			}
			
			if(animationToPlay[animationClip] == null)
			{
				Debug.LogError("Trying to play an animation : " + animationClip + " but it isn't in the animation list.");
				return;
			}

			AnimationState animationState = animationToPlay[animationClip];
			
			// Play or CrossFade is only called when the clip is not already playing, so repeated
			// calls do not restart the fade.
			if(!animationToPlay.IsPlaying(animationClip))
			{
				animationToPlay.wrapMode = wrapMode;
				if(crossFadeAnimation)
				{
					animationToPlay.CrossFade(animationClip);
				}
				else
				{
					animationToPlay.Play(animationClip);
				}
			}
			
			
			animationState.weight = animationWeight;
			animationState.blendMode = blendMode;
			animationState.layer = animationLayer;
			animationState.speed = playbackSpeed;
			// The argument is used as the clip's absolute time scaled by speed. For example, 1.5
			// at playbackSpeed 2 samples the clip at 3 seconds.
			animationState.time = deltaTime*playbackSpeed;
			animationState.enabled = true;
			// Sample applies the pose at the state's time right away, without waiting for the
			// animation system's own update.
			animationToPlay.Sample();
		}
		
		public override void StopEvent ()
		{
			if(AffectedObject == null)
				return;
			var anim = AffectedObject.GetComponent<Animation>();
			if(anim != null){
				// Stop halts every clip on the Animation component, not only this event's clip.
				anim.Stop();
			}
		}
		
		public override void EndEvent (){
			StopEvent();

			if(EndDelegate != null)
				EndDelegate();
		}
	}
}

/*
 * Plays an audio clip, looked up by numeric id, through the affected object's AudioSource, adding
 * one if it is missing. FireEvent restarts the clip from 0 and mutes it according to the sound
 * setting. It only plays while the sequence is playing. ProcessEvent seeks and starts playback
 * when the source is stopped. EndEvent and UndoEvent stop the source.
 */
using UnityEngine;

namespace WellFired
{
	[USequencerEvent("Custom/Audio/Event_PlayAudio")]
	[USequencerEventHideDuration]
	[USequencerFriendlyName("Event_PlayAudio")]
	public class Event_PlayAudio : USEventBase {
		public int id = 0;
		public bool loop = false;
		public float time = 1;
		private AudioClip audioClip = null;
		
		public void Update() {
			// The clip is reloaded when an id is set but no clip is loaded, or when the clip's
			// name differs from the id as five digits. For example, id 42 expects "00042".
			if((audioClip == null && id > 0) || (audioClip != null && !audioClip.name.Equals(id.ToString("00000"))))
				audioClip = Audio.GetClip((ushort)id);

			// A one-shot clip lasts its own length. A looping clip lasts for time.
			if(!loop && audioClip != null)
				Duration = audioClip.length;
			else if(loop && audioClip != null)
				Duration = time;
		}
		
		public override void FireEvent() {
			AudioSource audio = AffectedObject.GetComponent<AudioSource>();
			if(audio == null) {
				audio = AffectedObject.AddComponent<AudioSource>();
				audio.playOnAwake = false;
			}
			
			if(audio.clip != audioClip)
				audio.clip = audioClip;
			
			audio.time = 0;
			audio.loop = loop;
			
			audio.volume = 1;

			audio.mute = !Setting.Inst.soundEnable;

			if(Sequence.IsPlaying)
				audio.Play();
		}
		
		public override void ProcessEvent (float deltaTime) {
			AudioSource audio = AffectedObject.GetComponent<AudioSource>();
			if(audio == null) {
				audio = AffectedObject.AddComponent<AudioSource>();
				audio.playOnAwake = false;
			}
			
			if((audio.clip != audioClip))
				audio.clip = audioClip;
			
			// Once playing, the source is left alone, so later calls do not re-seek it.
			if(audio.isPlaying) return;
			
			// The argument is used as the playback position in seconds.
			audio.time = deltaTime;
			
			if(Sequence.IsPlaying && !audio.isPlaying)
				audio.Play();
		}
		
		public override void EndEvent () {
			UndoEvent();
		}
		
		public override void UndoEvent () {
			if(AffectedObject == null)
				return;
			AudioSource audio = AffectedObject.GetComponent<AudioSource>();
			
			if(audio != null) {
				audio.Stop();
			}
		}
	}
}

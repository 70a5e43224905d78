/*
 * Switches the background music to id when fired and remembers which music was playing. EndEvent
 * restores that previous music. PauseEvent stops id and ResumeEvent plays it again.
 */
using UnityEngine;

namespace WellFired
{
	[USequencerEvent("Custom/Audio/Event_PlayBGM")]
	[USequencerFriendlyName("Event_PlayBGM")]
	public class Event_PlayBGM : USEventBase {
		public int id = 0;
		private int preMusicID;		
		void Start() {
			// A negative Duration counts as unset and defaults to 1 second.
			if(Duration < 0)
				Duration = 1;
		}
		
		public override void FireEvent() {
			preMusicID = Audio.currentMusic != null ? Audio.currentMusic.audioId : 0;
			Audio.PlayMusic((ushort)id);
		}
				
		public override void ProcessEvent (float deltaTime) {
		}
		
		public override void ResumeEvent()
		{
			Audio.PlayMusic((ushort)id);
		}
		
		public override void PauseEvent ()
		{
			Audio.StopMusic((ushort)id);
		}
		
		public override void EndEvent () {
			// A value of 0 means no music was playing at fire time, so nothing is restored.
			if(preMusicID == 0)
				return;
			Audio.PlayMusic((ushort)preMusicID);
		}
	}
}

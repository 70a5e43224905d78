/*
 * A sequencer event that shows a dialog. Firing either advances an already visible UIDialog or
 * opens one for dialogNo. It then records itself as SquencerMgr.nowDialog and pauses the sequence.
 * PlayDialog resumes the sequence and closes the dialog unless isContinue is set. Update fixes
 * Duration at 0.1 once.
 */
using UnityEngine;
using WellFired;

namespace WellFired
{
	[USequencerFriendlyName("Event_AddDialog Play")]
	[USequencerEventHideDuration]
	[USequencerEvent("Custom/Dialog/Event_AddDialog")]
	public class Event_AddDialog : Event_DialogBase {
		public int dialogNo =0;
		public bool isContinue =false;

		private bool isSetted = false;
		
		void Start() {

		}
		
		void Update() {
			if(!isSetted) { 
				Duration = 0.1f;
				isSetted = true;
			}
		}

		public override void FireEvent () {
			if(!Application.isPlaying)
				return;

			if(UIs.Visible<UIDialog>()) {
				var dialog = UIs.GetUI<UIDialog>();
				dialog.GoNextDialog();
			}else {
                // dialogNo is cast to ushort, so values outside 0..65535 wrap.
                UIs.OpenUI<UIDialog>((ushort)dialogNo, SquencerMgr.nowDialogRoleID);
            }

			if(Stage.Inst.player != null && Setting.Inst.autoBattle)
			{
				// The counter only runs when a player exists and auto battle is on. EndEvent
				// switches it off again.
				timeCounter.enabled = true;
			}


			SquencerMgr.nowDialog = this;

			Sequence.Pause();
		}

		public override void PlayDialog ()
		{
			Sequence.Play();
			// 继续
			if(!isContinue) {
				UIs.CloseUI<UIDialog>();
			}

			SquencerMgr.nowDialog = null;
		}
		
		public override void ProcessEvent (float deltaTime) {

		}
		
		public override void EndEvent () {
			if(timeCounter.enabled)
			{
				timeCounter.enabled = false;
			}

		}
		
		public override void UndoEvent () {

		}
	}
}

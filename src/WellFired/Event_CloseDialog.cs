/*
 * Sequencer event that closes a visible UIDialog when fired in play mode. Processing, ending and
 * undoing do nothing.
 */
using UnityEngine;
using DG.Tweening;

namespace WellFired
{
    [USequencerEvent("Custom/Dialog/Event_CloseDialog")]
    [USequencerFriendlyName("Event_CloseDialog")]
    [USequencerEventHideDuration]
    public class Event_CloseDialog : USEventBase
    {
        bool isSetted = false;
        void Start()
        {

        }

        void Update()
        {
            // Sets Duration to 0.1 once, on the first Update only.
            if (! this.isSetted)
            {
                this.Duration = 0.1f;
                this.isSetted = true;
            }
        }

        public override void FireEvent()
        {
            // The UI calls run only in play mode.
            if (!Application.isPlaying)
                return;

            if (UIs.Visible<UIDialog>())
            {
                //不继续往下播放对话框
                UIs.CloseUI<UIDialog>();
            }
        }

        public override void ProcessEvent(float deltaTime)
        {

        }

        public override void EndEvent()
        {
          
        }

        public override void UndoEvent()
        {
        }
    }
}

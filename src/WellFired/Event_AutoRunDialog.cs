/*
 * Sequencer event that pauses its sequence and runs a dialog through UIDialog. FireEvent stores
 * this event as SquencerMgr.nowDialog, resets the counters and calls PlayDialog. PlayDialog opens
 * the dialog on its first call and advances it on later calls. Once no next line remains, it
 * clears nowDialog and resumes the sequence after the dialog closes, first jumping to the end if
 * isEndSeqWhenDialogEnd is set. In RunByCount style each call counts down from times and closes
 * the dialog at zero unless isContinue is set.
 */
using UnityEngine;
using DG.Tweening;

namespace WellFired
{
    [USequencerEvent("Custom/Dialog/Event_AutoRunDialog")]
    [USequencerFriendlyName("Event_AutoRunDialog")]
    [USequencerEventHideDuration]
    public class Event_AutoRunDialog : Event_DialogBase
    {
        public enum PlayStyle
        {
            RunToEnd = 0,
            RunByCount = 1,
        }

        public PlayStyle style;
        public bool isContinue;
        public bool isEndSeqWhenDialogEnd;
        public int dialogNo;
        public int times;
        int timesCount;
        bool isSetted = false;
        bool canPlayNext = true;

        void Start()
        {
           
        }

        void Update()
        {
            // Sets Duration to 0.2 once, on the first Update only.
            if (!this.isSetted)
            {
                this.Duration = 0.2f;
                this.isSetted = true;
            }
        }


        public override  void PlayDialog()
        {
            // The dialog UI is touched only in play mode, so editor scrubbing does nothing here.
            if (!Application.isPlaying)
                return;

            if (Sequence.IsPlaying)
                Sequence.Pause();

            if (UIs.Visible<UIDialog>())
            {
                UIDialog dialogUI = UIs.GetUI<UIDialog>();
                // A visible dialog means this is a later call, so the dialog advances and
                // GoNextDialog's result decides whether another line follows.
                canPlayNext = dialogUI.GoNextDialog();
            }
            else
            {
                // The first call opens dialog dialogNo for the current speaker, and canPlayNext
                // keeps the true value set by FireEvent.
                UIs.OpenUI<UIDialog>((ushort)dialogNo, SquencerMgr.nowDialogRoleID);
            }

            if (canPlayNext)
            {
                // The auto-advance timer is enabled only when a player exists and autoBattle is
                // on.
                if (Stage.Inst.player && Setting.Inst.autoBattle)
                    timeCounter.enabled = true;
            }
            else
            {
                SquencerMgr.nowDialog = null;

                // The sequence resumes only once the dialog window is no longer visible.
                if (!UIs.Visible<UIDialog>())
                {
                    if (isEndSeqWhenDialogEnd)
                    {
                        Sequence.SkipTimelineTo(Sequence.Duration);
                    }
                    Sequence.Play();
                }
            }
            
            if (style == PlayStyle.RunByCount)
            {
                // For example, with times = 3 successive calls leave 2, 1 and 0, so the third call
                // closes the dialog unless isContinue is set.
                timesCount --;
                if (timesCount <= 0 && !isContinue)
                {
                    UIs.CloseUI<UIDialog>();
                }
            }
        }

        public override void FireEvent()
        {
            SquencerMgr.nowDialog = this;

            timesCount = times;
            canPlayNext = true;
            
            PlayDialog();
        }

        public override void EndEvent()
        {
            // Resets the counters and disables the timer, so a later fire starts from a clean
            // state.
            timesCount = times;
            canPlayNext = true;

            if (timeCounter.enabled)
                timeCounter.enabled = false;


            if (isEndSeqWhenDialogEnd)
            {
                Sequence.SkipTimelineTo(Sequence.Duration);
            }
        }

        public override void UndoEvent()
        {
        }
    }
}

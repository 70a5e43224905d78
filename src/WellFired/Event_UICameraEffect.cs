/*
 * Sequencer event that, in play mode, asks UICameraEffect to emit the chosen color over the
 * event's Duration using the given in and out easings.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace WellFired
{
    /// <summary>
    /// 传入颜色色值的cameraeffect
    /// </summary>
    [USequencerEvent("Custom/Event_UICameraEffect")]
    [USequencerFriendlyName("Event_UICameraEffect Play")]
    public class Event_UICameraEffect : Event_DialogBase
    {
        public Ease inType = Ease.Linear;
        public Ease outType = Ease.Linear;
        public Color color = Color.white;

        public void Start()
        {
            // A negative Duration is replaced by 1 at Start, so the effect is given a positive
            // length.
            if (this.Duration < 0)
                this.Duration = 1;
        }

        public override void FireEvent()
        {
            if (!Application.isPlaying)
                return;

            UIs.GetUI<UICameraEffect>().StartEmitColor(color, Duration, inType, outType);
        }

        public override void ProcessEvent(float deltaTime)
        {
            
        }
    }
}

// Stands in for uSequencer (WellFired): USTimelineObjectPath, the timeline that carries its object
// along a path. No path data comes with the game here, so it keeps only the orientation: with
// LookAtTransform the object faces LookAtTarget while the sequence runs.
using UnityEngine;

namespace WellFired
{
    public enum SplineOrientationMode
    {
        ManualOrientation,
        LookAtTransform,
        LookAhead,
    }

    public class USTimelineObjectPath : USTimelineBase
    {
        public SplineOrientationMode SplineOrientationMode;
        public Transform LookAtTarget;

        public override void Process(float sequencerTime)
        {
            Transform target = AffectedObject;
            if (SplineOrientationMode == SplineOrientationMode.LookAtTransform && target && LookAtTarget)
            {
                target.LookAt(LookAtTarget);
            }
        }
    }
}

// Stands in for uSequencer (WellFired): USTimelineBase, a timeline (a child of a timeline
// container) that the sequence drives as its running time passes.
using UnityEngine;

namespace WellFired
{
    public abstract class USTimelineBase : MonoBehaviour
    {
        internal USTimelineContainer TimelineContainer
        {
            get { return transform.parent ? transform.parent.GetComponent<USTimelineContainer>() : null; }
        }

        internal USSequencer Sequence
        {
            get
            {
                USTimelineContainer container = TimelineContainer;
                return container ? container.Sequence : null;
            }
        }

        public Transform AffectedObject
        {
            get
            {
                USTimelineContainer container = TimelineContainer;
                return container ? container.AffectedObject : null;
            }
        }

        /// <summary>Called when the sequence starts from its beginning.</summary>
        public virtual void StartTimeline()
        {
        }

        /// <summary>Brings the timeline to the sequence's running time.</summary>
        public virtual void Process(float sequencerTime)
        {
        }

        /// <summary>Brings the timeline to time when the sequence jumps there.</summary>
        public virtual void SkipTimelineTo(float time)
        {
            Process(time);
        }

        /// <summary>Called when the sequence has played to its end.</summary>
        public virtual void EndTimeline()
        {
        }

        public virtual void PauseTimeline()
        {
        }

        public virtual void ResumeTimeline()
        {
        }

        public virtual void StopTimeline()
        {
        }
    }
}

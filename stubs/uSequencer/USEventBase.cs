// Stands in for uSequencer (WellFired): USEventBase, an event on an event timeline. The sequence
// fires it (FireEvent) when its running time reaches FireTime, calls ProcessEvent with the time
// since then while it lasts (Duration; a negative Duration means it only fires), and EndEvent when
// that has passed; PauseEvent/ResumeEvent while the sequence pauses, StopEvent when it stops.
// When the sequence skips past FireTime, the event fires only if FireOnSkip is set.
// The object sits under its timeline, under the timeline container, under the sequence.
using UnityEngine;

namespace WellFired
{
    public abstract class USEventBase : MonoBehaviour
    {
        public float FireTime;
        public float Duration = -1f;
        public bool FireOnSkip;

        /// <summary>The name of the sequence unit whose object the event acts on as its target.</summary>
        public string TargetName;
        public GameObject Target;

        internal bool fired;
        internal bool ended;

        internal USTimelineBase Timeline
        {
            get { return transform.parent ? transform.parent.GetComponent<USTimelineBase>() : null; }
        }

        internal USTimelineContainer TimelineContainer
        {
            get
            {
                USTimelineBase timeline = Timeline;
                return timeline ? timeline.TimelineContainer : null;
            }
        }

        public USSequencer Sequence
        {
            get
            {
                USTimelineContainer container = TimelineContainer;
                return container ? container.Sequence : null;
            }
        }

        /// <summary>The object of the event's timeline container.</summary>
        public GameObject AffectedObject
        {
            get
            {
                USTimelineContainer container = TimelineContainer;
                return (container && container.AffectedObject) ? container.AffectedObject.gameObject : null;
            }
        }

        public abstract void FireEvent();

        public abstract void ProcessEvent(float runningTime);

        public virtual void PauseEvent()
        {
        }

        public virtual void ResumeEvent()
        {
        }

        public virtual void StopEvent()
        {
        }

        public virtual void EndEvent()
        {
        }

        public virtual void UndoEvent()
        {
        }
    }
}

// Stands in for uSequencer (WellFired): USTimelineContainer, the holder (a child of the sequence)
// of the timelines that act on one object, AffectedObject.
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    public class USTimelineContainer : MonoBehaviour
    {
        [SerializeField]
        private Transform affectedObject;

        /// <summary>Setting it names the container after the object: "Timelines for name".</summary>
        public Transform AffectedObject
        {
            get { return affectedObject; }
            set
            {
                affectedObject = value;
                if (value)
                {
                    name = "Timelines for " + value.name;
                }
            }
        }

        public USSequencer Sequence
        {
            get { return transform.parent ? transform.parent.GetComponent<USSequencer>() : null; }
        }

        /// <summary>The timelines on the container's children, in child order.</summary>
        public USTimelineBase[] Timelines
        {
            get
            {
                List<USTimelineBase> timelines = new List<USTimelineBase>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    USTimelineBase timeline = transform.GetChild(i).GetComponent<USTimelineBase>();
                    if (timeline)
                    {
                        timelines.Add(timeline);
                    }
                }
                return timelines.ToArray();
            }
        }
    }
}

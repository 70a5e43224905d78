// Stands in for uSequencer (WellFired): USTimelineEvent, the timeline whose children are events
// (USEventBase), fired, processed and ended in FireTime order as the sequence's time passes.
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    public class USTimelineEvent : USTimelineBase
    {
        private readonly List<USEventBase> events = new List<USEventBase>();

        public override void StartTimeline()
        {
            events.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                USEventBase e = transform.GetChild(i).GetComponent<USEventBase>();
                if (e)
                {
                    e.fired = false;
                    e.ended = false;
                    events.Add(e);
                }
            }
            events.Sort((a, b) => a.FireTime.CompareTo(b.FireTime));
        }

        public override void Process(float sequencerTime)
        {
            Advance(sequencerTime, false);
        }

        /// <summary>Events that the jump passes over (FireTime before time) fire only with
        /// FireOnSkip; an event at time itself fires as the sequence plays on from there.</summary>
        public override void SkipTimelineTo(float time)
        {
            Advance(time, true);
        }

        private void Advance(float sequencerTime, bool skipping)
        {
            // The flags are set before each call, so an event that moves the sequence's time
            // from inside its own call is not called again.
            for (int i = 0; i < events.Count; i++)
            {
                USEventBase e = events[i];
                if (!e || e.ended || sequencerTime < e.FireTime)
                {
                    continue;
                }
                if (!e.fired)
                {
                    if (skipping && e.FireTime == sequencerTime)
                    {
                        continue;
                    }
                    if (skipping && !e.FireOnSkip)
                    {
                        // Passed over: never fired, so never stopped either.
                        e.ended = true;
                        continue;
                    }
                    e.fired = true;
                    e.FireEvent();
                }
                if (e.ended || e.Duration < 0f)
                {
                    continue;
                }
                if (sequencerTime < e.FireTime + e.Duration)
                {
                    e.ProcessEvent(sequencerTime - e.FireTime);
                }
                else
                {
                    e.ended = true;
                    e.ProcessEvent(e.Duration);
                    e.EndEvent();
                }
            }
        }

        /// <summary>Events still running when the sequence ends are ended with it.</summary>
        public override void EndTimeline()
        {
            foreach (USEventBase e in Running())
            {
                e.ended = true;
                e.EndEvent();
            }
        }

        public override void PauseTimeline()
        {
            foreach (USEventBase e in Running())
            {
                e.PauseEvent();
            }
        }

        public override void ResumeTimeline()
        {
            foreach (USEventBase e in Running())
            {
                e.ResumeEvent();
            }
        }

        public override void StopTimeline()
        {
            foreach (USEventBase e in events.ToArray())
            {
                if (e && e.fired)
                {
                    e.StopEvent();
                }
                if (e)
                {
                    e.fired = false;
                    e.ended = false;
                }
            }
        }

        private List<USEventBase> Running()
        {
            return events.FindAll(e => e && e.fired && !e.ended && e.Duration >= 0f);
        }
    }
}

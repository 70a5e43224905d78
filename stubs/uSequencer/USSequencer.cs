// Stands in for uSequencer (WellFired): USSequencer, a sequence (a cut scene) whose children are
// timeline containers. While it plays, each frame advances its RunningTime by Time.deltaTime and
// brings every timeline to that time; when a frame of play reaches Duration it stops and raises
// PlaybackFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public float Duration = 10f;

        private float runningTime;
        private bool playing;
        private bool paused;
        private bool started;

        public event Action<USSequencer> PlaybackFinished;

        public float RunningTime
        {
            get { return runningTime; }
        }

        public bool IsPlaying
        {
            get { return playing; }
        }

        /// <summary>The timeline containers on the sequence's children, in child order.</summary>
        public USTimelineContainer[] TimelineContainers
        {
            get
            {
                List<USTimelineContainer> containers = new List<USTimelineContainer>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    USTimelineContainer container = transform.GetChild(i).GetComponent<USTimelineContainer>();
                    if (container)
                    {
                        containers.Add(container);
                    }
                }
                return containers.ToArray();
            }
        }

        public int TimelineContainerCount
        {
            get { return TimelineContainers.Length; }
        }

        /// <summary>Starts from the beginning, or goes on after Pause.</summary>
        public void Play()
        {
            if (playing)
            {
                return;
            }
            if (!started)
            {
                started = true;
                runningTime = 0f;
                foreach (USTimelineBase timeline in AllTimelines())
                {
                    timeline.StartTimeline();
                }
                playing = true;
                paused = false;
                Process();
                return;
            }
            playing = true;
            if (paused)
            {
                paused = false;
                foreach (USTimelineBase timeline in AllTimelines())
                {
                    timeline.ResumeTimeline();
                }
            }
        }

        public void Pause()
        {
            if (!playing)
            {
                return;
            }
            playing = false;
            paused = true;
            foreach (USTimelineBase timeline in AllTimelines())
            {
                timeline.PauseTimeline();
            }
        }

        /// <summary>Stops the events that have fired and goes back to the beginning.</summary>
        public void Stop()
        {
            playing = false;
            paused = false;
            started = false;
            foreach (USTimelineBase timeline in AllTimelines())
            {
                timeline.StopTimeline();
            }
            runningTime = 0f;
        }

        /// <summary>Jumps the running time on to time, ending the events on the way.</summary>
        public void SkipTimelineTo(float time)
        {
            runningTime = Mathf.Clamp(time, runningTime, Duration);
            foreach (USTimelineBase timeline in AllTimelines())
            {
                timeline.SkipTimelineTo(runningTime);
            }
        }

        private void Update()
        {
            if (!playing)
            {
                return;
            }
            runningTime = Mathf.Min(runningTime + Time.deltaTime, Duration);
            Process();
            // An event may have paused or stopped the sequence; only a sequence still playing ends.
            if (playing && runningTime >= Duration)
            {
                playing = false;
                paused = false;
                started = false;
                foreach (USTimelineBase timeline in AllTimelines())
                {
                    timeline.EndTimeline();
                }
                if (PlaybackFinished != null)
                {
                    PlaybackFinished(this);
                }
            }
        }

        private void Process()
        {
            float time = runningTime;
            foreach (USTimelineBase timeline in AllTimelines())
            {
                timeline.Process(time);
            }
        }

        private List<USTimelineBase> AllTimelines()
        {
            List<USTimelineBase> timelines = new List<USTimelineBase>();
            foreach (USTimelineContainer container in TimelineContainers)
            {
                timelines.AddRange(container.Timelines);
            }
            return timelines;
        }
    }
}

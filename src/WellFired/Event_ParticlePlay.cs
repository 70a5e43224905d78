/*
 * Plays every ParticleSystem under the affected object at run time and simulates them in the
 * editor for preview. The systems are found once and cached. Duration is set from the longest
 * non-looping system, or from `time` once a looping one is met. Fire and resume start systems that
 * aren't playing, pause affects only non-looping systems, and stop or undo stops them all.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("Custom/Effect/Event_ParticlePlay")]
    [USequencerFriendlyName("Event_ParticlePlay")]
    [USequencerEventHideDuration]
    class Event_ParticlePlay : USEventBase
    {
        public float time = 1.0f;

        ParticleSystem[] mparticles;
        bool isInit = false;

        ParticleSystem[] particles
        {
            get 
			{
				// The lookup is lazy. With no affected object nothing is cached, so a later read
				// tries again.
				if (mparticles == null)
				{
					if (AffectedObject)
						mparticles = AffectedObject.GetComponentsInChildren<ParticleSystem>();
					else
						return null;
				}
        
				return mparticles; 
			}
        }


        void Start()
        {
            // Clearing the cache on Start forces a fresh lookup when play begins.
            mparticles = null;
        }

        public void Update()
        {
            // Duration is applied once, on the first Update that finds systems. OnValidate
            // reapplies it whenever the inspector changes.
            if (isInit)
                return;

            if (!AffectedObject)
                return;

            if (particles != null)
            {
                isInit = true;
                SetParticleDuration();
            }
        }

        private void OnValidate()
        {
            if (particles != null)
                SetParticleDuration();
        }

        private void SetParticleDuration()
        {
            bool isLoop = false;
            foreach (var p in particles)
            {
                if (p == null)
                    continue;

                // Meeting a looping system stops the scan and switches to `time`. For example,
                // durations 2 then 3 give 3, but a looping system after them makes Duration equal
                // `time`. Because of the Max with the current Duration, the scan never lowers an
                // earlier value.
                if (p.loop)
                {
                    isLoop = true;
                    break;
                }
                this.Duration = Mathf.Max(Duration, p.duration);
            }
            if (isLoop)
            {
                this.Duration = this.time;
            }
        }

        public override void FireEvent()
        {
            if (!AffectedObject)
                return;

            if (particles == null)
            {
                return;
            }

            // Real playback happens only at run time; the editor preview goes through
            // ProcessEvent.
            if (!Application.isPlaying)
                return;

            foreach (var p in particles)
            {
                if (p == null)
                    continue;

                // Systems that are already playing aren't restarted, which lets ResumeEvent reuse
                // this method.
                if (!p.isPlaying)
                    p.Play();
            }
        }



        public override void ProcessEvent(float deltaTime)
        {
            if (Application.isPlaying)
                return;

            if (particles == null)
                return;

            foreach (var p in particles)
            {
                if (p == null)
                    continue;

                // Unity's Simulate restarts by default, so each call rebuilds the system's state
                // at the passed time, matching the scrub position.
                p.Simulate(deltaTime);
            }
        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void UndoEvent()
        {
            if (!AffectedObject)
                return;

            if (particles == null)
                return;


            foreach (var p in particles)
            {
                if (p == null)
                    continue;

                p.Stop();
            }
        }

        public override void PauseEvent()
        {
            if (!AffectedObject)
                return;

            if (particles == null)
                return;

            foreach (var p in particles)
            {
                if (p == null)
                    continue;

                // Looping systems keep playing through a pause.
                if (!p.loop)
                    p.Pause();
            }
        }

        public override void ResumeEvent()
        {
            FireEvent();
        }  
    }
}

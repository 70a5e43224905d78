/*
 * Sequencer event that stops every ParticleSystem on the affected object and its children when
 * fired. Processing does nothing.
 */
using UnityEngine;
using WellFired;

namespace WellFired
{
    [USequencerEvent("Custom/Effect/Event_ParticleStop")]
    [USequencerFriendlyName("Event_ParticleStop")]
    [USequencerEventHideDuration]        
    public class Event_ParticleStop : USEventBase
    {
        public override void FireEvent()
        {
            // The default lookup leaves out systems on inactive children, so those aren't stopped.
            ParticleSystem[] Particles = AffectedObject.GetComponentsInChildren<ParticleSystem>();
            if (Particles == null)
            {
                D.Log("Attempting to emit particles, but the object has no particleSystem USParticleEmitterStartEvent::FireEvent");
                return;
            }

            foreach (ParticleSystem tParticleSystem in Particles)
                tParticleSystem.Stop();
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}

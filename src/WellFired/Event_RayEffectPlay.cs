/*
 * Plays effect rayEffectID from the affected object to the target when fired and stops it when the
 * event ends. Before the first play it tries to add an ArcReactor_Controller next to an
 * ArcReactor_Arc on the affected object.
 */
using System;
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("Custom/Effect/Event_RayEffectPlay")]
    [USequencerFriendlyName("Event_RayEffectPlay")]
    public class Event_RayEffectPlay : USEventBase
    {
        /// <summary>
        /// Stored as an int and cast to ushort at each use. The default is ushort's maximum value.
        /// </summary>
        public int rayEffectID = UInt16.MaxValue;

        bool init;
        ArcReactor_Arc arc;
        ArcReactor_Controller controller;

        void Init()
        {
            arc = this.AffectedObject.GetComponent<ArcReactor_Arc>();
            if (!arc)
                return;

            controller = arc.gameObject.AddComponent<ArcReactor_Controller>();

            if (!controller)
                return;

            // Success is recorded only once both components exist, so a missing arc makes every
            // later fire retry Init.
            init = true;
        }

        public override void FireEvent()
        {
            if (!init)
            {
                Init();
            }

            // The effect plays whether or not Init succeeded.
            Effect.Play((ushort)rayEffectID, AffectedObject.transform, Target.transform);
        }

        public override void EndEvent()
        {
            Effect.Stop((ushort)rayEffectID);
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}

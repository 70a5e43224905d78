/*
 * Moves the affected object in a straight line from `from` toward `target`, with Duration kept
 * equal to moveTime. Duration is refreshed every editor frame and once on Start.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace WellFired
{
    [USequencerEvent("Custom/Effect/Event_MoveObjTo")]
    [USequencerFriendlyName("Event_MoveObjTo")]
    [USequencerEventHideDuration]
    public class Event_MoveEffectTo : USEventBase
    {
        public float moveTime = 1.0f;
        public Vector3 target = new Vector3();
        public Vector3 from = new Vector3();
        public System.Action triggerDelegate;
        public System.Action endDelegate;

        Vector3 oriPos;


        void Update()
        {
            if (!Application.isPlaying)
                DurationUpdate();
        }

        void Start()
        {
            DurationUpdate();
        }

        void DurationUpdate()
        {
            this.Duration = this.moveTime;
        }
                

        public override void FireEvent()
        {
            
        }

        public override void ProcessEvent(float deltaTime)
        {
            // The position depends only on the time passed in, so scrubbing lands on the same spot
            // each time. For example, from (0,0,0) to (10,0,0) with moveTime 2 at time 0.5 gives
            // (2.5,0,0).
            oriPos = from;
            float progress = deltaTime / moveTime;

            Vector3 diff = target - oriPos;
            AffectedObject.transform.position = oriPos + diff * progress;
        }
        
    }
}

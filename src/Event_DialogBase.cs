/*
 * Base class for dialog sequencer events. Its timeCounter property finds, or else adds, one
 * SquencerTimeCounter on the sequence's GameObject and caches it. FireEvent, ProcessEvent and
 * PlayDialog are left empty for subclasses to fill in.
 */
using UnityEngine;
using DG.Tweening;
using WellFired;

public class Event_DialogBase : USEventBase
{
    SquencerTimeCounter counter;

    public SquencerTimeCounter timeCounter
    {
        get
        {
            if (counter)
                return counter;

            // The first read looks for an existing counter before adding one, so repeated reads
            // share a single component.
            counter = Sequence.gameObject.GetComponent<SquencerTimeCounter>();
            if (!counter)
                counter = Sequence.gameObject.AddComponent<SquencerTimeCounter>();

            return counter;
        }
    }

    public override void FireEvent()
    {
        
    }

    public override void ProcessEvent(float deltaTime)
    {
      
    }

    public virtual void PlayDialog()
    {
 
    }
}

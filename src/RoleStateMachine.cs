/*
 * Tracks one role's state, allowing moves only to equal or later enum values, and asks the role to
 * switch animation on each accepted change. A pulse is a timed state: PulseState saves a state to
 * return to and an end time, and Update, called each frame, reverts once the time passes. An
 * accepted change during a pulse fires its break callback.
 */
using UnityEngine;



public class RoleStateMachine {

    public delegate void PulseStateNotify( RoleStateMachine rsm );
	
	private RoleController ownRole;

    private ERoleState nowState = ERoleState.Approach;
	private ERoleState preState;
	private ERoleState origState;

    private bool isPulse;
    private float pulseEndTime;
    private PulseStateNotify onPulseEnd;
    private PulseStateNotify onPulseBreak;

	public RoleStateMachine( RoleController role ) {
		ownRole = role;
		
		Reset();
	}
	
	/// <summary>
	/// Compares underlying enum values, so equal states pass and a lower value is refused.
	/// </summary>
	private static bool CanChange( ERoleState oldst, ERoleState newst ) {
		return newst >= oldst;
	}
	
	public RoleController Owner{ get{ return ownRole; } }
	
	public ERoleState roleState{ get{ return nowState; } }

    public bool ChangeState( ERoleState newState ) {

        if( !CanChange( nowState, newState ) ) {
            return false;
        }

        preState = nowState;
        nowState = newState;

        // A plain change cancels the running pulse, so Update will not revert it later.
        if( isPulse ) {
            if( onPulseBreak != null ) {
                onPulseBreak( this );
            }

            isPulse = false;
        }	

		ownRole.ChangeAnimation( preState, nowState );

		return true;
    }

    public bool PulseState( ERoleState state, float keeptime, PulseStateNotify onEnd = null, PulseStateNotify onBreak = null ) {

        // A new pulse over a running one returns to the first pulse's saved state, so nested
        // pulses unwind to the original state.
        if( isPulse ) {
            return PulseState( state, keeptime, origState, onEnd, onBreak );
        } else {
            return PulseState( state, keeptime, nowState, onEnd, onBreak );
        }
    }

    public bool PulseState( ERoleState state, float keeptime, ERoleState endstate, PulseStateNotify onEnd = null, PulseStateNotify onBreak = null ) {

        if( !CanChange( nowState, state ) ) {
            return false;
        }

        preState = nowState;
        nowState = state;

        origState = endstate;

        // The old pulse is broken before its callbacks are overwritten below.
        if( isPulse ) {

            if( onPulseBreak != null ) {
                onPulseBreak( this );
            }

        } else {
            isPulse = true;
        }

        // With keeptime 0.5 at Time.time 10, the pulse ends on the first Update at or after 10.5.
        pulseEndTime = Time.time + keeptime;

        onPulseEnd = onEnd;
        onPulseBreak = onBreak;

		ownRole.ChangeAnimation( preState, nowState );

		return true;
	}

    public void Reset() {
        nowState = ERoleState.Approach;
        preState = ERoleState.None;
        origState = ERoleState.None;
        isPulse = false;
    }	

    public void Update() {
        if (isPulse && Time.time >= pulseEndTime) {

            preState = nowState;
            // Reverting skips CanChange, so a pulse may return to a lower state.
            nowState = origState;
            isPulse = false;

            if( onPulseEnd != null ) {
                onPulseEnd( this );
            }

            ownRole.ChangeAnimation( preState, nowState );

        }
    }

}

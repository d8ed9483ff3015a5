/*
 * Slides a pair of scene transforms across with their move animations, keeps the app in the
 * transition state while they play, and then sets the requested state. The overloads that take a
 * trigger also send a named message to that trigger once the state has left transition. nextState,
 * trigger and event_name are single shared fields, so a second move started before the first ends
 * overwrites them.
 */
using UnityEngine;
using System.Collections;

public class CsTransitionManager : MonoBehaviour {
    private CsAppManager appManager;

    private Transform trigger;
    private string event_name;
    /// <summary>
    /// True from the start of DelayEvent until its message has been sent; CheckMove keeps running
    /// until this flag clears.
    /// </summary>
    private bool wait_trigger_event;

    private CsAppManager.State nextState;

    private void Awake() {
        appManager = transform.parent.GetComponent<CsAppManager>();
    }

    /// <summary>
    /// The forward move plays the right-to-left clips; the background moves only when the target is
    /// selectEffect or selectAnimation.
    /// </summary>
    public void MoveFront( Transform left_scene , Transform right_scene ,
                           Transform background , CsAppManager.State state ) {
        left_scene.animation.Play( "move_out_RtoL" );
        right_scene.animation.Play( "move_in_RtoL" );
        switch (state)
        {
            case CsAppManager.State.selectEffect:
                background.animation.Play( "bgmove_in_RtoL" );
                break;
            case CsAppManager.State.selectAnimation:
                background.animation.Play( "bgmove_out_RtoL" );
                break;
        }
        nextState = state;

        Transform[] temp = new Transform[2];
        temp[0] = left_scene;  
        temp[1] = right_scene;

        StartCoroutine( "CheckMove" , temp );
    }

    public void MoveFront( Transform left_scene , Transform right_scene ,
                           Transform background , CsAppManager.State state ,
                           Transform trigger_tr , string event_str ) {
        left_scene.animation.Play( "move_out_RtoL" );
        right_scene.animation.Play( "move_in_RtoL" );
        switch (state)
        {
            case CsAppManager.State.selectEffect:
                background.animation.Play( "bgmove_in_RtoL" );
                break;
            case CsAppManager.State.selectAnimation:
                background.animation.Play( "bgmove_out_RtoL" );
                break;
        }
        nextState = state;

        event_name = event_str;
        trigger = trigger_tr;

        Transform[] temp = new Transform[2];
        temp[0] = left_scene;
        temp[1] = right_scene;

        // CheckMove must start first. Unity runs a started coroutine up to its first yield at
        // once, so the state is already transition when DelayEvent begins, and DelayEvent waits
        // instead of sending the message right away.
        StartCoroutine( "CheckMove" , temp );
        StartCoroutine( "DelayEvent" );
    }

    public void MoveBack( Transform left_scene , Transform right_scene ,
                          Transform background , CsAppManager.State state ) {
        left_scene.animation.Play( "move_in_LtoR" );
        right_scene.animation.Play( "move_out_LtoR" );
        switch (state)
        {
            case CsAppManager.State.recordSetting:
                background.animation.Play( "bgmove_out_LtoR" );
                break;
            case CsAppManager.State.selectEffect:
                background.animation.Play( "bgmove_in_LtoR" );
                break;
            default:
                break;
        }
        nextState = state;

        Transform[] temp = new Transform[2];
        temp[0] = left_scene;  
        temp[1] = right_scene;

        StartCoroutine( "CheckMove" , temp );
    }

    public void MoveBack( Transform left_scene , Transform right_scene ,
                          Transform background , CsAppManager.State state ,
                          Transform trigger_tr , string event_str ) {
        left_scene.animation.Play( "move_in_LtoR" );
        right_scene.animation.Play( "move_out_LtoR" );
        switch (state)
        {
            case CsAppManager.State.recordSetting:
                background.animation.Play( "bgmove_out_LtoR" );
                break;
            case CsAppManager.State.selectEffect:
                background.animation.Play( "bgmove_in_LtoR" );
                break;
            default:
                break;
        }
        nextState = state;

        event_name = event_str;
        trigger = trigger_tr;

        Transform[] temp = new Transform[2];
        temp[0] = left_scene;  
        temp[1] = right_scene;

        StartCoroutine( "CheckMove" , temp );
        StartCoroutine( "DelayEvent" );
    }

    IEnumerator CheckMove( Transform[] scene ) {
        appManager.SetState( CsAppManager.State.transition );
        // Each scene is checked for the clip names of both directions, so one coroutine serves
        // MoveFront and MoveBack; the loop ends once none of the four clips is playing.
        while( scene[ 0 ].animation.IsPlaying( "move_out_RtoL" ) || 
               scene[ 0 ].animation.IsPlaying( "move_in_LtoR" ) || 
               scene[ 1 ].animation.IsPlaying( "move_in_RtoL" ) || 
               scene[ 1 ].animation.IsPlaying( "move_out_LtoR" ) ) {
            yield return null;
        }

        // After the clips end, another 0.3 seconds pass before the new state is set, and that
        // state change is what releases DelayEvent.
        yield return new WaitForSeconds( 0.3f );

        appManager.SetState( nextState );

        while( wait_trigger_event ) {
            yield return null;
        }
    }

    IEnumerator DelayEvent() {
        wait_trigger_event = true;

        while( appManager.GetState() == CsAppManager.State.transition ) {
            yield return null;
        }

        // DontRequireReceiver means there is no error if the trigger has no method named
        // event_name.
        trigger.SendMessage( event_name , SendMessageOptions.DontRequireReceiver );
        
        // The fields are cleared and the wait flag is dropped last, which lets CheckMove finish.
        event_name = string.Empty;
        trigger = null;
        wait_trigger_event = false;
    }
}

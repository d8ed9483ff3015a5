using UnityEngine;
using System.Collections;

public class CsErrorPopUp : MonoBehaviour {
    public CsAppManager appManager;

    public GameObject dim;
    public UILabel label;

    /// <summary>
    /// Stops any pending close first, so reopening during a close keeps the popup visible with the
    /// new text, and clears the busy flag that the stopped close would have cleared.
    /// </summary>
    public void OpenError( string _error ) {
        StopCoroutine("Close");
        appManager.isPopupPlay = false;
        animation.Stop();
        dim.SetActive( true );
        gameObject.SetActive( true );
        label.text = _error;
        animation.Play( "BubbleOpen" );
    }

    public void CloseError() {
        // isPopupPlay guards against starting a second close while one is running.
        if( appManager.isPopupPlay ) return;

        appManager.isPopupPlay = true;
        animation.Stop();
        StartCoroutine( "Close" );
    }

    private IEnumerator Close() {
        animation.Play( "BubbleClose" );
        while ( animation.IsPlaying( "BubbleClose" ) ) {
            yield return null;
        }

        dim.SetActive( false );
        gameObject.SetActive( false );
        appManager.isPopupPlay = false;
        // The network flag resets only when closed on the main or change-character screen, so
        // download errors elsewhere stay suppressed.
        if ( appManager.GetState() == CsAppManager.State.main || appManager.GetState() == CsAppManager.State.changeCharacter) {
            appManager.isNetwork = false;
        }

        // The app quits once the popup closes if the startup network check failed.
        if(appManager.introNetworkFail) Application.Quit();
    }
}

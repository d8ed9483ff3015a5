/*
 * Reacts to app state changes by comparing the new state with the saved previous one. Entering
 * recordSetting from login or selectEffect enables the record button's AudioSource and either
 * starts animation 1 or schedules PlayTitle after 5 s. Entering recording from recordSetting mutes
 * that AudioSource, selectEffect after recording hides the play collider, and main after recording
 * cancels playNo's EndAnim.
 */
using UnityEngine;

public class CsInterectionManager : MonoBehaviour 
{
	private CsAppManager appManager;
	public CsAnimatorManager animatorManager;

	public CsPlayNo playNo;
	public GameObject playNoCollider;

	void Awake()
	{
		// The CsAppManager sits two parents up.
		appManager = transform.parent.parent.GetComponent<CsAppManager>();
	}

	private void OnStateChange( CsAppManager.State state )
	{
		switch( state )
		{
			case CsAppManager.State.recordSetting:

				if( appManager.GetSavedState() == CsAppManager.State.login )
				{
					appManager.mainManager.recordingManager.recordBtn.GetComponent<AudioSource>().enabled = true;

					animatorManager.ChangeAnim( 1 );
				}
				if( appManager.GetSavedState() == CsAppManager.State.selectEffect )
				{
					appManager.mainManager.recordingManager.recordBtn.GetComponent<AudioSource>().enabled = true;
					// Invoked by name on animatorManager, so it runs there after 5 seconds.
					animatorManager.Invoke( "PlayTitle", 5f );	
				}

				break;

			case CsAppManager.State.recording:

				if( appManager.GetSavedState() == CsAppManager.State.recordSetting )
				{
					appManager.mainManager.recordingManager.recordBtn.GetComponent<AudioSource>().enabled = false;
				}

				break;

			case CsAppManager.State.selectEffect:
				if( appManager.GetSavedState() == CsAppManager.State.recording )
				{
					// for touch event of play to stop to Play select scene.
					playNoCollider.SetActive( false );
				}

				break;

			case CsAppManager.State.selectAnimation:

				break;

			case CsAppManager.State.main:

				if( appManager.GetSavedState() == CsAppManager.State.recording )
				{
					playNo.CancelInvoke( "EndAnim" );
				}

				break;
		}
	}

	private void SetAnimatorManager()
	{
		// Replaces the Inspector reference with the app's current animator manager.
		animatorManager = appManager.GetAnimatorManager();
	}
}

/*
 * Routes the Android back key (Escape) by the app state. Presses are dropped during a transition.
 * Otherwise the handler closes the first open popup it checks for that state, or steps back
 * through a screen-specific close or btnManager.Prev(). On the main screen, the first press shows
 * a toast and the exit flag stays set while the toast coroutine waits. A second press in that
 * window quits the application.
 */
using UnityEngine;
using System.Collections;

public class CsAndroidBackBtn : MonoBehaviour {

	/// <summary>
	/// Awake finds appManager on this GameObject and the main, login and signup scripts among its
	/// children; the public references are assigned in the inspector.
	/// </summary>
	CsAppManager appManager;
	CsMain scriptMain;
	CsSignUpManager signupManager;
	CsLoginManager loginManager;
    public CsSettingManager settingManager;

	public CsButtonManager btnManager;
	public Transform confirmBtn;
	public GameObject dataPopup;
	public GameObject errorPopup;

	public UISprite exitToast;
	public UILabel labelToast;
	/// <summary>
	/// Set only by ToastPopup, from its start until its 1.2-second wait ends; while it is true, a
	/// back press on the main screen quits.
	/// </summary>
	bool wantExit;

	void Awake () {
		appManager = GetComponent<CsAppManager>();
		scriptMain = GetComponentInChildren<CsMain>();
		loginManager = GetComponentInChildren<CsLoginManager>();
		signupManager = GetComponentInChildren<CsSignUpManager>();
		wantExit = false;
	}

	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// The whole press is ignored here, so neither the tutorial check nor any popup
			// handling runs mid-transition.
			if(appManager.GetState() == CsAppManager.State.transition) {
				return;
			}

			BackEvent();
		}
	}
	
	void BackEvent()
	{
		// This runs before the state dispatch, so one press can stop the tutorial and also act on
		// the current screen.
		if(appManager.tutorialManager != null ) {
			// 녹음 중이거나 voice Effect 실행중이면 튜토리얼 종료
			if(appManager.tutorialManager.GetState() == CsTutorialManager.TutorialState.recording ||
				appManager.tutorialManager.GetState() == CsTutorialManager.TutorialState.voiceEffect) {
				
				appManager.TutorialStop();
			}
		}

		// Each branch tests popups in a fixed order and handles only the first active one, so one
		// press peels off one layer. Here the data popup wins over the error popup, which wins
		// over exiting.
		if(appManager.GetState() == CsAppManager.State.main) {
			
			if(dataPopup.activeSelf) {
				dataPopup.GetComponent<CsDataPopUp>().CheckPopUp(confirmBtn);
			} else if(errorPopup.activeSelf) {
				errorPopup.GetComponent<CsErrorPopUp>().CloseError();
			} else if(wantExit) {
				Application.Quit();
			} else {
				// A press with no popup and no pending exit starts the toast that arms the exit
				// flag.
				StartCoroutine(ToastPopup(GetComponent<MiLanguageManager>().GetLocalization(86)));
			}
		}
		else if(appManager.GetState() == CsAppManager.State.setting) {
			
			if(errorPopup.activeSelf) {
				errorPopup.GetComponent<CsErrorPopUp>().CloseError();
			} else if(appManager.popUpManager.GetStore().activeSelf) {
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetStore());
			} else if(appManager.popUpManager.GetRecharged().activeSelf) {
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetRecharged());
			} else {
                settingManager.CloseSetting();
			}
		} else if(appManager.GetState() == CsAppManager.State.notice) {
			
			if(errorPopup.activeSelf) {
				errorPopup.GetComponent< CsErrorPopUp >( ).CloseError( );
			} else {
                settingManager.CloseNotice();
			}

		}else if(appManager.GetState() == CsAppManager.State.selectAnimation) {
			
			// Popups are checked in a fixed order: login, not-enough-coin, purchase, recharged,
			// purchased, then store; only when none is active does the screen step back.
			if(appManager.popUpManager.GetLoging().activeSelf ) {
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetLoging());
			}else if(appManager.popUpManager.GetNotEnoughCoin().activeSelf){
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetNotEnoughCoin());
			}else if( appManager.popUpManager.GetPurchase( ).activeSelf ) {
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetPurchase());
			} else if(appManager.popUpManager.GetRecharged().activeSelf) {
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetRecharged());
			}else if(appManager.popUpManager.GetPurchased().activeSelf) {
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetPurchased());
			}else if(appManager.popUpManager.GetStore().activeSelf) {
				appManager.popUpManager.ClosePopUp(appManager.popUpManager.GetStore());
			} else{
				btnManager.Prev();
			}
			
		} else if(appManager.GetState() == CsAppManager.State.emperor) {

            // The emperor state has no popup check, and any press leaves it directly.
            scriptMain.EmperorOut();

		} else if(appManager.GetState() == CsAppManager.State.changeCharacter) {
			if(dataPopup.activeSelf) {
				dataPopup.GetComponent<CsDataPopUp>().CheckPopUp(confirmBtn);
			}else if(errorPopup.activeSelf) {
				errorPopup.GetComponent<CsErrorPopUp>().CloseError();
			}else{
				scriptMain.MainMoveUp();
			}
		} else if(appManager.GetState() == CsAppManager.State.login) {
			
			if(loginManager.passwordFind.gameObject.activeSelf) {
				loginManager.passwordFind.ClosePasswordFind();
			} else if(loginManager.loginError.gameObject.activeSelf) {
				loginManager.loginError.CloseError();
			}else{

				// The form is reset before stepping back so it reopens empty, and the login detour is
				// forgotten as the cancel button forgets it.
				loginManager.LoginReSet();
				appManager.popUpManager.SetIsGoToLogin(false);
				btnManager.Prev();
			}

		} else if(appManager.GetState() == CsAppManager.State.signup) {
			
			if(signupManager.background.gameObject.activeSelf) {
				// The coroutine is started by name on the CsBackSignUp child, so it depends on a
				// method called ActSignup existing there.
				signupManager.GetComponentInChildren<CsBackSignUp>().StartCoroutine("ActSignup");
			} else if(signupManager.errorPoup.gameObject.activeSelf) {
				signupManager.errorPoup.CloseError();
			}else {
				
				signupManager.SignUpReSet();
				btnManager.Prev();
			}
			
		} else if(appManager.GetState() == CsAppManager.State.share) {
			if (errorPopup.activeSelf) {
				errorPopup.GetComponent<CsErrorPopUp> ().CloseError ();
			}
			else
			{
				btnManager.Prev();
			}
		} else if(btnManager.gameObject.activeSelf) {
			btnManager.Prev();
		}
	}

	/// <summary>
	/// Fades in over 0.5 s, waits 1.2 s, then starts a 0.5 s fade out. wantExit is cleared as the
	/// fade out begins, not when it finishes.
	/// </summary>
	public IEnumerator ToastPopup(string text) {
		labelToast.text = text;
		wantExit = true;
		
		appManager.FadeIn(exitToast,0.5f);
		yield return new WaitForSeconds(1.2f);
		appManager.FadeOut(exitToast,0.5f);
		wantExit = false;
	}
}

/*
 * Drives the back and forward buttons through the app's screen flow: recording setup, recording,
 * effect choice, animation choice, login, signup and share. Prev and Next switch on the state from
 * appManager; each branch toggles buttons and colliders, stops or restores audio and character
 * animation, and calls transitionManager to move to the next state. OnStateChange then reacts to
 * the new state: it re-enables the Prev collider, resets the dummy character, or starts share
 * recording. isNeedLogin comes from ShareCount.xml and decides whether leaving animation choice
 * goes through login. The dummy field is set in Next and Prev and read in OnStateChange.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

public class CsButtonManager : MonoBehaviour {

	public Camera mainCam;
	/// <summary>
	/// Assigned to the camera's culling mask when going back from animation choice; exceptCharacter
	/// is assigned when moving on to login or share.
	/// </summary>
	public LayerMask includeCharacter;
	public LayerMask exceptCharacter;

	public CsMain scriptMain;
	public CsContiManager contiManager;
	public CsNameClipping nameClippingManager;

	public GameObject btnPrev;
	public GameObject btnNext;
	public GameObject btnPrevCancel;
	public GameObject btnPrevIcon;
	public GameObject btnNextDone;
	public GameObject btnNextIcon;

	public GameObject rail;
	public GameObject nameBox;

	public GameObject btnBgm;
	public GameObject btnAlbum;

	public GameObject playNoCollider;
	public GameObject audioCollider;

	public Transform transEffectManager;
	public Transform transRecordingManager;
	public Transform transAnimationManager;
	public Transform transShareManager;
	public Transform transLoginManager;
	public Transform transSignupManager;
	public Transform factoryBackground;
	public Transform dummyBackground;

	CsAppManager appManager;
	public CsTransitionManager transitionManager;
	public CsVoiceEffect effectManager;
	CsRecordingManager recordingManager;
	CsAnimationSelect animationManager;
	CsLoginManager loginManager;
	CsShareManager shareManager;

	public CsPopupManager popupManager;

	public GameObject con;
	public GameObject fire;
	public CsPlayNo playNo;
	public GameObject dummy;
	GameObject save;

	public GameObject coinPlus3;
	public GameObject coinDim;

	/// <summary>
	/// Set true when the last child of the ShareCount root in ShareCount.xml is named "_3". Only
	/// Awake sets it back to false.
	/// </summary>
	bool isNeedLogin;

	/// <summary>
	/// Requires this object to sit directly under a CsAppManager's child, and that child to carry a
	/// CsTransitionManager.
	/// </summary>
	void Awake () {
		appManager = transform.parent.parent.GetComponent<CsAppManager> ();
		transitionManager = transform.parent.GetComponent<CsTransitionManager> ();

		effectManager = transEffectManager.GetComponent<CsVoiceEffect> ();
		recordingManager = transRecordingManager.GetComponent<CsRecordingManager> ();
		animationManager = transAnimationManager.GetComponent<CsAnimationSelect> ();
		loginManager = transLoginManager.GetComponent<CsLoginManager> ();
		shareManager = transShareManager.GetComponent<CsShareManager> ();

		isNeedLogin = false;
		// The file must have a ShareCount root with at least one child, or reading LastChild
		// fails.
		if (File.Exists (Application.persistentDataPath + "/ShareCount.xml") == true) {
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.Load (Application.persistentDataPath + "/ShareCount.xml");
			XmlElement root = xmlDoc ["ShareCount"];
			if (root.LastChild.Name == "_3") {
				isNeedLogin = true;
			}
		}
	}

	/// <summary>
	/// Acts only in the states listed below; in any other state the press does nothing.
	/// </summary>
	public void Prev () {
		switch (appManager.GetState ()) {
		case CsAppManager.State.recordSetting : {
			// 수정된 부분
			// 연속 클릭 방지
			// 연속으로 누르면 씬 체크 에러가 남
			// Prev
			// Next (씬 초기화)
			// Prev (누르면 씬 체크할 때 씬이 초기화되지 않은 상태기 때문에 에러)
			if( btnPrev.GetComponent<BoxCollider>().enabled == false ) return;
			btnPrev.GetComponent<BoxCollider>().enabled = false;
			// Drops any pending re-enable from an earlier press. OnStateChange schedules a new one
			// 0.5 s after the flow is back in recordSetting.
			CancelInvoke( "PrevcolliderOn" );

			recordingManager.InitCount();
			appManager.TutorialStop();
			nameClippingManager.PauseSlide();
			recordingManager.recordBtn.GetComponent<BoxCollider>().enabled = false;
			scriptMain.DropDownMain( true );
			break;
		}
		case CsAppManager.State.recording : {
			appManager.StopNextStep();
			recordingManager.RecordingCancel();
			recordingManager.recordBtn.SetActive(true);
			recordingManager.recordingBtn.SetActive(false);
			nameClippingManager.gameObject.SetActive(true);
			nameClippingManager.PauseSlide();
			recordingManager.TimeReset();
			scriptMain.DropDownMain( true );
			break;
		}
		case CsAppManager.State.selectEffect : {
			// 연기가 끝나지 않았을 경우 아무런 동작을 하지 않도록 수정 [2014.01.29]
			if(effectManager.isSmoke)
				return;

			if( scriptMain.gameObject.activeSelf ) scriptMain.gameObject.SetActive( false );
			SetCancelBtn(false);
			appManager.StopNextStep();
			audioCollider.GetComponent<BoxCollider>().enabled = false;
			ActButton(btnNext, false);
			ActCollider(effectManager.effectGrid, false);
			nameClippingManager.gameObject.SetActive(true);
			nameClippingManager.ResumeSlide();
			recordingManager.recordBtn.GetComponent<BoxCollider>().enabled = true;
			recordingManager.recordingBtn.SetActive(false);

			recordingManager.TimeReset();
			appManager.OnPause();
			// In every MoveFront and MoveBack call here, the first transform is the earlier screen
			// in the flow and the second the later one. The state argument is the state the flow
			// lands in.
			transitionManager.MoveBack(transRecordingManager, transEffectManager, factoryBackground, CsAppManager.State.recordSetting);
			contiManager.isEndVoice = true;
			// Stops everything the dummy character is running and sets it to animation 0 before
			// leaving the effect stage.
			dummy = scriptMain.GetdummyCharacter();
			dummy.GetComponent<CsAnimatorManager>().StopAllCoroutines();
			dummy.GetComponent<CsAnimatorManager>().CancelInvoke("PlayNextAnim");
			dummy.GetComponent<CsAnimatorManager>().CancelInvoke("WaitTalk");
			dummy.GetComponent<CsAnimatorManager>().isTalk = false;
			dummy.GetComponent<Animator>().runtimeAnimatorController = null;
			dummy.GetComponent<CsAnimatorManager>().ChangeAnim( 0 );
			break;
		}
		case CsAppManager.State.selectAnimation : {
			SetCancelBtn(true);
			SetDoneBtn(false);
			appManager.TutorialStop();
			// Restores the character layer that Next hid with exceptCharacter.
			mainCam.cullingMask = includeCharacter;
			ActCollider(animationManager.animationGrid, false);
			ActCollider(effectManager.effectGrid, true);

			if(btnAlbum.GetComponent<CsAlbum>().isBg)
			{
				btnAlbum.GetComponent<CsAlbum>().cancelBtn.Play("BubbleClose");
				btnAlbum.GetComponent<CsAlbum>().cancelBtn.GetComponent<BoxCollider>().enabled = false;
			}

			animationManager.StartCoroutine("BackPressAnimation");


			// Only while text is being sent does this branch move back, straight to recordSetting.
			// Otherwise it makes no transition call itself.
			if( appManager.IsSendingText() ) {

				appManager.SetSendingText( false );
				ActButton(btnNext, false);

				transitionManager.MoveBack(transRecordingManager, transAnimationManager, factoryBackground, CsAppManager.State.recordSetting);
			}
			appManager.UnloadClip();

			contiManager.StopAllCoroutines();
			contiManager.GetComponent<CsAnimatorManager>().StopAllCoroutines();
			contiManager.GetComponent<CsAnimatorManager>().CancelInvokeAll();


			appManager.AudioStop();
			contiManager.isEndVoice = true;
			// Rewinds the conti playback to its first entry.
			contiManager.index = 0;
			break;
		}
		case CsAppManager.State.login : {
			ActCollider(animationManager.animationGrid, true);
			ActButton(btnNext, true);
			ActButton(nameBox, true);
			StartCoroutine("BubbleAnim", false);
			nameBox.animation.Play("namebox_in");
			transitionManager.MoveBack(transAnimationManager, transLoginManager, dummyBackground, CsAppManager.State.selectAnimation);


			contiManager.initAnim(contiManager.index);

			// Undoes the login path in Next, which lowered all volumes and set the BGM to 0. The
			// BGM is ducked to 0.15 while other audio plays and set to 1.0 if not.
			if( contiManager.GetSoundManager() )
			{
				contiManager.GetSoundManager().AllVolumeUp();
				if( appManager.BGM.isBgm )
				{
					if( appManager.AudioIsPlaying() )
						contiManager.GetSoundManager().SetBGMVolume( .15f );
					else
						contiManager.GetSoundManager().SetBGMVolume( 1.0f );
				}
			}

			break;
		}
		case CsAppManager.State.signup : {
			ActButton(btnNext, false);
			ActButton(nameBox, false);
			transitionManager.MoveBack(transLoginManager, transSignupManager, dummyBackground, CsAppManager.State.login);
			break;
		}
		case CsAppManager.State.share : {
			// Hides the mark material through zero alpha. This runs before the lock check, so it
			// happens even when going back is blocked.
			shareManager.GetMarkMat().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

			if (shareManager.isLocked == true) {
				return;
			}
			ActCollider(animationManager.animationGrid, true);
			ActButton(btnNext, true);
			ActButton(nameBox, true);
			transitionManager.MoveBack(transAnimationManager, transShareManager, dummyBackground, CsAppManager.State.selectAnimation);

			shareManager.isVideo = true;

			StartCoroutine("BubbleAnim", false);
			nameBox.animation.Play("namebox_in");

			// The controller is shown at index 0, or at a later index only when conti playback has
			// stopped.
			if(contiManager.index == 0)
			{
				appManager.VisibleController();
			}
			else
			{
				if(contiManager.IsPlaying() == false)
				{
					appManager.VisibleController();
				}
			}
			shareManager.Cancel();

			contiManager.initAnim( contiManager.index );

			break;
		}
		}
	}

	/// <summary>
	/// Acts only in the states listed below. Several branches return early when a press or an
	/// effect is still in progress.
	/// </summary>
	public void Next () {
		switch (appManager.GetState ()) {
		case CsAppManager.State.recordSetting : {
			ActButton(btnNext, true);
			ActButton(nameBox, true);
			transitionManager.MoveFront(transRecordingManager, transAnimationManager, factoryBackground, CsAppManager.State.selectAnimation);
			break;
		}
		case CsAppManager.State.recording : {
			SetCancelBtn(true);
			ActButton(btnNext, true);
			ActCollider(effectManager.effectGrid, true);
			nameClippingManager.PauseSlide();
			// Starts the smoke; both Prev and Next ignore the effect stage while isSmoke is set.
			effectManager.SmokeDown();
			audioCollider.GetComponent<BoxCollider>().enabled = true;
			transitionManager.MoveFront(transRecordingManager, transEffectManager, factoryBackground, CsAppManager.State.selectEffect);
			break;
		};
		case CsAppManager.State.selectEffect : {
			// 연기가 끝나지 않았을 경우 아무런 동작을 하지 않도록 수정 [2014.01.29]
			if(effectManager.isSmoke)
				return;

			SetCancelBtn(false);
			SetDoneBtn(true);
			ActCollider(effectManager.effectGrid, false);
			ActCollider(animationManager.animationGrid, true);
			audioCollider.GetComponent<BoxCollider>().enabled = false;
			appManager.StopNextStep();
			appManager.TouchBlock();
			appManager.OnPause();
			animationManager.ResetAnimation();
			animationManager.StartCoroutine( "PressAnimation" );
			transitionManager.MoveFront(transEffectManager, transAnimationManager, factoryBackground, CsAppManager.State.selectAnimation);
			// Kept so that OnStateChange can reset this character once selectAnimation is reached
			// from selectEffect.
			dummy = scriptMain.GetdummyCharacter();
			contiManager.StopAllCoroutines();
			appManager.OnMusicStop();
			break;
		}
		case CsAppManager.State.selectAnimation : {
			// 편집 버튼 누를 때 별도로 처리하도록 수정 [2014.01.28]
			if(animationManager.resizeBox.isPress || animationManager.resizeBox.resizeBtn.isPress){
				return;
			}

			if( shareManager.isLocked ) return;

			if( animationManager.isPress ) return;

			// 로그인 하지 않은 상태에서 로그인이 필요한 캐릭터를 선택한 경우
			if( appManager.FreeCharacter( appManager.GetCurrentCharacter() ) == false ) {
				if( appManager.IsLogin() == true
                    && animationManager.savedIndex != 0
                    && animationManager.selectSceneBtn.FindChild("donotAccess").gameObject.activeSelf ) {
					popupManager.CheckLockPopUp();
					return;
				}
				else if ( appManager.IsLogin() == false
                          && animationManager.savedIndex != 0
                          && popupManager.GetIsGoToLogin() == false ) {
					popupManager.PopUp( popupManager.GetLoging() );
					return;
				}
			}

			shareManager.snsListSetting();
			shareManager.ActiveList( true );

			appManager.TutorialStop();

			// Hides the character layer while the share or login screen is in front.
			mainCam.cullingMask = exceptCharacter;
			ActCollider(animationManager.animationGrid, false);
			ActButton(btnNext, false);
			ActButton(nameBox, false);


			StartCoroutine("BubbleAnim", true);
			// Reads the file again so that a share count reaching "_3" since Awake also forces
			// login. It is skipped once the flag is set.
			if (File.Exists (Application.persistentDataPath + "/ShareCount.xml") == true && isNeedLogin == false) {
				XmlDocument xmlDoc = new XmlDocument ();
				xmlDoc.Load (Application.persistentDataPath + "/ShareCount.xml");
				XmlElement root = xmlDoc ["ShareCount"];
				if (root.LastChild.Name == "_3") {
					isNeedLogin = true;
				}
			}
			// Not logged in and either routed to login or needing it leads to the login screen.
			// Every other case leads to share, or to preview mode on 64-bit.
			if (appManager.IsLogin () == false) {
				if (popupManager.GetIsGoToLogin () == true || isNeedLogin == true) {
					transitionManager.MoveFront (transAnimationManager, transLoginManager, dummyBackground, CsAppManager.State.login);

					contiManager.StopAllCoroutines();
					contiManager.CancelInvoke("WaitStartAnim");
					contiManager.CancelInvoke("calAnimTime");
					// With character index 0, also stops the animator and the playing audio.
					if( contiManager.saveCharIndex == 0 ) {
						contiManager.GetComponent<CsAnimatorManager>().StopAllCoroutines();
						contiManager.GetComponent<CsAnimatorManager>().CancelInvokeAll();
						appManager.AudioStop();
					}

					if( contiManager.GetSoundManager() )
					{
						contiManager.GetSoundManager().AllVolumeDown();
						appManager.AudioStop();
						if( appManager.BGM.isBgm )
							contiManager.GetSoundManager().SetBGMVolume( 0.0f );
					}
				} else {
					if (isNeedLogin == false) {
                        if (shareManager.is64Bit == true) {
                            // Returns instead of breaking; the coroutine itself switches to share
                            // after the preview.
                            StartCoroutine("EnterPreviewMode");
                            return;
                        } else {
                            transitionManager.MoveFront(transAnimationManager, transShareManager, dummyBackground, CsAppManager.State.share);
                            appManager.InvisibleController();
                            appManager.AudioStop();
                            shareManager.DeactButton();
						}
					}
				}
			} else {
                if (shareManager.is64Bit == true) {
                    StartCoroutine("EnterPreviewMode");
                    return;
                } else {
                    transitionManager.MoveFront(transAnimationManager, transShareManager, dummyBackground, CsAppManager.State.share);
                    appManager.InvisibleController();
                    appManager.AudioStop();
                    shareManager.DeactButton();
				}
			}
			break;
		}
		case CsAppManager.State.login : {
			// The two flags are checked separately, so if both are true, both transitions run in
			// order.
			if( loginManager.isNextSignup ) {
				transSignupManager.GetComponent<CsSignUpManager>().SignUpReSet();
				transitionManager.MoveFront(transLoginManager, transSignupManager, dummyBackground, CsAppManager.State.signup);
			}
			if( loginManager.isNextShare ) {
				// When the user was sent here by the login popup, finishing cancels login instead
				// of going on to share.
				if( popupManager.GetIsGoToLogin() ) {
					loginManager.CancelLogin();
				} else {
					if( contiManager.GetSoundManager() )
					{
						contiManager.GetSoundManager().AllVolumeUp();
						if( appManager.BGM.isBgm )
							contiManager.GetSoundManager().SetBGMVolume( 1.0f );
					}

					appManager.InvisibleController();

					transitionManager.MoveFront(transLoginManager, transShareManager, dummyBackground, CsAppManager.State.share);
					if( appManager.AudioIsPlaying() ) appManager.AudioStop();
					shareManager.DeactButton();
				}
			}
			break;
		}
		// After signup the flow returns to animation choice, not share, and shows the coin reward.
		case CsAppManager.State.signup : {
			ActCollider(animationManager.animationGrid, true);
			ActButton(btnNext, true);
			ActButton(nameBox, true);
			StartCoroutine("BubbleAnim", false);
			nameBox.animation.Play("namebox_in");
			transitionManager.MoveBack(transAnimationManager, transSignupManager, dummyBackground, CsAppManager.State.selectAnimation);
			StartCoroutine("CoinAnimation");
			break;
		}
		}
	}

	/// <summary>
	/// Dims the screen, plays the coin clip and its sound, and waits for the clip to end. It then
	/// restarts conti animation and restores volumes the same way Prev does from login.
	/// </summary>
	IEnumerator CoinAnimation()
	{
		print( "CsButtonManager :: coinAnimation Start" );

		coinDim.SetActive( true );
		coinPlus3.SetActive( true );

		coinPlus3.animation.Play( "coin+3_anim" );
		if( coinPlus3.audio.clip != null )
		{
			coinPlus3.audio.time = 0;
			coinPlus3.audio.Play();
		}

		// Polled once per frame. A missing clip makes IsPlaying false at once, so the dim is
		// removed right away.
		while( coinPlus3.animation.IsPlaying( "coin+3_anim" ) )
			yield return null;

		coinDim.SetActive( false );
		coinPlus3.SetActive( false );

		contiManager.initAnim( contiManager.index );

		if( contiManager.GetSoundManager() )
		{
			contiManager.GetSoundManager().AllVolumeUp();
			if( appManager.BGM.isBgm )
			{
				if( appManager.AudioIsPlaying() )
					contiManager.GetSoundManager().SetBGMVolume( .15f );
				else
					contiManager.GetSoundManager().SetBGMVolume( 1.0f );
			}
		}
	}

	/// <summary>
	/// Closes the bubble buttons when true and opens them when false, animating BGM only when that
	/// button is active.
	/// </summary>
	IEnumerator BubbleAnim(bool _isnext) {
		if (_isnext == true) {
			if(btnBgm.activeSelf == true){
				btnAlbum.animation.Play ("BubbleClose");
				btnBgm.animation.Play ("BubbleClose");
				// Uses &&, so waiting ends once either bubble finishes, not both.
				while (btnBgm.animation.IsPlaying ("BubbleClose") == true && btnAlbum.animation.IsPlaying ("BubbleClose") == true) {
					yield return null;
				}
			}else{
				btnAlbum.animation.Play ("BubbleClose");
				while (btnAlbum.animation.IsPlaying ("BubbleClose") == true) {
					yield return null;
				}
			}
		} else {
			if(btnBgm.activeSelf == true)
			{
				btnBgm.animation.Play ("BubbleOpen");
				btnAlbum.animation.Play ("BubbleOpen");
				while (btnBgm.animation.IsPlaying ("BubbleOpen") == true && btnAlbum.animation.IsPlaying ("BubbleOpen") == true) {
					yield return null;
				}
			}else{
				btnAlbum.animation.Play ("BubbleOpen");
				while ( btnAlbum.animation.IsPlaying ("BubbleOpen") == true) {
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Covers only direct children, and each one must carry a BoxCollider.
	/// </summary>
	void ActCollider(Transform _grid, bool _act) {
		int childNum = _grid.childCount;
		for(int i = 0; i < childNum; i++) {
			_grid.GetChild( i ).GetComponent<BoxCollider>().enabled = _act;
		}
	}

	/// <summary>
	/// Shows either the cancel graphic or the plain icon on the Prev button, never both. SetDoneBtn
	/// does the same for Next.
	/// </summary>
	public void SetCancelBtn( bool setCancel ) {
		if( setCancel ) {
			btnPrevCancel.SetActive( true );
			btnPrevIcon.SetActive( false );
		} else {
			btnPrevCancel.SetActive( false );
			btnPrevIcon.SetActive( true );
		}
	}

	public void SetDoneBtn( bool setDone ) {
		if( setDone ) {
			btnNextDone.SetActive( true );
			btnNextIcon.SetActive( false );
		} else {
			btnNextDone.SetActive( false );
			btnNextIcon.SetActive( true );
		}
	}

	public void ActButton( GameObject btn, bool act ) {
		btn.SetActive ( act );
	}

	/// <summary>
	/// Needed whenever appManager's conti manager changes, since Prev and Next use contiManager in
	/// most branches.
	/// </summary>
	public void SetContiManager() {
		contiManager = appManager.GetContiManager();
	}

	/// <summary>
	/// Receives the state just entered. Each check below is independent.
	/// </summary>
	void OnStateChange(CsAppManager.State state) {
		if( state == CsAppManager.State.recordSetting ) {
			if( btnPrev.GetComponent<BoxCollider>().enabled == false ) {
				// Re-enables Prev 0.5 s later, ending the debounce started in Prev.
				Invoke( "PrevcolliderOn", 0.5f );
			}
		}

		if( state == CsAppManager.State.selectAnimation ) {
			// Uses the dummy captured in Next from selectEffect and switches it to animation 9.
			if( appManager.GetSavedState() == CsAppManager.State.selectEffect ) {
				dummy.GetComponent<CsAnimatorManager>().isTalk = false;
				dummy.GetComponent<CsAnimatorManager>().StopAllCoroutines();
				dummy.GetComponent<CsAnimatorManager>().CancelInvokeAll();
				dummy.GetComponent<Animator>().runtimeAnimatorController = null;
				dummy.GetComponent<CsAnimatorManager>().ChangeAnim( 9 );
			}
		}

		if( state == CsAppManager.State.share ) {
			// isVideo is set by Prev from share, so returning to share restarts recording.
			if( shareManager.isVideo ) {
				shareManager.StartCoroutine( "Recording" );
			}
            // Runs on every entry into share, recorded or not.
            scriptMain.initCurrentSceneAnim();
		}
	}

	void PrevcolliderOn() {
		btnPrev.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Holds the transition state for the whole sequence so other input logic sees a busy state.
	/// Timeline: 0.3 s fade-in, preview mode, 1.0 s hold, fade-out, 0.6 s wait; share is set about
	/// 1.9 s after start.
	/// </summary>
	IEnumerator EnterPreviewMode () {
		appManager.SetState( CsAppManager.State.transition );
		appManager.InvisibleController();
		appManager.AudioStop();

		appManager.FadeIn( previewPopup, 0.3f );
		yield return new WaitForSeconds( 0.3f );

		touchBg.EnterPreviewMode();

		yield return new WaitForSeconds( 1.0f );

		appManager.FadeOut( previewPopup, 0.3f );
		yield return new WaitForSeconds( 0.6f );

		shareManager.DeactButton();
		appManager.SetState( CsAppManager.State.share );
	}

	public UISprite previewPopup;
	public CsTouchCustomBG touchBg;
}

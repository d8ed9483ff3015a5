using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene picker panel: selects a scene button, runs the press transition in and out of the
/// animation screen, and keeps the lock overlay and preview icon on each thumbnail in sync.
/// </summary>
public class CsAnimationSelect : MonoBehaviour 
{
    public GameObject donotAccess;

    public Transform selectSceneBtn; // 영상제작 메뉴 패널이 터치된 버튼
    public Transform selecltLight; // 황금빛 선택 강조 테두리
    public Transform firstAnimation; // Reset에 이용할 첫 번째 애니메이션 버튼
    public Transform animationGrid; // 영상제작 메뉴 패널
    public Transform press; // 프레스 애니메이션, 캐릭터가 튀어나오는 "빠~이!" 하는 화면 연출
    public Transform rail; // 프레스 버튼들이 있는 레일 패널
    
    public Camera uiCamera;

    CsAppManager appManager; // 앱 매니저 캐시
    CsMain scriptMain; // 메인 스크립트 캐시
    CsPopupManager popUpManager; // 팝업 매니저
    CsRecordingManager recordingManager; // 녹음 매니저

    public CsContiManager contiManager; // 애니메이션 연출 매니저 컨티 스크립트 캐시
    public CsShareManager shareManager;
	
	public CsButtonManager buttonManager;
	public bool isPress = false; // 다른 버튼과 중복입력을 방지하기 위한 플래그 변수
    public bool isAnim = false; // 다른 버튼과 중복입력을 방지하기 위한 플래그 변수
	
	public int savedIndex = 0; // 애니메이션 영상제작 모드로 정상적으로 들어왔을 때 바뀌는 플래그 변수
	public Transform replayAnim; // 프레스 버튼이 튕겨나갔다 돌아왔을 때 (돌아갈 버튼) 마지막에 선택한 애니메이션이 선택되어 있도록 미리 기억해 두는 변수
	
	// 음악제작, 앨범 연이은 터치 방지 버튼
	public GameObject bgmBtn;
	public GameObject albumBtn;
	
	public string buyIndex;
    public CsResizeBox resizeBox;
    public GameObject previewIcon;
    
    void Awake()
    {
        // The managers are looked up relative to this object's place in the hierarchy, so moving
        // it under another parent breaks every lookup here.
        appManager = transform.parent.parent.GetComponent<CsAppManager>();
        scriptMain = transform.parent.parent.GetComponentInChildren<CsMain>();
        recordingManager = transform.parent.GetComponentInChildren<CsRecordingManager>();
        popUpManager = transform.parent.parent.GetComponentInChildren<CsPopupManager>();
        resizeBox = GameObject.Find("UI Root").transform.GetChild(0).GetComponent<CsResizeBox>();
        isPress = false;
        isAnim = false;
        savedIndex = 0;
    }
    
	
	// 애니메이션 패널에서 버튼이 터치되었을 때 (OnClick)
	public void SetAnimation(Transform animation)
	{
        // 애니메이션 선택 상태가 아니면 리턴
        if (appManager.GetState() != CsAppManager.State.selectAnimation)
            return;

        // 이펙트 선택중에 하단 버튼을 클릭했으면 리턴
        if (resizeBox.isPress || resizeBox.resizeBtn.isPress)
        {
            return;
        }


		// 다른 버튼과 중복입력을 방지하기 위한 플래그 확인
		if (isAnim) return;
		isAnim = true;
		
        // 터치된 버튼의 이름이 "SceneNum" 식이기 때문에 숫자만 잘라서 씬 넘버를 추출
		int animNum = int.Parse(animation.name.Substring(5));
        // 저장된 인덱스가 재생성하려는 인덱스면 다시 재생
        if (savedIndex == animNum)
        {
            appManager.AudioStop();
            contiManager.initAnim(savedIndex);
        }
        else
        {
            // 해당 애니메이션이 구매전인 애니메이션일 때
            if (animNum != 0 && animation.FindChild("donotAccess").gameObject.activeSelf)
            {
                // A locked scene still plays as a preview, so the flag is cleared at once instead
                // of waiting for ReplayAnim.
                isAnim = false;
                if (animNum == 10)
                {
                    // Two-digit ids are kept as they are and single digits get a leading zero,
                    // e.g. 10 gives "10" and 3 gives "03".
                    buyIndex = animation.name.Substring(5);
                }
                else
                {
                    buyIndex = "0" + animation.name.Substring(5);
                }
            }
		    savedIndex = animNum; // 애니메이션이 제대로 선택되었으면 플래그 변수 조정

		    selectSceneBtn = animation; // 현재 선택된 버튼을 캐시
            StartCoroutine(appManager.calcTalkTime(animNum));
		    StartCoroutine(PressAnimation(animation)); // 예쁘게 누르기 연출
		    MoveSelectLight(animation); // 황금빛 액자
        }
        // replayAnim 저장
        replayAnim = animation;
        // Both branches re-enable input one second later, which throttles repeated taps.
        Invoke("ReplayAnim", 1f);
	}

    void ReplayAnim()
    {
        isAnim = false;
        buttonManager.nameBox.GetComponent<BoxCollider>().enabled = true;
    }
	
	// 예쁘게 선택한 뒤 황금빛 액자를 버튼 위에 배치 (SetAnimation에서 실행)
	void MoveSelectLight(Transform selectedAnimation)
	{
        replayAnim = selectedAnimation;
		selecltLight.parent = selectedAnimation;
		// Local offset from the button's pivot that centres the frame on the thumbnail.
		selecltLight.transform.localPosition = new Vector3(65f, -90f, 0f); // Center
		
	}
	
	// 리셋 (AppManager.cs에서 Main으로 돌아가는 것을 선택했을 때 직접 실행)
	// 영상제작 메뉴 패널을 원래대로 리셋하고 첫 번째 버튼에 황금빛 액자를 배치한다.
	public void ResetAnimation()
	{
		// The grid position and the clip offset are reset together so the scroll view shows its
		// first row again.
		animationGrid.localPosition = new Vector3(-400f, -782f, 0f);
		animationGrid.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
		savedIndex = 0;
	    MoveSelectLight(firstAnimation);
	}
	

	
	// 예쁘게 누르기
	public IEnumerator PressAnimation()
	{
        StartCoroutine(appManager.calcTalkTime(0));
        appManager.SetState(CsAppManager.State.transition);
		isPress = true;
		
		press.animation.Play("press3_move_in"); // press 애니메이션 인 (버튼이 사라지는 것)
		while (press.animation.IsPlaying("press3_move_in")) yield return null; // 끝까지 대기
		
		if(appManager.GetSavedState() == CsAppManager.State.selectEffect || appManager.GetSavedState() == CsAppManager.State.recording){
			buttonManager.ActButton(buttonManager.nameBox, true);
			buttonManager.ActButton(buttonManager.btnAlbum, true);
		}
		
        // Character index 0 gets its controller rebuilt by deactivating and then reactivating it;
        // other characters are only deactivated.
        if (contiManager.saveCharIndex == 0)
        {
            appManager.DeactController();
            appManager.ActController();
        }
        else
        {
            appManager.DeactController();
        }
        if (contiManager.IsBgmIndex(contiManager.saveCharIndex))
        {
            bgmBtn.SetActive(true);
        }
        else
        {
            bgmBtn.SetActive(false);
        }
		
		// 녹음 목소리 저장 (녹음을 하고 돌아왔을 때는 강제로 저장해준다. )
		appManager.SaveRecord();
		
		// 캐릭터에 오디오 클립을 넣어준다.
		appManager.SetClip ();
		
		// Waits every frame until the recorded clip is assigned, so the press opens only once the
		// voice can play; if it never gets set, the coroutine never ends.
		while(!appManager.IsSetAudio()){
			yield return null;
		}
		print("Nova Works :: The recorded audio has successfully been set");
		
		if (appManager.GetState() != CsAppManager.State.selectEffect)
        {
            rail.gameObject.SetActive(false);
        }
        if (appManager.GetState() != CsAppManager.State.recordSetting)
        {
            buttonManager.factoryBackground.gameObject.SetActive(false);
        }
        // The album button is hidden during the move-out and shown again afterwards so that its
        // appear animation plays once the press has cleared.
        albumBtn.SetActive(false);
		press.animation.Play("press3_move_out"); // 애니메이션 아웃 (기존 버튼이 다시 나오고 레일 연출물도 정리한다)
		while (press.animation.IsPlaying("press3_move_out")) yield return null; // 끝까지 대기
        albumBtn.SetActive(true);
        
        if (appManager.tutorialManager != null)
        {
            // The tutorial starts only after the album button's bubble animation finishes, so the
            // two don't overlap.
            while (albumBtn.animation.IsPlaying("BubbleOpen"))
            {
                yield return null;
            }
            appManager.TutorialPlay();
        }
		isPress = false;
	}
    
	// 예쁘게 누르기
    public IEnumerator PressAnimation(Transform animation)
    {
        // The transition state blocks SetAnimation and the BGM toggle until the state is set back
        // at the end.
        appManager.SetState(CsAppManager.State.transition);
        
        press.animation.Play("press3_move_in"); // press 애니메이션 인 (버튼이 사라지는 것)
        while (press.animation.IsPlaying("press3_move_in")) yield return null; // 끝까지 대기


        appManager.BGM.ResetBGM();
        // The scene changes while the press covers the screen, so the switch is never visible.
        contiManager.PlayAnim(animation.name);
        if (contiManager.saveCharIndex == 0)
        {
            appManager.DeactController();
            appManager.ActController();
        }
        else
        {
            appManager.DeactController();
        }
        bgmBtn.SetActive(false);
        albumBtn.SetActive(false);

        if (appManager.GetState() != CsAppManager.State.selectEffect)
        {
            rail.gameObject.SetActive(false);
        }

        //미리보기 아이콘 활성/비활성
        if (savedIndex != 0 && animation.FindChild("donotAccess").gameObject.activeSelf)
        {
            previewIcon.SetActive(true);
        }
        else if (savedIndex == 0 || animation.FindChild("donotAccess").gameObject.activeSelf == false)
        {
            previewIcon.SetActive(false);
        }
        
		// 사라지는 연출
        press.animation.Play("press3_move_out"); // press 애니메이션 아웃 (기존 버튼이 다시 나오고 레일 연출물도 정리한다)
        while (press.animation.IsPlaying("press3_move_out")) yield return null; // 끝까지 대기
        albumBtn.SetActive(true);
        if (contiManager.IsBgmIndex(contiManager.saveCharIndex))
        {
            bgmBtn.SetActive(true);
        }

        // Input is allowed again only after the move-out has finished.
        appManager.SetState(CsAppManager.State.selectAnimation);
        appManager.StartNextStep();
    }

    /// <summary>
	/// PressAnimation의 역함수, 기존의 씬으로 돌아감
	/// </summary>
    public IEnumerator BackPressAnimation()
    {
        // Reverse of PressAnimation: returns to the effect screen and leaves the character idle.
        appManager.SetState(CsAppManager.State.transition);

        press.animation.Play("press3_move_in"); // press 애니메이션 인 (버튼이 사라지는 것)
        while (press.animation.IsPlaying("press3_move_in")) yield return null; // 끝까지 대기


        previewIcon.SetActive(false);


        appManager.album.CustomBGRelease();

        appManager.DeactController();
        buttonManager.ActButton(buttonManager.nameBox, false);
        buttonManager.ActButton(buttonManager.btnBgm, false);
        buttonManager.ActButton(buttonManager.btnAlbum, false);
        buttonManager.factoryBackground.gameObject.SetActive(true);

        buttonManager.rail.SetActive(true);
        buttonManager.audioCollider.GetComponent<BoxCollider>().enabled = true;
        

        buttonManager.transitionManager.MoveBack(buttonManager.transEffectManager, buttonManager.transAnimationManager, buttonManager.factoryBackground, CsAppManager.State.selectEffect);

        buttonManager.dummy = scriptMain.GetdummyCharacter();
        // Character 0 keeps its own timers and coroutines, so they are cancelled before its
        // controller is cleared; otherwise a pending PlayNextAnim or WaitTalk would restart the
        // talk.
        if (contiManager.saveCharIndex == 0)
        {
            buttonManager.dummy.GetComponent<CsAnimatorManager>().CancelInvoke("WaitTalk");
            buttonManager.dummy.GetComponent<CsAnimatorManager>().StopAllCoroutines();
            buttonManager.dummy.GetComponent<CsAnimatorManager>().CancelInvoke("PlayNextAnim");
            buttonManager.dummy.GetComponent<CsAnimatorManager>().isTalk = false;
            buttonManager.dummy.GetComponent<Animator>().runtimeAnimatorController = null;
            // Index 9 moves the character into its talk chain, which clears isTalk and resets the
            // photo animation.
            buttonManager.dummy.GetComponent<CsAnimatorManager>().ChangeAnim(9);
        }
        else
        {
            contiManager.ActiveChar(0);
        }

        // Pending scene timers are dropped so the scene doesn't carry on after leaving.
        if (contiManager.IsInvoking())
        {
            contiManager.CancelInvoke("calAnimTime");
            contiManager.CancelInvoke("WaitStartAnim");
        }
		
		// 사라지는 연출
        press.animation.Play("press3_move_out"); // press 애니메이션 아웃 (기존 버튼이 다시 나오고 레일 연출물도 정리한다)
        while (press.animation.IsPlaying("press3_move_out")) yield return null; // 끝까지 대기

        buttonManager.effectManager.SmokeDown();
    }

    //애니매이션 상태 변경시 메소드
    void OnStateChange(CsAppManager.State state)
    {
        // Not after a scene pick (selectAnimation -> transition -> selectAnimation), which keeps savedIndex.
        if (state == CsAppManager.State.selectAnimation && appManager.GetSavedState() != CsAppManager.State.selectAnimation)
        {
            ResetAnimation();
        }
        //공유에서 영상 다시 만들기 인경우
        if(state == CsAppManager.State.selectAnimation && appManager.GetSavedState() == CsAppManager.State.share)
        {
            shareManager.GridPosReset();
        }
    }

    //컨티 매니저 캐릭터 지정
    public void SetContiManager()
    {
        contiManager = appManager.GetContiManager();
        
        appManager.UpdateSceneAnim();
    }

    // Child Texture 반환
    public UITexture GetChildTexture(int index)
    {
        return animationGrid.GetChild(index).GetComponent<UITexture>();
    }

    // 영상 텍스쳐를 세팅(애니메이션 영상 최신화)
    public void SetThumnailImg(int sceneNum, bool isActive)
    {
        if (contiManager == null)
        {
            return;
        }


        // The scene number is used directly as the child index, so the grid's child order must
        // match the scene numbering.
        GetChildTexture(sceneNum).mainTexture = contiManager.GetThumnailTexture(sceneNum);
        GetChildTexture(sceneNum).color = new Color(1f, 1f, 1f);

        GetChildTexture(sceneNum).GetComponent<CsPressBtn>().SetOriginalTexture(contiManager.GetThumnailTexture(sceneNum));
        GetChildTexture(sceneNum).GetComponent<CsPressBtn>().SetPressedTexture(contiManager.GetPressedThumnailTexture(sceneNum));
        
        GetChildTexture(sceneNum).transform.FindChild("tempLabel").GetComponent<MiLocalizaionLabel>().GetLocalization(int.Parse(contiManager.GetThumnailText(sceneNum)));

        // The lock overlay is created once for each thumbnail and then only toggled on later
        // calls.
        if (!animationGrid.GetChild(sceneNum).transform.FindChild("donotAccess"))
        {
            GameObject o = Instantiate(donotAccess) as GameObject;
            o.transform.name = "donotAccess";
            o.transform.parent = animationGrid.GetChild(sceneNum);
            o.transform.localPosition = new Vector3(0, 0, 0);
            o.transform.localScale = new Vector3(1, 1, 1);
            o.GetComponent<UISprite>().depth = 2;
        }
        animationGrid.GetChild(sceneNum).transform.FindChild("donotAccess").gameObject.SetActive(isActive);
        if (selectSceneBtn != null)
        {
            if (int.Parse(selectSceneBtn.name.Substring(5)) == sceneNum)
            {
                // Once the selected scene is unlocked, its preview icon is hidden straight away.
                if (!selectSceneBtn.FindChild("donotAccess").gameObject.activeSelf)
                {
                    previewIcon.SetActive(false);
                }
            }
        }
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a character's state chain: each index plays a controller and schedules the next index after
/// the clip's length; index 10 is the voice-driven talk.
/// </summary>
public class CsAnimatorManager : MonoBehaviour {

    public CharacterType characterType = CharacterType.BANC_Character; // 캐릭터 타입을 결정하는 변수

    public enum CharacterType
    {
        BANC_Character, SD_Character
    }

    /// <summary>
    /// Arrays are sized 12, matching indices 0–11 used by ChangeAnim; a higher index throws.
    /// </summary>
    public RuntimeAnimatorController[] characterControllers = new RuntimeAnimatorController[12];

    public bool isTalk = false;
    public float recordedTime = 0;

    public Animator character;

    public tk2dSpriteAnimation[] faces = new tk2dSpriteAnimation[12];
    public CsFacialController[] sdFaceAnims = new CsFacialController[12];

    public tk2dSpriteAnimator face;

    public tk2dSpriteAnimator normalMouth;
    public tk2dSpriteAnimator normalLEye;
    public tk2dSpriteAnimator normalREye;

    private int faceCount = 0;
    private int nextAnim = 0;

    private float animDelay = 0;

    CsAppManager appManager;
    CsContiManager contiManager;

    public CsFacialController sdFace;

    IfacialBehavior facialBehavior = null;

	void Awake()
	{
        if (characterType == CharacterType.BANC_Character)
        {
            facialBehavior = new BancFace(transform);
        }
        if (characterType == CharacterType.SD_Character)
        {
            facialBehavior = new SDFace(transform);
        }

        GetFace();
	}
	
	// Use this for initialization
	void Start () {

        appManager = GameObject.Find("UI_Manager").GetComponent<CsAppManager>();
        contiManager = GetComponent<CsContiManager>();

        // A ChangeAnim called before Start has already taken the Animator, and its controller stays.
        if (character == null)
        {
            character = GetComponent<Animator>();

            // Assigning a controller and then clearing it makes the character start with no controller
            // until ChangeAnim is called.
            character.runtimeAnimatorController = characterControllers[1];
            character.runtimeAnimatorController = null;
        }
	}

    //해당 인덱스에 맞춰서 컨트롤러와 얼굴 등을 바꿔주는 메소드
    public void ChangeAnim(int index){

        // 아직 초기화 전이라면 애니메이터를 가져온다
        if (character == null) {
            character = GetComponent<Animator>();
        }
        
        // Index 0 clears the controller first so that the idle state restarts from the beginning
        // instead of continuing the old one.
        if (index == 0) {
        character.runtimeAnimatorController = null;
        };
		
        character.runtimeAnimatorController = characterControllers[index];            
        
        //실제 캐릭터 이미지 바꾸기
        //특정 애니매이션에는 페이스제어 x
        if (index != 10)
        {
            ChangeFace(index);
        }
		
        switch (index) 
        {
            case 0: // idle
                nextAnim = 0;
                break;
            case 1: // com_awake
                nextAnim = 2;
                break;

            case 2: //talk_idle
                nextAnim = 3;
                break;

            case 3: // com_open
                nextAnim = 4;
                break;

            case 4: // com_open_idle
                nextAnim = 0;
                // After 8 seconds in open idle the chain moves to talk_idle through PlayTitle.
                Invoke("PlayTitle", 8);
                break;
                
            case 5: // com_close
                nextAnim = 6;
                break;
                
            case 6: // com_close_idle
                nextAnim = 6;
                break;

            case 7: // com_talk_end
                nextAnim = 9;

                if(gameObject.name == "con_obj_1(Clone)"){
                    isTalk = false;
                    nextAnim = 10;
                }
                break;

            case 8: // com_close_talk_end
                nextAnim = 6;
                break;
		case 9: // special

                isTalk = false;
                nextAnim = 10;

                appManager.ResetPhotoAnim();

                if (gameObject.name == "con_obj_1(Clone)")
                {
                    // This object skips straight to talk; returning here stops a second
                    // calAnimTime from being scheduled, since the nested call already schedules
                    // one.
                    ChangeAnim(10);
                    return;
                }

		       
                break;
                
            case 10: // talk

                // A talk already in progress isn't restarted; talk loops on itself until
                // CheckVoice ends it.
                if (!isTalk)
                {
                    StopCoroutine("CheckVoice");                   
                   
                    //에디터일 경우 오디오 재생이 기기에서와 차이 남, 따라서 예외처리
	                if (appManager.GetState() == CsAppManager.State.selectEffect)
	                {
		                appManager.SetPos(0);
		                appManager.OnMusicStart();
	                }
	                else
	                {
                        appManager.GetComponent<AudioSource>().time = 0;
		                appManager.AudioPlay();
	                }

                    // Once the recorded length has passed, WaitTalk lets the current loop finish
                    // before stopping the talk.
                    Invoke("WaitTalk", recordedTime);
                    StartCoroutine("CheckVoice");
                }
                nextAnim = 10;
                break;

            case 11: // com_talk_end_idle
                nextAnim = 0;
                break;
        }
		
        // 마지막 얼굴만 보여진후 수정
		Invoke("calAnimTime", 0.05f);
    }
    
    //한 초이가 애니매이션 프레임수로 몇이 되는지 확인
    //한 초이가 17프레임이 되기 때문에 이에 따른 계산이 필요
    void calAnimTime()
    {
        if (appManager == null)
        {
            appManager = GameObject.Find("UI_Manager").GetComponent<CsAppManager>();
        }


        // 총 걸린 시간
        float animLengthTime = character.GetCurrentAnimatorStateInfo(0).length;
        // Whole seconds count as full frame blocks and the fraction is turned into frames; e.g.
        // with animFrame 17 and a length of 1.5s: 1*17+8.5 = 25.5 frames, then 25.5/17 = 1.5s.
        int wholeSeconds = (int)animLengthTime;
        float decimalPoint = animLengthTime - wholeSeconds;
        decimalPoint /= 1f / appManager.animFrame;
        animLengthTime = wholeSeconds * appManager.animFrame + decimalPoint;
        animLengthTime *= 1f / appManager.animFrame;
        animDelay = animLengthTime;
        
        // 예전에 넣어든 PlayNextAnim 동작을 무조건 지운다.
        CancelInvoke("PlayNextAnim");
        
        // 그리고 새로운 딜레이에 맞춰 PlayNextAnim
        Invoke("PlayNextAnim", animDelay);
    }

    void PlayNextAnim()
    {
        ChangeAnim(nextAnim);
    }

    void PlayTitle()
    {
        ChangeAnim(2);
    }
    
    //목소리 입력값을 체크
    IEnumerator CheckVoice()
    {

        isTalk = true;
        bool isPlayFace = false;

        while (isTalk)
        {
            float mic = 0;

            //에디터일경우 별도 콜백 함수 사용
            if (appManager.GetState() == CsAppManager.State.selectEffect)
            {
                mic = appManager.GetMicLevel(appManager.GetPos());
            }
            else
            {
                mic = appManager.GetMicLevel(appManager.GetAudioTime());
            }

            // 인식 상태가 안 좋으면 꺼짐으로 인식하기 때문에 보정을 위한 숫자
            if (mic > 0.3f)
            {
                if (!isPlayFace)
                {
                    isPlayFace = true;

                    ChangeFace(10);
                    MakePlayOnce();
                }

                // The SD face goes on with a clip that is already playing, so it is played on each loud frame.
                if (characterType == CharacterType.SD_Character)
                {
                    isPlayFace = false;
                }
            }
            else
            {
                if (face != null)
                {
                    if (!face.IsPlaying(face.Library.clips[0]))
                    {
                        isPlayFace = false;
                    }
                }
            }

            yield return null;
        }

        // When the talk ends, the pending step is dropped and the end-of-talk state takes over.
        CancelInvoke("PlayNextAnim");
        ChangeAnim(11);
    }

    void WaitTalk()
    {
        StartCoroutine("WaitLastTalk");
    }

    IEnumerator WaitLastTalk()
    {
        int lastLoofState = (int)character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;

        // Waits until normalizedTime passes the next whole number, so the current loop plays to
        // its end.
        while (!(character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= lastLoofState + 1))
        {
            yield return null;
        }

        isTalk = false;
    }

    //SD 캐릭터 페이셜 부착 및 교체
    public void ChangeFace(int index)
    {
        if (facialBehavior == null)
        {
            return;
        }

        if (characterType == CharacterType.BANC_Character)
        {
             facialBehavior.ChangeFacialBasic(faces[index].transform);
        }

        if (characterType == CharacterType.SD_Character)
        {
            // 목소리에 의해 입 바뀌는 거에 따른 방법 제외
            if (index == 10)
            {
                facialBehavior.ChangeFacialBasic(sdFaceAnims[index].transform, false);
            }
            else
            {
                facialBehavior.ChangeFacialBasic(sdFaceAnims[index].transform);
            }
        }
    }

    // 애니매이션 강제 초기화
    public void CancelInvokeAll()
    {
        CancelInvoke("PlayNextAnim");
        CancelInvoke("WaitTalk");
        CancelInvoke("calAnimTime");
        CancelInvoke("PlayTitle");
    }
    
    
    // 강제로 교체한 뒤 해당 인덱스에 맞춰서 강제로 목소리 다음 프레임으로 넘겨서 프레임 튐 현상 막기
    public void MakePlayOnce()
    {
        facialBehavior.MakePlayOnceBasic();
    }

    //편하게 눈, 입 가져오도록 한 작업용 메소드
    public void GetFace()
    {
        facialBehavior.GetFacialBasic();
    }
}

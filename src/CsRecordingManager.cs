/*
 * Runs the record button of the recording screen, with isRecording choosing between starting and
 * stopping. A first tap stops audio and plays a countdown; then AfterCount starts the timer,
 * visualizer and recording and sets the state to recording. A second tap, once CsPlayNo reports
 * ReadyListen, stops recording, rewinds, hands the recorded time to the conti and animator
 * managers and moves to the next step. If the app pauses during recording, interrupted is set, and
 * when focus returns RecordingInterrupt undoes the recording and goes back to recordSetting.
 */
using UnityEngine;
using System.Collections;

public class CsRecordingManager : MonoBehaviour
{
    public AudioListener mainAudio;

    public GameObject recordBtn;
    public GameObject recordingBtn;
    public GameObject round;
    public GameObject square;

    public CsButtonManager buttonManager;
    public CsAppManager appManager;
    public CsAnimationSelect animationManager;
    public CsContiManager contiManager;
    public CsNameClipping nameClippingManager;
    public CsVisualizer visualizer;
    public CsAnimatorManager animatorManager;
    public CsSoundManager soundManager;

    public GameObject playNoCollider;
    public CsPlayNo playNo;
    public CsTimeCount timeCount;
    public UISprite screen;
    public UILabel timeLabel;

    bool isInit;
    bool isRecording;		// 녹음을 시작하였는지 
    public float recordedTime;
    float startRecordTime;

	public GameObject count;
	bool interrupted;		// 백그라운드에 갔을 때 true로 변경 

    private void Awake()
    {
        isRecording = false;
        isInit = false;
    }

    public void TouchRecordBtn()
    {
        // Taps in any other state are ignored.
        if(appManager.GetState() != CsAppManager.State.recordSetting &&
            appManager.GetState() != CsAppManager.State.recording)
        {
            return;
        }

        // Refreshes playNo's stored animation time before either branch runs.
        playNo.DelayTime();
        
        if(isRecording)     // recording
        {
            // Stopping is refused until the recording-start animation scheduled by ActiveCollider
            // has ended.
            if(!transform.parent.GetComponent<CsPlayNo>().ReadyListen())
            {
                return;
            }
			
			appManager.OnRecordStop();		// 녹음을 끝낸다 
            
            appManager.SetPos(0);		// 처음 부터 읽는다 
            
			timeCount.TimeCountStop();
            
            visualizer.VisualizerEnd();
            
            // Cancels the pending EndAnim so it cannot show playNoCollider again after recording
            // stops.
            playNo.CancelInvoke("EndAnim");
            
            playNoCollider.SetActive(false);
            
            animatorManager.ChangeAnim(7);
            animatorManager.ChangeFace(0);

            // Both managers get the same time from timeCount, read after TimeCountStop.
            contiManager.recordedTime = timeCount.GetTime();
            animatorManager.recordedTime = timeCount.GetTime();

            round.SetActive(true);
            square.SetActive(false);
            screen.spriteName = "rc_cp_screen";
            timeLabel.color = new Color(0.258f, 0.258f, 0.258f);

			appManager.StopNextStep();		// next(콘티) 버튼을 안내할 때에 취소한다.
            buttonManager.Next();		// 다음(콘티 만들기) 버튼으로 이동 

            isRecording = false;
        }
        else        // start recording
        {
            appManager.TutorialStop();
            soundManager.AllAudioStop();

            // The button stays disabled during the countdown so a second tap cannot start another
            // Count; AfterCount enables it again.
            recordBtn.GetComponent<BoxCollider>().enabled = false;
            
			StartCoroutine("Count");
        }
    }

	IEnumerator Count()
	{
		count.SetActive(true);
		count.animation.Play();
		while(count.animation.isPlaying)
		{
			yield return null;
		}
		count.SetActive(false);
		
		AfterCount();
	}
	
	public void InitCount()
	{
		// Stops a running countdown before AfterCount, so recording never starts; this also stops
		// any other coroutine on this component.
		StopAllCoroutines();
		count.SetActive(false);
	}
	
	// 카운팅이 끝난 후
	void AfterCount()
	{
        nameClippingManager.PauseSlide();
        nameClippingManager.gameObject.SetActive(false);

		timeCount.TimeCountStart();

        // Cancels a pending PlayTitle call so the title animation cannot replace the recording
        // animation.
        animatorManager.CancelInvoke("PlayTitle");
		animatorManager.ChangeAnim(5);

		// Clears ReadyListen and schedules it again for the end of animation 5, which gates the
		// stop branch.
		transform.parent.GetComponent<CsPlayNo>().ActiveCollider();

		round.SetActive(false);
		square.SetActive(true);
		screen.spriteName = "rc_cp_screen_a";
		timeLabel.color = new Color(0.835f, 0f, 0f);
		
        appManager.OnRecordStart();		// 녹음을 시작한다.
        
        visualizer.VisualizerStart();

        recordBtn.GetComponent<BoxCollider>().enabled = true;
        
        // The state switches only after recording has started, so the next TouchRecordBtn takes
        // the stop branch.
        appManager.SetState(CsAppManager.State.recording);

        appManager.TutorialPlay();
        
        isRecording = true;
	}

    public void RecordingCancel()   // from CsAppManager
    {
        round.SetActive(true);
        square.SetActive(false);

        visualizer.ResetVisualizer();

        appManager.OnRecordStop();

        TxtSpriteChange("rc_bt_record");

        isRecording = false;
    }

    public float GetRecordedTime()
    {
        return timeCount.GetTime();
    }

    void TxtSpriteChange(string name)
    {
    }

    void OnStateChange(CsAppManager.State state)
    {
        if(state == CsAppManager.State.recordSetting)
        {
            appManager.TutorialPlay();

            appManager.LoadMusic();

            // Coming back from selectAnimation resets the chosen animation.
            if(appManager.GetSavedState() == CsAppManager.State.selectAnimation)
            {
                animationManager.ResetAnimation();
            }
            // The title scrolls again only when coming back from main or from selectEffect.
            if(appManager.GetSavedState() == CsAppManager.State.main || appManager.GetSavedState() == CsAppManager.State.selectEffect)
            {
                nameClippingManager.gameObject.SetActive(true);
                nameClippingManager.SlideStart();
            }
        }
    }

    public void TimeReset()
    {
        screen.spriteName = "rc_cp_screen";
        timeLabel.color = new Color(0.258f, 0.258f, 0.258f);
        timeCount.TimeCountReset();
    }

    public float GetTime()
    {
        return timeCount.GetTime();
    }

    void SetAnimatorManager()
    {
        animatorManager = appManager.GetAnimatorManager();
    }
    
    void SetSoundManager()
    {
        soundManager = appManager.GetSoundManager();
    }

    public void SetContiManager()
    {
        contiManager = appManager.GetContiManager();
    }

	void RecordingInterrupt()
	{
		// Runs only after OnApplicationPause has marked the recording as interrupted.
		if(!interrupted)
		{
			return;
		}

		appManager.SetState(CsAppManager.State.recordSetting);

		interrupted = false;
		
		round.SetActive(true);
		square.SetActive(false);
		
		recordBtn.SetActive(true);
		recordBtn.GetComponent<BoxCollider>().enabled = true;
		
		recordingBtn.SetActive(false);
		recordingBtn.GetComponent<BoxCollider>().enabled = false;
		
		nameClippingManager.gameObject.SetActive(true);
		nameClippingManager.SlideStart();
		
		appManager.OnRecordStop();
		
		appManager.SetPos(0);
		
		timeCount.TimeCountStop();
		timeCount.TimeCountReset();

		timeCount.gameObject.SetActive(false);
		
		visualizer.VisualizerEnd();
		
		playNo.CancelInvoke("EndAnim");
		
		playNoCollider.SetActive(false);
		
		animatorManager.ChangeAnim(0);
		animatorManager.ChangeFace(0);
		
		screen.spriteName = "rc_cp_screen";
		timeLabel.color = new Color(0.258f, 0.258f, 0.258f);
		
		isRecording = false;
		
		// The music reload and a second collider enable follow 0.5 seconds later in DelayRecReset.
		Invoke("DelayRecReset",0.5f);
	}
	
	void DelayRecReset()
	{
		recordBtn.GetComponent<BoxCollider>().enabled = true;
		
		appManager.LoadMusic();
	}
	
	void OnApplicationFocus(bool _state)
	{
		// Regaining focus while still recording triggers the reset; RecordingInterrupt itself
		// checks that a pause came first.
		if(_state && appManager.GetState() == CsAppManager.State.recording)
		{
			RecordingInterrupt();
		}
	}
	
	void OnApplicationPause(bool _state)// for android
	{

		// Only a pause during recording is marked.
		if(_state && appManager.GetState() == CsAppManager.State.recording)
		{
			interrupted = true;
		}
	}

}

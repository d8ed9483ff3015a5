/*
 * Drives the tutorial: it keeps its own step and, on each Play or Stop, reads the app manager's
 * current screen and passes the call to the matching tutorial part found among its children. Play
 * moves the step forward only from the step expected just before, so a repeated Play on one screen
 * leaves the step unchanged. Stopping on the scene-select screen starts Finish, which after
 * delayTime reports completion to the app manager unless the app is on login. Done closes every
 * part, writes a marker file and removes this object.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Root of the tutorial prefab. Holds the tutorial state and hands each call of CsAppManager to the
/// part of the screen the app is on; its direct children are the five parts.
/// </summary>
public class CsTutorialManager : MonoBehaviour
{
    public enum TutorialState
    {
        main,
        main_next,
        transition,
        recordSetting,
        recording,
        voiceEffect,
        voiceEffect_next,
        characterControll_2,
        characterControll_3,
        characterControll_4,
        characterControll_5,
        characterControll_6,
        photoTutorial
    }

    // Seconds a hint stays before the next step.
    public float delayTime = 1.0f;

    /// <summary>
    /// Step of the tutorial, separate from the app manager's screen state; within this class only
    /// Play and SetState change it.
    /// </summary>
    private TutorialState state = TutorialState.main;
    private CsAppManager appManager;

    public TutorialState GetState()
    {
        return state;
    }

    public void SetState(TutorialState _state)
    {
        state = _state;
    }

    /// <summary>
    /// The app manager is looked up once on the parent and cached; if the parent has none, the
    /// result stays null and every later call looks again.
    /// </summary>
    public CsAppManager GetAppManager()
    {
        if (appManager == null)
            appManager = transform.parent.GetComponent<CsAppManager>();
        return appManager;
    }

    /// <summary>
    /// GetComponentInChildren searches this object and its active children, so each part type must
    /// exist once, active, beneath this root. A missing or inactive part gives null, and the
    /// forwarding calls below then throw.
    /// </summary>
    T Part<T>() where T : Component
    {
        return GetComponentInChildren<T>();
    }

    public CsTutorialCharacterControl GetTutorialCharacterControl()
    {
        return Part<CsTutorialCharacterControl>();
    }

    /// <summary>
    /// Each screen case still calls its part's Play when the step does not match. For example, a
    /// step of main on the record-setting screen stays main. Screens not listed, such as login, do
    /// nothing here.
    /// </summary>
    public void Play()
    {
        switch (GetAppManager().GetState())
        {
            case CsAppManager.State.main:
                Part<CsMainT>().Play();
                break;
            case CsAppManager.State.recordSetting:
                if (state == TutorialState.main_next)
                    state = TutorialState.recordSetting;
                Part<CsTutotialRecordSetting>().Play();
                break;
            case CsAppManager.State.recording:
                if (state == TutorialState.recordSetting)
                    state = TutorialState.recording;
                Part<CsTutorialRecording>().Play();
                break;
            // The voice-effect step can be reached from recording or from transition; any other
            // step, such as main_next, is kept as it is.
            case CsAppManager.State.selectEffect:
                if (state == TutorialState.recording || state == TutorialState.transition)
                    state = TutorialState.voiceEffect;
                Part<CsTutorialVoiceEffect>().Play();
                break;
            case CsAppManager.State.selectAnimation:
                GetTutorialCharacterControl().Play();
                break;
        }
    }

    /// <summary>
    /// Stop never changes the step, and the main screen has no case, so Stop there does nothing.
    /// </summary>
    public void Stop()
    {
        switch (GetAppManager().GetState())
        {
            case CsAppManager.State.recordSetting:
                Part<CsTutotialRecordSetting>().Stop();
                break;
            case CsAppManager.State.recording:
                Part<CsTutorialRecording>().Stop();
                break;
            case CsAppManager.State.selectEffect:
                Part<CsTutorialVoiceEffect>().Stop();
                break;
            case CsAppManager.State.selectAnimation:
                // Leaving the scene screen is the tutorial's last step.
                GetTutorialCharacterControl().Stop();
                // The coroutine is started by name, so the string must match the Finish method
                // below exactly.
                StartCoroutine("Finish");
                break;
        }
    }

    /// <summary>
    /// The wait of delayTime, 1 second by default, leaves the last hint on screen. The app state is
    /// read again afterwards because the screen may have changed during the wait.
    /// </summary>
    IEnumerator Finish()
    {
        yield return new WaitForSeconds(delayTime);
        // On the login screen the log-in ends it.
        if (GetAppManager().GetState() != CsAppManager.State.login)
            GetAppManager().TutorialDone();
    }

    public void StartNextStep()
    {
        // SendMessage reaches every component on the character-control part's object that has a
        // StartNextStep method; with the default options Unity logs an error if none has one.
        GetTutorialCharacterControl().SendMessage("StartNextStep");
    }

    public void StopNextStep()
    {
        // Only the recording and voice-effect parts get StopNextStep; on any other screen the call
        // is ignored.
        if (GetAppManager().GetState() == CsAppManager.State.recording)
            Part<CsTutorialRecording>().SendMessage("StopNextStep");
        else if (GetAppManager().GetState() == CsAppManager.State.selectEffect)
            Part<CsTutorialVoiceEffect>().SendMessage("StopNextStep");
    }

    /// <summary>
    /// Download and touch-me hints belong to the main-screen part.
    /// </summary>
    public void PlayDownloadText() { Part<CsMainT>().PlayDownloadText(); }
    public void StopDownloadText() { Part<CsMainT>().StopDownloadText(); }
    public void PlayTouchMeText() { Part<CsMainT>().PlayTouchMeText(); }
    public void StopTouchMeText() { Part<CsMainT>().StopTouchMeText(); }

    public void TouchBlock() { GetTutorialCharacterControl().TouchBlock(); }
    public void ExtraStep() { GetTutorialCharacterControl().ExtraStep(); }
    public void FadeBackBtn(bool fade) { GetTutorialCharacterControl().FadeBackBtn(fade); }
    public void ChangeBGUI() { GetTutorialCharacterControl().ChangeBGUI(); }
    public void ChangeCharacterUI() { GetTutorialCharacterControl().ChangeCharacterUI(); }

    /// <summary>
    /// These pass straight to the app manager and touch no tutorial state.
    /// </summary>
    public void ActiveAnimationCp() { GetAppManager().ActiveAnimationCp(); }
    public void DeactiveAnimationCp() { GetAppManager().DeactiveAnimationCp(); }
    public void ActiveChangeBtn() { GetAppManager().ActiveChangeBtn(); }
    public void ActiveDoneBtn() { GetAppManager().ActiveDoneBtn(); }

    /// <summary>
    /// Every part is closed first, while the parts still exist under this object; Destroy at the
    /// end removes them all together.
    /// </summary>
    public void Done()
    {
        Part<CsMainT>().Done();
        Part<CsTutotialRecordSetting>().Done();
        Part<CsTutorialRecording>().Done();
        Part<CsTutorialVoiceEffect>().Done();
        GetTutorialCharacterControl().Done();

        // The file holds a single empty TutorialDone element. Save overwrites any earlier file at
        // the same path under the persistent data folder.
        XmlDocument Xml = new XmlDocument();
        Xml.AppendChild(Xml.CreateElement("TutorialDone"));
        Xml.Save(Application.persistentDataPath + "/TutorialDone.xml");

        Destroy(gameObject);
    }
}

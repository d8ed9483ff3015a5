/*
 * Replays the recorded voice on the current character when its collider is touched, but only while
 * effects are being chosen. effectManager.isVoice and the collider together work as a lock: a
 * touch sets the flag and disables the collider, and ReplayVoiceCollider clears both half a second
 * later.
 */
using UnityEngine;

public class CsAudioReplay : MonoBehaviour
{
    CsAppManager appManager;
    CsRecordingManager recordingManager;
    CsVoiceEffect effectManager;
    public CsAnimatorManager animatorManager;

    public GameObject audioCollider;

    void Awake()
    {
        appManager = transform.root.GetComponent<CsAppManager>();
        recordingManager = transform.parent.GetComponentInChildren<CsRecordingManager>();
        effectManager = transform.parent.GetComponentInChildren<CsVoiceEffect>();
    }
    void OnTouchUp()
    {
        if (appManager.GetState() != CsAppManager.State.selectEffect)
            return;
        // Stays null until SetAnimatorManager fetches it from the app manager, so touches before
        // that do nothing.
        if (!animatorManager)
            return;
        if (effectManager.isVoice)
        {
            return;
        }
        else
        {
            effectManager.isVoice = true;
        }

        
        // A talk in progress is cut off and restarted, because ChangeAnim(10) only plays the audio
        // from the start when isTalk is false.
        if (animatorManager.isTalk)
        {
            animatorManager.StopAllCoroutines();
            animatorManager.CancelInvoke("PlayNextAnim");
            animatorManager.CancelInvoke("WaitTalk");
            animatorManager.isTalk = false;
            
            animatorManager.ChangeAnim(10);
        }
        else
        {
            animatorManager.StopAllCoroutines();
            animatorManager.CancelInvoke("PlayNextAnim");
            animatorManager.CancelInvoke("WaitTalk");
            // Index 9 sets isTalk to false and queues talk (10) as the next animation, so the
            // voice starts after this animation ends.
            animatorManager.ChangeAnim(9);
        }

        audioCollider.GetComponent<BoxCollider>().enabled = false;
        Invoke("ReplayVoiceCollider", 0.5f);
    }

    void ReplayVoiceCollider()
    {
        // If the state has left selectEffect by now, the flag stays set and the collider stays
        // disabled.
        if (appManager.GetState() != CsAppManager.State.selectEffect)
            return;
        effectManager.isVoice = false;
        audioCollider.GetComponent<BoxCollider>().enabled = true;
    }

    void SetAnimatorManager()
    {
        animatorManager = appManager.GetAnimatorManager();
    }	
}

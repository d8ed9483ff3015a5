/*
 * Handles voice effect picks in the selectEffect state. Each pick spawns a smoke prefab tinted by
 * the effect's name, moves the highlight onto the picked item and reports its name to the app
 * manager. isVoice blocks new picks for one second after each one, and smokeCount counts spawned
 * smoke until CheckSmoke brings it back to zero. OnStateChange resets the highlight in the main
 * state and starts the smoke rise when a transition begins with selectEffect saved.
 */
using UnityEngine;

public class CsVoiceEffect : MonoBehaviour {
    private CsAppManager appManager;
    private CsRecordingManager recordingManager;

    public CsContiManager contiManager;
    public CsAnimatorManager animatorManager;

    public Transform selectLight, firstEffect, effectGrid;
    public Transform smoke_1;

    public Transform effect;
    public GameObject smokeEffect;

    public bool isSmoke,isVoice;
    private bool isGuide;

    private int smokeCount;

    private void Awake() {
        appManager = transform.parent.parent.GetComponent<CsAppManager>();
        recordingManager = transform.parent.GetComponentInChildren<CsRecordingManager>();
        isSmoke = false;
        isVoice = false;
        smokeCount = 0;
    }

    public void SetEffect(Transform _transeffect) {
        if( appManager.GetState() != CsAppManager.State.selectEffect ) return;

        // The tutorial stops on every tap in this state, even a tap that the isVoice check below
        // rejects.
        appManager.TutorialStop();

        if(isVoice) return;

        isVoice = true;
        GameObject smoke = Instantiate(smokeEffect) as GameObject;
        smoke.GetComponent<CsCheckSmoke>().SetVoiceEffect( transform );

        // effect must be set before SetSmokeColor runs. That method reads its name and then sets
        // it back to null, so GetEffect returns null outside this call.
        effect = _transeffect;
        SetSmokeColor(smoke);
        isSmoke = true;

        smokeCount ++;

        MoveSelectLight(_transeffect);
        // ReplayVoice clears isVoice one second later.
        Invoke("ReplayVoice", 1f);
    }

    private void SetSmokeColor(GameObject smokeObject){
        // The channel values go through CsSmokeColor.SetColor, which divides them by 255; a name
        // not listed here leaves the prefab's own color.
        switch (GetEffect().name)
        {
            case "none":
                smokeObject.GetComponent<CsSmokeColor>().SetColor(294, 235, 208);
                break;
            case "mos":
                smokeObject.GetComponent<CsSmokeColor>().SetColor(120, 144, 156);
                break;
            case "bear":
               smokeObject.GetComponent<CsSmokeColor>().SetColor(121, 85, 72);
                break;
            case "cave":
                smokeObject.GetComponent<CsSmokeColor>().SetColor(117, 117, 117);
                break;
            case "robot":
                smokeObject.GetComponent<CsSmokeColor>().SetColor(0, 150, 136);
                break;
            case "devil":
                smokeObject.GetComponent<CsSmokeColor>().SetColor(244, 67, 54);
                break;
            case "helium":
                smokeObject.GetComponent<CsSmokeColor>().SetColor(147, 117, 205);
                break;
            case "echo":
                smokeObject.GetComponent<CsSmokeColor>().SetColor(249, 168, 37);
                break;
            default:
                break;
        }
        effect = null;
    }

    private void ReplayVoice() {
        isVoice = false;
    }

    public void ResetEffect() {
        // Puts the scrolling grid back to its start position and clip offset, then highlights
        // firstEffect. That also reports firstEffect's name to the app manager as the current
        // effect.
        effectGrid.localPosition = new Vector3( -400, -782 , 0 );
        effectGrid.GetComponent<UIPanel>().clipOffset = new Vector2(0f , 0f);
        MoveSelectLight(firstEffect);
    }

    private void MoveSelectLight( Transform selectedEffect ) {
        // The highlight is parented to the picked item and placed at the fixed offset (66, -75)
        // inside it.
        selectLight.parent = selectedEffect;
        selectLight.transform.localPosition = new Vector3( 66 , -75 , 0 );

        appManager.SetVoiceEffect(selectedEffect.name);
    }

    private void OnStateChange( CsAppManager.State state ) {
        if ( state == CsAppManager.State.selectEffect ) {
            // Entering selectEffect allows picks again and starts the tutorial again.
            isVoice = false;
             appManager.TutorialPlay();
        }

        if ( state == CsAppManager.State.transition && appManager.GetSavedState() == CsAppManager.State.selectEffect ) {
            smoke_1.animation.Play( "smokeUp" );
        }

        if ( state == CsAppManager.State.main ) {
            ResetEffect();
        }
    }

    public void SmokeDown() {
        smoke_1.animation.Play( "smokeDown" );
    }

    public void CheckSmoke(){
        // With two smokes spawned, the first call leaves the count at 1 and returns; the second
        // brings it to 0 and clears isSmoke.
        smokeCount --;
        if(smokeCount > 0) return;
        isSmoke = false;
    }

    public Transform GetEffect() {
        return effect;
    }

    private void SetAnimatorManager() {
        animatorManager = appManager.GetAnimatorManager();
    }
}

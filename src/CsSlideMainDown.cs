/*
 * Handles a press on a small slide handle on the animation-selection screen that drops the main
 * view down. On press it disables the collider of every animation-grid item and grows its own
 * collider to cover the screen, so releasing anywhere ends the drag. On exit it calls
 * DropDownMain(false) and shrinks the collider back. OnEnable restores the small collider and
 * clears isPress, so each showing starts fresh.
 */
using UnityEngine;

public class CsSlideMainDown : MonoBehaviour {

    public CsMain scriptMain;
    CsAnimationSelect animationManager;
    CsAppManager appManager;
    public bool isPress;

    // Use this for initialization
    void Awake () {
        // scriptMain must be assigned in the inspector, because animationManager is read from it
        // as soon as Awake runs.
        animationManager = scriptMain.animationManager;
        appManager = transform.root.GetComponent<CsAppManager>();
        isPress = false;
    }

    void OnEnable()
    {
        GetComponent<BoxCollider>().center = new Vector3(0,-58,0);
        GetComponent<BoxCollider>().size = new Vector3(158,116,0);
        isPress = false;
    }

    void OnTouchDown()
    {
        if(appManager.GetState() != CsAppManager.State.selectAnimation)
            return;

        for( int i = 0; i < animationManager.animationGrid.childCount; i++ )
            animationManager.animationGrid.GetChild(i).GetComponent<BoxCollider>().enabled = false;

        isPress = true;

        // Full-screen 1080 by 1920 box whose centre sits 900 units below the small box's centre.
        GetComponent<BoxCollider>().center = new Vector3(0,-958,0);
        GetComponent<BoxCollider>().size = new Vector3(1080,1920,0);
    }

    void OnTouchExit()
    {
        if( appManager.GetState() != CsAppManager.State.selectAnimation)
            return;

        // An exit without a preceding press in this state is ignored, so DropDownMain is not
        // called twice.
        if( !isPress )
            return;
       
        isPress = false;

        //튜토리얼 상태라면 done text 안띄우기
        if(appManager.tutorialManager != null)
        {
            appManager.tutorialManager.GetTutorialCharacterControl().GetDoneText().gameObject.SetActive(false);
        }


        scriptMain.DropDownMain(false);

        GetComponent<BoxCollider>().center = new Vector3(0,-58,0);
        GetComponent<BoxCollider>().size = new Vector3(158,116,0);
    }
}

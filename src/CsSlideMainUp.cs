/*
 * Counterpart of the down handle. A press grows its collider to full screen, and the release shows
 * the tutorial done text if a tutorial manager exists. The release then calls MainMoveUp and
 * shrinks the collider back. Unlike the down handle, it does not check the app state.
 */
using UnityEngine;


public class CsSlideMainUp : MonoBehaviour {
    
    CsMain scriptMain;
    CsAppManager appManager;

    bool isPress;

    // Use this for initialization
    void Awake () {
        scriptMain = transform.parent.GetComponent<CsMain>();
        appManager = transform.root.GetComponent<CsAppManager>();
        isPress = false;
    }
    
    void OnTouchDown()
    {
        isPress = true;

        GetComponent<BoxCollider>().center = new Vector3(0,-898,-500);
        GetComponent<BoxCollider>().size = new Vector3(1080,1920,0);
    }

    void OnTouchExit()
    {
        if( !isPress )
            return;

        isPress = false;

        //튜토리얼 상태라면 done text 띄우기
        if(appManager.tutorialManager != null)
        {
            appManager.tutorialManager.GetTutorialCharacterControl().GetDoneText().gameObject.SetActive(true);
        }
        
        scriptMain.MainMoveUp();

        GetComponent<BoxCollider>().center = new Vector3(0,-58,-500);
        GetComponent<BoxCollider>().size = new Vector3(158,123,0);
    }
}

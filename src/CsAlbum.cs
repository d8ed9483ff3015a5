/*
 * Lets the user pick a photo from the device album as a custom background and turn it off again.
 * Awake creates a child object carrying MiAlbumEtcetera and gives it the app manager, plus the app
 * manager's customBG as the plane to draw on. OpenPicker starts the album prompt, and the result
 * comes back through that component to the app manager. CustomBGSet and CustomBGRelease toggle
 * isBg and the cancel button's animation and collider. They also switch the built-in background,
 * which ActBG and DeactBG route by saveCharIndex.
 */
using UnityEngine;

public class CsAlbum : MonoBehaviour
{
    
    private MiAlbumEtcetera miAlbumEtcetera;
    private CsAppManager appManager;
    public bool isBg ;
    public Animation cancelBtn;
    private string filePath_pc;

    void Awake()
    {
        // CsAppManager must sit on the root object, and SetMiAlbumEtcetera reads this field next,
        // so this line has to come first.
        appManager = transform.root.GetComponent<CsAppManager>();
        SetMiAlbumEtcetera();
        isBg  = false;
    }

    void SetMiAlbumEtcetera()
    {
        GameObject objMiAlbum = new GameObject();
        objMiAlbum.transform.parent = this.transform;
        objMiAlbum.transform.name = "MiAlbumEtcetera";
        objMiAlbum.AddComponent<MiAlbumEtcetera>();
        miAlbumEtcetera = objMiAlbum.GetComponent<MiAlbumEtcetera>();
        miAlbumEtcetera.appManager = this.appManager;
        miAlbumEtcetera.picturePlane = appManager.customBG ;
    }

    public void OpenPicker()
    {
        appManager.photoLoading.SetActive(true);
        miAlbumEtcetera.ClickProcess();

    }
    public void BgmOnOff()
    {
        // The picker opens only on the animation-selection screen; in any other state the call
        // does nothing.
        if(appManager.GetState() != CsAppManager.State.selectAnimation)
            return;
            
        OpenPicker();
    }

    public void CustomBGSet()
    {
        DeactBG();
        isBg = true;
        cancelBtn.Play("BubbleOpen");
        cancelBtn.GetComponent<BoxCollider>().enabled = true;
    }
    public void CustomBGSet(string _path)
    {
        // Loads the photo from the path before switching the built-in background off; otherwise it
        // matches the parameterless overload.
        appManager.GetPhotoFromPath(_path);
        DeactBG();
        isBg = true;
        cancelBtn.Play("BubbleOpen");
        cancelBtn.GetComponent<BoxCollider>().enabled = true;
    }

    public void CustomBGRelease()
    {
        isBg = false;
        appManager.UnloadPhoto();
        ActBG();
        cancelBtn.Play("BubbleClose");
        cancelBtn.GetComponent<BoxCollider>().enabled = false;

    }
    public void DeactBG()
    {
        // A saveCharIndex of 0 sends the background switch to the app manager and any other value
        // to the conti manager; ActBG uses the same split.
        if(appManager.GetContiManager().saveCharIndex == 0)
        {
            appManager.DeactBG();
        }
        else
        {
            appManager.GetContiManager().DeactBG();
        }
    }
    public void ActBG()
    {
        if(appManager.GetContiManager().saveCharIndex == 0)
        {
            appManager.ActBG();
        }
        else
        {
            appManager.GetContiManager().ActBG();
        }
    }

}

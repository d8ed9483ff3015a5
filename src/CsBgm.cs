/*
 * Toggles background music from its button while a scene is being picked, and keeps isBgm and the
 * button sprite in step.
 */
using UnityEngine;

public class CsBgm : MonoBehaviour
{
    CsAppManager appManager;
    public UISprite BgmBtn;
    public bool isBgm;

    void Awake()
    {
        appManager = transform.parent.GetComponent<CsAppManager>();
        isBgm = true;
    }



    public void BgmOnOff()
    {
        if (appManager.GetState() != CsAppManager.State.selectAnimation)
            return;
        if (isBgm)
        {
            appManager.GetContiManager().GetSoundManager().CancelBGM();
            appManager.GetContiManager().GetSoundManager().SetBGMVolume(0f);
            BgmBtn.spriteName = "mt_bt_bgm_d";            
            isBgm = false;
        }
        else
        {
            // Turning music back on picks a level: 0.1 while the app's audio source plays, 1 while
            // only the scene plays, and otherwise the volume is not changed here.
            if (appManager.AudioIsPlaying())
            {
                appManager.GetContiManager().GetSoundManager().SetBGMVolume(0.1f);
            }
            else if (appManager.GetContiManager().IsPlaying())
            {
                appManager.GetContiManager().GetSoundManager().SetBGMVolume(1f);
            }
            
            BgmBtn.spriteName = "mt_bt_bgm";
            isBgm = true;
        }
    }

    /// <summary>
    /// Restores the on sprite and flag without touching the volume; PressAnimation calls this
    /// before a new scene plays.
    /// </summary>
    public void ResetBGM()
    {
        BgmBtn.spriteName = "mt_bt_bgm";
        isBgm = true;
    }
}

/*
 * Touching the background switches the screen between the character controls and a
 * background-control layout. From selectAnimation, a touch runs SwithUiControllBG, which plays the
 * buttons' out animations and ends in controllBG. A release then runs SwithUiControllCharacter at
 * once or after a delay, which plays the in animations and returns to selectAnimation. Both
 * coroutines are stopped before either one starts, and bgControlUi records which layout is
 * showing. StopSwitchBG aborts both and enters changeCharacter instead.
 */
using UnityEngine;
using System.Collections;

public class CsTouchCustomBG : MonoBehaviour {
    public CsAppManager appManager;

    public bool isPress;
    public bool bgControlUi;

    /// <summary>
    /// While this is set, the coroutines leave the app state alone, so the changeCharacter state
    /// set by StopSwitchBG is not overwritten.
    /// </summary>
    public bool changeCharacer;

	public UISprite boxSprite;
	public UISprite btnSprite;

    public Transform prevBtn;
    public Transform nextBtn;
    public Transform bgmBtn;
    public Transform albumBtn;
    public Transform changeBtn;
    public Transform controlPanel;

    /// <summary>
    /// Counts OnTouchStay calls, not seconds.
    /// </summary>
    private float stayTime;

    private void OnTouchDown()
    {
		// Touches are ignored mid-transition and while sharing.
		if(appManager.GetState() == CsAppManager.State.transition || appManager.GetState() == CsAppManager.State.share)
			return;

        isPress = true;
        stayTime = 0f;

        appManager.TouchCustomBG();

		// A new touch cancels any pending delayed return to the character controls.
		CancelInvoke("SwitchUICharacter");
        if (appManager.GetState() == CsAppManager.State.selectAnimation)
            SwitchUIBG();

		// The box and button colliders are off for the length of the touch only when the conti is
		// not playing or is at index 0; OnTouchExit applies the same test to turn them back on.
		if(!appManager.GetContiManager().IsPlaying() || appManager.GetContiManager().index == 0)
		{
			boxSprite.GetComponent<BoxCollider>().enabled = false;
			btnSprite.GetComponent<BoxCollider>().enabled = false;
		}
    }

    private void OnTouchStay()
    {
        if (!isPress)
            return;

        stayTime++;
    }

    private void OnTouchExit()
    {
        if (!isPress)
            return;

        isPress = false;

        // A short tap of under 10 stay calls made while already in controllBG restores the
        // character controls at once. Any other release restores them after 1.3 s, for example a
        // long hold, or a tap that ends while the hide animations still hold the state at
        // transition.
        if (stayTime < 10.0f && appManager.GetState() == CsAppManager.State.controllBG)
            SwitchUICharacter();
        else
            Invoke("SwitchUICharacter", 1.3f);
        
        if (!appManager.GetContiManager().IsPlaying() || appManager.GetContiManager().index == 0)
        {
			boxSprite.GetComponent<BoxCollider>().enabled = true;
			btnSprite.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void SwitchUIBG()
    {
        if (!bgControlUi)
        {

			StopCoroutine("SwithUiControllCharacter");
			StopCoroutine("SwithUiControllBG");
            StartCoroutine("SwithUiControllBG");
        }
    }

    /// <summary>
    /// Does nothing in selectAnimation, or when the character layout is already showing.
    /// </summary>
    public void SwitchUICharacter()
    {
        if (appManager.GetState() == CsAppManager.State.selectAnimation)
			return;

		if (bgControlUi)
        {
            StopCoroutine("SwithUiControllCharacter");
            StopCoroutine("SwithUiControllBG");
            StartCoroutine("SwithUiControllCharacter");
        }
    }
    
    private IEnumerator SwithUiControllBG()
    {
        // The state stays transition until the animations finish, which also makes OnTouchDown
        // ignore touches.
        appManager.SetState(CsAppManager.State.transition);

        appManager.ChangeBGUI();

        bgControlUi = true;

		if(!appManager.GetContiManager().IsPlaying() || appManager.GetContiManager().index == 0)
		{
			boxSprite.enabled = false;
			btnSprite.enabled = false;
		}

        prevBtn.animation.Play("prevBtnOut");
        nextBtn.animation.Play("nextBtnOut");
        controlPanel.animation.Play("controllPanelMoveDown");
        changeBtn.animation.Play("namebox_out");
        albumBtn.animation.Play("BubbleClose");
        if (bgmBtn.gameObject.activeSelf)
            bgmBtn.animation.Play("BubbleClose");

		// nextBtn's animation is not awaited; the loop ends once all the other listed animations
		// have stopped.
		while (prevBtn.animation.IsPlaying("prevBtnOut") || controlPanel.animation.IsPlaying("controllPanelMoveDown")
            || changeBtn.animation.IsPlaying("namebox_out") || albumBtn.animation.IsPlaying("BubbleClose")
            || bgmBtn.animation.IsPlaying("BubbleClose"))
        {
            yield return null;
        }

        if(!changeCharacer)
            appManager.SetState(CsAppManager.State.controllBG);
    }

    private IEnumerator SwithUiControllCharacter()
    {
        appManager.SetState(CsAppManager.State.transition);
        appManager.ChangeCharacterUI();

		if(!appManager.GetContiManager().IsPlaying() || appManager.GetContiManager().index == 0)
		{
			boxSprite.enabled = true;
			btnSprite.enabled = true;
		}

        prevBtn.animation.Play("prevBtnIn");
        nextBtn.animation.Play("nextBtnIn");
        controlPanel.animation.Play("controllPanelMoveUp");
        changeBtn.animation.Play("namebox_in");
        albumBtn.animation.Play("BubbleOpen");
        if (bgmBtn.gameObject.activeSelf)
            bgmBtn.animation.Play("BubbleOpen");

		while (prevBtn.animation.IsPlaying("prevBtnIn") || controlPanel.animation.IsPlaying("controllPanelMoveUp")
            || changeBtn.animation.IsPlaying("namebox_in") || albumBtn.animation.IsPlaying("BubbleOpen")
            || bgmBtn.animation.IsPlaying("BubbleOpen"))
        {
            yield return null;
        }
        // Cleared only after the in animations end, so SwitchUIBG is a no-op while they run.
        bgControlUi = false;

        if(!changeCharacer)
            appManager.SetState( CsAppManager.State.selectAnimation );
		
    }

    /// <summary>
    /// Unlike the coroutine, this restores the buttons without waiting for their animations and
    /// leaves the app in changeCharacter.
    /// </summary>
    public void StopSwitchBG()
    {
		if(!appManager.GetContiManager().IsPlaying() || appManager.GetContiManager().index == 0)
		{
			if(boxSprite)
				boxSprite.enabled = true;
			if(btnSprite)
				btnSprite.enabled = true;
		}
		
        bgControlUi = false;
        changeCharacer = true;
		
		CancelInvoke("SwitchUICharacter");
		StopCoroutine("SwithUiControllCharacter");
		StopCoroutine("SwithUiControllBG");

        prevBtn.animation.Play("prevBtnIn");
        nextBtn.animation.Play("nextBtnIn");
        controlPanel.animation.Play("controllPanelMoveUp");
        changeBtn.animation.Play("namebox_in");
        albumBtn.animation.Play("BubbleOpen");
        if (bgmBtn.gameObject.activeSelf)
            bgmBtn.animation.Play("BubbleOpen");

        appManager.SetState(CsAppManager.State.changeCharacter);
    }

    /// <summary>
    /// Only hides the previous button and lowers the control panel; the state and bgControlUi are
    /// left untouched.
    /// </summary>
    public void EnterPreviewMode()
    {
        prevBtn.animation.Play("prevBtnOut");
        controlPanel.animation.Play("controllPanelMoveDown");
    }
}

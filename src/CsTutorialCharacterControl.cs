/*
 * Runs a step-by-step tutorial overlay for the character control screen, driven by a state held in
 * the parent CsTutorialManager. Awake collects the overlay sprites and the scene objects it fades
 * and toggles. A call to Play, a touch on the overlay, or the end of a phase reaches
 * StartNextStep, which picks the coroutine for the current state. Each phase coroutine sets the
 * state to transition, crossfades its text, switches colliders that block or allow touches, then
 * sets the next state. isLock stops touches from starting another phase while a fade or delay is
 * running, ExtraStep branches into a looping photo resize demo, and Stop cancels everything
 * through CancelPhase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CsTutorialCharacterControl : MonoBehaviour
{
    /// <summary>
    /// Found on the parent in Awake; every phase reads and writes its tutorial state, and its
    /// delayTime sets the pause before a phase unlocks.
    /// </summary>
    CsTutorialManager tutotialManager;
    /// <summary>
    /// Reassigned in Awake by searching the button manager for "btn_next", so any value set in the
    /// Inspector is replaced; Update reads its GetPer() every frame.
    /// </summary>
    public CsPressBtn nextBtnScript;
    /// <summary>
    /// The album button's collider; phases turn it off while the album hint owns the screen and
    /// turn it back on when they hand control back.
    /// </summary>
    public BoxCollider albumColl;

    //Tutorial UI
    private UISprite nextDim;
    private UISprite nextGlow;
    private UISprite dim;

    private UISprite album;
    private UISprite photoResize;
    private UISprite storyText;
    private UISprite changeText;
    private UISprite backText;
    private UISprite doneText;

    private UISprite hand;
    private UISprite arrow;
    private UISprite circle;

    /// <summary>
    /// The "deactEffect" child, which StartPhase reparents under anim_0 so it sits on that button.
    /// </summary>
    private Transform btns;
    private Transform animationGrid;
    /// <summary>
    /// The "anim_0" button; its parent is the grid whose colliders LockEffectBtn and
    /// UnlockEffectBtn switch.
    /// </summary>
    public Transform noneBTn;

    private int btnSize;

    /// <summary>
    /// Original sizes captured once in Awake, so Update scales from the fixed base and the shrink
    /// never compounds from frame to frame.
    /// </summary>
    private int spriteWidthDim;
    private int spriteHeightDim;

    private int spriteWidthGlow;
    private int spriteHeightGlow;

    /// <summary>
    /// While true, StartNextStep ignores requests; each phase sets it during its fade and clears it
    /// only after delayTime.
    /// </summary>
    public bool isLock;

    /// <summary>
    /// The two hand poses PhotoTutorialAnim swaps between as the arrow width crosses its threshold.
    /// </summary>
    private string hand1 = "tu_photoro_ic";
    private string hand2 = "tu_09resize_ic";

    //============================================================
    void Awake()
    {
        //tutorial
        tutotialManager = transform.parent.GetComponent<CsTutorialManager>();
        nextBtnScript = tutotialManager.GetAppManager().FindFromChid(tutotialManager.GetAppManager().btnManager.transform, "btn_next").GetComponent<CsPressBtn>();
        albumColl = tutotialManager.GetAppManager().FindFromChid(tutotialManager.GetAppManager().uiBackground, "btn_album").GetComponent<BoxCollider>();

        noneBTn = tutotialManager.GetAppManager().FindFromChid(tutotialManager.GetAppManager().animationSelect.transform, "anim_0");

        nextDim = FindSpriteByName("nexDim");
        nextGlow = FindSpriteByName("nextGlow");
        dim = FindSpriteByName("dim");

        album = FindSpriteByName("t_album");
        photoResize = FindSpriteByName("t_photoResize");
        storyText = FindSpriteByName("t_pickStory");
        changeText = FindSpriteByName("t_changeCharacter");
        backText = FindSpriteByName("t_back");
        doneText = FindSpriteByName("t_done");

        // arrow is a child of hand, and both are nested under photoResize with circle, so the
        // photo demo moves as one group.
        circle = photoResize.transform.FindChild("circle").GetComponent<UISprite>();
        hand = photoResize.transform.FindChild("hand").GetComponent<UISprite>();
        arrow = hand.transform.FindChild("arrow").GetComponent<UISprite>();

        spriteWidthDim = nextDim.width;
        spriteHeightDim = nextDim.height;

        spriteWidthGlow = nextGlow.width;
        spriteHeightGlow = nextGlow.height;

        // Looked up on this object, while noneBTn comes from the animation selector, so btns is
        // not under anim_0 until StartPhase moves it.
        btns = transform.FindChild("deactEffect");
        animationGrid = noneBTn.parent;

        btnSize = btns.childCount;

        //album btn event
        EventDelegate ed = new EventDelegate(albumColl.GetComponent<CsAlbum>(), "BgmOnOff");
        // Clicking the tutorial's album image calls BgmOnOff on the real album's CsAlbum, so the
        // hint acts like the real button.
        EventDelegate.Add(album.transform.FindChild("album_img").GetComponent<UIButton>().onClick, ed);

        //===========================================
        isLock = false;

    }

    void Update()
    {
        // Example: with a base width of 100 and GetPer() returning 0.85, the width becomes 85; the
        // int cast truncates, so 0.857 also gives 85.
        nextDim.width = (int)(spriteWidthDim * nextBtnScript.GetPer());
        nextDim.height = (int)(spriteHeightDim * nextBtnScript.GetPer());

        nextGlow.width = (int)(spriteWidthGlow * nextBtnScript.GetPer());
        nextGlow.height = (int)(spriteHeightGlow * nextBtnScript.GetPer());
    }

    /// <summary>
    /// Looks only at direct children of this object and returns null when none has that name.
    /// </summary>
    private UISprite FindSpriteByName(string name)
    {
        Transform obj = null;
        obj = transform.FindChild(name);
        if (obj != null) {
            return obj.GetComponent<UISprite>();
        } else {
            return null;
        }
    }


    //============================================================

    public void Play()
    {
        PlayTutorial(true);
    }

    public void Stop()
    {
        // StopAllCoroutines also ends PhotoTutorialAnim and any running phase before CancelPhase
        // fades everything out.
        StopAllCoroutines();
        StopNextStep();
    }

    public void ExtraStep()
    {
        // Clears any running phase so only the photo demo and its fade run.
        StopAllCoroutines();
        StartCoroutine("PhotoTutorial");
    }

    public void ChangeBGUI()
    {
        // The two fades are stopped by name before the other starts, so storyText or doneText is
        // never driven up and down at once.
        StopCoroutine("changeCharacterUI");
        StartCoroutine("changeBgUI");
    }

    public void ChangeCharacterUI()
    {
        StopCoroutine("changeBgUI");
        StartCoroutine("changeCharacterUI");
    }
    //========================================

    private void PlayTutorial(bool activation)
    {
        // When the state is characterControll_4, StartNextStep starts Phase5, which sets
        // transition before its first yield, so the check below then returns.
        if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_4) {
            StartNextStep();
        }
        // Only characterControll_2 starts the opening sequence; any other state leaves the overlay
        // as it is.
        if (tutotialManager.GetState() != CsTutorialManager.TutorialState.characterControll_2) {
            return;
        }
        if (activation) {
            StartCoroutine("StartPhase");
        } else {
            StartCoroutine("FadeOut");
        }
    }
    //========================================

    IEnumerator FadeOut()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        float alpha = 1f;
        // The 0.1 step takes about ten frames; the clamp makes alpha reach exactly 0 so the loop
        // ends.
        while (alpha > 0f) {
            alpha -= 0.1f;
            if (alpha < 0f) {
                alpha = 0f;
            }

            // The dim backdrop fades at half strength, matching the half alpha it has relative to
            // the album hint.
            dim.alpha = alpha / 2;
            album.alpha = alpha;

            yield return null;
        }
        album.transform.FindChild("album_img").GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Opens the tutorial: it blocks the effect buttons and album, moves deactEffect onto anim_0,
    /// then waits for the press animation to finish before Phase3.
    /// </summary>
    IEnumerator StartPhase()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        LockEffectBtn();
        albumColl.enabled = false;
        album.transform.FindChild("album_img").GetComponent<BoxCollider>().enabled = false;
        dim.GetComponent<BoxCollider>().enabled = true;

        tutotialManager.DeactiveAnimationCp();

        // Reparenting only once keeps a repeat call from resetting a position that is already
        // correct.
        if (btns.parent != noneBTn) {
            btns.parent = noneBTn;
            btns.localPosition = Vector3.zero;
        }

        while (tutotialManager.GetAppManager().mainManager.animationManager.press.animation.IsPlaying("press3_move_out") == true) {
            yield return null;
        }

        StartCoroutine("Phase3");
    }

    /// <summary>
    /// Waits for the album button's open animation, then fades in the album hint and enables its
    /// click; characterControll_3 is set only once the hint can be clicked.
    /// </summary>
    IEnumerator Phase3()
    {
        //btn_album open
        while (tutotialManager.GetAppManager().btnManager.btnAlbum.animation.IsPlaying("BubbleOpen") == true) {
            yield return null;
        }

        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        isLock = true;
        float alpha = 0f;
        while (alpha < 1f) {
            alpha += 0.1f;
            if (alpha > 1f) {
                alpha = 1f;
            }
            album.alpha = alpha;
            yield return null;
        }
        album.transform.FindChild("album_img").GetComponent<BoxCollider>().enabled = true;
        tutotialManager.SetState(CsTutorialManager.TutorialState.characterControll_3);
        // isLock stays true for delayTime after the state changes, so a touch during the fade-in
        // cannot skip the hint.
        yield return new WaitForSeconds(tutotialManager.delayTime);
        isLock = false;
    }

    /// <summary>
    /// Started from characterControll_3; it hides the album hint, shows the change text and
    /// re-enables the real album button.
    /// </summary>
    IEnumerator Phase4()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        isLock = true;
        tutotialManager.ActiveChangeBtn();
        dim.GetComponent<BoxCollider>().enabled = true;
        albumColl.enabled = true;

        album.transform.FindChild("album_img").GetComponent<BoxCollider>().enabled = false;

        float alpha = 1f;
        while (alpha > 0f) {
            alpha -= 0.1f;
            if (alpha < 0f) {
                alpha = 0f;
            }
            album.alpha = alpha;
            changeText.alpha = 1f - alpha;
            yield return null;
        }

        // After the delay, the StartNextStep below sees characterControll_4 and starts Phase5
        // right away, so this state passes with no touch needed.
        tutotialManager.SetState(CsTutorialManager.TutorialState.characterControll_4);

        yield return new WaitForSeconds(tutotialManager.delayTime);
        isLock = false;
        //===============================
        StartNextStep();
    }

    /// <summary>
    /// Shows the story text, turns the animation component back on and, at the end, unlocks the
    /// effect buttons so the player can pick one.
    /// </summary>
    IEnumerator Phase5()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        isLock = true;
        storyText.gameObject.SetActive(true);
        tutotialManager.ActiveAnimationCp();
        float alpha = 1f;
        while (alpha > 0f) {
            alpha -= 0.1f;
            if (alpha < 0f) {
                alpha = 0f;
            }
            changeText.alpha = alpha;
            storyText.alpha = 1f - alpha;

            yield return null;
        }
        // The dim collider is switched off here so touches reach the effect buttons underneath.
        dim.GetComponent<BoxCollider>().enabled = false;
        UnlockEffectBtn();

        tutotialManager.SetState(CsTutorialManager.TutorialState.characterControll_5);
        yield return new WaitForSeconds(tutotialManager.delayTime);
        isLock = false;
    }

    /// <summary>
    /// Moves the next-button highlights onto the real next button, fades the story text out and the
    /// done text in, and ends in characterControll_6.
    /// </summary>
    IEnumerator Phase6()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        isLock = true;
        float alpha = 1;
        tutotialManager.ActiveDoneBtn();
        nextDim.gameObject.SetActive(true);
        nextGlow.gameObject.SetActive(true);
        // The local position is zeroed on x and y but keeps z, so the highlight centres on the
        // button without changing its draw depth.
        if (nextDim.transform.parent != nextBtnScript.transform) {
            nextDim.transform.parent = nextBtnScript.transform;
            nextDim.transform.localPosition = new Vector3(0, 0, nextDim.transform.localPosition.z);
        }
        if (nextGlow.transform.parent != nextBtnScript.transform) {
            nextGlow.transform.parent = nextBtnScript.transform;
            nextGlow.transform.localPosition = new Vector3(0, 0, nextGlow.transform.localPosition.z);
        }
        while (alpha > 0f) {
            alpha -= 0.1f;
            if (alpha < 0f) {
                alpha = 0f;
            }
            // The story text only ever goes down, so if changeBgUI has already dimmed it the fade
            // does not raise it again.
            if (storyText.alpha > alpha) {
                storyText.alpha = alpha;
            }

            doneText.alpha = 1f - alpha;
            yield return null;
        }

        tutotialManager.SetState(CsTutorialManager.TutorialState.characterControll_6);
        yield return new WaitForSeconds(tutotialManager.delayTime);
        isLock = false;
    }

    /// <summary>
    /// Final step: it hides the highlights and fades the done text over about seven frames (1 minus
    /// 6×0.16 leaves 0.04, then the clamp gives 0); the state stays transition.
    /// </summary>
    IEnumerator Phase7()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        nextDim.gameObject.SetActive(false);
        nextGlow.gameObject.SetActive(false);

        float alpha = 1;
        while (alpha > 0f) {
            alpha -= 0.16f;
            if (alpha < 0f) {
                alpha = 0f;
            }

            doneText.alpha = alpha;
            yield return null;
        }
    }

    /// <summary>
    /// Fades whichever prompt belongs to the current state; the state is checked every frame, so a
    /// state change midway moves the fade to the other sprite.
    /// </summary>
    IEnumerator changeBgUI()
    {
        float alpha = 1f;
        while (alpha > 0f) {
            alpha -= 0.16f;
            if (alpha < 0f) {
                alpha = 0f;
            }
            if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_5) {
                storyText.alpha = alpha;
            }
            if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_6) {
                doneText.alpha = alpha;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Mirror of changeBgUI, fading the same prompt back in with a step of 0.1.
    /// </summary>
    IEnumerator changeCharacterUI()
    {
        float alpha = 0f;
        while (alpha < 1f) {
            alpha += 0.1f;
            if (alpha > 1f) {
                alpha = 1f;
            }
            if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_5) {
                storyText.alpha = alpha;
            }
            if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_6) {
                doneText.alpha = alpha;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Loops for as long as the coroutine runs and is ended only by StopCoroutine in
    /// PhotoTutorialStop or by StopAllCoroutines: first an arrow widens while the hand changes
    /// pose, then a circle fills while the hand rotates.
    /// </summary>
    IEnumerator PhotoTutorialAnim()
    {
        bool isDone = false;
        bool state1 = true;
        float _fillAmount = 0f;
        arrow.alpha = 1f;
        circle.fillAmount = _fillAmount;
        hand.spriteName = hand1;

        while (!isDone) {
            int count = 0;
            _fillAmount = 0f;
            // Each cycle resets the hand's rotation and replays the arrow width tween so both
            // parts start from the same pose.
            hand.GetComponent<TweenRotation>().enabled = false;
            hand.transform.eulerAngles = Vector3.zero;
            arrow.gameObject.SetActive(true);
            arrow.GetComponent<TweenWidth>().enabled = true;
            arrow.GetComponent<TweenWidth>().PlayForward();

            // count is reset to 0 at the top of each cycle, so every cycle needs four fresh
            // crossings.
            while (state1) {
                yield return new WaitForSeconds(0.1f);
                // A width of 129 is the threshold for swapping the hand pose. Each crossing while
                // the arrow tween runs counts once, and the fourth crossing (count > 3) ends the
                // first part.
                if (hand.spriteName == hand1 && arrow.width < 129) {
                    hand.spriteName = hand2;
                    count++;
                }
                // A width of exactly 129 matches neither test, so the pose holds until the width
                // moves past it.
                if (hand.spriteName == hand2 && arrow.width > 129) {
                    hand.spriteName = hand1;
                    count++;
                }
                if (count > 3) {
                    state1 = false;
                }
            }
            //state2
            yield return new WaitForSeconds(0.4f);
            // The arrow is hidden and the circle shown before the rotation tween plays, so only
            // one cue is visible at a time.
            arrow.gameObject.SetActive(false);
            circle.gameObject.SetActive(true);
            hand.GetComponent<TweenRotation>().enabled = true;
            hand.GetComponent<TweenRotation>().PlayForward();
            count = 0;
            while (!state1) {
                // 16 frames reach 16×0.064 = 1.024, which exceeds 1 and resets the fill to 0;
                // because the reset comes before fillAmount is assigned, the circle shows 0.96 at
                // most.
                _fillAmount += 0.064f;
                if (_fillAmount > 1) {
                    _fillAmount = 0f;
                    count++;
                    yield return new WaitForSeconds(0.1f);
                }
                circle.fillAmount = _fillAmount;
                // After two full fills, and the two 0.1 s pauses, the loop returns to the arrow
                // part.
                if (count > 1) {
                    state1 = true;
                }
                yield return null;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Entered through ExtraStep; it starts the hand demo, crossfades the album hint into the photo
    /// resize hint and ends in photoTutorial.
    /// </summary>
    IEnumerator PhotoTutorial()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        isLock = true;
        dim.GetComponent<BoxCollider>().enabled = true;
        albumColl.enabled = true;
        album.transform.FindChild("album_img").GetComponent<BoxCollider>().enabled = false;
        StartCoroutine("PhotoTutorialAnim");
        float alpha = 1f;
        while (alpha > 0f) {
            alpha -= 0.1f;
            if (alpha < 0f) {
                alpha = 0f;
            }
            album.alpha = alpha;
            photoResize.alpha = 1f - alpha;
            yield return null;
        }

        // In photoTutorial, the next StartNextStep runs PhotoTutorialStop instead of one of the
        // numbered phases.
        tutotialManager.SetState(CsTutorialManager.TutorialState.photoTutorial);

        yield return new WaitForSeconds(tutotialManager.delayTime);
        isLock = false;
        //animation tutorial add
        tutotialManager.ActiveAnimationCp();

    }

    IEnumerator PhotoTutorialStop()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
        isLock = true;
        float alpha = 1f;
        while (alpha > 0f) {
            alpha -= 0.1f;
            if (alpha < 0f) {
                alpha = 0f;
            }
            photoResize.alpha = alpha;
            changeText.alpha = 1f - alpha;
            yield return null;
        }
        // The demo is stopped only after photoResize has faded out, so it keeps moving while it
        // disappears.
        StopCoroutine("PhotoTutorialAnim");
        dim.GetComponent<BoxCollider>().enabled = false;
        // Setting characterControll_4 and calling StartNextStep after the delay sends the flow
        // into Phase5, the same as after Phase4.
        tutotialManager.SetState(CsTutorialManager.TutorialState.characterControll_4);

        yield return new WaitForSeconds(tutotialManager.delayTime);
        isLock = false;

        StartNextStep();
    }

    /// <summary>
    /// Restores the normal buttons and fades every hint over four frames at a step of 0.25; it
    /// leaves the state at transition.
    /// </summary>
    IEnumerator CancelPhase()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);

        tutotialManager.ActiveAnimationCp();
        tutotialManager.ActiveDoneBtn();
        tutotialManager.ActiveChangeBtn();
        albumColl.enabled = true;
        dim.GetComponent<BoxCollider>().enabled = false;
        album.transform.FindChild("album_img").GetComponent<BoxCollider>().enabled = false;
        nextDim.gameObject.SetActive(false);
        nextGlow.gameObject.SetActive(false);

        float alpha = 1f;
        while (alpha > 0f) {
            alpha -= 0.25f;
            if (alpha < 0f) {
                alpha = 0f;
            }
            // Each sprite is only lowered, never raised, so hints that were already hidden stay at
            // 0 and do not flash.
            if (photoResize.alpha > alpha) {
                photoResize.alpha = alpha;
            }
            if (album.alpha > alpha) {
                album.alpha = alpha;
            }
            if (storyText.alpha > alpha) {
                storyText.alpha = alpha;
            }
            if (changeText.alpha > alpha) {
                changeText.alpha = alpha;
            }
            if (doneText.alpha > alpha) {
                doneText.alpha = alpha;
            }

            yield return null;
        }
    }

    /// <summary>
    /// true fades the current prompt out and the back text in from the start; false fades the
    /// prompt back in and sends the back tween toward 0.
    /// </summary>
    public void FadeBackBtn(bool fade)
    {
        backText.gameObject.SetActive(true);
        if (fade) {
            ChangeBGUI();
            backText.GetComponent<TweenAlpha>().from = 0f;
            backText.GetComponent<TweenAlpha>().to = 1f;
            backText.GetComponent<TweenAlpha>().ResetToBeginning();
            backText.GetComponent<TweenAlpha>().enabled = true;
        } else {
            ChangeCharacterUI();
            backText.GetComponent<TweenAlpha>().from = 1f;
            backText.GetComponent<TweenAlpha>().to = 0f;
            backText.GetComponent<TweenAlpha>().enabled = true;
        }
        backText.GetComponent<TweenAlpha>().Play();
    }

    void OnTouchDown()
    {
        StartNextStep();
    }

    /// <summary>
    /// The checks are not chained with else, but each phase started here sets the state to
    /// transition before its first yield, so at most one phase starts per call.
    /// </summary>
    private void StartNextStep()
    {
        if (isLock) {
            return;
        }
        if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_3) {
            StartCoroutine("Phase4");
        }
        if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_4) {
            StartCoroutine("Phase5");
        }
        if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_5) {
            StartCoroutine("Phase6");
        }
        if (tutotialManager.GetState() == CsTutorialManager.TutorialState.characterControll_6) {
            StartCoroutine("Phase7");
        }
        if (tutotialManager.GetState() == CsTutorialManager.TutorialState.photoTutorial) {
            StartCoroutine("PhotoTutorialStop");
        }
    }

    private void StopNextStep()
    {
        StartCoroutine("CancelPhase");
    }

    /// <summary>
    /// Blocks touches: the effect buttons and album are switched off and the dim collider catches
    /// touches instead.
    /// </summary>
    public void TouchBlock()
    {
        LockEffectBtn();
        albumColl.enabled = false;
        dim.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Works on every child of anim_0's parent, anim_0 included, by switching its BoxCollider.
    /// </summary>
    void LockEffectBtn()
    {
        for (int a = 0; a < animationGrid.childCount; a++) {
            animationGrid.GetChild(a).GetComponent<BoxCollider>().enabled = false;
        }
    }

    void UnlockEffectBtn()
    {
        for (int a = 0; a < animationGrid.childCount; a++) {
            animationGrid.GetChild(a).GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// btns, nextDim and nextGlow may have been reparented onto other objects, so they are
    /// destroyed one by one; destroying this object alone would not remove them.
    /// </summary>
    public void Done()
    {
        Destroy(btns.gameObject);
        Destroy(nextDim.gameObject);
        Destroy(nextGlow.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Gives other code direct access to the done prompt sprite.
    /// </summary>
    public UISprite GetDoneText()
    {
        return doneText;
    }
}

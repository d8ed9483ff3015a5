/*
 * Runs the main-screen tutorial overlay with NGUI sprites and tweens. Play fades a dim layer,
 * setting and title sprites in, waits the tutorial manager's delay, and then fades them out.
 * During the fade-out it builds character textures and glow overlays for the released count,
 * flashes each character in turn, restores input, and shows either a touch-me or a downloading
 * hint. Each fade sets the tutorial manager's state to transition and then sets it back to main or
 * main_next. Start must run first, because every other member reads the manager and the sprites it
 * looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CsMainT : MonoBehaviour
{
    /// <summary>
    /// Found on the parent in Start; the app manager and main manager are both reached through it.
    /// </summary>
    private CsTutorialManager tutotialManager;

    private UISprite dim;
    private UISprite setting;
    private UISprite title;

    private UISprite downloadingText;
    private UISprite touchMeText;

	public GameObject glowPref;
    /// <summary>
    /// A value of -1 means releaseCount has not been read yet; GetGlowCount fills it on first use.
    /// </summary>
    private int glowCount;

    /// <summary>
    /// These three lists are matched by index: characterSprite[i] flashes with glowTexture[i], and
    /// glowTexture[i] shows glowSprite[i]. FadeOut appends to the first and third lists when an
    /// entry is missing.
    /// </summary>
    public List<UITexture> characterSprite = new List<UITexture>();
    public List<Texture2D> glowSprite = new List<Texture2D>();
    public List<UITexture> glowTexture = new List<UITexture>();

    /// <summary>
    /// Looked up under the main manager in Start, turned off while the tutorial overlay is up, and
    /// turned back on at the end of SlideGlow.
    /// </summary>
    public BoxCollider settingColl;
	public BoxCollider EmeprorColl;

    void Start()
    {
        tutotialManager = transform.parent.GetComponent<CsTutorialManager>();

		settingColl = tutotialManager.GetAppManager ().FindFromChid (
			tutotialManager.GetAppManager ().mainManager.transform, "setting_sprite").GetComponent<BoxCollider> ();

		EmeprorColl = tutotialManager.GetAppManager ().FindFromChid (
			tutotialManager.GetAppManager ().mainManager.transform, "emperorBtn").GetComponent<BoxCollider> ();

		dim = FindSpriteByName ("dim");
		setting = FindSpriteByName ("setting");
		title = FindSpriteByName("title");

		downloadingText = FindSpriteByName ("t_downloading");
		touchMeText = FindSpriteByName ("t_touchMe");

        glowCount = -1;
    }

    /// <summary>
    /// Searches only direct children of this object and returns null if no child has that name.
    /// </summary>
    private UISprite FindSpriteByName(string name)
    {
        Transform obg = null;
        obg = transform.FindChild(name);

        if (obg != null)
        {
            return obg.GetComponent<UISprite>();
        }

        return null;
    }

    /// <summary>
    /// Reads releaseCount once and caps it at 9. For example, 12 becomes 9 and 4 stays 4.
    /// glowSprite must hold at least this many textures because FadeOut indexes it by i.
    /// </summary>
    public int GetGlowCount()
    {
        if (glowCount == -1)
        {
            glowCount = tutotialManager.GetAppManager().mainManager.releaseCount;
        }

        if(glowCount > 9)
        {
            glowCount = 9;
        }

        return glowCount;
    }

    public void Play()
    {
        StartCoroutine("PlayTutorial");
    }

    IEnumerator PlayTutorial()
    {
        DimAndText(true);
        // If the delay is shorter than FadeIn's roughly ten frames, the state is still transition
        // here, so DimAndText skips the fade-out.
        yield return new WaitForSeconds(tutotialManager.delayTime);
        DimAndText(false);
    }

    private void DimAndText(bool activation)
    {
        // A fade starts only from the settled main state, so one fade cannot start while another
        // is running.
        if (tutotialManager.GetState() != CsTutorialManager.TutorialState.main)
        {
            return;
        }

        if(activation)
        {
            StartCoroutine("FadeIn");
        }
        else
        {
            StartCoroutine("FadeOut");
        }
    }

    public void PlayDownloadText()
    {
		// Runs only on the first call. It moves the text under the main manager so the text stays
		// when this object is destroyed, and the off/on toggle reruns the disable and enable
		// callbacks under the new parent.
		if (downloadingText.transform.parent == transform) {
			downloadingText.transform.parent = tutotialManager.GetAppManager ().mainManager.transform;

			downloadingText.gameObject.SetActive(false);
			downloadingText.gameObject.SetActive(true);
		}

        // The position tween is added once and bobs the text 10 units above and below where it
        // stood, in a 0.6 s ping-pong. Later calls leave that tween running.
        if (!downloadingText.GetComponent<TweenPosition>())
        {
            downloadingText.gameObject.AddComponent<TweenPosition>();

            TweenPosition TP = downloadingText.GetComponent<TweenPosition>();
            TP.to = new Vector3(downloadingText.transform.localPosition.x, downloadingText.transform.localPosition.y + 10.0f, downloadingText.transform.localPosition.z);
            TP.from = new Vector3(downloadingText.transform.localPosition.x, downloadingText.transform.localPosition.y - 10.0f, downloadingText.transform.localPosition.z);
            TP.duration = 0.6f;
            TP.style = UITweener.Style.PingPong;
            TP.PlayForward();
        }        

        if (!downloadingText.GetComponent<TweenAlpha>())
        {
            downloadingText.gameObject.AddComponent<TweenAlpha>();
        }

        // The alpha tween is reused, and each call restarts the fade from 0 to 1.
        TweenAlpha TA = downloadingText.GetComponent<TweenAlpha>();
        TA.to = 1.0f;
        TA.from = 0.0f;
        TA.PlayForward();
    }

    public void PlayTouchMeText()
    {
		touchMeText.gameObject.SetActive (true);

		if(touchMeText.transform.parent == transform)
		{
			// Needs characterSprite[0], which FadeOut creates when the glow count is at least 1.
			// The scale is reset because reparenting keeps world scale.
			touchMeText.transform.parent = characterSprite[0].transform.parent;
			touchMeText.transform.localScale = Vector3.one;
			touchMeText.transform.localPosition = new Vector3 (77.0f, 185.0f, -300.0f);

			touchMeText.gameObject.SetActive(false);
			touchMeText.gameObject.SetActive(true);
		}

        if (!touchMeText.GetComponent<TweenPosition>())
        {
            touchMeText.gameObject.AddComponent<TweenPosition>();

            TweenPosition TP = touchMeText.GetComponent<TweenPosition>();
            TP.to = new Vector3(touchMeText.transform.localPosition.x, touchMeText.transform.localPosition.y + 10.0f, touchMeText.transform.localPosition.z);
			// The bob is uneven, going 4 units down and 10 up.
			TP.from = new Vector3(touchMeText.transform.localPosition.x, touchMeText.transform.localPosition.y - 4.0f, touchMeText.transform.localPosition.z);
            TP.duration = 0.6f;
            TP.style = UITweener.Style.PingPong;
            TP.PlayForward();
        }        

        if (!touchMeText.GetComponent<TweenAlpha>())
        {
            touchMeText.gameObject.AddComponent<TweenAlpha>();
        }

        TweenAlpha TA = touchMeText.GetComponent<TweenAlpha>();

        // A fade from 0 to 1 means the fade-in has already been started, so a repeat call does not
        // restart it from 0. A tween just added goes from 1 to 1 and is set up here.
        if (TA.from == 0f && TA.to == 1f)
            return;

        TA.to = 1.0f;
        TA.from = 0.0f;
        TA.PlayForward();
    }

    public void StopDownloadText()
    {
        TweenAlpha TA;

        if (downloadingText.GetComponent<TweenAlpha>())
        {
            TA = downloadingText.GetComponent<TweenAlpha>();
        }
        else
        {
            return;
        }

        // Returns if a fade-out is already set, so repeated calls do not restart it from full
        // opacity.
        if (TA.to == 0.0f)
            return;

        TA.to = 0.0f;
        TA.from = 1.0f;
        TA.PlayForward();
    }

    public void StopTouchMeText()
    {
        TweenAlpha TA = touchMeText.GetComponent<TweenAlpha>();
        // Setting from 1 to 0 here also means the next PlayTouchMeText call passes its guard and
        // fades in again.
        TA.to = 0.0f;
        TA.from = 1.0f;
        TA.PlayForward();

		// The object is deactivated at once, so the alpha tween stops with it.
		touchMeText.gameObject.SetActive (false);
    }

	public void DeactTouchMeText()
	{
		touchMeText.gameObject.SetActive (false);
	}

	public void ChangeText()
	{
		StopDownloadText ();

		// Touch-me replaces the downloading text only when the app is on its main state; otherwise
		// the text just fades out.
		if (tutotialManager.GetAppManager ().GetState () == CsAppManager.State.main)
			PlayTouchMeText ();
	}

    IEnumerator FadeIn()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);

		// The dim sprite's collider takes touches while the overlay is up.
		dim.GetComponent<BoxCollider> ().enabled = true;

        for (int i = 0; i < tutotialManager.GetAppManager().mainManager.mainGridList.Count; i++)
        {
            tutotialManager.GetAppManager().mainManager.mainGridList[i].GetComponent<BoxCollider>().enabled = true;
        }

        settingColl.enabled = false;
		EmeprorColl.enabled = false;

        float alpha = 0.0f;

        // Alpha climbs 0.1 each frame, so the fade takes about ten frames, and the clamp catches
        // float overshoot. The dim layer reaches only half opacity.
        while(alpha < 1.0f)
        {
            alpha += 0.1f;

            if (alpha > 1f)
            {
                alpha = 1f;
            }

            setting.alpha = alpha;
			title.alpha = alpha;
            dim.alpha = alpha / 2.0f;
            yield return null;
        }

        tutotialManager.SetState(CsTutorialManager.TutorialState.main);
    }

    IEnumerator FadeOut()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);

        // Hides the clipping objects for the glowing slots while copies stand in for them.
        tutotialManager.GetAppManager().mainManager.DeactiveAllClippingObg(GetGlowCount());
        
        for (int i = 0; i < GetGlowCount(); i++)
        {
            // Creates a missing character copy through CopyUITextue. It also creates a glow
            // sibling at the copy's origin, named after it with "_glow".
            if (characterSprite.Count <= i || characterSprite[i] == null)
            {
                GameObject _tex = new GameObject();
                tutotialManager.GetAppManager().mainManager.CopyUITextue(_tex, i);

                characterSprite.Add(_tex.GetComponent<UITexture>());
                GameObject _glow = Instantiate(glowPref) as GameObject;

                _glow.transform.parent = _tex.transform.parent;
                _glow.transform.localPosition = Vector3.zero;
                _glow.transform.localScale = Vector3.one;
                _glow.GetComponent<UITexture>().mainTexture = glowSprite[i];
                _glow.transform.name = _tex.transform.name + "_glow";

                glowTexture.Add(_glow.GetComponent<UITexture>());
            }
        }

        float alpha = 1.0f;

        while (alpha > 0.0f)
        {
            alpha -= 0.1f;

            if (alpha < 0f)
            {
                alpha = 0f;
            }

            setting.alpha = alpha;
			title.alpha = alpha;
            dim.alpha = alpha / 2.0f;

            for (int i = 0; i < GetGlowCount(); i++)
            {
                // Characters fade in as the overlay fades out; for example, overlay 0.3 gives
                // character 0.7.
                characterSprite[i].alpha = 1f - alpha;
            }

            yield return null;
        }

        tutotialManager.SetState(CsTutorialManager.TutorialState.main_next);
        StartCoroutine("SlideGlow");
    }

    IEnumerator SlideGlow()
    {
        tutotialManager.SetState(CsTutorialManager.TutorialState.transition);

        // Each character's flash starts 0.3 s after the previous one, so the flashes overlap.
        for (int i = 0; i < GetGlowCount(); i++)
        {
            StartCoroutine(GlowCharacter(characterSprite[i], glowTexture[i]));
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(0.3f);
        // Shows the clipping objects again, then fades the copies out over about ten frames.
        tutotialManager.GetAppManager().mainManager.ActiveAllClippingObg(GetGlowCount());

        float alpha = 1.0f;

        while (alpha > 0.0f)
        {
            alpha -= 0.1f;

            if (alpha < 0f)
            {
                alpha = 0f;
            }

            for (int i = 0; i < GetGlowCount(); i++)
            {
                characterSprite[i].alpha = alpha;
            }

            yield return null;
        }

		// Gives input back to the dim, setting and emperor controls before the hint text appears.
		dim.GetComponent<BoxCollider> ().enabled = false;
		settingColl.enabled = true;
		EmeprorColl.enabled = true;
        tutotialManager.SetState(CsTutorialManager.TutorialState.main_next);

		// Touch-me shows only when download 0 is done and the app is on its main state; otherwise
		// the downloading text plays.
		if (tutotialManager.GetAppManager ().mainManager.GetDownloadDone (0) && tutotialManager.GetAppManager ().GetState () == CsAppManager.State.main)
			PlayTouchMeText ();
		else
			PlayDownloadText ();

		for (int i = 0; i < tutotialManager.GetAppManager ().mainManager.mainGridList.Count; i++) {
			tutotialManager.GetAppManager ().mainManager.mainGridList [i].GetComponent<BoxCollider> ().enabled = true;
		}

		// Clears the app manager's flag once everything above has finished.
		tutotialManager.GetAppManager ().isTutorialPlaying = false;
    }

    /// <summary>
    /// The character and its glow cross-fade, so their alphas always add to 1. The glow rises as
    /// the character dims to 0, then the two swap back, taking about twenty frames.
    /// </summary>
    IEnumerator GlowCharacter(UITexture character, UITexture glow)
    {
        float alpha = 1f;

        while (alpha > 0f)
        {
            alpha -= 0.1f;

            if (alpha < 0f)
            {
                alpha = 0f;
            }

            character.alpha = alpha;
            glow.alpha = 1f - alpha;

            yield return null;
        }

        while (alpha < 1f)
        {
            alpha += 0.1f;

            if (alpha > 1f)
            {
                alpha = 1f;
            }

            character.alpha = alpha;
            glow.alpha = 1f - alpha;

            yield return null;
        }
    }

	void OnTouchDown()
	{
	}

	/// <summary>
	/// The two texts are destroyed on their own because they may have been moved out from under
	/// this object.
	/// </summary>
	public void Done()
	{
		Destroy (downloadingText.gameObject);
		Destroy (touchMeText.gameObject);
		Destroy (gameObject);
	}

	public UISprite GetTouchMeText()
	{
		return touchMeText;
	}
}

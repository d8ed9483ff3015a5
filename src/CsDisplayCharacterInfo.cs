/*
 * Represents a character card in the selection grid, showing a portrait, a shadow and a name, and
 * turning a press-and-release into a character choice on CsMain. While the card's data loads,
 * SetLoadingMask places a gray copy of the card inside a soft-clipped UIPanel. SetClipping then
 * slides that panel's window as progress rises, and DestroyLoadingMask removes the mask and
 * re-enables touches. On a press the card shows a twinkle effect. On release it sets the app to
 * transition, plays a burst effect and selects the character once the burst reaches its last
 * frame.
 */
using UnityEngine;
using System.Collections;

public class CsDisplayCharacterInfo : MonoBehaviour {

    private GameObject clippingObj;
    private UIPanel clippingPanel;

    public UITexture characterImgTexture;
    public UITexture characterImgShadowTexture;
    private UITexture characterClippingTexture;
    public UILabel characterNameLabel;

    private bool isLoadDone;
    private bool isComingSoon;
    private bool isPressed;

    CsAppManager appManager;
    CsMain scriptMain;

    /// <summary>
    /// This card's position in CsMain's lists; it indexes downloadDoneList and mainGridList and is
    /// passed to SelectCharacter.
    /// </summary>
    private int index;

    public void SetCharacterInfo(Texture2D characterTexture, Texture2D characterShadowTexture, string characterName, 
        bool _isComingSoon, int _index)
    {
        characterImgTexture.mainTexture = characterTexture;
        characterImgShadowTexture.mainTexture = characterShadowTexture;
        characterNameLabel.text = characterName;
        isComingSoon = _isComingSoon;
        index = _index;
    }

    /// <summary>
    /// Must run before any touch or SetClipping call, since those use scriptMain and appManager.
    /// </summary>
    public void SetMainScript(Transform main)
    {
        scriptMain = main.GetComponent<CsMain>();
        appManager = scriptMain.appManager;
    } // 초기세팅

    public void SetTextureAlpha(float _alpha)
    {
        characterImgTexture.alpha = _alpha;
    }

    private void SelectCharacter()
    {
        scriptMain.SelectCharacter(index);
    }

// 마스킹
    public void SetLoadingMask()
    {
        // The collider is turned off before cloning, so both this card and the clone ignore
        // touches while loading.
        GetComponent<BoxCollider>().enabled = false;

        clippingObj = new GameObject();
        clippingObj.transform.parent = transform;
        clippingObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        clippingObj.transform.localScale = new Vector3(1f, 1f, 1f);

        clippingPanel = clippingObj.AddComponent<UIPanel>();
        clippingPanel.clipping = UIDrawCall.Clipping.SoftClip;
        clippingPanel.baseClipRegion = new Vector4(0, 0, 350, 450);
        clippingPanel.depth = 12;

        // Clones this whole card, including its CsDisplayCharacterInfo, as the gray masked layer.
        // The clone is clippingObj's only child, which ActiveClippingObj and DeactiveClippingObj
        // rely on through GetChild(0).
        GameObject loadingTexture = Instantiate(this.gameObject) as GameObject;
        loadingTexture.transform.parent = clippingObj.transform;
        loadingTexture.transform.localPosition = new Vector3(0f, 0f, 0f);
        loadingTexture.transform.localScale = new Vector3(1f, 1f, 1f);

        UITexture c_Texture = loadingTexture.GetComponent<CsDisplayCharacterInfo>().characterImgTexture;
        c_Texture.color = new Color(0.5f, 0.5f, 0.5f);
        // display berfore character
        characterClippingTexture = c_Texture;

        // A new GameObject starts on the default layer, so the clipping object and the clone are
        // moved onto the UI layer.
        ChangeLayersRecursively(clippingObj.transform, "UI");

        isLoadDone = false;
    }

    public bool IsClippingObj()
    {
        if (clippingObj)
            return true;
        return false;
    }

    public void SetClipping(float progress)
    {
        // During the tutorial's main step, the mask stays where it is.
        if (appManager.tutorialManager != null && appManager.tutorialManager.GetState() == CsTutorialManager.TutorialState.main)
            return;
        // The 350x450 window keeps its size and moves down by 450*progress. At 0.5, its centre
        // sits 225 units below the card, so only the lower half of the gray copy is still inside
        // it; at 1, none of it is.
        clippingPanel.baseClipRegion = new Vector4(0f, -450 * progress, 350, 450);
    }

    public UITexture GetCharacterClippingTexture()
    {
        return characterClippingTexture;
    }

    public void DestroyLoadingMask()
    {
        // Destroys the panel component, then its object along with the gray clone.
        Destroy(clippingPanel);
        Destroy(clippingObj);

        isLoadDone = true;
        GetComponent<BoxCollider>().enabled = true;
    }

    public bool IsLoadDone()
    {
        return isLoadDone;
    }

    private void ChangeLayersRecursively(Transform trans, string name)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, name);
        }
    }
// 마스킹 끝

    public void ActiveClippingObj()
    {
        if (IsClippingObj())
        {
            clippingObj.transform.GetChild(0).GetComponent<CsDisplayCharacterInfo>().characterImgTexture.alpha = 1;
            clippingObj.transform.GetChild(0).GetComponent<CsDisplayCharacterInfo>().characterImgShadowTexture.alpha = 1;
        }
    }

    public void DeactiveClippingObj()
    {
        if (IsClippingObj())
        {
            clippingObj.transform.GetChild(0).GetComponent<CsDisplayCharacterInfo>().characterImgTexture.alpha = 0;
            clippingObj.transform.GetChild(0).GetComponent<CsDisplayCharacterInfo>().characterImgShadowTexture.alpha = 0;
        }
    }
    
// 터치
    private void OnTouchDown()
    {
        // Presses count only while the app is on the main screen or changing character.
        if (appManager.GetState() != CsAppManager.State.main && appManager.GetState() != CsAppManager.State.changeCharacter)
            return;

        if (isComingSoon)
        {
            scriptMain.PlayComingSoonText();
            return;
        }

        scriptMain.NowStopComingSoon();


        // While the card's data is not downloaded, isPressed stays false, so the matching release
        // does nothing either.
        if (scriptMain.downloadDoneList[index] == false)
            return;// 다운로드 완료되지 않았을 경우 먹통처리

        isPressed = true;

        scriptMain.twinkleEffect.gameObject.SetActive(true);
        // The single shared twinkle effect is moved under this card's grid entry and shown there.
        scriptMain.twinkleEffect.transform.parent = scriptMain.mainGridList[index].transform;
        scriptMain.twinkleEffect.transform.localPosition = new Vector3(0, -250, 0);
        scriptMain.twinkleEffect.transform.localScale = new Vector3(144, 144, 300);

		
    }

    private void OnTouchUp()
    {
        if (!isPressed)
            return;

        isPressed = false;

        scriptMain.twinkleEffect.gameObject.SetActive(false);

        // The state is checked again on release, because it may have changed while the finger was
        // down.
        if (appManager.GetState() != CsAppManager.State.main && appManager.GetState() != CsAppManager.State.changeCharacter)
            return;

        // Switching to transition makes every card's OnTouchDown reject presses until something
        // sets another state.
        appManager.SetState(CsAppManager.State.transition);

        GameObject boom = Instantiate(scriptMain.boomEffect) as GameObject;
        boom.transform.parent = scriptMain.mainGridList[index].transform;
        boom.transform.localPosition = new Vector3(25, 45, 0f);
        boom.transform.localScale = new Vector3(960, 960, 960);

        StartCoroutine("CheckBoom", boom);
    }

    private IEnumerator CheckBoom(GameObject boom)
    {
        // Polls each frame until the burst sprite shows the frame named "boom10", then waits 0.05
        // s more before hiding it and selecting.
        while (boom.GetComponent<tk2dSprite>().CurrentSprite.name != "boom10")
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.05f);
        boom.gameObject.SetActive(false);

        SelectCharacter();
    }

    /// <summary>
    /// Leaving the card cancels the press without selecting anything.
    /// </summary>
    private void OnTouchExit()
    {
        if (!isPressed)
            return;

        isPressed = false;
        scriptMain.twinkleEffect.gameObject.SetActive(false);
    }
// 터치 끝
}

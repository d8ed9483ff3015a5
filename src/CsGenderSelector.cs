/*
 * Drives one of a pair of gender buttons. A press shows the active look. A release stores the
 * choice in the parent's CsSignUpManager.isMale and greys out the partner button. Sliding off a
 * button that is not the current choice greys it again. The partner is reached through
 * anotherSprite and anotherChildSprite, which must point at the other button's sprite and its
 * inner sprite. The grey look is the stored sprite name plus "_de", a grey label, the child at y
 * -72 and depth 12. The active look uses the plain names, a white label, y -80 and depth 11.
 */
using UnityEngine;

public class CsGenderSelector : MonoBehaviour
{
    private bool isPressed;
    private bool isMaleBtn;

    public UISprite childSprite;
    public UISprite anotherSprite;
    public UISprite anotherChildSprite;

    private CsSignUpManager signupManager;
    private UISprite mySprite;

    private string originalSpriteName;
    private string childSpriteName;

    private string deactBtn;

    void Awake()
    {
        signupManager = transform.parent.GetComponent<CsSignUpManager>();
        mySprite = gameObject.GetComponent<UISprite>();
        originalSpriteName = mySprite.spriteName;
        // The inner sprite is always taken from the first child's first child, replacing any
        // Inspector value.
        childSprite = transform.GetChild(0).GetChild(0).GetComponent<UISprite>();
        childSpriteName = childSprite.spriteName;
        isPressed = false;

        // Only an object named exactly btn_gender_male counts as male; any other name is treated
        // as female.
        if(transform.name == "btn_gender_male")
        {
            isMaleBtn = true;
        }
        else
        {
            isMaleBtn = false;
        }

        ResetSprite();
    }

    public void ResetSprite()
    {
        mySprite.spriteName = originalSpriteName + "_de";
        mySprite.transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.31f, 0.31f, 0.31f);
        childSprite.spriteName = childSpriteName + "_de";
        transform.GetChild(0).localPosition = new Vector3(0, -72, 0);

        mySprite.depth = 12;
    }

    void OnTouchDown()
    {
        mySprite.depth = 11;
        isPressed = true;
        mySprite.spriteName = originalSpriteName;
        childSprite.spriteName = childSpriteName;
        mySprite.transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
        transform.GetChild(0).localPosition = new Vector3(0, -80, 0);
    }

    void OnTouchUp()
    {
        // A release with no matching press is ignored, for example after OnTouchExit has already
        // cleared the flag.
        if(isPressed)
        {
            isPressed = false;
        }
        else
        {
            return;
        }

        signupManager.isMale = isMaleBtn;

        Invoke("DeactAnotherBtn", 0.06f);
    }

    void DeactAnotherBtn()
    {
        anotherSprite.depth = 12;
        // The partner's names are read from its own component, so the partner must carry a
        // CsGenderSelector whose Awake has already run.
        anotherSprite.spriteName = anotherSprite.GetComponent<CsGenderSelector>().originalSpriteName + "_de";
        anotherSprite.transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.31f, 0.31f, 0.31f);
        anotherChildSprite.spriteName = anotherSprite.GetComponent<CsGenderSelector>().childSpriteName + "_de";
        anotherSprite.transform.GetChild(0).localPosition = new Vector3(0, -72, 0);

        mySprite.depth = 11;
        mySprite.transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
    }

    void OnTouchExit()
    {
        if(isPressed)
        {
            isPressed = false;
        }
        else
        {
            return;
        }

        // Only the button that is not the current selection reverts, so the chosen button keeps
        // its active look.
        if (isMaleBtn != signupManager.isMale)
            Invoke("DeactBtn", 0.05f);
    }

    void DeactBtn()
    {
        mySprite.depth = 12;
        mySprite.spriteName = originalSpriteName + "_de";
        mySprite.transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.31f, 0.31f, 0.31f);
        childSprite.spriteName = childSpriteName + "_de";
        transform.GetChild(0).localPosition = new Vector3(0, -72, 0);

        anotherSprite.depth = 11;
    }
}

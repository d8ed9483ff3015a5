/*
 * Swaps the expression of a character whose face is a single CsFacialController on a child named
 * "Facial". The Basic methods act on the controller cached in CsAnimatorManager.sdFace. The Scene
 * methods act on CsContiManager.sdFace, found under saveChar. GetFacialBasic or GetFacialScene
 * must fill that reference first, or the other methods skip it. A change copies the template
 * controller's values and clip onto the cached controller and plays its legacy Animation.
 */
using UnityEngine;

public class SDFace : MonoBehaviour, IfacialBehavior
{
    private CsAppManager appManager;
    private Transform character;
    private CsAnimatorManager animatorManager;
    private CsContiManager contiManager;

    public SDFace(Transform character)
    {
        this.character = character;
    }

    private CsAppManager GetAppManager()
    {
        if (appManager == null)
            appManager = GameObject.Find("UI_Manager").GetComponent<CsAppManager>();

        return appManager;
    }

    /// <summary>
    /// Writes only when the mode differs; the Once mode is set on the controller's Animation
    /// component, not on an individual clip.
    /// </summary>
    private void MakeOnce(CsFacialController facialAnimator)
    {

        if (facialAnimator.animation.wrapMode != WrapMode.Once)
            facialAnimator.animation.wrapMode = WrapMode.Once;

    }

    private void ChangeFace(CsFacialController face, CsFacialController facialAnim, bool resetTexture)
    {
        if (face != null)
        {
            // resetTexture is passed to CopyComponentValue unchanged. The clip is then taken from
            // the template and played through the cached controller's Animation.
            face.CopyComponentValue(facialAnim, resetTexture);
            face.SetClip(facialAnim.GetClip());
            face.animation.Play();
        }
    }

    /// <summary>
    /// Leaves face unchanged if parent has no child with that name, so a controller found earlier
    /// survives.
    /// </summary>
    private void GetFace(ref CsFacialController face, Transform parent, string name)
    {
        if (GetAppManager().FindFromChid(parent, name) != null)
        {
            face = GetAppManager().FindFromChid(parent, name).GetComponent<CsFacialController>();
        }
    }

    //////////////Basic//////////////
    public void ChangeFacialBasic(Transform facialAnimationTrans)
    {
        // The one-argument overloads act like the two-argument ones called with resetTexture true.
        CsFacialController facialAnim = facialAnimationTrans.GetComponent<CsFacialController>();

        if (GetAnimatorManager().sdFace != null)
            ChangeFace(GetAnimatorManager().sdFace, facialAnim, true);

    }

    public void ChangeFacialBasic(Transform facialAnimationTrans, bool resetTexture)
    {
        CsFacialController facialAnim = facialAnimationTrans.GetComponent<CsFacialController>();

        if (GetAnimatorManager().sdFace != null)
            ChangeFace(GetAnimatorManager().sdFace, facialAnim, resetTexture);

    }

    public void GetFacialBasic()
    {
        GetFace(ref GetAnimatorManager().sdFace, character, "Facial");
    }

    public void MakePlayOnceBasic()
    {
        if (GetAnimatorManager().sdFace != null)
            MakeOnce(GetAnimatorManager().sdFace);
    }
    /////////////////////Basic End/////////////////////////////

    private CsAnimatorManager GetAnimatorManager()
    {
        // Cached after the first lookup; CsAnimatorManager must sit on the character transform.
        if (animatorManager == null)
            animatorManager = character.GetComponent<CsAnimatorManager>();

        return animatorManager;
    }

    ////////////////Scene/////////////////////////////
    public void ChangeFacialScene(Transform facialAnimationTrans)
    {
        CsFacialController facialAnim = facialAnimationTrans.GetComponent<CsFacialController>();

        if (GetContiManager().sdFace != null)
            ChangeFace(GetContiManager().sdFace, facialAnim, true);
    }

    public void ChangeFacialScene(Transform facialAnimationTrans, bool resetTexture)
    {
        CsFacialController facialAnim = facialAnimationTrans.GetComponent<CsFacialController>();

        if (GetContiManager().sdFace != null)
            ChangeFace(GetContiManager().sdFace, facialAnim, resetTexture);
    }

    public void GetFacialScene()
    {
        GetFace(ref GetContiManager().sdFace, GetContiManager().saveChar.transform, "Facial");
    }

    public void MakePlayOnceScene()
    {
        if (GetContiManager().sdFace != null)
            MakeOnce(GetContiManager().sdFace);
    }
    /////////////////Scene End///////////////////////////

    private CsContiManager GetContiManager()
    {
        // Cached the same way; GetFacialScene reads saveChar from this component.
        if (contiManager == null)
            contiManager = character.GetComponent<CsContiManager>();

        return contiManager;
    }
}

/*
 * Swaps the facial sprite animations of a character built from four tk2d parts: the whole face,
 * left eye, right eye and mouth. The Basic methods work on the parts cached in the character's
 * CsAnimatorManager. The Scene methods work on the parts cached in its CsContiManager, which are
 * looked up under that manager's saveChar. GetFacialBasic or GetFacialScene must run first to fill
 * those part references; until then the null checks make the change and play-once methods skip
 * every part.
 */
using UnityEngine;

public class BancFace : MonoBehaviour, IfacialBehavior
{
    /// <summary>
    /// Found by object name and cached on first use by GetAppManager; it is used only for its child
    /// search.
    /// </summary>
    private CsAppManager appManager;
    private Transform character;
    private CsAnimatorManager animatorManager;
    private CsContiManager contiManager;

    public BancFace(Transform character)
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
    /// Writes to the clip object the animator is currently playing, so the Once setting stays on
    /// that clip for later playback too, not just for this animator's current run.
    /// </summary>
    private void MakeOnce(tk2dSpriteAnimator facialAnimator)
    {

        if (facialAnimator.CurrentClip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Once)
            facialAnimator.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;

    }

    /// <summary>
    /// Clip choice falls through three names. For the left eye it plays "start_facial" if the new
    /// library has it, else "facial1", else "leftEye". The face part passes "facial" twice, so it
    /// has only two candidates.
    /// </summary>
    private void ChangeFace(tk2dSpriteAnimator face, tk2dSpriteAnimation facialAnim, string clipName1, string clipName2)
    {
        if (face != null)
        {
            // The library must be assigned before the lookups below, because they search
            // face.Library.
            face.Library = facialAnim;
            if (face.Library.GetClipByName("start_facial") != null)
                face.Play(face.Library.GetClipByName("start_facial"));
            else if (face.Library.GetClipByName(clipName1) != null)
                face.Play(face.Library.GetClipByName(clipName1));
            else
                face.Play(face.Library.GetClipByName(clipName2));
        }
    }

    /// <summary>
    /// Leaves face unchanged when parent has no child with that name, so a part found earlier
    /// survives a failed lookup.
    /// </summary>
    private void GetFace(ref tk2dSpriteAnimator face, Transform parent, string name)
    {
        if (GetAppManager().FindFromChid(parent, name) != null)
        {
            face = GetAppManager().FindFromChid(parent, name).GetComponent<tk2dSpriteAnimator>();
        }
    }


    ///////////////////////Basic/////////////////////////////
    public void ChangeFacialBasic(Transform facialAnimationTrans)
    {
        // Each part is checked on its own, so a character without, say, a mouth still gets its
        // other parts changed.
        tk2dSpriteAnimation facialAnim = facialAnimationTrans.GetComponent<tk2dSpriteAnimation>();

        if (GetAnimatorManager().face != null)
            ChangeFace(GetAnimatorManager().face, facialAnim, "facial", "facial");
        if (GetAnimatorManager().normalLEye != null)
            ChangeFace(GetAnimatorManager().normalLEye, facialAnim, "facial1", "leftEye");
        if (GetAnimatorManager().normalREye != null)
            ChangeFace(GetAnimatorManager().normalREye, facialAnim, "facial2", "rightEye");
        if (GetAnimatorManager().normalMouth != null)
            ChangeFace(GetAnimatorManager().normalMouth, facialAnim, "facial3", "mouth");
    }

    public void ChangeFacialBasic(Transform facialAnimationTrans, bool resetTexture)
    {
    }

    public void GetFacialBasic()
    {
        // Passing the manager's field by ref stores the found animator directly into
        // CsAnimatorManager.
        GetFace(ref GetAnimatorManager().face, character, "facial");
        GetFace(ref GetAnimatorManager().normalLEye, character, "leftEye");
        GetFace(ref GetAnimatorManager().normalREye, character, "rightEye");
        GetFace(ref GetAnimatorManager().normalMouth, character, "mouth");
    }

    public void MakePlayOnceBasic()
    {
        if (GetAnimatorManager().face != null)
            MakeOnce(GetAnimatorManager().face);
        if (GetAnimatorManager().normalLEye != null)
            MakeOnce(GetAnimatorManager().normalLEye);
        if (GetAnimatorManager().normalREye != null)
            MakeOnce(GetAnimatorManager().normalREye);
        if (GetAnimatorManager().normalMouth != null)
            MakeOnce(GetAnimatorManager().normalMouth);
    }
    /////////////////////Basic End/////////////////////////////

    private CsAnimatorManager GetAnimatorManager()
    {
        // Cached after the first lookup; this expects CsAnimatorManager on the same object as
        // character.
        if (animatorManager == null)
            animatorManager = character.GetComponent<CsAnimatorManager>();

        return animatorManager;
    }
    ////////////////////Scene/////////////////////////////

    public void ChangeFacialScene(Transform facialAnimationTrans)
    {
        tk2dSpriteAnimation facialAnim = facialAnimationTrans.GetComponent<tk2dSpriteAnimation>();
        
        // Uses the same part order and clip fallbacks as the Basic variant, but on the scene
        // copy's parts.
        if (GetContiManager().charFace != null)
            ChangeFace(GetContiManager().charFace, facialAnim, "facial", "facial");
        if (GetContiManager().charLEye != null)
            ChangeFace(GetContiManager().charLEye, facialAnim, "facial1", "leftEye");
        if (GetContiManager().charREye != null)
            ChangeFace(GetContiManager().charREye, facialAnim, "facial2", "rightEye");
        if (GetContiManager().charMouth != null)
            ChangeFace(GetContiManager().charMouth, facialAnim, "facial3", "mouth");
    }

    public void ChangeFacialScene(Transform facialAnimationTrans, bool resetTexture)
    {
    }

    public void GetFacialScene()
    {
        // Both of these lookups write charFace. A child named "Sprite", when present, replaces the
        // one found as "facial"; when it is absent, the "facial" result stays.
        GetFace(ref GetContiManager().charFace, GetContiManager().saveChar.transform, "facial");
		GetFace(ref GetContiManager().charFace, GetContiManager().saveChar.transform, "Sprite");
        GetFace(ref GetContiManager().charLEye, GetContiManager().saveChar.transform, "leftEye");
        GetFace(ref GetContiManager().charREye, GetContiManager().saveChar.transform, "rightEye");
        GetFace(ref GetContiManager().charMouth, GetContiManager().saveChar.transform, "mouth");
    }

    public void MakePlayOnceScene()
    {
        if (GetContiManager().charFace != null)
            MakeOnce(GetContiManager().charFace);
        if (GetContiManager().charLEye != null)
            MakeOnce(GetContiManager().charLEye);
        if (GetContiManager().charREye != null)
            MakeOnce(GetContiManager().charREye);
        if (GetContiManager().charMouth != null)
            MakeOnce(GetContiManager().charMouth);
    }
    /////////////////Scene End///////////////////////////

    private CsContiManager GetContiManager()
    {
        // Cached the same way; the Scene methods reach saveChar through this component, so it must
        // also sit on character.
        if (contiManager == null)
            contiManager = character.GetComponent<CsContiManager>();

        return contiManager;
    }
}

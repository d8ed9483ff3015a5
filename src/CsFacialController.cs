using UnityEngine;

/// <summary>
/// Face of an SD character: a legacy Animation on this object. The live face ("Facial") takes its
/// settings and clip from a template controller (SDFace.ChangeFace).
/// </summary>
public class CsFacialController : MonoBehaviour
{
    // Face texture the template resets the live face to; the talk face keeps its own.
    public Texture faceTexture;

    public AnimationClip GetClip()
    {
        return animation.clip;
    }

    public void SetClip(AnimationClip clip)
    {
        if (animation.GetClip(clip.name) == null)
            animation.AddClip(clip, clip.name);
        animation.clip = clip;
    }

    public void CopyComponentValue(CsFacialController source, bool resetTexture)
    {
        animation.wrapMode = source.animation.wrapMode;
        if (resetTexture && renderer != null)
        {
            faceTexture = source.faceTexture;
            renderer.material.mainTexture = faceTexture;
        }
    }
}

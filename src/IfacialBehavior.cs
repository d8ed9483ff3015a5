using UnityEngine;

/// <summary>
/// Face switching of a character, Basic (record screen) and Scene (story scene); BancFace drives
/// tk2d faces, SDFace a CsFacialController.
/// </summary>
public interface IfacialBehavior
{
    void ChangeFacialBasic(Transform facialAnimationTrans);
    void ChangeFacialBasic(Transform facialAnimationTrans, bool resetTexture);
    void GetFacialBasic();
    void MakePlayOnceBasic();

    void ChangeFacialScene(Transform facialAnimationTrans);
    void ChangeFacialScene(Transform facialAnimationTrans, bool resetTexture);
    void GetFacialScene();
    void MakePlayOnceScene();
}

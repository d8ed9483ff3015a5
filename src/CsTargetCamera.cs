using UnityEngine;

/// <summary>
/// "dummyCam" of a scene character, beside "cameraTarget": it follows the target, so the camera
/// that films the scene and bg and pt hung under it during a drag move with it. It hands out
/// vectorCam, which rests where the filming camera rests, for the box's conversion.
/// </summary>
public class CsTargetCamera : MonoBehaviour
{
    public Transform vectorCam;

    void LateUpdate()
    {
        transform.position = Target().position;
    }

    public void PosSet()
    {
        transform.position = Target().position;
        transform.rotation = Target().rotation;
    }

    Transform Target()
    {
        return transform.parent.FindChild("cameraTarget");
    }

    public Transform GetVectorCam()
    {
        return vectorCam;
    }

    // CsResizeBox finds this object and its camera by name on every press.
    public void ChangeName()
    {
        name = "dummyCam";
        vectorCam.name = "vectorCam";
    }
}

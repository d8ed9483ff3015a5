using UnityEngine;

/// <summary>
/// "dummyCam" of a scene character, beside "cameraTarget": while the box drags the character it
/// stands where the target stood, so bg and pt hung under it follow, and it hands out the camera
/// that films the scene.
/// </summary>
public class CsTargetCamera : MonoBehaviour
{
    public Transform vectorCam;

    public void PosSet()
    {
        Transform target = transform.parent.FindChild("cameraTarget");
        transform.position = target.position;
        transform.rotation = target.rotation;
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

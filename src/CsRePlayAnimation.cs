/*
 * On touch, plays the replayAnim of the CsAnimationSelect found under this object's parent.
 */
using UnityEngine;

public class CsRePlayAnimation : MonoBehaviour
{
    CsAnimationSelect animationManager;

    private void Awake()
    {
        animationManager = transform.parent.GetComponentInChildren<CsAnimationSelect>();
    }

    void OnTouchDown()
    {
        animationManager.SetAnimation(animationManager.replayAnim);
    }
}

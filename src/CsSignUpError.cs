/*
 * Shows a sign-up error bubble over a dim layer and closes it with an animation.
 * appManager.isPopupPlay serves as a busy flag, so repeated close taps start only one close. When
 * the close finishes, the sign-up button's collider is enabled again.
 */
using UnityEngine;
using System.Collections;

public class CsSignUpError : MonoBehaviour
{
    private CsAppManager appManager;

    public GameObject dim;
    public UILabel label;

    void Awake()
    {
        appManager = transform.root.GetComponent<CsAppManager>();
    }

    public void OpenError(string _error)
    {
        // Cancels a close that is still animating, so the new error stays visible.
        StopCoroutine("Close");

        animation.Stop();
        dim.SetActive(true);
        gameObject.SetActive(true);
        // A close stopped above never clears its busy flag; appManager is set only once active.
        appManager.isPopupPlay = false;
        label.text = _error;
        animation.Play("BubbleOpen");
    }

    public void CloseError()
    {
        if(appManager.isPopupPlay)
        {
            return;
        }
        appManager.isPopupPlay = true;

        animation.Stop();
        StartCoroutine("Close");
    }

    private IEnumerator Close()
    {
        animation.Play("BubbleClose");
        while (animation.IsPlaying("BubbleClose"))
            yield return null;

        dim.SetActive(false);
        gameObject.SetActive(false);

        appManager.isPopupPlay = false;

        appManager.signupManager.signBtnColl.enabled = true;
    }
}

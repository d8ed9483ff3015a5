/*
 * Closes the open date picker of the sign-up form when this back area is touched.
 * signupManager.actDays names the active picker. The matching case clears that picker's open flag,
 * hides it, plays BubbleClose on the shared background and waits frame by frame until it ends,
 * then hides the background and the three dim layers. Any name other than the three listed leaves
 * everything as it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CsBackSignUp : MonoBehaviour
{
    CsSignUpManager signupManager;
    static Dictionary<string, int> ht;


    void Awake()
    {
        signupManager = transform.parent.GetComponent<CsSignUpManager>();
    }

    void OnTouchDown()
    {
        // The coroutine is started by name, so a StopCoroutine with the same string can end it
        // during the close animation.
        StartCoroutine("ActSignup");
    }

    public IEnumerator ActSignup()
    {
        switch (signupManager.actDays.name)
        {
            case "SelectYears":
                signupManager.isYear = false;
                signupManager.selectYears.gameObject.SetActive(false);
                // The background is hidden only after the close animation finishes, because hiding
                // it first would cut the animation off.
                signupManager.background.animation.Play("BubbleClose");
                while (signupManager.background.animation.IsPlaying("BubbleClose")) yield return null;
                signupManager.background.gameObject.SetActive(false);
                signupManager.transsignupDim.gameObject.SetActive(false);
                signupManager.transsignupDim_1.gameObject.SetActive(false);
                signupManager.transsignupDim_2.gameObject.SetActive(false);
                break;
            // Same steps as the year case, using the month flag and picker.
            case "SelectMonths":
                signupManager.isMonth = false;
                signupManager.selectMonths.gameObject.SetActive(false);
                signupManager.background.animation.Play("BubbleClose");
                while (signupManager.background.animation.IsPlaying("BubbleClose")) yield return null;
                signupManager.background.gameObject.SetActive(false);
                signupManager.transsignupDim.gameObject.SetActive(false);
                signupManager.transsignupDim_1.gameObject.SetActive(false);
                signupManager.transsignupDim_2.gameObject.SetActive(false);
                break;
            case "SelectDays":
                signupManager.isDay = false;
                signupManager.selectDays.gameObject.SetActive(false);
                signupManager.background.animation.Play("BubbleClose");
                while (signupManager.background.animation.IsPlaying("BubbleClose")) yield return null;
                signupManager.background.gameObject.SetActive(false);
                signupManager.transsignupDim.gameObject.SetActive(false);
                signupManager.transsignupDim_1.gameObject.SetActive(false);
                signupManager.transsignupDim_2.gameObject.SetActive(false);
                break;
        }
    }
}

/*
 * Shows and hides a password-reset popup over a dim layer, using bubble animations. Opening and
 * closing share appManager.isPopupPlay so that only one close runs at a time. ClosePasswordFind
 * closes as a cancel and clears the input. EmailSend closes by passing the email saved by
 * InputEmail to appManager.FindPassword.
 */
using UnityEngine;
using System.Collections;

public class CsPasswordFind : MonoBehaviour
{
    CsAppManager appManager;
    public MiLanguageManager languageManager;
    
    public GameObject dim;
    public GameObject findPasswordbtn;
    public Transform transID;

    public UILabel emailLabel;
    public string email;
    bool isSend;
    
    
    void Awake()
    {
        // The CsAppManager must sit exactly three levels above this object.
        appManager = transform.parent.parent.parent.GetComponent<CsAppManager>();
        if(languageManager == null) languageManager = appManager.GetComponent<MiLanguageManager>();
        isSend = false;
    }

    public void InputEmail()
    {
        email = transID.GetComponent<UIInput>().value;
    }

    public void OpenPasswordFind()
    {
        // Stops a close still in progress so it cannot hide the popup right after it opens.
        StopCoroutine("Close");

        animation.Stop();

        dim.SetActive(true);
        gameObject.SetActive(true);

        StartCoroutine("Open");
    }

    IEnumerator Open()
    {
        // The open button stays unclickable until Close finishes and enables it again.
        findPasswordbtn.GetComponent<BoxCollider>().enabled = false;
        animation.Play("BubbleOpen");
        while(animation.IsPlaying("BubbleOpen"))
        {
            yield return null;
        }

        // The dim's collider is enabled only after the open animation ends, and Close disables it
        // first.
        dim.GetComponent<BoxCollider>().enabled = true;
    }

    public void ClosePasswordFind()
    {
        if(appManager.isPopupPlay == true)
        {
            return;
        }

        animation.Stop();
        // Clearing isSend makes Close treat this as a cancel.
        isSend = false;
        appManager.isPopupPlay = true;
        StartCoroutine("Close");
    }

    IEnumerator Close()
    {
        dim.GetComponent<BoxCollider>().enabled = false;

        // On cancel the input is emptied and the label goes back to its grey placeholder text. On
        // send, the email from the last InputEmail call is used, not the live input value.
        if(isSend == false)
        {
            transID.GetComponent<UIInput>().value = string.Empty;
			emailLabel.text = languageManager.GetLocalization(37);//"E-mail address";
			emailLabel.color = new Color(0.88f, 0.88f, 0.88f, 1f);
        }
        else
        {
			appManager.FindPassword(GetEmail());
        }

        animation.Play("BubbleClose");
        while(animation.IsPlaying("BubbleClose"))
        {
            yield return null;
        }
        
        dim.SetActive(false);
        gameObject.SetActive(false);
        findPasswordbtn.GetComponent<BoxCollider>().enabled = true;
        // Releases the shared flag so another popup action can start.
        appManager.isPopupPlay = false;
    }

    public void EmailSend()
    {
        // Ignores the request while another close is running, as ClosePasswordFind does.
        if(appManager.isPopupPlay == true)
        {
            return;
        }

        isSend = true;
        appManager.isPopupPlay = true;
        StartCoroutine("Close");
    }

    public string GetEmail()
    {
        return email;
    }
}

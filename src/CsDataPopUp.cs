/*
 * Closes a notice bubble. When the "don't show again" button was the one pressed, it also persists
 * that choice by writing a marker XML file.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class CsDataPopUp : MonoBehaviour {

    CsAppManager appManager;
    CsMain scriptMain;

    bool isPopupCheck;

    void Awake()
    {

        // Expects this object to sit one level under CsMain and two levels under the CsAppManager
        // object.
        appManager = transform.parent.parent.GetComponent<CsAppManager>();	
        scriptMain = transform.parent.GetComponent<CsMain>();

        isPopupCheck = false;
    }
    
    public void CheckPopUp(Transform _btn)
    {
        // Any other button name keeps the flag's previous value.
        if (_btn.transform.name == "dontagain_btn")
        { 
            isPopupCheck = true;
        }
        else if (_btn.transform.name == "confirm_btn")
        {
            isPopupCheck = false;
        }
        StartCoroutine("BubbleCheckPopup");
    }
    private IEnumerator BubbleCheckPopup()
    {
        if (isPopupCheck)
        {
            // The saved file holds only an empty DataPopup root element, written under
            // persistentDataPath.
            XmlDocument Document = new XmlDocument();
            XmlElement dataPopupElement = Document.CreateElement("DataPopup");
            Document.AppendChild(dataPopupElement);

            Document.Save(Application.persistentDataPath + "/DataPopup.xml");
        }

        gameObject.animation.Play("BubbleClose");
        // Polled once per frame; the object is deactivated only after the close animation ends.
        while (gameObject.animation.IsPlaying("BubbleClose"))
        {
            yield return null;
        }

        gameObject.SetActive(false);
    }

    public bool GetPopupCheck() // true : 다시 보지 않기
    {
        return isPopupCheck;
    }
}

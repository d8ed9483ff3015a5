/*
 * Puts the MiLanguageManager string for localizaionIdx into a UILabel when the object starts.
 */
using UnityEngine;

public class MiLocalizaionLabel : MonoBehaviour {

    public MiLanguageManager languageManager;
    public int localizaionIdx;
    public UILabel label;
   

     void Start()
     {

        if(languageManager == null)
        {
            // Without an inspector reference, the manager is looked up on a GameObject named
            // "UI_Manager".
            languageManager = GameObject.Find("UI_Manager").GetComponent<MiLanguageManager>();
        }

         GetLocalization(localizaionIdx);
     }

    public void GetLocalization(int idx)
    {
        if(label == null)
        {
            // Falls back to the UILabel on this object; calling again with another index relabels
            // it.
            label = GetComponent<UILabel>();
        }
        label.text = languageManager.GetLocalization(idx);
    }
}

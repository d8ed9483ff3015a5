/*
 * Loads localized strings and notices from XML text assets into lists and serves them by index.
 * Awake picks a language name from the system language, falling back to English. Every lookup
 * reads the child element with that name, so each XML entry needs an element for each supported
 * language. GetLocalization scans the list linearly and returns the first entry with a matching
 * idx.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

[System.Serializable]
public class MiLanguage
{
    public int idx;
    public string text;
}

[System.Serializable]
public class MiNotice
{
    public int idx;
    public string date;
    public string text;
}

public class MiLanguageManager : MonoBehaviour {

    public TextAsset MiLocalizationXml;
    public TextAsset MiNoticeXml;

    private List<MiLanguage> localizationList;
    public List<MiNotice> noticeList;

    private XmlDocument localizationDocument;
    private XmlDocument noticeDocument;

    string currentLanguage;


    void Awake()
    {
        localizationList = new List<MiLanguage>();

        localizationDocument = new XmlDocument();
        // A null resolver keeps the XmlDocument from fetching external DTDs or entities while
        // parsing.
        localizationDocument.XmlResolver = null;
        
        noticeList = new List<MiNotice>();
        noticeDocument = new XmlDocument();
        noticeDocument.XmlResolver = null;

        GetSystemLanguage();
        SetLocalization(MiLocalizationXml);
    }

    void GetSystemLanguage()
    {
        // The enum name, such as "Korean", doubles as the XML element name read in
        // SetLocalization; unlisted languages use the English text.
        if(Application.systemLanguage == SystemLanguage.Korean)
            currentLanguage = SystemLanguage.Korean.ToString();
        else if(Application.systemLanguage == SystemLanguage.English)
            currentLanguage = SystemLanguage.English.ToString();
        else if(Application.systemLanguage == SystemLanguage.Chinese)
            currentLanguage = SystemLanguage.Chinese.ToString();
        else if(Application.systemLanguage == SystemLanguage.Indonesian)
            currentLanguage = SystemLanguage.Indonesian.ToString();
        else
            currentLanguage = SystemLanguage.English.ToString();


    }

    public void SetLocalization(TextAsset textAsset)
    {
        localizationDocument.LoadXml(textAsset.text);

        XmlElement strElement = localizationDocument["root"];
        

        // Children of root without an Idx element are skipped, and each other child must hold the
        // current language element. Entries are appended, so loading a second asset adds to the
        // list instead of replacing it.
        foreach(XmlElement elem in strElement.ChildNodes)
        {
            if(elem["Idx"] != null)
            {
                MiLanguage language = new MiLanguage();
                language.idx = int.Parse(elem["Idx"].InnerText);
                language.text = elem[currentLanguage].InnerText;
                localizationList.Add(language);
            }
        }
    }

    /// <summary>
    /// Fills noticeList instead of the localization list; every child of root must have Idx, Date
    /// and the current language element.
    /// </summary>
    public void SetLocalization(XmlDocument localizationDocument)
    {
        XmlElement strElement = localizationDocument["root"];

        foreach(XmlElement elem in strElement.ChildNodes)
        {
            MiNotice notice = new MiNotice();
            notice.idx = int.Parse(elem["Idx"].InnerText);
            notice.text = elem[currentLanguage].InnerText;
            notice.date = elem["Date"].InnerText;
           
            noticeList.Add(notice);
        }
    }

    public string GetLocalization(int idx)
    {
        for(int i =0; i < localizationList.Count; i++)
        {
            if(localizationList[i].idx == idx)
            {
                return localizationList[i].text;
            }
        }

        // Returned as text when no entry has the index, so a missing string shows on screen
        // instead of throwing.
        return "Localizaion Fail";
    }

    public string[] GetNotice(int indx)
    {
        if(noticeList[indx] != null)
        {
            // Notices are read in pairs. Index 1 returns the texts of entries 2 and 3 and the date
            // of entry 2, where positions follow list order, not idx values.
            int idxs = indx * 2;
            string[] result = new string[3];

            result[0] = noticeList[idxs].text;
            result[1] = noticeList[idxs + 1].text;
            result[2] = noticeList[idxs].date;

            return result;
        }
        else
            return null;
    }
}

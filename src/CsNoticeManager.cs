/*
 * Loads the notice board once. It waits for the app manager to be free, asks for the file info
 * named MiNotice, downloads the XML at the returned package URL, hands it to the language manager
 * and builds one button per notice under the table. The isLoadNotice flag blocks repeat loads. It
 * is cleared only when the URL is empty or the download fails, so those cases retry on the next
 * Load, while a successful load is never repeated.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class CsNoticeManager : MonoBehaviour 
{
    public Transform table;
    public Transform noticeBtn;

    public List<string []> noticeInfoList = new List<string []>();
    List<Transform> noticeBtnList = new List<Transform>();

    private string xmlPath = string.Empty;

    private int noticeListSize;

    public CsAppManager appManager;
    MiLanguageManager langManager;

    private bool isLoadNotice;

    void Awake()
    {
        appManager = transform.root.GetComponent<CsAppManager>();
        langManager = appManager.GetComponent<MiLanguageManager>();
        isLoadNotice = false;
    }

    public void Load()
    {
        if (isLoadNotice == false)
        {
            isLoadNotice = true;
            StartCoroutine("LoadXML");
        }
    }

    private IEnumerator LoadXML()
    {
        // Waits for any earlier app-manager request to finish before issuing this one, then polls
        // again for its own answer.
        while(appManager.IsGetDataDone() == false)
        {
            yield return null;
        }

        appManager.GetFileInfoWithName("MiNotice");
        while (appManager.IsGetDataDone() == false)
        {
            yield return null;
        }
        xmlPath = appManager.GetFIPkgURL();

        if (xmlPath == string.Empty || xmlPath == null)
        {
            appManager.noticeNetworkFail = true;
            isLoadNotice = false;
        }
        else
        {
            appManager.noticeNetworkFail = false;
        }
        appManager.ResetFileInfo();

        if(!string.IsNullOrEmpty(xmlPath))
        {
            isLoadNotice = true;
            WWW xml = new WWW(xmlPath);

            yield return xml;

            // A failed download is a network failure too, and the next opening tries again.
            if (xml.error != null)
            {
                appManager.noticeNetworkFail = true;
                isLoadNotice = false;
                yield break;
            }

            XmlDocument noticeXML = new XmlDocument();
            // With no resolver, external references in the downloaded XML are not fetched.
            noticeXML.XmlResolver = null;
            noticeXML.LoadXml(xml.text);

            langManager.SetLocalization(noticeXML);

            CreateNotice();
        }

    }

    private void AddList(string _title, string _content, string _date)           // 리스트에 추가
    {
        string[] _array = new string[3];
        _array[0] = _title;
        _array[1] = _content;
        _array[2] = _date;
        
        noticeInfoList.Add(_array);
        noticeListSize = noticeInfoList.Count;
    }

    private void CreateNotice()           // 게시판 만들기
    {
        // The number of buttons is half the language manager's notice list count, rounded down, so
        // a count of 7 makes 3 buttons.
        for (int i = 0; i < langManager.noticeList.Count / 2; i++)
        {
            Transform t = Instantiate(noticeBtn) as Transform;
            string[] notice = langManager.GetNotice(i);
            t.GetComponent<CsNoticeBtn>().SetBtn(notice[0], notice[1], notice[2]);
            t.parent = table;
            t.localScale = new Vector3(1, 1, 1);
            t.localPosition = new Vector3(0, 0, 0);
            noticeBtnList.Add(t);
        }
        // Buttons are placed at the origin first, and the UITable lays them out afterwards.
        table.GetComponent<UITable>().Reposition();
    }

    public void CloseAllBox()
    {
        for(int i = 0 ; i < noticeBtnList.Count ; i++)
        {
            noticeBtnList[i].GetComponent<CsNoticeBtn>().CloseBox();
        }
    }
}

/*
 * Builds the main screen from a character-list asset bundle and then loads character models.
 * StartCreateMain runs LoadXML, which fetches the path XML for the list version;
 * DownloadCharacterList then downloads the list bundle, and if either step fails, FailServer
 * downloads the bundle recorded in VersionInfo.xml instead. ConnectMainCharacterInfo copies each
 * listed character into CsCharacterManager and starts AutoLoadCharacter, which loads at most one
 * model that is already cached. AutoLoad later downloads the remaining models one by one and saves
 * their server URLs to charInfoList.xml for offline use. All coroutines share one
 * CsDownloadManager, which runs a single download at a time, and the app manager's file-info
 * lookup, which must be requested, waited on, read and reset in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class CsConnectMainAssetBundle : MonoBehaviour {	
	
	private List<string> downloadQ = new List<string>();
	
	/// <summary>
	/// version comes from the path XML and goes with the list bundle download; vCount is parsed
	/// from saved records in FailServer.
	/// </summary>
	private int version, vCount;
	
	/// <summary>
	/// Replaced in LoadXML by the URL the app manager returns for "pathinfo".
	/// </summary>
	private string xmlPath = "http://assets.example/test/pathinfo.xml";
	/// <summary>
	/// Holds the list bundle name only until DownloadCharacterList replaces it with the URL looked
	/// up for that name.
	/// </summary>
	private string listBundleName = "infolist_v33";
	/// <summary>
	/// url is the server URL of the current character in AutoLoadCharacterWithDownload and is used
	/// when useLocal is false.
	/// </summary>
	private	string url, device;
	
	private	string serverPath = "http://assets.example/test";
	public GameObject intro;
	
	//캐릭터 정보 걷어오기
	private CsMain scriptMain;
	private CsCharacterManager characterManager;
	private CsAppManager appManager;
	private CsDownloadManager downlaodManager;
	public CsCharacterInfoList characterInfo;
	public GameObject loading, popup;
	/// <summary>
	/// useLocal is set when the server gives no URL but charInfoList.xml exists; needTutorial keeps
	/// the tutorial to one start per instance.
	/// </summary>
	public bool useLocal, isSame, isError, needTutorial;
	
	/// <summary>
	/// Gains one record each time the server returns a model URL, and the whole list is written to
	/// charInfoList.xml each time.
	/// </summary>
	public List<CharInfo> charInfoList = new List<CharInfo>();
	public List<CharInfo> readCharInfoList = new List<CharInfo>();
    /// <summary>
    /// Pairs of bundle URL and version, written to VersionInfo.xml after a successful list load.
    /// </summary>
    public List<VersionInfo> verInfoList = new List<VersionInfo>();
	public List<VersionInfo> readVerInfoList = new List<VersionInfo>();
	
	public UILabel versionTxt;
	/// <summary>
	/// Index of the character whose URL is being looked up, set just before the lookup.
	/// </summary>
	public int downloadingIndex;
	
	void Awake()
	{
		// The device name becomes part of the list bundle name and of the AssetVersion stamp.
		device = "android";
		scriptMain = GetComponent<CsMain>();
		characterManager = GetComponent<CsCharacterManager>();
		appManager = transform.root.GetComponent<CsAppManager>();
		downlaodManager = appManager.GetComponent<CsDownloadManager>();
		useLocal = isSame = isError = false;
		needTutorial = true;
	}
	public void StartCreateMain()
	{
		StartCoroutine("LoadXML");
	}
	// xml 불러오기
	IEnumerator LoadXML()
	{
        // The lookup is asynchronous: request by name, poll IsGetDataDone each frame, read the
        // URL, then ResetFileInfo before the next request.
        appManager.GetFileInfoWithName("pathinfo");
        while (!appManager.IsGetDataDone()) yield return null;

        xmlPath = appManager.GetFIPkgURL();
        appManager.ResetFileInfo();
        
		WWW xml = new WWW(xmlPath);
		yield return xml;

		// A failed fetch goes straight to the saved-version fallback.
		if (xml.error != null)
		{
			StartCoroutine("FailServer");
		}
		else
		{
			XmlDocument pathXML = new XmlDocument();
			// With no resolver, LoadXml does not fetch external resources such as DTDs that the
			// server text may reference.
			pathXML.XmlResolver = null;
			// Trim removes whitespace before the XML declaration, which would otherwise make
			// LoadXml fail.
			pathXML.LoadXml(xml.text.Trim());
			
			XmlElement Info = pathXML["ListVersion"];
			XmlElement pathInfo = Info["PathInfo"];
			XmlElement appVersion = Info["AppVersion"];
			XmlElement CharacterInfo = Info["CharacterInfo"];
			
			// Only PathInfo/version is read; a missing element throws NullReferenceException and
			// non-numeric text throws FormatException, and either ends this coroutine before
			// DownloadCharacterList starts.
			version = int.Parse(pathInfo["version"].InnerText);
			
			StartCoroutine("DownloadCharacterList");
		}
	}
	// 캐릭터 리스트 다운로드
	IEnumerator DownloadCharacterList()
	{
		if (System.IO.File.Exists(Application.persistentDataPath + "/AssetVersion.xml") == true)
		{
			WWW xml = new WWW("file://" + Application.persistentDataPath + "/AssetVersion.xml");
			yield return xml;
			XmlDocument pathXML = new XmlDocument();
			pathXML.LoadXml(xml.text.Trim());
			
			XmlElement Info = pathXML["AssetVersion"];
			// The stamp is the list name plus device, for example "infolist_v33" and "android"
			// give "infolist_v33_android"; any other stored value clears the bundle cache.
			if (Info.InnerText != listBundleName + "_" + device)
			{
				//새로운 에셋번들 파일 - 기존 캐시파일 삭제
                Caching.CleanCache ();
			}
		}

        // The stamp is built before listBundleName is replaced by the looked-up URL below, so the
        // file records the name; it is saved only after a successful load.
        XmlDocument Document = new XmlDocument();

        XmlElement AssetVersion = Document.CreateElement("AssetVersion");
        AssetVersion.InnerText = listBundleName + "_" + device;
        Document.AppendChild(AssetVersion);

        appManager.GetFileInfoWithName(listBundleName + "_" + device);
        while (!appManager.IsGetDataDone()) yield return null;

        listBundleName = appManager.GetFIPkgURL();
        // FailServer later downloads exactly these pairs, with the version stored as a string.
        VersionInfo infoVersion = new VersionInfo();
        infoVersion.version = listBundleName;
        infoVersion.vCount = version.ToString();
        verInfoList.Add(infoVersion);

        appManager.ResetFileInfo();

		while (!downlaodManager.IsDownloadDone()) yield return null;
		
		downlaodManager.DownloadAssetBundle(listBundleName, version);
		while(!downlaodManager.IsDownloadDone()) yield return null;
		
		// A failed list download falls back to the saved versions, as a failed path xml does.
		if (downlaodManager.error != string.Empty)
		{
			StartCoroutine("FailServer");
			yield break;
		}
		
		// The copy's Awake runs during Instantiate when the object is active, so its
		// CsCharacterInfoList is filled before ConnectMainCharacterInfo reads it.
		GameObject bundleObj = (GameObject)Instantiate(downlaodManager.GetBundleObject());
		characterInfo = bundleObj.GetComponent<CsCharacterInfoList>();
		ConnectMainCharacterInfo();
		scriptMain.SetMainGrid();

        // Both files are saved only here, after a successful load, so a failed run leaves the
        // previous records in place.
        Document.Save(Application.persistentDataPath + "/AssetVersion.xml");
        CharSaveIO.VersionWrite(verInfoList, Application.persistentDataPath + "/VersionInfo.xml");
	}
	// 서버가 응답이 없을때 (서버 점검, 오류 등등)
	 IEnumerator FailServer()
    {
        if (System.IO.File.Exists(Application.persistentDataPath + "/VersionInfo.xml") == true)
        {
            readVerInfoList = CharSaveIO.VersionRead(Application.persistentDataPath + "/VersionInfo.xml");
            // Records are walked from last to first; once one call starts a download, the later
            // calls in this loop are ignored until it finishes.
            for (int i = readVerInfoList.Count - 1; i >= 0; --i)
            {
                VersionInfo verinfo = readVerInfoList[i];
                VersionInfo infoVersion = new VersionInfo();
                infoVersion.version = verinfo.version;
                infoVersion.vCount = verinfo.vCount;
                verInfoList.Add(infoVersion);

                // A non-numeric vCount throws FormatException and ends the fallback.
                vCount = int.Parse(verinfo.vCount);
                downlaodManager.DownloadAssetBundle(verinfo.version, vCount);
            }
        }

        while (!downlaodManager.IsDownloadDone())
            yield return null;

        // Without a saved VersionInfo.xml no download runs, so there is no list to show; the
        // intro's wait then reports the network error.
        if (downlaodManager.error != string.Empty) yield break;

        GameObject bundleObj = (GameObject)Instantiate(downlaodManager.GetBundleObject());
        characterInfo = bundleObj.GetComponent<CsCharacterInfoList>();
        ConnectMainCharacterInfo();

        scriptMain.SetMainGrid();
    }
	
	// 메인 캐릭터 정보로 캐릭터 정보 설정
	void ConnectMainCharacterInfo()
	{
		// Characters are added in the bundle's child order, so manager index i matches child i of
		// the list.
		int characterSize = characterInfo.GetSize();
		for (int i=0; i < characterSize; ++i)
		{
			CsCharacterInfo cInfo = characterInfo.GetCharacterInfo(i);
			characterManager.AddList(cInfo.GetImgCharacter(),cInfo.GetImgShadow(),cInfo.GetName(),cInfo.GetCharacterKeyCode(), cInfo.IsComingSoon(),cInfo.IsFreeCharacter());
		}	
		StartCoroutine("AutoLoadCharacter");
	}
	
	IEnumerator AutoLoadCharacter()
	{
		int characterSize = characterManager.GetListLength();
		// Models always use version 1, so this cache check and the download below refer to the
		// same cache entry.
		int _version = 1;
		bool downloadFirstCharacter = false;
		for (int i=0; i < characterSize; ++i)
		{
			CsCharacterManager.Character _char = characterManager.GetList(i);
			// Coming-soon characters get no lookup and no loading mask.
			if ( _char.IsComingSoon() ) continue;
			
			appManager.GetFileInfoWithName(characterManager.GetList(i).GetKeyCode());
            while (!appManager.IsGetDataDone()) yield return null;

            string _path = appManager.GetFIPkgURL();
            
            // savedCode takes the first non-empty URL looked up; an empty result leaves it empty.
            if (scriptMain.savedCode == string.Empty) scriptMain.savedCode = _path;
            
			// 서버에서 캐릭터정보를 받아오지 못하면 로컬에서 데이터를 불러옴
            if (_path == string.Empty && System.IO.File.Exists(Application.persistentDataPath + "/charInfoList.xml") == true)
            {
                readCharInfoList = CharSaveIO.CharRead(Application.persistentDataPath + "/charInfoList.xml");
                // Searching from the end finds the most recently appended record for this key
                // first.
                for (int j = readCharInfoList.Count - 1; j >= 0; --j)
                {
                    CharInfo charInfo = readCharInfoList[j];
                    if (characterManager.GetList(i).GetKeyCode() == charInfo.key)
                    {
                        _path = charInfo.url;
                        break;
                    }
                }
            }
            appManager.ResetFileInfo();
            
            // Uncached models get a loading mask and wait for AutoLoad; of the cached ones, only
            // the first that loads without error is added.
            bool isAssetBundleCached = Caching.IsVersionCached(_path, _version);
			if (!isAssetBundleCached)
			{
				CsDisplayCharacterInfo dInfo = scriptMain.mainGridList[i].GetComponent<CsDisplayCharacterInfo>();
				dInfo.SetLoadingMask();

			}
			else if (!downloadFirstCharacter)
			{
				downlaodManager.DownloadAssetBundle(_path, _version);
				while(!downlaodManager.IsDownloadDone()) yield return null;

				// On error the flag stays false, so the next cached character is tried.
				if (downlaodManager.error == string.Empty)
				{
					scriptMain.AddModelList(downlaodManager.GetBundleObject(), i);
				    downloadFirstCharacter = true;
				}
			}
		}
        // Set after the loop whatever the results were.
        appManager.SetChacterLoadDone(true);
	}
	
	public void AutoLoad()
	{
		StartCoroutine("AutoLoadCharacterWithDownload");
	}
	public void StopAutoLoad()
	{
		// Stopping by name works because AutoLoad started it by name; the download manager is also
		// stopped and its busy flag cleared.
		StopCoroutine("AutoLoadCharacterWithDownload");
		downlaodManager.StopDownload();
	}
	
	IEnumerator AutoLoadCharacterWithDownload()
	{
		// The popup opens at most once per pass, and only while DataPopup.xml does not exist.
		bool neenOpenPopup;
		if (System.IO.File.Exists(Application.persistentDataPath + "/DataPopup.xml") == true)
		{
			neenOpenPopup = false;
		}
		else
		{
			neenOpenPopup = true;
		}
		
		int characterSize = characterManager.GetListLength();
		int _version = 1;
		// Clearing the flag lets the download manager report a network error again during this
		// pass.
		appManager.isNetworkPopup = false;
		for (int i=0; i < characterSize; ++i)
		{
			CsCharacterManager.Character _char = characterManager.GetList(i);
			// Only indexes below releaseCount get a lookup; higher indexes keep the url and
			// useLocal left by the previous index.
			if (i < scriptMain.releaseCount) 
			{
				if ( scriptMain.GetDownloadDone(i) == true ) continue;
				
				// Set before the lookup, so it already names this index while the URL is awaited.
				downloadingIndex = i;
				
				appManager.GetFileInfoWithName( characterManager.GetList(i).GetKeyCode() );
				while (!appManager.IsGetDataDone()) yield return null;
				
				string _path = appManager.GetFIPkgURL();
				appManager.ResetFileInfo();
				
				if (scriptMain.savedCode == string.Empty) scriptMain.savedCode = _path;
													
				if (_path == string.Empty) //서버에서 받아오지 못했다면
				{
					// Checked below just before a download starts: the error is reported and the
					// loop ends.
					appManager.networkFail = true;
					if (System.IO.File.Exists(Application.persistentDataPath + "/charInfoList.xml") == true)
					{
						useLocal = true;
						readCharInfoList = CharSaveIO.CharRead(Application.persistentDataPath + "/charInfoList.xml");
					}
				}
				else //서버에서 받아왔다면
				{
					appManager.networkFail = false;
					
					useLocal = false;
					url = _path;
					
					CharInfo charInfo = new CharInfo();
					charInfo.name = characterManager.GetList(i).GetName();
					charInfo.key = characterManager.GetList(i).GetKeyCode();
					charInfo.url = url;
					charInfoList.Add(charInfo);
					// The whole accumulated list is rewritten on every successful lookup.
					CharSaveIO.CharWrite(charInfoList,Application.persistentDataPath + "/charInfoList.xml");
				}
			}
				
			//모델이 비워졌으면 다운로드 하지 않는다
			if ( _char.IsComingSoon()) continue;
			
			// A slot that already has a model is only marked done.
			if ( scriptMain.characterModelList[i] != null )
			{
				scriptMain.SetDownloadDone(i);
			}
			else
			{
				CsDisplayCharacterInfo dInfo = scriptMain.mainGridList[i].GetComponent<CsDisplayCharacterInfo>();
				
				// A slot whose display info reports no clipping object is marked done without
				// downloading.
				if (dInfo.IsClippingObj() == false)
					scriptMain.SetDownloadDone(i);
				else
				{
					if (neenOpenPopup)
					{
						popup.SetActive(true);
						popup.animation.Play("BubbleOpen");
						neenOpenPopup = false;
					}
					// Waits until the popup is inactive, even when it was not opened in this pass.
					while(popup.activeSelf)
					{
						yield return null;
					}
					//튜토리얼
					if (appManager.GetState() == CsAppManager.State.main && needTutorial)
					{
						needTutorial = false;
						appManager.TutorialPlay();
						while(appManager.isTutorialPlaying)
						{
							yield return null;
						}
					}
					if (appManager.networkFail)
					{
						appManager.errorManager.DownLoadNetWorkError();
						StopAutoLoad();
						break;
					}
					if (useLocal)
					{
						// Local records are matched by name here, while AutoLoadCharacter matches
						// by key.
						for (int j = readCharInfoList.Count-1; j >= 0; --j)
						{
							CharInfo charInfo = readCharInfoList[j];
							if (characterManager.GetList(i).GetName() == charInfo.name)
							{
								downlaodManager.DownloadAssetBundle(charInfo.url, _version);
							}
						}
					}
					else
					{
						appManager.ResetFileInfo();
						downlaodManager.DownloadAssetBundle(url, _version);
					}
				
					// Progress updates the slot's clipping each frame; with slot 0 still empty,
					// progress above 0.9 (for example 0.95) shows the loading object.
					while(!downlaodManager.IsDownloadDone())
					{
						dInfo.SetClipping(downlaodManager.progress);
						if (scriptMain.characterModelList[0] == null && loading.activeSelf == false && downlaodManager.progress > 0.9f)
						{
							loading.SetActive(true);
						}
						yield return null;
					}
					
					// On error the slot is not marked done and keeps its loading mask.
					if (downlaodManager.error == string.Empty)
					{
						// Only while slot 0 is not done is the model added; otherwise the bundle
						// is unloaded after it has been fetched into the cache.
						if (scriptMain.downloadDoneList[0] == false)
						{
							if (appManager.GetState() == CsAppManager.State.main)
							{
								appManager.PlayTouchMeText();
							}
							appManager.StopDownloadText();
							scriptMain.AddModelList(downlaodManager.GetBundleObject(), i);
							loading.SetActive(false);
						}
						else
						{
							downlaodManager.Unload();
						}
						
						// Both branches mark the slot done and remove its mask.
						scriptMain.SetDownloadDone(i);
						dInfo.DestroyLoadingMask();
					}
				}
			}
		}	
		// Starts the tutorial if no slot needed a download earlier in this pass.
		if (appManager.GetState() == CsAppManager.State.main && needTutorial)
		{
			needTutorial = false;
			appManager.TutorialPlay();
		}
		// A pass that wrote no file (offline from the start) keeps the list it has.
		if (System.IO.File.Exists(Application.persistentDataPath + "/charInfoList.xml") == true)
			readCharInfoList = CharSaveIO.CharRead(Application.persistentDataPath + "/charInfoList.xml");
		
	}
}

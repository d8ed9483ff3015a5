/*
 * Records the screen with Kamcord, finds the mp4 it writes under a hidden per-app folder, copies
 * it into a gallery folder and hands it to the chosen sharing app through PluginManager. Recording
 * works out the clip length, starts capture, and drives the watermark fade and the progress bar. A
 * share button goes through SelectShare and SetShare to SetShareState, which sets shareState, logs
 * the share, counts it and awards coins. It then reaches ScreenRecordDone directly or after
 * WaitSendLogDone. ScreenRecordDone copies the clip only once per recording, tracked by isSave,
 * then dispatches on shareState; OnApplicationPause shows the coin reward when the app resumes.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System;
using System.IO;

public class CsShareManager : MonoBehaviour {
	
	/// <summary>
	/// Values are picked by button name in SetShareState; twitter, weibo and other have no case in
	/// ScreenRecordDone, so no app is launched for them.
	/// </summary>
	public enum ShareState {
		gallery=0,
		kakaotalk = 1,
		line = 2,
		facebook=3,
		wechat = 4,
		twitter=5,
		qq = 6,
		qqi = 7,
		weibo=8,
		bbm = 9,
		instagram=10,
		other=11,
	};
	public MiLanguageManager languageManager;

	//StateSetting
	public  ShareState shareState;
	public ShareState saveshareState;
	public Material markMat;
	public GameObject mark;
	public Transform share;
	public GameObject shareButtons;
	public GameObject androidBtnGrid;
	public GameObject iosBtnGrid;
	public GameObject bgShare;
	public GameObject backButton;

	public GameObject coinPlus2;

	private CsAppManager appManager;
	private CsAndroidBackBtn androidBackBtn;
	public CsTimeCount timer;
	public CsMain scriptMain;
	public CsPopupManager popupManager;
	
	//Dir Files setting
	private string xmlPath;
	private string sendCheckXmlPath;
	
	private string androidfileName;
	private string androidfilePath;
	private string androidPath;
	
	private string iosfileName;
	private string iosfilePath;
	private string iosPath;
	
	private string directoryPath;
	private string correctPath;
	/// <summary>
	/// Set to persistentDataPath in Awake; MoveRecFile moves the clip here under its timestamp
	/// name.
	/// </summary>
	private string savePath;
	private string galleryPath;
	private string developerKey;
	private string pkgName;
	
	//record file name
	string fileReName;
	
	private string isVideoSaved;
	public bool isVideo;
	public bool isCancel;
	public bool isLocked;
	public bool fileSaved;
	public bool is64Bit;
	
	
	//is Set true setSns dont call
	private bool isSetSns;
	private bool isShareFirst;
	private bool isScreenRecording;
	private bool isSave;

	private bool isComeDifferApp;

	private bool isAirdrop;

	private bool isSaveToast;

	/// <summary>
	/// Holds only the buttons whose apps the plugin reports as installed; SelectShare and
	/// SnsBtnCollActivate toggle colliders on these alone.
	/// </summary>
	List<Transform> tmpSnsList = new List<Transform>();

	//RecordWhile disable button array list
	public List<GameObject> deactList = new List<GameObject>();

	//recordWhile
	public UISprite dim;
	public UISprite bar;
	public UIPanel dim_P;
	float recordedTime;

	void Awake () {

		Time.timeScale = 1.0f;

		is64Bit = false;

		//init
		isSetSns = false;

		//file saved check init
		isVideoSaved = "false";

		//init
		isAirdrop = false;

		//is record done
		isVideo = true;

		//isReady?
		isCancel = false;

		isLocked = false;

		fileSaved = false;

		isShareFirst = true; 

		isSave = false;

		isScreenRecording = false;

		isComeDifferApp = false;

		isSaveToast = false;

		//SendCheck xml file path
		sendCheckXmlPath = Application.persistentDataPath + "/ShareCount.xml";

		// The grandparent must carry CsAppManager, or the language lookup below and most later
		// calls fail on null.
		appManager = transform.parent.parent.GetComponent<CsAppManager>();

		scriptMain = transform.parent.parent.GetComponentInChildren<CsMain>();

		androidBackBtn = transform.parent.parent.GetComponent<CsAndroidBackBtn>();

		if( languageManager == null ) {

			languageManager = appManager.GetComponent<MiLanguageManager>();
		}

		//Android recording file path
		string rootPath = GetRootPath();

		androidBtnGrid.SetActive(true);
		iosBtnGrid.SetActive(false);

		developerKey = "YOUR_KAMCORD_DEVELOPER_KEY";

		androidfileName = "/video.mp4";

		galleryPath = rootPath + "/DCIM/ZiZiVoice";

		// Kamcord's output folder name is built from the developer key and the name of
		// persistentDataPath's parent directory.
		directoryPath = rootPath + "/.kamcord/" + developerKey + "-" + Directory.GetParent(Application.persistentDataPath).Name;

		savePath = Application.persistentDataPath;

		//CallAndroid
		PluginManager.GetInstance().CallAndroid();
	}

	/// <summary>
	/// Climbs four parents from persistentDataPath, e.g.
	/// "/storage/emulated/0/Android/data/&lt;package&gt;/files" gives "/storage/emulated/0".
	/// </summary>
	string GetRootPath() {

		string path = Application.persistentDataPath;

		path = Directory.GetParent(path).ToString();
		path = Directory.GetParent(path).ToString();
		path = Directory.GetParent(path).ToString();
		path = Directory.GetParent(path).ToString();

		return path;
	}
	
	//SNS install checking
	public void snsListSetting() {

		// Runs only once per component, so buttons already greyed or moved are not processed
		// again.
		if(isSetSns) {
			return;
		}

		isSetSns = true;

		int snsSize = androidBtnGrid.transform.childCount;

		//sns list string
		string[] snsList = PluginManager.GetInstance().SnsList();
		
		//sns button array
		Transform[] snsButtons = new Transform[snsSize];
		
		for(int j=0; j<snsSize; j++) {
			snsButtons[j] = androidBtnGrid.transform.GetChild(j);
		}
		
		// Entry i of the plugin list describes child i+1; child 0 is never greyed or added to
		// tmpSnsList. The list must hold at least childCount-1 entries.
		for(int i=0; i<snsSize-1; i++) {
			if( snsList[i] != "1") {
				snsButtons[i+1].GetComponent<UISprite>().color = new Color(0.42f,0.42f,0.42f);
				snsButtons[i+1].GetComponent<CsPressBtn>().DeactBtn = true;
				snsButtons[i+1].GetComponent<CsPressBtn>().needResize = false;
				snsButtons[i+1].GetComponent<CsPressBtn>().donotColorChange = true;
				snsButtons[i+1].GetComponent<CsPressBtn>().isPressedBtn = false;
				snsButtons[i+1].GetComponent<CsPressBtn>().downAudio = null;
				snsButtons[i+1].GetComponent<CsPressBtn>().upAudio = null;
				snsButtons[i+1].GetComponent<UIButton>().onClick = null;

				// Indices come from the array filled above, so moving a child does not disturb the
				// loop. E.g. children [0,A,B,C] with list ["1","0","1"] become [0,A,C,B], and
				// Reposition lays out the installed buttons first.
				snsButtons[i+1].SetAsLastSibling();
			}
			else {
				tmpSnsList.Add(snsButtons[i+1]);
			}
		}

		androidBtnGrid.GetComponent<UIGrid>().Reposition();
	}

	public void SelectShare( Transform _share ) {

		foreach(Transform t in tmpSnsList) {

			t.GetComponent<BoxCollider>().enabled = false;
		}

		// Started by name so Cancel's StopAllCoroutines and string-based stops can reach it; the
		// colliders come back one second later.
		StartCoroutine("SnsManyActiveBan", _share);
	}
	IEnumerator SnsManyActiveBan( Transform _share ) {
		
		SetShare(_share);
		
		yield return new WaitForSeconds(1f);
			
		SnsBtnCollActivate("");
	}
	public void SnsBtnCollActivate(string blank) {
			
		foreach(Transform t in tmpSnsList) {
			
			t.GetComponent<BoxCollider>().enabled = true;
			
		}
	}

	public Material GetMarkMat() {

		if( markMat == null ) {

			// Cached so the watermark fade reuses one material instance instead of fetching it
			// every frame.
			markMat = mark.renderer.material;
		}

		return markMat;
	}

	IEnumerator StartWaterMark() {

		float alpha = 0f;

		// Eleven steps over eleven frames raise alpha by 0.1 each, from 0 up to about 1.
		for(int i=0; i<=10; i++) {

			GetMarkMat().color = new Color(1f,1f,1f,alpha);

			alpha += 0.02f*5f;

			yield return null;
		}
	}

	//recording function
	public IEnumerator Recording() {

		StartCoroutine("StartWaterMark");

		isSave = false;

		isShareFirst = true; 
		isLocked = true;
		isVideo = false;
		isCancel = true;

		isSaveToast = false;

		FileAndPath();

		if(fileSaved) {

			// Removes the previous clip so FileAndPath cannot pick it up as the new recording;
			// File.Exists returns false while the path is still null.
			if(File.Exists(androidfilePath)) {
				File.Delete(androidfilePath);
			}
		}

		int talkBlockCount = 1;
		float elapsedTime = timer.GetTime();

		// Finds the smallest multiple of the talk time that is not below the elapsed time. For
		// example, talk time 30 and elapsed 70 give talkBlockCount 3.
		for(; ; )   {	
			
			// Needs a positive talk time whenever elapsed time is positive, otherwise the loop
			// never ends.
			if( elapsedTime <= ( appManager.GetTalkTime() *talkBlockCount )  ) {
				
				break;
			}
			
			talkBlockCount++;
			
		}
		
		float timeToBlockEnd = appManager.GetTalkTime() *talkBlockCount - elapsedTime;
		
		
		float _recordTime = 0f;
		
		
		_recordTime = appManager.GetContiTime();
		
		// Adds up to conti time plus whole talk blocks: talk 30, elapsed 70, conti 5 gives 5 + 70
		// + 20 = 95 seconds. Elapsed time is read again here, so it can differ slightly from the
		// first read.
		_recordTime += (timer.GetTime() + timeToBlockEnd);
		
		
		//롱토킹시간 재조정
		SetRecordedTime( _recordTime );

		//체크타임 까지 실행
		StartCoroutine("checkRecordTime", recordedTime);

		StratRecording();
		
		isScreenRecording = true;

		// isLocked stays true for 0.3 s after capture starts.
		Invoke("Unlock",0.3f);

		yield return new WaitForSeconds(recordedTime);

		yield return null;
				
		// After the clip length has passed, the state allows sharing again and blocks Cancel.
		isVideo = true;
		isCancel = false;

		appManager.AudioStop();
		
	}
	
	void ScreenRecordDone() {
		
		// Only the first share after a recording copies the clip and registers it with the media
		// store; later shares reuse the gallery copy.
		if(!isSave) {

			FileAndPath();

			DirectoryInfo fileExist = new DirectoryInfo(galleryPath);
			
			if( fileExist.Exists == false) {
				fileExist.Create();
			}
			
			//copy file android
			
			if(CopyBinaryFile(androidfilePath, galleryPath + androidfileName)) {
				//media upload
				PluginManager.GetInstance().VideoUpdate(galleryPath + androidfileName);
			} else {
				// With no source file, neither the dispatch nor isSave runs, so the next share
				// tries the copy again.
				return;
			}

		}


		//Choice apps
		switch ( GetShareState() ) {
				
		case ShareState.gallery : 

			// The toast appears only when this call made the gallery copy.
			if( !isSave ) {

				//toast popup
				androidBackBtn.StartCoroutine(androidBackBtn.ToastPopup( languageManager.GetLocalization(85) ) );
			}


			break;
		case ShareState.line : 

			PluginManager.GetInstance().CallAndroid("naver.line", galleryPath + androidfileName);

			break;
		case ShareState.kakaotalk :

			PluginManager.GetInstance().CallAndroid("kakao.talk", galleryPath + androidfileName);

			break;
		case ShareState.facebook :

			PluginManager.GetInstance().CallAndroid("facebook.katana", galleryPath + androidfileName);

			break;
		case ShareState.instagram :

			PluginManager.GetInstance().CallAndroid("instagram", galleryPath + androidfileName);

			break;
		case ShareState.wechat :

			PluginManager.GetInstance().CallAndroid("tencent.mm", galleryPath + androidfileName);

			break;
		case ShareState.qq :

			PluginManager.GetInstance().CallAndroid("tencent.mobileqq", galleryPath + androidfileName);

			break;
		case ShareState.qqi :

			PluginManager.GetInstance().CallAndroid("tencent.mobileqqi", galleryPath + androidfileName);

			break;
		case ShareState.bbm :

			PluginManager.GetInstance().CallAndroid("bbm", galleryPath + androidfileName);

			break;

		}

		isSave = true;


		appManager.gameObject.GetComponent<MiEtceteraPush>().SharePush();
	}

	//cancel recording
	public void Cancel() {

		// isCancel is true only while Recording is waiting out the clip.
		if( !isCancel )
			return;

		isLocked = true;

		// Also stops Recording, checkRecordTime and the watermark fade, so none of their later
		// steps run.
		StopAllCoroutines();

		appManager.AudioStop();

		Kamcord.StopRecording();

		fillBar(0f);

		isCancel = false;

		isScreenRecording = false;

		Invoke("Unlock",0.3f);

		FileAndPath();

		if(!fileSaved) {

			return;
		}

		//Android
		if( FileCheck(androidfilePath) ) {
			
			// Deletes Kamcord's whole per-recording folder, not just the mp4.
			Directory.Delete(androidPath, true);
		}
	}

	//unlocked finish Recoding
	public void Unlock() {
		
		isLocked = false;
		
	}
	
	/// <summary>
	/// Overwrites any existing destination and returns false only when the source is missing; I/O
	/// exceptions propagate to the caller.
	/// </summary>
	static bool CopyBinaryFile(string srcfilename, string destfilename) {

		if (File.Exists(srcfilename) == false) {
			return false;
		}
		
		System.IO.Stream stream1 = File.Open(srcfilename, FileMode.Open);
		System.IO.Stream stream2 = File.Open(destfilename, FileMode.Create);
		
		BinaryReader reader = new BinaryReader(stream1);
		BinaryWriter writer = new BinaryWriter(stream2);
		
		byte[] buf = new byte[10240];
		
		while (true) {
			int len = reader.Read(buf, 0, 10240);
			if (len <= 0) {
				break;
			}
			writer.Write(buf, 0, len);
			if (len < 10240) {
				break;
			}
		}
		
		writer.Flush();
		
		reader.Close();
		writer.Close();

		return true;
	}

	public void MoveRecFile() {

		FileAndPath();

		//Android
		if( FileCheck(androidfilePath) ) {
			
			// The clip is renamed to the timestamp set by StopRecording, so StopRecording must run
			// first.
			androidfileName = fileReName + ".mp4";
			
			File.Move ( androidfilePath, savePath + androidfileName );
			
			Directory.Delete(androidPath, true);
		}
	}

	/// <summary>
	/// Uses the first subdirectory of Kamcord's folder and looks at its first one or two files for
	/// an mp4. With more than two files, or no mp4, androidfilePath keeps its previous value.
	/// </summary>
	void FileAndPath() {

		string[] androidPaths;

		if( Directory.Exists(directoryPath) ) {
			androidPaths = Directory.GetDirectories(directoryPath);
		} else {
			androidPaths = new string[0];
		}

		fileSaved = true;

		// isShareFirst is set in Awake and in Recording and never cleared, so this return is not
		// reached.
		if(!isShareFirst) {

			fileSaved = false;

			return;
		}

		androidfileName = fileReName + ".mp4";

		if( androidPaths.Length != 0 ) {
			
			if( System.IO.Directory.Exists(androidPaths[0]) ) {
				
				string[] fileList = System.IO.Directory.GetFiles(androidPaths[0]);
				
				if( fileList.Length != 0 ) {
					
					// Set whenever the folder holds any file, even if no mp4 is found.
					androidPath = androidPaths[0];
					
					if( FileCheck(fileList[0]) ) {
						FileInfo fileExist = new FileInfo(fileList[0]);
						if(fileList.Length == 1) {
							
							if(fileExist.Extension == ".mp4") {
								
								androidfilePath = fileList[0];
								
							}
							
						} else if(fileList.Length == 2) {
							
							if(fileExist.Extension == ".mp4") {
								
								androidfilePath = fileList[0];
								
							} else {
								
								fileExist = new FileInfo(fileList[1]);
								
								if(fileExist.Extension == ".mp4") {
									
									androidfilePath = fileList[1];
								}
								
							}
						}
					}
				}
			}
		}
	}
	
	void StratRecording() {
		
		// Stops an unfinished capture first so StartRecording always begins a new one.
		if(Kamcord.IsRecording()) {
			
			Kamcord.StopRecording();
		}
		
		Kamcord.StartRecording();
	}

	public void StopRecording() {

		// Guards against stopping twice, which would also overwrite fileReName.
		if(!isScreenRecording) {
			return;
		}

		isScreenRecording = false;
		
		Kamcord.StopRecording();

		// Invariant culture keeps the digits and calendar the same in every locale.
		fileReName = System.DateTime.Now.ToString("/yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public bool FileCheck (string filePath) {
		if(File.Exists(filePath)) {
			return true;
		}
		return false;
	}
		
	//setShare
	public void SetShare( Transform _transShare ) {
		// share is only valid during SetShareState; GetShare returns null outside this call.
		share = _transShare;
		
		SetShareState();
		
		share = null;
	}

	public void SetShareState() {

		// Button names must match these strings; an unknown name leaves shareState unchanged but
		// still goes through the logging branch below.
		switch( share.name ) {

		case "gallery":

			shareState = ShareState.gallery;
			ScreenRecordDone();

			break;
		case "kakaotalk":

			shareState = ShareState.kakaotalk;

			break;
		case "line" :

			shareState = ShareState.line;

			break;
		case "facebook" :

			shareState = ShareState.facebook;

			break;
		case "wechat" :

			shareState = ShareState.wechat;

			break;
		case "twitter" :

			shareState = ShareState.twitter;

			break;
		case "qq" :

			shareState = ShareState.qq;

			break;
		case "qqi" :

			shareState = ShareState.qqi;

			break;
		case "weibo" :

			shareState = ShareState.weibo;

			break;
		case "bbm" :

			shareState = ShareState.bbm;

			break;
		case "instagram":

			shareState = ShareState.instagram;

			break;
		case "other" :

			shareState = ShareState.other;

			OtherSnsLogSend();

			break;



		}

		// Gallery dispatches immediately above and "other" goes through OtherSnsLogSend; every
		// other name dispatches from WaitSendLogDone once the log is sent.
		if( share.name != "other" && share.name != "gallery" ) {
		
			// Read by OnApplicationPause to show the coin reward when the user returns from the
			// sharing app.
			isComeDifferApp = true;

			//log Count Send
			appManager.logMessageSend( share.name, appManager.GetFIId() );

			StartCoroutine("WaitSendLogDone");

			ShareCount("");
			
			if( appManager.IsLogin() ) {
			
				appManager.RechargeCoin(2);
				
			}
			
		}
	}


	void OtherSnsLogSend() {

		//targetAppList
		if (File.Exists (xmlPath) == true) {
			
			// The XML resolver is cleared so loading does not fetch external resources.
			XmlDocument snsXml = new XmlDocument();
			snsXml.XmlResolver = null;
			snsXml.Load (xmlPath);	
			
			XmlElement SnslistXml = snsXml["SnsId"];
			
			// Each child element is named by a target app identifier, and only the listed
			// identifiers are logged; both QQ variants log as "qq".
			foreach (XmlElement snsElement in SnslistXml.ChildNodes) {
				
				if (snsElement.Name == "com.tencent.xin") {
					
					appManager.logMessageSend( "wechat", appManager.GetFIId() );
					
				} else if (snsElement.Name == "com.iwilab.KakaoTalk") {
					
					appManager.logMessageSend( "kakaotalk", appManager.GetFIId() );
					
				} else if (snsElement.Name == "com.tencent.mQQi") {
					
					appManager.logMessageSend( "qq", appManager.GetFIId() );
					
				} else if (snsElement.Name == "com.tencent.mqq") {
					
					appManager.logMessageSend( "qq", appManager.GetFIId() );
				}
			}
			
			//Log Send Wait
			StartCoroutine("WaitSendLogDone");
			
		} else {
			
			// Without the list file there is nothing to log, so the clip is dispatched at once.
			ScreenRecordDone();
			
		}

	}

	//base member
	public void ShareCount(string blank) {
		
		XmlDocument xmlCount = new XmlDocument();
		xmlCount.XmlResolver = null;
		
		if(File.Exists(sendCheckXmlPath) == true) {
			
			xmlCount.Load(sendCheckXmlPath);
			
			XmlElement xmlEleCount;
			XmlElement xmlChild;
			
			if( xmlCount["ShareCount"] == null ) {
				
				xmlEleCount = xmlCount.CreateElement("ShareCount");
				
				xmlCount.AppendChild(xmlEleCount);
				
			} else {
				
				xmlEleCount = xmlCount["ShareCount"];
			}
			
			
			// Records at most three shares: a file ending in _1 gains _2, one ending in _2 gains
			// _3, and from _3 on nothing is saved.
			if( xmlEleCount.LastChild.Name == "_1") {
				
				xmlChild = xmlCount.CreateElement("_2");
				
			} else if( xmlEleCount.LastChild.Name == "_2" ) {
				
				xmlChild = xmlCount.CreateElement("_3");
				
			} else {
				
				return;
			}
			
			xmlEleCount.AppendChild(xmlChild);
			
			xmlCount.Save(sendCheckXmlPath);
			
		} else {
			
			// First share: a new file is created holding _1.
			XmlElement xmlEleCount = xmlCount.CreateElement("ShareCount");
			
			xmlCount.AppendChild(xmlEleCount);
			
			XmlElement xmlChild = xmlCount.CreateElement("_1");
			
			xmlEleCount.AppendChild(xmlChild);
			
			xmlCount.Save(sendCheckXmlPath);
			
		}
	}

	IEnumerator WaitSendLogDone() {

		// Polls once per frame until the app manager reports the log as sent.
		while ( !appManager.IsSendLogDone() ) {
			
			yield return null;
		}
		
		if(File.Exists(xmlPath) == true) {

			// Deleting the list stops a later "other" share from logging the same targets again.
			File.Delete(xmlPath);

		}

		ScreenRecordDone();
	}
	
	//getShare
	public Transform GetShare() {
		return share;
	}
	//getShareState
	public ShareState GetShareState() {
		return shareState;
	}

	public void ActiveList( bool active ) {

		foreach( GameObject g in deactList ) {

			g.SetActive(active);
		}
	}

	public void ActiveShareBtn ( bool active ) {
		
		// Touches only the iOS grid; the Android buttons are toggled through tmpSnsList.
		for( int i=0; i<iosBtnGrid.transform.childCount; i++ ) {
			
			iosBtnGrid.transform.GetChild(i).GetComponent<BoxCollider>().enabled = active;
		}
	}
	
	public void DeactButton() {

		// Stops a running fade and progress tracker so they cannot hide the dim being shown here.
		StopCoroutine("DimFadeOut");
		StopCoroutine("checkRecordTime");

		//DimManage
		dim.alpha = 0.65f;

		// In 64-bit mode the alpha is set but the dim panel is not shown.
		if( is64Bit ) return;

		dim_P.gameObject.SetActive(true);

	}

	public void ActButton() {

		//DimManage
		StartCoroutine("DimFadeOut");
	}


	IEnumerator DimFadeOut() {
		
		//DimManage
		while( dim.alpha > 0f) {
			
			dim.alpha -= 0.07f;
			
			if(dim.alpha <0f) {
				dim.alpha = 0f;
			}
			
			yield return null;
		}
		
		bar.fillAmount = 0;
		dim_P.gameObject.SetActive(false);
	}

	public void fillBar( float per ) {

		bar.fillAmount = per;
	}

	IEnumerator checkRecordTime( float _time ) {

		bool isDone = false;

		// This value is never read.
		float _checkSecond = 0.01f;

		float _currentTime = 0f;

		float _per = 0f;

		while( !isDone ) {

			_currentTime += Time.deltaTime;

			// E.g. with a 95 s clip the bar shows 0.5 after 47.5 s.
			_per = _currentTime/_time;

			fillBar(_per);

			if( _currentTime > _time ) {

				ActButton();

				isDone = true;
			}


			yield return null;
		}

		// Hides every object in deactList once recording time has passed and the fade has started.
		ActiveList(false);
	}

	public void SetRecordedTime(float _time) {
		recordedTime = _time;
	}

	// '단체 청취' 팝업에서 SNS 버튼목록이 스와이프 되어지는 부분을 초기화
	public void GridPosReset() {

		androidBtnGrid.transform.localPosition = new Vector3(-400f, -782f, 0f);
		// The clip offset is zeroed together with the position so the scrolled view and its
		// content line up again.
		androidBtnGrid.GetComponent<UIPanel>().clipOffset = new Vector2(0f,0f);
	}

	void OnApplicationPause(bool pause) {
		
		if( pause ) {
		} else {
			
			// Cleared before use, so one share gives at most one coin popup on return.
			if(isComeDifferApp) {
				
				isComeDifferApp = false;
				
				if(appManager.IsLogin()) {
					
					StartCoroutine("CoinPopup");
				}

				// Re-enables the share buttons after returning from another app.
				SnsBtnCollActivate("");
			}
			
		}
	}

	IEnumerator CoinPopup() {

		//coinDim Popup Show;
		appManager.btnManager.coinDim.SetActive(true);
		
		
		coinPlus2.SetActive(true);
		
		if(coinPlus2.audio.clip != null) {
			// Rewinds so the sound plays from the start on every reward.
			coinPlus2.audio.time = 0;
			coinPlus2.audio.Play();
		}
		coinPlus2.animation.Play("coin+2_anim");
		
		// Waits frame by frame so the dim stays up until the animation ends.
		while( coinPlus2.animation.IsPlaying("coin+2_anim") == true ) {
			
			yield return null;
		}


		//coinDim Popup Show;
		appManager.btnManager.coinDim.SetActive(false);
		
		coinPlus2.SetActive(false);
	}
}

/*
 * Chooses between two startup intros. If the IntroDone.xml marker is missing from persistent data,
 * it spawns the interactive intro prefab and gives it the main UI references. Otherwise it waits
 * for the character to load, fades out its own texture and re-enables input. Either path ends by
 * clearing the app manager's intro prefab reference and destroying this object.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CsIntroOnce : MonoBehaviour {

	CsAppManager appManager;
	CsDownloadManager downloadManager;
	CsConnectMainAssetBundle connector;

	public CsCharacterManager characterManager;
	public CsTouchInput touchCamera;

	UITexture mySprite;
	UIPanel uiMain;
	public UIPanel uiRecord;

	/// <summary>
	/// True only when the IntroDone.xml marker file is absent.
	/// </summary>
	bool needInteravtiveIntro;
	/// <summary>
	/// AssetBundle name 설정.
	/// </summary>
	string bundleName;

	public UISprite progress;
	public UISprite fillBar;
	public UILabel loadingLabel;

	void Awake()
	{
		// 앱 메니져.
		appManager = transform.root.GetComponent<CsAppManager>();
		downloadManager = appManager.GetComponent<CsDownloadManager>();
		
		// 캐릭터 커넥터.
		connector = characterManager.GetComponent<CsConnectMainAssetBundle>();
		
		// uiMain
		uiMain = characterManager.GetComponent<UIPanel>();

		// fade out의 주체가 될 스프라이트
		mySprite = GetComponent<UITexture>();

		// 인터랙티브 인트로를 플레이할것인지 체크.
		if(File.Exists(Application.persistentDataPath + "/IntroDone.xml"))
		{
			needInteravtiveIntro = false;
		}
		else
		{
			needInteravtiveIntro = true;
		}
		
		StartCoroutine("ZiZiVoiceStart");
		
		// BG 사운드 on/off
		if(appManager.BGM.isBgm)
		{
			uiMain.transform.audio.Play();
		}
	}

	IEnumerator ZiZiVoiceStart()
	{
		yield return new WaitForSeconds(1f);
		
		if(needInteravtiveIntro == true)
		{
			StartCoroutine("InteractiveIntroStart");
		}
		else
		{
			StartCoroutine("IntroStart");
		}
	}

	IEnumerator IntroStart()
	{
		// 캐릭터 생성 함수 호출 후 로딩이 끝날 때까지 대기.
		connector.StartCreateMain();
		
		// Polls every frame, so the fade and input unlock wait until the character has finished
		// loading.
		while(appManager.IsCharacterLoadDone() == false)
		{
			yield return null;
		}
		
		appManager.FadeOut(mySprite, 0.6f);
		// Waits 0.55s, just under the 0.6s fade, before the back button, colliders, record panel
		// and touch camera become active.
		yield return new WaitForSeconds(0.55f);
		appManager.GetComponent<CsAndroidBackBtn>().enabled = true;
		connector.GetComponent<CsMain>().ColliderOn();
		connector.GetComponent<CsMain>().IntroDone();
		uiRecord.alpha = 1f;
		touchCamera.enabled = true;
		appManager.instanceIntro=null;
		Destroy(gameObject);
	}
	
	IEnumerator InteractiveIntroStart()
	{
		appManager.interactiveIntro = Instantiate(appManager.instanceIntro) as GameObject;
		// Gives the new instance time to initialise before its CsIntro fields are assigned.
		yield return new WaitForSeconds(1f);

		appManager.interactiveIntro.GetComponent<CsIntro>().UiAppManager = appManager.transform;
		appManager.interactiveIntro.GetComponent<CsIntro>().mainCamera = touchCamera;
		appManager.interactiveIntro.GetComponent<CsIntro>().uiMain = uiMain;
		appManager.interactiveIntro.GetComponent<CsIntro>().uiRecord = uiRecord;
		appManager.interactiveIntro.GetComponent<CsIntro>().scriptMain = uiMain.GetComponent<CsMain>();
		
		// 캐릭터 생성.
		connector.StartCreateMain();
		
		// 프리팹 인스턴스파괴.
		appManager.instanceIntro=null;
		Destroy(gameObject);
	}
}

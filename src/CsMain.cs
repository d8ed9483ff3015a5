/*
 * Runs the character-select main screen on NGUI. It builds a scrolling grid of character cards
 * from the character manager. When a card is picked, it loads that character's model as an asset
 * bundle, first releasing the model loaded before it, then places an instance under the selection
 * dummy and registers it with the app manager. Moves between the main screen, character change,
 * animation select, recording, settings and the Emperor panel are coroutines: each sets the app
 * manager state to transition while an animation or fade plays, then sets the target state.
 * testDone, savedIndex, savedCode and releaseCount carry state between these coroutines.
 * SetMainGrid must run before any selection, download-flag or clipping call, because it fills
 * mainGridList and allocates characterModelList and downloadDoneList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class CsMain : MonoBehaviour {
	#region variable
	public GameObject characterDp;				// main > grid > character display
	public GameObject tmpModel;					// downloading model
	/// <summary>
	/// Indexed by character index. A slot holds the bundle prefab, not a scene instance, and null
	/// means that model is not loaded.
	/// </summary>
	public GameObject[] characterModelList;		// each character model 
	/// <summary>
	/// Allocated all false in SetMainGrid and only ever set to true by SetDownloadDone. Cards whose
	/// flag is false are greyed when the grid drops back down.
	/// </summary>
	public bool[] downloadDoneList;				// downloading flag of each character

	public GameObject sceneRec;					// animation Buttons
	public GameObject btnBack;					// back button
	public GameObject shelf;					// row-wise object
	
	public GameObject setting;					// setting button
	public GameObject logotitle;				// logotitle
	public GameObject loading;					// loading object
	public Transform selectedCharacterDummy;	// character select
	public Transform nameBox;					// character name

	public Transform charselectEffect;			// select effect
	public Transform twinkleEffect;				// blinking effect

	public GameObject boomEffect;

	public UISprite			comingSoonText;
	/// <summary>
	/// Stops repeated calls from restarting the coming-soon tweens. It is cleared by
	/// StopComingSoon, NowStopComingSoon and on entering the main or changeCharacter state.
	/// </summary>
	public bool  			isComingSoonText;

	public bool 			mainGridSettingDone;

	public BoxCollider box;
	public Transform 	mainScrollBack;
	public Transform 	backgroundContainer;
	public UIPanel 		mainScroll;
	public Texture2D[]	tmpTexture;
	
	public Texture2D[] tmpshadowTexture;

	public UIGrid mainGrid;										// main grid (UI tool)
	public List<GameObject> mainGridList = new List<GameObject>();
	public CsAppManager appManager;								// CsAppManager
	public CsRecordingManager recordingManager;					// CsRecordingManager
	public CsAnimationSelect animationManager;					// CsAnimationSelect
	public CsNameClipping nameClippingManager;					// CsNameClipping
	public CsContiManager contiManager;							// CsContiManager
	CsCharacterManager		characterManager;	
	CsDownloadManager		downloadManager;		
	CsConnectMainAssetBundle connector;
	
	/// <summary>
	/// Index of the character whose model was last instantiated. downloadTest empties that slot and
	/// unloads its bundle before fetching another.
	/// </summary>
	int		savedIndex;
	/// <summary>
	/// Stays -1 until SetMainGrid runs. It then holds the index of the first coming-soon character,
	/// or the character count if there is none.
	/// </summary>
	public int		releaseCount;
	GameObject dummyCharacter;			// selected character
	string serverPath = "http://assets.example/test";

	bool isDone = false;

	public CsTimeCount timer;
	/// <summary>
	/// Bundle URL of the last download, passed to Unload when that model is released.
	/// </summary>
	public string savedCode;
	public Transform sceneSetting;

	/// <summary>
	/// False while downloadTest runs. SelectCharacter ignores taps and CharacterSelecte waits until
	/// it is true again.
	/// </summary>
	bool testDone = true;

	void Awake()
	{
		// The app manager sits on the parent, the download manager on the root, and the character
		// manager and connector on this object.
		appManager = transform.parent.GetComponent<CsAppManager>();
		downloadManager = transform.root.GetComponent<CsDownloadManager>();
		characterManager = GetComponent<CsCharacterManager>();
		connector = GetComponent<CsConnectMainAssetBundle>();
		mainGridSettingDone = false;
		savedCode = string.Empty;
		savedIndex = 0;
		releaseCount = -1;
	}
	
	/// <summary>
	/// Shows the loading sprite, releases the previously loaded model and bundle, resolves the
	/// bundle URL for keyCode, downloads it and stores the prefab in the current character's slot.
	/// </summary>
	IEnumerator downloadTest(string keyCode)
	{
		testDone = false;

		loading.SetActive(true);
		appManager.FadeIn(loading.GetComponent<UISprite>(), 0.2f);
		
		// Heavy work starts only once the fade-in has brought the sprite's alpha to exactly 1.0.
		while(loading.GetComponent<UISprite>().alpha != 1.0f)
		{
			yield return null;
		}
		
		// Pauses the connector's automatic loading. OnStateChange restarts it with AutoLoad on
		// entering main or changeCharacter.
		connector.StopAutoLoad();
		

		// Releasing the old model follows a fixed order: drop the reference, destroy the instance,
		// wait for it to be gone, unload the bundle, wait until the manager no longer reports it,
		// then collect.
		if(characterModelList[savedIndex] != null)
		{
			characterModelList[savedIndex] = null;
			
			if(dummyCharacter != null)
			{
				DestroyImmediate(dummyCharacter);
			}
			
			yield return null;
			// A destroyed Unity object compares equal to null, so this loop ends once the instance
			// is gone.
			while (dummyCharacter)
			{
				yield return null;
			}

			// With no saved URL, the saved list is searched by character 0's name. The search runs
			// from the end and overwrites, so the lowest matching index wins: matches at 2 and 5
			// leave entry 2's URL.
			if(this.savedCode == string.Empty)
			{
				for (int i = connector.readCharInfoList.Count - 1; i >= 0; --i)
				{	
					CharInfo charInfo = connector.readCharInfoList[i];
					if(characterManager.GetList(0).GetName() == charInfo.name)
					{
						this.savedCode = charInfo.url;
					}	
				}
			}

			// Uses the same second argument, 1, as DownloadAssetBundle and IsExsistBundle.
			downloadManager.Unload(this.savedCode, 1);
				
			yield return new WaitForSeconds(1);
			
			while(downloadManager.IsExsistBundle(this.savedCode, 1) == true)
			{
				yield return null;
			}
			
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		

		

		// get fileinfo url data and check version & download
		appManager.GetFileInfoWithName(keyCode);
		// Polls each frame until the app manager's file-info request has finished.
		while(!appManager.IsGetDataDone())
		{
			yield return null;
		}

		// get download url
		string _path = appManager.GetFIPkgURL(); 
		
		// Saved even when empty, because the empty branch below overwrites it with the matched
		// cached URL.
		this.savedCode = _path;


		// With no URL from file info, the cached charInfoList.xml entries are matched by name
		// against the current character.
		if(_path == string.Empty)
		{
			if(File.Exists(Application.persistentDataPath +"/charInfoList.xml"))
			{
				for (int i = connector.readCharInfoList.Count - 1; i >= 0; --i)
				{	
					CharInfo charInfo = connector.readCharInfoList[i];
					if(characterManager.GetList(appManager.GetCurrentCharacter()).GetName() == charInfo.name)
					{
						downloadManager.DownloadAssetBundle(charInfo.url, 1);
						this.savedCode = charInfo.url;
					}	
				}
			}

		}
		else
		{
			// Clears the fetched file info before downloading from its URL.
			appManager.ResetFileInfo();

			downloadManager.DownloadAssetBundle(_path, 1);

		}
		

		while(!downloadManager.IsDownloadDone())
		{
			yield return null;
		}
		

		// bundle download done
		GameObject currentModel = downloadManager.GetBundleObject();
		// Stores the prefab in the current character's slot. testDone then releases
		// CharacterSelecte's wait.
		AddModelList(currentModel, appManager.GetCurrentCharacter());
		testDone = true;
	}




	#endregion

	#region draw UI

	#region ComingSoon
	/// <summary>
	/// Does nothing until character 0's download flag is set or while the text is already showing.
	/// Otherwise it bobs and fades the label in and schedules StopComingSoonText after 2 seconds.
	/// </summary>
	public void PlayComingSoonText()
{
	if(GetDownloadDone(0) == false)
		return;

		if(isComingSoonText == true) 
			return;
			
		isComingSoonText = true;
		
		// Bobs 10 units either side of the current local y, 0.6 s per leg. From the reset y of 100
		// it moves between 90 and 110.
		if(comingSoonText.GetComponent<TweenPosition>() == null)
		{
			comingSoonText.gameObject.AddComponent<TweenPosition>();
			TweenPosition tw = comingSoonText.GetComponent<TweenPosition>();
			tw.to = new Vector3(comingSoonText.transform.localPosition.x, comingSoonText.transform.localPosition.y+10, comingSoonText.transform.localPosition.z);
			tw.from = new Vector3(comingSoonText.transform.localPosition.x, comingSoonText.transform.localPosition.y-10, comingSoonText.transform.localPosition.z);
			tw.duration = 0.6f;
			tw.style = UITweener.Style.PingPong;
			tw.PlayForward();
		}


		if(comingSoonText.GetComponent<TweenAlpha>() == null)
		{
			comingSoonText.gameObject.AddComponent<TweenAlpha>();
		}
		

		TweenAlpha tweenAlpha = comingSoonText.GetComponent<TweenAlpha>();
		tweenAlpha.to = 1.0f;
		tweenAlpha.from = 0.0f;
		tweenAlpha.PlayForward();
		
		Invoke("StopComingSoonText", 2.0f);
	}

	public void StopComingSoonText()
	{
		StartCoroutine("StopComingSoon");
	}
	/// <summary>
	/// Lowers alpha by 0.1 per frame, clamped at 0, so the fade takes about ten frames. It then
	/// removes both tweens so the next play adds fresh ones.
	/// </summary>
	public IEnumerator StopComingSoon() 
	{
		float alpha = 1.0f;
		while(alpha >0)
		{
			alpha -= 0.1f;
			if(alpha < 0)
				alpha = 0;
			comingSoonText.alpha = alpha;
			yield return null;
		}
		Destroy(comingSoonText.GetComponent<TweenPosition>());
		Destroy(comingSoonText.GetComponent<TweenAlpha>());
		
		// Restores the resting position that the position tween is built around.
		comingSoonText.transform.localPosition = new Vector3(0, 100, 0);
		isComingSoonText = false;
		

	}

	/// <summary>
	/// Hides the text at once, cancelling both the scheduled stop and a running fade. It is called
	/// before leaving the main screen.
	/// </summary>
	public void NowStopComingSoon()
	{
		isComingSoonText = false;
		CancelInvoke("StopComingSoonText");
		StopCoroutine("StopComingSoon");
		Destroy(comingSoonText.GetComponent<TweenPosition>());
		Destroy(comingSoonText.GetComponent<TweenAlpha>());

		comingSoonText.alpha = 0.0f;
		comingSoonText.transform.localPosition = new Vector3(0, 100, 0);
	}
	#endregion

	public void SetDownloadDone(int index)
		{
			if(!downloadDoneList[index])
				downloadDoneList[index] = true;
		}
		public bool GetDownloadDone(int index)
		{
			return downloadDoneList[index];
		}

	/// <summary>
	/// Worked example with 10 characters: 4 rows of up to 3 cards, backCounter = 4/3 + 1 = 2, and
	/// the loop makes 3 backgrounds at y 0, -1920 and -3840. Each background spans up to three
	/// rows.
	/// </summary>
	public void SetMainGrid()
		{
			// get length from manager
			int characterListLength = characterManager.GetListLength();
			
			int gridLine = characterListLength / 3;
			
			if(characterListLength % 3 != 0)
				gridLine += 1;
			
			
			int backCounter = gridLine / 3;
			
			if(gridLine % 3 != 0)
				backCounter += 1;
			
			for(int i = 0; i < backCounter+1; ++i)
				{
					Transform back = Instantiate(mainScrollBack) as Transform;
					back.parent = backgroundContainer.transform;
					back.localPosition = new Vector3(0, -1920*i , 0);
					back.localScale = new Vector3(1, 1, 1);
					// Lets drags that start on a background scroll the main scroll view.
					back.gameObject.AddComponent<UIDragScrollView>();
					back.GetComponent<UIDragScrollView>().scrollView = mainScroll.GetComponent<UIScrollView>();
				}
			
			
			for(int j = 0; j < gridLine; ++j)
			{
				GameObject shelfObject = new GameObject();					// container
				
				// k covers the three character indices of row j. The break stops a partial last
				// row at the end of the list.
				for(int k = j*3; k < j*3+3 ; k++)
				{
					if(k == characterListLength) break;
					GameObject characterCard = Instantiate(characterDp) as GameObject;					// character object

					characterCard.transform.parent = shelfObject.transform;
					// Columns k%3 = 0, 1 and 2 sit at x -310, 0 and 310.
					characterCard.transform.localPosition = new Vector3(-310 + (310 * (k%3)), -7, 0);
					characterCard.GetComponent<CsDisplayCharacterInfo>().SetMainScript(transform);
					characterCard.GetComponent<CsDisplayCharacterInfo>().SetCharacterInfo(characterManager.GetList(k).GetImg(), characterManager.GetList(k).GetImgShadow(), characterManager.GetList(k).GetName(), characterManager.GetList(k).IsComingSoon(), k);
					
					// The first coming-soon index becomes releaseCount, and each coming-soon card
					// is tinted grey at 0.6.
					if(characterManager.GetList(k).IsComingSoon())
					{
						if(releaseCount == -1)
							releaseCount = k;

						characterCard.GetComponent<CsDisplayCharacterInfo>().characterImgTexture.color = new Color(0.6f, 0.6f, 0.6f);
					}

					// Cards are added in k order, so mainGridList[i] is character i's card.
					mainGridList.Add(characterCard);
				}
				
				
				GameObject sh = Instantiate(shelf) as GameObject;
				sh.transform.parent = shelfObject.transform;
				sh.transform.localPosition = new Vector3(0, -279, 0);	
				
				shelfObject.name = "line_" + (j+1);
				shelfObject.transform.parent = mainGrid.transform;
				shelfObject.transform.localScale = new Vector3(1, 1, 1);
				mainGrid.Reposition();
			}


		if(releaseCount == -1)
			releaseCount = characterListLength;

		// Both arrays are sized to the character count after the grid exists, so each index
		// matches a card.
		characterModelList = new GameObject[characterListLength];
		downloadDoneList = new bool[characterListLength];

			for(int i = 0; i < characterListLength; ++i)
				downloadDoneList[i] = false;
			
			mainGridSettingDone = true;

		}

	#endregion
	/// <summary>
	/// Stores the prefab and has the app manager refresh shaders on it.
	/// </summary>
	public void AddModelList(GameObject model, int index)
	{
		characterModelList[index] = model;
		appManager._refresh_shader(characterModelList[index]);
	}
	public void scrollPosReset()
	{
		mainScroll.transform.localPosition = new Vector3(0, 0, 0);
		// The clip offset is reset together with the position so the clipped area stays aligned.
		mainScroll.clipOffset = new Vector2(0, 0);
	}
	/// <summary>
	/// Ignores coming-soon cards and taps while a download is running. Otherwise it records the
	/// choice, moves the select effect onto the card and starts StartTranstion.
	/// </summary>
	public void SelectCharacter(int index)
	{
		if(characterManager.GetList(index).IsComingSoon())
			return;

		if(testDone == false)
			return;

		// active animation button
		sceneRec.SetActive(true);
			
		// active download button
		selectedCharacterDummy.gameObject.SetActive(true);
		

		// 캐릭터 선택하고 전 씬에서 이동된 경우 가리기는게 그대로 남아 있으니 원복해줌
		if(appManager.GetSavedState() == CsAppManager.State.changeCharacter)
		{
			// When arriving from the character change screen, the animation is reset and the old
			// instance is destroyed. The conti manager's saved character is destroyed too when
			// saveCharIndex is not 0.
			animationManager.ResetAnimation();
			contiManager.index = 0;
			
			if(contiManager.saveCharIndex != 0)
			{
				Destroy(contiManager.saveChar);
				Destroy(dummyCharacter);
			}
			else
			{
				Destroy(dummyCharacter);
			}
		}
		
		appManager.SetCurrentCharacter(index);

		// selected character
		charselectEffect.transform.parent = mainGridList[index].transform;
		// Parents the select effect to the chosen card at a fixed offset from its origin.
		charselectEffect.transform.localPosition = new Vector3(95, -165, 0);
		
		nameClippingManager.SetName(characterManager.GetList(index).GetName());
		appManager.currentCharName = characterManager.GetList(index).GetName();

		animationManager.previewIcon.SetActive(false);
		
		StartCoroutine("StartTranstion", selectedCharacterDummy);
	}

	/// <summary>
	/// Sets transition first and waits one frame before CharacterSelecte starts.
	/// </summary>
	public IEnumerator StartTranstion(Transform Dummy)
	{
		appManager.SetState(CsAppManager.State.transition);
		yield return null;
		sceneRec.SetActive(true);
		
		StartCoroutine("CharacterSelecte",Dummy);
	}

	IEnumerator CharacterSelecte(Transform Dummy)
	{

		// A download starts only for an empty slot. A loaded model leaves testDone true, so the
		// wait below passes at once.
		if(characterModelList[appManager.GetCurrentCharacter()] == null)
			{
				StartCoroutine("downloadTest", characterManager.GetList(appManager.GetCurrentCharacter()).GetKeyCode());
			}
		
		while(!testDone)
		{
			yield return null;
		}



		selectedCharacterDummy = Dummy;
		if(dummyCharacter != null)
				dummyCharacter.SetActive(false);

		selectedCharacterDummy.GetComponent<UITexture>().alpha = 0;
		
		// control disable
		appManager.DeactController();
		
		// Instantiates from the stored prefab, then registers the instance's conti, animator and
		// sound managers and resets conti time to 0.
		dummyCharacter = Instantiate(characterModelList[appManager.GetCurrentCharacter()]) as GameObject;
		
		appManager.SetContiManager(dummyCharacter);
		appManager.SetAnimatorManager(dummyCharacter);
		appManager.SetSoundManager(dummyCharacter);
		appManager.SetContiTime(0);
		
		dummyCharacter.transform.parent = selectedCharacterDummy;
		dummyCharacter.transform.localPosition = new Vector3(0, -490, 0);
		
		// Characters 0 and 1 are turned 180 degrees about y. Every other character keeps the
		// prefab's rotation.
		if(appManager.GetCurrentCharacter() == 0 || appManager.GetCurrentCharacter() == 1 )							
			dummyCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));	
		
		
		dummyCharacter.SetActive(true);
		
		// reset face
		dummyCharacter.GetComponent<CsAnimatorManager>().ChangeFace(0);
		
		// reset manager value
		contiManager.saveCharIndex = 0;
		// The face is reset to 0 first, so normalCharFace records the default face.
		contiManager.normalCharFace = dummyCharacter.GetComponent<CsAnimatorManager>().face;
		
		
		// Moves the dummy under the app manager at y 60, keeping its x and z.
		selectedCharacterDummy.parent = appManager.transform;
		selectedCharacterDummy.localPosition = new Vector3(selectedCharacterDummy.localPosition.x, 60, selectedCharacterDummy.localPosition.z);
		
		
		
		
		// From the main screen, the panel fades out over 0.35 s and the step continues once alpha
		// drops below 0.05.
		if(appManager.GetSavedState() == CsAppManager.State.main)
		{
			// fade out
			appManager.FadeOut(transform.GetComponent<UIPanel>(), 0.35f);
			if(loading.activeSelf == true)
				appManager.FadeOut(loading.GetComponent<UISprite>(), 0.2f);
			
			while(transform.GetComponent<UIPanel>().alpha > 0.05f)
			{
				yield return null;
			}
		}
		
		
		if(appManager.GetSavedState() == CsAppManager.State.changeCharacter)
		{
			
			if(contiManager.saveCharIndex == 0)
				appManager.ActController();
			else
				appManager.DeactController();
			
			
			appManager.FadeBackBtn(false);
			
			
			animationManager.bgmBtn.SetActive(false);
			
			this.animation.Play("sceneMainUp");	
			
			// character name
			nameBox.animation.Play("namebox_in");
			
			if(loading.activeSelf == true)
				appManager.FadeOut(loading.GetComponent<UISprite>(), 0.2f);
			
			// Both the conti and the animator managers get the timer's current time as their
			// recorded time.
			contiManager.recordedTime = timer.GetTime();
			contiManager.GetComponent<CsAnimatorManager>().recordedTime = timer.GetTime();
			
			
			while(this.animation.IsPlaying("sceneMainUp"))
				yield return null;


			if(appManager.tutorialManager != null)
			{
				appManager.tutorialManager.GetTutorialCharacterControl().GetDoneText().gameObject.SetActive(true);
			}
		}
		
		
		// Checked again after the animation wait. Character change goes on to animation select
		// with animation button colliders enabled; the main screen goes to recordSetting.
		if(appManager.GetSavedState() == CsAppManager.State.changeCharacter)
		{
			contiManager.saveCharIndex = 1;
			contiManager.index = 0;
			contiManager.ActiveChar(0);
			
			for(int i = 0; i < animationManager.animationGrid.childCount; ++i)
			{
				animationManager.animationGrid.GetChild(i).GetComponent<BoxCollider>().enabled = true;
			}
			
			appManager.SetState(CsAppManager.State.selectAnimation);
		}
		else
			appManager.SetState(CsAppManager.State.recordSetting);
		
		// Remembered so the next downloadTest knows which slot to release. The screen then
		// deactivates itself.
		savedIndex = appManager.GetCurrentCharacter();
		recordingManager.recordBtn.GetComponent<BoxCollider>().enabled = true;
		twinkleEffect.gameObject.SetActive(false);
		
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// isMain true restores the full main screen. False shows the character change layout with the
	/// back button. The state is then settled in CheckDropRightAnim.
	/// </summary>
	public void DropDownMain(bool isMain)
	{
		this.gameObject.SetActive(true);
		CheckDropDownBool(isMain);
		StartCoroutine("CheckDropRightAnim");
	}


	void CheckDropDownBool(bool isMain)
	{
		// main dropdown 100%
		if(isMain)
		{
			setting.SetActive(true);
			logotitle.SetActive(true);
			EmperorBtn.SetActive(true);

			mainGrid.transform.localPosition = new Vector3(mainGrid.transform.localPosition.x,  470, mainGrid.transform.localPosition.z);
			// Restores full alpha on the card selected last.
			mainGridList[savedIndex].GetComponent<CsDisplayCharacterInfo>().SetTextureAlpha(1);
			btnBack.SetActive(false);
			appManager.PlayTouchMeText();
		}
		// character dropdown 90%
		else
		{
			setting.SetActive(false);
			logotitle.SetActive(false);
			EmperorBtn.SetActive(false);
			
			mainGrid.transform.localPosition = new Vector3(mainGrid.transform.localPosition.x, 720, mainGrid.transform.localPosition.z);
			
			btnBack.SetActive(true);
			
			appManager.StopTouchMeText();
			
			// Stops the current character's coroutines, invokes and audio before the grid is shown
			// over it.
			appManager.GetContiManager().StopAllCoroutines();
			appManager.GetContiManager().GetComponent<CsAnimatorManager>().StopAllCoroutines();
			appManager.GetContiManager().GetComponent<CsAnimatorManager>().CancelInvokeAll();

			appManager.AudioStop();
			if(appManager.GetContiManager().GetSoundManager() != null)
			appManager.GetContiManager().GetSoundManager().AllAudioStop();
			
			if(contiManager.IsInvoking() == true)
			{
				contiManager.CancelInvoke("calAnimTime");
				contiManager.CancelInvoke("WaitStartAnim");
			}
			
		}
	}
	
	/// <summary>
	/// From recordSetting or recording, it fades the panel in and destroys the model. From
	/// selectAnimation, it slides the screen down from y 1940 and greys undownloaded cards. The
	/// final state comes from the back button's visibility, which CheckDropDownBool set.
	/// </summary>
	IEnumerator CheckDropRightAnim()
	{
		scrollPosReset();
		if(appManager.GetState() == CsAppManager.State.recordSetting)
		{

			appManager.SetState(CsAppManager.State.transition);
			
			appManager.FadeIn(transform.GetComponent<UIPanel>(), 0.35f);
			transform.localPosition = new Vector3(0, 0, 0);
			while(transform.GetComponent<UIPanel>().alpha < 0.95f)
			{
				yield return null;
			}
			
			Destroy(dummyCharacter);
			
			
		}
		
		if(appManager.GetState() == CsAppManager.State.recording)
		{

			appManager.SetState(CsAppManager.State.transition);
			
			appManager.FadeIn(transform.GetComponent<UIPanel>(), 0.35f);
			transform.localPosition = new Vector3(0, 0, 0);
			while(transform.GetComponent<UIPanel>().alpha < 0.95f)
			{
				yield return null;
			}
			
			Destroy(dummyCharacter);
			
			
		}
		
		if(appManager.GetState() == CsAppManager.State.selectAnimation)
		{

			appManager.SetState(CsAppManager.State.transition);
			
			transform.localPosition = new Vector3(backgroundContainer.localPosition.x, 1940, backgroundContainer.localPosition.z);
			transform.GetComponent<UIPanel>().alpha = 1.0f;
			
			
			yield return null;
			
			backgroundContainer.gameObject.SetActive(true);
			backgroundContainer.GetComponent<UIPanel>().alpha = 1.0f;
			
			// Bounded by releaseCount, so coming-soon cards keep their 0.6 tint.
			for(int j = 0 ; j <releaseCount; j++)
			{
				if(GetDownloadDone(j) == false)
					{
						mainGridList[j].GetComponent<CsDisplayCharacterInfo>().GetCharacterClippingTexture().color = new Color(0.499f, 0.499f, 0.499f);
						mainGridList[j].GetComponent<CsDisplayCharacterInfo>().GetCharacterClippingTexture().color = new Color(0.5f, 0.5f, 0.5f);
					}

			}				
			
			this.animation.Play("sceneMainDown");	
			while(this.animation.IsPlaying("sceneMainDown"))
				yield return null;
			appManager.FadeBackBtn(true);
		}
		
		if( this.btnBack.activeSelf)
		{
			appManager.SetState(CsAppManager.State.changeCharacter);
			appManager.customBG.GetComponent<CsControlCustomBG>().changeCharacer = false;
			// texture stencil bug
			transform.localPosition = new Vector3(0, 1, 0);
			transform.localPosition = new Vector3(0, 0, 0);
		}
		else
		{
			appManager.SetState(CsAppManager.State.main);
			sceneRec.SetActive(false);
		}
		
		
	}
	
	
	// move Up cause [back button], [Enter character select]
	public void MainMoveUp()
	{
		// animation select 로 이동 전에 main화면을 이동시키는 것은 statechang 에서만 이루어집니다.
		// statechangeCharacter 를 체크해서 강제로 main 화면 이동을 막고
		if(appManager.GetState() != CsAppManager.State.changeCharacter)
			return;
		
		// Hides the coming-soon text before the screen moves away.
		NowStopComingSoon();
		
		StartCoroutine("CheckMoveUp");
	}
	
	
	
	
	/// <summary>
	/// Runs the same up-move as CharacterSelecte's character change path but keeps the existing
	/// instance. It then re-enables the animation buttons and restarts the current conti animation.
	/// </summary>
	IEnumerator CheckMoveUp()
	{
	
		appManager.FadeBackBtn(false);

		this.animation.Play("sceneMainUp");	
		
		// character name
		nameBox.animation.Play("namebox_in");
		
		appManager.SetState(CsAppManager.State.transition);
		while(this.animation.IsPlaying("sceneMainUp"))
			yield return null;

		for(int i = 0; i < animationManager.animationGrid.childCount; ++i)
		{
			animationManager.animationGrid.GetChild(i).GetComponent<BoxCollider>().enabled = true;
		}
		
		appManager.SetState(CsAppManager.State.selectAnimation);

		contiManager.initAnim(contiManager.index);


	}
	

	
	public GameObject GetdummyCharacter()
	{
		return dummyCharacter;
	}
	
	public CsCharacterManager GetCharacterManager()
	{
		return characterManager;
	}

	public void OpenSetting()
	{
		// Only reachable from the main state. Other states, including transition, ignore the call.
		if(appManager.GetState() != CsAppManager.State.main)
			return;

		twinkleEffect.gameObject.SetActive(false);
		StartCoroutine("CheckOpenSetting");
	}
	
	
	/// <summary>
	/// Slides the settings scene in, sets the setting state when the animation ends, and
	/// deactivates this screen.
	/// </summary>
	IEnumerator CheckOpenSetting()
	{
		NowStopComingSoon();

		appManager.SetState(CsAppManager.State.transition);

		sceneSetting.gameObject.SetActive(true);
		sceneSetting.animation.Play("sceneMainRight");

		while(sceneSetting.animation.IsPlaying("sceneMainRight"))
			yield return null;
		
		appManager.SetState(CsAppManager.State.setting);

		this.gameObject.SetActive(false);
		
	}
	
	
	public void initCurrentSceneAnim()
	{
		// Audio is stopped only when leaving the share state. In every state the current conti
		// animation is restarted.
		if(appManager.GetState() == CsAppManager.State.share)
		{
			appManager.AudioStop();
		}
		
		contiManager.initAnim(contiManager.index);

	}
	
	/// <summary>
	/// contiManager is a cached reference, and this call re-reads it from the app manager.
	/// </summary>
	public void SetContiManager()
	{
		contiManager = appManager.GetContiManager();
	}
	
	void OnStateChange(CsAppManager.State state)
	{
		// On entering main or changeCharacter, the pending list is cleared when the saved list has
		// reached releaseCount, and automatic loading restarts.
		if(state == CsAppManager.State.main || state == CsAppManager.State.changeCharacter)
		{
			isComingSoonText = false;
			if(this.connector.readCharInfoList.Count >= releaseCount)
			{
				this.connector.charInfoList.Clear();
			}
			connector.AutoLoad();
		}
		
		if(state != CsAppManager.State.transition)
		{
			// For any non-transition state whose saved state is main or changeCharacter, the saved
			// list is reloaded from disk. If the count differs from releaseCount, the entry at the
			// downloading index is dropped, and auto loading stops.
			if(appManager.GetSavedState() == CsAppManager.State.main || appManager.GetSavedState() == CsAppManager.State.changeCharacter)
			{

				connector.readCharInfoList = CharSaveIO.CharRead(Application.persistentDataPath +"/charInfoList.xml");
				// if : Game Start progress download progress (New)
				if(connector.readCharInfoList.Count != releaseCount)
				{

					// Enter before update done
					if(connector.charInfoList[connector.downloadingIndex] != null)
						connector.charInfoList.RemoveAt(connector.downloadingIndex);
					else
					{
						print("CsMain :: OnStateChange Error :: NetWork Error :: charInfoList Null");
					}
				}
				
				connector.StopAutoLoad();
			}
		}
		
	}
	
	
	
	#region mainscroll clippingmask
	/// <summary>
	/// Applies the loading mask to every card in the grid.
	/// </summary>
	public void SetAllCipping()
	{
		int gridLength = mainGridList.Count;

		for(int i = 0; i < gridLength; ++i)
		{
			mainGridList[i].GetComponent<CsDisplayCharacterInfo>().SetLoadingMask();
		}
	
	}
	
	/// <summary>
	/// count must not exceed mainGridList.Count; cards are handled from index 0.
	/// </summary>
	public void ActiveAllClippingObg(int count)
	{
		for(int i = 0; i < count; ++i)
		{
			mainGridList[i].GetComponent<CsDisplayCharacterInfo>().ActiveClippingObj();
		}
	}
	
	public void DeactiveAllClippingObg(int count)
	{
		for(int i = 0; i < count; ++i)
		{
			mainGridList[i].GetComponent<CsDisplayCharacterInfo>().DeactiveClippingObj();
		}
	}
	
	/// <summary>
	/// Adds a UITexture overlay on _tex copying the card's texture and size, one depth above it,
	/// grey and fully transparent. It is parented at the card's origin and named after the card's
	/// name label.
	/// </summary>
	public void CopyUITextue(GameObject _tex, int index)
	{
		UITexture collectionTexture = mainGridList[index].GetComponent<CsDisplayCharacterInfo>().characterImgTexture;
		
		_tex.AddComponent<UITexture>();
		_tex.GetComponent<UITexture>().mainTexture = collectionTexture.mainTexture;
		_tex.GetComponent<UITexture>().depth = collectionTexture.depth + 1;		
		_tex.GetComponent<UITexture>().width = collectionTexture.width;
		_tex.GetComponent<UITexture>().height = collectionTexture.height;
		_tex.GetComponent<UITexture>().color = new Color(0.5f,0.5f,0.5f);
		_tex.GetComponent<UITexture>().alpha = 0.0f;
		
		_tex.transform.parent = mainGridList[index].transform;
		_tex.transform.localPosition = Vector3.zero;
		_tex.transform.localScale = Vector3.one;
		_tex.transform.name = mainGridList[index].GetComponent<CsDisplayCharacterInfo>().characterNameLabel.text;
		
		
	}
	
	#endregion
	
	/// <summary>
	/// Enables the Android back-button handler and starts the connector's automatic loading.
	/// </summary>
	public void IntroDone()
	{
		appManager.GetComponent<CsAndroidBackBtn>().enabled = true;
		connector.AutoLoad();
	}
	
	#region scroll pos return
	public void scrollPosReturn()
	{
		StartCoroutine("ScrollPosReturn");
	}
	
	/// <summary>
	/// Each frame moves the scroll a deltaTime*5 share of the way to 0 and snaps once within 10. At
	/// 60 fps, y -1000 becomes about -917 after one frame.
	/// </summary>
	IEnumerator ScrollPosReturn()
	{
		bool isDone = false;
		float dist = 100f;
		
		// The box collider stays on while the scroll returns and is switched off when it is done.
		box.enabled = true;
		while(!isDone)
		{
			mainScroll.transform.localPosition = Vector3.Lerp(mainScroll.transform.localPosition, new Vector3(0,0,0), Time.deltaTime * 5f);
			dist = Vector3.Distance(mainScroll.transform.localPosition, new Vector3(0,0,0));
			
			if(dist < 10)
			{
				mainScroll.transform.localPosition = new Vector3(0,0,0);
				isDone = true;
			}
			
			// The clip offset follows -y so the clipped region moves with the panel.
			mainScroll.clipOffset = new Vector2(0, -mainScroll.transform.localPosition.y);
			
			yield return null;
		}

		box.enabled = false;
	}
	#endregion 
	
	
	
	#region Emperor
	public Transform Emperor;
	public GameObject EmperorBtn;
	
	/// <summary>
	/// Works only from main. EmperorOut works only from emperor. Both hold transition while their
	/// animation plays.
	/// </summary>
	public void EmperorIn()
	{
		if(appManager.GetState() != CsAppManager.State.main)
			return;
		
		twinkleEffect.gameObject.SetActive(false);
		
		Emperor.animation.Play("anim_In");
		
		
		StartCoroutine("EmperorInPlaying");

	}
	
	IEnumerator EmperorInPlaying()
	{
		NowStopComingSoon();
		appManager.SetState(CsAppManager.State.transition);
		
		while(Emperor.animation.IsPlaying("anim_In"))
		{
			yield return null;
		}
		
		appManager.SetState(CsAppManager.State.emperor);
	}
	
	public void EmperorOut()
	{
		if(appManager.GetState() != CsAppManager.State.emperor)
			return;
		
		
		Emperor.animation.Play("anim_Out");
		StartCoroutine("EmperorOutIsPlaying");

	}
	
	IEnumerator EmperorOutIsPlaying()
	{
		appManager.SetState(CsAppManager.State.transition);
		
		while(Emperor.animation.IsPlaying("anim_Out"))
		{
			yield return null;
		}
		
		appManager.SetState(CsAppManager.State.main);
	}

	#endregion
	
	/// <summary>
	/// Every child of backgroundContainer must carry a BoxCollider, or GetComponent returns null
	/// here.
	/// </summary>
	public void ColliderOn()
	{
		EmperorBtn.GetComponent<BoxCollider>().enabled = true;
		setting.transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
		
		for(int i = 0; i < backgroundContainer.childCount; i++)
		{
			backgroundContainer.GetChild(i).GetComponent<BoxCollider>().enabled = true;             
		}
	}
	
	
	/// <summary>
	/// Waits until the intro object is destroyed, then clears the app manager's reference and
	/// unloads unused assets.
	/// </summary>
	public IEnumerator UnloadIntro(GameObject intro)
	{
		while(intro)
		{
			yield return null;
		}
		
		appManager.interactiveIntro = null;
		Resources.UnloadUnusedAssets();
	}
}

/*
 * Runs a five-page swipe introduction (Character, Talk, VoiceEffect, Motion, Share) and then hands
 * control to the main screen. While a finger drags, OnTouchStay turns the horizontal distance from
 * the touch-down point into a progress value, per, and SetPosition redraws the current page and
 * its neighbour from it. On release OnTouchExit starts ExitPosition, which steps per to 1 or 0
 * frame by frame, then advances or rewinds introState and moves the highlighted page dot. The
 * fields per and isPrev carry a drag's progress and direction from SetPosition into ExitPosition.
 * Once OnMainStart is called, the object waits for CsAppManager to report the character loaded,
 * plays exit animations, cross-fades to the main panel and enables the main camera's touch input;
 * when disabled it writes an IntroDone.xml marker, asks scriptMain to unload it and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using LitJson;
using System.Security.Cryptography;

public class CsIntro : MonoBehaviour
{
	/// <summary>
	/// Reached through GetComponent for its CsAppManager and MiEtceteraPush components; OnDisable
	/// does nothing at all while this is null.
	/// </summary>
	public Transform UiAppManager;
	public IntroState introState;
	/// <summary>
	/// Switched on at the end of MainStart, once the intro panel has fully faded out; this class
	/// never switches it off.
	/// </summary>
	public CsTouchInput mainCamera;
	public UIPanel uiRecord;
	public UIPanel uiMain;

	/// <summary>
	/// Each page has a title sprite and a label; SetPosition and ExitPosition read a title's
	/// UISprite and a label's UILabel, so each title needs a UISprite and each label a UILabel.
	/// </summary>
	public Transform      indicator;
	public Transform      device;
	public Transform      device_s;
	public Transform      charTitle;
	public Transform      charLabel; 
	public Transform      talkTitle;
	public Transform      talkLabel;
	public Transform      voiceEffectTitle;
	public Transform      voiceEffectLabel;
	public Transform      motionTitle;
	public Transform      motionLabel;
	public Transform      shareTitle;
	public Transform      shareLabel;
	/// <summary>
	/// Filled into SetPosition's neighbour slots where a page has no real neighbour or moves its
	/// own title in its case block: Character's previous page, Share's next page, VoiceEffect's
	/// current page and Motion's previous page. The generic fades then act on this pair instead.
	/// </summary>
	public Transform      nullTitle;
	public Transform      nullLabel;
	public Transform      centerChar;
	public Transform      rightChar;
	public Transform      leftChar;
	public Transform      startButton;
	public Transform      shareText;
	public Transform      shareList;
	public UITexture      charScene;
	public UITexture      talkStartScene;
	public UITexture      voiceScene;
	public UITexture      motionStartScene;
	public UITexture      shareScene;
	/// <summary>
	/// Eight share icons. The loops index 0 to 7, so this array must hold at least eight entries,
	/// effectSprite at least seven (0 to 6) and dot at least five, one per page.
	/// </summary>
	public Transform[]    transShare;
	public UISprite[]    effectSprite;
	/// <summary>
	/// Page indicator dots in page order: dot[0] Character, dot[1] Talk, dot[2] VoiceEffect, dot[3]
	/// Motion, dot[4] Share.
	/// </summary>
	public UISprite[]     dot;

	/// <summary>
	/// Set by SetPosition on every drag frame from the sign of the drag and read by ExitPosition to
	/// choose the direction; the backward transitions clear it when they finish.
	/// </summary>
	public bool    isPrev;
	/// <summary>
	/// Transition progress from 0 to 1, written by SetPosition during a drag and stepped by
	/// ExitPosition after release. For a leftward drag 0 is the current page and 1 the next; for a
	/// rightward drag 1 is the current page and 0 the previous.
	/// </summary>
	public float per;

	/// <summary>
	/// The numeric values do not follow page order (Motion is 2, VoiceEffect is 3). This code
	/// only compares by name, so the numbers carry no order here.
	/// </summary>
	public enum IntroState
	{
		Character = 0,
		Talk = 1,
		Motion = 2,
		VoiceEffect = 3,
		Share = 4 
	}

	/// <summary>
	/// Both are set to the touch-down point. startVector decides whether the finger has moved at
	/// all, and savedVector is the origin for per.
	/// </summary>
	private Vector3 startVector;
	private Vector3 savedVector;
	/// <summary>
	/// False for the first second after Start, during which every touch handler returns at once.
	/// </summary>
	private bool firstTouch;
	/// <summary>
	/// Set by OnMainStart and never cleared, so from then on the intro ignores all drags.
	/// </summary>
	private bool isMainStart;

	public CsMain scriptMain;
	/// <summary>
	/// Seconds spent polling for the character load in MainStart, grown by 0.1 per poll.
	/// </summary>
	float downloadWaitTime;

	void Awake()
	{
		introState = IntroState.Character;
		isPrev = false;
		firstTouch = false;
	}

	void Start()
	{
		// Delays delayFirstTouch by one second, so touches in that first second do nothing.
		Invoke ("delayFirstTouch", 1f);
	}

	void delayFirstTouch()
	{
		firstTouch = true;
	}

	void OnTouchDown( Vector3 point )
	{
		if(!firstTouch) return;

		if(isMainStart) return;

		// Drag distance is measured from here. A new touch replaces both origins, but per keeps
		// its last value until the next move.
		savedVector = startVector = point;
	}

	void OnTouchStay( Vector3 point )
	{
		if(!firstTouch) return;

		if(isMainStart) return;

		// No horizontal movement means no redraw, which also keeps dragX in SetPosition from ever
		// being zero.
		if( point.x == startVector.x) return;

		// Each case passes the current page's pair, the previous page's pair and the next page's
		// pair, in page order Character, Talk, VoiceEffect, Motion, Share. Only the title and
		// label transforms differ; device is always the same object.
		switch(GetIntroState())
		{
		case IntroState.Character:
			// 생각한다, 말한다
			SetPosition(point, charTitle, charLabel, nullTitle, nullLabel, talkTitle, talkLabel, device);
			break;
		case IntroState.Talk:
			// 말한다, 변조한다.			
			SetPosition(point, talkTitle, talkLabel, charTitle, charLabel, voiceEffectTitle, voiceEffectLabel, device);
			break;
		case IntroState.VoiceEffect:
			// 변조한다, 움직인다.
			SetPosition(point, nullTitle, nullLabel, talkTitle, talkLabel, motionTitle, motionLabel, device);
			break;
		case IntroState.Motion:
			// 움직인다, 공유한다.
			SetPosition(point, motionTitle, motionLabel, nullTitle, nullLabel, shareTitle, shareLabel, device);
			break;
		case IntroState.Share:
			// 공유한다, 움직인다.
			SetPosition(point, shareTitle, shareLabel, motionTitle, motionLabel, nullTitle, nullLabel, device);
			break;
		}
	}
	
	/// <summary>
	/// Generic part first: the current pair and one neighbour pair cross-fade and the outgoing
	/// titles slide sideways. Then a per-page block sizes and places the scene textures, the device
	/// frame and extra sprites. Its formulas are linear in per, and ExitPosition repeats the same
	/// formulas so that a release continues the motion from where the finger left it.
	/// </summary>
	void SetPosition(Vector3 point, Transform _title, Transform _content, Transform _beforetitle, Transform _beforecontent, Transform _aftertitle, Transform _aftercontent, Transform _device)
	{
		// A positive dragX means the finger moved right, which heads to the previous page. Zero
		// never reaches here because OnTouchStay returns first when x is unchanged.
		float dragX = point.x - startVector.x;
		if( dragX > 0 )
		{
			isPrev = true;
			// The first page has no previous page, so nothing moves and per keeps whatever value
			// it had. The release still goes through ExitPosition's backward branch for Character,
			// which snaps the page back.
			if(GetIntroState() == IntroState.Character) return;

			// Example: a drag 0.3 to the right gives per = -0.3, then 0.7 after the increment, so
			// the current title is at alpha 0.7 and the previous one at 0.3. A drag of 1 or more
			// is clamped to -1 and becomes per 0, the previous page shown fully.
			per = savedVector.x - point.x;
			if( per <= -1 )
				per = -1;

			per++;

			_title.GetComponent<UISprite>().alpha = per;
			_content.GetComponent<UILabel>().alpha = per;
			_beforetitle.GetComponent<UISprite>().alpha = 1 - per;
			_beforecontent.GetComponent<UILabel>().alpha = 1 - per;
			
			// The returning title and label stand 500 to either side at the start of the drag (per
			// 1) and meet at x = 0 when per reaches 0.
			_beforetitle.localPosition = new Vector3(-500 * per, _beforetitle.localPosition.y, _beforetitle.localPosition.z);
			_beforecontent.localPosition = new Vector3(500 * per, _beforecontent.localPosition.y, _beforecontent.localPosition.z);
			
			switch(GetIntroState()) {
			case IntroState.Talk :
				// The characters were deactivated when Character moved on to Talk, so they have to
				// come back before they slide in.
				centerChar.gameObject.SetActive(true);
				rightChar.gameObject.SetActive(true);
				leftChar.gameObject.SetActive(true);
				talkStartScene.alpha = per;
				talkStartScene.width = (int)(440 + 130 * per);
				talkStartScene.height = (int)(782 + 233 * per);
				
				// At per 1 the device sits at y -180 with size 672x1320, the Talk resting layout.
				// At per 0 it is back at y -272 and 516x1016, the Character layout.
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, -272 + 92 * per, _device.transform.localPosition.z);
				device_s.transform.localPosition = new Vector3(device_s.transform.localPosition.x, -826 - 200 * per, device_s.transform.localPosition.z);
				// Reaches 0 at per 0.5, so the small device is hidden through the half of the drag
				// nearest the Talk page.
				device_s.GetComponent<UISprite>().alpha = 1 - per * 2;
				
				_device.GetComponent<UISprite>().width = (int)(516 + 156 * per);
				_device.GetComponent<UISprite>().height = (int)(1016 + 304 * per);
				
				charScene.alpha = 1 - per;
				charScene.width = (int)(440 + 130 * per);
				charScene.height = (int)(782 + 233 * per);
				
                centerChar.transform.localPosition = new Vector3(centerChar.transform.localPosition.x, 325 + -325 * per, centerChar.transform.localPosition.z);
				rightChar.transform.localPosition = new Vector3(363 + -363 * per, rightChar.transform.localPosition.y, leftChar.transform.localPosition.z);
				leftChar.transform.localPosition = new Vector3(-357 + 357 * per, leftChar.transform.localPosition.y, leftChar.transform.localPosition.z);
				break;
			case IntroState.VoiceEffect :
				talkStartScene.alpha = 1 - per;
				talkStartScene.width = (int)(572 + 212 * per);
				talkStartScene.height = (int)(1016 + 308 * per);
				
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, -180 + 1045 * per, _device.transform.localPosition.z);

				_device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
				_device.GetComponent<UISprite>().height = (int)(1320 + 436 * per);
				
				voiceScene.alpha = per;
				voiceScene.width = (int)(572 + 212 * per);
				voiceScene.height = (int)(1016 + 308 * per);
				
				// Seven effect sprites, indices 0 to 6, fade together with the voice scene.
				for(int i=0; i<=6; i++)
					effectSprite[i].alpha = per;
				break;
			case IntroState.Motion :
				motionStartScene.alpha = per;
				motionStartScene.width = (int)(784 + -212 * per);
				motionStartScene.height = (int)(1324 + -308 * per);
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, 865 + -1045 * per, _device.transform.localPosition.z);
				
				_device.GetComponent<UISprite>().width = (int)(922 + -250 * per);
				_device.GetComponent<UISprite>().height = (int)(1756 + -436 * per);
				
				voiceScene.alpha = 1 - per;
				voiceScene.width = (int)(784 + -212 * per);
				voiceScene.height = (int)(1324 + -308 * per);

				// At per 1 the voice-effect title sits at y -1043 and the motion title at 740, the
				// same end points that the forward VoiceEffect animation reaches with its 0.7
				// offset.
				voiceEffectTitle.transform.localPosition = new Vector3(voiceEffectTitle.transform.localPosition.x, -655 + -388 * per, voiceEffectTitle.transform.localPosition.z);
				voiceEffectLabel.transform.localPosition = new Vector3(voiceEffectLabel.transform.localPosition.x, -795 + -398 * per, voiceEffectLabel.transform.localPosition.z);

				motionTitle.transform.localPosition = new Vector3(motionTitle.transform.localPosition.x, 1240 + -500 * per, motionTitle.transform.localPosition.z);
				motionLabel.transform.localPosition = new Vector3(motionLabel.transform.localPosition.x, 1090 + -500 * per, motionLabel.transform.localPosition.z);

				for(int i=0; i<=6; i++)
					effectSprite[i].alpha = 1 - per;

				// The share icons are hidden outright, because the Motion page may have been
				// dragged partly toward Share earlier.
				for(int i=0; i<=7; i++)
					transShare[i].GetComponent<UISprite>().alpha = 0;
				break;
			case IntroState.Share :
				// The start button takes no taps while the share page is being dragged away. It is
				// re-enabled in ExitPosition, at the end of the Motion to Share transition or when
				// the drag ends leftward on this page.
				startButton.GetComponent<BoxCollider>().enabled = false;
				
				motionStartScene.alpha = 1 - per;
				// Uses 1 - per, so at per 0 the motion scene is 572x1016 and fully visible,
				// matching the Motion page's resting size.
				motionStartScene.width = (int)(784 + -212 * (1 - per));
				motionStartScene.height = (int)(1324 + -308 * (1 - per));
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, -180 + -847 * per, _device.transform.localPosition.z);
				
				_device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
				_device.GetComponent<UISprite>().height = (int)(1320 + 480 * per);
				
				startButton.GetComponent<UISprite>().alpha = per;
				startButton.GetComponent<UISprite>().width = (int)(0 + 376 * per);
				startButton.GetComponent<UISprite>().height = (int)(0 + 390 * per);
				
				shareScene.alpha = per;
				shareScene.width = (int)(572 + 212 * per);
				shareScene.height = (int)(1016 + 308 * per);
				
				// Two rows of four icons. For index i under 4, x = (-335 + 220 i) * per and y =
				// -720 + 1010 * per. At index 4 countX starts over, so the second row reuses the
				// same columns at y = -720 + 775 * per. At per 1 the columns are x = -335, -115,
				// 105, 325 and the rows sit at y 290 and 55. At per 0 every icon is at (0, -720).
				int countX = 0;
				for(int i=0; i<=7; i++) {
					transShare[i].GetComponent<UISprite>().alpha = per;
					transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 1010 * per, transShare[i].transform.localPosition.z);
					if(i >= 4) {
						if(i==4) countX = 0;
						transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 775 * per, transShare[i].transform.localPosition.z);
					}
					countX += 220;
				}
				break;
			}
		}
		else
		{
			// A leftward drag makes per positive, capped at 1, and the next page's title fades in
			// by per. The check in OnTouchStay keeps per from being exactly 0 here. A drag that went
			// right first and came back past the start point now heads to the next page.
			isPrev = false;
			per = savedVector.x - point.x;
			if( per >= 1 )
				per = 1;
			
			// Example: per 0.4 puts the current title at x -200 and its label at x 200, both at
			// alpha 0.6, while the next pair is at alpha 0.4.
			_title.localPosition = new Vector3(-500 * per, _title.localPosition.y, _title.localPosition.z);
			_content.localPosition = new Vector3(500 * per, _content.localPosition.y, _content.localPosition.z);
			
			_title.GetComponent<UISprite>().alpha = 1 - per;
			_content.GetComponent<UILabel>().alpha = 1 - per;
			
			_aftertitle.GetComponent<UISprite>().alpha = per;
			_aftercontent.GetComponent<UILabel>().alpha = per;
			
			switch(GetIntroState()) {
			case IntroState.Character :
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, -272 + 92 * per, _device.transform.localPosition.z);
				
				device_s.transform.localPosition = new Vector3(device_s.transform.localPosition.x, -826 - 200 * per, device_s.transform.localPosition.z);
				// Fully faded once per reaches 0.5.
				device_s.GetComponent<UISprite>().alpha = 1 - per * 2;
				
				_device.GetComponent<UISprite>().width = (int)(516 + 156 * per);
				_device.GetComponent<UISprite>().height = (int)(1016 + 304 * per);
				
				charScene.alpha = 1 - per;
				charScene.width = (int)(440 + 130 * per);
				charScene.height = (int)(782 + 233 * per);
				
				talkStartScene.alpha = per;
				// Ends at 572x1016 when per is 1, the size the Talk page starts from when it is
				// dragged on toward VoiceEffect.
				talkStartScene.width = (int)(440 + 132 * per);
				talkStartScene.height = (int)(782 + 234 * per);
				
				centerChar.transform.localPosition = new Vector3(centerChar.transform.localPosition.x, 325 + -325 * per, centerChar.transform.localPosition.z);
				rightChar.transform.localPosition = new Vector3(363 + -363 * per, rightChar.transform.localPosition.y, leftChar.transform.localPosition.z);
				leftChar.transform.localPosition = new Vector3(-357 + 357 * per, leftChar.transform.localPosition.y, leftChar.transform.localPosition.z);
				break;
			case IntroState.Talk :
				// Reads the width set on the previous call. Because the Talk case sets it to
				// (int)(672 + 250 * per), it rises above 672 once per passes about 0.004, so the
				// characters disappear almost as soon as the Talk page is dragged.
				if(device.GetComponent<UISprite>().width > 672) {
					centerChar.gameObject.SetActive(false);
					rightChar.gameObject.SetActive(false);
					leftChar.gameObject.SetActive(false);
				}
				
				talkStartScene.alpha = 1 - per;
				talkStartScene.width = (int)(572 + 212 * per);
				talkStartScene.height = (int)(1016 + 308 * per);
				
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, -180 + 1045 * per, _device.transform.localPosition.z);
				_device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
				_device.GetComponent<UISprite>().height = (int)(1320 + 436 * per);
				
				voiceScene.alpha = per;
				voiceScene.width = (int)(572 + 212 * per);
				voiceScene.height = (int)(1016 + 308 * per);
				
				for(int i=0; i<=6; i++)
					effectSprite[i].alpha = per;
				break;
			case IntroState.VoiceEffect :
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, 865 + -1045 * per, _device.transform.localPosition.z);
				
				_device.GetComponent<UISprite>().width = (int)(922 + -250 * per);
				_device.GetComponent<UISprite>().height = (int)(1756 + -436 * per);
				
				// The titles stay put for the first 70% of the drag. Then the voice-effect title
				// drops by 1295 * (per - 0.7) and the motion title by 1666 * (per - 0.7); at per 1
				// they reach y -1043.5 and 740.2.
				if(per >= 0.7f) {
					voiceEffectTitle.transform.localPosition = new Vector3(voiceEffectTitle.transform.localPosition.x, -655 + -1295 * (per - 0.7f), voiceEffectTitle.transform.localPosition.z);
					voiceEffectLabel.transform.localPosition = new Vector3(voiceEffectLabel.transform.localPosition.x, -805 + -1295 * (per - 0.7f), voiceEffectLabel.transform.localPosition.z);
					
					motionTitle.transform.localPosition = new Vector3(motionTitle.transform.localPosition.x, 1240 + -1666 * (per - 0.7f), motionTitle.transform.localPosition.z);
					motionLabel.transform.localPosition = new Vector3(motionLabel.transform.localPosition.x, 1090 + -1666 * (per - 0.7f), motionLabel.transform.localPosition.z);
				}
				motionStartScene.alpha = per;
				motionStartScene.width = (int)(784 + -212 * per);
				motionStartScene.height = (int)(1324 + -308 * per);
				
				voiceScene.alpha = 1 - per;
				voiceScene.width = (int)(784 + -212 * per);
				voiceScene.height = (int)(1324 + -308 * per);

				for(int i=0; i<=6; i++)
					effectSprite[i].alpha = 1 - per;
				break;
			case IntroState.Motion :
				motionStartScene.alpha = 1 - per;
				motionStartScene.width = (int)(572 + 212 * per);
				motionStartScene.height = (int)(1016 + 308 * per);
				_device.transform.localPosition = new Vector3(_device.transform.localPosition.x, -180 + -847 * per, _device.transform.localPosition.z);
				
				_device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
				_device.GetComponent<UISprite>().height = (int)(1320 + 480 * per);
				
				startButton.GetComponent<UISprite>().alpha = per;
				startButton.GetComponent<UISprite>().width = (int)(0 + 376 * per);
				startButton.GetComponent<UISprite>().height = (int)(0 + 390 * per);
				
				shareScene.alpha = per;
				shareScene.width = (int)(572 + 212 * per);
				shareScene.height = (int)(1016 + 308 * per);
				
				int countX = 0;
				for(int i=0; i<=7; i++) {
					transShare[i].GetComponent<UISprite>().alpha = per;
					transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 1010 * per, transShare[i].transform.localPosition.z);
					if(i >= 4) {
						if(i==4) countX = 0;
						transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 775 * per, transShare[i].transform.localPosition.z);
					}
					countX += 220;
				}
				break;
			case IntroState.Share :
				// Share has no next page. This undoes the generic slide and fade done above, so
				// the Share title and label stay at x 0 and alpha 1 while the after pair,
				// nullTitle and nullLabel, fades in instead.
				shareTitle.localPosition = new Vector3(0, shareTitle.localPosition.y, shareTitle.localPosition.z);
				shareLabel.localPosition = new Vector3(0, shareLabel.localPosition.y, shareLabel.localPosition.z);
				
				shareTitle.GetComponent<UISprite>().alpha = 1;
				shareLabel.GetComponent<UILabel>().alpha = 1;
				break;
			}
		}
	}
	
	void OnTouchExit( Vector3 point )
	{
		if(!firstTouch) return;

		if(isMainStart) return;

		if( startVector.x == point.x ) return;
		
		// The object's own collider stays off while ExitPosition animates and is switched back on
		// at the end of that coroutine.
		GetComponent<BoxCollider>().enabled = false;
		// Any release after horizontal movement commits: there is no distance threshold, and even
		// a tiny drag finishes the page change.
		StartCoroutine("ExitPosition");
	}

	/// <summary>
	/// Each branch finishes the drag in the direction given by isPrev. It steps per by 0.07 a
	/// frame, redraws with the same formulas SetPosition uses, then updates the dots and
	/// introState. Backward branches also reset positions and alphas that the forward animation
	/// leaves behind.
	/// </summary>
	IEnumerator ExitPosition()
	{
		switch(GetIntroState()) {
		case IntroState.Character :
			// 생각한다->말한다
			if(!isPrev) {
				bool isDone = false;
				while(isDone == false) {
					// Example: from per 0.4 it takes nine frames, 0.47 up to 1.03, before per is
					// clamped to 1 and the loop ends after that frame's redraw.
					if(per < 1f) per += 0.07f;
					if(per >= 1f) {
						per = 1f;
						isDone = true;
					}
					
					talkTitle.GetComponent<UISprite>().alpha = per;
					talkLabel.GetComponent<UILabel>().alpha = per;
					charTitle.GetComponent<UISprite>().alpha = 1 - per;
					charLabel.GetComponent<UILabel>().alpha = 1 - per;
					
					charTitle.localPosition = new Vector3(-500 * per, charTitle.localPosition.y, charTitle.localPosition.z);
					charLabel.localPosition = new Vector3(500 * per, charLabel.localPosition.y, charLabel.localPosition.z);
					
					device.transform.localPosition = new Vector3(device.transform.localPosition.x, -272 + 92 * per, device.transform.localPosition.z);
					device_s.transform.localPosition = new Vector3(device_s.transform.localPosition.x, -826 - 200 * per, device_s.transform.localPosition.z);
					device_s.GetComponent<UISprite>().alpha = 1 - per * 2;
					device.GetComponent<UISprite>().width = (int)(516 + 156 * per);
					device.GetComponent<UISprite>().height = (int)(1016 + 304 * per);
					
					charScene.alpha = 1 - per;
					charScene.width = (int)(440 + 130 * per);
					charScene.height = (int)(782 + 233 * per);
					
					talkStartScene.alpha = per;
					talkStartScene.width = (int)(440 + 132 * per);
					talkStartScene.height = (int)(782 + 234 * per);
					
					centerChar.transform.localPosition = new Vector3(centerChar.transform.localPosition.x, 325 + -325 * per, centerChar.transform.localPosition.z);
					rightChar.transform.localPosition = new Vector3(363 + -363 * per, rightChar.transform.localPosition.y, leftChar.transform.localPosition.z);
					leftChar.transform.localPosition = new Vector3(-357 + 357 * per, leftChar.transform.localPosition.y, leftChar.transform.localPosition.z);
					yield return null;
				}

				// The first argument is the dot that becomes active and the second the one that
				// goes inactive.
				SetSprite(dot[1], dot[0]);
				// Hidden once the Talk page is reached; the Talk case of SetPosition and the
				// backward branches turn them on again.
				centerChar.gameObject.SetActive(false);
				rightChar.gameObject.SetActive(false);
				leftChar.gameObject.SetActive(false);
				
				introState = IntroState.Talk;
			}
			else {
				bool isDone = false;
				while(isDone == false) {
					// A rightward drag on the first page changed nothing, so only the character
					// positions are brought back as per falls to 0. The full Character layout is
					// then set directly below.
					if(per > 0f) per -= 0.07f;
					if(per <= 0f) {
						per = 0f;
						isDone = true;
					}

					centerChar.transform.localPosition = new Vector3(centerChar.transform.localPosition.x, 325 + -325 * per, centerChar.transform.localPosition.z);
					rightChar.transform.localPosition = new Vector3(363 + -363 * per, rightChar.transform.localPosition.y, leftChar.transform.localPosition.z);
					leftChar.transform.localPosition = new Vector3(-357 + 357 * per, leftChar.transform.localPosition.y, leftChar.transform.localPosition.z);

					yield return null;
				}
				SetSprite(dot[0], dot[1]);

				charTitle.GetComponent<UISprite>().alpha = 255;
				charLabel.GetComponent<UILabel>().alpha = 255;

				SetPrevPosition();

				centerChar.gameObject.SetActive(true);
                rightChar.gameObject.SetActive(true);
                leftChar.gameObject.SetActive(true);

				charScene.alpha = 1;
				charScene.width = 440;
				charScene.height = 782;

				talkTitle.GetComponent<UISprite>().alpha = 0;
				talkLabel.GetComponent<UILabel>().alpha = 0;

				talkStartScene.alpha = 0;
				
				// Direct reset to the Character layout: device at y -272 and 516x1016, matching
				// the per 0 ends of the Character formulas.
				device.transform.localPosition = new Vector3(device.transform.localPosition.x, -272, device.transform.localPosition.z);
				device.GetComponent<UISprite>().width = 516;
				device.GetComponent<UISprite>().height = 1016;
				
				introState = IntroState.Character;
				isPrev = false;
			}
			break;
		case IntroState.Talk :
			// 말한다->변조한다
			if(!isPrev) {
				bool isDone = false;
				while(isDone == false) {
					if(per < 1f) per += 0.07f;
					if(per >= 1f) {
						per = 1f;
						isDone = true;
					}
					
					voiceEffectTitle.GetComponent<UISprite>().alpha = per;
					voiceEffectLabel.GetComponent<UILabel>().alpha = per;
					talkTitle.GetComponent<UISprite>().alpha = 1 - per;
					talkLabel.GetComponent<UILabel>().alpha = 1 - per;
					
					talkTitle.localPosition = new Vector3(-500 * per, talkTitle.localPosition.y, talkTitle.localPosition.z);
					talkLabel.localPosition = new Vector3(500 * per, talkLabel.localPosition.y, talkLabel.localPosition.z);
					
					talkStartScene.alpha = 1 - per;
					talkStartScene.width = (int)(572 + 212 * per);
					talkStartScene.height = (int)(1016 + 308 * per);
					
					device.transform.localPosition = new Vector3(device.transform.localPosition.x, -180 + 1045 * per, device.transform.localPosition.z);
					device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
					device.GetComponent<UISprite>().height = (int)(1320 + 436 * per);
					
					voiceScene.alpha = per;
					voiceScene.width = (int)(572 + 212 * per);
					voiceScene.height = (int)(1016 + 308 * per);
					
					for(int i=0; i<=6; i++)
						effectSprite[i].alpha = per;
					yield return null;
				}
				// VoiceEffect's dot is dot[2], even though the enum gives that page the value 3.
				SetSprite(dot[2], dot[1]);
				introState = IntroState.VoiceEffect;
			}
			// 말한다->생각한다
			else {
				bool isDone = false;
				while(isDone == false) {
					if(per > 0f) per -= 0.07f;
					if(per <= 0f) {
						per = 0f;
						isDone = true;
					}
                    
					talkTitle.GetComponent<UISprite>().alpha = per;
					talkLabel.GetComponent<UILabel>().alpha = per;
					charTitle.GetComponent<UISprite>().alpha = 1 - per;
					charLabel.GetComponent<UILabel>().alpha = 1 - per;
					charTitle.localPosition = new Vector3(-500 * per, charTitle.localPosition.y, charTitle.localPosition.z);
					charLabel.localPosition = new Vector3(500 * per, charLabel.localPosition.y, charLabel.localPosition.z);

					talkStartScene.alpha = per;
					talkStartScene.width = (int)(440 + 130 * per);
					talkStartScene.height = (int)(782 + 233 * per);

					device.transform.localPosition = new Vector3(device.transform.localPosition.x, -272 + 92 * per, device.transform.localPosition.z);
					device_s.transform.localPosition = new Vector3(device_s.transform.localPosition.x, -826 - 200 * per, device_s.transform.localPosition.z);
					device_s.GetComponent<UISprite>().alpha = 1 - per * 2;
					device.GetComponent<UISprite>().width = (int)(516 + 156 * per);
					device.GetComponent<UISprite>().height = (int)(1016 + 304 * per);

					charScene.alpha = 1 - per;
					charScene.width = (int)(440 + 130 * per);
					charScene.height = (int)(782 + 233 * per);

					// Set on every frame of the backward Talk animation so that the voice scene
					// starts from the Character-page size on the next forward drag.
					voiceScene.width = 440;
					voiceScene.height = 782;
					
					centerChar.transform.localPosition = new Vector3(centerChar.transform.localPosition.x, 325 + -325 * per, centerChar.transform.localPosition.z);
					rightChar.transform.localPosition = new Vector3(363 + -363 * per, rightChar.transform.localPosition.y, leftChar.transform.localPosition.z);
					leftChar.transform.localPosition = new Vector3(-357 + 357 * per, leftChar.transform.localPosition.y, leftChar.transform.localPosition.z);
                    
					yield return null;
				}
				SetSprite(dot[0], dot[1]);
				// The forward Character to Talk animation left the Character title and label at x
				// -500 and 500; this puts every page title and label back at x 0.
				SetPrevPosition();

				centerChar.gameObject.SetActive(true);
                rightChar.gameObject.SetActive(true);
                leftChar.gameObject.SetActive(true);

                voiceEffectTitle.GetComponent<UISprite>().alpha = 0;
				voiceEffectLabel.GetComponent<UILabel>().alpha = 0;

				voiceScene.alpha = 0;
				for(int i=0; i<=6; i++)
					effectSprite[i].alpha = 0;

				introState = IntroState.Character;
				isPrev = false;
			}
			break;
		case IntroState.VoiceEffect :
			// 변조한다->움직인다
			if(!isPrev) {
				bool isDone = false;
				while(isDone == false) {
					if(per < 1f) per += 0.07f;
					if(per >= 1f) {
						per = 1f;
						isDone = true;
					}
					
					motionTitle.GetComponent<UISprite>().alpha = per;
					motionLabel.GetComponent<UILabel>().alpha = per;
					
					device.transform.localPosition = new Vector3(device.transform.localPosition.x, 865 + -1045 * per, device.transform.localPosition.z);
					device.GetComponent<UISprite>().width = (int)(922 + -250 * per);
					device.GetComponent<UISprite>().height = (int)(1756 + -436 * per);

					// Same two-stage title motion as SetPosition's VoiceEffect case: nothing moves
					// below per 0.7.
					if(per >= 0.7f) {
						voiceEffectTitle.transform.localPosition = new Vector3(voiceEffectTitle.transform.localPosition.x, -655 + -1295 * (per - 0.7f), voiceEffectTitle.transform.localPosition.z);
						voiceEffectLabel.transform.localPosition = new Vector3(voiceEffectLabel.transform.localPosition.x, -805 + -1295 * (per - 0.7f), voiceEffectLabel.transform.localPosition.z);
						
						motionTitle.transform.localPosition = new Vector3(motionTitle.transform.localPosition.x, 1240 + -1666 * (per - 0.7f), motionTitle.transform.localPosition.z);
						motionLabel.transform.localPosition = new Vector3(motionLabel.transform.localPosition.x, 1090 + -1666 * (per - 0.7f), motionLabel.transform.localPosition.z);
					}
					motionStartScene.alpha = per;
					motionStartScene.width = (int)(784 + -212 * per);
					motionStartScene.height = (int)(1324 + -308 * per);
					
					voiceScene.alpha = 1 - per;
					voiceScene.width = (int)(784 + -212 * per);
					voiceScene.height = (int)(1324 + -308 * per);
					for(int i=0; i<=6; i++)
						effectSprite[i].alpha = 1 - per;
					
					yield return null;
				}
				SetSprite(dot[3], dot[2]);
				introState = IntroState.Motion;
			}
			// 변조한다->말한다
			else {
				bool isDone = false;
				while(isDone == false) {
					if(per > 0f) per -= 0.07f;
					if(per <= 0f) {
						per = 0f;
						isDone = true;
					}
					
					voiceEffectTitle.GetComponent<UISprite>().alpha = per;
					voiceEffectLabel.GetComponent<UILabel>().alpha = per;
					talkTitle.GetComponent<UISprite>().alpha = 1 - per;
					talkLabel.GetComponent<UILabel>().alpha = 1 - per;
					talkTitle.localPosition = new Vector3(-500 * per, talkTitle.localPosition.y, talkTitle.localPosition.z);
					talkLabel.localPosition = new Vector3(500 * per, talkLabel.localPosition.y, talkLabel.localPosition.z);
					
					// Keeps the motion scene hidden, because a forward drag from VoiceEffect may
					// have faded it partly in.
					motionStartScene.alpha = 0;
					talkStartScene.alpha = 1 - per;
					talkStartScene.width = (int)(572 + 212 * per);
					talkStartScene.height = (int)(1016 + 308 * per);
					
					device.transform.localPosition = new Vector3(device.transform.localPosition.x, -180 + 1045 * per, device.transform.localPosition.z);
					device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
					device.GetComponent<UISprite>().height = (int)(1320 + 436 * per);
					
					voiceScene.alpha = per;
					voiceScene.width = (int)(572 + 212 * per);
					voiceScene.height = (int)(1016 + 308 * per);
					for(int i=0; i<=6; i++)
						effectSprite[i].alpha = per;					
					yield return null;
				}
				SetSprite(dot[1], dot[2]);
				
				// Needed after returning from VoiceEffect because the Talk title and label were
				// slid to x -500 and 500 on the way out.
				SetPrevPosition();
				
				introState = IntroState.Talk;
				isPrev = false;
			}
			break;
		case IntroState.Motion :
			// 움직인다->공유한다
			if(!isPrev) {
				bool isDone = false;
				while(isDone == false) {
					if(per < 1f) per += 0.07f;
					if(per >= 1f) {
						per = 1f;
						isDone = true;
					}
					
					shareTitle.GetComponent<UISprite>().alpha = per;
					shareLabel.GetComponent<UILabel>().alpha = per;
					motionTitle.GetComponent<UISprite>().alpha = 1 - per;
					motionLabel.GetComponent<UILabel>().alpha = 1 - per;
					
					motionTitle.localPosition = new Vector3(-500 * per, motionTitle.localPosition.y, motionTitle.localPosition.z);
					motionLabel.localPosition = new Vector3(500 * per, motionLabel.localPosition.y, motionLabel.localPosition.z);
					
					motionStartScene.alpha = 1 - per;
					motionStartScene.width = (int)(572 + 212 * per);
					motionStartScene.height = (int)(1016 + 308 * per);
					device.transform.localPosition = new Vector3(device.transform.localPosition.x, -180 + -847 * per, device.transform.localPosition.z);
					
					device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
					device.GetComponent<UISprite>().height = (int)(1320 + 480 * per);
					
					startButton.GetComponent<UISprite>().alpha = per;
					startButton.GetComponent<UISprite>().width = (int)(0 + 376 * per);
					startButton.GetComponent<UISprite>().height = (int)(0 + 390 * per);
					
					shareScene.alpha = per;
					shareScene.width = (int)(572 + 212 * per);
					shareScene.height = (int)(1016 + 308 * per);
					
					int countX = 0;
					for(int i=0; i<=7; i++) {
						transShare[i].GetComponent<UISprite>().alpha = per;
						transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 1010 * per, transShare[i].transform.localPosition.z);
						if(i >= 4) {
							if(i==4) countX = 0;
							transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 775 * per, transShare[i].transform.localPosition.z);
						}
						countX += 220;
					}
					
					yield return null;
				}
				SetSprite(dot[4], dot[3]);
				
				// The start button only takes taps once the Share page is fully shown; a rightward
				// drag on Share turns it off again.
				startButton.GetComponent<BoxCollider>().enabled = true;
				
				introState = IntroState.Share;
			}
			// 움직인다->변조한다
			else {
				bool isDone = false;
				while(isDone == false) {
					if(per > 0f) per -= 0.07f;
					if(per <= 0f) {
						per = 0f;
						isDone = true;
					}
					
					motionTitle.GetComponent<UISprite>().alpha = per;
					motionLabel.GetComponent<UILabel>().alpha = per;
					
					motionStartScene.alpha = per;
					motionStartScene.width = (int)(784 + -212 * per);
					motionStartScene.height = (int)(1324 + -308 * per);
					device.transform.localPosition = new Vector3(device.transform.localPosition.x, 865 + -1045 * per, device.transform.localPosition.z);
					
					device.GetComponent<UISprite>().width = (int)(922 + -250 * per);
					device.GetComponent<UISprite>().height = (int)(1756 + -436 * per);
					
					voiceScene.alpha = 1 - per;
					voiceScene.width = (int)(784 + -212 * per);
					voiceScene.height = (int)(1324 + -308 * per);

					voiceEffectTitle.transform.localPosition = new Vector3(voiceEffectTitle.transform.localPosition.x, -655 + -388 * per, voiceEffectTitle.transform.localPosition.z);
					voiceEffectLabel.transform.localPosition = new Vector3(voiceEffectLabel.transform.localPosition.x, -795 + -398 * per, voiceEffectLabel.transform.localPosition.z);
					
					motionTitle.transform.localPosition = new Vector3(motionTitle.transform.localPosition.x, 1240 + -500 * per, motionTitle.transform.localPosition.z);
					motionLabel.transform.localPosition = new Vector3(motionLabel.transform.localPosition.x, 1090 + -500 * per, motionLabel.transform.localPosition.z);
					for(int i=0; i<=6; i++)
						effectSprite[i].alpha = 1 - per;	
					yield return null;
				}
				SetSprite(dot[2], dot[3]);
				
				SetPrevPosition();
				
				// Leaving Share backward clears what the Share page shows, so the next forward
				// drag from Motion fades it in from nothing.
				shareScene.alpha = 0;
				shareTitle.GetComponent<UISprite>().alpha = 0;
				shareLabel.GetComponent<UILabel>().alpha = 0;
				startButton.GetComponent<UISprite>().alpha = 0;
				for(int i=0; i<=7; i++) {
					transShare[i].GetComponent<UISprite>().alpha = 0;
					// Puts the icons at (0, -720), the per 0 point of the grid formula.
					transShare[i].transform.localPosition = new Vector3(0, -720, transShare[i].transform.localPosition.z);
				}
				introState = IntroState.VoiceEffect;
				isPrev = false;
			}
			break;
		case IntroState.Share :
			// 공유한다->NULL
			// A drag that went right first turned the start button off; it stays on this page.
			if(!isPrev) { startButton.GetComponent<BoxCollider>().enabled = true; }
			// 공유한다->움직인다
			else {
				bool isDone = false;
				while(isDone == false) {
					if(per > 0f) per -= 0.07f;
					if(per <= 0f) {
						per = 0f;
						isDone = true;
					}
					
					shareTitle.GetComponent<UISprite>().alpha = per;
					shareLabel.GetComponent<UILabel>().alpha = per;
					
					motionTitle.GetComponent<UISprite>().alpha = 1 - per;
					motionLabel.GetComponent<UILabel>().alpha = 1 - per;
					
					motionTitle.localPosition = new Vector3(-500 * per, motionTitle.localPosition.y, motionTitle.localPosition.z);
					motionLabel.localPosition = new Vector3(500 * per, motionLabel.localPosition.y, motionLabel.localPosition.z);
					
					motionStartScene.alpha = 1 - per;
					motionStartScene.width = (int)(572 + 212 * per);
					motionStartScene.height = (int)(1016 + 308 * per);
					device.transform.localPosition = new Vector3(device.transform.localPosition.x, -180 + -847 * per, device.transform.localPosition.z);
					
					device.GetComponent<UISprite>().width = (int)(672 + 250 * per);
					device.GetComponent<UISprite>().height = (int)(1320 + 480 * per);
					
					startButton.GetComponent<UISprite>().alpha = per;
					startButton.GetComponent<UISprite>().width = (int)(0 + 376 * per);
					startButton.GetComponent<UISprite>().height = (int)(0 + 390 * per);
					
					shareScene.alpha = per;
					shareScene.width = (int)(572 + 212 * per);
					shareScene.height = (int)(1016 + 308 * per);
					
					int countX = 0;
					for(int i=0; i<=7; i++) {
						transShare[i].GetComponent<UISprite>().alpha = per;
						transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 1010 * per, transShare[i].transform.localPosition.z);
						if(i >= 4) {
							if(i==4) countX = 0;
							transShare[i].transform.localPosition = new Vector3(0 + (-335 + countX) * per, -720 + 775 * per, transShare[i].transform.localPosition.z);
						}
						countX += 220;
					}

					yield return null;
				}
				SetSprite(dot[3], dot[4]);
				
				SetPrevPosition();
				
				introState = IntroState.Motion;
				isPrev = false;
			}
			break;
		}

		// Runs after every branch, including the Share one that stays on its page, so touch input
		// always resumes.
		GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Moves the eight title and label transforms of Character, Talk, VoiceEffect and Motion back
	/// to x 0, keeping y and z. The Share title and label are not touched here. The backward
	/// branches call it because forward slides leave outgoing titles at x -500 and 500.
	/// </summary>
	void SetPrevPosition()
	{
		charTitle.transform.localPosition = new Vector3(0, charTitle.transform.localPosition.y, charTitle.transform.localPosition.z);
		charLabel.transform.localPosition = new Vector3(0, charLabel.transform.localPosition.y, charLabel.transform.localPosition.z);
		talkTitle.transform.localPosition = new Vector3(0, talkTitle.transform.localPosition.y, talkTitle.transform.localPosition.z);
		talkLabel.transform.localPosition = new Vector3(0, talkLabel.transform.localPosition.y, talkLabel.transform.localPosition.z);
		voiceEffectTitle.transform.localPosition = new Vector3(0, voiceEffectTitle.transform.localPosition.y, voiceEffectTitle.transform.localPosition.z);
		voiceEffectLabel.transform.localPosition = new Vector3(0, voiceEffectLabel.transform.localPosition.y, voiceEffectLabel.transform.localPosition.z);
		motionTitle.transform.localPosition = new Vector3(0, motionTitle.transform.localPosition.y, motionTitle.transform.localPosition.z);
		motionLabel.transform.localPosition = new Vector3(0, motionLabel.transform.localPosition.y, motionLabel.transform.localPosition.z);
	}

	/// <summary>
	/// Switches two dots between the active and inactive sprite names from the atlas.
	/// </summary>
	void SetSprite(UISprite _dotact, UISprite _dotdeact)
	{
		_dotact.spriteName = "it_title_navi_p";
		_dotdeact.spriteName = "it_title_navi";
	}

	IntroState GetIntroState()
	{
		return introState;
	}

	/// <summary>
	/// Sets isMainStart first so every touch handler returns from now on, then starts both
	/// coroutines by name. MainLoading is started first and runs up to its first yield at once, so
	/// the loading indicator is set up before MainStart makes its first check.
	/// </summary>
	public void OnMainStart()
	{
		isMainStart = true;

		StartCoroutine("MainLoading");

		StartCoroutine("MainStart");
	}

	IEnumerator MainLoading()
	{
		// The button stays off until MainStart has seen the character load finish.
		startButton.GetComponent<BoxCollider>().enabled = false;

		UiAppManager.GetComponent<CsAppManager>().photoLoading.SetActive(true);
		// Moves CsAppManager's shared photoLoading object under this intro, centred and on layer
		// 9. MainStart later returns it under nameBox's parent on layer 5 and hides it.
		UiAppManager.GetComponent<CsAppManager>().photoLoading.transform.parent = transform;
		UiAppManager.GetComponent<CsAppManager>().photoLoading.transform.localPosition = new Vector3(0, 0, 0);
		UiAppManager.GetComponent<CsAppManager>().photoLoading.layer = 9;
		yield return new WaitForSeconds(0.5f);
	}

	IEnumerator MainStart()
	{
		// Polls every 0.1 seconds until CsAppManager reports the character load done.
		while(!UiAppManager.GetComponent<CsAppManager>().IsCharacterLoadDone()) {
			yield return new WaitForSeconds(0.1f);
			downloadWaitTime += 0.1f;

			// Once more than 10 seconds have gone by, about one hundred polls, the network error
			// is shown on this intro's layer and introNetworkFail is set before StopCoroutine is
			// called with this coroutine's own name.
			if(!UiAppManager.GetComponent<CsAppManager>().IsCharacterLoadDone() && downloadWaitTime > 10f) {
				UiAppManager.GetComponent<CsAppManager>().errorManager.transform.parent = transform;
				UiAppManager.GetComponent<CsAppManager>().errorManager.transform.localPosition = new Vector3(0, 0, 0);
				UiAppManager.GetComponent<CsAppManager>().errorManager.gameObject.layer = 9;
				UiAppManager.GetComponent<CsAppManager>().errorManager.NetWorkError();

				UiAppManager.GetComponent<CsAppManager>().introNetworkFail = true;

				StopCoroutine("MainStart");
			}
		}

		// Runs only after the character load is done.
		UiAppManager.GetComponent<MiEtceteraPush>().StartPush();

		// Plays the legacy Animation clips by name, so each of these objects needs an Animation
		// component holding those clips.
		device.animation.Play("device_Down");
		startButton.parent.animation.Play("startButton_Down");
		indicator.animation.Play("share_UP");
		shareText.animation.Play("share_UP");
		shareList.animation.Play("share_UP");

		startButton.GetComponent<BoxCollider>().enabled = true;

		yield return new WaitForSeconds(0.5f); 

		// Returns the loading indicator to its place under nameBox's parent at z -3603 on layer 5
		// and hides it.
		UiAppManager.GetComponent<CsAppManager>().photoLoading.transform.parent = UiAppManager.GetComponent<CsAppManager>().nameBox.transform.parent;
		UiAppManager.GetComponent<CsAppManager>().photoLoading.transform.localPosition = new Vector3(0, 0, -3603);
		UiAppManager.GetComponent<CsAppManager>().photoLoading.layer = 5;
		UiAppManager.GetComponent<CsAppManager>().photoLoading.SetActive(false);

		UiAppManager.GetComponent<CsAppManager>().FadeOut(transform.GetComponent<UIPanel>(), 0.5f);
		UiAppManager.GetComponent<CsAppManager>().FadeIn(uiMain.GetComponent<UIPanel>(), 0.5f);

		// Waits frame by frame until this panel's alpha reaches 0 from the fade started above
		// before handing over.
		while(transform.GetComponent<UIPanel>().alpha > 0)
			yield return null;

		// Hand-off to the main screen: main colliders and its intro-finished step, then the main
		// camera's touch input and the record panel become visible.
		scriptMain.ColliderOn();
		scriptMain.IntroDone();

		mainCamera.enabled = true;
		uiRecord.alpha = 1f;
	}

	void OnDisable()
	{
		// Returns at once when no app manager is set, so the marker file is not written, the
		// unload is not requested and the object is not destroyed.
		if(UiAppManager == null)
			return;


		// Writes an XML document with a single empty IntroDone root element to IntroDone.xml in
		// the persistent data folder, replacing any file already there.
		XmlDocument Xml = new XmlDocument();
		XmlElement xe = Xml.CreateElement("IntroDone");
		Xml.AppendChild(xe);
		Xml.Save(Application.persistentDataPath + "/IntroDone.xml");

		// scriptMain runs UnloadIntro with this object as its argument, on scriptMain's own
		// coroutine runner.
		scriptMain.StartCoroutine("UnloadIntro", gameObject);

		Destroy (gameObject);
	}
}

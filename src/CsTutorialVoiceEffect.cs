/*
 * Runs the voice-effect step of the tutorial under a parent CsTutorialManager. Play and Stop start
 * a fade only while the state is voiceEffect. FadeIn locks the effect buttons and next/prev, moves
 * the 'deactEffect' group under the 'none' button and fades in the hint while graying next/prev.
 * It then starts a looping cross-fade over the group and unlocks the effect buttons after
 * delayTime. FadeOut reverses this, sets voiceEffect_next, may show the 'record again' and 'next'
 * cues, and re-enables next/prev after delayTime.
 */
using UnityEngine;
using System.Collections;

public class CsTutorialVoiceEffect : MonoBehaviour {

	private CsTutorialManager	tutotialManager;
	private CsPressBtn			nextBtnScript;

	public UISprite				nextBtn;
	public UISprite				prevBtn;

	private UISprite			againText;
	private UISprite			nextText;

	private UISprite			nextDim;
	private UISprite			nextGlow;

	private UISprite			voiceText;

	private UISprite[]			deactBtns;
	/// <summary>
	/// Number of sprites under 'deactEffect', fixed in Awake; the fade loops and the slide index
	/// run over deactBtns up to this count.
	/// </summary>
	private int					btnSize;

	private Transform			btns;

	private Transform			EffectGrid;
	public Transform			noneBTn;

	/// <summary>
	/// Full sizes of the dim and glow sprites, taken in Awake. Update scales from these rather than
	/// from the current size, so the scaling never compounds.
	/// </summary>
	private int					spriteWidthDim;
	private int					spriteHeightDim;
	private int					spriteWidthGlow;
	private int					spriteHeightGlow;



	void Awake () {
		// All later lookups go through this manager's app manager, so this object must sit
		// directly under the CsTutorialManager.
		tutotialManager 			= transform.parent.GetComponent<CsTutorialManager>();
		nextBtn 					= (tutotialManager.GetAppManager().FindFromChid(tutotialManager.GetAppManager().btnManager.transform, "btn_next")).GetComponent<UISprite>();
		prevBtn						= (tutotialManager.GetAppManager().FindFromChid(tutotialManager.GetAppManager().btnManager.transform, "btn_prev")).GetComponent<UISprite>();
		noneBTn						= tutotialManager.GetAppManager().FindFromChid(tutotialManager.GetAppManager().uiVoiceEffect, "none");

		nextBtnScript				= nextBtn.GetComponent<CsPressBtn>();
		againText = FindSpriteByName("t_recAgain");
		nextText = FindSpriteByName("t_next");
		nextDim = FindSpriteByName("nexDim");
		nextGlow = FindSpriteByName("nextGlow");

		voiceText		= FindSpriteByName ("t_effect");

		btns			= transform.FindChild ("deactEffect");

		spriteWidthDim		= nextDim.width;
		spriteHeightDim		= nextDim.height;
		spriteWidthGlow		= nextGlow.width;
		spriteHeightGlow	= nextGlow.height;
		
		EffectGrid			= noneBTn.parent;

		btnSize = btns.childCount;
		deactBtns = new UISprite[btnSize];

		for(int i = 0; i<btnSize; i++)
		{
			deactBtns[i] = btns.GetChild(i).GetComponent<UISprite>();
		}
	}

	void Update(){
		// GetPer is read each frame as a scale factor; for example, 0.5 on a 100 by 40 dim sprite
		// gives 50 by 20.
		nextDim.width = (int)(spriteWidthDim*nextBtnScript.GetPer());
		nextDim.height = (int)(spriteHeightDim*nextBtnScript.GetPer());

		nextGlow.width = (int)(spriteWidthGlow*nextBtnScript.GetPer());
		nextGlow.height = (int)(spriteHeightGlow*nextBtnScript.GetPer());
	}

	private UISprite FindSpriteByName(string name){
		Transform found = null;
		found = transform.FindChild(name);		
		
		if(found != null)
			return found.GetComponent<UISprite>();
		return null;
	}

	public void Play(){
		PlayTutorial(true);
	}

	public void Stop(){
		PlayTutorial(false);
	}

	private void PlayTutorial(bool activation){
		// During a fade the state is transition, so a second Play or Stop in that time starts
		// nothing.
		if(tutotialManager.GetState() != CsTutorialManager.TutorialState.voiceEffect) return;

		if(activation)
			StartCoroutine("FadeIn");
		else
			StartCoroutine("FadeOut");
	}
	
	IEnumerator FadeIn(){
		tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
		// The effect buttons take no touches during the fade or for delayTime after it.
		LockEffectBtn();

		voiceText.GetComponent<BoxCollider>().enabled = true;
		nextBtn.GetComponent<BoxCollider>().enabled = false;
		prevBtn.GetComponent<BoxCollider>().enabled = false;

		// The group is moved only on the first FadeIn; zeroing its local position puts it on the
		// 'none' button.
		if(btns.parent != noneBTn.transform)
		{
			btns.parent = noneBTn.transform;
			btns.transform.localPosition = new Vector3(0,0,0);

			// Turning each object off and on again re-runs the OnDisable and OnEnable handlers of
			// it and its children after the move.
			noneBTn.gameObject.SetActive(false);
			noneBTn.gameObject.SetActive(true);
			
			btns.gameObject.SetActive(false);
			btns.gameObject.SetActive(true);
		}
		
		float alpha = 0.0f;

		while(alpha < 1.0f){
			alpha += 0.1f;
			if(alpha>1.0f)
				alpha=1.0f;

			// Gray falls as alpha rises: alpha 0 gives white, 0.4 gives 0.8 and 1 gives half gray,
			// dimming next and prev.
			Color color		= new Color(1.0f-(alpha/2.0f),1.0f-(alpha/2.0f),1.0f-(alpha/2.0f));

			voiceText.alpha	= alpha;
			nextBtn.color	= color;
			prevBtn.color	= color;

			for(int i = 0; i<btnSize; i++)
				deactBtns[i].alpha = alpha;
			
			yield return null;
		}

		// The slide starts only once the group is fully visible. Restoring voiceEffect is what
		// lets Stop start FadeOut.
		StartCoroutine("StartSlideBtn");
		tutotialManager.SetState(CsTutorialManager.TutorialState.voiceEffect);
		
		yield return new WaitForSeconds(tutotialManager.delayTime);
		UnlockEffectBtn();
	}
	
	IEnumerator FadeOut(){
		tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
		
		// The slide is stopped by name before fading, so it no longer overwrites the group's
		// alpha.
		StopCoroutine("StartSlideBtn");
		float alpha = 1.0f;

		while(alpha > 0.0f){
			alpha -= 0.1f;
			if(alpha<0.0f)
				alpha=0.0f;

			Color color		= new Color(1.0f-(alpha/2.0f),1.0f-(alpha/2.0f),1.0f-(alpha/2.0f));
			
			voiceText.alpha	= alpha;
			nextBtn.color	= color;
			prevBtn.color	= color;

			for(int i = 0; i<btnSize; i++)
				deactBtns[i].alpha = alpha;

			yield return null;
		}

		voiceText.GetComponent<BoxCollider>().enabled = false;
		tutotialManager.SetState(CsTutorialManager.TutorialState.voiceEffect_next);

		// The next-step cues appear only while the app is in selectEffect.
		if(tutotialManager.GetAppManager().GetState() == CsAppManager.State.selectEffect)
			StartNextStep();
		
		yield return new WaitForSeconds(tutotialManager.delayTime);
		
		nextBtn.GetComponent<BoxCollider>().enabled = true;
		prevBtn.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Cross-fades through the group until stopped by name: each pass fades one sprite out in five
	/// 0.2 steps while the sprite before it fades back in. With three sprites, 0 fades out alone,
	/// then 1 while 0 returns, then 2 while 1 returns. After that 0 fades again while 2 returns,
	/// because firstLoop is now true.
	/// </summary>
	IEnumerator StartSlideBtn(){
		yield return new WaitForSeconds(0.5f);
	
		bool isDone = false;
		bool firstLoop = false;
		int currentBtn = 0;
		float slideDelay = 0.2f;
		while(!isDone)
		{
			float alpha = 1.0f;
			while(alpha > 0.0f){
				alpha -= 0.2f;
				if(alpha<0.0f)
					alpha=0.0f;
				
				deactBtns[currentBtn].alpha = alpha;

				if(currentBtn==0){
					if(firstLoop)
						deactBtns[btnSize-1].alpha = 1.0f - alpha;
				}
				else
					deactBtns[currentBtn-1].alpha = 1.0f - alpha;
				
				yield return null;
			}

			currentBtn++;

			if(currentBtn==btnSize)
			{
				currentBtn = 0;
				firstLoop = true;
			}

			yield return null;
		}
	}

	/// <summary>
	/// 'record again' and 'next' fade in once; the dim and glow sprites pulse without end through
	/// PingPong tweens.
	/// </summary>
	private void StartNextStep(){
		againText.gameObject.SetActive(true);
		nextText.gameObject.SetActive(true);

		nextDim.gameObject.SetActive(true);
		nextGlow.gameObject.SetActive(true);
		
		againText.GetComponent<TweenAlpha>().to = 1.0f;
		againText.GetComponent<TweenAlpha>().from = 0.0f;
		againText.GetComponent<TweenAlpha>().Play ();

		nextText.GetComponent<TweenAlpha>().to = 1.0f;
		nextText.GetComponent<TweenAlpha>().from = 0.0f;
		nextText.GetComponent<TweenAlpha>().Play ();

		nextDim.GetComponent<TweenAlpha>().to = 0.0f;
		nextDim.GetComponent<TweenAlpha>().from = 1.0f;
		nextDim.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
		nextDim.GetComponent<TweenAlpha>().Play ();

		nextGlow.GetComponent<TweenAlpha>().to = 1.0f;
		nextGlow.GetComponent<TweenAlpha>().from = 0.0f;
		nextGlow.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
		nextGlow.GetComponent<TweenAlpha>().Play ();
	}

	/// <summary>
	/// Dim and glow fade out from their current alpha, so a pulse stopped midway doesn't jump. The
	/// state then moves to characterControll_2.
	/// </summary>
	private void StopNextStep(){
		againText.GetComponent<TweenAlpha>().to = 0.0f;
		againText.GetComponent<TweenAlpha>().from = 1.0f;
		againText.GetComponent<TweenAlpha>().Play ();
		
		nextText.GetComponent<TweenAlpha>().to = 0.0f;
		nextText.GetComponent<TweenAlpha>().from = 1.0f;
		nextText.GetComponent<TweenAlpha>().Play ();

		nextDim.GetComponent<TweenAlpha>().to = 0.0f;
		nextDim.GetComponent<TweenAlpha>().from = nextDim.alpha;
		nextDim.GetComponent<TweenAlpha>().style = UITweener.Style.Once;
		nextDim.GetComponent<TweenAlpha>().Play ();

		nextGlow.GetComponent<TweenAlpha>().to = 0.0f;
		nextGlow.GetComponent<TweenAlpha>().from = nextGlow.alpha;
		nextGlow.GetComponent<TweenAlpha>().style = UITweener.Style.Once;
		nextGlow.GetComponent<TweenAlpha>().Play ();
		
		tutotialManager.SetState(CsTutorialManager.TutorialState.characterControll_2);
	}

	/// <summary>
	/// EffectGrid is the parent of the 'none' button, so all its children, 'none' included, are
	/// switched; each one needs a BoxCollider.
	/// </summary>
	private void LockEffectBtn(){
		for(int i=0; i<EffectGrid.childCount; i++)
		{
			EffectGrid.GetChild(i).GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	private void UnlockEffectBtn(){
		for(int i=0; i<EffectGrid.childCount; i++)
		{
			EffectGrid.GetChild(i).GetComponent<BoxCollider>().enabled = true;
		}
	}

	private void OnTouchDown () {
		
	}

	public void Done () {
		// After FadeIn the group sits under the 'none' button rather than under this object, so it
		// is destroyed separately.
		Destroy(btns.gameObject);
		Destroy(gameObject);
	}
}

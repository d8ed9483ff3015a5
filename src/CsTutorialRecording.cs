/*
 * Runs the recording step of a tutorial under a parent CsTutorialManager. A 'saySomething' hint
 * fades in, and after three seconds it fades out while a 't_finish' sprite fades in. Each fade
 * moves alpha by 0.1 per frame, so it takes about ten frames. The manager's state gates the steps:
 * a fade starts only while the state is recording, and each fade first sets it to transition.
 * FadeIn sets the state back to recording when it ends. Done destroys the object, and pausing the
 * app stops all fades and hides both sprites.
 */
using UnityEngine;
using System.Collections;

public class CsTutorialRecording : MonoBehaviour {

	private CsTutorialManager	tutotialManager;

	private UISprite			saySomrthing;
	private UISprite			finish;

	// Use this for initialization
	void Awake () {
		tutotialManager = transform.parent.GetComponent<CsTutorialManager>();

		saySomrthing	= FindSpriteByName ("saySomething");
		finish			= FindSpriteByName ("t_finish");
	}

	private UISprite FindSpriteByName(string name){
		Transform found = null;
		found = transform.FindChild(name);		
		
		if(found != null)
			return found.GetComponent<UISprite>();
		return null;
	}

	public void Play(){
		// Starting the coroutine by name picks the parameterless iterator below, so the timed
		// in-and-out sequence runs, not the bool overload.
		StartCoroutine("PlayTutorial");
	}

	public void Stop(){
		PlayTutorial(false);
	}

	IEnumerator PlayTutorial()
	{
		// The fade-out at three seconds happens only if the state is back at recording by then;
		// FadeIn restores it after about ten frames.
		PlayTutorial(true); yield return new WaitForSeconds(3.0f); PlayTutorial(false);
	}

	private void PlayTutorial(bool activation){
		if(tutotialManager.GetState() != CsTutorialManager.TutorialState.recording) return;

		if(activation)
			StartCoroutine("FadeIn");
		else
			StartCoroutine("FadeOut");
	}
	
	IEnumerator FadeIn(){
		tutotialManager.SetState(CsTutorialManager.TutorialState.transition);

		saySomrthing.GetComponent<BoxCollider>().enabled = true;
		saySomrthing.animation.Play();
		
		float alpha = 0.0f;

		while(alpha < 1.0f){
			alpha += 0.1f;
			// The clamp keeps alpha at exactly 1 even when repeated 0.1 steps overshoot it.
			if(alpha>1.0f)
				alpha=1.0f;
			
			saySomrthing.alpha = alpha;
			yield return null;
		}

		tutotialManager.SetState(CsTutorialManager.TutorialState.recording);
	}

	
	IEnumerator FadeOut(){
		tutotialManager.SetState(CsTutorialManager.TutorialState.transition);
		// FadeOut leaves the state at transition, so later Play or Stop calls do nothing until the
		// state changes again.
		StartNextStep();

		float alpha = 1.0f;

		while(alpha > 0.0f){
			alpha -= 0.1f;
			if(alpha<0.0f)
				alpha=0.0f;
			
			saySomrthing.alpha = alpha;
			yield return null;
		}

		saySomrthing.GetComponent<BoxCollider>().enabled = false;
	}

	IEnumerator FadeInFinish(){
		float alpha = 0.0f;
		
		while(alpha < 1.0f){
			alpha += 0.1f;
			if(alpha>1.0f)
				alpha=1.0f;
			
			finish.alpha = alpha;
			yield return null;
		}
	}
	
	
	IEnumerator FadeOutFinish(){
		float alpha = 1.0f;
		
		while(alpha > 0.0f){
			alpha -= 0.1f;
			if(alpha<0.0f)
				alpha=0.0f;
			
			finish.alpha = alpha;
			yield return null;
		}
	}

	
	private void StartNextStep(){
		StartCoroutine("FadeInFinish");
	}

	
	private void StopNextStep(){
		StopCoroutine("FadeInFinish");
		StartCoroutine("FadeOutFinish");
	}

	private void OnTouchDown () {
		
	}

	public void Done () {
		Destroy(gameObject);
	}

	void OnApplicationPause(bool _state)
	{
		if(!_state) return;
		
		StopAllCoroutines();
		// A fade stopped here would leave the state at transition; back at recording, the next
		// recording plays the hints again.
		if(saySomrthing.GetComponent<BoxCollider>().enabled && tutotialManager.GetState() == CsTutorialManager.TutorialState.transition)
			tutotialManager.SetState(CsTutorialManager.TutorialState.recording);
		saySomrthing.GetComponent<BoxCollider>().enabled = false;
		saySomrthing.alpha = 0.0f;
		finish.alpha = 0.0f;
	}
}

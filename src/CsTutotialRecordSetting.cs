/*
 * Fades the 't_record' sprite of a child of a CsTutorialManager in or out, by 0.1 alpha per frame
 * over about ten frames. This happens only when Play or Stop is called while the manager state is
 * recordSetting. Unlike the other tutorial steps it never changes that state itself, and Done
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

public class CsTutotialRecordSetting : MonoBehaviour {

	private CsTutorialManager	tutotialManager;
	private UISprite			recordText;

	// Use this for initialization
	void Awake () {
		tutotialManager = transform.parent.GetComponent<CsTutorialManager>();
		
		recordText	= FindSpriteByName ("t_record");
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
		// In any other state Play and Stop do nothing, so a fade can't start outside this step.
		if(tutotialManager.GetState() != CsTutorialManager.TutorialState.recordSetting) return;
		
		if(activation)
			StartCoroutine("FadeIn");
		else
			StartCoroutine("FadeOut");
	}
	
	IEnumerator FadeIn(){		
		float alpha = 0.0f;
		
		while(alpha < 1.0f){
			alpha += 0.1f;
			// The clamp keeps alpha at exactly 1 when the 0.1 steps overshoot it.
			if(alpha>1.0f)
				alpha=1.0f;
			
			recordText.alpha = alpha;
			yield return null;
		}
	}
	
	IEnumerator FadeOut(){
		float alpha = 1.0f;
		
		while(alpha > 0.0f){
			alpha -= 0.1f;
			if(alpha<0.0f)
				alpha=0.0f;

			recordText.alpha = alpha;
			yield return null;
		}
	}

	public void Done () {
		Destroy(gameObject);
	}
}

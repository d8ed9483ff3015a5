/*
 * Plays timed sound cues in three groups, start, end and say, and fades one background track
 * within them. Awake builds one AudioSource per clip under a separate container; StartAudioPlay or
 * SayAudioPlay schedule clips with Invoke at their listed times, and endAudioPlay schedules the
 * end group and fades the background up. The container's name doubles as a volume flag: after
 * AllVolumeDown, BGMDown and BGMUp do nothing until AllVolumeUp restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CsSoundManager : MonoBehaviour {

	GameObject audioContainer;
	public CsAppManager appManager;
	/// <summary>
	/// Clip counts cached in Awake; the play, stop and volume loops use these, so clips added later
	/// get no source.
	/// </summary>
	int startAudioCount, endAudioCount, sayAudioCount;
	int startCount, endCount, sayCount;
	/// <summary>
	/// Index of the background track in both the start and say source lists.
	/// </summary>
	public int bgmIndex;
	public List<AudioClip> startAnimClip = new List<AudioClip>();
	/// <summary>
	/// startAnimTime[i] is one start cue's delay in seconds; it needs at least as many entries as
	/// startAnimClip or scheduling throws.
	/// </summary>
	public List<float> startAnimTime = new List<float>();

	public List<AudioClip> endAnimClip = new List<AudioClip>();
	public List<float> endAnimTime = new List<float>();

	public List<AudioClip> sayAnimClip = new List<AudioClip>();
	public List<float> sayAnimTime = new List<float>();
	List<GameObject> startAudioList = new List<GameObject>();
	List<GameObject> endAudioList = new List<GameObject>();
	List<GameObject> sayAudioList = new List<GameObject>();

	float playbackTime,animTime;

	void Awake(){
		audioContainer = new GameObject ();
		audioContainer.transform.name = "volumeUp";
		startAudioCount = startAnimClip.Count;
		int audioPriority = 0;
		// Priorities run on across start, end, then say sources, so with 2 start and 3 end clips
		// the end sources get 2 to 4; Unity treats 0 as most important.
		for(int i = 0 ; i < startAudioCount ; i++){
			GameObject obj = new GameObject ();
			obj.AddComponent<AudioSource>().clip = startAnimClip[i];
			obj.GetComponent<AudioSource>().priority = audioPriority;
			obj.transform.parent = audioContainer.transform;
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			audioPriority++;
			startAudioList.Add(obj);
		}

		endAudioCount = endAnimClip.Count;
		for(int i = 0 ; i < endAudioCount ; i++){
			GameObject obj = new GameObject ();
			obj.transform.parent = audioContainer.transform;
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			obj.AddComponent<AudioSource>().clip = endAnimClip[i];
			obj.GetComponent<AudioSource>().priority = audioPriority;
			audioPriority++;
			endAudioList.Add (obj);
		}

		sayAudioCount = sayAnimClip.Count;
		for(int i = 0 ; i < sayAudioCount ; i++){
			GameObject obj = new GameObject ();
			obj.AddComponent<AudioSource>().clip = sayAnimClip[i];
			obj.GetComponent<AudioSource>().priority = audioPriority;
			obj.transform.parent = audioContainer.transform;
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			audioPriority++;
			sayAudioList.Add (obj);
		}
	}
	/// <summary>
	/// Each firing plays the next source in list order, not a particular clip, so clip i sounds at
	/// startAnimTime[i] only when the times ascend.
	/// </summary>
	void StartAudioInvoke(){
		if (startAudioList.Count == 0) {
			return;
		}
		if (!startAudioList[startCount]) {
			return;
		}

		startAudioList[startCount].audio.Play();

		startCount++;
	}
	void EndAudioInvoke(){
		if(endAudioList.Count == 0){
			return;
		}
		if(!endAudioList[endCount]){
			return;
		}
		endAudioList[endCount].audio.Play ();
		endCount++;
	}
	void SayAudioInvoke(){
		sayAudioList[sayCount].audio.Play();
		sayCount++;
	}
	public void StartAudioPlay(){
		if (sayAnimClip.Count != 0) {
			SayAudioPlay();
			return;
		}
		if(GetComponent<Animator>().runtimeAnimatorController!=null){
			appManager = transform.root.GetComponent<CsAppManager>();
			AnimatorStateInfo currentState = this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
			animTime = currentState.length;
			// Converts the state length to animation frames and back: for length 2.5 and animFrame 30,
			// 0.5*30 = 15 plus 2*30 = 60 gives 75 frames, times 1/30 = 2.5 seconds.
			int intAnimTime = (int)animTime;
			animTime = animTime - intAnimTime;
			animTime /= (1/appManager.animFrame);
			animTime += intAnimTime*appManager.animFrame;
			animTime *=  (1/appManager.animFrame);
		}
		// With a background track for the saved character, the first start source is set to loop.
		if(appManager.GetContiManager().IsBgmIndex(appManager.GetContiManager().saveCharIndex) == true && gameObject.name != "dummtAnimator"){
			startAudioList[0].audio.loop = true;
		}
		// Pending cues and fades are cleared first, so a repeated call restarts the sequence
		// instead of stacking a second one.
		startCount = 0;
		StopCoroutine ("BGMDownUp");
		StopCoroutine ("BGMDownMix");
		CancelInvoke ("BGMDown");
		AllAudioStop ();
		for(int i = 0; i < startAudioCount ; i++){
			Invoke("StartAudioInvoke", startAnimTime[i]);
		}
		// The fade-down is queued 0.6 seconds before the state ends; for a 2.5 second state it
		// starts at 1.9 seconds.
		Invoke ("BGMDown", (animTime -0.6f) );
	}
	public void SayAudioPlay(){
		appManager = transform.root.GetComponent<CsAppManager>();
		// Say clips are only scheduled when the state before the current one was main.
		if(appManager.GetSavedState() == CsAppManager.State.main)
		{
			sayCount = 0;
			StopCoroutine ("BGMDownUp");
			StopCoroutine ("BGMDownMix");
			CancelInvoke ("BGMDown");
			AllAudioStop ();
			for(int i = 0 ; i < sayAudioCount ; i++){
				Invoke ("SayAudioInvoke", sayAnimTime[i]);
			}
		}
	}
	/// <summary>
	/// End cues are queued without cancelling current sounds or cues, and the background fade-up
	/// starts at once.
	/// </summary>
	public void endAudioPlay(){
		appManager = transform.root.GetComponent<CsAppManager>();
		AnimatorStateInfo currentState = this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		animTime = currentState.length;
		int intAnimTime = (int)animTime;
		animTime = animTime - intAnimTime;
		animTime /= (1/appManager.animFrame);
		animTime += intAnimTime*appManager.animFrame;
		animTime *=  (1/appManager.animFrame);
		
		endCount = 0;
		for(int i = 0; i < endAudioCount ; i++){
			Invoke("EndAudioInvoke", endAnimTime[i]);
		}
		
		BGMUp ();
	}
	public void StartAudioStop(){
		CancelInvoke("StartAudioInvoke");
		for(int i = 0 ; i < startAudioCount ; i++){
			if(startAudioList[i].audio.isPlaying){
				startAudioList[i].audio.Stop ();
			}
		}
	}
	public void endAudioStop(){
		CancelInvoke("EndAudioInvoke");
		for(int i = 0 ; i < endAudioCount ; i++){
			if(endAudioList[i].audio.isPlaying){
				endAudioList[i].audio.Stop ();
			}
		}
	}
	public void SayAudioStop(){
		CancelInvoke("SayAudioInvoke");
		for(int i = 0 ; i < sayAudioCount ; i++){
			if(sayAudioList[i].audio.isPlaying){
				sayAudioList[i].audio.Stop ();
			}
		}
	}
	/// <summary>
	/// The created audio sources go with this component, so a disabled and re-enabled object
	/// still has them.
	/// </summary>
	void OnDestroy()
	{
		DestroyAudio();
	}
	
	public void DestroyAudio()
	{
		// DestroyImmediate also removes each AudioSource child, so the lists then hold destroyed
		// objects.
		DestroyImmediate(audioContainer);
	}

	/// <summary>
	/// Both lists are indexed with bgmIndex, so each non-empty list needs more than bgmIndex
	/// sources.
	/// </summary>
	public void SetBGMVolume(float _vol){
		if (startAudioList.Count != 0) {
			startAudioList[bgmIndex].audio.volume = _vol;
		}
		if (sayAudioList.Count != 0) {
			sayAudioList[bgmIndex].audio.volume = _vol;
		}
	}
	/// <summary>
	/// Runs only while the app's BGM flag is on and AllVolumeDown has not renamed the container.
	/// </summary>
	public void BGMDown(){
		StopCoroutine ("BGMDownUp");
		if (transform.root.GetComponent<CsAppManager> ().BGM.isBgm == true && audioContainer.transform.name == "volumeUp") {
			StartCoroutine ("BGMDownMix");
		}
	}
	public void BGMUp(){
		StopCoroutine ("BGMDownMix");
		if (transform.root.GetComponent<CsAppManager> ().BGM.isBgm == true && audioContainer.transform.name == "volumeUp") {
			StartCoroutine ("BGMDownUp");
		}
	}
	/// <summary>
	/// Lowers from 1 by 0.05 per frame while above 0.1, ending near 0.15 after about 18 frames;
	/// BGMDownUp mirrors it, rising from 0.1 to near 0.95.
	/// </summary>
	IEnumerator BGMDownMix(){
		float _vol = 1;
		float _volChangeValue = 0.05f;
		while (_vol > 0.1f) {
			SetBGMVolume(_vol);
			_vol -= _volChangeValue;
			yield return null;
		}
	}
	public void CancelBGM()
	{
		StopCoroutine ("BGMDownUp");
		StopCoroutine ("BGMDownMix");
	}
	IEnumerator BGMDownUp(){
		float _vol = 0.1f;
		float _volChangeValue = 0.05f;
		while (_vol < 1) {
			SetBGMVolume(_vol);
			_vol += _volChangeValue;
			yield return null;
		}
	}

	/// <summary>
	/// Stops all fades and sets every source to 1, skipping the background source when the saved
	/// character has one so its level is kept; AllVolumeDown does the same at 0.
	/// </summary>
	public void AllVolumeUp(){
		CsContiManager contiManager = transform.root.GetComponent<CsAppManager>().GetContiManager();
		StopAllCoroutines();
		audioContainer.transform.name = "volumeUp";
		for(int i = 0 ; i < startAudioCount ; i++){
			if(contiManager.IsBgmIndex(contiManager.saveCharIndex) == true && i == bgmIndex)
			{
				continue;
			}
			startAudioList[i].audio.volume = 1;
		}
		for(int i = 0 ; i < endAudioCount ; i++){
			endAudioList[i].audio.volume = 1;
		}
		for(int i = 0; i < sayAudioCount; i++){
			if(contiManager.IsBgmIndex(contiManager.saveCharIndex) == true && i == bgmIndex)
			{
				continue;
			}
			sayAudioList[i].audio.volume = 1;
		}
	}
	public void AllVolumeDown(){
		CsContiManager contiManager = transform.root.GetComponent<CsAppManager>().GetContiManager();
		StopAllCoroutines();
		audioContainer.transform.name = "volumeDown";
		for(int i = 0 ; i < startAudioCount ; i++){
			if(contiManager.IsBgmIndex(contiManager.saveCharIndex) == true && i == bgmIndex)
			{
				continue;
			}
			startAudioList[i].audio.volume = 0;
		}
		for(int i = 0 ; i < endAudioCount ; i++){
			endAudioList[i].audio.volume = 0;
		}
		for(int i = 0; i < sayAudioCount; i++){
			if(contiManager.IsBgmIndex(contiManager.saveCharIndex) == true && i == bgmIndex)
			{
				continue;
			}
			sayAudioList[i].audio.volume = 0;
		}
	}
	
	/// <summary>
	/// Pending cues in all groups are cancelled before stopping, so no queued Invoke restarts sound
	/// afterwards.
	/// </summary>
	public void AllAudioStop()
	{
		CancelInvoke("StartAudioInvoke");
		CancelInvoke ("EndAudioInvoke");
		CancelInvoke ("SayAudioInvoke");
		
		for(int i = 0 ; i < startAudioCount ; ++i)
		{
			startAudioList[i].audio.Stop();
		}
		for(int i = 0 ; i < endAudioCount ; ++i)
		{
			endAudioList[i].audio.Stop();
		}
		for(int i = 0 ; i < sayAudioCount ; ++i)
		{
			sayAudioList[i].audio.Stop();
		}
	}

	/// <summary>
	/// Must be run with StartCoroutine; lowers the first start source by 0.02 per frame, 50 frames
	/// from full volume, clamping at 0.
	/// </summary>
	public IEnumerator EndBGM()
	{
		while(startAudioList[0] != null && startAudioList[0].audio.volume > 0)
		{
			startAudioList[0].audio.volume -= 0.02f;
			if(startAudioList[0].audio.volume <= 0)
			{
				startAudioList[0].audio.volume = 0;
			}
			yield return null;
		}
	}
}

/*
 * Switches a face's two eye animators to one of three animation libraries and plays the matching
 * eye clip. Awake finds the eyes, and the three public methods choose the start, talk or end
 * library.
 */
using UnityEngine;

public class CsExtraFacial : MonoBehaviour {
	tk2dSpriteAnimator leftEye;
	tk2dSpriteAnimator rightEye;

	public tk2dSpriteAnimation startFace;
	public tk2dSpriteAnimation talkFace;
	public tk2dSpriteAnimation endFace;
	// Use this for initialization
	void Awake () {
		// If a child named leftEye or rightEye is missing, FindChild returns null and this line
		// throws.
		leftEye = transform.FindChild("leftEye").GetComponent<tk2dSpriteAnimator>();
		rightEye = transform.FindChild("rightEye").GetComponent<tk2dSpriteAnimator>();
	}
	
	public void ExtraStartFace()
	{
		ChangeExtraFace(startFace);
	}
	public void ExtraTalkFace()
	{
		ChangeExtraFace(talkFace);
	}
	public void ExtraEndFace()
	{
		ChangeExtraFace(endFace);
	}
	void ChangeExtraFace(tk2dSpriteAnimation facialAnim)
	{
		if (leftEye != null)
		{
			leftEye.Library = facialAnim; 
			// The library is assigned even when it has no clip named leftEye, and in that case
			// nothing is played.
			if (leftEye.Library.GetClipByName("leftEye") != null)
				leftEye.Play(leftEye.Library.GetClipByName("leftEye"));
		}
		if (rightEye != null)
		{
			rightEye.Library = facialAnim;
			if (rightEye.Library.GetClipByName("rightEye") != null)
				rightEye.Play(rightEye.Library.GetClipByName("rightEye"));
		}
	}
}

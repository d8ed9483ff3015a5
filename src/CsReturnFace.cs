/*
 * Holds four tk2d sprite animators for face, eyes and mouth, set in the Inspector, and returns
 * each through its own getter.
 */
using UnityEngine;

public class CsReturnFace : MonoBehaviour{
	[SerializeField] 
	public tk2dSpriteAnimator face, leftEye, rightEye, mouth;
	public tk2dSpriteAnimator ReturnLEye()
	{
		return leftEye;
	}
	public tk2dSpriteAnimator ReturnREye()
	{
		return rightEye;
	}
	public tk2dSpriteAnimator ReturnMouth()
	{
		return mouth;
	}
	public tk2dSpriteAnimator ReturnFace()
	{
		return face;
	}
}

/*
 * Passes the assigned controller to the root CsAppManager's StartPhotoAnim, skipping when unset.
 */
using UnityEngine;

public class CsPhotoAnim : MonoBehaviour {
	
	public RuntimeAnimatorController photoAnim;
	
	public void StartPhotoAnim()
	{
		if(photoAnim != null){
			transform.root.GetComponent<CsAppManager>().StartPhotoAnim(photoAnim);
		}
	}
}

/*
 * Reports a finished screen recording to the root CsAppManager unless no conti manager exists,
 * this object is the conti manager at a nonzero index, or it is named dummtAnimator.
 */
using UnityEngine;

public class CsScreenRecoringDone : MonoBehaviour {
	
	private CsContiManager contiManager;
	
	public void ScreenRecordindStop(){
		
		if(transform.root.GetComponent<CsAppManager>().GetContiManager() == null){
			return;
		}
		
		contiManager = transform.root.GetComponent<CsAppManager>().GetContiManager();
		
		if(transform == contiManager.transform && contiManager.index != 0){
			return;
		}
		
		if(gameObject.name != "dummtAnimator"){
			transform.root.GetComponent<CsAppManager>().ScreenRecordingDone();
		}
	}
}

/*
 * Handles touches on the compose button in the recordSetting state and tracks when its animator
 * clip ends. A touch or ActiveCollider waits 0.05 seconds so the new animation is current. It then
 * reads that animation's length and schedules EndAnim, which shows playNoCollider again and sets
 * readyListen.
 */
using UnityEngine;

public class CsPlayNo : MonoBehaviour
{
	public CsAnimatorManager animatorManager;
    GameObject playNoCollider;
	
	CsAppManager appManager;
	private float animTime;
	public bool waitAnim;		// 작곡 버튼이 작동 중일 때
	bool readyListen;			// 다 끝난 작곡 듣기 버튼
	
	void Start()
	{
		appManager = transform.root.GetComponent<CsAppManager>();
        playNoCollider = transform.FindChild("playNoCollider").gameObject;
	}
	
	void OnTouchDown()
	{
		if(appManager.GetSavedState() != CsAppManager.State.recordSetting)
        {
            return;
        }
		
        animatorManager.ChangeAnim(8);
        
		playNoCollider.SetActive(false);
		
        Invoke("calAnimTime",0.05f);
	}
	
	void calAnimTime()
	{
		animTime = animatorManager.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
		// The steps scale the fractional and whole seconds by animFrame and back again, so the
		// result equals the clip length. With a float animFrame of 30 and a length of 2.5, they
		// give 15, then 75, then 2.5.
		int temp = (int)animTime;
		animTime -= temp;
		animTime /= (1/appManager.animFrame);
		animTime += temp*appManager.animFrame;
		animTime *= (1/appManager.animFrame);
	    Invoke("EndAnim",animTime);
	}
	
	public void DelayTime()
	{
		animTime = animatorManager.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
		int temp = (int)animTime;
		animTime -= temp;
		animTime /= (1/appManager.animFrame);
		animTime += temp*appManager.animFrame;
		animTime *= (1/appManager.animFrame);
	}
	
	public void ActiveCollider()
	{
		// ReadyListen stays false until the newly scheduled EndAnim runs.
		readyListen = false;
		
		Invoke("calAnimTime",0.05f);
	}
	
	void EndAnim()
	{
		// If the saved state has moved on, the collider and readyListen are left unchanged.
		if(appManager.GetSavedState() != CsAppManager.State.recordSetting)
        {
            return;
        }
		waitAnim = false;
		playNoCollider.SetActive(true);
        
		if(!readyListen)
		{
			readyListen = true;
		}
	}
	
	void SetAnimatorManager()
	{
		animatorManager = appManager.GetAnimatorManager();
	}

	public bool ReadyListen()
	{
		return readyListen;
	}
	
	public float GetAnimTime()
	{
		return animTime;
	}

}

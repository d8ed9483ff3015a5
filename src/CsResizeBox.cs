/*
 * Drives the selection box drawn over the chosen character, which it finds through the conti
 * manager's saveChar and saveCharIndex. Enabling hides the controller and runs Setting a moment
 * later; Setting picks the object to edit, records its local transform, places and sizes the box
 * and sets up the child CsResizeBtn. Dragging the box moves either that object or, when
 * saveCharIndex is not 0, the character's camera target. CsResizeBtn calls ResizeBox, RotateTarget
 * and the dummy attach and detach methods around its own drag. Disabling returns the edited object
 * to the transform recorded in Setting.
 */
using UnityEngine;

public class CsResizeBox : MonoBehaviour {
	
	public CsTouchCustomBG bgBack;
	public CsControlCustomBG bg;
	public CsAnimationSelect animationManager;
	
	public Transform dummyBon;
	public GameObject dummy;

	public GameObject Target = null;
	CsBorderControl targetBorder;

	Vector3 savedPos;
	Vector3 savedVector;
	
	Vector3 targetPos;
	Vector3 targetSize;
	Vector3 targetAngle;

	public CsAppManager appManager;

	public CsResizeBtn resizeBtn;
	Vector2 savedBoxColl;
	Vector3 savedBoxPos;

	public int replayCount = 0;

	public int boxW, boxH;

	public float dist;
	
	public float per = 1f;
	public bool isAttachBg = false;
	
	public bool isPress = false;
	public bool isActive = false;
	
	void Awake()
	{
		// The first child must carry CsResizeBtn.
		resizeBtn = transform.GetChild(0).GetComponent<CsResizeBtn>();
		isAttachBg = false;
		isActive = false;
		isPress = false;
		replayCount = 0;
	}


	void OnEnable() {
		appManager.InvisibleController();
		Invoke("Setting", 0.03f);
	}

	void Setting() {
		per = 1f;

		// Index 0 edits the dummy object directly; other indexes edit the pivot from the
		// character's CsResizeController.
		if(appManager.GetContiManager().saveCharIndex == 0) {
			Target = dummy;
		} else {
			Target = appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().pivot;
		} 
		
		// Captured once per enable. TargetReset and ResizeTarget both work from these values, so
		// the scale is always targetSize times the current factor and never compounds.
		targetAngle = Target.transform.localEulerAngles;
		targetSize = Target.transform.localScale;
		targetPos = Target.transform.localPosition;
		
		targetBorder = appManager.GetContiManager().saveChar.GetComponent<CsBorderControl>();
		
		if(appManager.GetContiManager().saveCharIndex == 0) {
			transform.localPosition = new Vector3(Target.transform.localPosition.x, Target.transform.localPosition.y, Target.transform.localPosition.z);
		} else {
			if(dummyTarget == null) {
				dummyTarget = new GameObject().transform;
			}

			camTarget = appManager.GetContiManager().saveChar.transform.FindChild("camera").FindChild("cameraTarget");

			// Base point for MoveTarget, which places the camera target relative to where it stood
			// at setup.
			savedCamTargetPos = camTarget.transform.position;

			Camera cameraA = NGUITools.FindCameraForLayer(Target.layer);
			Camera cameraB = NGUITools.FindCameraForLayer(gameObject.layer);
			
			// Maps the target's position through its camera's viewport into this UI layer's
			// camera, so the box sits over the target on screen.
			savedPos = cameraB.ViewportToWorldPoint(cameraA.WorldToViewportPoint(Target.transform.position));
			
			
			transform.position = savedPos;

			camTarget.parent.FindChild("dummyCam").GetComponent<CsTargetCamera>().PosSet();

			bonBg = appManager.GetContiManager().saveChar.transform.FindChild("bg");
			bonPt = appManager.GetContiManager().saveChar.transform.FindChild("pt");
		}
		
		transform.localScale = new Vector3(1, 1, 1);
		transform.localEulerAngles = new Vector3(0, 0, 0);
		dist = transform.position.y - Target.transform.position.y;

		// The box size comes from the character's controller, truncated to int; ResizeBox later
		// scales from these base values.
		boxW = (int)appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().controllerW;
		boxH = (int)appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().controllerH;

		GetComponent<UISprite>().width = boxW;
		GetComponent<UISprite>().height = boxH;
		
		savedBoxColl = new Vector2(boxW, boxH);
		savedBoxPos = transform.localPosition;
		
		GetComponent<BoxCollider>().size = savedBoxColl;
		
		// Must follow the sprite sizing, since CsResizeBtn.Setting places itself from boxW and
		// boxH.
		resizeBtn.Setting();
		
		appManager.VisibleController();
	
	}
	
	void OnDisable() {
		TargetReset();
		Target = null;
	}
	
	void OnTouchDown(Vector3 point) {
		// bg and pt are reparented first because, for non-zero indexes, OnTouchStay ignores drags
		// until isAttachBg is set. Setting canResize false stops the background handler from
		// acting on the same touches.
		AttachBG();
		
		replayCount = 0;
		
		isPress = true;
		bg.canResize = false;
		bg.touchCharacter = true;
		bgBack.SwitchUICharacter();

		ChangeName();

		appManager.VisibleController();
		
		savedVector = point;
		
		// 터치 이벤트 때문에 크기를 키움
		GetComponent<BoxCollider>().size = new Vector2(3000, 3000);
	}

	void OnTouchStay(Vector3 point) {
		
		if(appManager.GetContiManager().saveCharIndex != 0) {
			if(!isAttachBg)
				return;
		}
		
		if(!isPress)
			return;
		
		// Counts drag frames, and OnTouchExit treats 10 or fewer as a tap. With onlyResize set,
		// frames are still counted but the box does not move.
		replayCount++;

		if(appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().onlyResize)
			return;

		// Moves the box by the touch delta since the last frame; MoveTarget then makes the target
		// follow.
		transform.position = new Vector3(transform.position.x + (point.x - savedVector.x), transform.position.y + (point.y - savedVector.y), transform.position.z);
		
		MoveTarget();
		
		savedVector = point;
	}
	

	/// <summary>
	/// per is relative to the size at setup, not to the last call: per 1.5 on a 200 x 100 box gives
	/// 300 x 150, and the target scale becomes targetSize times 1.5. The collider size is kept in
	/// savedBoxColl so OnTouchExit can restore it after the enlarged drag size.
	/// </summary>
	public void ResizeBox(float _per) {
		per = _per;
		
		GetComponent<UISprite>().width = (int)(boxW * per);
		GetComponent<UISprite>().height = (int)(boxH * per);
		
		savedBoxColl = new Vector2((int)(boxW * per), (int)(boxH * per));
		GetComponent<BoxCollider>().size = savedBoxColl;
		
		ResizeTarget(per);
				
		
		if(appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>() != null) {
			ResizeEffect(per);
		}
	}

	void OnTouchExit(Vector3 point) {
		
		if(!isPress)
			return;

		isPress = false;
		
		DetachBG();
		
		// A short touch while selecting an animation replays the current animation instead of
		// counting as a move.
		if(replayCount <= 10 && appManager.GetState() == CsAppManager.State.selectAnimation)
		{
			animationManager.SetAnimation(animationManager.replayAnim);
			
			if(appManager.GetContiManager().saveCharIndex != 0)
				appManager.InvisibleController();
		}
		
		bg.canResize = true;

		// touchCharacter is cleared 0.01 s later, not at once.
		Invoke("TouchCharacterReset", 0.01f);
		GetComponent<BoxCollider>().size = savedBoxColl;
	}


	
	void TouchCharacterReset() {
		bg.touchCharacter = false;
	}
	
	public void TargetReset() {
		// Returns early when disabled before Setting has chosen a target.
		if(!Target) 
			return;
		
		Target.transform.localScale = targetSize;
		Target.transform.localPosition = targetPos;
		Target.transform.localEulerAngles = targetAngle;
	}
	
	void ResizeTarget(float per) {				
		Target.transform.localScale = targetSize * per;
	}
	
	void ResizeEffect(float per) {
		for(int i=0;i<appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList.Length;i++) {
			if(appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList[i] != null ) {
				appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList[i].newScale = per;
			}			
		}
	}
	

	public void RotateTarget() {
		if(appManager.GetContiManager().saveCharIndex == 0) {
			Target.transform.localRotation = Quaternion.Euler(	new Vector3(Target.transform.localEulerAngles.x, Target.transform.localEulerAngles.y, transform.eulerAngles.z));
		} else {
			// Other indexes rotate the dummy bone. It holds the target only between AttachDummyBon
			// and DetachDummyBon, so the rotation turns the target about its pivot.
			GetDummyBon().localEulerAngles = new Vector3(GetDummyBon().localEulerAngles.x,GetDummyBon().localEulerAngles.y,transform.localEulerAngles.z) ;
		}
	}
	
	void MoveTarget() {
		if(appManager.GetContiManager().saveCharIndex == 0) {
			Camera cameraA = NGUITools.FindCameraForLayer(Target.layer);
			Camera cameraB = NGUITools.FindCameraForLayer(gameObject.layer);
			
			// Maps the box's screen position from the UI camera into the target's camera.
			Vector3 tempPos = cameraA.ViewportToWorldPoint(cameraB.WorldToViewportPoint(gameObject.transform.position));
			Target.transform.position = tempPos;
		} else {

			Camera cameraA = camTarget.parent.FindChild("dummyCam").GetComponent<CsTargetCamera>().GetVectorCam().camera;
			Camera cameraB = NGUITools.FindCameraForLayer(gameObject.layer);
			
			cameraA.gameObject.SetActive(true);

			Vector3 tempPos = cameraA.ViewportToWorldPoint(cameraB.WorldToViewportPoint(gameObject.transform.position));
			// Moves the camera target by the mirror of the box's offset: if the mapped point lies
			// 1 unit right of savedCamTargetPos, camTarget goes 1 unit left of it.
			camTarget.position = new Vector3(savedCamTargetPos.x + (savedCamTargetPos.x - tempPos.x), savedCamTargetPos.y  + (savedCamTargetPos.y - tempPos.y), savedCamTargetPos.z);
		}
	}
	

	public void AttachBG() {
		if(appManager.GetContiManager().saveCharIndex == 0)
			return;
		
		
		bonBg.parent = appManager.GetContiManager().saveChar.transform.FindChild("camera").FindChild("dummyCam");
		bonPt.parent = appManager.GetContiManager().saveChar.transform.FindChild("camera").FindChild("dummyCam");
		
		// isAttachBg becomes true only if the reparent took effect, which is checked by reading
		// the parent back.
		if(bonBg.parent == appManager.GetContiManager().saveChar.transform.FindChild("camera").FindChild("dummyCam")) {
			isAttachBg = true;
		}
	}
	
	public void DetachBG() {
		if(appManager.GetContiManager().saveCharIndex == 0)
			return;
		
		isAttachBg = false;
		
		bonBg.parent = appManager.GetContiManager().saveChar.transform;
		bonPt.parent = appManager.GetContiManager().saveChar.transform;
	}
	
	
	/// <summary>
	/// Places the dummy at the target's origin, then moves it up to the target's parent; assigning
	/// Transform.parent keeps world position, so the dummy stays at that origin. Making the target
	/// its child lets rotating the dummy turn the target about that point.
	/// </summary>
	public void AttachDummyBon() {
		if(appManager.GetContiManager().saveCharIndex == 0)
			return;

		if(Target == null)
			return;

		// 계층 분리 - 위치 세팅
		GetDummyBon().parent = Target.transform;
		GetDummyBon().localPosition = Vector3.zero;
		
		// 계층 분리 - 위치 세팅
		GetDummyBon().parent = Target.transform.parent;
		Target.transform.parent = GetDummyBon();
	}

	public void AttachDummyEffect() {

		if(appManager.GetContiManager().saveCharIndex == 0)
			return;
		
		if(appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>() == null)
			return;
		
		for(int i=0;i<appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList.Length;i++) {
			if(appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList[i] != null ) {
				// Effects join the same dummy so they turn with the target.
				appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList[i].transform.parent = GetDummyBon();
			}
		}
	}
	
	
	public void DetachDummyBon() {
		if(appManager.GetContiManager().saveCharIndex == 0)
			return;

		// 계층 복구
		if(GetDummyBon() != null && Target != null && Target.transform.parent == GetDummyBon()) {		
			Target.transform.parent = GetDummyBon().parent;
		}
	}
	
	public void DetachDummyEffect() {
		
		if(appManager.GetContiManager().saveCharIndex == 0)
			return;
		
		if(appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>() == null)
			return;


		for(int i=0;i<appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList.Length;i++) {
			if(appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList[i] != null ) {
				appManager.GetContiManager().saveChar.GetComponent<CsEffectManager>().effectList[i].transform.parent = GetDummyBon().parent;
			}
		}
	}
	
	/// <summary>
	/// Created on first use if none is assigned, so the attach, detach and rotate calls never get
	/// null.
	/// </summary>
	Transform GetDummyBon() {
		if(dummyBon == null) {
			dummyBon = new GameObject().transform;
		}
		return dummyBon;
	}
	

	Transform camTarget;
	Transform dummyTarget;
	Vector3 savedCamTargetPos;

	Transform bonBg;
	Transform bonPt;

	public void ChangeName() {
		
		// Does nothing until Setting has found a camera target, which happens only for non-zero
		// indexes.
		if(camTarget != null && camTarget.parent.FindChild("dummyCam") != null) {
			camTarget.parent.FindChild("dummyCam").GetComponent<CsTargetCamera>().ChangeName();
		}
	}

}

/*
 * Acts as the corner handle of its parent, the resize box. Setting places it 14 units inside the
 * box's top-right corner and stores its world distance to the box centre as the scale-1 reference.
 * While pressed, it rotates the box, and through CsResizeBox the target, by the change in the
 * touch's angle about the box centre, snapping near right angles. It also scales them by the
 * touch's current distance divided by that reference.
 */
using UnityEngine;

public class CsResizeBtn : MonoBehaviour {

	public CsTouchCustomBG bgBack;
	public CsControlCustomBG bg;

	public GameObject Target;
	
	Vector3 savedVector;
	Vector3 savedPos;
	Vector3 savedWorldPos;

	public CsAppManager appManager;
	
	CsResizeBox resizeBox;
	Vector2 savedBoxColl;
	
	public bool isPress = false;
	public UILabel _label;

	void Awake() {
		resizeBox = transform.parent.GetComponent<CsResizeBox>();
		
		// Normal collider size: OnTouchDown swaps in 3000 x 3000 for the drag, and OnTouchExit
		// restores this.
		savedBoxColl = new Vector2(200, 200);
		isPress = false;
	}

	public void Setting() {
		Target = appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().pivot;

		// A 200 x 100 box gives a position of (86, 36).
		transform.localPosition = new Vector3(resizeBox.boxW/2 - 14, resizeBox.boxH/2 - 14, transform.localPosition.z);

		
		savedPos = transform.localPosition;
		savedWorldPos = transform.position;

		GetComponent<BoxCollider>().size = savedBoxColl;		
		distOne = Vector3.Distance(transform.position, transform.parent.position);
	}

	void OnDisable() {
		Target = null;
	}
	
	
	Vector3 moveAngle1;
	Vector3 moveAngle2;
	
	
	float savedAngleZ;
	
	void OnTouchDown(Vector3 point)
	{
		if(isPress)
			return;
		
		
		isPress = true;

		bg.canResize = false;
		bg.touchCharacter = true;
		bgBack.SwitchUICharacter();

		appManager.VisibleController();

		savedVector = point;
		startVector = point;

		savedAngleZ = transform.parent.eulerAngles.z;
		
		// The target goes under the dummy bone before any rotation, so RotateTarget can turn it
		// about its pivot.
		resizeBox.AttachDummyBon();
		resizeBox.AttachDummyEffect();

		// 터치 이벤트 때문에 크기를 키움
		GetComponent<BoxCollider>().size = new Vector2(3000, 3000);
		
		resizeBox.ChangeName();
	}
	
	public float distOne;

	Vector3 startVector;
	void OnTouchStay(Vector3 point)
	{
		if(!isPress)
			return;

		if(!appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().onlyResize) {
			moveAngle1 = new Vector3(0f,0f,-(getAngle(transform.parent.position.x, transform.parent.position.y, point.x, point.y) + 180));
			moveAngle2 = new Vector3(0f,0f,-(getAngle(transform.parent.position.x, transform.parent.position.y, savedVector.x, savedVector.y) + 180));
			
			float moveAngleGap = moveAngle1.z - moveAngle2.z;
			// Unlike the two-finger background gesture, the gap is not doubled: the box turns
			// exactly as far as the finger moves around its centre.
			float myAngle = savedAngleZ + moveAngleGap;

			
			if(Mathf.Abs(myAngle) >= 360f) {
				myAngle %= 360f;
			}
			// Kept from -90 to 270, so that every right angle, -180 and 360 included, meets a band below.
			if(myAngle < -90f) {
				myAngle += 360f;
			} else if(myAngle >= 270f) {
				myAngle -= 360f;
			}
			
			// Inside a band the sprite turns blue and the baseline is kept; outside every band it
			// turns white and the baseline moves to this touch.
			if(myAngle < 9 && myAngle > 0) {
				myAngle = 0f;		
				transform.parent.GetComponent<UISprite>().color = new Color(0f, 0.48f, 0.67f);
				
			} else if(myAngle < 0 && myAngle > -9) {
				myAngle = 0f;		
				transform.parent.GetComponent<UISprite>().color = new Color(0f, 0.48f, 0.67f);
			} else if(myAngle < 99 && myAngle > 81) {
				myAngle = 90f;
				transform.parent.GetComponent<UISprite>().color = new Color(0f, 0.48f, 0.67f);
			} else if(myAngle < 189 && myAngle > 171) {
				myAngle = 180f;
				transform.parent.GetComponent<UISprite>().color = new Color(0f, 0.48f, 0.67f);
			} else if(myAngle < 279 && myAngle > 261) {
				myAngle = 270f;
				transform.parent.GetComponent<UISprite>().color = new Color(0f, 0.48f, 0.67f);
			} else if(myAngle < -81 && myAngle > -99) {
				myAngle = -90f;
				transform.parent.GetComponent<UISprite>().color = new Color(0f, 0.48f, 0.67f);
			} else {
				savedVector = point;
				savedAngleZ = myAngle;
				transform.parent.GetComponent<UISprite>().color = new Color(1f,1f,1f);
			}
			
			transform.parent.eulerAngles = new Vector3(0f, 0f, myAngle);
			resizeBox.RotateTarget();	
		}
		// 확대
		float dist = Vector3.Distance(point, transform.parent.position);
		
		// 0.3보다 크거나 2보다 작아진다.
		float per = dist/distOne;
		
		if(per < 0.3f || per > 2f)
			return;
		
		// With onlyResize set, rotation is skipped and any per below minResize is refused as well.
		if(appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().onlyResize && appManager.GetContiManager().saveChar.GetComponent<CsResizeController>().minResize > per)
			return;
		
		transform.localPosition = new Vector3(savedPos.x * per, savedPos.y * per, savedPos.z);
		
		resizeBox.ResizeBox(per);
	}

	void OnTouchExit(Vector3 point)
	{
		if(!isPress)
			return;

		GetComponent<BoxCollider>().size = savedBoxColl;
		
		// Moves the target and effects out to the dummy's parent, undoing OnTouchDown's attach.
		resizeBox.DetachDummyBon();
		resizeBox.DetachDummyEffect();
		transform.parent.GetComponent<UISprite>().color = new Color(1f,1f,1f);

		isPress = false;
		bg.canResize = true;

		Invoke("TouchCharacterReset", 0.01f);
	}
	
	void TouchCharacterReset() {
		bg.touchCharacter = false;
	}

	float getAngle(float x1, float y1, float x2, float y2)
	{
		float dx = x2 - x1;
		float dy = y2 - y1;
		float angleRadian = Mathf.Atan2(dx, dy);
		float angleDegree = angleRadian * (180/Mathf.PI);
		return angleDegree;
	}
	
	
}

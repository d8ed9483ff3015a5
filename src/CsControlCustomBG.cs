/*
 * Lets the user move, rotate and scale a background object by touch, but only while the app state
 * is selectAnimation, controllBG or transition. Two fingers rotate it about z, snapping near right
 * angles, and pinch-scale it. One finger drags it once the public touchBg flag is set. Lifting
 * every finger turns the resize box colliders back on and starts coroutines that spring a
 * too-small scale back and pull the position back within limits. CsResizeBox and CsResizeBtn set
 * canResize false while they are pressed, which stops all of this, and OnEnable sets it back to
 * true.
 */
using UnityEngine;
using System.Collections;

public class CsControlCustomBG : MonoBehaviour {

	public BoxCollider resizeBox;
	public BoxCollider resizeBnt;

	UISprite boxSprite;
	UISprite btnSprite;

	/// <summary>
	/// Reference size: ResizeBG limits scale relative to savedWidth, and ScaleReset rebuilds the
	/// scale from the width-to-height ratio.
	/// </summary>
	public float savedWidth = 0f;
	public float savedHeight = 0f;
	float savedAngleZ;
	Vector3 savedVector;
	Vector3 moveAngle1;
	Vector3 moveAngle2;
	/// <summary>
	/// Vector3.zero means no rotation baseline: the first two-finger frame fills it, and any frame
	/// without exactly two touches clears it.
	/// </summary>
	Vector3 savedPoint;

	public CsAppManager appManager;
	public CsTouchInput uiCam;

	int timeSec;

	public Transform prevBtn, nextBtn, bgmBtn, albumBtn, changeBtn;
	public Transform controlPanel;

	void Awake() {
		boxSprite = resizeBox.GetComponent<UISprite>();
		btnSprite = resizeBnt.GetComponent<UISprite>();

		// 비율 조절에 필요한 변수
		savedPoint = Vector3.zero;

		transform.GetComponent<BoxCollider>().enabled = false;
	}

	void OnEnable() {
		canResize = true;
	}
	
	private bool resize = false;

	private bool needReturnPos = false;
	private bool needReturnSize = false;

	private bool firstTouch = false;
	public bool canMove = false;
	public bool touchCharacter = false;
	public bool touchBg = false;
	public bool bgControlUi = false;
	public bool canResize = true;

	public bool changeCharacer = false;

	private bool isSetMultipleTouchEnabled = false;

	void Update() {
		if(appManager.GetState() != CsAppManager.State.selectAnimation &&
		   appManager.GetState() != CsAppManager.State.controllBG &&
		   appManager.GetState() != CsAppManager.State.transition)
			return;

		if (!canResize) {
			return;
		}
		

		// Two fingers cancel any drag in progress, and flag both position and size to be checked
		// once all fingers lift.
		if(Input.touchCount == 2) {
			if(canMove) {
				canMove = false;
				needReturnPos = true;
			}
			if(!needReturnSize) {
				needReturnSize = true;
			}

			Touch touchZero = Input.GetTouch (0);
			Touch touchOne = Input.GetTouch (1);
			
			Vector3 touchOneOriginPos = touchOne.position;

			if(savedPoint == Vector3.zero) {
				savedPoint = touchOneOriginPos;
				savedAngleZ = transform.eulerAngles.z;
			}
						
			// These are the angles of the second touch seen from the first, now and at the
			// baseline. Their difference, doubled, is added to the baseline angle, so turning the
			// fingers 10 degrees turns the object 20.
			moveAngle1 = new Vector3(0f,0f,-(getAngle(touchZero.position.x, touchZero.position.y, touchOneOriginPos.x, touchOneOriginPos.y) + 180));
			moveAngle2 = new Vector3(0f,0f,-(getAngle(touchZero.position.x, touchZero.position.y, savedPoint.x, savedPoint.y) + 180));
			
			float moveAngleGap = moveAngle1.z - moveAngle2.z;
			float myAngle = savedAngleZ + moveAngleGap * 2;
			
			// C# % keeps the sign, so -370 becomes -10 and 725 becomes 5.
			if(Mathf.Abs(myAngle) >= 360f) {
				myAngle %= 360f;
			}
			
			// Within 14 degrees of 0, or 13 of 90, 180, 270 or -90, the angle snaps. The baseline
			// only moves outside these bands, so the angle after leaving a band is measured from
			// the last unsnapped angle.
			if(myAngle < 14 && myAngle > 0) {
				myAngle = 0f;
			} else if(myAngle < 0 && myAngle > -14) {
				myAngle = 0f;
			} else if(myAngle < 103 && myAngle > 77) {
				myAngle = 90f;
			} else if(myAngle < 193 && myAngle > 167) {
				myAngle = 180f;
			} else if(myAngle < 283 && myAngle > 257) {
				myAngle = 270f;
			} else if(myAngle < -77 && myAngle > -103) {
				myAngle = -90f;
			} else {
				savedPoint = touchOneOriginPos;
				savedAngleZ = myAngle;					
			}
					
			transform.eulerAngles = new Vector3(0f, 0f, myAngle);	

			// 크기 조절
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// 두손가락 터치 사이에서의 거리가 줄거나 커진 경우
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			
			// A shrinking finger distance gives a positive per, which shrinks the object. Fingers
			// spreading by 20 pixels in one frame give per -0.1, so the scale is multiplied by
			// 1.1.
			float per = deltaMagnitudeDiff / 200f;


			ResizeBG(per);
		}
		else {
			if(savedPoint != Vector3.zero)
				savedPoint = Vector3.zero;
		}
		
		

		// 하나의 손가락 터치일 경우
		if(Input.touchCount == 1) {
			Touch touchOne = Input.GetTouch(0);
			Vector3 worldPoint = uiCam.camera.ScreenToWorldPoint(touchOne.position);
			
			// A drag starts only on the first one-finger frame after touchBg was set.
			// ResizeCollOff records the start point and turns off the box colliders.
			if(!firstTouch) {				
				if(touchBg) {
					firstTouch = true;
					touchBg = false;

					if(!resize) {
						timeSec = 0;	
					}
				
					canMove = true;
					ResizeCollOff(worldPoint); 		// collider를 끔
				}
			}

			if(!canMove) {
				return;
			}
			
			// Shifts the object by the finger's world movement since the last frame, keeping z
			// unchanged.
			Vector3 dist = savedVector - worldPoint;
			transform.position = new Vector3(transform.position.x - dist.x, transform.position.y - dist.y, transform.position.z);
			savedVector = worldPoint;					
		}
		
		// With no touches, a finished drag flags a position check. CheckPos starts PosReset only
		// once per flag because it clears needReturnPos.
		if(Input.touchCount == 0) {
			
			if(firstTouch) {
				firstTouch = false;
				canMove = false;
				needReturnPos = true;				
			}
			isSetMultipleTouchEnabled = false;
			
			// ResizeCollOn returns early while the conti manager is playing, which leaves resize
			// true, so it is tried again on each untouched frame.
			if(resize) {
				ResizeCollOn();		// collider 켜기
			}
			
			if(needReturnSize) {
				CheckSize();		// sprite 사이즈 체크후 복귀
			}

			CheckPos();				// sprite 위치 체크후 복귀
		}
	}

	// 각도 구하기
	float getAngle(float x1, float y1, float x2, float y2) {
		// Atan2(dx, dy) measures from the +y axis towards +x: a point straight to the right gives
		// 90, straight up gives 0.
		float dx = x2 - x1;
		float dy = y2 - y1;
		float angleRadian = Mathf.Atan2(dx, dy);
		float angleDegree = angleRadian * (180/Mathf.PI);
		return angleDegree;
	}

	/// <summary>
	/// Springs a shorter side below 0.3 back. It grows 60% a frame until that side passes 0.31,
	/// then shrinks 15% a frame until it is at most 0.3, then sets it to exactly 0.3 with the other
	/// side taken from the saved aspect ratio. From 0.2 the side goes to 0.32, then 0.272, then
	/// 0.3.
	/// </summary>
	IEnumerator ScaleReset() {
		needReturnSize = false;
		bool isDone = false;
		
		bool isBounce = false;
		
		
		while(!isDone) {
			if(transform.localScale.x > transform.localScale.y) {

				if(isBounce) {
					if(transform.localScale.y > 0.3f) {
						transform.localScale -= transform.localScale * 0.15f;
					} else {
						
						transform.localScale = new Vector3(savedWidth/savedHeight * 0.3f, 0.3f, 1f);
						isDone = true;
					}
				} else {
					if(transform.localScale.y < 0.3f + 0.01f) {
						transform.localScale += transform.localScale * 0.6f;
					} else {
						isBounce = true;
					}
				}
			} else {

				if(isBounce) {
					if(transform.localScale.x > 0.3f) {
						transform.localScale -= transform.localScale * 0.15f;
					} else {
						
						transform.localScale = new Vector3(0.3f, savedHeight/savedWidth * 0.3f, 1f);
						isDone = true;
					}
				} else {
					if(transform.localScale.x < 0.3f + 0.01f) {
						transform.localScale += transform.localScale * 0.6f;
					} else {
						isBounce = true;
					}
				}
				
				
			}

			yield return null;
		}
		
	}
	
	/// <summary>
	/// Each frame clamps each position axis to half the gap between the matching scale and 2 or
	/// 1.125, and lerps towards that goal at z 5 until within 0.005. When appManager.rot90 is set
	/// the pair is swapped, and x scale drives y position. Unrotated, scale x 1.5 and position x
	/// 0.4 give a limit of 0.1875, so x moves to 0.1875; a position already inside its limit stays
	/// put.
	/// </summary>
	IEnumerator PosReset() {
		bool isDone = false;
		float limitY = 0f;
		float limitX = 0f;
		
		while(!isDone) {
			Vector3 goalPos;
			if(appManager.rot90) {
				limitX = ((transform.localScale.x - 2f)) / 2f;
				limitY = ((transform.localScale.y - 1.125f)) / 2f;

				if(limitX <= 0f || transform.localScale.x < 2f) {
					limitX += 2f - transform.localScale.x;
				}
				if(limitY <= 0f || transform.localScale.y < 1.125f) {
					limitY += 1.125f - transform.localScale.y;
				}

				if(transform.position.y < 0f) {
					limitX *= -1f;
				}
				if(transform.position.x < 0f) {
					limitY *= -1f;
				}
				
				if(Mathf.Abs(limitX) > Mathf.Abs(transform.position.y)) {
					limitX = transform.position.y;
				}
				
				if(Mathf.Abs(limitY) > Mathf.Abs(transform.position.x)) {
					limitY = transform.position.x;
				}

				goalPos = new Vector3(limitY, limitX, 5f);
			} else {
				
				limitX = ((transform.localScale.x - 1.125f)) / 2f;
				limitY = ((transform.localScale.y - 2f)) / 2f;
				
				if(limitX <= 0f || transform.localScale.x < 1.125f) {
					limitX += 1.125f - transform.localScale.x;
				}
				if(limitY <= 0f || transform.localScale.y < 2f) {
					limitY += 2f - transform.localScale.y;
				}
				
				if(transform.position.x < 0f) {
					limitX *= -1f;
				}

				if(transform.position.y < 0f) {
					limitY *= -1f;
				}
				
				if(Mathf.Abs(limitX) > Mathf.Abs(transform.position.x)) {
					limitX = transform.position.x;
				}
				
				if(Mathf.Abs(limitY) > Mathf.Abs(transform.position.y)) {
					limitY = transform.position.y;
				}
				
				goalPos = new Vector3(limitX, limitY, 5f);
			}

			transform.position = Vector3.Lerp(transform.position, goalPos, Time.deltaTime * 10f);
			
			float dist = Vector3.Distance(transform.position, goalPos);
			
			if(dist < 0.005f) {				
				transform.position = goalPos;
				isDone = true;
			}
			
			
			yield return null;
		} 
	}

	void CheckSize() {
		// Only the shorter side is tested, and ScaleReset starts only if it is below 0.3.
		if(transform.localScale.x > transform.localScale.y) {
			if(0.3f > transform.localScale.y) {
				StartCoroutine("ScaleReset");
			}		
		} else {
			if(0.3f > transform.localScale.x) {			
				StartCoroutine("ScaleReset");
			}
		}		
	}
	
	void CheckPos() {
		if(!needReturnPos)
			return;

		needReturnPos = false;
		StartCoroutine("PosReset");
	}

	/// <summary>
	/// Applies scale times (1 - per) only while the new x scale divided by savedWidth stays
	/// strictly between 0 and 15; otherwise that frame's pinch is dropped.
	/// </summary>
	void ResizeBG(float _per) {
		
		float tempScale = transform.localScale.x;
		tempScale = tempScale - transform.localScale.x * _per;
		
		float tempPer = tempScale / savedWidth;
		
		if(tempPer < 15 && tempPer > 0) {
			transform.localScale -= transform.localScale * _per;
		}
		
	}





	void ResizeCollOn() {
		if(appManager.GetContiManager().IsPlaying())
			return;
		
		resize = false;
		
		resizeBox.enabled = true;
		resizeBnt.enabled = true;
	}

	/// <summary>
	/// Stops a running PosReset, since otherwise both would set the position. It also seeds
	/// savedVector with the touch point, so the first drag frame moves by zero.
	/// </summary>
	void ResizeCollOff(Vector3 point) {
		StopCoroutine("PosReset");
		savedVector = point;
		
		needReturnPos = true;
		resize = true;
		
		resizeBox.enabled = false;
		resizeBnt.enabled = false;
	}
}

/*
 * Turns screen touches into OnTouchDown, OnTouchUp, OnTouchStay and OnTouchExit messages sent to
 * objects hit by rays from this object's camera. Each frame it saves last frame's hit list,
 * rebuilds the list from the current touches, then sends OnTouchExit to each object that dropped
 * out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CsTouchInput :MonoBehaviour
{
	public List<GameObject>	touchList = new List<GameObject>();
	RaycastHit		hit;
	public LayerMask	touchInpuMask;
	public GameObject[]	touchesOld;
	
	public List<GameObject> visibleObj = new List<GameObject>();
	public Transform[] exceptions;
	
	public  bool touchBegan;

	void Awake()
	{
		// Integer division sets a 9:16 height: a width of 1080 gives 1080 / 9 * 16 = 1920. A
		// timeout of -1 keeps the screen from sleeping.
		Screen.SetResolution(Screen.width, Screen.width/9 * 16, true);
		Screen.sleepTimeout = -1;
	}
	
	void OnEnable()
	{
		touchBegan = false;
	}

	void Update()
	{
		// With no touches nothing runs, so exits wait for the next frame that has a touch.
		if(Input.touchCount > 0)
		{
				touchesOld = new GameObject[touchList.Count];
				touchList.CopyTo(touchesOld);
				touchList.Clear();
						foreach(Touch touch in Input.touches)
						{
							Ray ray = camera.ScreenPointToRay(touch.position);
							if(Physics.Raycast(ray, out hit, Mathf.Infinity, touchInpuMask))
							{
								// Only the first touch that hits something is tracked; later
								// touches this frame are ignored.
								if(touchList.Count == 0)
								{
									GameObject recipient = hit.transform.gameObject;
									touchList.Add(recipient);
									if (touch.phase == TouchPhase.Began)
									{
										recipient.SendMessage("OnTouchDown", hit.point, SendMessageOptions.DontRequireReceiver);
									}
									if(touch.phase == TouchPhase.Ended )
									{
										recipient.SendMessage("OnTouchUp", hit.point, SendMessageOptions.DontRequireReceiver);
										// Clearing after Ended drops the object from the list, so
										// the loop below also sends it OnTouchExit this frame.
										touchList.Clear();
									}
									if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
									{
										recipient.SendMessage("OnTouchStay", hit.point, SendMessageOptions.DontRequireReceiver);
									}
									if(touch.phase == TouchPhase.Canceled)
									{
										recipient.SendMessage("OnTouchExit", hit.point	, SendMessageOptions.DontRequireReceiver);
										touchList.Clear();
									}
								}
							}
						}

				foreach(GameObject g in touchesOld)
				{
					if(!touchList.Contains(g))
					{
						// A destroyed object ends this Update.
						if(!g)
							return ;
							
						g.SendMessage("OnTouchExit", hit.point	, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
	}
}

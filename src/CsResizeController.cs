/*
 * Holds resize limits and a controller rectangle as Inspector values; Awake finds the UI_Manager
 * object's CsAppManager and stores as pivot the object FindFromChid returns for this transform and
 * "bon".
 */
using UnityEngine;

public class CsResizeController : MonoBehaviour {
	
	public GameObject pivot; 
	
	public bool onlyResize;
	public bool doubleCamera;
	
	//resize
	public float maxResize;
	public float minResize;
	
	//controller rect value
	public float controllerX;
	public float controllerY;
	public float controllerW;
	public float controllerH;
	// Use this for initialization
	void Awake () {
		CsAppManager appManager = GameObject.Find("UI_Manager").GetComponent<CsAppManager>();
		
		pivot = appManager.FindFromChid(transform,"bon").gameObject;
	}
}

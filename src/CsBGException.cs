/*
 * While touched, sets the custom background's touchCharacter flag and moves this box collider to z
 * −100, resized to 2000×400. When the touch exits, it restores the collider and clears the flag
 * 0.01 seconds later.
 */
using UnityEngine;

public class CsBGException : MonoBehaviour {

	CsControlCustomBG bg;
	
	Vector3 boxCollSize;
	
	void Awake()
	{
		CsAppManager app = transform.root.GetComponent<CsAppManager>();
		bg = app.customBG.GetComponent<CsControlCustomBG>();
		
		BoxCollider boxColl = GetComponent<BoxCollider>();
		// The size is captured once here so OnTouchExit can undo the enlargement from OnTouchDown.
		boxCollSize = boxColl.size;
	}
	
	void OnTouchDown(Vector3 point)
	{
		bg.touchCharacter = true;
		BoxCollider boxColl = GetComponent<BoxCollider>();
		boxColl.center = new Vector3(boxColl.center.x, boxColl.center.y, -100.0f);
		boxColl.size = new Vector3(2000.0f, 400.0f, boxColl.size.z);
	}
	
	void OnTouchExit(Vector3 point)
	{
		Invoke("TouchCharacterReset", 0.01f);
		BoxCollider boxColl = GetComponent<BoxCollider>();
		boxColl.center = new Vector3(boxColl.center.x, boxColl.center.y, 0.0f);
		boxColl.size = boxCollSize;
	}
	
	void TouchCharacterReset()
	{
		bg.touchCharacter = false;
	}
}

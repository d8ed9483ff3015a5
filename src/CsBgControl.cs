/*
 * Shows or hides a character's background. If Awake finds a direct child named "bg", only that
 * child is switched and the bgObj list is ignored; otherwise every object in bgObj is switched.
 */
using UnityEngine;
using System.Collections.Generic;

public class CsBgControl : MonoBehaviour {
	public List<GameObject> bgObj = new List<GameObject>();
	private int bgObjCount;
	private GameObject bg;
	
	void Awake()
	{
		// 배경모드를 위해 조정한 부분
		Transform bgTransform = transform.FindChild("bg");
		if (bgTransform != null)
		{
			bg = bgTransform.gameObject;
		}

		// The count is taken once, so objects added to bgObj after Awake are never switched.
		bgObjCount = bgObj.Count;
	}

	public void ActBG()
	{
		if (bg != null)
		{
			bg.SetActive(true);
			return;
		}
		for ( int i=0; i < bgObjCount; ++i ) {
			if (bgObj[i].activeSelf == false)
			{
				bgObj[i].SetActive(true);
			}
		}
	}
	public void DeactBG()
	{
		if (bg != null)
		{
			bg.SetActive(false);
			return;
		}
		for( int i=0; i < bgObjCount; ++i ) {
			if (bgObj[i].activeSelf == true)
			{
				bgObj[i].SetActive(false);
			}
		}
	}
}

/*
 * Collects, during Awake, the CsCharacterInfo of each direct child in hierarchy order, then serves
 * them by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CsCharacterInfoList : MonoBehaviour {
	public List<CsCharacterInfo> characterList = new List<CsCharacterInfo>();
	void Awake()
	{
		GetList();
	}
	
	void GetList()
	{
		int size = transform.childCount;
		for (int i=0; i < size; ++i)
		{
			// A child without the component adds null, which keeps list indexes in step with child
			// order.
			CsCharacterInfo cInfo = transform.GetChild(i).GetComponent<CsCharacterInfo>();
			characterList.Add(cInfo);
		}
	}
	
	public CsCharacterInfo GetCharacterInfo(int index)
	{
		// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
		return characterList[index];
	}
	
	public int GetSize()
	{
		return characterList.Count;
	}
}

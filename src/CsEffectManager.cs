/*
 * At Awake, fills effectList with the EffectScale components of this object and its children,
 * replacing any list set in the inspector.
 */
using UnityEngine;

public class CsEffectManager : MonoBehaviour {
	public EffectScale[] effectList;
	
	void Awake()
	{
		effectList = GetComponentsInChildren<EffectScale>();
	}
}

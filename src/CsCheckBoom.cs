/*
 * Destroys its GameObject as soon as this component or object is disabled.
 */
using UnityEngine;

public class CsCheckBoom : MonoBehaviour {
	void OnDisable()
	{
		Destroy( gameObject );
	}
}

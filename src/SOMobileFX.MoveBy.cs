/*
 * Moves the object each frame by moveby units per second along its local axes.
 */
using UnityEngine;

public class SOmobileFX_MoveBy : SOmobileFX_Abstract {
	
	public Vector3 moveby;

	void Update () {
			singleTransform.Translate(moveby * Time.deltaTime);
	}
}

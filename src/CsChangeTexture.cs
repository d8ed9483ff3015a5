/*
 * Replaces the UITexture's main texture with the count entry at the given index.
 */
using UnityEngine;

public class CsChangeTexture : MonoBehaviour {
	public Texture[] count;

	public void ChangeTexture(int i)
	{
		transform.GetComponent<UITexture>().mainTexture = count[i];
	}
}

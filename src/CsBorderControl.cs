using UnityEngine;
using System.Collections.Generic;

public class CsBorderControl : MonoBehaviour {
	public List<Material> matList = new List<Material>();
	public List<float> outlineList = new List<float>();
	private int count;
	private string outlineName = "_Outline";
	
	/// <summary>
	/// Stores each material's starting outline width so SetOutLine scales from it and does not
	/// compound.
	/// </summary>
	void Awake()
	{
		count = matList.Count;
		for ( int i=0; i < count; ++i ) {
			outlineList.Add( matList[i].GetFloat("_Outline") );
		}
	}
	
	/// <summary>
	/// per is a multiplier: 0.5 with a stored width of 0.02 sets 0.01. These are shared materials,
	/// so every user of them changes.
	/// </summary>
	public void SetOutLine( float per )
	{
		for ( int i=0; i < count; ++i ) {
			matList[i].SetFloat( outlineName , ( per * outlineList[i] ) );
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

public class CsBorderControl : MonoBehaviour {
	public List<Material> matList = new List<Material>();
	public List<float> outlineList = new List<float>();
	private int count;
	private string outlineName = "_Outline";
	// The first width read from each shared material, before any instance scaled it.
	static Dictionary<Material, float> startOutline = new Dictionary<Material, float>();
	
	/// <summary>
	/// Stores each material's starting outline width so SetOutLine scales from it and does not
	/// compound, also when another instance has already scaled the shared material.
	/// </summary>
	void Awake()
	{
		count = matList.Count;
		for ( int i=0; i < count; ++i ) {
			if ( !startOutline.ContainsKey( matList[i] ) )
				startOutline[ matList[i] ] = matList[i].GetFloat( outlineName );
			outlineList.Add( startOutline[ matList[i] ] );
		}
	}

	// Shared materials keep what was set on them past the play session, so the starting widths
	// go back on quitting.
	void OnApplicationQuit()
	{
		SetOutLine( 1f );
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

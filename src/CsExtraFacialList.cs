/*
 * Forwards each face call (start, talk or end) to every CsExtraFacial in ExtraList, in list order,
 * logging the call and each item's name before forwarding it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CsExtraFacialList : MonoBehaviour
{
	public List<CsExtraFacial> ExtraList = new List<CsExtraFacial>();
	
	public void ExtraStartFace()
	{
		print("ExtraStartFace");
		// An empty list only logs the method name and forwards nothing.
		foreach( CsExtraFacial Extra in ExtraList )
		{
			print("ExtraStartFace - " + Extra.name );
			Extra.ExtraStartFace();
		}
	}
	public void ExtraTalkFace()
	{
		print("ExtraTalkFace");
		foreach( CsExtraFacial Extra in ExtraList )
		{
			print("ExtraTalkFace - " + Extra.name );
			Extra.ExtraTalkFace();
		}
	}
	public void ExtraEndFace()
	{
		print("ExtraEndFace");
		foreach( CsExtraFacial Extra in ExtraList )
		{
			print("ExtraEndFace - " + Extra.name );
			Extra.ExtraEndFace();
		}
	}
}

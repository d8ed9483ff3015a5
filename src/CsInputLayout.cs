/*
 * Each frame, raises the layout 740 units while any of the four inputs is selected and returns it
 * to the origin otherwise. InputReset empties their values and first-child labels.
 */
using UnityEngine;

public class CsInputLayout : MonoBehaviour
{
	public UIInput[] inputArray = new UIInput[4];

	private bool isSelectedInputbox;

	private void Update()
	{
		isSelectedInputbox = false;

		// All four entries must be set, because the loop ignores the array's length.
		for( int i = 0; i < 4; i ++ )
		{
			if( inputArray[ i ].isSelected )
			{
				isSelectedInputbox = true;
			}
		}

		if( isSelectedInputbox )
		{
			transform.localPosition = new Vector3( 0.0f, 740.0f, 0.0f );
		}
		else
		{
			transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		}
	}

	public void InputReset()
	{
		// 색을 고치려면 너무 많은 수정을 해야 됨.
		for( int i = 0; i < 4; i ++ )
		{
			inputArray[ i ].value = string.Empty;
			inputArray[ i ].transform.GetChild( 0 ).GetComponent<UILabel>().text = string.Empty;
		}
	}
}

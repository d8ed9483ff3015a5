/*
 * Relays a click on this day button to CsSignUpManager.DaysSelect with the button's object;
 * SetSignUpManager must run first.
 */
using UnityEngine;

public class CsDaysSelect : MonoBehaviour
{
	private CsSignUpManager signUpManager;

	public void SetSignUpManager( GameObject _signUpManager )
	{
		signUpManager = _signUpManager.GetComponent<CsSignUpManager>();
	}

	private void OnClick()
	{
		signUpManager.DaysSelect( gameObject );
	}
}

/*
 * Runs the login form. SaveInformation copies the ID and password inputs, and OnLogin checks the
 * state, open panels and empty fields before calling appManager.Login. The error methods show
 * localized messages. isNextShare and isNextSignup record whether the login or sign-up route was
 * taken, while isLogin is only reset here and read by CheckLogin.
 */
using UnityEngine;

public class CsLoginManager : MonoBehaviour
{
	private CsAppManager appManager;
	private CsSignUpManager signupManager;

	public MiLanguageManager languageManager;
	public CsLoginError loginError;
	public CsButtonManager buttonManager;
	public CsPasswordFind passwordFind;
	public CsPopupManager popupManager;
	public CsAnimationSelect animationSelect;

	public Transform transID;
	public Transform transPassword;

	private string saveID;
	private string savePassword;

	public bool isLogin;						// login 완료 여부

	public bool isNextShare;
	public bool isNextSignup;

	private UILabel idLabel;
	private UILabel passwordLabel;
	
	public BoxCollider loginBtnColl;

	private void Awake()
	{
		appManager = transform.parent.parent.GetComponent<CsAppManager>();
		// The sign-up manager is searched for among the children of this object's parent.
		signupManager = transform.parent.GetComponentInChildren<CsSignUpManager>();

		idLabel = transID.GetComponentInChildren<UILabel>();
		passwordLabel = transPassword.GetComponentInChildren<UILabel>();

		// Falls back to the one on the app manager when none is set in the Inspector.
		if( languageManager == null )
		{
			languageManager = appManager.GetComponent<MiLanguageManager>();
		}

		isLogin = false;
		isNextShare = false;
		isNextSignup = false;
	}

	public void OnLogin()
	{
		// Clicks count only in the login state with the error and password-find panels closed.
		if( appManager.GetState() != CsAppManager.State.login )
		{
			return;
		}

		if( loginError.gameObject.activeSelf )
		{
			return;
		}

		if( passwordFind.gameObject.activeSelf )
		{
			return;
		}

		// The button collider is turned off before the fields are checked.
		loginBtnColl.enabled = false;

		// Checks the values from the last SaveInformation call, not the live inputs; a null or
		// empty value shows message 40.
		if( GetSaveID() == null || GetSaveID() == string.Empty )
		{
			LoginInvailedID();
			return;
		}

		if( GetSavePassword() == null || GetSavePassword() == string.Empty )
		{
			LoginInvailedPassword();
			return;
		}

		isNextShare = true;
		isNextSignup = false;

		appManager.Login( saveID, savePassword );
	}

	public void LoginInvailedID()
	{
		loginError.OpenError( languageManager.GetLocalization( 40 ) );
		isNextShare = false;
	}

	public void LoginInvailedPassword()
	{
		loginError.OpenError( languageManager.GetLocalization( 40 ) );
		isNextShare = false;
	}

	public void LoginNetWorkError()
	{
		// Network errors show message 62; each error method clears isNextShare.
		loginError.OpenError( languageManager.GetLocalization( 62 ) );
		isNextShare = false;
	}

	public void LoginTimeOut()
	{
		
	}

	public void OnFindPassword()
	{
		if( appManager.GetState() != CsAppManager.State.login )
		{
			return;
		}

		passwordFind.OpenPasswordFind();
	}

	public void CancelLogin()
	{
		if( passwordFind.gameObject.activeSelf == true )
		{
			return;
		}

		// Clears the go-to-login flag before returning to the previous screen.
		if( popupManager.GetIsGoToLogin() )
		{
			popupManager.SetIsGoToLogin( false );
		}

		buttonManager.Prev();
		LoginReSet();
	}

	public void LoginReSet()
	{
		transID.GetComponent<UIInput>().value = string.Empty;
		transPassword.GetComponent<UIInput>().value = string.Empty;

		idLabel.text = languageManager.GetLocalization( 37 );
		// The placeholder texts 37 and 38 are drawn in gray (0.58).
		idLabel.color = new Color( 0.58f, 0.58f, 0.58f, 1 );

		passwordLabel.text = languageManager.GetLocalization( 38 );
		passwordLabel.color = new Color( 0.58f, 0.58f, 0.58f, 1 );
	}
	
	public void OnSignUp()
	{
		if( passwordFind.gameObject.activeSelf )
		{
			return;
		}

		isNextSignup = true;
		isNextShare = false;

		// SignUp scene에 갈 때 성별을 선택 해야 한다.
		signupManager.genderfeMale.GetComponent<CsGenderSelector>().ResetSprite();
		signupManager.genderMale.GetComponent<CsGenderSelector>().ResetSprite();

		buttonManager.Next();
	}

	public void FacebookLogin()
	{
		
	}

	public void TwitterLogin()
	{
		
	}

	public void SaveInformation()
	{
		saveID = transID.GetComponent<UIInput>().value;
		savePassword = transPassword.GetComponent<UIInput>().value;
	}
	
	public bool CheckLogin()
	{
		return isLogin;
	}

	public string GetSaveID()
	{
		return saveID;
	}

	public string GetSavePassword()
	{
		return savePassword;
	}
}

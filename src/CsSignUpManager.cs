/*
 * Drives the sign-up form. Four text inputs are copied into string fields by per-field handlers,
 * and the birth year, month and day come from pop-up number pickers whose chosen text is written
 * into three labels. OnSignUp checks the copied values in a fixed order and either shows one
 * localized error through the error popup or passes everything to the app manager. The pickers
 * open in a coroutine that waits for the background's open animation and fills each button list
 * once. The isYear, isMonth and isDay flags record which picker is open, and the selection
 * coroutine reads them to know which label to fill.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class CsSignUpManager : MonoBehaviour {

    private CsAppManager appManager;
    public MiLanguageManager languageManager; 
    public CsSignUpError errorPoup;
    public CsButtonManager buttonManager;
    public CsLoginManager loginManager;
    public Transform transsignupDim ,transsignupDim_1,transsignupDim_2;
    public Transform[] transSignup;
    public Transform selectYears , selectMonths , selectDays , genderMale , genderfeMale , background;
    public Transform actDays;
    public GameObject daysSelect;
    public UILabel yearLabel,monthLabel,dayLabel;
    /// <summary>
    /// Set to today's date in Awake and not changed afterwards; the year list and the default
    /// labels are built from them.
    /// </summary>
    private int year,month,day;
    /// <summary>
    /// Running vertical offset shared by the three list builders; each one resets it to 0 when
    /// done, so the next list also starts at the top.
    /// </summary>
    private float count;
    /// <summary>
    /// Set only by SignUpID and the other input handlers, so each stays null until its handler
    /// runs; OnSignUp treats null the same as empty.
    /// </summary>
    private string signupID , signupPassword , signupConfirm , signupName;
    private UILabel[] signupLabel;
  
    public bool isYear,isMonth,isDay,isMale;
    public BoxCollider signBtnColl;
    
    void Awake() {
        // The app manager is looked up on the grandparent, and the language manager falls back to
        // the one on that same object when none is assigned.
        appManager = transform.parent.parent.GetComponent<CsAppManager>();

        if (languageManager == null) {
            languageManager = appManager.GetComponent<MiLanguageManager>();
        }
        
        // transSignup holds the ID, password, confirmation and name inputs in that order, and the
        // label indices, the placeholders in SignUpReSet and the handlers SignUpID through
        // SignUpName all follow the same order.
        signupLabel = new UILabel[4];
        signupLabel[0] = transSignup[0].GetComponentInChildren<UILabel>();
        signupLabel[1] = transSignup[1].GetComponentInChildren<UILabel>();
        signupLabel[2] = transSignup[2].GetComponentInChildren<UILabel>();
        signupLabel[3] = transSignup[3].GetComponentInChildren<UILabel>();

        year = System.DateTime.Now.Year;
        month = System.DateTime.Now.Month;
        day = System.DateTime.Now.Day;
        count = 0;
        isYear = false;
        isMonth = false;
        isDay = false;
        isMale = true;
        
        NowDay();
    }

    private void NowDay() {
        // Default birth date shown before any pick: today's month and day, with the year fifteen
        // years back, so a current year of N shows N minus 15.
        yearLabel.text = (year - 15) + string.Empty;
        monthLabel.text = month + string.Empty;
        dayLabel.text = day + string.Empty;
        
    }

    /// <summary>
    /// One button per year, from the current year down to 1940, with the newest at the top. Each
    /// button is placed 140 units below the previous one, starting at y 620, so the third sits at
    /// 340.
    /// </summary>
    private void CreatYearBtn() {
        for ( int i = year; i >= 1940; i-- ) {
            GameObject obj = Instantiate( daysSelect ) as GameObject;

            obj.transform.parent = selectYears.transform;
            obj.transform.localPosition = new Vector3( 0 , 620 - count , 0 );
            obj.transform.localScale = new Vector3( 1 , 1 , 1 );

            obj.GetComponentInChildren<UILabel>().text = i + string.Empty;

            count += 140;
            // Each button's CsDaysSelect is handed this object.
            obj.GetComponent<CsDaysSelect>().SetSignUpManager( this.gameObject );
        }
        count = 0;
    }

    private void CreatMonthBtn() {
        // Months run from 12 down to 1, so month 1 ends up lowest, at 620 minus 11 times 140,
        // which is -920.
        for ( int i = 12; i >= 1; i-- ) {
            GameObject obj = Instantiate( daysSelect ) as GameObject;

            obj.transform.parent = selectMonths.transform;
            obj.transform.localPosition = new Vector3( 0 , 620 - count , 0 );
            obj.transform.localScale = new Vector3( 1 , 1 , 1 );

            obj.GetComponentInChildren<UILabel>().text = i + string.Empty;
            count += 140;
            
            obj.GetComponent<CsDaysSelect>().SetSignUpManager( this.gameObject );
        }
        count = 0;
    }

    private void CreatDayBtn() {
        // Always 31 day buttons, whatever month is picked; the last one sits at 620 - 30*140 =
        // -3580.
        for ( int i = 31; i >= 1; i-- ) {
            GameObject obj = Instantiate( daysSelect ) as GameObject;

            obj.transform.parent = selectDays.transform;
            obj.transform.localPosition = new Vector3( 0 , 620 - count , 0 );
            obj.transform.localScale = new Vector3( 1 , 1 , 1 );

            obj.GetComponentInChildren<UILabel>().text = i + string.Empty;
            count += 140;
            
            obj.GetComponent<CsDaysSelect>().SetSignUpManager( this.gameObject );
        }
        count = 0;
    }
    
    private bool IsRegularEmail( string email ) {
        if ( Regex.IsMatch( email , 
                @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$")) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Ignored outside the signup state or while an error is already showing. The checks run top to
    /// bottom and stop at the first failure, so only one message appears: a valid mail with
    /// password "abc" reports the short-password error even if the name is also empty.
    /// </summary>
    public void OnSignUp() {
        if ( appManager.GetState() != CsAppManager.State.signup ) return;
        if ( errorPoup.gameObject.activeSelf ) return;

        signBtnColl.enabled = false;
        if ( GetSignupID() == null || GetSignupID() == string.Empty ) {
            InvailedMail();
        }
        else if ( !IsRegularEmail( signupID ) ) {
            InvailedMail();
        }
        else if ( GetSignupPassword() == null || GetSignupPassword() == string.Empty ) {
            InvailedPassword();
        }
        else if ( GetSignupPassword().Length < 4 ) {
            PasswordShort(); 
        }
        else if ( GetSignupPassword() != GetSignupConfirm() ){
            PasswordMismatch();
        }
        else if ( GetSignUpName() == null || GetSignUpName() == string.Empty ) {
            InvailedName();
        }
        else if ( genderMale.GetComponent<UISprite>().spriteName == "su_bt_male_de" && 
                  genderfeMale.GetComponent<UISprite>().spriteName == "su_bt_female_de" ) {
            InvailedGender();
        }
        else {
            // The birth parts are parsed from the label text with Convert.ToInt32, which throws on
            // non-numeric text. In this class the labels are only given numbers, either from
            // NowDay or from a picked button's label.
            appManager.SignUp( GetSignupID() , GetSignupPassword() , GetSignUpName() , 
                               System.Convert.ToInt32(GetSignUpYear()) , 
                               System.Convert.ToInt32(GetSignUpMonth()) , 
                               System.Convert.ToInt32(GetSignUpDay()) , isMale );
        }
    }

    private void InvailedMail() {
        errorPoup.OpenError(languageManager.GetLocalization(56));
    }

    private void InvailedPassword() {
        errorPoup.OpenError(languageManager.GetLocalization(59));
    }

    private void PasswordMismatch() {
        errorPoup.OpenError(languageManager.GetLocalization(57));
    }

    private void InvailedName() {
        errorPoup.OpenError(languageManager.GetLocalization(60));
    }

    private void InvailedGender() {
        errorPoup.OpenError(languageManager.GetLocalization(61));
    }

    public void EmailUsed() {
        errorPoup.OpenError(languageManager.GetLocalization(55));
    }
    
    public void NetWorkError() {
        errorPoup.OpenError(languageManager.GetLocalization(62));
    }

    private void PasswordShort() {
        errorPoup.OpenError(languageManager.GetLocalization(58));
    }

    /// <summary>
    /// Acts only in the signup state. It clears the login manager's isNextSignup flag, steps the
    /// button manager back, empties the form and hides any error.
    /// </summary>
    public void CancelSignUp() {
        if ( appManager.GetState() != CsAppManager.State.signup )
            return;

        loginManager.isNextSignup = false;
        buttonManager.Prev();
        SignUpReSet();
        errorPoup.gameObject.SetActive(false);
    }
    
    public void SignUpReSet()
    {
        // Clears all four inputs, then restores each label's localized placeholder in grey with
        // 0.58 alpha and puts back the default birth date.
        for ( int i = 0; i <= 3; i ++ ) {
            transSignup[i].GetComponent<UIInput>().value = string.Empty;
        }
        signupLabel[0].text = languageManager.GetLocalization(37);
        signupLabel[1].text = languageManager.GetLocalization(38);
        signupLabel[2].text = languageManager.GetLocalization(48);
        signupLabel[3].text = languageManager.GetLocalization(49);
        
        for (int i = 0; i <= 3; i++)
        {
            signupLabel[i].color = new Color(0.58f, 0.58f, 0.58f, 0.58f);
        }

        NowDay();
    }

    public void SignUpID() {
        // Each handler copies its input's current value into the matching field; OnSignUp reads
        // only these copies, never the inputs themselves.
        signupID = transSignup[0].GetComponent<UIInput>().value;
    }

    public void SignUpPassword() {
        signupPassword = transSignup[1].GetComponent<UIInput>().value;
    }

    public void SignUpPasswordConfirm() {
        signupConfirm = transSignup[2].GetComponent<UIInput>().value;
    }

    public void SignUpName() {
        signupName = transSignup[3].GetComponent<UIInput>().value;
    }

    public void SingUpPolicy() {
        Application.OpenURL("https://app.example/privacypolicy");
   }

    public void SignUpTerms() {
       Application.OpenURL("https://app.example/terms");
    }

    public void SignUpBirthDay(Transform _select) {
        // The picker is chosen by the tapped transform's name, which must be exactly "year",
        // "month" or "day"; any other name does nothing.
        StartCoroutine("BirthDay",_select);
    }

    IEnumerator BirthDay(Transform _select) {
        
        switch (_select.name)
        {
            case "year":
                isYear = true;
                background.gameObject.SetActive(true);
                background.animation.Play("BubbleOpen");
                // The list and the dims appear only after the background's open animation has
                // stopped, which is checked once per frame.
                while (background.animation.IsPlaying("BubbleOpen"))
                {
                    yield return null;
                }
                selectYears.gameObject.SetActive(true);
                transsignupDim.gameObject.SetActive(true);
                transsignupDim_1.gameObject.SetActive(true);
                transsignupDim_2.gameObject.SetActive(true);
                actDays = selectYears;
                // The buttons are instantiated the first time the picker opens.
                if ( selectYears.childCount == 0 ) CreatYearBtn();
                break;
            case "month":
                isMonth = true;
                background.gameObject.SetActive(true);
                background.animation.Play("BubbleOpen");
                while ( background.animation.IsPlaying("BubbleOpen") ) {
                    yield return null;
                }
                selectMonths.gameObject.SetActive(true);
                transsignupDim.gameObject.SetActive(true);
                transsignupDim_1.gameObject.SetActive(true);
                transsignupDim_2.gameObject.SetActive(true);
                actDays = selectMonths;
                if ( selectMonths.childCount == 0 ) CreatMonthBtn();
                break;
            case "day":
                isDay = true;
                background.gameObject.SetActive(true);
                background.animation.Play("BubbleOpen");
                while ( background.animation.IsPlaying("BubbleOpen") ) {
                    yield return null;
                }
                selectDays.gameObject.SetActive(true);
                transsignupDim.gameObject.SetActive(true);
                transsignupDim_1.gameObject.SetActive(true);
                transsignupDim_2.gameObject.SetActive(true);
                actDays = selectDays;
                if ( selectDays.childCount == 0 ) CreatDayBtn();
                break;

        }
    }

    public void DaysSelect(GameObject _days) {
        // Receives the tapped button; SelectBirthDays writes the choice into the right label.
        StartCoroutine("SelectBirthDays",_days);
    }

    IEnumerator SelectBirthDays(GameObject _days) {
        // Each flag that is set is handled in turn. The branch clears the flag, copies the tapped
        // button's label text into its label and hides the list, then waits for the close
        // animation before hiding the dims and the background. With only one picker open, only one
        // branch runs.
        if(isYear) {
            isYear = false;
            yearLabel.text = _days.GetComponentInChildren<UILabel>().text;
            selectYears.gameObject.SetActive(false);
            background.animation.Play("BubbleClose");
            while ( background.animation.IsPlaying("BubbleClose") ) {
                yield return null;
            }
            transsignupDim.gameObject.SetActive(false);
            transsignupDim_1.gameObject.SetActive(false);
            transsignupDim_2.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
        }
        if(isMonth) {
            isMonth = false;
            monthLabel.text = _days.GetComponentInChildren<UILabel>().text;
            selectMonths.gameObject.SetActive(false);
            background.animation.Play("BubbleClose");
            while ( background.animation.IsPlaying("BubbleClose") ) {
                yield return null;
            }
            transsignupDim.gameObject.SetActive(false);
            transsignupDim_1.gameObject.SetActive(false);
            transsignupDim_2.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
        }
        if(isDay) {
            isDay = false;
            dayLabel.text = _days.GetComponentInChildren<UILabel>().text;
            selectDays.gameObject.SetActive(false);
            background.animation.Play("BubbleClose");
            while ( background.animation.IsPlaying("BubbleClose") ) {
                yield return null;
            }
            transsignupDim.gameObject.SetActive(false);
            transsignupDim_1.gameObject.SetActive(false);
            transsignupDim_2.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
        }
    }


    // 입력 정보 리턴
    public string GetSignupID() {
        return signupID;
    }

    public string GetSignupPassword() {
        return signupPassword;
    }

    public string GetSignupConfirm() {
        return signupConfirm;
    }

    public string GetSignUpName() {
        return signupName;
    }

    public string GetSignUpYear() {
        // The birth getters return label text, so before any pick they give the defaults set by
        // NowDay.
        return yearLabel.text;
    }

    public string GetSignUpMonth() {
        return monthLabel.text;
    }

    public string GetSignUpDay() {
        return dayLabel.text;
    }
}

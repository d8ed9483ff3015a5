using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using Boomlagoon.JSON;
using LitJson;

/// <summary>
/// Uses an AudioSource and a CsPushTokenManager on the same GameObject, both fetched at runtime
/// through audio and GetComponent rather than assigned in fields.
/// </summary>
public class CsAppManager : MonoBehaviour
{
	public enum State
	// for 1.UI Container, 2.AnimatorController, 3.Music
	{
		main,
		setting,
		notice,

		selectEffect,

		BGM,

		recordSetting,
		recording,

		selectAnimation,
		changeCharacter,

		login,
		signup,

		share,
		recordScreen,		
		controllBG,
		tutorial,
		
		emperor,

		// for UI transition
		transition, 
	}

	public string currentCharName;
	/// <summary>
	/// Static, so the store client and media picker are shared by every instance of this class and
	/// created only once; Api_Init skips IAP setup when iap already exists.
	/// </summary>
	static IAPCombo iap;
	static MediaPickerBridge mediaPicker;
	float micLevel;
	bool isPlayFace;
	tk2dSpriteAnimator normalCharFace;

	public State state;
	/// <summary>
	/// Holds the state that was active before the latest SetState call, never transition, so
	/// screens can return to it.
	/// </summary>
	public State savedState;
	bool isSendingText;
	/// <summary>
	/// Set in Awake when a saved login exists; the next logout response then logs in again with the
	/// saved account and clears this flag, instead of deleting the account file.
	/// </summary>
	bool isKeepXML;
	int currentCharacterIndex;

	public CsSettingManager settingManager;
	public CsPopupManager popUpManager;
	public CsErrorManager errorManager;

	public CsMain mainManager;
	public CsButtonManager btnManager;

	public bool isPopupPlay = false;
	public bool networkFail = false;
	public bool introNetworkFail;
	public bool noticeNetworkFail;

	public bool isNetwork = false;

	public bool isNetworkPopup = false;

/// <summary>
/// Order matters: the audio engine and the API client must exist before LogOut, which calls
/// apiHappy and the push token manager. Both branches log out so the session starts from a clean
/// server state. Only the saved-login branch asks for an automatic login afterwards.
/// </summary>
void Awake()
{
    isSendingText = false;
    state = State.main;

    RasInit();
    Api_Init();
    InitTutorial();
    VideoSupportDevice();

    isLogin = false;
    isKeepXML = false;

    if (saveIO.IsLogin())
    {
        isKeepXML = true;
        LogOut();
    }
    else
    {
        LogOut();
    }
}

/// <summary>
/// Acts only while the share screen is open; in any other state a finished screen recording is
/// ignored.
/// </summary>
public void ScreenRecordingDone()
{
    if (state == State.share)
    {
        btnManager.transShareManager.GetComponent<CsShareManager>().StopRecording();
    }
}

#region intro
public GameObject instanceIntro;

public GameObject interactiveIntro;
#endregion

#region Shader refreshing
public Transform uiBackground;
public Transform uiVoiceEffect;
#endregion

#region Album Manage
public CsAlbum album;
#endregion

#region UI Fade System
/// <summary>
/// Hand-off slots between the FadeIn/FadeOut overloads and their coroutines. An overload fills one
/// slot, and StartCoroutine runs the coroutine up to its first yield at once, where it takes and
/// clears that slot, so fades on several targets can run side by side.
/// </summary>
UISprite target_sprite;
UITexture target_texture;
UIPanel target_panel;

string anim_src;
int[] anim_frame;
public float softness;
bool isTransition;

public void FadeIn(UISprite target, float time)
{
    target_sprite = target;
    // Started by name, so StopCoroutine("fadeIn") can stop it; each call starts a separate
    // coroutine.
    StartCoroutine("fadeIn", time);
}

public void FadeIn(UIPanel target, float time)
{
    target_panel = target;
    StartCoroutine("fadeIn", time);
}

public void FadeIn(UITexture target, float time)
{
    target_texture = target;
    StartCoroutine("fadeIn", time);
}


/// <summary>
/// Alpha steps assume 60 frames per second: a time of 0.5 gives a step of 1/30 and reaches 1 after
/// 30 frames. With a time of 0 the step is infinite, so alpha is clamped to 1 on the first frame.
/// The target's current alpha is ignored, and the fade always climbs from the first step upward.
/// </summary>
IEnumerator fadeIn(float time)
{
    UISprite target_S = null;
    if (target_sprite != null)
    {
        target_S = target_sprite;
        target_sprite = null;
    }

    UIPanel target_P = null;
    if (target_panel != null)
    {
        target_P = target_panel;
        target_panel = null;
    }

    UITexture target_T = null;
    if (target_texture != null)
    {
        target_T = target_texture;
        target_texture = null;
    }

    float alpha_value = 0;
    float alpha_step = 1f / (time * 60f);
    while (alpha_value < 1f)
    {
        alpha_value += alpha_step;
        if (alpha_value > 1f)
        {
            alpha_value = 1f;
        }

        if (target_S != null)
        {
            target_S.alpha = alpha_value;
        }

        if (target_P != null)
        {
            target_P.alpha = alpha_value;
        }

        if (target_T != null)
        {
            target_T.alpha = alpha_value;
        }
        yield return null;
    }
}

public void FadeOut(UISprite target, float time)
{
    target_sprite = target;
    StartCoroutine("fadeOut", time);
}

public void FadeOut(UIPanel target, float time)
{
    target_panel = target;
    StartCoroutine("fadeOut", time);
}

public void FadeOut(UITexture target, float time)
{
    target_texture = target;
    StartCoroutine("fadeOut", time);
}

/// <summary>
/// Mirror of fadeIn: it starts at full alpha whatever the target shows and subtracts 1/(time*60)
/// each frame. For example, a time of 1 fades out over 60 frames.
/// </summary>
IEnumerator fadeOut(float time)
{
    UISprite target_S = null;
    if (target_sprite != null)
    {
        target_S = target_sprite;
        target_sprite = null;
    }

    UIPanel target_P = null;
    if (target_panel != null)
    {
        target_P = target_panel;
        target_panel = null;
    }

    UITexture target_T = null;
    if (target_texture != null)
    {
        target_T = target_texture;
        target_texture = null;
    }

    float alpha_value = 1;
    float alpha_step = 1f / (time * 60f);
    while (alpha_value > 0f)
    {
        alpha_value -= alpha_step;
        if (alpha_value < 0f)
        {
            alpha_value = 0f;
        }

        if (target_S != null)
        {
            target_S.alpha = alpha_value;
        }

        if (target_P != null)
        {
            target_P.alpha = alpha_value;
        }

        if (target_T != null)
        {
            target_T.alpha = alpha_value;
        }
        yield return null;
    }

    // Only a panel is deactivated at the end; sprites and textures stay active at alpha 0.
    if (target_P != null)
    {
        target_P.gameObject.SetActive(false);
    }

}


public bool IsTransition()
{
    return isTransition;
}



public bool IsLogin()
{
    return isLogin;
}
#endregion

public void Log(string msg)
{
    Debug.Log("MiviVo#AppManager::" + msg);
}

#region Happy API
public CsLoginManager logingManager;
public CsSignUpManager signupManager;
public CsAnimationSelect animationSelect;

/// <summary>
/// Filled by the getFileInfoWithName response. Callers should read them through the GetFI getters
/// only once IsGetDataDone returns true.
/// </summary>
private string fileInfo_id;
private string fileInfo_createDate;
private string fileInfo_updateDate;
private string fileInfo_pkgURL;
private string fileInfo_name;
private string fileInfo_categ;
private string fileInfo_ver;

/// <summary>
/// Completion flags that callers poll. Each is cleared when its request is sent and set when the
/// response arrives; getDataDone is also set when that request fails.
/// </summary>
private bool getDataDone;
private bool sendLogDone;
private bool isLogin;
/// <summary>
/// Set by a buyGoodWithID response so that the next getUserMeCoin response shows the purchased
/// popup once and then clears it.
/// </summary>
public bool isBuyGood;

/// <summary>
/// Static and attached to a DontDestroyOnLoad object, so one client serves the whole process across
/// scene loads.
/// </summary>
private static HappyAPI apiHappy;

public bool freeCharacter;

/// <summary>
/// Profile data held from SignUp until UpdateUserInfo sends it after the new account's first login.
/// </summary>
private string signup_nick;
private int signup_year;
private int signup_month;
private int signup_day;
private bool signup_isMale;

private string account;
private string password;

/// <summary>
/// Kept as text but parsed with int.Parse when coins change, so it must always hold a whole number.
/// </summary>
private string userCoins = "0";
/// <summary>
/// Both tables are keyed by a good's desc text: the first maps it to the good's id, the second to
/// whether the user owns it.
/// </summary>
private Hashtable goodsIDList = new Hashtable();
private Hashtable goodsPurchasedList = new Hashtable();

/// <summary>
/// The response and error handlers are attached only when the static client is first created, so
/// only the instance that created it receives callbacks.
/// </summary>
private void Api_Init()
{

    if (apiHappy == null)
    {
        GameObject apiGO = new GameObject("HappyAPI");
        DontDestroyOnLoad(apiGO);
        apiHappy = apiGO.AddComponent<HappyAPI>();
        apiHappy.create();
        apiHappy.onAPIResponse += onHappyAPIResponse;
        apiHappy.onAPIError += onHappyAPIError;

		// Maps the Unity system language name to a locale; every language not listed falls back to
		// en-us.
		string lang = Application.systemLanguage.ToString();
		switch (lang)
		{
		case "Korean":
			apiHappy.setLocale("ko-kr");
			break;
		case "Chinese":
			apiHappy.setLocale("zh-cn");
			break;
		case "Indonesian":
			apiHappy.setLocale("id-id");
			break;
		default:
			apiHappy.setLocale("en-us");
			break;
		}
		
		// default good ID List is get list
		GetGoodsList();
		

	}
		

	if (iap == null)
	{
		// Init IAP
		string[] productIDs = new string[] { "coin_1tier",  "coin_2tier",  "coin_3tier",  "coin_4tier",  "coin_5tier" };
		// The five product IDs passed here are the same ones doIAP turns into coin amounts.
		iap = new IAPCombo();
		iap.init(productIDs);
	}
}




/// <summary>
/// Returns null for a name that is not in the latest goods list, for example before the first
/// listGoods response.
/// </summary>
public string GetGoodIDByName(string name)
{
    if (goodsIDList.Contains(name))
        return goodsIDList[name].ToString();
    else
        return null;
}

/// <summary>
/// Names that are not in the list count as not purchased.
/// </summary>
public bool IsGoodPurchasedByName(string name)
{
    if (goodsPurchasedList.Contains(name))
        return (bool)goodsPurchasedList[name];
    else
        return false;
}

public void RegisterDeviceUUID(string uuid)
{
    // Push token
    apiHappy.registerDeviceUUID(uuid);
}

public void UnregisterDeviceUUID(string uuid)
{
    // Push token
    apiHappy.unregisterDeviceUUID(uuid);
}

/// <summary>
/// Every method except logout carries its payload under key d; for logout, dataOfResponse stays
/// null. The cases that index dataOfResponse expect d to be present.
/// </summary>
private void onHappyAPIResponse(string method, Hashtable response)
{
    Hashtable dataOfResponse = null;
    if (method != "logout")
        dataOfResponse = getHashFromHash(response, "d");

    switch (method)
    {
        // A fresh login and a profile fetch both end here. The account is saved, and the screen
        // that asked, login or signup, moves on. A new signup account also gets 3 coins and its
        // held profile. Afterwards the coins and the goods list are refreshed so that the store
        // reflects this user.
        case "login":
		case "getUserMeInfo":
            Log("id = " + response["id"].ToString());
            isLogin = true;

            saveIO.Write(isLogin, account, password);

            if (state == State.login) { btnManager.Next(); logingManager.loginBtnColl.enabled = true; }
            if (state == State.signup) { RechargeCoin(3); UpdateUserInfo(); btnManager.Next(); signupManager.signBtnColl.enabled = true; }

            GetComponent<CsPushTokenManager>().Register();
            TutorialDone();
            settingManager.LogInUI();

            GetGoodsList();
            apiHappy.getUserMeCoin();

            break;

        case "modifyUserMeCoin":

            // The popup shows the added amount only for gains of 10 or more. That covers every
            // coin pack in doIAP but not the 3-coin signup grant. For example, an old balance of 5
            // and a new one of 35 shows 30 added; smaller gains and decreases show only the total.
            int oldUserCoin = int.Parse(userCoins);
            userCoins = dataOfResponse["coins"].ToString();
            int newUserCoin = int.Parse(userCoins);

            if (newUserCoin - oldUserCoin >= 10)
            {
                string addCoin = (newUserCoin - oldUserCoin).ToString();
                settingManager.SetUserCoin(userCoins);
                popUpManager.SetUserCoin(userCoins, addCoin);
            }
            else
            {
                settingManager.SetUserCoin(userCoins);
                popUpManager.SetUserCoin(userCoins);
            }
            break;

        case "getUserMeCoin":
            userCoins = dataOfResponse["coins"].ToString();
            settingManager.SetUserCoin(userCoins);
            popUpManager.SetUserCoin(userCoins);

            Log("coins = " + dataOfResponse["coins"].ToString());

            if (isBuyGood)
            {
                // Waits for the purchase popup to finish closing; PopUp drops a request while it shows.
                StartCoroutine(PopUpPurchased());
                isBuyGood = false;
            }
            break;

        case "modifyUserMePoint":
        case "getUserMePoint":
            break;

        // A successful purchase starts a coin refresh, whose response shows the purchased popup,
        // and a goods refresh so that thumbnails update.
        case "buyGoodWithID":
            isBuyGood = true;
            apiHappy.getUserMeCoin();
            GetGoodsList(); // for UI refresh
            
            break;

        case "getGoodInfoWithID":
            break;

        // Entries arrive under the keys [0], [1] and so on, up to the response's count, and
        // missing keys are skipped. Because both tables are keyed by desc, two goods with the same
        // desc make Hashtable.Add throw, which ends the loop before UpdateSceneAnim runs.
        case "listGoods":
            goodsIDList.Clear();
            goodsPurchasedList.Clear();

            for (int i = 0; i < response.Count; i++)
            {
                Hashtable dataOfResponse1 = getHashFromHash(response, "[" + i + "]");
                if (dataOfResponse1 == null)
                    continue;

                dataOfResponse = getHashFromHash(dataOfResponse1, "d");
                Log("list GOOD : " + dataOfResponse["desc"] + " = " + dataOfResponse1["id"] + " is " + ((bool)dataOfResponse["purchased"] ? "" : "NOT ") + "mine");
                goodsIDList.Add(dataOfResponse["desc"], dataOfResponse1["id"]);
                goodsPurchasedList.Add(dataOfResponse["desc"], dataOfResponse["purchased"]);
            }

            UpdateSceneAnim();
            break;

        // When isKeepXML is set, as Awake does after a saved login, this logs in again with the
        // saved account. Otherwise it removes the stored account file, switches the settings UI to
        // logged out, reloads the goods so that purchases no longer show as owned, and closes the
        // store if it is open.
        case "logout":
            isLogin = false;
            if (isKeepXML)
            {
                Login(saveIO.getAccount(), saveIO.getPassword());
                isKeepXML = false;
            }
            else
            {
                if (File.Exists(Application.persistentDataPath + "/AccountInfo.xml"))
                {
                    File.Delete(Application.persistentDataPath + "/AccountInfo.xml");
                }

                settingManager.LogOutUI();
                // good list should be updated to reflect not mine.
                GetGoodsList();

                if (popUpManager.GetStore().activeSelf == true)
                {
                    popUpManager.ClosePopUp(popUpManager.GetStore());
                }
            }
            break;

        // The signup succeeded, so this logs in with the credentials that SignUp stored.
        case "createUser":
            Login(account, password);
            break;

        case "getFileInfoWithName":
            fileInfo_id = response["id"].ToString();
            fileInfo_createDate = response["__c_at"].ToString();
            fileInfo_updateDate = response["__u_at"].ToString();
            fileInfo_pkgURL = dataOfResponse["pkg"].ToString();
            fileInfo_name = dataOfResponse["name"].ToString();
            fileInfo_categ = dataOfResponse["categ"].ToString();
            fileInfo_ver = dataOfResponse["ver"].ToString();

            // Polled by callers through IsGetDataDone; the fields above are complete once this is
            // true.
            getDataDone = true;
            break;

        case "logMessageSend":
            sendLogDone = true;
            break;

        default:
            break;
    }
}

/// <summary>
/// Sets thumbnails 1 to 10 for the current character. A free character passes false for all of
/// them. Otherwise thumbnail i gets true unless the good named currentCharName plus a two-digit
/// number is owned; for a name X, that checks X01 to X09 and then X10. It does nothing until
/// characters have loaded.
/// </summary>
public void UpdateSceneAnim()
{
    print("ZiZi Voice Current Character :: " + currentCharName);

    if (animationSelect == null) { print("CsAppManager :: animationSelect null"); return; }

    if (mainManager.GetCharacterManager().GetListLength() == 0) { return; }

    for (int i = 1; i <= 10; i++)
    {
        if (FreeCharacter(currentCharacterIndex))
        {
            if (i != 10)
                animationSelect.SetThumnailImg(i, false);
            else
                animationSelect.SetThumnailImg(i, false);
        }
        else
        {
            if (i != 10)
                animationSelect.SetThumnailImg(i, (IsGoodPurchasedByName(currentCharName + "0" + i.ToString())) ? false : true);
            else
                animationSelect.SetThumnailImg(i, (IsGoodPurchasedByName(currentCharName + i.ToString())) ? false : true);
        }
    }
}

public bool FreeCharacter(int charindex)
{
    return mainManager.GetCharacterManager().GetList(charindex).IsFreeCharacter();
}

/// <summary>
/// Errors are routed to the screen that made the request, and most are dropped once the user has
/// left that state. A getFileInfoWithName error still sets getDataDone so that a caller polling
/// IsGetDataDone stops waiting; the file info fields then keep their previous values.
/// </summary>
private void onHappyAPIError(string method, HappyAPI.tError errorCode, string errorMessage)
{
    {
        if (method == ("createUser"))
        {
            if (errorCode == HappyAPI.tError.EmailIsAlreadyUsed)
            {
                signupManager.EmailUsed();
            }
            else if (errorCode == HappyAPI.tError.NetworkError)
            {
                signupManager.NetWorkError();
            }
        }
        else if ((method == "login") || (method == "getUserMeInfo"))
        {
            if (state != State.login)
                return;

            if (errorCode == HappyAPI.tError.NetworkError)
            {
                logingManager.LoginNetWorkError();
            }
            else if (errorCode == HappyAPI.tError.UnknownUser)
            {
                logingManager.LoginInvailedID();
            }
            else if (errorCode == HappyAPI.tError.InvalidPassword)
            {
                logingManager.LoginInvailedPassword();
            }
        }
        else if (method == ("getFileInfoWithName"))
        {
            if (errorCode == HappyAPI.tError.NetworkError)
            {
            }
            getDataDone = true;
        }
        else if (method == ("logout"))
        {
            if (state != State.setting) return;

            if (errorCode == HappyAPI.tError.NetworkError)
                errorManager.NetWorkError();
        }
        else if (method == ("logMessageSend"))
        {
            if (state != State.share) return;

            if (errorCode == HappyAPI.tError.NetworkError)
            {
                errorManager.NetWorkError();
            }
        }
        else if (method == ("buyGoodWithID"))
        {
            if (state != State.selectAnimation) return;

            if (errorCode == HappyAPI.tError.NetworkError)
            {
                errorManager.NetWorkError();
            }
        }
    }
}
#endregion

#region Signup

/// <summary>
/// This only creates the account. The createUser response logs in with the stored email and
/// password, and the login response then sends the held profile through UpdateUserInfo.
/// </summary>
public void SignUp(string _email, string _password, string _nick, int _year, int _month, int _day, bool _isMale)
{
    apiHappy.createUser(_email, _password);
    account = _email;
    password = _password;

    signup_nick = _nick;
    signup_year = _year;
    signup_month = _month;
    signup_day = _day;
    signup_isMale = _isMale;
}

/// <summary>
/// After sending, the held values are reset to an empty nick, -1 for the date parts, and true.
/// </summary>
public void UpdateUserInfo()
{
    apiHappy.updateUserInfo(signup_nick, signup_year, signup_month, signup_day, signup_isMale);

    signup_nick = string.Empty;
    signup_year = signup_month = signup_day = -1;
    signup_isMale = true;
}
#endregion

#region Login

/// <summary>
/// The credentials are kept so that the login response can save them for the next launch.
/// </summary>
public void Login(string _mail, string _password)
{
    account = _mail;
    password = _password;
    apiHappy.login(_mail, _password);
}

#endregion

#region IAP
/// <summary>
/// Coins are added only after the store reports success, by product: coin_1tier gives 10,
/// coin_2tier 30, coin_3tier 60, coin_4tier 100 and coin_5tier 150. An unknown product ID adds
/// nothing. The handler runs whether the purchase succeeded or not, right after any coin request is
/// sent and before the server confirms it.
/// </summary>
public void doIAP(string productID, Action<bool, string> completionHanlder)
{
    iap.purchaseConsumableProduct(productID, (bool didSucceed, string error) =>
    {

        if (didSucceed)
        {

            switch (productID)
            {
                case "coin_1tier": RechargeCoin(10); break;
                case "coin_2tier": RechargeCoin(30); break;
                case "coin_3tier": RechargeCoin(60); break;
                case "coin_4tier": RechargeCoin(100); break;
                case "coin_5tier": RechargeCoin(150); break;
            }

        }

        if (completionHanlder != null)
        {
            completionHanlder(didSucceed, error);
        }
    });
}
#endregion

#region UserCoin
public string GetUserCoin()
{
    return userCoins;
}

public void RechargeCoin(int coinDelta)
{
    apiHappy.modifyUserMeCoin(coinDelta);
}

/// <summary>
/// Throws FormatException when the text is not a whole number.
/// </summary>
public void RechargeCoin(string coinDelta)
{
    int coin = int.Parse(coinDelta);
    apiHappy.modifyUserMeCoin(coin);
}
#endregion

#region Goods
public void GetGoodsList()
{
    apiHappy.listGoods(null, 0, 0, null, null);
}

public void GetGoodInfo(string goodID)
{
    apiHappy.getGoodInfoWithID(goodID);
}

public void BuyGood(string goodID)
{
    apiHappy.buyGoodWithID(goodID);
}

IEnumerator PopUpPurchased()
{
    // Checks once per frame until the purchase popup closes.
    while (popUpManager.GetPurchase().activeSelf)
        yield return null;
    popUpManager.PopUp(popUpManager.GetPurchased());
}
#endregion

#region PromotionCode
public void UsePromotionCode(string promoCode)
{
    apiHappy.usePromotionCode(promoCode);
}
#endregion

#region FindPassword
public void FindPassword(string _mail)
{
    apiHappy.findPassword(_mail);
}
#endregion


public void LogOut()
{
    GetComponent<CsPushTokenManager>().UnRegister();
    apiHappy.logout();
}

public void GetFileInfoWithName(string _name)
{
    getDataDone = false;
    apiHappy.getFileInfoWithName(_name);
}

/// <summary>
/// Does nothing while a request is still outstanding, that is while getDataDone is false.
/// </summary>
public void ResetFileInfo()
{
    if (getDataDone == false) return;

    fileInfo_createDate = string.Empty;
    fileInfo_updateDate = string.Empty;
    fileInfo_pkgURL = string.Empty;
    fileInfo_name = string.Empty;
    fileInfo_categ = string.Empty;
    fileInfo_ver = string.Empty;
}

public bool IsGetDataDone()
{
    return getDataDone;
}

public bool IsSendLogDone()
{
    return sendLogDone;
}

public string GetFIId()
{
    return fileInfo_id;
}

public string GetFICreateDate()
{
    return fileInfo_createDate;
}

public string GetFIUpdateDate()
{
    return fileInfo_updateDate;
}

public string GetFIPkgURL()
{
    return fileInfo_pkgURL;
}


public string GetFIName()
{
    return fileInfo_name;
}

public string GetFICateg()
{
    return fileInfo_categ;
}

public string GetFIVersion()
{
    return fileInfo_ver;
}

#region Log
/// <summary>
/// Returns null for a missing key; a value that is present but is not a Hashtable throws
/// InvalidCastException.
/// </summary>
private Hashtable getHashFromHash(Hashtable hash, string key)
{
    if (hash.ContainsKey(key))
        return (Hashtable)hash[key];
    else
        return null;
}

private string getStrFromHash(Hashtable hash, string key)
{
    if (hash.ContainsKey(key))
        return hash[key].ToString();
    else
        return string.Empty;
}

/// <summary>
/// Returns -1 for a missing key; a value that is not numeric text throws FormatException.
/// </summary>
private int getIntFromHash(Hashtable hash, string key)
{
    if (hash.ContainsKey(key))
        return System.Convert.ToInt32(hash[key].ToString());
    else
        return -1;
}

// Make log after sending complete.
// logMessageSend(TWIT|FB|MAIL)
public void logMessageSend(string _via, string _fileID)
{
    // Cleared so that IsSendLogDone reports false until the response arrives; an error response
    // leaves it false.
    sendLogDone = false;
    apiHappy.logMessageSend(_via, _fileID);
}
#endregion

#region Sound

/// <summary>
/// Flags for the guide vocal, music and own voice tracks. UpdateVolumes turns each one into a
/// volume of 1 or 0 on the engine, so changing a flag has no audible effect until UpdateVolumes
/// runs.
/// </summary>
private bool isVocalOn;
private bool isMROn;
private bool isMyVoiceOn;

private int totalSize;
private DateTime mNowTime;
private string bgm_file;
private float vol;
private float echo;

bool isSetAudio;
bool is_open_web;

/// <summary>
/// Passed to loadEmptyMusic as the length of the empty music track.
/// </summary>
private int talk_time = 30;

/// <summary>
/// Static, so the bridge is created once and shared across instances and scene loads.
/// </summary>
private static RASBridge ras = null;

private void VideoSupportDevice()
{
	Kamcord.WhitelistAll();
}

public void RasStartEngine()
{
    ras.startEngine();
}

public void RasStopEngine()
{
    ras.stopEngine();
}

/// <summary>
/// The bridge is created only once per process, but startEngine runs on every call. After that, all
/// three tracks are switched on, and the effect is reset to none, which also stops playback and
/// rewinds to 0.
/// </summary>
public void RasInit()
{
    if (ras == null)
    {
        ras = new RASBridge();
        ras.create();
    }
    ras.startEngine();

    isMROn = true;
    isMyVoiceOn = true;
    isVocalOn = true;

    UpdateVolumes();

    SetVoiceEffect("none");
}

private void UpdateVolumes()
{
    ras.setMRVol(isMROn ? 1.0f : 0f);
    ras.setMyVocalVol(isMyVoiceOn ? 1.0f : 0f);
    ras.setGuideVol(isVocalOn ? 1.0f : 0f);
}

/// <summary>
/// An existing cached copy is kept, so a changed file in streaming assets is not copied again while
/// the cache still holds the old one.
/// </summary>
private void CopyFileToCache(string fname)
{
    string path = Application.temporaryCachePath + "/" + fname;

    if (File.Exists(path)) { return; }

    string file = Application.streamingAssetsPath + "/" + fname;
    File.Copy(file, path);
}

/// <summary>
/// Stops playback and rewinds before unloading, so the engine is idle when the music is swapped.
/// With bgm set to talk, the engine loads empty music of talk_time length.
/// </summary>
public void LoadMusic()
{
	OnMusicStop();
	SetPos(0);

	UnloadMusic();

    string bgm = "talk";
	switch(bgm) {
		case "talk":
		ras.loadEmptyMusic(talk_time);
		break;
		default:
		string music = Application.temporaryCachePath + "/" + bgm_file;

		CopyFileToCache(bgm_file);
		ras.loadMusic(music);
		break;
	}

	// Turns the guide vocal and own voice back on, overriding any muting left by recording.
	isVocalOn = true;
	isMyVoiceOn = true;
	UpdateVolumes();
}

public void UnloadMusic()
{
    ras.unloadMusic();
}

public void LoadRecord(string fpath)
{
    // A missing file is skipped silently.
    if (File.Exists(fpath) == false) return;

    if (ras.loadRecord(fpath) == false)
    {
    }
}

public void LoadRecFile(string file)
{
    string fname = Application.persistentDataPath + "/" + file + ".wav";
    isVocalOn = true;

    if (ras.loadRecord(fname) == true) { }
}

/// <summary>
/// The mix is written to talk.wav, the same file that setRecordClip later loads. Any old file is
/// deleted first; if the mixdown fails, the partial output is deleted too and false is returned.
/// </summary>
public bool SaveRecord()
{
	string file_name = "talk";
    string fname = Application.persistentDataPath + "/" + file_name + ".wav";
	if(File.Exists(fname)) File.Delete(fname);
    if (ras.mixdown2WAV(fname) == true) { return true; }

    File.Delete(fname);
    return false;
}

public void SetClip()
{
    // isSetAudio is false while a load may still be running, so that load is stopped before a new
    // one starts.
    if (isSetAudio == false)
    {
        StopCoroutine("setRecordClip");
    }

    StartCoroutine("setRecordClip");
}

public void UnloadClip()
{
    if (audio.clip != null)
    {
        audio.clip = null;
    }
}

/// <summary>
/// Loads talk.wav through WWW with a file URL as a 2D streamed clip. isSetAudio stays false until
/// the clip is attached, so callers poll IsSetAudio before calling AudioPlay.
/// </summary>
private IEnumerator setRecordClip()
{
    isSetAudio = false;

    string wavPath = Application.persistentDataPath + "/talk.wav";

    WWW www = new WWW("file://" + wavPath);
    yield return www;

    AudioClip clips = www.GetAudioClip(false, true);
    audio.clip = clips;
    audio.time = 0f;
    audio.loop = false;

    isSetAudio = true;
}

public void AudioPlay()
{
    // Without a loaded clip this does nothing, and a clip that is already playing is not
    // restarted.
    if (audio.clip == null) { return; }

    if (audio.isPlaying != true)
    {
        audio.Play();
    }
}

public bool AudioIsPlaying()
{
    return audio.isPlaying;
}

public void AudioStop()
{
    if (audio.isPlaying == true)
    {
        audio.Stop();
    }
}

public bool IsSetAudio()
{
    return isSetAudio;
}

public void OnMusicStart()
{

    if (IsPlaying() == false)
    {
        ras.startPlayback();
    }
}

public void OnMusicStop()
{
    OnPause();
}

/// <summary>
/// Ignored while a recording is already running. The flags keep the guide vocal on and mute own
/// voice during capture, but they reach the engine only at the next UpdateVolumes call.
/// </summary>
public void OnRecordStart()
{
    if (IsRecording() == false)
    {
        isVocalOn = true;
        isMyVoiceOn = false;

        ras.startRecord();
    }
}

public void OnRecordStop()
{
    OnPause();

    isVocalOn = false;
    isMyVoiceOn = true;
}

/// <summary>
/// Resets the flags to the recording setup so that another take can start; as with recording, they
/// reach the engine only through UpdateVolumes.
/// </summary>
public void OnRecordRetry()
{
    isMyVoiceOn = false;
    isVocalOn = true;
}

/// <summary>
/// Recording is also stopped through stopPlayback; nothing is sent to the engine when it is idle.
/// </summary>
public void OnPause()
{
    if (IsPlaying() == true || IsRecording() == true)
        ras.stopPlayback();
}

/// <summary>
/// Loads the page first and then sets the margins. The view is not shown until ShowWeb is called.
/// </summary>
public void OpenWeb(string url)
{
    WebMediator.LoadUrl(url);
    setWebMargin(0, 0, 0);
    is_open_web = true;
}

public void ShowWeb()
{
    WebMediator.Show();
}

/// <summary>
/// Loading about:blank after hiding stops the page and clears it for the next OpenWeb. hideWeb, by
/// contrast, only hides the view and leaves is_open_web set.
/// </summary>
public void closeWeb()
{
    WebMediator.Hide();
    WebMediator.LoadUrl("about:blank");
    is_open_web = false;
}

public void hideWeb()
{
    WebMediator.Hide();
}

public void setWebMargin(int left, int right, int bottom)
{
    // The top margin is one thirteenth of the screen height, using integer division: a height of
    // 1920 gives 147.
    int top = Screen.height / 13;
    WebMediator.SetMargin(left, top, right, bottom);
}

public void SetState(State st)
{
    // savedState is not overwritten while the state is transition, so moving from main to
    // transition to share leaves savedState as main.
    if (state != State.transition)
        savedState = state;

    state = st;

    // Each receiver gets OnStateChange with the new state; receivers without that method are
    // skipped.
    foreach (Transform obj in StateChangeReceivers)
    {
        obj.SendMessage("OnStateChange", state, SendMessageOptions.DontRequireReceiver);
    }
}

public void SetCurrentCharacter(int index)
{
    currentCharacterIndex = index;
}

public void SetSendingText(bool value)
{
    isSendingText = value;
}

/// <summary>
/// Clamps the value to the range 0 to 1 before sending it: 1.4 becomes 1 and -0.2 becomes 0.
/// SetEcho below does the same.
/// </summary>
public void SetVol(float value)
{
    vol = value;
    if (vol < 0f)
        vol = 0f;
    else if (vol > 1f)
        vol = 1f;

    ras.setVolume(vol);
}

public void SetEcho(float value)
{
    echo = value;
    if (echo < 0f)
        echo = 0f;
    else if (echo > 1f)
        echo = 1f;

    ras.setEchoVol(echo);
}

/// <summary>
/// Ignored while recording; negative positions are clamped to 0.
/// </summary>
public void SetPos(int pos)
{
    if (IsRecording() == false)
    {
        if (pos < 0) { pos = 0; }
        ras.setPos(pos);
    }
}

/// <summary>
/// Maps list keys to file names. The numbers do not follow the key order (list6 gives file 8 and
/// list8 gives file 6), and keys that are not listed, such as list5, keep the previous file.
/// </summary>
public void SetBGM(string bgm)
{
    switch (bgm)
    {
        case "list0":
            bgm_file = "HappyVoice_1.rgg";
            break;
        case "list1":
            bgm_file = "HappyVoice_2.rgg";
            break;
        case "list2":
            bgm_file = "HappyVoice_3.rgg";
            break;
        case "list3":
            bgm_file = "HappyVoice_4.rgg";
            break;
        case "list4":
            bgm_file = "HappyVoice_5.rgg";
            break;
        case "list6":
            bgm_file = "HappyVoice_8.rgg";
            break;
        case "list7":
            bgm_file = "HappyVoice_7.rgg";
            break;
        case "list8":
            bgm_file = "HappyVoice_6.rgg";
            break;
    }
}

/// <summary>
/// Always stops and rewinds first. An unknown effect name keeps the current effect.
/// </summary>
public void SetVoiceEffect(string effect)
{
    OnMusicStop();
    SetPos(0);

    switch (effect)
    {
        case "none":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.NONE);
            break;
        case "mos":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.MOSQUITLO);
            break;
        case "bear":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.BEAR);
            break;
        case "cave":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.CAVE);
            break;
        case "robot":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.ROBOT);
            break;
        case "devil":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.DEVIL);
            break;
        case "helium":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.HELIUM);
            break;
        case "echo":
            ras.setVoiceEffect(RASBridge.kVoiceEffect.ECHO);
            break;
    }

    // The character is also interrupted only on the effect screen and only when an animator
    // manager exists. In that case its pending PlayNextAnim and WaitTalk invokes and all its
    // coroutines are cancelled, and then animation 10 plays if it was talking, or animation 9
    // otherwise.
    if (state != State.selectEffect) { return; }
    if (!animatorManager) { return; }

    //talk anim canceling
    if (animatorManager.isTalk == true)
    {
        animatorManager.CancelInvoke("PlayNextAnim");
        animatorManager.CancelInvoke("WaitTalk");
        animatorManager.StopAllCoroutines();

        animatorManager.isTalk = false;
        animatorManager.ChangeAnim(10);
    }

    else
    {
        animatorManager.CancelInvoke("PlayNextAnim");
        animatorManager.CancelInvoke("WaitTalk");
        animatorManager.StopAllCoroutines();

        animatorManager.ChangeAnim(9);
    }
}

public State GetState()
{
    return state;
}

public State GetSavedState()
{
    return savedState;
}

public int GetCurrentCharacter()
{
    return currentCharacterIndex;
}

public bool IsOpenWeb()
{
    return is_open_web;
}

public bool IsSendingText()
{
    return isSendingText;
}

public bool IsRecording()
{
    return ras.isRecording(); //returns true or false 
}

public bool IsPlaying()
{
    return ras.isPlaying(); //returns true or false
}

public int GetLen()
{
    return ras.getLen();
}

public int GetPos()
{
    return ras.getPos();
}

public float GetVol()
{
    return ras.getVolume();
}

public int GetAudioTime()
{
    // Converts seconds to whole milliseconds with truncation: 2.3456 seconds gives 2345.
    float f_time = audio.time * 1000.0f;
    int time = (int)f_time;
    return time;
}

public float GetMicLevel(int _time)
{
    // Reads the live input level while recording, and otherwise the level of the recorded take at
    // _time.
    if (IsRecording() == true)
    {
        return ras.getInLevel();
    }

    else
    {
        return ras.getRecordedLevel(_time);
    }
}

#endregion

#region VoiceEffect GameObjectLayer

/// <summary>
/// Looks up each material's shader again by name and assigns it back. The materials are shared, so
/// every renderer using them is affected. Empty material slots and shaders that cannot be found by
/// name are left unchanged.
/// </summary>
public void _refresh_shader(GameObject go)
{
    Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
    for (int i = 0; i < renderers.Length; ++i)
    {
        for (int j = 0, cnt = renderers[i].sharedMaterials.Length; j < cnt; j++)
        {
            var m = renderers[i].sharedMaterials[j];
            if (m != null && m.shader != null)
            {
                Shader shader = Shader.Find(m.shader.name);
                if (shader != null)
                {
                    renderers[i].sharedMaterials[j].shader = shader;
                }
            }
        }
    }
}

#endregion

#region GuideLine Adjusting

public GameObject defualtBackground;
public GameObject resizeContoller;
public GameObject resizeContollerBtn;

/// <summary>
/// Objects that receive OnStateChange on every SetState call.
/// </summary>
public List<Transform> StateChangeReceivers = new List<Transform>();

/// <summary>
/// Objects told when each manager is registered. The message carries no argument, so receivers
/// fetch the manager through GetContiManager, GetAnimatorManager or GetSoundManager.
/// </summary>
public List<GameObject> contiListener = new List<GameObject>();
public List<GameObject> animatorListener = new List<GameObject>();
public List<GameObject> soundListener = new List<GameObject>();

public bool uiCamlayerForResize = true;
/// <summary>
/// Frame duration used by GetCurrentAnimTime to adjust animation lengths.
/// </summary>
public float animFrame = 0.3f;

CsContiManager contiManager;
CsAnimatorManager animatorManager;
CsSoundManager soundManager;

public bool characterLoadDone;

public Animator dummyAnimator;
public float playTime = 0f;
bool GetTime;
float talkTime = 0f;

public void SetContiManager(GameObject _contiManager)
{
    contiManager = _contiManager.GetComponent<CsContiManager>();

    for (int i = 0, cnt = contiListener.Count; i < cnt; i++)
    {
        contiListener[i].SendMessage("SetContiManager", SendMessageOptions.DontRequireReceiver);
    }
}

public void SetAnimatorManager(GameObject _animatorManager)
{
    animatorManager = _animatorManager.GetComponent<CsAnimatorManager>();

    for (int i = 0, cnt = animatorListener.Count; i < cnt; i++)
    {
        animatorListener[i].SendMessage("SetAnimatorManager", SendMessageOptions.DontRequireReceiver);
    }
}

public void SetSoundManager(GameObject _soundManager)
{
    soundManager = _soundManager.GetComponent<CsSoundManager>();

    for (int i = 0, cnt = soundListener.Count; i < cnt; i++)
    {
        soundListener[i].SendMessage("SetSoundManager", SendMessageOptions.DontRequireReceiver);
    }
}

public CsContiManager GetContiManager()
{
    return contiManager;
}

public CsAnimatorManager GetAnimatorManager()
{
    return animatorManager;
}

public CsSoundManager GetSoundManager()
{
    return soundManager;
}

public void SetChacterLoadDone(bool loadDone)
{
    characterLoadDone = loadDone;
}

public bool IsCharacterLoadDone()
{
    return characterLoadDone;
}

public void SetContiTime(int index)
{
    StartCoroutine("SetAnimTime", index);
}

/// <summary>
/// Measures the combined length of a conti entry's start and end animations on the dummy Animator.
/// Each controller swap is followed by a frame wait so that the state info reflects the new
/// controller. playTime is 0 at first and holds only the start length until the last step, so
/// GetContiTime is complete three frames after SetContiTime.
/// </summary>
IEnumerator SetAnimTime(int index)
{
    playTime = 0f;

    dummyAnimator.runtimeAnimatorController = contiManager.startAnim[index];
    yield return null;

    playTime = GetCurrentAnimTime();

    yield return null;

    dummyAnimator.runtimeAnimatorController = contiManager.endAnim[index];
    yield return null;

    playTime += GetCurrentAnimTime();
}

/// <summary>
/// Index 0 measures the character's own controller in slot 10; every other index uses the conti
/// talk animation. talkTime updates one frame later, so GetTalkTime returns the old value until
/// then. Callers must run this through StartCoroutine.
/// </summary>
public IEnumerator calcTalkTime(int index)
{
    if (index == 0)
    {
        dummyAnimator.runtimeAnimatorController = animatorManager.characterControllers[10];
        yield return null;
        talkTime = GetCurrentAnimTime();
    }
    else
    {
        dummyAnimator.runtimeAnimatorController = contiManager.talkAnim[index];
        yield return null;
        talkTime = GetCurrentAnimTime();
    }
}

public float GetTalkTime()
{
    return talkTime;
}

public float GetCurrentAnimTime()
{
    // For Animator animation length , we know the animation will be the length where animtion's frame is integer. (if frame is 0.3, an ani is 5.9, ani plays fine. If frame is 0.3, an ani set integer 6.0, and real ani has trailing 0.101 frames)
    // GetCurrentAnimatorStateInfo(0).length; function return exact frame value with out any processing.
    // for mapping it to exact frame, I calced it.

    float ret = dummyAnimator.GetCurrentAnimatorStateInfo(0).length;
    // Worked through with animFrame 0.3 and a length of 5.9: the whole part is 5 and the fraction
    // 0.9. Then 0.9 times 0.3 is 0.27, plus 5 times 0.3 gives 1.77, and multiplying by 1/0.3 gives
    // 5.9 again, up to float rounding.
    int temp = (int)ret;
    ret -= temp;
    
    ret /= (1.0f/animFrame);
    ret += temp*animFrame;
    ret *= (1.0f/animFrame);

    return ret;
}

public float GetContiTime()
{
    return playTime;
}

//GuideLine Adjustment

public void ActBG()
{
    if (defualtBackground)
    {
        defualtBackground.SetActive(true);
    }
}

public void DeactBG()
{
    if (defualtBackground)
    {
        defualtBackground.SetActive(false);
    }
}

/// <summary>
/// Swaps the texture in place. The background is switched on only when it was hidden and album.isBg
/// is false.
/// </summary>
public void SetBG(Texture2D tex)
{
    if (defualtBackground)
    {
        defualtBackground.renderer.material.mainTexture = tex;
    }

    if (defualtBackground.activeSelf == false)
    {
        if (album.isBg == false)
        {
            defualtBackground.SetActive(true);
        }
    }
}

/// <summary>
/// The controller sprite takes the given size and position, and its button is placed at (w/2,
/// -h/2): a size of 400 by 300 puts it at (200, -150).
/// </summary>
public void SettingController(float x, float y, float w, float h)
{
    resizeContoller.GetComponent<UISprite>().width = (int)w;
    resizeContoller.GetComponent<UISprite>().height = (int)h;

    resizeContoller.transform.localPosition = new Vector3(x, y, 0);
    resizeContollerBtn.transform.localPosition = new Vector3(w / 2, -h / 2, 0);

}

/// <summary>
/// Hides the controller through alpha and disabled colliders but keeps its object active, so
/// ActController can restore it with VisibleController.
/// </summary>
public void InvisibleController()
{
    resizeContoller.GetComponent<UISprite>().alpha = 0;
    resizeContoller.GetComponent<BoxCollider>().enabled = false;
    resizeContollerBtn.GetComponent<BoxCollider>().enabled = false;
}

public void VisibleController()
{
    resizeContoller.GetComponent<UISprite>().alpha = 1;
    resizeContoller.GetComponent<BoxCollider>().enabled = true;
    resizeContollerBtn.GetComponent<BoxCollider>().enabled = true;
}

public void ActController()
{
    // An active controller may have been hidden by InvisibleController, so it is made visible
    // again. An inactive one is only activated and keeps the alpha and collider state it had.
    if (resizeContoller.activeSelf == true)
    {
        VisibleController();
    }
    else
    {
        resizeContoller.SetActive(true);
    }
}

public void DeactController()
{
    resizeContoller.SetActive(false);
}

#endregion

#region Custom BG && Album
public GameObject customBG;
public GameObject customBG_touchPanel_ui;
public GameObject customBG_touchPanel_anim;
public Texture2D photo;

public float newWidth;
public float newHeight;
public bool rot90 = false;

/// <summary>
/// False while GetPhoto is loading and true once the new background is shown.
/// </summary>
bool getPhoto;
/// <summary>
/// EXIF orientation of the last file read by PhotoSet; CheckExif and GetPhoto act on it.
/// </summary>
int photoOrientation;

public GameObject photoLoading;

public CsBgm BGM;
public CsConnectMainAssetBundle connector;

public void TouchCustomBG()
{
    if (customBG.activeSelf == false)
    {
        return;
    }
    else
    {
        customBG.GetComponent<CsControlCustomBG>().touchBg = true;
    }
}

/// <summary>
/// Stores the current scale as the saved size for CsControlCustomBG, centers and unrotates the
/// background, shows it, and advances the tutorial.
/// </summary>
public void AlbumChooseSuccess()
{
    album.CustomBGSet();

    customBG.GetComponent<CsControlCustomBG>().savedWidth = customBG.transform.localScale.x;
    customBG.GetComponent<CsControlCustomBG>().savedHeight = customBG.transform.localScale.y;
    customBG.transform.localPosition = new Vector3(0f, 0f, 0f);
    customBG.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
    ActiveCustomBG(true);

    photoLoading.SetActive(false);
    getPhoto = true;
    ExtraStep();
}

public void AlbumChooseCancel()
{
    PhotoLoadingDone();
}

public void SetCustomBG(GameObject _customBG)
{
    customBG = _customBG;
}

public void GetPhotoFromPath(string _path)
{
    GetPhoto(_path);
}

public void PhotoLoadingDone()
{
    photoLoading.SetActive(false);
}

/// <summary>
/// Loads the file, applies the EXIF rotation to the parent, and then scales the quad to cover a
/// 1080 by 1920 frame, with scale equal to the size in pixels divided by 960.
/// </summary>
private void GetPhoto(string _path)
{
    getPhoto = false;
    rot90 = false;

    PhotoSet(_path);
    CheckExif();

    float _Width;
    float _Height;

    // wider than 9:16
    if (16 * photo.width > 9 * photo.height)
    {
        // For a 1920 by 1080 photo, 30720 is greater than 9720, so the width is 1080 and the
        // height is 1080*1080/1920 = 607 by integer division, giving a scale of (1.125, 0.632).
        _Width = 1080f;
        _Height = (1080 * photo.height) / photo.width;
        customBG.transform.localScale = new Vector3(_Width / 960, _Height / 960, _Height / 960);

    }

    // taller than 9:16
    else if (16 * photo.width < 9 * photo.height)
    {
        // For a 1000 by 2000 photo, the width is 1920*1000/2000 = 960 and the height is 1920,
        // giving a scale of (1, 2).
        _Width = (1920 * photo.width) / photo.height;
        _Height = 1920f;
        customBG.transform.localScale = new Vector3(_Width / 960, _Height / 960, _Height / 960);

    }

    // exactly 9:16
    else
    {
        // 1080/960 and 1920/960, the same values the branches above give at exactly 9:16.
        customBG.transform.localScale = new Vector3(1.125f, 2.0f, 2.0f);
    }

    // photos taken in landscape mode are scaled further
    if ((photoOrientation == 6) || (photoOrientation == 8))
    {
        // Orientations 6 and 8 turn the image a quarter turn, while the aspect tests above use the
        // unrotated pixel size. The scale is therefore multiplied by 16/9 or 9/16 to fit the
        // rotated shape; an exactly 9:16 photo is not rescaled.
        rot90 = true;

        if (16 * photo.width > 9 * photo.height)
        {
            customBG.transform.localScale *= (16 / 9f);
        }

        else if (16 * photo.width < 9 * photo.height)
        {
            customBG.transform.localScale *= (9 / 16f);
        }
    }

    if (customBG.renderer.material.mainTexture != null)
        customBG.renderer.material.mainTexture = null;

    customBG.renderer.material.mainTexture = photo;
    // Saves the new scale as the size that CsControlCustomBG works from when the user adjusts the
    // background.
    customBG.GetComponent<CsControlCustomBG>().savedWidth = customBG.transform.localScale.x;
    customBG.GetComponent<CsControlCustomBG>().savedHeight = customBG.transform.localScale.y;
    customBG.transform.localPosition = new Vector3(0f, 0f, 0f);
    customBG.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
    ActiveCustomBG(true);

    photoLoading.SetActive(false);
    getPhoto = true;
    ExtraStep();
}

/// <summary>
/// Undoes CheckExif's rotation on the parent and resets the grandparent's scale to 1.
/// </summary>
public void ExifReset()
{
    Transform customBG_Root = customBG.transform.parent;
    Transform customBG_Middle = customBG_Root.transform.parent;
    Transform Emperor_Root = customBG_Middle.transform.parent;

    customBG_Root.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
    customBG_Middle.localScale = new Vector3(1f, 1f, 1f);
}

public void CheckExif()
{
    Transform customBG_Root = customBG.transform.parent;
    Transform customBG_Middle = customBG_Root.transform.parent;
    Transform Emperor_Root = customBG_Middle.transform.parent;

    // Ori 1 is default value.
    customBG_Root.rotation = Quaternion.Euler(new Vector3(customBG_Root.rotation.x, customBG_Root.rotation.y, 0f));
    // Any value other than 3, 6 or 8, including the mirrored EXIF orientations, keeps the z
    // rotation at 0, the same as 1.
    switch (photoOrientation)
    {
        case 1:
            break;
        case 3:
            // 180
            customBG_Root.rotation = Quaternion.Euler(new Vector3(customBG_Root.rotation.x, customBG_Root.rotation.y, 180f));
            break;
        case 6:
            // 90 CW
            customBG_Root.rotation = Quaternion.Euler(new Vector3(customBG_Root.rotation.x, customBG_Root.rotation.y, -90f));
            break;
        case 8:
            // 90 CCW
            customBG_Root.rotation = Quaternion.Euler(new Vector3(customBG_Root.rotation.x, customBG_Root.rotation.y, 90f));
            break;

    }
}

/// <summary>
/// Reads the EXIF orientation before decoding the image. A previous photo is unloaded only when the
/// new file exists; a missing file hides the loading indicator and leaves photo unchanged.
/// </summary>
private void PhotoSet(string _path)
{

    // LoadImage replaces the 1 by 1 size with the decoded image's size.
    Texture2D tex = new Texture2D(1, 1);

    if (File.Exists(_path) == true)
    {
        byte[] data = File.ReadAllBytes(_path);
        ExifLib.JpegInfo info = ExifLib.ExifReader.ReadJpeg(data);

        // Test Exif Param (Orientation)
        photoOrientation = (int)info.Orientation;

        if (photo != null)
        {
            UnloadPhoto();
        }


        if (data.Length > 0)
        {
            tex.LoadImage(data);
            photo = tex;
        }
    }

    else
    {
        photoLoading.SetActive(false);
        return;
    }
}

/// <summary>
/// Destroys the texture on the background material, then forces garbage collection and unloads
/// unused assets to release the photo's memory before hiding the background.
/// </summary>
public void UnloadPhoto()
{
    if (photo != null)
    {
        photo = null;
    }

    if (customBG.renderer.material.mainTexture != null)
    {
        DestroyImmediate(customBG.renderer.material.mainTexture);
        customBG.renderer.material.mainTexture = null;
    }

    System.GC.Collect();
    Resources.UnloadUnusedAssets();
    ActiveCustomBG(false);
}

/// <summary>
/// Resamples with bilinear lookups: pixel i is column i % width and row i / width, sampled at those
/// values divided by the target size. For a 4 by 4 target, i = 5 is column 1, row 1, sampled at
/// (0.25, 0.25). Apply uploads the pixels and rebuilds the mipmaps.
/// </summary>
private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
{
    Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
    Color[] pixels = result.GetPixels(0);
    float incX = (1.0f / (float)targetWidth);
    float incY = (1.0f / (float)targetHeight);
    for (int i = 0; i < pixels.Length; i++)
    {
        pixels[i] = source.GetPixelBilinear(incX * ((float)i % (float)targetWidth), incY * Mathf.Floor((float)(i / targetWidth)));
    }
    result.SetPixels(pixels, 0);
    result.Apply();

    return result;
}
#endregion

#region customBG
public void ActiveCustomBG(bool _active)
{
    customBG.SetActive(_active);
}
#endregion

#region UI camera Layer
public LayerMask uiCameraResize;
public LayerMask uiCameraNoResize;
public LayerMask animationCameraResize;
public LayerMask animationCameraNoResize;

public Camera uiCamere;
public Camera[] animationCamera;

/// <summary>
/// Switches the culling masks of the UI camera and of every animation camera between the resize and
/// no-resize layer sets; a missing camera or camera array is skipped.
/// </summary>
public void UiCameraLayerForResize(bool isResize)
{
    uiCamlayerForResize = isResize;
    if (uiCamere != null)
        uiCamere.cullingMask = isResize ? uiCameraResize : uiCameraNoResize;
    for (int i = 0; animationCamera != null && i < animationCamera.Length; i++)
        animationCamera[i].cullingMask = isResize ? animationCameraResize : animationCameraNoResize;
}
#endregion

#region BG anim touch control
public Animator bgRoot;

public void UiTouch(bool _uiTouch)
{
}
#endregion

#region BG anim change
public void StartPhotoAnim(RuntimeAnimatorController _photoAnim)
{
    bgRoot.runtimeAnimatorController = null;
    bgRoot.runtimeAnimatorController = _photoAnim;
}

/// <summary>
/// Removing the controller stops the animation but leaves child 0 wherever the animation moved it,
/// so its position, scale and rotation are reset directly.
/// </summary>
public void ResetPhotoAnim()
{
    bgRoot.runtimeAnimatorController = null;
    bgRoot.transform.GetChild(0).localPosition = new Vector3(0f, 0f, 0f);
    bgRoot.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
    bgRoot.transform.GetChild(0).eulerAngles = new Vector3(0f, 0f, 0f);
}
#endregion

#region Tutorial

public CsTutorialManager tutorialManager;
public Transform tutorialPref;

public bool isTutorialPlaying = true;

/// <summary>
/// A missing TutorialDone.xml file means the tutorial runs: the prefab is created under this object
/// at z -300, in front of the main UI. Otherwise TutorialDone runs at once to enable the main grid
/// colliders.
/// </summary>
void InitTutorial()
{
    if (File.Exists(Application.persistentDataPath + "/TutorialDone.xml") == false)
    {
        var tuto = Instantiate(tutorialPref) as Transform;
        tutorialManager = tuto.GetComponent<CsTutorialManager>();
        tutorialManager.transform.parent = transform;
        tutorialManager.transform.localScale = new Vector3(1f, 1f, 1f);
        tutorialManager.transform.localPosition = new Vector3(0f, 0f, -300f);
        tutorialManager.gameObject.SetActive(true);
    }
    else
    {
        TutorialDone();
    }
}


/// <summary>
/// Once this runs, tutorialManager is null, so every method below that passes calls to the tutorial
/// does nothing. It also runs after each successful login.
/// </summary>
public void TutorialDone()
{
    if (tutorialManager != null)
    {
        tutorialManager.Done();
    }

    tutorialManager = null;
    tutorialPref = null;

    for (int i = 0; i < mainManager.mainGridList.Count; i++)
    {
        mainManager.mainGridList[i].GetComponent<BoxCollider>().enabled = true;
    }

    isTutorialPlaying = false;
}

public void TutorialPlay()
{
    if (tutorialManager != null)
    {
        // isTutorialPlaying is set only while a tutorial manager still exists.
        isTutorialPlaying = true;
        tutorialManager.Play();
    }
}

public void TutorialStop()
{
    if (tutorialManager != null)
    {
        tutorialManager.Stop();
    }
}

public void StartNextStep()
{
    if (tutorialManager != null)
    {
        tutorialManager.StartNextStep();
    }
}

public void StopNextStep()
{
    if (tutorialManager != null)
    {
        tutorialManager.StopNextStep();
    }
}

public void PlayDownloadText()
{
    if (tutorialManager != null)
    {
        tutorialManager.PlayDownloadText();
    }
}

public void StopDownloadText()
{
    if (tutorialManager != null)
    {
        tutorialManager.StopDownloadText();
    }
}

public void PlayTouchMeText()
{
    // The touch-me text plays only on the main screen.
    if (tutorialManager != null && state == State.main)
    {
        tutorialManager.PlayTouchMeText();
    }
}

public void StopTouchMeText()
{
    if (tutorialManager != null)
    {
        tutorialManager.StopTouchMeText();
    }
}

public void TouchBlock()
{
    if (tutorialManager != null)
    {
        tutorialManager.TouchBlock();
    }
}

public void ExtraStep()
{
    if (tutorialManager != null)
    {
        tutorialManager.ExtraStep();
    }
}

public void FadeBackBtn(bool fade)
{
    if (tutorialManager != null)
    {
        tutorialManager.FadeBackBtn(fade);
    }
}

public void ChangeBGUI()
{
    if (tutorialManager != null)
    {
        tutorialManager.ChangeBGUI();
    }
}
public void ChangeCharacterUI()
{
    if (tutorialManager != null)
    {
        tutorialManager.ChangeCharacterUI();
    }
}

public void ActiveAnimationCp()
{
    StartCoroutine("ActAnimationCp");
}

public void DeactiveAnimationCp()
{
    StartCoroutine("DeactAnimationCp");
}

public void ActiveDoneBtn()
{
    StartCoroutine("ActDone");
}

public void ActiveChangeBtn()
{
    StartCoroutine("ActChange");
}

/// <summary>
/// Turns the colliders off at once, then over about ten frames darkens the tint in alpha steps of
/// 0.1, from white to half grey, using color = 1 - alpha/2.
/// </summary>
IEnumerator DeactAnimationCp()
{
    nameBox.GetComponent<BoxCollider>().enabled = false;
    doneBtn.GetComponent<BoxCollider>().enabled = false;
    touchBg.SetActive(false);

    float alpha = 0f;
    while (alpha < 1f)
    {
        alpha += 0.1f;
        if (alpha > 1f)
        {
            alpha = 1f;
        }
        Color col = new Color(1f - (alpha / 2), 1f - (alpha / 2), 1f - (alpha / 2));
        nameBox.color = col;
        doneBtn.color = col;
        yield return null;
    }
}

IEnumerator ActAnimationCp()
{
    // Shows the touch background again, then counts alpha down over about ten frames.
    touchBg.SetActive(true);
    float alpha = 1f;
    while (alpha > 0f)
    {
        alpha -= 0.1f;
        if (alpha < 0f)
        {
            alpha = 0f;
        }
        yield return null;
    }
}

/// <summary>
/// Reverse of DeactAnimationCp for the name box: the collider turns on at once, and the tint moves
/// from half grey back to white over about ten frames. ActDone does the same for the done button.
/// </summary>
IEnumerator ActChange()
{
    nameBox.GetComponent<BoxCollider>().enabled = true;

    float alpha = 1f;
    while (alpha > 0f)
    {
        alpha -= 0.1f;
        if (alpha < 0f)
        {
            alpha = 0f;

        }
        Color col = new Color(1f - (alpha / 2), 1f - (alpha / 2), 1f - (alpha / 2));
        nameBox.color = col;
        yield return null;
    }
}

IEnumerator ActDone()
{
    doneBtn.GetComponent<BoxCollider>().enabled = true;
    float alpha = 1f;
    while (alpha > 0f)
    {
        alpha -= 0.1f;
        if (alpha < 0f)
        {
            alpha = 0f;

        }
        Color col = new Color(1f - (alpha / 2), 1f - (alpha / 2), 1f - (alpha / 2));
        doneBtn.color = col;
        yield return null;
    }
}

/// <summary>
/// Tinted and enabled by the four coroutines above.
/// </summary>
public UISprite nameBox;
public UISprite doneBtn;
public GameObject touchBg;
#endregion

#region FindNautral

/// <summary>
/// Depth-first search by name that also checks _parent itself. Each child is checked by name and
/// then through its subtree before the next child, so the first match in child order wins. Returns
/// null when nothing matches.
/// </summary>
public Transform FindFromChid(Transform _parent, string _name) {
	int cnt = _parent.childCount;

	if (_parent.name == _name) return _parent;

	for (int i = 0; i < cnt; i++) {
		if (_parent.GetChild (i).name == _name) return _parent.GetChild (i);
		else if (FindFromChid (_parent.GetChild (i), _name) != null) return FindFromChid (_parent.GetChild (i), _name);
	}
	return null;
}
#endregion
}

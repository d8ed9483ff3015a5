using UnityEngine;
using System;
using System.Collections;

public class HappyAPI : MonoBehaviour {
    private const string    CLASS_NAME = "com.wapplecloud.libwapple.wappleWrapper";
    
#if WAPPLE_QA
    private const string    URL = "http://qa.api.service.example";
#else
    private const string    URL = "https://api.service.example";
#endif

    private static AndroidJavaObject api = null;
    private AndroidJavaObject androidContext;

    //play timer add coin
    private static long oldTime;

    //user info
    private string user_email;

    private string user_token;

    //delegate

    public delegate void ResponseDelegate(string method, Hashtable response);
    public delegate void ErrorDelegate(string method, tError errorCode, string errorMessage);
    public event ResponseDelegate onAPIResponse;
    public event ErrorDelegate onAPIError;
    

	public void setLocale(string locale)
    {
        api.Call("setLocale", locale);
    }
    
    //User
    public void createUser(string email, string password)
    {
        api.Call("createUser", email, password);
    }
    
    public void updateUserInfo(string nick, int year, int month, int day, bool isMale)
    {
        api.Call("updateUserInfo", nick, year, month, day, isMale);
    }
    
    public void getUserMeInfo()
    {
        api.Call("getUserMeInfo");
    }
    
    public void getUserMeCoin()
    {
        api.Call("getUserMeCoin");
    }
    
    public void modifyUserMeCoin(int delta)
    {
        api.Call("modifyUserMeCoin", delta);
    }
    
    public void getUserMePoint()
    {
        api.Call("getUserMePoint");
    }
    
    public void modifyUserMePoint(int delta)
    {
        api.Call("modifyUserMePoint", delta);
    }

    public void checkTimeUserPoint()
    {
        long ntime = DateTime.Now.Ticks;
        long delta = ntime - oldTime;
        delta /= 10000000;
        delta /= 60;
        if(delta >= 30)
        {
            modifyUserMePoint(5);
            oldTime = ntime;
        }
    }

    public void findPassword(string email)
    {
        api.Call("findPassword", email);
    }

    //Auth
    public void login(string email, string password)
    {
        api.Call("login", email, password);
    }
    
    public void logout()
    {
        api.Call("logout");
    }
    
    //File
    public void getFileInfoWithID(string fileID)
    {
        api.Call("getFileInfoWithID", fileID);
    }
    
    public void getFileInfoWithName(string name)
    {
        api.Call("getFileInfoWithName", name);
    }
    
    public void logMessageSend(string via, string fileID)
    {
        api.Call("logMessageSend", via, fileID);
    }

    //Goods
    public void listGoods(string order = null, int skip = 0, int limit = 0, string sortBy = null, string op = null)
    {
        api.Call("listGoods", order, skip, limit, sortBy, op);
    }

    public void getGoodInfoWithID(string goodID)
    {
        api.Call("getGoodInfoWithID", goodID);
    }

    public void buyGoodWithID(string goodID)
    {
        api.Call("buyGoodWithID", goodID);
    }

    public void usePromotionCode(string promoCode)
    {
        api.Call("usePromotionCode", promoCode);
    }

    //Notice
    public void listNotices(string order = null, int skip = 0, int limit = 0, string sortBy = null, string op = null)
    {
        api.Call("listNotices", order, skip, limit, sortBy, op);
    }

    public void getNoticeWithID(string noticeID)
    {
        api.Call("getNoticeWithID", noticeID);
    }

    //push
    public void registerDeviceUUID(string uuid)
    {
        print("registerDeviceUUID - " + uuid);
        api.Call("registerDeviceUUID", uuid);
    }

    public void unregisterDeviceUUID(string uuid)
    {
        print("unregisterDeviceUUID - " + uuid);
        api.Call("unregisterDeviceUUID", uuid);
    }

    //Helper function
    void Log(string msg)
    {
    }

    void LogError(string msg)
    {
    }
    
    Hashtable getHashFromHash(Hashtable hash, string key)
    {
        if (hash.ContainsKey(key))
        {
            return (Hashtable)hash[key];
        }
        return null;
    }
    
    string getStrFromHash(Hashtable hash, string key)
    {
        if (hash.ContainsKey(key))
        {
            return hash[key].ToString();
        }
        
        return string.Empty;
    }
    
    
    int getIntFromHash(Hashtable hash, string key)
    {
        if (hash.ContainsKey(key))
        {
            return System.Convert.ToInt32(hash[key].ToString());
        }
        
        return -1;
    }

    public void create()
    {
        user_email = string.Empty;
        user_token = string.Empty;

        if (null == api)
        {
            using (AndroidJavaClass uniActiyCls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                androidContext = uniActiyCls.GetStatic<AndroidJavaObject>("currentActivity");
            }

            using (AndroidJavaClass cls = new AndroidJavaClass(CLASS_NAME))
            {
                if(cls != null)
                    api = cls.CallStatic<AndroidJavaObject>("instance");
            }
        }
        
        api.Call("create", androidContext, URL);
    }

    public void destroy()
    {
        if (null != api)
        {
            api.Call("destroy");
            api.Dispose();
            api = null;
        }
        
        user_email = string.Empty;
        user_token = string.Empty;
    }

    public void onResponse(string responseStr)
    {
        int index = responseStr.IndexOf("|");
        string method = responseStr.Substring(0, index);
        responseStr = responseStr.Substring(index + 1);
        
        
        Hashtable respond = SingletonBase<JsonParser>._Instance.StringToHashTable(responseStr);
        Hashtable result = getHashFromHash(respond, "result");
        Hashtable data = getHashFromHash(result, "data");
        
        if (null != data)
        {
            Log("onResponse <<< " + method + ": " + responseStr);
            switch(method)
            {
                case "login":
                case "getUserMeInfo":
                    user_token = getStrFromHash(data, "id");
                    user_email = getStrFromHash(getHashFromHash(data, "__auth"), "email");
                    Log("login info: token(" + user_token + ") email(" + user_email + ")");
                    oldTime = 0;
                    break;
                case "logout":
                    user_token = string.Empty;
                    user_email = string.Empty;
                    break;
            }
            
            if (onAPIResponse != null)
                onAPIResponse(method, data);
        }
        else
        {
            
            switch(method)
            {
                case "logout":
                    user_token = string.Empty;
                    user_email = string.Empty;
                    if (onAPIResponse != null)
                    {
                        onAPIResponse(method, null);
                    }
                    return;
                case "registerDeviceUUID":
                case "unregisterDeviceUUID":
                    print("onResponse <<< " + method + ": " + responseStr);
                    return;
            }
                int errCode = getIntFromHash(result, "error");
                string msg = getStrFromHash(result, "msg");
                
                onError(method, errCode, msg);
        }
    }
    
    public void onError(string responseStr)
    {
        int index = responseStr.IndexOf("|");
        string method = responseStr.Substring(0, index);
        responseStr = responseStr.Substring(index+1);
        
        index = responseStr.IndexOf("|");
        string errCode = responseStr.Substring(0, index);
        
        int errCodeInt = 0;
        int.TryParse(errCode, out errCodeInt);
        
        responseStr = responseStr.Substring(index + 1);
        
        onError(method, errCodeInt, responseStr);
    }
    
    private void onError(string method, int errorCode, string message)
    {
        LogError ("onError <<< " + method + " #" + errorCode + ": " + message);
        
        if (onAPIError != null)
            onAPIError(method, (tError)errorCode, message);
    }
    
    public enum tError
    {
        unknown                      = -1,
        noerr                        = 0,
        
        UnknownUser                 = 100,
        InvalidPassword             = 101,
        LoginFail                   = 102,
        EmailIsAlreadyUsed          = 103,
        PasswordHashError           = 104,
        SessionIsExist              = 105,
        FacebookAccountIslAreadyUsed   = 106,
        NoPasswordExist             = 107,
        InvalidFacebookAccount      = 108,
        KakaoAccountIsAlreadyUsed     = 109,
        TelephoneNumberIsNotVerified        = 110,
        
        ParameterMissing            = 306,
        IncorrectParameterType      = 307,
        NotSupportedHttpRequestMethod = 310,
        
        PermissionDenied            = 403,
        
        DataNotFound                = 404,
        
        ServiceTemporaryUnavailable = 505,
        
        FailToCreateDataOnDatabase  = 520,
        FailToUpdateDataOnDatabase      = 521,
        FailToGetDataFromDatabase         = 522,
        FailToDeleteDataFromDatabase    = 523,
        Expired                     = 524,
        InvalidContent               = 525,
        InvalidInputValue               = 526,
        FailToUploadFile              = 527,
        
        NetworkError                = 800,
        UnknownError                = 900
    }
}

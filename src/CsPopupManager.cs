/*
 * Runs the coin and purchase popups: it finds the child popups by name, shows one at a time over a
 * dim layer, and chains them when one closes. WaitClose holds the chain. A confirmed
 * not-enough-coins popup leads to the store, and a successful store purchase leads to the
 * recharged popup. That popup, when confirmed on the animation-selection screen, leads back to the
 * purchase popup. The flags isNotEnoughCoin, isRecharge and isRecharged carry that intent from the
 * confirm handlers to the end of the close animation. Coin labels are filled by SetUserCoin and
 * blanked to "..." while a purchase is pending.
 */
using UnityEngine;
using System.Collections;

public class CsPopupManager : MonoBehaviour {

    CsAppManager appManager;
    public CsLoginManager loginManager;
    public CsButtonManager buttonManager;
    CsContiManager contimanager;

    //PopUp
    GameObject notEnoughCoin;
    GameObject purchase;
    GameObject recharged;
    GameObject purchased;
    GameObject store;
    GameObject point;
    GameObject dim;
    GameObject login;

    //user coin
    public UILabel NECuserCoin;
    public UILabel lackCoin;
    public UILabel PuserCoin;
    public UILabel PDuserCoin;
    public UILabel RuserCoin;
    public UILabel gotCoin;

    //bool check
    public bool isRecharge;
    /// <summary>
    /// These flags are set by a confirm handler or the purchase callback, then read and cleared in
    /// WaitClose.
    /// </summary>
    bool isNotEnoughCoin;
    bool isRecharged;
    bool isPurchasing;
    bool isGoToLogin;
    bool isPopupCheck;

    // Use this for initialization
    void Start () {
        //PopUp
        notEnoughCoin   = transform.FindChild("not_enough_coins").gameObject;
        purchase        = transform.FindChild("purchase").gameObject;
        recharged       = transform.FindChild("recharged").gameObject;
        purchased       = transform.FindChild("purchased").gameObject;
        store           = transform.FindChild("store").gameObject;
        login           = transform.FindChild("login").gameObject;
        dim             = transform.FindChild("dim").gameObject;

        appManager = transform.parent.GetComponent<CsAppManager>();


        isPopupCheck = false;
        isRecharge = false;
        isNotEnoughCoin = false;
        isRecharged = false;
        isPurchasing = false;
        isGoToLogin = false;
    }

    /// <summary>
    /// 용량잠금 
    /// 상점
    /// </summary>
    public void CheckLockPopUp()
    {
        if(appManager.IsLogin())
        {
            // The coin text must parse as an integer. More than zero coins opens the purchase
            // popup; zero or fewer opens the not-enough-coins popup. When not logged in nothing
            // opens.
            int userCoin = int.Parse(appManager.GetUserCoin());

            if(userCoin > 0)
            {
                PopUp( purchase );
            }
            else
            {
                PopUp( notEnoughCoin );
            }
        }
    }

    /// <summary>
    /// 로그인이 되지 않은 상태에서 
    /// 용량잠금시도시 발생하는 PopUP
    /// </summary>
    public void CheckLoginPopUp()
    {

        // isGoToLogin stays true until SetIsGoToLogin clears it, so other code can tell the user
        // left this popup to log in.
        isGoToLogin = true;
        ClosePopUp( login );
        buttonManager.Next();
        
    }

    public void Purchase( GameObject _btn )
    {

        // Blocks a second purchase until the callback of the first arrives and clears the flag,
        // whether it succeeded or failed.
        if(isPurchasing)
        {
            return;
        }

        isPurchasing = true;

        ResetUserCoin();

        // The pressed button's name is passed as the product identifier. On success the store
        // closes, and isRecharge is set after ClosePopUp returns. WaitClose reads isRecharge only
        // after the close animation has finished, so the recharged popup follows.
        appManager.doIAP(_btn.name, (bool didSucceed, string error) => {
            isPurchasing = false;
            if (didSucceed) 
            {
                ClosePopUp( store );
                isRecharge = true;

            }
        }
        );
        
    }

    public bool GetIsGoToLogin()
    {
        return isGoToLogin;
    }

    public void SetIsGoToLogin(bool login)
    {
        isGoToLogin = login;
    }

    public bool GetPopupCheck()
    {
        return isPopupCheck;
    }

    public void ResetUserCoin()
    {

        NECuserCoin.text    = "...";
        lackCoin.text       = "...";
        RuserCoin.text      = "...";
        gotCoin.text        = "...";
        PDuserCoin.text     = "...";
        PuserCoin.text      = "...";
         
         

    }

    public void SetUserCoin( string coins )
    {
       

        NECuserCoin.text = coins;
        PuserCoin.text = coins;
        PDuserCoin.text = coins;
        RuserCoin.text = coins;

        // int.Parse throws on non-numeric text. Example: "0" sets lackCoin to 1, while "5" leaves
        // lackCoin with whatever it showed before, such as "..." after ResetUserCoin.
        int userCoin = int.Parse(coins);

        if (userCoin < 1) {
            int lack = 1;
            lackCoin.text = lack.ToString();
        }

      

    }
    /// <summary>
    /// Also fills gotCoin with the recharged amount; lackCoin is left unchanged.
    /// </summary>
    public void SetUserCoin(string coins , string rechargeCoins)
    {


        NECuserCoin.text    = coins;
        PuserCoin.text      = coins;
        PDuserCoin.text     = coins;
        RuserCoin.text      = coins;
        gotCoin.text        = rechargeCoins;
        
    }

    public void PopUp( GameObject popup )
    {
        // Only one popup shows at a time. The call is ignored if this popup or any of the five
        // coin and store popups is already up, and the store opens only when logged in. The login
        // popup is not part of that check.
        if( popup.activeSelf )
            return;
        if( notEnoughCoin.activeSelf || purchase.activeSelf || recharged.activeSelf || purchased.activeSelf || store.activeSelf )
            return;
        if( popup == store && !appManager.IsLogin() )
            return;

        print("CsPopupManager :: " + popup.name + " PopUp Start");
        popup.SetActive(true);
        popup.animation.Play("BubbleOpen");

        dim.SetActive( true );
    }

    public void ClosePopUp( GameObject popup )
    {
        StartCoroutine( WaitClose( popup ) );
    }

    public IEnumerator WaitClose( GameObject popup )
    {
        popup.animation.Play("BubbleClose");

        // Waits frame by frame until the close animation ends, so the popup and the dim layer stay
        // visible while it plays.
        while( popup.animation.IsPlaying("BubbleClose") )
            yield return null;

        popup.SetActive(false);
        dim.SetActive( false );

        // Chaining is decided by the popup's object name, which matches the child names looked up
        // in Start. Closing the store without a purchase refreshes the coin labels from the app
        // manager.
        if( popup.name == "store" )
        {
            if( isRecharge )
            {
                isRecharge = false;
                PopUp( recharged );
            }
            else
            {
                SetUserCoin( appManager.GetUserCoin() );
            }
        }
        else if( popup.name == "recharged" && isRecharged )
        {
            isRecharged = false;
            PopUp( purchase );
        }
        else if( popup.name == "not_enough_coins" && isNotEnoughCoin )
        {
            isNotEnoughCoin = false;
            PopUp( store );
        }
    }

    public void ConfirmPurchase()
    {
        // Confirming a purchase cancels any pending share reminder and deletes its saved record.
        appManager.GetComponent<MiEtceteraPush>().SharePushCancel();
    
        ClosePopUp( purchase );

        // The goods name is the current character name followed by buyIndex. The purchase goes
        // ahead only when the app manager maps that name to an ID.
        string tempGoodName = appManager.currentCharName;
        tempGoodName += appManager.animationSelect.buyIndex;
        string tempGoodID = appManager.GetGoodIDByName(tempGoodName);

        print("CsPopupManager :: " + tempGoodName);
        print("CsPopupManager :: "+ tempGoodID);

        if( tempGoodID != null)        {
            appManager.BuyGood(tempGoodID);
       }

       
    }

    public void ConfirmRecharged()
    {
        // 충전하고 애니메이션 선택으로 넘어가면  결제 창 띄워줌
        if(appManager.GetState() == CsAppManager.State.selectAnimation)
        {
            isRecharged = true;
        }
        // On any other screen isRecharged stays false, so the recharged popup just closes with no
        // follow-up.
        ClosePopUp( recharged );
    }

    public void ConfirmNotEnoughCoin()
    {
        // Set before closing so WaitClose opens the store once the close animation ends.
        isNotEnoughCoin = true;
        ClosePopUp( notEnoughCoin );
    }

    //Get Function
    /// <summary>
    /// Gets the loging.
    /// </summary>
    /// <returns>The loging.</returns>
    public GameObject GetLoging()
    {
        return login;
    }

    /// <summary>
    /// Gets the not enough coin.
    /// </summary>
    /// <returns>The not enough coin.</returns>
    public GameObject GetNotEnoughCoin()
    {
        return notEnoughCoin;
    }

    /// <summary>
    /// Gets the purchase.
    /// </summary>
    /// <returns>The purchase.</returns>
    public GameObject GetPurchase()
    {
        return purchase;
    }

    /// <summary>
    /// Gets the recharged.
    /// </summary>
    /// <returns>The recharged.</returns>
    public GameObject GetRecharged()
    {
        return recharged;
    }

    /// <summary>
    /// Gets the purchased.
    /// </summary>
    /// <returns>The purchased.</returns>
    public GameObject GetPurchased()
    {
        return purchased;
    }

    /// <summary>
    /// Gets the store.
    /// </summary>
    /// <returns>The store.</returns>
    public GameObject GetStore()
    {
        return store;
    }

    /// <summary>
    /// Gets the point.
    /// </summary>
    /// <returns>The point.</returns>
    public GameObject GetPoint()
    {
        return point;
    }

    /// <summary>
    /// Gets the dim.
    /// </summary>
    /// <returns>The dim.</returns>
    public GameObject GetDim()
    {
        return dim;
    }
}

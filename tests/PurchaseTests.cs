/*
 * Checks buying locked scenes with coins and buying coins in the store, against the account
 * records in wappleWrapper.Accounts. Each test uses Start to make a device past the tutorial, add
 * one account with a chosen number of coins, and save its log-in if asked, before the app starts.
 * The tests move through the popups with App helpers, then compare the account's coins and
 * purchases with the labels the app shows.
 */
using UnityEngine;
using Xunit;
using com.wapplecloud.libwapple;

public class PurchaseTests
{
    /// <summary>
    /// The one account every test creates and, when logged in, uses.
    /// </summary>
    const string Mail = "coins@example.com", Password = "pw1234";

    [Fact]
    public void LockedScene_BoughtWithOneCoin_UnlocksIt_ThenTheNextShowsNotEnoughCoinsAndTheStore()
    {
        // One coin pays for exactly one scene here: buying scene 10 takes the count from 1 to 0.
        CsAppManager app = Start(1, true);
        App.ToSceneScreen(app, 1, 3f);
        Transform scene = App.PickScene(app, 10);
        // donotAccess marks scene 10 as locked, and no purchase popup shows until Next is tapped.
        Assert.True(scene.FindChild("donotAccess").gameObject.activeSelf);
        Assert.False(app.popUpManager.GetPurchase().activeSelf);
        User.Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => App.Shows(app.popUpManager.GetPurchase()), 2f));

        App.TapButton(app.popUpManager.GetPurchase(), "btn_confirm");
        GameObject purchased = app.popUpManager.GetPurchased();
        Assert.True(Host.RunUntil(() => App.Shows(purchased), 3f));
        // The server-side coins, the popup label and the settings label must all agree on 0, and
        // the scene's lock must be gone.
        Assert.Equal(0, wappleWrapper.Accounts[Mail].Coins);
        Assert.Equal("0", app.popUpManager.PDuserCoin.text);
        Assert.Equal("0", app.settingManager.userCoins.text);
        Assert.False(scene.FindChild("donotAccess").gameObject.activeSelf);
        App.TapButton(purchased, "btn_confirm");
        Assert.True(Host.RunUntil(() => !purchased.activeSelf, 2f));

        // With 0 coins left, Next on scene 2 leads to the not-enough-coins popup instead of the
        // purchase popup; confirming it opens the store.
        App.NextOnScene(app, 2, app.popUpManager.GetNotEnoughCoin());
        Assert.False(app.popUpManager.GetPurchase().activeSelf);
        App.TapButton(app.popUpManager.GetNotEnoughCoin(), "btn_confirm");
        Assert.True(Host.RunUntil(() => App.Shows(app.popUpManager.GetStore()), 2f));
        // The account still holds only the one scene bought earlier.
        Assert.Single(wappleWrapper.Accounts[Mail].Purchased);
    }

    [Fact]
    public void LockedScene_BoughtOffline_TakesNoCoinAndSucceedsOnline()
    {
        CsAppManager app = Start(5, true);
        App.ToSceneScreen(app, 1, 3f);
        // The purchase popup from Next on scene 10 is kept for the second attempt.
        GameObject purchase = App.NextOnScene(app, 10, app.popUpManager.GetPurchase());
        // The app goes offline only after the popup is up, so only the purchase request fails.
        wappleWrapper.Offline = true;
        App.TapButton(purchase, "btn_confirm");
        CsErrorPopUp bubble = app.errorManager.errorPopUp;
        Assert.True(Host.RunUntil(() => App.Shows(bubble.gameObject), 3f));
        // The failure leaves the account's coins and purchases and the app's own count untouched.
        Assert.Equal(5, wappleWrapper.Accounts[Mail].Coins);
        Assert.Empty(wappleWrapper.Accounts[Mail].Purchased);
        Assert.Equal("5", app.GetUserCoin());

        wappleWrapper.Offline = false;
        App.TapButton(bubble.gameObject, "btn_confirm");
        // Online again, the error bubble is dismissed and Next on scene 10 is expected to bring
        // back the same popup; confirming it now succeeds and takes one coin, 5 to 4.
        App.TapButton(App.NextOnScene(app, 10, purchase), "btn_confirm");
        Assert.True(Host.RunUntil(() => App.Shows(app.popUpManager.GetPurchased()), 3f));
        Assert.Equal(4, wappleWrapper.Accounts[Mail].Coins);
    }

    [Fact]
    public void Store_AnsweringUnpaid_LeavesTheCoins()
    {
        CsAppManager app = Start(3, true);
        GameObject store = OpenStore(app);
        // The purchase answer is unpaid in this test, so the coins stay at 3, the store stays open
        // and no recharged popup appears.
        App.TapButton(store, "coin_1tier");
        Host.Run(2f);
        Assert.Equal(3, wappleWrapper.Accounts[Mail].Coins);
        Assert.Equal("3", app.GetUserCoin());
        Assert.True(store.activeSelf);
        Assert.False(app.popUpManager.GetRecharged().activeSelf);
    }

    [Fact]
    public void Store_AnsweringPaid_Tier1AddsTenCoinsAndShowsRecharged()
    {
        CsAppManager app = Start(3, true);
        GameObject store = OpenStore(app);
        // With a paid answer, tier 1 adds 10 coins: 3 becomes 13, the store closes, and the
        // recharged popup shows both the gain and the new total.
        IAPCombo.AnswerPaidForTests = true;
        App.TapButton(store, "coin_1tier");
        Assert.True(Host.RunUntil(() => App.Shows(app.popUpManager.GetRecharged()), 3f));
        Assert.False(store.activeSelf);
        Assert.Equal(13, wappleWrapper.Accounts[Mail].Coins);
        Assert.Equal("13", app.popUpManager.RuserCoin.text);
        Assert.Equal("10", app.popUpManager.gotCoin.text);
    }

    [Fact]
    public void LockedScene_LoggedOut_ShowsTheLoginPopupThenTheLoginScreen()
    {
        CsAppManager app = Start(0, false);
        App.ToSceneScreen(app, 1, 3f);
        // Logged out with 0 coins, Next on scene 2 leads to the login popup; ConfirmLoginPopup
        // goes on from there.
        App.NextOnScene(app, 2, app.popUpManager.GetLoging());

        App.ConfirmLoginPopup(app);
    }

    // A device past the tutorial with an account of the given coins, logged in through AccountInfo.xml or not.
    static CsAppManager Start(int coins, bool loggedIn)
    {
        App.NewDevice(true);
        App.AddAccount(Mail, Password, coins);
        if (loggedIn) App.SavedLogIn(Mail, Password);
        CsAppManager app = App.Start();
        // This is checked right after Start, so a saved log-in must already be in effect.
        Assert.Equal(loggedIn, app.IsLogin());
        return app;
    }

    static GameObject OpenStore(CsAppManager app)
    {
        // The store is reached through the btn_store button on the settings' coin point.
        App.OpenSettings(app);
        App.TapButton(app.settingManager.coinPoint, "btn_store");
        GameObject store = app.popUpManager.GetStore();
        Assert.True(Host.RunUntil(() => App.Shows(store), 2f));
        return store;
    }
}

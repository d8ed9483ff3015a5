using System.Linq;
using UnityEngine;
using Xunit;
using com.wapplecloud.libwapple;

public class PurchaseTests
{
    const string Mail = "coins@example.com";

    [Fact]
    public void LockedScene_BoughtWithEnoughCoins_UnlocksAndTakesItsPrice()
    {
        CsAppManager app = Start(5, true);
        Transform scene = ToScene(app, 10);
        Assert.True(scene.FindChild("donotAccess").gameObject.activeSelf);
        Assert.False(app.popUpManager.GetPurchase().activeSelf);
        User.Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => Shows(app.popUpManager.GetPurchase()), 2f));

        User.Tap(Btn(app.popUpManager.GetPurchase(), "btn_confirm"));
        Assert.True(Host.RunUntil(() => Shows(app.popUpManager.GetPurchased()), 3f));
        int price = wappleWrapper.Goods.Single(g => g.Name == "Mongi10").Price;
        Assert.Equal(5 - price, wappleWrapper.Accounts[Mail].Coins);
        Assert.Equal((5 - price).ToString(), app.popUpManager.PDuserCoin.text);
        Assert.Equal((5 - price).ToString(), app.settingManager.userCoins.text);
        Assert.False(scene.FindChild("donotAccess").gameObject.activeSelf);
    }

    [Fact]
    public void LockedScene_WithNoCoins_ShowsNotEnoughCoinsThenTheStore()
    {
        CsAppManager app = Start(0, true);
        ToScene(app, 2);
        User.Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => Shows(app.popUpManager.GetNotEnoughCoin()), 2f));
        Assert.False(app.popUpManager.GetPurchase().activeSelf);

        User.Tap(Btn(app.popUpManager.GetNotEnoughCoin(), "btn_confirm"));
        Assert.True(Host.RunUntil(() => Shows(app.popUpManager.GetStore()), 2f));
        Assert.Empty(wappleWrapper.Accounts[Mail].Purchased);
    }

    [Fact]
    public void Store_AnsweringUnpaid_LeavesTheCoins()
    {
        CsAppManager app = Start(3, true);
        GameObject store = OpenStore(app);
        User.Tap(Btn(store, "coin_1tier"));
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
        IAPCombo.AnswerPaidForTests = true;
        User.Tap(Btn(store, "coin_1tier"));
        Assert.True(Host.RunUntil(() => Shows(app.popUpManager.GetRecharged()), 3f));
        Assert.False(store.activeSelf);
        Assert.Equal(13, wappleWrapper.Accounts[Mail].Coins);
        Assert.Equal("13", app.popUpManager.RuserCoin.text);
        Assert.Equal("10", app.popUpManager.gotCoin.text);
    }

    [Fact]
    public void LockedScene_LoggedOut_ShowsTheLoginPopupThenTheLoginScreen()
    {
        CsAppManager app = Start(0, false);
        ToScene(app, 2);
        User.Tap(app.btnManager.btnNext);
        GameObject login = app.popUpManager.GetLoging();
        Assert.True(Host.RunUntil(() => Shows(login), 2f));

        User.Tap(Btn(login, "btn_confirm"));
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.login, 5f));
    }

    // A device past the tutorial with an account of the given coins, logged in through AccountInfo.xml (as saveIO writes it) or not.
    static CsAppManager Start(int coins, bool loggedIn)
    {
        App.NewDevice();
        System.IO.Directory.CreateDirectory(App.DataPath);
        System.IO.File.WriteAllText(App.DataPath + "/TutorialDone.xml", "<TutorialDone />");
        if (loggedIn) saveIO.Write(true, Mail, "pw1234");
        Host.Reset();
        wappleWrapper.Accounts[Mail] = new wappleWrapper.Account { Id = "u1", Email = Mail, Password = "pw1234", Coins = coins };
        CsAppManager app = AppScene.Build();
        Assert.True(User.RunToMain(app, 300f));
        Assert.Equal(loggedIn, app.IsLogin());
        return app;
    }

    // The paid character, a short take, no effect, then scene n picked on the scene screen.
    static Transform ToScene(CsAppManager app, int n)
    {
        User.Tap(app.mainManager.mainGridList[1]);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.recordSetting, 20f));
        GameObject rec = app.btnManager.transRecordingManager.GetComponent<CsRecordingManager>().recordBtn;
        User.Tap(rec);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.recording, 10f));
        Host.Run(3f);
        User.Tap(rec);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectEffect, 10f));
        Host.Run(2f);
        User.Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation && !app.animationSelect.isPress, 20f));
        Transform scene = app.animationSelect.animationGrid.GetChild(n);
        User.Tap(scene.gameObject);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 5f));
        return scene;
    }

    static GameObject OpenStore(CsAppManager app)
    {
        User.Tap(app.mainManager.setting.transform.FindChild("setting_sprite").gameObject);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.setting, 5f));
        User.Tap(app.settingManager.coinPoint.transform.FindChild("btn_store").gameObject);
        GameObject store = app.popUpManager.GetStore();
        Assert.True(Host.RunUntil(() => Shows(store), 2f));
        return store;
    }

    static GameObject Btn(GameObject popup, string name) { return popup.transform.FindChild(name).gameObject; }

    static bool Shows(GameObject popup) { return popup.activeSelf && !popup.animation.isPlaying; }
}

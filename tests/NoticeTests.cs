/*
 * Tests the settings' notice board, the device-language texts and art, the local reminders, the
 * push id registration, the Android back key, the failed start and the web view. Each test except
 * the failed-start one boots through Boot, which makes a device past the tutorial with a 20-coin
 * account, sets the language, adds a saved log-in when asked and waits until the log-in state
 * matches. ToLogin reaches the login screen through a locked scene's popup. BackToMain and Back
 * drive the back key one frame at a time.
 */
using System;
using System.Linq;
using com.wapplecloud.libwapple;
using UnityEngine;
using Xunit;

public class NoticeTests
{
    [Fact]
    public void NoticeBoard_ListsTheNoticesOfTheContentXml()
    {
        CsAppManager app = Boot();
        App.OpenSettings(app);
        // Opened, closed and opened again while the first load still waits for the file's address.
        GameObject notice = app.settingManager.notice.gameObject;
        foreach (GameObject g in new[] { notice, app.settingManager.sceneSettingNotice.Find("btn_back").gameObject, notice }) Host.Click(g);
        Transform table = app.settingManager.sceneSettingNotice.GetComponent<CsNoticeManager>().table;
        Assert.True(Host.RunUntil(() => table.childCount == 2, 5f));
        // One more second and still two rows: the load from the second opening did not add the
        // notices again.
        Host.Run(1f);
        Assert.Equal(2, table.childCount);

        CsNoticeBtn row = table.GetChild(0).GetComponent<CsNoticeBtn>();
        Assert.Equal(new[] { "Welcome", "Record your voice and share it with friends.", "2014.06.02" },
            new[] { row.title_text.text, row.content_text.text, row.date_text.text });
        Assert.Equal("New scenes", table.GetChild(1).GetComponent<CsNoticeBtn>().title_text.text);

        User.Tap(row.gameObject);
        Host.Run(0.5f);
        // An opened row shows its content; going back closes it and hides the content again.
        Assert.Equal(1f, row.contentBack.alpha);
        User.Tap(app.settingManager.sceneSettingNotice.Find("btn_back").gameObject);
        Host.Run(0.5f);
        Assert.Equal(CsAppManager.State.setting, app.GetState());
        Assert.False(row.isBoxOpen);
        Assert.Equal(0f, row.contentBack.alpha);
    }

    [Fact]
    public void Texts_FollowTheDeviceLanguage_AndOthersAreEnglish()
    {
        // Indonesian gets its own texts and art; French, which the checks show has no texts or art
        // of its own, gets the English ones.
        foreach (var (lang, story, art) in new[] { ("Indonesian", "Cerita", "id"), ("French", "Story", "en") })
        {
            CsAppManager app = Boot(lang);
            Transform thumb = app.animationSelect.animationGrid.GetChild(0);
            Assert.Equal(story, thumb.Find("tempLabel").GetComponent<UILabel>().text);
            Assert.Same(Resources.Load("Localization/title_" + art), app.mainManager.logotitle.GetComponent<UITexture>().mainTexture);
            Assert.Equal("atlas_" + art, app.GetComponent<CsAtlasSwitch>().atlasInfo[0].atlas.spriteMaterial.name);
        }
    }

    [Fact]
    public void Reminders_AreScheduledWithTheirTimes_AndAPurchaseCancelsTheShareOneUntilTheNextShare()
    {
        CsAppManager app = Boot(loggedIn: true);
        // The saved value is split on commas and colons; for "9,2014:6:2:12:0:0" that gives 9,
        // 2014, 6, 2, 12, 0, 0, so items 4 to 6 are the hour, minute and second.
        string[] evening = PlayerPrefs.GetString("evening").Split(',', ':');
        TimeSpan at = new TimeSpan(int.Parse(evening[4]), int.Parse(evening[5]), int.Parse(evening[6]));
        Assert.InRange(at, new TimeSpan(18, 30, 0), new TimeSpan(18, 30, 2));
        // At start exactly one notification is scheduled, a day ahead, and its id leads the saved
        // "start" value.
        var start = Assert.Single(Prime31.EtceteraAndroid.Notifications);
        Assert.Equal(86400, start.Seconds);
        Assert.Equal("Your characters are waiting for your voice!", start.Text);
        Assert.StartsWith(start.Id + ",", PlayerPrefs.GetString("start"));

        // A share reminder recorded long ago has fired, so the first share has one of its own.
        PlayerPrefs.SetString("share", "9,2014:6:2:12:0:0");
        App.ToSceneScreen(app, 1, 3f);
        App.TapShare(App.ToShareScreen(app), "gallery");
        // The share gives a reminder an hour ahead, whose id leads the new "share" value.
        Assert.StartsWith(Prime31.EtceteraAndroid.Notifications.Single(n => n.Seconds == 3600).Id + ",", PlayerPrefs.GetString("share"));

        User.Tap(app.btnManager.btnPrev);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 10f));
        // Logged in, Next on scene 10 offers a purchase; confirming it buys the scene.
        App.TapButton(App.NextOnScene(app, 10, app.popUpManager.GetPurchase()), "btn_confirm");
        Assert.True(Host.RunUntil(() => App.Shows(app.popUpManager.GetPurchased()), 3f));
        // After the purchase only the start reminder is left, so the share one was cancelled.
        Assert.Equal(new[] { start }, Prime31.EtceteraAndroid.Notifications);

        // The next share has its reminder again.
        App.TapButton(app.popUpManager.GetPurchased(), "btn_confirm");
        Host.Run(1f);
        App.TapShare(App.ToShareScreen(app), "gallery");
        // Exactly one hour-ahead reminder exists after the next share.
        Assert.Single(Prime31.EtceteraAndroid.Notifications, n => n.Seconds == 3600);
    }

    [Fact]
    public void LogIn_RegistersThePushIdOnTheBackEnd_AndLogOutUnregistersIt()
    {
        CsAppManager app = Boot();
        App.ToSceneScreen(app, 1, 3f);
        CsLoginManager login = ToLogin(app);
        Assert.Empty(wappleWrapper.Devices);
        App.LogIn(login, Email, Password);
        Assert.True(Host.RunUntil(() => app.IsLogin() && wappleWrapper.Devices.Count == 1, 5f));
        // Devices maps each registered push id to the account's e-mail.
        Assert.Equal(Email, wappleWrapper.Devices["YOUR_GCM_SENDER_ID-1"]);

        BackToMain(app);
        App.OpenSettings(app);
        User.Tap(app.settingManager.logoutButton);
        Assert.True(Host.RunUntil(() => !app.IsLogin(), 5f));
        Assert.Empty(wappleWrapper.Devices);
    }

    [Fact]
    public void BackKey_ClosesTheEmperorPanel_LeavesTheLoginScreenWithoutItsDetour_AndTwiceOnMainQuits()
    {
        CsAppManager app = Boot();
        User.Tap(app.mainManager.EmperorBtn);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.emperor, 2f));
        Back();
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.main, 2f));

        App.ToSceneScreen(app, 1, 3f);
        UIInput id = ToLogin(app).transID.GetComponent<UIInput>();
        id.Type(Email);
        Back();
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 5f));
        // Back from the login screen goes straight to the scene screen and clears the typed
        // e-mail.
        Assert.Equal("", id.value);
        App.PickScene(app, 0);
        // The share screen is only reached here, without waiting for the video.
        App.ToShareScreen(app, false);
        BackToMain(app);

        Back();
        CsAndroidBackBtn back = app.GetComponent<CsAndroidBackBtn>();
        // The first back on the main screen shows the toast and does not quit; the second quits.
        Assert.Equal("Press back again to quit.", back.labelToast.text);
        Assert.False(Application.isQuit);
        Back();
        Assert.True(Application.isQuit);
    }

    [Fact]
    public void FailedLoad_ShowsTheErrorBubble_AndClosingItQuits()
    {
        App.NewDevice();
        Host.Reset();
        wappleWrapper.Offline = true;
        CsAppManager app = AppScene.Build();
        // Its result is not checked, as the main screen is not expected; the log must hold no
        // exception.
        User.RunToMain(app, 30f);
        Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
        CsErrorPopUp bubble = app.errorManager.errorPopUp;
        Assert.True(bubble.gameObject.activeInHierarchy);
        Assert.Equal("Please check your network connection.", bubble.label.text);

        App.TapButton(bubble.gameObject, "btn_confirm");
        Host.Run(0.5f);
        Assert.False(bubble.gameObject.activeSelf);
        // Confirming the bubble both hides it and quits the app.
        Assert.True(Application.isQuit);
    }

    [Fact]
    public void OpenWeb_ShowsThePageInTheWebView()
    {
        CsAppManager app = Boot();
        app.OpenWeb("http://example.com/help");
        app.ShowWeb();
        Assert.Equal("http://example.com/help", WebMediator.Url);
        Assert.True(WebMediator.Visible);
        app.closeWeb();
        Assert.False(WebMediator.Visible);
        // Closing hides the web view and points it at a blank page.
        Assert.Equal("about:blank", WebMediator.Url);
    }

    const string Email = "kim@example.com", Password = "secret1";

    // A device past the tutorial with an account of 20 coins, the device language and a saved log-in if asked.
    static CsAppManager Boot(string lang = null, bool loggedIn = false)
    {
        App.NewDevice(true);
        Environment.SetEnvironmentVariable("APP_LANGUAGE", lang);
        App.AddAccount(Email, Password, 20);
        if (loggedIn) App.SavedLogIn(Email, Password);
        CsAppManager app = App.Start();
        // Waits until the log-in state is the one asked for, so a saved log-in has finished before
        // the test goes on.
        Assert.True(Host.RunUntil(() => app.IsLogin() == loggedIn, 10f));
        return app;
    }

    // Logged out, a locked scene asks to log in; its confirm opens the login screen.
    static CsLoginManager ToLogin(CsAppManager app)
    {
        // Scene 10 is locked, so Next there while logged out shows the login popup.
        App.NextOnScene(app, 10, app.popUpManager.GetLoging());
        return App.ConfirmLoginPopup(app);
    }

    // The back key, pressed screen by screen until the main screen shows.
    static void BackToMain(CsAppManager app)
    {
        // Up to ten back presses, a second apart, stopping at the main screen.
        for (int i = 0; i < 10 && app.GetState() != CsAppManager.State.main; i++)
        {
            Back();
            Host.Run(1f);
        }
        Assert.Equal(CsAppManager.State.main, app.GetState());
    }

    static void Back()
    {
        Host.Back();
        // One frame is stepped so the pressed back key is handled before the caller checks
        // anything.
        Host.Step();
    }
}

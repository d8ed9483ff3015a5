using System;
using System.IO;
using System.Linq;
using com.wapplecloud.libwapple;
using UnityEngine;
using Xunit;
using State = CsAppManager.State;

// Starts the app as the start command does, on a data folder of its own, and takes the user's steps the test files share.
public static class App
{
    public static string DataPath { get { return Application.persistentDataPath; } }

    // A fresh device: no files, no settings but the ones a test sets after this call, no accounts on the back-end.
    public static void NewDevice(bool tutorialDone = false)
    {
        string root = Path.Combine(Path.GetTempPath(), "voicestory-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("APP_DATA_PATH", Path.Combine(root, "storage"));
        Environment.SetEnvironmentVariable("APP_CACHE_PATH", Path.Combine(root, "cache"));
        foreach (string name in new[] { "APP_LANGUAGE", "MIC_WAV", "ALBUM_PHOTO", "INSTALLED_APPS" })
            Environment.SetEnvironmentVariable(name, null);
        wappleWrapper.Accounts.Clear();
        if (tutorialDone) File.WriteAllText(DataPath + "/TutorialDone.xml", "<TutorialDone />");
    }

    // An account on the back-end, which keeps it across app restarts.
    public static void AddAccount(string mail, string password, int coins)
    {
        wappleWrapper.Accounts[mail] = new wappleWrapper.Account { Id = "u" + (wappleWrapper.Accounts.Count + 1), Email = mail, Password = password, Coins = coins };
    }

    // The log-in the app saves in AccountInfo.xml, so the next start logs in by itself.
    public static void SavedLogIn(string mail, string password) { saveIO.Write(true, mail, password); }

    // Starts the app on the current device and runs it until the main screen shows the characters.
    public static CsAppManager Start(string popupButton = "confirm_btn")
    {
        var accounts = wappleWrapper.Accounts.Values.ToList();
        Host.Reset();
        foreach (var a in accounts) wappleWrapper.Accounts[a.Email] = a;
        CsAppManager app = AppScene.Build();
        if (!User.RunToMain(app, 300f, popupButton))
            throw new Exception("main screen not reached:\n" + string.Join("\n", Host.Log));
        return app;
    }

    // From the main screen: the card, a take of these seconds, the effect if one is named, then Next to the scene screen.
    public static void ToSceneScreen(CsAppManager app, int card, float seconds, string effect = null)
    {
        User.Tap(app.mainManager.mainGridList[card]);
        CsRecordingManager rec = app.btnManager.transRecordingManager.GetComponent<CsRecordingManager>();
        Assert.True(Host.RunUntil(() => app.GetState() == State.recordSetting && rec.recordBtn.GetComponent<BoxCollider>().enabled, 30f), "record screen");
        User.Tap(rec.recordBtn);
        Assert.True(Host.RunUntil(() => app.GetState() == State.recording, 30f), "recording");
        Host.Run(seconds);
        User.Tap(rec.recordBtn);
        PickEffect(app, effect);
        NextToSceneScreen(app);
    }

    // Waits for the effect screen, then picks the effect if one is named.
    public static void PickEffect(CsAppManager app, string effect)
    {
        CsVoiceEffect fx = app.uiVoiceEffect.GetComponent<CsVoiceEffect>();
        Assert.True(Host.RunUntil(() => app.GetState() == State.selectEffect && !fx.isSmoke, 30f), "effect screen");
        if (effect == null) return;
        User.Tap(fx.effectGrid.FindChild(effect).gameObject);
        Assert.True(Host.RunUntil(() => !fx.isSmoke && !fx.isVoice, 30f), "effect picked");
    }

    // From the effect screen: Next, until the scene screen is ready.
    public static void NextToSceneScreen(CsAppManager app)
    {
        Host.Run(2f);
        User.Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => app.GetState() == State.selectAnimation && !app.animationSelect.isPress, 30f), "scene screen");
        Host.Run(1f);
    }

    // Scene n picked on the scene screen.
    public static Transform PickScene(CsAppManager app, int n)
    {
        Transform scene = app.animationSelect.animationGrid.GetChild(n);
        User.Tap(scene.gameObject);
        Host.Run(1f);
        Assert.Equal(State.selectAnimation, app.GetState());
        return scene;
    }

    // Scene n picked and Next tapped; the given popup shows.
    public static GameObject NextOnScene(CsAppManager app, int n, GameObject popup)
    {
        PickScene(app, n);
        User.Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => Shows(popup), 3f));
        return popup;
    }

    // From the scene screen: Next to the share screen, and when asked until the video is recorded.
    public static CsShareManager ToShareScreen(CsAppManager app, bool recorded = true)
    {
        User.Tap(app.btnManager.btnNext);
        CsShareManager share = app.btnManager.transShareManager.GetComponent<CsShareManager>();
        Assert.True(Host.RunUntil(() => app.GetState() == State.share && share.isCancel, 30f), "share screen");
        if (recorded) Assert.True(Host.RunUntil(() => share.isVideo && !share.dim_P.gameObject.activeSelf, 60f), "recorded");
        return share;
    }

    // A tap on a share button, and the second its buttons stay locked.
    public static void TapShare(CsShareManager share, string name)
    {
        TapButton(share.androidBtnGrid, name);
        Host.Run(1.1f);
    }

    // The settings button of the main screen, until the settings show.
    public static void OpenSettings(CsAppManager app)
    {
        User.Tap(app.mainManager.setting.transform.GetChild(0).gameObject);
        Assert.True(Host.RunUntil(() => app.GetState() == State.setting, 5f));
    }

    // The popup is open and done with its opening animation.
    public static bool Shows(GameObject popup) { return popup.activeSelf && !popup.animation.isPlaying; }

    // A tap on the named button of a popup.
    public static void TapButton(GameObject popup, string name) { User.Tap(popup.transform.FindChild(name).gameObject); }

    // The login popup's confirm, on to the login screen.
    public static CsLoginManager ConfirmLoginPopup(CsAppManager app)
    {
        TapButton(app.popUpManager.GetLoging(), "btn_confirm");
        Assert.True(Host.RunUntil(() => app.GetState() == State.login, 5f));
        return app.logingManager;
    }

    // On the login screen: the e-mail, the password, then the login button.
    public static void LogIn(CsLoginManager login, string mail, string password)
    {
        login.transID.GetComponent<UIInput>().Type(mail);
        login.transPassword.GetComponent<UIInput>().Type(password);
        User.Tap(login.loginBtnColl.gameObject);
    }
}

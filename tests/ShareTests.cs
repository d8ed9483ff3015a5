using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using com.kakao.template.loginfree;
using com.wapplecloud.libwapple;
using UnityEngine;
using Xunit;

public class ShareTests
{
    const string Email = "sharer@example.com", Password = "secret12";

    [Fact]
    public void ShareToGallery_PutsTheVideoInTheGalleryFolder()
    {
        CsAppManager app = Start(false);
        CsShareManager share = ToShare(app, true);

        TapShare(share, "gallery");

        string[] videos = Directory.GetFiles(Root + "/DCIM/ZiZiVoice", "*.mp4");
        Assert.Single(videos);
        Assert.Equal(videos[0], AndroidPlugin.Scans.Single());
    }

    [Fact]
    public void ShareToAnApp_LoggedIn_LogsItCountsItAndGivesTwoCoins()
    {
        CsAppManager app = Start(true);
        wappleWrapper.Account me = wappleWrapper.Accounts[Email];
        CsShareManager share = ToShare(app, true);

        TapShare(share, "kakaotalk");
        Host.Pause(true);
        Host.Step();
        Host.Pause(false);
        Host.Step();

        Assert.True(app.btnManager.coinDim.activeSelf && share.coinPlus2.activeSelf);
        wappleWrapper.ShareLog log = wappleWrapper.ShareLogs.Single();
        Assert.Equal(("kakaotalk", Email), (log.Via, log.Email));
        Assert.False(string.IsNullOrEmpty(log.FileId));
        Assert.Equal("kakao.talk", AndroidPlugin.Shares.Single().App);
        Assert.True(File.Exists(AndroidPlugin.Shares.Single().File));
        Assert.Equal(new[] { "_1" }, XDocument.Load(App.DataPath + "/ShareCount.xml").Root.Elements().Select(e => e.Name.LocalName));
        Assert.Equal(12, me.Coins);
    }

    [Fact]
    public void AfterThreeAppShares_LoggedOutNextGoesToLogin()
    {
        CsAppManager app = Start(false);
        CsShareManager share = ToShare(app, true);
        foreach (string name in new[] { "line", "line", "kakaotalk" }) TapShare(share, name);

        User.Tap(app.btnManager.btnPrev);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 10f));
        Host.Run(1f);
        User.Tap(app.btnManager.btnNext);

        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.login, 10f));
    }

    [Fact]
    public void PrevWhileRecording_DeletesTheTake()
    {
        CsAppManager app = Start(false);
        CsShareManager share = ToShare(app, false);
        Host.Run(1f);
        Assert.True(Kamcord.IsRecording());

        User.Tap(app.btnManager.btnPrev);

        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 10f));
        Assert.False(Kamcord.IsRecording());
        Assert.False(Directory.Exists(Kamcord.TakeFolder));
    }

    // The storage root: four folders above the app's data folder.
    static string Root { get { return Path.GetFullPath(Path.Combine(App.DataPath, "../../../..")); } }

    // A device past the tutorial with two share apps installed; logged in, it holds an account with 10 coins.
    static CsAppManager Start(bool loggedIn)
    {
        App.NewDevice();
        Environment.SetEnvironmentVariable("INSTALLED_APPS", "kakaotalk,line");
        File.WriteAllText(App.DataPath + "/TutorialDone.xml", "<TutorialDone />");
        if (loggedIn)
            File.WriteAllText(App.DataPath + "/AccountInfo.xml", "<InfoList><LoginInfo><IsLogin>true</IsLogin><Account>" + Email
                + "</Account><Password>" + Password + "</Password></LoginInfo></InfoList>");
        Host.Reset();
        wappleWrapper.Accounts[Email] = new wappleWrapper.Account { Id = "u1", Email = Email, Password = Password, Coins = 10 };
        CsAppManager app = AppScene.Build();
        Assert.True(User.RunToMain(app, 300f), "main screen");
        Assert.True(Host.RunUntil(() => app.IsLogin() == loggedIn, 10f), "log-in");
        return app;
    }

    // Picks the free character, records three seconds of silence, picks an effect, goes Next to the scene
    // screen and Next again to the share screen; waits for the recording to end when asked.
    static CsShareManager ToShare(CsAppManager app, bool recorded)
    {
        User.Tap(app.mainManager.mainGridList[0]);
        CsRecordingManager rec = app.btnManager.transRecordingManager.GetComponent<CsRecordingManager>();
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.recordSetting && rec.recordBtn.GetComponent<BoxCollider>().enabled, 30f), "record screen");
        User.Tap(rec.recordBtn);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.recording, 30f), "recording");
        Host.Run(3f);
        User.Tap(rec.recordBtn);
        CsVoiceEffect fx = app.uiVoiceEffect.GetComponent<CsVoiceEffect>();
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectEffect && !fx.isSmoke, 30f), "effect screen");
        User.Tap(fx.effectGrid.FindChild("robot").gameObject);
        Assert.True(Host.RunUntil(() => !fx.isSmoke && !fx.isVoice, 30f), "effect picked");
        User.Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation && !app.animationSelect.isPress, 30f), "scene screen");
        Host.Run(1f);
        User.Tap(app.btnManager.btnNext);
        CsShareManager share = app.btnManager.transShareManager.GetComponent<CsShareManager>();
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.share && share.isCancel, 30f), "share screen");
        if (recorded) Assert.True(Host.RunUntil(() => share.isVideo && !share.dim_P.gameObject.activeSelf, 60f), "recorded");
        return share;
    }

    // A tap on a share button, and the second its buttons stay locked.
    static void TapShare(CsShareManager share, string name)
    {
        User.Tap(share.androidBtnGrid.transform.FindChild(name).gameObject);
        Host.Run(1.1f);
    }
}

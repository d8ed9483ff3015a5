/*
 * Checks the share screen: saving to the gallery, sharing to an installed app with its log, count
 * and coin reward, the login step after several shares, and going back while recording. Start
 * fakes a device past the tutorial with kakaotalk and line installed through INSTALLED_APPS and an
 * account holding 10 coins, logging in only when asked. Results are read from the AndroidPlugin,
 * wappleWrapper and Kamcord records, from files under App.DataPath, and from the storage root
 * above it.
 */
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
        App.ToSceneScreen(app, 0, 3f, "robot");
        CsShareManager share = App.ToShareScreen(app);

        App.TapShare(share, "gallery");

        string[] videos = Directory.GetFiles(Root + "/DCIM", "*.mp4", SearchOption.AllDirectories);
        Assert.Single(videos);
        // The video must sit one folder below DCIM, and it must be the only file sent to the media
        // scan.
        Assert.Equal(Root + "/DCIM", Path.GetDirectoryName(Path.GetDirectoryName(videos[0])));
        Assert.Equal(videos[0], AndroidPlugin.Scans.Single());
    }

    [Fact]
    public void ShareToAnApp_LoggedIn_LogsItCountsItAndGivesTwoCoins()
    {
        CsAppManager app = Start(true);
        wappleWrapper.Account me = wappleWrapper.Accounts[Email];
        App.ToSceneScreen(app, 0, 3f, "robot");
        CsShareManager share = App.ToShareScreen(app);

        App.TapShare(share, "kakaotalk");
        // A pause and a resume, one frame each, follow the share.
        Host.Pause(true);
        Host.Step();
        Host.Pause(false);
        Host.Step();

        Assert.True(app.btnManager.coinDim.activeSelf && share.coinPlus2.activeSelf);
        wappleWrapper.ShareLog log = wappleWrapper.ShareLogs.Single();
        // Exactly one share is logged, for kakaotalk and this account's email, and it carries a
        // file id.
        Assert.Equal(("kakaotalk", Email), (log.Via, log.Email));
        Assert.False(string.IsNullOrEmpty(log.FileId));
        Assert.Equal("kakao.talk", AndroidPlugin.Shares.Single().App);
        Assert.True(File.Exists(AndroidPlugin.Shares.Single().File));
        // After this one share, ShareCount.xml holds a single element, _1.
        Assert.Equal(new[] { "_1" }, XDocument.Load(App.DataPath + "/ShareCount.xml").Root.Elements().Select(e => e.Name.LocalName));
        // The share gives two coins, so 10 becomes 12.
        Assert.Equal(12, me.Coins);
    }

    [Fact]
    public void AfterThreeAppShares_LoggedOutNextGoesToLogin()
    {
        CsAppManager app = Start(false);
        App.ToSceneScreen(app, 0, 3f, "robot");
        CsShareManager share = App.ToShareScreen(app);
        // Three shares to apps, two of them to line.
        foreach (string name in new[] { "line", "line", "kakaotalk" }) App.TapShare(share, name);

        User.Tap(app.btnManager.btnPrev);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 10f));
        // One second passes on the scene screen before Next is tapped.
        Host.Run(1f);
        User.Tap(app.btnManager.btnNext);

        // Logged out after three app shares, Next goes to the login state instead of moving on.
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.login, 10f));
    }

    [Fact]
    public void PrevWhileRecording_DeletesTheTake()
    {
        CsAppManager app = Start(false);
        App.ToSceneScreen(app, 0, 3f, "robot");
        // Here ToShareScreen is given false, and one second later Kamcord is recording.
        CsShareManager share = App.ToShareScreen(app, false);
        Host.Run(1f);
        Assert.True(Kamcord.IsRecording());

        User.Tap(app.btnManager.btnPrev);

        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 10f));
        Assert.False(Kamcord.IsRecording());
        // Prev must stop the recording and remove the take's folder.
        Assert.False(Directory.Exists(Kamcord.TakeFolder));
    }

    // The storage root: four folders above the app's data folder.
    static string Root { get { return Path.GetFullPath(Path.Combine(App.DataPath, "../../../..")); } }

    // A device past the tutorial with two share apps installed; logged in, it holds an account with 10 coins.
    static CsAppManager Start(bool loggedIn)
    {
        App.NewDevice(true);
        Environment.SetEnvironmentVariable("INSTALLED_APPS", "kakaotalk,line");
        App.AddAccount(Email, Password, 10);
        if (loggedIn) App.SavedLogIn(Email, Password);
        CsAppManager app = App.Start();
        // Log-in can take time, so its state is awaited for up to 10 seconds, with log-in as the
        // failure message.
        Assert.True(Host.RunUntil(() => app.IsLogin() == loggedIn, 10f), "log-in");
        return app;
    }
}

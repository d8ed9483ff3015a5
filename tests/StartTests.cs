/*
 * Checks what the app does on its first and later starts: the intro tour, the data popup, and
 * where the two characters come from. Each test first starts a new device with App.Start, then
 * restarts with Host.Reset and AppScene.Build, sometimes going offline partway through
 * wappleWrapper.Offline, and waits for the main screen. Names reads the character names from the
 * main grid in order, and that list is how the loaded characters are compared.
 */
using System.IO;
using com.wapplecloud.libwapple;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStart_GoesThroughTheTourAndDownloadsBothCharacters()
    {
        App.NewDevice();
        // Passing dontagain_btn is what leads to DataPopup.xml being written; a plain App.Start,
        // as in the next test, leaves it unwritten.
        CsAppManager app = App.Start("dontagain_btn");

        Assert.True(File.Exists(App.DataPath + "/IntroDone.xml"));
        Assert.True(File.Exists(App.DataPath + "/DataPopup.xml"));
        Assert.Equal(new[] { "Bori", "Mongi" }, Names(app));
    }

    [Fact]
    public void DataPopupConfirmed_WritesNothing()
    {
        App.NewDevice();
        App.Start();

        Assert.True(File.Exists(App.DataPath + "/IntroDone.xml"));
        Assert.False(File.Exists(App.DataPath + "/DataPopup.xml"));
    }

    [Fact]
    public void LaterStarts_NeitherAskNorDownload_AndOfflineLoadTheSavedCharactersFromTheCache()
    {
        App.NewDevice();
        App.Start();

        // Host.Reset and AppScene.Build restart the app on the files the first start left behind.
        Host.Reset();
        CsAppManager app = AppScene.Build();
        bool sawIntro = false, sawPopup = false, sawDownload = false;
        Assert.True(Host.RunUntil(() =>
        {
            // The flags are OR-ed every frame, so an intro, popup or download shown even briefly
            // is still caught.
            sawIntro |= app.interactiveIntro != null;
            sawPopup |= app.connector.popup.activeInHierarchy;
            // A grid character whose IsClippingObj is true counts as a download.
            sawDownload |= app.mainManager.mainGridList.Exists(c => c.GetComponent<CsDisplayCharacterInfo>().IsClippingObj());
            return User.MainShown(app);
        }, 60f));
        Assert.False(sawIntro);
        Assert.False(sawPopup);
        Assert.False(sawDownload);
        Assert.Equal(new[] { "Bori", "Mongi" }, Names(app));

        Host.Reset();
        // Fully offline, the same characters must still load.
        wappleWrapper.Offline = true;
        app = AppScene.Build();
        Assert.True(Host.RunUntil(() => User.MainShown(app), 60f));
        Assert.Equal(new[] { "Bori", "Mongi" }, Names(app));

        // Online for the path xml only: the list download fails, and the saved list is loaded.
        Host.Reset();
        app = AppScene.Build();
        Assert.True(Host.RunUntil(() => app.IsGetDataDone(), 5f));
        wappleWrapper.Offline = true;
        Assert.True(Host.RunUntil(() => User.MainShown(app), 60f));
        Assert.Equal(new[] { "Bori", "Mongi" }, Names(app));
    }

    [Fact]
    public void ALookupFailingAfterAnAnsweredOne_SavesNoAddressOfTheOtherCharacter()
    {
        App.NewDevice();
        App.Start();

        // A later start that goes offline once the download pass has asked for the first character's address.
        Host.Reset();
        CsAppManager app = AppScene.Build();
        // The connection is cut at the moment IsCharacterLoadDone is true while IsGetDataDone is
        // still false.
        Assert.True(Host.RunUntil(() => app.IsCharacterLoadDone() && !app.IsGetDataDone(), 10f));
        wappleWrapper.Offline = true;
        Assert.True(Host.RunUntil(() => User.MainShown(app), 60f));
        Host.Run(1f);
        // Every saved entry's url must equal the address wappleWrapper holds for its key;
        // Assert.All also passes on an empty list.
        Assert.All(CharSaveIO.CharRead(App.DataPath + "/charInfoList.xml"), c => Assert.Equal(wappleWrapper.Files[c.key], c.url));
    }

    static string[] Names(CsAppManager app)
    {
        // The label texts, in grid order.
        return app.mainManager.mainGridList.ConvertAll(c => c.GetComponent<CsDisplayCharacterInfo>().characterNameLabel.text).ToArray();
    }
}

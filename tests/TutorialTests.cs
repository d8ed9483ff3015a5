/*
 * Walks a new device through the tutorial by tapping as a user would, waiting on the tutorial's
 * TutorialState steps and checking the alpha of each hint. ToStory covers the steps from the main
 * screen to the pick-a-story hint and returns the tutorial character control, whose isLock flag is
 * awaited before each further step. The tests end the tutorial either with Next to the share
 * screen or by logging in from the login popup, and check that TutorialDone.xml appears only then.
 * Until fails the test if its condition does not hold in time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using TS = CsTutorialManager.TutorialState;

public class TutorialTests
{
    [Fact]
    public void FirstStart_WalkedThrough_EndsTheTutorial_AndLaterStartsHaveNone()
    {
        App.NewDevice();
        CsAppManager app = App.Start();
        // A new device shows the tutorial's touch-me text on the main screen.
        Assert.True(app.tutorialManager.GetComponentInChildren<CsMainT>().GetTouchMeText().gameObject.activeInHierarchy);
        CsTutorialCharacterControl cc = ToStory(app, 0);

        // The third scene in the grid.
        User.Tap(app.animationSelect.animationGrid.GetChild(2).gameObject);
        Until(() => Step(app, TS.characterControll_6) && !cc.isLock, 5f);
        Assert.Equal(1f, cc.GetDoneText().alpha);
        User.Tap(app.btnManager.btnNext);
        // tutorialManager becoming null marks the end of the tutorial.
        Until(() => app.tutorialManager == null && app.GetState() == CsAppManager.State.share, 5f);
        Assert.True(File.Exists(App.DataPath + "/TutorialDone.xml"));

        // A second start on the same device data must create no tutorial at all.
        app = App.Start();
        Assert.Null(app.tutorialManager);
        Assert.Null(GameObject.Find("Tutorial(Clone)"));
    }

    [Fact]
    public void LogIn_DuringTheTutorial_EndsIt()
    {
        App.NewDevice();
        CsAppManager app = App.Start();
        // The account is added after the app starts and is used only for the log-in later.
        App.AddAccount("tu@example.com", "pw9", 0);
        CsTutorialCharacterControl cc = ToStory(app, 1);
        User.Tap(app.animationSelect.animationGrid.GetChild(2).gameObject);     // a scene sold to members
        Until(() => Step(app, TS.characterControll_6) && !cc.isLock, 5f);
        User.Tap(app.btnManager.btnNext);
        Until(() => App.Shows(app.popUpManager.GetLoging()), 3f);
        CsLoginManager login = App.ConfirmLoginPopup(app);
        Host.Run(2f);
        // Reaching the login screen alone does not end the tutorial or write its file.
        Assert.NotNull(app.tutorialManager);
        Assert.False(File.Exists(App.DataPath + "/TutorialDone.xml"));

        App.LogIn(login, "tu@example.com", "pw9");
        // Logging in ends the tutorial within 3 seconds and writes TutorialDone.xml.
        Until(() => app.tutorialManager == null, 3f);
        Assert.True(app.IsLogin());
        Assert.True(File.Exists(App.DataPath + "/TutorialDone.xml"));
    }

    // The user's taps from the main screen to the scene screen's "pick a story" hint, checking each screen's hint.
    static CsTutorialCharacterControl ToStory(CsAppManager app, int card)
    {
        Transform tut = app.tutorialManager.transform;
        User.Tap(app.mainManager.mainGridList[card]);
        Until(() => app.GetState() == CsAppManager.State.recordSetting, 20f);
        Host.Run(1f);
        // An alpha of 1 means the step's hint is fully shown.
        Assert.Equal(1f, Alpha(tut, "recordSetting/t_record"));
        GameObject rec = app.btnManager.transRecordingManager.GetComponent<CsRecordingManager>().recordBtn;
        User.Tap(rec);
        Until(() => app.GetState() == CsAppManager.State.recording, 10f);
        Host.Run(1f);
        Assert.Equal(1f, Alpha(tut, "recording/saySomething"));
        Host.Run(3f);
        Assert.Equal(1f, Alpha(tut, "recording/t_finish"));
        User.Tap(rec);
        Until(() => app.GetState() == CsAppManager.State.selectEffect, 10f);
        GameObject robot = GameObject.Find("robot");
        // The robot can't be tapped at first; its collider turns on within 5 seconds.
        Assert.False(robot.GetComponent<BoxCollider>().enabled);
        Until(() => robot.GetComponent<BoxCollider>().enabled, 5f);
        User.Tap(robot);
        Until(() => app.btnManager.btnNext.GetComponent<BoxCollider>().enabled && Step(app, TS.voiceEffect_next), 5f);
        Assert.Equal(1f, Alpha(tut, "voiceEffect/t_next"));
        User.Tap(app.btnManager.btnNext);
        CsTutorialCharacterControl cc = app.tutorialManager.GetTutorialCharacterControl();
        // Each wait pairs the step with !cc.isLock before cc is tapped or returned.
        Until(() => Step(app, TS.characterControll_3) && !cc.isLock, 20f);
        Assert.Equal(1f, Alpha(tut, "characterControl/t_album"));
        User.Tap(cc.gameObject);
        Until(() => Step(app, TS.characterControll_5) && !cc.isLock, 5f);
        Assert.Equal(1f, Alpha(tut, "characterControl/t_pickStory"));
        return cc;
    }

    /// <summary>
    /// True when the tutorial is at step s; app.tutorialManager must still exist.
    /// </summary>
    static bool Step(CsAppManager app, TS s) { return app.tutorialManager.GetState() == s; }

    /// <summary>
    /// The UISprite alpha of a hint, found by its path under the tutorial.
    /// </summary>
    static float Alpha(Transform tut, string path) { return tut.FindChild(path).GetComponent<UISprite>().alpha; }

    static void Until(Func<bool> cond, float seconds) { Assert.True(Host.RunUntil(cond, seconds)); }
}

/*
 * Tests sign-up, automatic and manual log-in, log-out and the password reset by tapping and typing
 * through the app's screens, then checking the fake back-end in wappleWrapper and the
 * AccountInfo.xml file in the data folder. Each test begins with Start, which makes a device whose
 * scene screen's Next leads to the login screen. The helpers chain: SignUp goes through ToLogin,
 * which records a take through App.ToSceneScreen, and ToMain walks back with Prev. A second
 * Start(true) in one test is how an account made by the first app is still known to the back-end,
 * since App.NewDevice clears all accounts.
 */
using System.IO;
using System.Linq;
using com.wapplecloud.libwapple;
using UnityEngine;
using Xunit;
using State = CsAppManager.State;

public class AccountTests
{
    /// <summary>
    /// Every sign-up uses this password, so the first test can check that AccountInfo.xml never
    /// holds it as typed.
    /// </summary>
    const string Mail = "kim@example.com", Password = "pass1234";

    [Fact]
    public void SignUp_SettingsShowThreeCoinsAndAccountInfoHoldsTheAccount()
    {
        CsAppManager app = Start(false);
        SignUp(app, Mail, "Kim");
        Assert.True(Host.RunUntil(() => app.btnManager.coinPlus3.activeSelf, 2f));
        Assert.Equal(Mail, wappleWrapper.User.Email);
        wappleWrapper.Account a = wappleWrapper.Accounts[Mail];
        // Three coins come with a new account; the birth date is what SignUp picks, and IsMale is
        // false because SignUp taps the female button.
        Assert.Equal((3, "Kim", 2001, 5, 17, false), (a.Coins, a.Nick, a.Year, a.Month, a.Day, a.IsMale));
        ToMain(app);
        App.OpenSettings(app);
        Assert.Equal("3", app.settingManager.userCoins.text);
        Assert.True(app.settingManager.logoutButton.activeInHierarchy);
        // The saved log-in names the account and has a Password element, but not the password as
        // typed.
        string xml = File.ReadAllText(App.DataPath + "/AccountInfo.xml");
        Assert.Contains("<Account>" + Mail + "</Account>", xml);
        Assert.Contains("<Password>", xml);
        Assert.DoesNotContain(Password, xml);
    }

    [Fact]
    public void NextStart_LogsInByItself()
    {
        // The first app signs up and leaves AccountInfo.xml behind; App.Start without NewDevice
        // reuses that device, so the next start finds the file.
        SignUp(Start(false), Mail, "Kim");
        CsAppManager app = App.Start();
        Assert.Equal(Mail, wappleWrapper.User.Email);
        App.OpenSettings(app);
        Assert.Equal("3", app.settingManager.userCoins.text);
        Assert.True(app.settingManager.logoutButton.activeInHierarchy);

        // A file of an earlier version, with the password as typed, logs in too.
        File.WriteAllText(App.DataPath + "/AccountInfo.xml", "<InfoList><LoginInfo><IsLogin>true</IsLogin><Account>" + Mail
            + "</Account><Password>" + Password + "</Password></LoginInfo></InfoList>");
        App.Start();
        // This log-in is waited for, up to five seconds, rather than checked right after the
        // start.
        Assert.True(Host.RunUntil(() => wappleWrapper.User != null, 5f));
        Assert.Equal(Mail, wappleWrapper.User.Email);
    }

    [Fact]
    public void WrongPassword_ShowsTheLoginError_TheRightOneLogsIn()
    {
        // Start(true) carries the account made by the first app over to the fresh device, so only
        // the password decides the log-in.
        SignUp(Start(false), Mail, "Kim");
        CsAppManager app = Start(true);
        ToLogin(app);
        CsLoginManager login = app.logingManager;
        App.LogIn(login, Mail, "wrong");
        Assert.True(login.loginError.gameObject.activeSelf);
        Assert.Equal("Please check your e-mail or password.", login.loginError.label.text);
        // The login button's collider stays off while the error shows and comes back once the
        // error is closed.
        Assert.False(login.loginBtnColl.enabled);
        App.TapButton(login.loginError.gameObject, "btn_close");
        Host.Run(1f);
        Assert.False(login.loginError.gameObject.activeSelf);
        Assert.True(login.loginBtnColl.enabled);
        Assert.Null(wappleWrapper.User);

        // Only the password is retyped; the e-mail typed by App.LogIn is still in its field.
        login.transPassword.GetComponent<UIInput>().Type(Password);
        Tap(login.loginBtnColl.gameObject);
        Assert.True(Host.RunUntil(() => app.GetState() == State.share, 3f));
        Assert.Equal(Mail, wappleWrapper.User.Email);
        Assert.True(File.Exists(App.DataPath + "/AccountInfo.xml"));
    }

    [Fact]
    public void EmptyName_ShowsItsErrorAndSendsNothing()
    {
        CsAppManager app = Start(false);
        // With an empty name the form stops at its own check: no account reaches the back-end and
        // the state stays signup.
        SignUp(app, Mail, "");
        CsSignUpError error = app.signupManager.errorPoup;
        Assert.True(error.gameObject.activeSelf);
        Assert.Equal("Please enter your name.", error.label.text);
        Assert.Empty(wappleWrapper.Accounts);
        Assert.Equal(State.signup, app.GetState());
    }

    [Fact]
    public void TakenEmail_ShowsItsError()
    {
        SignUp(Start(false), Mail, "Kim");
        CsAppManager app = Start(true);
        // Same e-mail, different name; the back-end still holds just the first account.
        SignUp(app, Mail, "Lee");
        CsSignUpError error = app.signupManager.errorPoup;
        Assert.Equal("This e-mail is already in use.", error.label.text);
        App.TapButton(error.gameObject, "btn_close");
        Host.Run(1f);
        Assert.False(error.gameObject.activeSelf);
        Assert.True(app.signupManager.signBtnColl.enabled);
        Assert.Single(wappleWrapper.Accounts);
    }

    [Fact]
    public void LogOut_OfflineShowsTheErrorThatCloses_AlsoShownAgainWhileClosing_OnlineRemovesAccountInfo()
    {
        CsAppManager app = Start(false);
        SignUp(app, Mail, "Kim");
        ToMain(app);
        App.OpenSettings(app);
        CsSettingManager setting = app.settingManager;
        CsErrorPopUp error = app.errorManager.errorPopUp;
        // Offline, the log-out fails with the error popup and AccountInfo.xml stays.
        wappleWrapper.Offline = true;
        Tap(setting.logoutButton);
        Assert.True(Host.RunUntil(() => App.Shows(error.gameObject), 2f));
        App.TapButton(error.gameObject, "btn_confirm");
        Tap(setting.logoutButton);      // while the error closes: it shows again, and still closes after
        Host.Run(1f);
        Assert.True(error.gameObject.activeSelf);
        App.TapButton(error.gameObject, "btn_confirm");
        Host.Run(1f);
        Assert.False(error.gameObject.activeSelf);
        Assert.True(File.Exists(App.DataPath + "/AccountInfo.xml"));

        wappleWrapper.Offline = false;
        // Online, the file, the log-out button, the coins and the user are gone right after the
        // tap, with no frames run in between.
        Tap(setting.logoutButton);
        Assert.False(File.Exists(App.DataPath + "/AccountInfo.xml"));
        Assert.False(setting.logoutButton.activeSelf);
        Assert.False(setting.coinPoint.activeSelf);
        Assert.Null(wappleWrapper.User);
        // Closing the settings afterwards returns to the main screen and hides the settings
        // object.
        Tap(Child(setting.sceneSettingMain, "btn_close"));
        Assert.True(Host.RunUntil(() => app.GetState() == State.main, 2f));
        Assert.False(setting.gameObject.activeSelf);
    }

    [Fact]
    public void PasswordReset_ReachesTheBackEnd()
    {
        CsAppManager app = Start(false);
        ToLogin(app);
        CsPasswordFind find = app.logingManager.passwordFind;
        Tap(Child(app.logingManager.transform, "btn_findPassword"));
        Host.Run(0.5f);
        find.transID.GetComponent<UIInput>().Type(Mail);
        // Send is tapped twice, yet PasswordResets holds the e-mail once, so the second tap sends
        // nothing.
        Tap(Child(find.transform, "btn_send"));
        Tap(Child(find.transform, "btn_send"));
        Assert.Equal(new[] { Mail }, wappleWrapper.PasswordResets);
        Host.Run(0.5f);
        Assert.False(find.gameObject.activeSelf);
    }

    // A new device has finished the tutorial and shared three times, so the scene screen's Next asks for a
    // login; with keepAccounts the server still knows the accounts signed up so far.
    static CsAppManager Start(bool keepAccounts)
    {
        // The accounts are copied before App.NewDevice clears them, so they can be put back when
        // keepAccounts is set.
        var accounts = wappleWrapper.Accounts.Values.ToList();
        App.NewDevice(true);
        File.WriteAllText(App.DataPath + "/ShareCount.xml", "<ShareCount><_1 /><_2 /><_3 /></ShareCount>");
        if (keepAccounts) foreach (var a in accounts) wappleWrapper.Accounts[a.Email] = a;
        return App.Start();
    }

    // The free character, a two-second take, no effect, the scene screen, then Next.
    static void ToLogin(CsAppManager app)
    {
        App.ToSceneScreen(app, 0, 2f);
        Tap(app.btnManager.btnNext);
        Assert.True(Host.RunUntil(() => app.GetState() == State.login, 10f));
    }

    // From the login screen: e-mail, password twice, name, birth date 2001-5-17 (one picker closed on its
    // backdrop first), female, then sign up.
    static void SignUp(CsAppManager app, string mail, string name)
    {
        ToLogin(app);
        Tap(Child(app.logingManager.transform, "btn_signup"));
        Assert.True(Host.RunUntil(() => app.GetState() == State.signup, 10f));
        CsSignUpManager su = app.signupManager;
        string[] typed = { mail, Password, Password, name };
        // The four fields of transSignup are, in order, e-mail, password, password again and name.
        for (int i = 0; i < 4; i++) su.transSignup[i].GetComponent<UIInput>().Type(typed[i]);
        // The day picker is opened with no value and closed by tapping the dim backdrop, checking
        // that this closes it without a pick.
        Pick(su, "day", null);
        Tap(su.transsignupDim.gameObject);
        Host.Run(0.5f);
        Assert.False(su.selectDays.gameObject.activeSelf);
        Pick(su, "year", "2001");
        Pick(su, "month", "5");
        Pick(su, "day", "17");
        Tap(su.genderfeMale.gameObject);
        Host.Run(0.2f);
        Tap(su.signBtnColl.gameObject);
        // Waits for either a new state or the error popup, so the same helper serves the tests
        // where sign-up succeeds and those where it fails.
        Assert.True(Host.RunUntil(() => app.GetState() != State.signup || su.errorPoup.gameObject.activeSelf, 2f));
    }

    static void Pick(CsSignUpManager su, string part, string value)
    {
        Tap(Child(su.transform, part));
        Host.Run(0.5f);
        if (value == null) return;
        // Year, month and day all fill the one list in actDays, so the row is looked up there
        // whatever part is open; First throws if no row shows the value.
        Transform list = su.actDays;
        Tap(list.Cast<Transform>().First(t => t.GetComponentInChildren<UILabel>().text == value).gameObject);
        Host.Run(0.5f);
        // The picker's own button then shows the picked value.
        Assert.Equal(value, Child(su.transform, part).GetComponentInChildren<UILabel>().text);
    }

    static void ToMain(CsAppManager app)
    {
        // Up to five Prev taps, two seconds apart, stopping as soon as the main screen shows.
        for (int i = 0; i < 5 && app.GetState() != State.main; i++)
        {
            Tap(app.btnManager.btnPrev);
            Host.Run(2f);
        }
        Assert.Equal(State.main, app.GetState());
    }

    static GameObject Child(Transform t, string name) { return t.FindChild(name).gameObject; }

    static void Tap(GameObject g) { User.Tap(g); }
}

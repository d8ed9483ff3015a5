// The host's part: builds in code what the Unity scene holds (UI_Manager and its screens, cameras, popups, prefabs) and wakes it.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class AppScene
{
    // Builds the scene and its prefabs, registers the content, then wakes it as a scene load does.
    public static CsAppManager Build()
    {
        RegisterContent();

        // Two separate UI roots: "UI Root" holds only the resize handle, and "UI_Manager" parents
        // every other screen built here. Both are set active only at the end of Build, after all
        // fields are wired.
        GameObject uiRoot = Root("UI Root"), root = Root("UI_Manager");
        Transform r = root.transform;

        // UI_Manager and its sibling components.
        CsAppManager app = root.Add<CsAppManager>();
        root.Add<AudioSource>().playOnAwake = false;
        root.Add<CsDownloadManager>();
        CsAndroidBackBtn back = root.Add<CsAndroidBackBtn>();
        // Back-key handling and touch input start disabled, and no line of Build turns them on
        // again.
        back.enabled = false;
        MiLanguageManager lang = root.Add<MiLanguageManager>();
        // The localization XML is read from the repository through RepoFile; File.ReadAllText
        // throws if the file is missing, and that ends Build.
        lang.MiLocalizationXml = new TextAsset(File.ReadAllText(RepoFile("src/Resources/MiLocalization.xml")));
        root.Add<MiEtceteraPush>();
        root.Add<CsPushTokenManager>();
        // The atlas switch gets one entry, index 1002, bound to a fresh UIAtlas on a child "atlas"
        // object.
        root.Add<CsAtlasSwitch>().atlasInfo = new[] { new MiAtlasInfo { idx = 1002, atlas = Go("atlas", r).Add<UIAtlas>() } };

        // The UI camera's mask keeps only UILayer, and the touch input uses the same mask, so
        // touches only hit UI-layer colliders.
        Camera uiCam = Cam("UICamera", r, 1 << UILayer, 1f);
        uiCam.Add<AudioListener>();
        CsTouchInput touch = uiCam.Add<CsTouchInput>();
        touch.touchInpuMask = 1 << UILayer;
        touch.enabled = false;
        // The mask 1 | 1 << CharLayer holds bit 0, Unity's Default layer, plus the character
        // layer; the app-manager and button-manager masks below reuse this value.
        Camera animCam = Cam("AnimationCamera", r, 1 | 1 << CharLayer, 0f);

        // The main panel.
        GameObject mainGo = Go("main", r);
        CsMain main = mainGo.Add<CsMain>();
        CsCharacterManager characters = mainGo.Add<CsCharacterManager>();
        CsConnectMainAssetBundle connector = mainGo.Add<CsConnectMainAssetBundle>();
        mainGo.Add<UIPanel>();
        // The shelf moves off the top of the screen and back onto it.
        Animation mainAnim = Anim(main, 0.5f, "sceneMainUp", "sceneMainDown");
        mainAnim.GetClip("sceneMainUp").SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 0f, 0.5f, ScreenHeight));
        mainAnim.GetClip("sceneMainDown").SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, ScreenHeight, 0.5f, 0f));
        AudioSource mainBgm = mainGo.Add<AudioSource>();
        mainBgm.clip = Sound("main_bgm", 4f);
        mainBgm.loop = true;
        mainBgm.playOnAwake = false;
        Transform m = mainGo.transform;

        // The factory: record, voice effect, scene select, share, login and sign-up screens.
        GameObject fac = Go("factory", r);
        CsPlayNo playNo = fac.Add<CsPlayNo>();
        UIPanel uiRecord = fac.Add<UIPanel>();
        // The factory panel starts fully transparent; the splash gets this panel as uiRecord.
        uiRecord.alpha = 0f;
        // The play collider is 600 by 900, the same size as the replay, audio and touchPanel_anim
        // boxes below.
        Box(playNo, 600f, 900f).center = new Vector3(0f, 0f, 100f);
        Transform f = fac.transform;
        GameObject playNoCollider = Go("playNoCollider", f);

        GameObject transGo = Go("transition", r);
        transGo.Add<CsTransitionManager>();
        CsButtonManager bm = Go("btnManager", transGo.transform).Add<CsButtonManager>();

        CsRecordingManager rec = Go("record", f).Add<CsRecordingManager>();
        // The screens are spaced 1080 apart by Go's first offset: record at 0, voice effect 1080,
        // scene select 2160, share 3240, login 4320, sign-up 5400. The settings panel at -1080
        // lies one step the other way.
        CsVoiceEffect fx = Go("voiceEffect", f, 1080f).Add<CsVoiceEffect>();
        CsAnimationSelect sel = Go("animationSelect", f, 2160f).Add<CsAnimationSelect>();
        CsShareManager share = Go("share", f, 3240f).Add<CsShareManager>();
        CsLoginManager login = Go("login", f, 4320f).Add<CsLoginManager>();
        CsSignUpManager signup = Go("signup", f, 5400f).Add<CsSignUpManager>();
        // All six screens get the same 0.5-second Slide clip set.
        foreach (Component c in new Component[] { rec, fx, sel, share, login, signup }) Anim(c, 0.5f, Slide);

        // Popups and the error manager get different Z values, -200 and -250. The later login,
        // password and sign-up bubbles use values from -100 to -150.
        CsPopupManager pop = Z(Go("popups", r).Add<CsPopupManager>(), -200f);
        CsErrorManager err = Z(Go("errorManager", r).Add<CsErrorManager>(), -250f);
        CsBgm bgm = Go("BGM", r).Add<CsBgm>();
        CsSettingManager setting = Go("sceneSetting", r, -1080f).Add<CsSettingManager>();

        // Backgrounds: the built-in one and the photo one (bgRoot > middle > rotation > photo), the photo in
        // world units under a root of its own, which the animation camera shows.
        GameObject defaultBg = Go("defaultBackground", r);
        defaultBg.Add<MeshRenderer>();
        // bgRoot is a root of its own, outside UI_Manager, so the UIRootScale applied at the end
        // does not reach the photo background. It is also activated on its own.
        Animator bgRoot = Root("bgRoot", 0).Add<Animator>();
        // Nesting gives bgRoot > bgMiddle > bgRotation > customBG; the photo quad starts inactive.
        GameObject customBG = Go("customBG", Node("bgRotation", Node("bgMiddle", bgRoot.transform)));
        customBG.Add<MeshRenderer>();
        Box(customBG.transform, 1f, 1f);     // a unit quad
        CsControlCustomBG bgCtl = customBG.Add<CsControlCustomBG>();
        customBG.SetActive(false);
        // Two touch panels: the UI one covers 1080 by 1920 at Z 150, and the animation one covers
        // the 600 by 900 play area at Z 120.
        CsTouchCustomBG touchBg = Z(Box(Go("touchPanel_ui", r).transform, 1080f, 1920f).Add<CsTouchCustomBG>(), 150f);
        GameObject touchAnim = Z(Go("touchPanel_anim", r).transform, 120f).gameObject;
        Box(touchAnim.transform, 600f, 900f);
        touchAnim.Add<CsBGException>();

        GameObject dummtAnimator = Go("dummtAnimator", r);
        dummtAnimator.Add<Animator>();
        dummtAnimator.Add<CsSoundManager>();
        dummtAnimator.Add<CsScreenRecoringDone>();
        dummtAnimator.Add<CsPhotoAnim>();

        // The dummy sits on CharLayer, which the animation camera's mask includes and the UI
        // camera's does not; it starts switched off.
        Transform selected = Go("selectedCharacter", r).Off().transform;
        selected.gameObject.layer = CharLayer;
        selected.Add<UITexture>();

        // The resize handle over the character, first child of "UI Root".
        UISprite box = Sprite("resizeController", uiRoot.transform);
        Box(box, 300f, 500f);
        CsResizeBox resize = box.Add<CsResizeBox>();
        // The handle's offsets, 150 and -250, are half the box's 300 width and half its 500
        // height, so with a centred box it sits on the lower-right corner.
        UISprite handle = Sprite("resizeBtn", box.transform, 150f, -250f);
        Box(handle);
        CsResizeBtn resizeBtn = handle.Add<CsResizeBtn>();
        resizeBtn._label = Label("label", handle.transform);
        // The whole resize controller starts hidden.
        box.gameObject.SetActive(false);

        // Main panel children.
        Transform settingBtn = Node("setting", m);
        // The setting button's collider starts disabled, as do those of the emperor button and the
        // background cancel button below.
        Button("setting_sprite", settingBtn, main, "OpenSetting").GetComponent<BoxCollider>().enabled = false;
        UITexture logo = Tex("logotitle", m);
        logo.Add<CsTextureSwitch>().idx = 1001;
        UISprite loading = Sprite("loading", m).Off();
        main.comingSoonText = Sprite("comingSoonText", m, 0f, 100f);
        main.comingSoonText.alpha = 0f;
        main.box = Box(Node("box", m), 1080f, 1920f, false);
        main.mainScroll = Go("mainScroll", m).Add<UIPanel>();
        main.mainScroll.Add<UIScrollView>();
        // One cell per line with 560 between rows makes the main grid a single vertical column,
        // starting 470 up.
        main.mainGrid = Go("mainGrid", main.mainScroll.transform, 0f, 470f).Add<UIGrid>();
        main.mainGrid.maxPerLine = 1;
        main.mainGrid.cellHeight = 560f;
        main.backgroundContainer = Z(Go("backgroundContainer", m).Add<UIPanel>(), 10f).transform;
        main.btnBack = Go("btnBack", m);
        // The back button's collider is 158 by 123, centred 58 down and at Z -500.
        Box(main.btnBack.transform, 158f, 123f).center = new Vector3(0f, -58f, -500f);
        main.btnBack.Add<CsSlideMainUp>();
        main.btnBack.SetActive(false);
        main.EmperorBtn = Button("emperorBtn", m, main, "EmperorIn").gameObject;
        main.EmperorBtn.GetComponent<BoxCollider>().enabled = false;
        main.Emperor = Node("Emperor", m, 0f, 2000f);
        Anim(main.Emperor, 0.5f, "anim_In", "anim_Out");
        CsDataPopUp dataPopup = Z(Go("dataPopup", m).Add<CsDataPopUp>(), -100f);
        Anim(dataPopup, 0.3f, Bubble);
        // Both data-popup buttons call the same CheckPopUp. The back key later finds "confirm_btn"
        // by name, so renaming it breaks that lookup.
        Button("confirm_btn", dataPopup.transform, dataPopup.CheckPopUp);
        Button("dontagain_btn", dataPopup.transform, dataPopup.CheckPopUp);
        dataPopup.gameObject.SetActive(false);
        main.charselectEffect = Node("charselectEffect", m);
        main.twinkleEffect = Node("twinkleEffect", m).Off();
        connector.loading = loading.gameObject;
        connector.popup = dataPopup.gameObject;
        connector.versionTxt = Label("versionTxt", m);

        // Factory children: name box (change character), buttons of the scene screen, popups of its own.
        UISprite nameBox = Sprite("nameBox", f, 0f, 800f);
        Box(nameBox, 158f, 116f);
        Anim(nameBox, 0.3f, "namebox_in", "namebox_out");
        nameBox.Add<CsSlideMainDown>().scriptMain = main;
        // The name-clipping panel sits at the same height, 800, as the name box. With soft
        // clipping, NGUI reads baseClipRegion as centre (0, 0) and size 400 by 80, so only that
        // strip of the two name labels shows.
        GameObject clipGo = Go("nameClipping", rec.transform, 0f, 800f);
        UIPanel clipPanel = clipGo.Add<UIPanel>();
        clipPanel.clipping = UIDrawCall.Clipping.SoftClip;
        clipPanel.baseClipRegion = new Vector4(0f, 0f, 400f, 80f);
        CsNameClipping nameClipping = clipGo.Add<CsNameClipping>();
        Label("name_1", clipGo.transform);
        Label("name_2", clipGo.transform);
        GameObject photoLoading = Sprite("photoLoading", f).Off().gameObject;
        Transform uiBackground = Node("uiBackground", f);
        UISprite btnAlbum = Sprite("btn_album", uiBackground, -400f, -700f);
        Box(btnAlbum);
        Anim(btnAlbum, 0.3f, Bubble);
        CsAlbum album = btnAlbum.Add<CsAlbum>();
        Click(btnAlbum, new EventDelegate(album, "BgmOnOff"));
        UISprite cancelBg = Button("btn_cancelBg", uiBackground, album, "CustomBGRelease");
        cancelBg.GetComponent<BoxCollider>().enabled = false;
        album.cancelBtn = Anim(cancelBg, 0.3f, Bubble);
        UISprite btnBgm = Button("btn_bgm", uiBackground, bgm, "BgmOnOff");
        Anim(btnBgm, 0.3f, Bubble);
        bgm.BgmBtn = btnBgm;
        Transform factoryBg = Node("factoryBackground", f), dummyBg = Node("dummyBackground", f);
        // The factory and dummy backgrounds each get the same four 0.5-second clips, an in and an
        // out for each direction.
        foreach (Transform t in new[] { factoryBg, dummyBg }) Anim(t, 0.5f, "bgmove_in_RtoL", "bgmove_out_RtoL", "bgmove_in_LtoR", "bgmove_out_LtoR");
        GameObject coinPlus3 = Go("coinPlus3", f);
        Anim(coinPlus3.transform, 1f, "coin+3_anim");
        coinPlus3.Add<AudioSource>().clip = Sound("coin", 0.5f);
        coinPlus3.SetActive(false);
        GameObject coinDim = Go("coinDim", f);
        coinDim.SetActive(false);
        UISprite previewPopup = Sprite("previewPopup", f);
        previewPopup.alpha = 0f;
        // The audio collider refers to its own object. The replay box at Z 110 and the audio box
        // at Z 100 both cover the 600 by 900 play area.
        CsAudioReplay replay = Z(Go("audioCollider", f).Add<CsAudioReplay>(), 100f);
        Box(replay, 600f, 900f, false);
        replay.audioCollider = replay.gameObject;
        Z(Box(Go("replay", f).transform, 600f, 900f).Add<CsRePlayAnimation>(), 110f);
        CsInterectionManager interaction = Go("interaction", f).Add<CsInterectionManager>();
        interaction.playNo = playNo;
        interaction.playNoCollider = playNoCollider;
        GameObject sceneRec = Go("sceneRec", f);
        sceneRec.SetActive(false);

        // Prev / next.
        UISprite prev = Press(Button("btn_prev", bm.transform, bm, "Prev"));
        UISprite next = Press(Button("btn_next", bm.transform, bm, "Next"));
        Anim(prev, 0.3f, "prevBtnOut", "prevBtnIn");
        Anim(next, 0.3f, "nextBtnOut", "nextBtnIn");
        bm.btnPrevCancel = Go("prevCancel", prev.transform);
        bm.btnPrevIcon = Go("prevIcon", prev.transform);
        bm.btnNextDone = Go("nextDone", next.transform);
        bm.btnNextIcon = Go("nextIcon", next.transform);
        // Only the cancel and done variants start hidden, so prev and next show their icons first.
        bm.btnPrevCancel.SetActive(false);
        bm.btnNextDone.SetActive(false);

        // Record screen.
        Transform rt = rec.transform;
        rec.recordBtn = Press(Button("btn_record", rt, rec, "TouchRecordBtn")).gameObject;
        rec.recordingBtn = Go("btn_recording", rt);
        // The recording button has its collider disabled and is hidden until recording.
        rec.recordingBtn.Add<BoxCollider>().enabled = false;
        rec.recordingBtn.SetActive(false);
        rec.round = Go("round", rt);
        rec.square = Go("square", rt);
        rec.square.SetActive(false);
        rec.visualizer = Go("visualizer", rt).Add<CsVisualizer>();
        rec.visualizer.visualizers = new UITexture[7];
        // Seven bars, named bar0 to bar6, fill the visualizer's array in order.
        for (int i = 0; i < 7; i++) rec.visualizer.visualizers[i] = Tex("bar" + i, rec.visualizer.transform);
        // A single CsTimeCount on this label is shared as the timer by the record screen, the
        // share screen and the main panel.
        rec.timeLabel = Label("time", rt, "00:00");
        rec.timeCount = rec.timeLabel.Add<CsTimeCount>();
        rec.screen = Sprite("rc_cp_screen", rt);
        rec.count = DefaultAnim(Node("count", rt), "count", 3f).gameObject;
        rec.count.SetActive(false);
        // This is the only AudioListener Build adds, the one on the UI camera.
        rec.mainAudio = uiCam.GetComponent<AudioListener>();
        rec.appManager = app;
        rec.buttonManager = bm;
        rec.animationManager = sel;
        rec.nameClippingManager = nameClipping;
        rec.playNoCollider = playNoCollider;
        rec.playNo = playNo;

        // Voice effect screen.
        Transform grid = Go("effectGrid", fx.transform, -400f, -782f).Add<UIPanel>().transform;
        // Eight effect buttons are created in this order under a fresh grid. GetChild(0) is
        // therefore "none", which takes the selection light.
        foreach (string n in new[] { "none", "mos", "bear", "cave", "robot", "devil", "helium", "echo" }) Press(Button(n, grid, fx.SetEffect));
        fx.effectGrid = grid;
        fx.firstEffect = grid.GetChild(0);
        fx.selectLight = Node("selectLight", fx.firstEffect);
        fx.smoke_1 = Node("smoke_1", fx.transform);
        Anim(fx.smoke_1, 0.5f, "smokeUp", "smokeDown");
        fx.smokeEffect = SmokePrefab();

        // Scene select screen.
        Transform panel = Node("controlPanel", sel.transform);
        Anim(panel, 0.3f, "controllPanelMoveDown", "controllPanelMoveUp");
        Transform animGrid = Go("animationGrid", panel, -400f, -782f).Add<UIPanel>().transform;
        // The loop runs from 0 to 10 inclusive, giving eleven thumbnails. thumb is declared inside
        // the body, so each click lambda captures its own thumbnail, and anim_3 passes anim_3's
        // transform.
        for (int i = 0; i <= 10; i++)
        {
            UITexture thumb = Tex("anim_" + i, animGrid);
            Box(Grid(thumb));
            CsPressBtn press = thumb.Add<CsPressBtn>();
            press.isTexture = press.isPressedBtn = true;
            Click(thumb, new EventDelegate(() => sel.SetAnimation(thumb.transform)));
            Label("tempLabel", thumb.transform).Add<MiLocalizaionLabel>().localizaionIdx = 100;
        }
        sel.animationGrid = animGrid;
        // The first thumbnail, anim_0, holds the selection light at start.
        sel.firstAnimation = animGrid.GetChild(0);
        sel.selecltLight = Node("selectLight", sel.firstAnimation);
        sel.press = Node("press", sel.transform);
        Anim(sel.press, 0.5f, "press3_move_in", "press3_move_out");
        sel.rail = Node("rail", sel.transform);
        sel.previewIcon = Go("previewIcon", sel.transform);
        sel.previewIcon.SetActive(false);
        sel.donotAccess = Asset("donotAccess").Add<UISprite>().gameObject;
        sel.uiCamera = uiCam;
        sel.shareManager = share;
        sel.buttonManager = bm;
        sel.bgmBtn = btnBgm.gameObject;
        sel.albumBtn = btnAlbum.gameObject;

        // Share screen.
        Transform st = share.transform;
        share.mark = Go("mark", st);
        share.mark.Add<MeshRenderer>();
        share.shareButtons = Go("shareButtons", st);
        share.androidBtnGrid = Go("androidBtnGrid", share.shareButtons.transform);
        share.androidBtnGrid.Add<UIGrid>().maxPerLine = 4;
        share.androidBtnGrid.Add<UIPanel>();
        var apps = new List<string> { "gallery" };
        // "gallery" always comes first, then one button per entry of the plugin's app list, each
        // calling SelectShare.
        apps.AddRange(com.kakao.template.loginfree.AndroidPlugin.Apps);
        foreach (string n in apps) Press(Button(n, share.androidBtnGrid.transform, share.SelectShare));
        share.iosBtnGrid = Go("iosBtnGrid", share.shareButtons.transform);
        share.bgShare = Go("bgShare", st);
        share.backButton = Go("backButton", st);
        share.coinPlus2 = Go("coinPlus2", st);
        Anim(share.coinPlus2.transform, 1f, "coin+2_anim");
        share.coinPlus2.Add<AudioSource>().clip = Sound("coin", 0.5f);
        share.coinPlus2.SetActive(false);
        share.dim = Sprite("dim", st);
        share.bar = Sprite("bar", st);
        // The bar is the first entry of the share screen's deactList.
        share.deactList.Add(share.bar.gameObject);
        share.dim_P = Go("dimPanel", st).Add<UIPanel>().Off();
        share.timer = rec.timeCount;
        share.scriptMain = main;
        share.popupManager = pop;
        share.languageManager = lang;

        // Login screen, its error bubble and the password finder.
        Transform lt = login.transform;
        // Both the ID and password inputs report to SaveInformation.
        login.transID = TextInput("input_id", lt, new EventDelegate(login, "SaveInformation")).transform;
        login.transPassword = TextInput("input_password", lt, new EventDelegate(login, "SaveInformation")).transform;
        login.loginBtnColl = Button("btn_login", lt, login, "OnLogin").GetComponent<BoxCollider>();
        Button("btn_signup", lt, login, "OnSignUp");
        Button("btn_cancel", lt, login, "CancelLogin");
        GameObject findBtn = Button("btn_findPassword", lt, login, "OnFindPassword").gameObject;
        login.loginError = Z(Go("loginError", lt).Add<CsLoginError>(), -100f);
        Anim(login.loginError, 0.3f, Bubble);
        // The error dim is a sibling under the login screen, not a child of the bubble, so it is
        // hidden on its own before the bubble.
        login.loginError.dim = Go("dim", lt);
        login.loginError.label = Label("label", login.loginError.transform);
        Button("btn_close", login.loginError.transform, login.loginError, "CloseError");
        login.loginError.dim.SetActive(false);
        login.loginError.Off();
        CsPasswordFind find = Z(Go("passwordFind", lt).Add<CsPasswordFind>(), -100f);
        Anim(find, 0.3f, Bubble);
        // The find dim covers 1080 by 1920 and starts hidden with the finder.
        find.dim = Box(Node("findDim", lt), 1080f, 1920f, false).gameObject;
        find.findPasswordbtn = findBtn;
        UIInput email = TextInput("input_email", find.transform, new EventDelegate(find, "InputEmail"));
        find.transID = email.transform;
        find.emailLabel = email.label;
        // The layout helper gets the same email input that fills transID and emailLabel.
        find.Add<CsPasswordfinderlayout>().input = email;
        Button("btn_send", find.transform, find, "EmailSend");
        Button("btn_close", find.transform, find, "ClosePasswordFind");
        find.dim.SetActive(false);
        find.Off();
        login.buttonManager = bm;
        login.passwordFind = find;
        login.popupManager = pop;
        login.animationSelect = sel;
        login.languageManager = lang;

        // Sign-up screen.
        Transform su = signup.transform;
        // Each sign-up input's delegate calls the method named like its field; for example,
        // input_SignUpID calls signup.SignUpID.
        string[] fields = { "SignUpID", "SignUpPassword", "SignUpPasswordConfirm", "SignUpName" };
        signup.transSignup = new Transform[4];
        CsInputLayout form = Go("form", su).Add<CsInputLayout>();   // lifts the fields over the keyboard
        for (int i = 0; i < 4; i++)
        {
            // form.inputArray is written by index 0 to 3, so it must already hold at least four
            // slots when CsInputLayout is added.
            form.inputArray[i] = TextInput("input_" + fields[i], form.transform, new EventDelegate(signup, fields[i]));
            signup.transSignup[i] = form.inputArray[i].transform;
        }
        UILabel[] dateLabels = new UILabel[3];
        string[] parts = { "year", "month", "day" };
        // The year, month and day buttons all call SignUpBirthDay; each has its own label child,
        // and those labels fill the date fields.
        for (int i = 0; i < 3; i++) dateLabels[i] = Label(parts[i] + "Label", Button(parts[i], su, signup.SignUpBirthDay).transform);
        signup.yearLabel = dateLabels[0];
        signup.monthLabel = dateLabels[1];
        signup.dayLabel = dateLabels[2];
        signup.selectYears = Z(Node("SelectYears", su), -100f).Off();
        signup.selectMonths = Z(Node("SelectMonths", su), -100f).Off();
        signup.selectDays = Z(Node("SelectDays", su), -100f).Off();
        // Day selection starts pointing at the year list.
        signup.actDays = signup.selectYears;
        signup.background = Node("background", su);
        Anim(signup.background, 0.3f, Bubble);
        signup.background.gameObject.SetActive(false);
        signup.transsignupDim = Z(Box(Node("signupDim", su), 1080f, 1920f).Add<CsBackSignUp>(), -50f).transform.Off();
        signup.transsignupDim_1 = Node("signupDim_1", su).Off();
        signup.transsignupDim_2 = Node("signupDim_2", su).Off();
        // Gender builds sprite > "label" > "icon". Pair reads other's first child's first child,
        // so it only finds the icon on sprites built this way.
        UISprite male = Gender("btn_gender_male", su, "su_bt_male"), female = Gender("btn_gender_female", su, "su_bt_female");
        // Pair is called once in each direction, so each gender button knows the other one.
        Pair(male, female);
        Pair(female, male);
        signup.genderMale = male.transform;
        signup.genderfeMale = female.transform;
        signup.signBtnColl = Button("btn_register", su, signup, "OnSignUp").GetComponent<BoxCollider>();
        Button("btn_policy", su, signup, "SingUpPolicy");
        Button("btn_terms", su, signup, "SignUpTerms");
        signup.errorPoup = Z(Go("signupError", su).Add<CsSignUpError>(), -150f);
        Anim(signup.errorPoup, 0.3f, Bubble);
        signup.errorPoup.dim = Go("dim", su).Off().gameObject;
        signup.errorPoup.label = Label("label", signup.errorPoup.transform);
        Button("btn_close", signup.errorPoup.transform, signup.errorPoup, "CloseError");
        signup.errorPoup.Off();
        signup.daysSelect = DaysPrefab();
        signup.buttonManager = bm;
        signup.loginManager = login;
        signup.languageManager = lang;

        // Coin popups and the store.
        Transform pt = pop.transform;
        // Six popups, each with the 0.3-second Bubble clip, all hidden at start.
        GameObject notEnough = Popup("not_enough_coins", pt), purchase = Popup("purchase", pt), recharged = Popup("recharged", pt),
            purchased = Popup("purchased", pt), store = Popup("store", pt), loginPopup = Popup("login", pt);
        Go("dim", pt).SetActive(false);
        pop.NECuserCoin = Label("NECuserCoin", notEnough.transform);
        pop.lackCoin = Label("lackCoin", notEnough.transform);
        pop.PuserCoin = Label("PuserCoin", purchase.transform);
        pop.PDuserCoin = Label("PDuserCoin", purchased.transform);
        pop.RuserCoin = Label("RuserCoin", recharged.transform);
        pop.gotCoin = Label("gotCoin", recharged.transform);
        Button("btn_confirm", notEnough.transform, pop, "ConfirmNotEnoughCoin");
        Button("btn_confirm", purchase.transform, pop, "ConfirmPurchase");
        Button("btn_confirm", recharged.transform, pop, "ConfirmRecharged");
        // The purchased popup closes through its own confirm button; recharged and purchased get
        // no close button below.
        Button("btn_confirm", purchased.transform, () => pop.ClosePopUp(purchased));
        Button("btn_confirm", loginPopup.transform, pop, "CheckLoginPopUp");
        // Close buttons are added to four popups only: not enough coins, purchase, store and
        // login.
        foreach (GameObject p in new[] { notEnough, purchase, store, loginPopup }) Button("btn_close", p.transform, () => pop.ClosePopUp(p));
        // Five store tiers, coin_1tier to coin_5tier; each passes its own button's GameObject to
        // Purchase.
        for (int i = 1; i <= 5; i++) Button("coin_" + i + "tier", store.transform, t => pop.Purchase(t.gameObject));
        pop.loginManager = login;
        pop.buttonManager = bm;

        // Network error bubble.
        CsErrorPopUp errorPopUp = Go("errorPopUp", err.transform).Add<CsErrorPopUp>();
        Anim(errorPopUp, 0.3f, Bubble);
        errorPopUp.appManager = app;
        // The error dim sits beside the bubble under the error manager and starts hidden.
        errorPopUp.dim = Go("errorDim", err.transform).Off().gameObject;
        errorPopUp.label = Label("label", errorPopUp.transform);
        Button("btn_confirm", errorPopUp.transform, errorPopUp, "CloseError");
        errorPopUp.Off();
        err.errorPopUp = errorPopUp;
        err.languageManager = lang;

        // Settings and notices.
        Anim(setting, 0.5f, "sceneMainRight", "sceneMainLeft");
        // The notice page sits 1080 to one side of the settings page within the settings panel.
        Transform settingMain = Node("settingMain", setting.transform), settingNotice = Node("settingNotice", setting.transform, -1080f);
        Button("btn_close", settingMain, setting, "CloseSetting");
        setting.logoutButton = Button("btn_logout", settingMain, setting, "LogOut").gameObject;
        setting.coinPoint = Go("coinPoint", settingMain);
        setting.userCoins = Label("userCoins", setting.coinPoint.transform, "0");
        setting.userPoints = Label("userPoints", setting.coinPoint.transform, "0");
        // The store is opened from settings through the popup manager, with the same store object
        // as the popups above.
        Button("btn_store", setting.coinPoint.transform, () => pop.PopUp(store));
        setting.notice = Button("notice", settingMain, setting, "OpenNotice").transform;
        CsNoticeManager notices = settingNotice.Add<CsNoticeManager>();
        notices.table = Node("table", settingNotice);
        // One column makes the notice table a vertical list.
        notices.table.Add<UITable>().columns = 1;
        notices.noticeBtn = NoticePrefab();
        notices.appManager = app;
        Button("btn_back", settingNotice, setting, "CloseNotice");
        setting.sceneMain = mainGo;
        setting.sceneSettingMain = settingMain;
        setting.sceneSettingNotice = settingNotice;

        // The splash that starts the app.
        CsIntroOnce splash = Go("splash", r).Add<CsIntroOnce>();
        splash.Add<UITexture>().mainTexture = Blank();
        splash.characterManager = characters;
        splash.touchCamera = touch;
        splash.uiRecord = uiRecord;
        splash.progress = Sprite("progress", splash.transform);
        splash.fillBar = Sprite("fillBar", splash.transform);
        splash.loadingLabel = Label("loadingLabel", splash.transform);

        // Wiring of the main panel.
        main.characterDp = CardPrefab();
        main.shelf = Asset("shelf").Add<UISprite>().gameObject;
        main.mainScrollBack = Box(Asset("mainScrollBack").Add<UISprite>(), 1080f, 1920f, false).transform;
        main.boomEffect = BoomPrefab();
        main.sceneRec = sceneRec;
        main.setting = settingBtn.gameObject;
        main.logotitle = logo.gameObject;
        main.loading = loading.gameObject;
        main.selectedCharacterDummy = selected;
        main.nameBox = nameBox.transform;
        main.recordingManager = rec;
        main.animationManager = sel;
        main.nameClippingManager = nameClipping;
        main.timer = rec.timeCount;
        main.sceneSetting = setting.transform;

        // Wiring of the button manager.
        bm.mainCam = animCam;
        // includeCharacter is Default plus CharLayer, and exceptCharacter is Default alone. If
        // CharLayer were 8, these would be 257 and 1.
        bm.includeCharacter = 1 | 1 << CharLayer;
        bm.exceptCharacter = 1;
        bm.scriptMain = main;
        bm.nameClippingManager = nameClipping;
        bm.btnPrev = prev.gameObject;
        bm.btnNext = next.gameObject;
        bm.rail = sel.rail.gameObject;
        bm.nameBox = nameBox.gameObject;
        bm.btnBgm = btnBgm.gameObject;
        bm.btnAlbum = btnAlbum.gameObject;
        bm.playNoCollider = playNoCollider;
        bm.audioCollider = replay.gameObject;
        bm.transEffectManager = fx.transform;
        bm.transRecordingManager = rec.transform;
        bm.transAnimationManager = sel.transform;
        bm.transShareManager = share.transform;
        bm.transLoginManager = login.transform;
        bm.transSignupManager = signup.transform;
        bm.factoryBackground = factoryBg;
        bm.dummyBackground = dummyBg;
        bm.popupManager = pop;
        bm.con = Go("con", f);
        bm.fire = Go("fire", f);
        bm.playNo = playNo;
        bm.coinPlus3 = coinPlus3;
        bm.coinDim = coinDim;
        bm.previewPopup = previewPopup;
        bm.touchBg = touchBg;

        // The photo background and the resize handle.
        bgCtl.resizeBox = box.GetComponent<BoxCollider>();
        bgCtl.resizeBnt = handle.GetComponent<BoxCollider>();
        bgCtl.appManager = app;
        bgCtl.uiCam = touch;
        touchBg.appManager = app;
        touchBg.boxSprite = box;
        touchBg.btnSprite = handle;
        // Chained assignments give the photo background and its touch panel the very same button
        // and panel transforms.
        bgCtl.prevBtn = touchBg.prevBtn = prev.transform;
        bgCtl.nextBtn = touchBg.nextBtn = next.transform;
        bgCtl.bgmBtn = touchBg.bgmBtn = btnBgm.transform;
        bgCtl.albumBtn = touchBg.albumBtn = btnAlbum.transform;
        bgCtl.changeBtn = touchBg.changeBtn = nameBox.transform;
        bgCtl.controlPanel = touchBg.controlPanel = panel;
        // The resize box and its handle share the same touch panel, background control and app
        // manager.
        resize.bgBack = resizeBtn.bgBack = touchBg;
        resize.bg = resizeBtn.bg = bgCtl;
        resize.appManager = resizeBtn.appManager = app;
        resize.animationManager = sel;
        resize.dummy = selected.gameObject;

        // Back key.
        back.settingManager = setting;
        back.btnManager = bm;
        // FindChild looks only at direct children by name, so confirm_btn must stay directly under
        // the data popup.
        back.confirmBtn = dataPopup.transform.FindChild("confirm_btn");
        back.dataPopup = dataPopup.gameObject;
        back.errorPopup = errorPopUp.gameObject;
        back.exitToast = Sprite("exitToast", r);
        back.exitToast.alpha = 0f;
        back.labelToast = Label("labelToast", back.exitToast.transform);

        // The app manager.
        app.settingManager = setting;
        app.popUpManager = pop;
        app.errorManager = err;
        app.mainManager = main;
        app.btnManager = bm;
        app.instanceIntro = IntroPrefab();
        app.tutorialPref = TutorialPrefab();
        app.uiBackground = uiBackground;
        app.uiVoiceEffect = fx.transform;
        app.album = album;
        app.logingManager = login;
        app.signupManager = signup;
        app.animationSelect = sel;
        app.defualtBackground = defaultBg;
        app.resizeContoller = box.gameObject;
        app.resizeContollerBtn = handle.gameObject;
        // The record screen appears in all four lists, as a transform in the first and as a
        // GameObject in the other three.
        app.StateChangeReceivers.AddRange(new[] { m, bm.transform, rec.transform, fx.transform, sel.transform, interaction.transform });
        app.contiListener.AddRange(new[] { mainGo, bm.gameObject, rec.gameObject, sel.gameObject });
        app.animatorListener.AddRange(new[] { fac, rec.gameObject, fx.gameObject, replay.gameObject, interaction.gameObject });
        app.soundListener.Add(rec.gameObject);
        app.dummyAnimator = dummtAnimator.GetComponent<Animator>();
        app.customBG = customBG;
        app.customBG_touchPanel_ui = touchBg.gameObject;
        app.customBG_touchPanel_anim = touchAnim;
        app.photoLoading = photoLoading;
        app.BGM = bgm;
        app.connector = connector;
        // Resize and no-resize masks get equal values: UILayer alone for the UI camera, Default
        // plus CharLayer for the animation camera.
        app.uiCameraResize = 1 << UILayer;
        app.uiCameraNoResize = 1 << UILayer;
        app.animationCameraResize = 1 | 1 << CharLayer;
        app.animationCameraNoResize = 1 | 1 << CharLayer;
        app.uiCamere = uiCam;
        // The app manager receives a one-element array holding the animation camera.
        app.animationCamera = new[] { animCam };
        app.bgRoot = bgRoot;
        app.nameBox = nameBox;
        app.doneBtn = next;
        app.touchBg = touchBg.gameObject;

        // One scale is applied to both UI roots; bgRoot keeps its own scale.
        uiRoot.transform.localScale = root.transform.localScale = Vector3.one * UIRootScale;
        // Activation comes only after every field above is set.
        uiRoot.SetActive(true);
        root.SetActive(true);
        bgRoot.gameObject.SetActive(true);
        return app;
    }

    /// <summary>
    /// Shared popup shape: a child with the 0.3-second Bubble clip, hidden until opened.
    /// </summary>
    static GameObject Popup(string name, Transform parent)
    {
        GameObject g = Go(name, parent);
        Anim(g.transform, 0.3f, Bubble);
        g.SetActive(false);
        return g;
    }

    static UISprite Gender(string name, Transform parent, string sprite)
    {
        // The button's label child is made before its icon, so GetChild(0) of the sprite is the
        // label that Pair relies on.
        UISprite s = Grid(Sprite(name, parent));
        s.spriteName = sprite;
        Box(s);
        Sprite("icon", Label("label", s.transform).transform);
        return s;
    }

    static void Pair(UISprite me, UISprite other)
    {
        CsGenderSelector g = me.GetComponent<CsGenderSelector>() ?? me.Add<CsGenderSelector>();
        g.anotherSprite = other;
        g.anotherChildSprite = other.transform.GetChild(0).GetChild(0).GetComponent<UISprite>();
    }
}

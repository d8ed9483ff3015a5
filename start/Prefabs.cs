// The host's part: the prefabs the scene points at (intro, tutorial, shelf card, effects, list rows), built in code.
using UnityEngine;

public static partial class AppScene
{
    /// <summary>
    /// GetField finds public fields only. A wrong or non-public name leaves it null, and SetValue
    /// then throws.
    /// </summary>
    static void Set(object target, string field, object value) { target.GetType().GetField(field).SetValue(target, value); }

    // The first-run tour: five pages, the start button on the last one, its own camera and touch input.
    static GameObject IntroPrefab()
    {
        // Under UIRootScale, the 1080 x 1920 collider below is 2 units tall, which is what an
        // orthographic size of 1 shows.
        GameObject g = Asset("intro", IntroLayer);
        Transform t = g.transform;
        t.localScale = Vector3.one * UIRootScale;
        CsIntro intro = g.Add<CsIntro>();
        g.Add<UIPanel>();
        Box(intro, 1080f, 1920f);
        // The mask 1 << 9 (512) lets the camera render and CsTouchInput take touches only on
        // IntroLayer. Its depth of 5 puts it above the story camera's depth of 2.
        Cam("introCamera", t, 1 << IntroLayer, 5f).Add<CsTouchInput>().touchInpuMask = 1 << IntroLayer;
        // The loop covers six names. Only "char" starts visible, at alpha 1. CsIntro needs public
        // fields "<page>Title" and "<page>Label" for each name, or Set throws.
        foreach (string page in new[] { "char", "talk", "voiceEffect", "motion", "share", "null" })
        {
            UISprite title = Sprite(page + "Title", t);
            UILabel label = Label(page + "Label", t);
            title.alpha = label.alpha = page == "char" ? 1f : 0f;
            Set(intro, page + "Title", title.transform);
            Set(intro, page + "Label", label.transform);
        }
        foreach (string scene in new[] { "charScene", "talkStartScene", "voiceScene", "motionStartScene", "shareScene" })
            Set(intro, scene, Tex(scene, t));
        foreach (string c in new[] { "centerChar", "rightChar", "leftChar" }) Set(intro, c, Node(c, t));
        intro.indicator = Node("indicator", t);
        // Only dot0 is given the sprite "it_title_navi_p". dot1 to dot4 keep their own names.
        intro.dot = Sprites("dot", intro.indicator, 5);
        intro.dot[0].spriteName = "it_title_navi_p";
        intro.device = Sprite("device", t, 0f, -272f).transform;
        intro.device_s = Sprite("device_s", t, 0f, -826f).transform;
        Anim(intro.device, 0.5f, "device_Down");
        // The start button is invisible, and its 376 x 390 collider is off, so it cannot be tapped
        // until something enables that collider. RunToMain waits for it.
        Transform startRoot = Node("startButtonRoot", t, 0f, -600f);
        Anim(startRoot, 0.5f, "startButton_Down");
        UISprite start = Sprite("startButton", startRoot);
        start.alpha = 0f;
        Box(start, 376f, 390f, false);
        intro.startButton = Click(start, new EventDelegate(intro, "OnMainStart")).transform;
        intro.shareText = Node("shareText", t);
        intro.shareList = Node("shareList", t);
        intro.transShare = System.Array.ConvertAll(Sprites("share", intro.shareList, 8), s => s.transform);
        intro.effectSprite = Sprites("effect", t, 7);
        // All three parts get the same 0.5 s "share_UP" clip.
        foreach (Transform a in new[] { intro.indicator, intro.shareText, intro.shareList }) Anim(a, 0.5f, "share_UP");
        return g;
    }

    // Kept off so that its parts wake only after CsAppManager has put it under UI_Manager.
    static Transform TutorialPrefab()
    {
        GameObject g = Asset("Tutorial");
        Transform t = g.transform;
        g.Add<CsTutorialManager>();

        CsMainT mainT = Go("mainT", t).Add<CsMainT>();
        // GetChild(0) is "dim", the first sprite created, and it gets a full-screen collider that
        // starts off.
        foreach (string n in new[] { "dim", "setting", "title", "t_downloading", "t_touchMe" }) Sprite(n, mainT.transform);
        Box(mainT.transform.GetChild(0), 1080f, 1920f, false);
        mainT.glowPref = Asset("glow").Add<UITexture>().gameObject;
        for (int i = 0; i < 9; i++) mainT.glowSprite.Add(Blank());

        // A tap on the hint (the part's own collider, before the dim) goes on to the next step.
        Transform cc = Go("characterControl", t).Add<CsTutorialCharacterControl>().transform;
        // A z of -1 puts this collider nearer the camera than the dim's collider at z 0.
        Box(cc, 400f, 300f).center = new Vector3(0f, 300f, -1f);
        foreach (string n in new[] { "nexDim", "nextGlow", "dim", "t_album", "t_photoResize", "t_pickStory", "t_changeCharacter", "t_back", "t_done" })
            Sprite(n, cc);
        // FindChild searches only direct children of cc. "dim" and "nexDim" are different
        // children.
        Box(cc.FindChild("dim"), 1080f, 1920f, false);
        cc.FindChild("t_album").localPosition = new Vector3(-400f, -700f, 0f);
        Box(Sprite("album_img", cc.FindChild("t_album")), on: false).Add<UIButton>();
        Transform photo = cc.FindChild("t_photoResize");
        Sprite("circle", photo);
        UISprite hand = Sprite("hand", photo);
        // The tweens are added disabled, so none of them runs when the tutorial wakes.
        hand.Add<TweenRotation>().enabled = false;
        Sprite("arrow", hand.transform).Add<TweenWidth>().enabled = false;
        cc.FindChild("t_back").Add<TweenAlpha>().enabled = false;
        // This builds eleven sprites, deact0 to deact10. voiceEffect gets eight below.
        Sprites("deact", Node("deactEffect", cc), 11);

        Transform fx = Go("voiceEffect", t).Add<CsTutorialVoiceEffect>().transform;
        foreach (string n in new[] { "t_recAgain", "t_next", "nexDim", "nextGlow" }) Sprite(n, fx).Add<TweenAlpha>().enabled = false;
        Box(Sprite("t_effect", fx), 1080f, 1920f, false);
        Sprites("deact", Node("deactEffect", fx), 8);

        Transform rec = Go("recording", t).Add<CsTutorialRecording>().transform;
        // The prompt's 1-second clip plays on wake, and its 600 x 200 collider starts off.
        UISprite say = Sprite("saySomething", rec);
        Box(say, 600f, 200f, false);
        DefaultAnim(say, "saySomething", 1f);
        Sprite("t_finish", rec);

        Sprite("t_record", Go("recordSetting", t).Add<CsTutotialRecordSetting>().transform);

        // The true argument takes in inactive children too, so every widget starts fully
        // transparent.
        foreach (UIWidget w in g.GetComponentsInChildren<UIWidget>(true)) w.alpha = 0f;
        g.SetActive(false);
        return t;
    }

    // One card of the shelf.
    static GameObject CardPrefab()
    {
        GameObject g = Asset("card");
        CsDisplayCharacterInfo card = g.Add<CsDisplayCharacterInfo>();
        // The shadow texture is created before the image, so it is the earlier sibling.
        Box(card, 350f, 450f);
        card.characterImgShadowTexture = Tex("shadow", g.transform);
        card.characterImgTexture = Tex("img", g.transform);
        card.characterNameLabel = Label("name", g.transform);
        return g;
    }

    // The burst over a picked card: a tk2d sprite animation that ends on frame "boom10".
    static GameObject BoomPrefab()
    {
        // The frames live in a separate "boomSprites" prefab that the burst only references.
        // playAutomatically starts the once-only clip on wake: 10 frames at 30 fps, about 0.33 s.
        GameObject lib = Asset("boomSprites");
        tk2dSpriteCollectionData sprites = Collection(lib, "boom", 10);
        tk2dSpriteAnimation frames = lib.Add<tk2dSpriteAnimation>();
        frames.clips = new[] { Tk2dClip("boom", sprites, tk2dSpriteAnimationClip.WrapMode.Once) };
        GameObject g = Asset("boom");
        g.Add<tk2dSprite>().Collection = sprites;
        tk2dSpriteAnimator animator = g.Add<tk2dSpriteAnimator>();
        animator.Library = frames;
        animator.playAutomatically = true;
        g.Add<CsCheckBoom>();
        return g;
    }

    static tk2dSpriteCollectionData Collection(GameObject holder, string prefix, int count)
    {
        tk2dSpriteCollectionData c = holder.Add<tk2dSpriteCollectionData>();
        c.spriteDefinitions = new tk2dSpriteDefinition[count];
        // Numbering starts at 1 and is padded to two digits, so "boom" with 10 gives boom01 to
        // boom10.
        for (int i = 0; i < count; i++) c.spriteDefinitions[i] = new tk2dSpriteDefinition { name = prefix + (i + 1).ToString("00") };
        return c;
    }

    static tk2dSpriteAnimationClip Tk2dClip(string name, tk2dSpriteCollectionData sprites, tk2dSpriteAnimationClip.WrapMode mode)
    {
        var frames = new tk2dSpriteAnimationFrame[sprites.spriteDefinitions.Length];
        // There is one frame per definition, in order, with spriteId equal to its index. An empty
        // collection gives a clip with no frames.
        for (int i = 0; i < frames.Length; i++) frames[i] = new tk2dSpriteAnimationFrame { spriteCollection = sprites, spriteId = i };
        return new tk2dSpriteAnimationClip { name = name, frames = frames, fps = 30f, wrapMode = mode };
    }

    // The coloured smoke of a voice effect; it goes away once its particles have ended.
    static GameObject SmokePrefab()
    {
        GameObject g = Asset("smoke");
        Puff(g);
        g.Add<CFX_AutoDestructShuriken>();
        g.Add<CsCheckSmoke>();
        CsSmokeColor color = g.Add<CsSmokeColor>();
        // particles needs at least three slots. Each puff runs 0.5 s and its particles live 0.5 s,
        // so one puff ends about 1 s after it starts.
        for (int i = 0; i < 3; i++) color.particles[i] = Puff(Go("smoke" + i, g.transform));
        return g;
    }

    static ParticleSystem Puff(GameObject g)
    {
        ParticleSystem p = g.Add<ParticleSystem>();
        p.loop = false;
        p.duration = 0.5f;
        p.startLifetime = 0.5f;
        return p;
    }

    // One row of the birth date lists.
    static GameObject DaysPrefab()
    {
        GameObject g = Asset("daysSelect");
        // Box's defaults make the row's collider 100 x 100.
        Box(g.transform);
        g.Add<CsDaysSelect>();
        Label("label", g.transform);
        return g;
    }

    // One row of the notice board: title, date, and the content that opens under it.
    static Transform NoticePrefab()
    {
        GameObject g = Asset("noticeBtn");
        CsNoticeBtn row = g.Add<CsNoticeBtn>();
        Box(row, 1080f, 180f);
        g.Add<UIDragScrollView>();
        // Only the first UIPlayTween is given a target and direction here.
        UIPlayTween open = g.Add<UIPlayTween>();
        g.Add<UIPlayTween>();
        Click(row, new EventDelegate(row, "OnBtnTouch"));
        row.title_text = Label("title", g.transform);
        row.date_text = Label("date", g.transform);
        row.contentBack = Sprite("contentBack", g.transform);
        row.contentBack.alpha = 0f;
        TweenAlpha fade = row.contentBack.Add<TweenAlpha>();
        fade.from = 0f;
        fade.duration = 0.3f;
        fade.enabled = false;
        open.tweenTarget = row.contentBack.gameObject;
        // With Toggle, each click plays the 0.3 s fade from alpha 0 one way and the next click
        // plays it back.
        open.playDirection = UIPlayTween.Direction.Toggle;
        // The opened content gets its own collider and UIDragScrollView, so a drag on it still
        // scrolls the list.
        Box(row.contentBack).Add<UIDragScrollView>();
        row.content_text = Label("content", row.contentBack.transform);
        row.etc = Go("etc", g.transform).Off();
        return g.transform;
    }
}

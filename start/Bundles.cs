// The host's part: the downloadable content built in code (character list bundle, one placeholder bundle per character, localized art).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Xml;
using UnityEngine;
using com.wapplecloud.libwapple;

public static partial class AppScene
{
    // The bundles at the URLs the back-end's file info hands out, and the art Resources.Load finds.
    static void RegisterContent()
    {
        // The art lookups are registered from the localization XML that RepoFile finds above the
        // running program. An element counts only if it has an Idx child whose text is "1001" or
        // "1002". Each of its other children registers one object under "Localization/" plus that
        // child's text: a 1x1 blank texture for 1001, or a shader-less Material named after the
        // text for 1002.
        XmlDocument texts = new XmlDocument();
        texts.Load(RepoFile("src/Resources/MiLocalization.xml"));
        foreach (XmlNode n in texts.DocumentElement.ChildNodes)
            if (n is XmlElement e && e["Idx"] != null && (e["Idx"].InnerText == "1001" || e["Idx"].InnerText == "1002"))
                foreach (XmlNode l in e.ChildNodes)
                    if (l.Name != "Idx")
                        Resources.Register("Localization/" + l.InnerText,
                            e["Idx"].InnerText == "1001" ? Blank() : new Material((Shader)null) { name = l.InnerText });

        // The order of the JSON array becomes the order of the characters, and that order also
        // sets each one's face kind below. Every element needs "name", "key" and "free", or
        // GetProperty throws.
        var list = new List<(string name, string key, bool free)>();
        foreach (JsonElement c in JsonDocument.Parse(File.ReadAllText(Path.Combine(wappleWrapper.ContentFolder, "characters.json"))).RootElement.EnumerateArray())
            list.Add((c.GetProperty("name").GetString(), c.GetProperty("key").GetString(), c.GetProperty("free").GetBoolean()));
        // ListBundle runs only when this lambda is invoked, not here, so the list is read in full
        // before any bundle can be built from it.
        AssetBundle.Register(wappleWrapper.Files["infolist_v33_android"], () => ListBundle(list));
        for (int i = 0; i < list.Count; i++)
        {
            // The name is copied into a local inside the loop body, so each lambda keeps its own
            // character. A lambda that read list[i] would see the shared loop variable at its
            // final value, list.Count, and fail.
            string name = list[i].name;
            // The index decides the kind: 0, 2 and 4 give sd false, while 1, 3 and 5 give sd true.
            bool sd = i % 2 == 1;   // one character of each face kind: tk2d faces, then a CsFacialController face
            AssetBundle.Register(wappleWrapper.Files[list[i].key], () => CharacterBundle(name, sd));
        }
    }

    // Main asset of the list bundle: CsCharacterInfoList with one CsCharacterInfo child per character.
    static GameObject ListBundle(List<(string name, string key, bool free)> list)
    {
        // The prefab is built switched off on UILayer, which is Asset's default layer.
        GameObject g = Asset("infolist");
        g.Add<CsCharacterInfoList>();
        foreach (var c in list)
        {
            // Go gives each record its own child, named after the character and on the list's
            // layer.
            CsCharacterInfo info = Go(c.name, g.transform).Add<CsCharacterInfo>();
            info.imgCharacter = Blank();
            info.imgShadow = Blank();
            info.name = c.name;
            info.characterKeyCode = c.key;
            info.isFreeCharacter = c.free;
        }
        return g;
    }

    // Main asset of a character bundle: the record-screen character with its twelve states, and its
    // ten story scenes (each a character of its own with camera, target, background and effect).
    static GameObject CharacterBundle(string name, bool sd)
    {
        // Face libraries, facial controllers and the ten scene objects all go under a separate
        // "<name> assets" prefab on CharLayer. The main asset only points at them.
        Transform assets = Asset(name + " assets", CharLayer).transform;
        // The collection holds four sprites, face01 to face04. It is shared by every tk2d face
        // clip and live face of this character.
        tk2dSpriteCollectionData sprites = Collection(assets.gameObject, "face", 4);
        GameObject g = Asset(name, CharLayer);
        Transform t = g.transform;
        g.Add<Animator>();

        CsAnimatorManager am = g.Add<CsAnimatorManager>();
        am.characterType = sd ? CsAnimatorManager.CharacterType.SD_Character : CsAnimatorManager.CharacterType.BANC_Character;
        // There are twelve states, 0 to 11. State 10 loops. State 11 plays once and calls
        // ScreenRecordindStop at 1 s, the end of its 1-second clip. All other states play once
        // with no events.
        for (int i = 0; i < 12; i++)
        {
            am.characterControllers[i] = i == 11 ? Ctl(name + "_state" + i, 1f, false, ("ScreenRecordindStop", 1f))
                : Ctl(name + "_state" + i, 1f, i == 10);
            // Only one array is filled for each character: sdFaceAnims when sd is true, faces
            // otherwise.
            if (sd) am.sdFaceAnims[i] = Facial(name + "_face" + i, assets);
            else am.faces[i] = FaceLib(name + "_face" + i, assets, sprites);
        }

        CsContiManager cm = g.Add<CsContiManager>();
        cm.defualtBackground = Blank();
        // Index 2 in bgIndex is the same index that Scene gives a CsBgControl and photo animation,
        // and that gets StartPhotoAnim below.
        cm.molf = new int[0];
        cm.bgmIndex = new[] { 1 };
        cm.bgIndex = new[] { 2 };
        cm.resizeIndex = new[] { 1, 2, 3 };
        // The loop runs from 0 to 10 inclusive, eleven slots, so every array filled here needs at
        // least eleven entries.
        for (int i = 0; i <= 10; i++)
        {
            // Every start clip calls StartAudioPlay at 0 s, and only story 2 adds StartPhotoAnim.
            cm.startAnim[i] = i == 2 ? Ctl(name + "_start" + i, 1f, false, ("StartAudioPlay", 0f), ("StartPhotoAnim", 0f))
                : Ctl(name + "_start" + i, 1f, false, ("StartAudioPlay", 0f));
            cm.talkAnim[i] = Ctl(name + "_talk" + i, 1f, true);
            cm.endAnim[i] = Ctl(name + "_end" + i, 1f, false, ("endAudioPlay", 0f), ("ScreenRecordindStop", 1f));
            // For a character "x" and i = 3, this gives "x_face3start", "x_face3talk" and
            // "x_face3end". None of these clash with the state faces "x_face0" to "x_face11".
            string face = name + "_face" + i;
            if (sd)
            {
                cm.startFacesSD[i] = Facial(face + "start", assets);
                cm.talkFacesSD[i] = Facial(face + "talk", assets);
                cm.endFacesSD[i] = Facial(face + "end", assets);
            }
            else
            {
                cm.startFaces[i] = FaceLib(face + "start", assets, sprites);
                cm.talkFaces[i] = FaceLib(face + "talk", assets, sprites);
                cm.endFaces[i] = FaceLib(face + "end", assets, sprites);
            }
            cm.thumImg[i] = Blank();
            cm.pressedThumImg[i] = Blank();
            cm.moodTxt[i] = "100";
            // characters[0] is left unset, so only slots 1 to 10 get a scene.
            if (i > 0) cm.characters[i] = Scene(name + "_scene" + i, assets, sprites, sd, i);
        }
        Sounds(g);
        Resizable(g);
        g.Add<CsScreenRecoringDone>();
        Face(t, sd, sprites);
        return g;
    }

    static GameObject Scene(string name, Transform assets, tk2dSpriteCollectionData sprites, bool sd, int index)
    {
        // The scene is built under the assets prefab, not under the character, and inherits
        // CharLayer through Go.
        GameObject s = Go(name, assets);
        Transform t = s.transform;
        s.Add<Animator>();
        Sounds(s);
        Resizable(s);
        s.Add<CsScreenRecoringDone>();
        s.Add<CsBorderControl>();
        if (index == 2)   // the scene with its own background, and a photo background that moves
        {
            s.Add<CsBgControl>();
            s.Add<CsPhotoAnim>().photoAnim = Ctl(name + "_photo", 2f);
        }
        Node("bg", t);
        Node("pt", t);
        // The filming camera moves with dummyCam; vectorCam, filming nothing, rests where it rests.
        Transform cam = Node("camera", t);
        Node("cameraTarget", cam);
        CsTargetCamera dummyCam = Go("dummyCam", cam).Add<CsTargetCamera>();
        // The mask 1 << 8 (256) renders only CharLayer. vectorCam has mask 0 and is switched off,
        // and Off hands back the Camera, so its own transform is stored.
        Cam("sceneCamera", dummyCam.transform, 1 << CharLayer, 2f);
        dummyCam.vectorCam = Cam("vectorCam", cam, 0, 2f).Off().transform;
        GameObject effect = Go("effect", t);
        effect.Add<ParticleSystem>();
        effect.Add<EffectScale>();
        s.Add<CsEffectManager>();
        Face(t, sd, sprites);
        return s;
    }

    // The live face a character shows: tk2d animator "facial" or a CsFacialController "Facial".
    static void Face(Transform character, bool sd, tk2dSpriteCollectionData sprites)
    {
        // An SD character gets a "Facial" node whose 1-second "facial" clip plays on wake. The
        // return keeps it from also getting a tk2d face.
        if (sd)
        {
            DefaultAnim(Node("Facial", character), "facial", 1f).Add<CsFacialController>().faceTexture = Blank();
            return;
        }
        // This animator is given no library here.
        GameObject f = Go("facial", character);
        f.Add<tk2dSprite>().Collection = sprites;
        f.Add<tk2dSpriteAnimator>();
    }

    static void Sounds(GameObject g)
    {
        // Sound makes mono 22050 Hz clips, so the 2 s bgm holds 44100 samples and the 0.5 s end
        // clip holds 11025.
        CsSoundManager s = g.Add<CsSoundManager>();
        s.startAnimClip.Add(Sound("bgm", 2f));
        s.startAnimTime.Add(0f);
        s.endAnimClip.Add(Sound("end", 0.5f));
        s.endAnimTime.Add(0f);
    }

    static void Resizable(GameObject g)
    {
        Node("bon", g.transform);
        // Resizing is limited to between 0.3 and 2 times size, on a 300 x 500 controller.
        CsResizeController r = g.Add<CsResizeController>();
        r.controllerW = 300f;
        r.controllerH = 500f;
        r.minResize = 0.3f;
        r.maxResize = 2f;
    }

    static tk2dSpriteAnimation FaceLib(string name, Transform assets, tk2dSpriteCollectionData sprites)
    {
        // The single clip "facial" loops through the four collection sprites at 30 fps, so one
        // loop takes about 0.13 s.
        tk2dSpriteAnimation lib = Go(name, assets).Add<tk2dSpriteAnimation>();
        lib.clips = new[] { Tk2dClip("facial", sprites, tk2dSpriteAnimationClip.WrapMode.Loop) };
        return lib;
    }

    static CsFacialController Facial(string name, Transform assets)
    {
        // The node and its default clip share one name, so Facial("x_face3start") builds both as
        // "x_face3start".
        CsFacialController f = DefaultAnim(Node(name, assets), name, 1f).Add<CsFacialController>();
        f.faceTexture = Blank();
        return f;
    }
}

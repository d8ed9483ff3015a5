// The host's part: small builders for the objects, widgets, buttons and placeholder art and clips the scene is made of.
using System;
using System.IO;
using UnityEngine;

public static partial class AppScene
{
    public const int UILayer = 5, CharLayer = 8, IntroLayer = 9;
    // The UI's layout is 1080 x 1920 pixels. NGUI's units: an orthographic size of 1 shows 2 units of height, and
    // a UI root scaled by 2 / 1920 lays its widgets out in those pixels.
    const float ScreenHeight = 1920f, UIRootScale = 2f / ScreenHeight;
    static readonly string[] Slide = { "move_in_RtoL", "move_out_RtoL", "move_in_LtoR", "move_out_LtoR" };
    static readonly string[] Bubble = { "BubbleOpen", "BubbleClose" };

    static GameObject Go(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.parent = parent;
            g.layer = parent.gameObject.layer;
        }
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    // A root built switched off; it wakes when the scene is loaded (SetActive at the end of Build).
    static GameObject Root(string name, int layer = UILayer)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        g.layer = layer;
        return g;
    }

    // A prefab: out of the scene, woken only in its clones (built in place, nothing wakes meanwhile).
    static GameObject Asset(string name, int layer = UILayer) { return Host.Prefab(Root(name, layer)); }

    static T Add<T>(this GameObject g) where T : Component { return g.AddComponent<T>(); }
    static T Add<T>(this Component c) where T : Component { return c.gameObject.AddComponent<T>(); }

    static T Off<T>(this T c) where T : Component { c.gameObject.SetActive(false); return c; }
    static GameObject Off(this GameObject g) { g.SetActive(false); return g; }

    static Transform Node(string name, Transform parent, float x = 0f, float y = 0f) { return Go(name, parent, x, y).transform; }

    static UISprite Sprite(string name, Transform parent, float x = 0f, float y = 0f)
    {
        UISprite s = Go(name, parent, x, y).Add<UISprite>();
        s.spriteName = name;
        return s;
    }

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel l = Go(name, parent).Add<UILabel>();
        l.text = text;
        return l;
    }

    static UITexture Tex(string name, Transform parent)
    {
        UITexture t = Go(name, parent).Add<UITexture>();
        t.mainTexture = Blank();
        return t;
    }

    static Texture2D Blank() { return new Texture2D(1, 1); }

    static BoxCollider Box(Component c, float w = 100f, float h = 100f, bool on = true)
    {
        BoxCollider b = c.Add<BoxCollider>();
        b.size = new Vector3(w, h, 1f);
        b.enabled = on;
        return b;
    }

    // What the inspector wires on an NGUI button: its On Click list.
    static T Click<T>(T c, EventDelegate ev) where T : Component
    {
        UIButton b = c.GetComponent<UIButton>() ?? c.Add<UIButton>();
        EventDelegate.Add(b.onClick, ev);
        return c;
    }

    static UISprite Button(string name, Transform parent, MonoBehaviour target, string method)
    {
        return Click(Grid(Box(Sprite(name, parent)).GetComponent<UISprite>()), new EventDelegate(target, method));
    }

    // A handler with an argument, as NGUI's delegate parameters hand it on.
    static UISprite Button(string name, Transform parent, EventDelegate.Callback call)
    {
        return Click(Grid(Box(Sprite(name, parent)).GetComponent<UISprite>()), new EventDelegate(call));
    }

    // A handler that takes the tapped button itself (NGUI's delegate parameter set to the button).
    static UISprite Button(string name, Transform parent, System.Action<Transform> handler)
    {
        UISprite s = null;
        s = Button(name, parent, () => handler(s.transform));
        return s;
    }

    // Buttons of one screen each get a place of their own, so that a finger lands on the one it taps.
    static T Grid<T>(T c) where T : Component
    {
        int i = c.transform.parent.childCount - 1;
        c.transform.localPosition = new Vector3(-360f + i % 4 * 240f, 700f - i / 4 * 200f, 0f);
        return c;
    }

    // Nearer the camera (lower z) is in front: popups before screens, full-screen touch catchers behind.
    static T Z<T>(T c, float z) where T : Component
    {
        Vector3 p = c.transform.localPosition;
        c.transform.localPosition = new Vector3(p.x, p.y, z);
        return c;
    }

    static T Press<T>(T c) where T : Component { c.Add<CsPressBtn>(); return c; }

    static UIInput TextInput(string name, Transform parent, params EventDelegate[] onChange)
    {
        UIInput i = Box(Sprite(name, parent)).Add<UIInput>();
        i.label = Label("label", i.transform);
        i.onChange.AddRange(onChange);
        return i;
    }

    static Animation Anim(Component c, float length, params string[] clips)
    {
        Animation a = c.GetComponent<Animation>() ?? c.Add<Animation>();
        foreach (string n in clips) a.AddClip(new AnimationClip(n, length), n);
        return a;
    }

    // A clip that plays by itself when its object wakes (Animation.Play() without a name).
    static Animation DefaultAnim(Component c, string name, float length)
    {
        Animation a = Anim(c, length, name);
        a.clip = a.GetClip(name);
        return a;
    }

    static AnimationClip Clip(string name, float length, bool loop, params (string fn, float at)[] events)
    {
        AnimationClip c = new AnimationClip(name, length) { wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
        foreach (var e in events) c.AddEvent(new AnimationEvent { functionName = e.fn, time = e.at });
        return c;
    }

    static RuntimeAnimatorController Ctl(string name, float length, bool loop = false, params (string fn, float at)[] events)
    {
        return new RuntimeAnimatorController(name, Clip(name, length, loop, events));
    }

    static AudioClip Sound(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 22050), 1, 22050, false, false); }

    static Camera Cam(string name, Transform parent, int mask, float depth)
    {
        Camera c = Go(name, parent).Add<Camera>();
        c.orthographic = true;
        c.orthographicSize = 1f;
        c.cullingMask = mask;
        c.depth = depth;
        c.transform.localPosition = new Vector3(0f, 0f, -1000f);
        return c;
    }

    static UISprite[] Sprites(string prefix, Transform parent, int count)
    {
        UISprite[] s = new UISprite[count];
        for (int i = 0; i < count; i++) s[i] = Sprite(prefix + i, parent);
        return s;
    }

    // The repository's root, found above the running program.
    public static string RepoFile(string relative)
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, relative))) return Path.Combine(d.FullName, relative);
        throw new FileNotFoundException(relative);
    }
}

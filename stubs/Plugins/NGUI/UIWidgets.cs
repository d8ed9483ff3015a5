// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel, UIAtlas).
using UnityEngine;

/// <summary>
/// Widgets and panels keep NGUI's fields as plain data: a widget's size stays at 2 or more, a label
/// set to resize re-measures itself whenever its text or overflow changes, and a panel's width is
/// its clip region's or the screen's.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;
    int mWidth = 100, mHeight = 100;

    public override float alpha { get { return color.a; } set { color.a = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }

    // Fraction of the size left of / below the pivot, as NGUIMath.GetPivotOffset gives it.
    internal Vector2 pivotOffset { get { int p = (int)pivot; return new Vector2(p % 3 * 0.5f, 1f - p / 3 * 0.5f); } }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public int fontSize = 16;
    Overflow mOverflow;
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; Fit(); } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Fit(); } }

    // A plain text measure: a narrow character is half the font size wide, any other a full one,
    // a line is one font size high.
    void Fit()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        float widest = 0f, line = 0f; int lines = 1;
        foreach (char c in mText)
        {
            if (c == '\n') { lines++; line = 0f; continue; }
            float w = c < 0x1100 ? fontSize * 0.5f : fontSize;
            if (mOverflow == Overflow.ResizeHeight && line + w > width) { lines++; line = 0f; }
            line += w;
            if (line > widest) widest = line;
        }
        if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(widest);
        height = lines * fontSize;
    }
}

public class UIDrawCall
{
    public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
    public UIDrawCall.Clipping clipping;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;
    public int depth;
    float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public float width { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.z : Screen.width; } }
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}

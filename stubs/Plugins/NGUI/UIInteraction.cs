// Stand-in for NGUI's event delegates, buttons, inputs, scroll views, grid, table and NGUITools.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;

    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }
    public EventDelegate(Callback call) { mCallback = call; }

    // Calls the target's parameterless method by name, as the inspector wiring does.
    public bool Execute()
    {
        if (mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo m = mTarget.GetType().GetMethod(mMethodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
        }
        if (mCallback == null || (mTarget == null && !ReferenceEquals(mTarget, null))) return false;
        mCallback();
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null) list[i].Execute();
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) { Debug.LogWarning("Attempting to add a callback to a list that's null"); return; }
        foreach (EventDelegate d in list)
            if (d != null && (d == ev || (d.mCallback == ev.mCallback && d.mCallback != null)
                || (d.mTarget == ev.mTarget && d.mMethodName == ev.mMethodName && d.mMethodName != null))) return;
        list.Add(ev);
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    static UIButton() { Host.Resetting += () => current = null; }

    public bool isEnabled
    {
        // A missing collider counts as enabled in this stub; NGUI's UIButton reports itself
        // disabled unless it has an enabled Collider or Collider2D.
        get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public UILabel label;
    [NonSerialized] public bool isSelected;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "";

    static UIInput() { Host.Resetting += () => current = null; }

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
            Run(onChange);
        }
    }

    // What the on-screen keyboard does: select, type, then on Done submit and deselect.
    public void Type(string text)
    {
        isSelected = true;
        value = text;
        Run(onSubmit);
        isSelected = false;
    }

    void Run(List<EventDelegate> list)
    {
        current = this;
        EventDelegate.Execute(list);
        current = null;
    }
}

public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    public bool sorted;

    void Start() { Reposition(); }

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) list.Add(transform.GetChild(i));
        if (sorted) list.Sort((a, b) => string.Compare(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

// Lays the active children out downwards in rows of `columns` (0: one row), each child's widgets
// bounding its cell, rows as high and columns as wide as their largest cell.
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding;

    /// <summary>
    /// Children keep their hierarchy order and rows always run downward here, while NGUI's UITable
    /// can also sort its children and lay rows out upward.
    /// </summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) list.Add(transform.GetChild(i));
        int cols = columns > 0 ? columns : Math.Max(list.Count, 1);
        Rect[] b = new Rect[list.Count];
        float[] colW = new float[cols], rowH = new float[(list.Count + cols - 1) / cols];
        for (int i = 0; i < list.Count; i++)
        {
            b[i] = Bounds(list[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], b[i].width);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].height);
        }
        float top = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            float left = 0f;
            for (int c = 0; c < i % cols; c++) left += colW[c] + padding.x * 2f;
            if (i % cols == 0 && i > 0) top += rowH[i / cols - 1] + padding.y * 2f;
            list[i].localPosition = new Vector3(left + padding.x - b[i].xMin, -top - padding.y - b[i].yMax, list[i].localPosition.z);
        }
    }

    /// <summary>
    /// Widget offsets are summed from local positions alone, so scale and rotation between a widget
    /// and the measured child are ignored; NGUI measures table cells through the full transforms.
    /// </summary>
    static Rect Bounds(Transform root)
    {
        bool any = false;
        float x0 = 0f, y0 = 0f, x1 = 0f, y1 = 0f;
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
        {
            Vector3 p = Vector3.zero;
            for (Transform t = w.transform; t != root; t = t.parent) p += t.localPosition;
            Vector2 o = w.pivotOffset;
            float l = p.x - o.x * w.width, d = p.y - o.y * w.height;
            if (!any) { x0 = l; y0 = d; x1 = l + w.width; y1 = d + w.height; any = true; continue; }
            x0 = Mathf.Min(x0, l); y0 = Mathf.Min(y0, d); x1 = Mathf.Max(x1, l + w.width); y1 = Mathf.Max(y1, d + w.height);
        }
        return Rect.MinMaxRect(x0, y0, x1, y1);
    }
}

public static class NGUITools
{
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>())
            if (cam.enabled && (cam.cullingMask & (1 << layer)) != 0) return cam;
        return null;
    }
}

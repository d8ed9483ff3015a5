// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenRotation, TweenWidth) and UIPlayTween.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;
    public Style style;
    public float delay, duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [System.NonSerialized] bool mStarted;
    [System.NonSerialized] float mStartTime, mDuration, mAmountPerDelta = 1000f, mFactor;

    static UITweener() { Host.Resetting += () => current = null; }

    float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    void Start() { Update(); }

    // NGUI's tween step: the factor runs 0..1 over `duration` after `delay`, then loops,
    // ping-pongs or, once, samples the end, turns itself off and runs onFinished.
    void Update()
    {
        if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
        if (Time.time < mStartTime) return;
        // The step always uses game time here, while NGUI's UITweener uses unscaled real time
        // unless its ignoreTimeScale is turned off.
        mFactor += amountPerDelta * Time.deltaTime;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            if (duration == 0f || (mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
            if (current == null)
            {
                current = this;
                List<EventDelegate> list = onFinished;
                onFinished = new List<EventDelegate>();
                EventDelegate.Execute(list);
                foreach (EventDelegate d in list) EventDelegate.Add(onFinished, d);
                current = null;
            }
        }
        else Sample(mFactor, false);
    }

    /// <summary>
    /// The factor is passed on linearly in this stub; NGUI's UITweener first shapes it by its
    /// easing method and animation curve.
    /// </summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }

    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void Toggle()
    {
        mAmountPerDelta = mFactor > 0f ? -amountPerDelta : Mathf.Abs(amountPerDelta);
        enabled = true;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    UIRect mRect;

    public float value
    {
        get { return Rect() != null ? mRect.alpha : 1f; }
        set { if (Rect() != null) mRect.alpha = value; }
    }

    UIRect Rect()
    {
        if (mRect == null) mRect = GetComponent<UIRect>();
        if (mRect == null) mRect = GetComponentInChildren<UIRect>();
        return mRect;
    }

    protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, f), Mathf.Lerp(from.y, to.y, f), Mathf.Lerp(from.z, to.z, f)));
    }
}

public class TweenWidth : UITweener
{
    public int from = 100, to = 100;
    protected override void OnUpdate(float f, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.width = Mathf.RoundToInt(from * (1f - f) + to * f);
    }
}

// Plays the tweens of tweenTarget (or its own) of tweenGroup; a click plays it forward (NGUI's default trigger).
public class UIPlayTween : MonoBehaviour
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }

    public GameObject tweenTarget;
    public int tweenGroup;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay, includeChildren;

    /// <summary>
    /// Only a click starts the tweens in this stub, while NGUI's UIPlayTween can also be set to
    /// react to hover, press, selection and other events.
    /// </summary>
    void OnClick() { if (enabled) Play(true); }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeInHierarchy) return;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        if (playDirection == Direction.Reverse) forward = !forward;
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup) continue;
            if (playDirection == Direction.Toggle) { tw.Toggle(); continue; }
            if (resetOnPlay) tw.ResetToBeginning();
            tw.Play(forward);
        }
    }
}

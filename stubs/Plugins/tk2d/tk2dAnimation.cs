// Stand-in for 2D Toolkit's sprite animation: clips, libraries and the animator that plays them.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name;
    public tk2dSpriteAnimationFrame[] frames;
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips;

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        if (clips != null)
            foreach (tk2dSpriteAnimationClip c in clips)
                if (c != null && c.name == name) return c;
        return null;
    }
}

// Counts clip time in frames (seconds * fps): a looping clip wraps, any other stops on its last
// frame after frames.Length / fps seconds and fires AnimationCompleted.
public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public int defaultClipId;
    public bool playAutomatically;
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    [System.NonSerialized] tk2dSpriteAnimationClip mClip;
    [System.NonSerialized] float mTime;
    [System.NonSerialized] bool mPlaying;

    public bool Playing { get { return mPlaying; } }
    public tk2dSpriteAnimationClip CurrentClip { get { return mClip; } }
    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return Library != null && Library.clips != null && defaultClipId < Library.clips.Length ? Library.clips[defaultClipId] : null; }
    }

    void Start() { if (playAutomatically) Play(DefaultClip); }

    public bool IsPlaying(tk2dSpriteAnimationClip clip) { return Playing && mClip != null && mClip == clip; }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null) return;
        mClip = clip;
        mTime = 0f;
        mPlaying = clip.frames != null && clip.frames.Length > 0 && clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Single;
        SetFrame(0);
    }

    void LateUpdate()
    {
        if (!Playing) return;
        mTime += Time.deltaTime * mClip.fps;
        int n = mClip.frames.Length, f = (int)mTime;
        switch (mClip.wrapMode)
        {
            // LoopSection here loops the whole clip, where 2D Toolkit loops from the clip's
            // loopStart frame after the first pass; RandomLoop here steps through the frames in
            // order instead of starting on a random frame.
            case tk2dSpriteAnimationClip.WrapMode.Loop:
            case tk2dSpriteAnimationClip.WrapMode.LoopSection:
            case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
                SetFrame(f % n);
                break;
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
                f = n > 1 ? f % (n * 2 - 2) : 0;
                SetFrame(f < n ? f : n * 2 - 2 - f);
                break;
            default:
                if (f < n) { SetFrame(f); break; }
                SetFrame(n - 1);
                mPlaying = false;
                if (AnimationCompleted != null) AnimationCompleted(this, mClip);
                break;
        }
    }

    void SetFrame(int i)
    {
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null && mClip.frames != null && i < mClip.frames.Length && mClip.frames[i] != null
            && mClip.frames[i].spriteCollection != null)
            sprite.SetSprite(mClip.frames[i].spriteCollection, mClip.frames[i].spriteId);
    }
}

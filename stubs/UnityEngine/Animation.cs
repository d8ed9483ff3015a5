// Stands in for Unity's legacy Animation and Mecanim Animator: clips are named placeholders with a length, events and
// curves of a transform's local y.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationCurve
    {
        float t0, v0, t1, v1;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };
        }

        /// The value at time; before the first key and after the last it holds, as Unity's default wrap does.
        public float Evaluate(float time) { return Mathf.Lerp(v0, v1, (time - t0) / (t1 - t0)); }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> list = new List<AnimationEvent>();
        readonly List<AnimationCurve> curves = new List<AnimationCurve>();

        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }
        public WrapMode wrapMode;
        public AnimationEvent[] events { get { return list.ToArray(); } }
        public void AddEvent(AnimationEvent e) { list.Add(e); }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // Unlike Unity, which accepts a curve for any path, component type and property, this
            // stub keeps only a curve on the root Transform's localPosition.y and throws
            // NotSupportedException for anything else.
            if (relativePath != "" || type != typeof(Transform) || propertyName != "localPosition.y") throw new NotSupportedException(propertyName);
            curves.Add(curve);
        }

        /// Sets the curves' values at time on go's transform.
        internal void Sample(GameObject go, float time)
        {
            foreach (AnimationCurve c in curves)
            {
                Vector3 p = go.transform.localPosition;
                go.transform.localPosition = new Vector3(p.x, c.Evaluate(time), p.z);
            }
        }

        /// Sends the events whose time lies in [from, to) (or [from, to] when end is set) to go, as Unity does.
        internal void Fire(GameObject go, float from, float to, bool end)
        {
            foreach (AnimationEvent e in list.ToArray())
            {
                if (e.time < from || e.time > to || e.time == to && !end) continue;
                Type t = null;
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = Host.FindMethod(mb.GetType(), e.functionName, true);
                    if (m != null && m.GetParameters().Length == 1) t = m.GetParameters()[0].ParameterType;
                }
                object arg = t == null ? null : t == typeof(string) ? e.stringParameter : t == typeof(float) ? e.floatParameter
                    : t == typeof(int) ? e.intParameter : t == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                if (arg == null) go.SendMessage(e.functionName);
                else go.SendMessage(e.functionName, arg);
            }
        }
    }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public bool enabled;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    public class Animation : Behaviour
    {
        sealed class States { public Animation owner; public readonly Dictionary<string, AnimationState> map = new Dictionary<string, AnimationState>(); }

        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        AnimationClip[] clips = new AnimationClip[0];
        string[] names = new string[0];
        States states;

        // A clone gets its own play state: the holder remembers which Animation made it.
        Dictionary<string, AnimationState> Map
        {
            get
            {
                if (states != null && states.owner == this) return states.map;
                states = new States { owner = this };
                for (int i = 0; i < clips.Length; i++)
                    if (clips[i] != null) states.map[names[i]] = new AnimationState(clips[i], names[i]);
                return states.map;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            Dictionary<string, AnimationState> map = Map;
            Array.Resize(ref clips, clips.Length + 1);
            clips[clips.Length - 1] = clip;
            names = (string[])names.Clone();
            Array.Resize(ref names, clips.Length);
            names[names.Length - 1] = newName;
            map[newName] = new AnimationState(clip, newName);
        }

        public AnimationState this[string name] { get { AnimationState s; return Map.TryGetValue(name, out s) ? s : null; } }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

        public bool isPlaying { get { foreach (AnimationState s in Map.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play() { return clip != null && Play(this[clip.name] != null ? clip.name : AddDefault()); }

        string AddDefault() { AddClip(clip, clip.name); return clip.name; }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            // As Unity's: other states stop; a state that is already playing goes on from its time.
            foreach (AnimationState other in Map.Values) if (other != s) Stop(other.name);
            if (!s.enabled) s.time = 0f;
            s.enabled = true;
            return true;
        }

        public void Stop() { foreach (AnimationState s in Map.Values) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }

        void OnEnable() { if (playAutomatically && clip != null) Play(); }
        void OnDisable() { Stop(); }

        internal override void EngineUpdate()
        {
            foreach (AnimationState s in new List<AnimationState>(Map.Values))
            {
                if (!s.enabled) continue;
                float len = s.length, from = s.time, to = from + Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : s.clip.wrapMode;
                s.time = to;
                s.clip.Sample(gameObject, Math.Min(to, len));
                if (from < len || len <= 0f) s.clip.Fire(gameObject, from, Math.Min(to, len), to >= len);
                if (to < len || !s.enabled || s.time != to) continue;
                // PingPong is handled here like Loop: time wraps back to the start, whereas Unity
                // plays the clip backwards on every other pass.
                if ((mode == WrapMode.Loop || mode == WrapMode.PingPong) && len > 0f) { s.time = to % len; s.clip.Fire(gameObject, 0f, s.time, false); }
                else if (mode == WrapMode.ClampForever) s.time = len;
                else { s.enabled = false; s.time = 0f; }
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name, params AnimationClip[] clips) { this.name = name; animationClips = clips; }
        public AnimationClip[] animationClips { get; private set; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool loop { get; internal set; }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        AnimationClip state;
        float time;
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; state = value != null && value.animationClips.Length > 0 ? value.animationClips[0] : null; time = 0f; }
        }

        /// An empty name restarts the current state, as state hash 0 does in Unity.
        public void Play(string stateName)
        {
            AnimationClip next = stateName == "" ? state : null;
            if (controller != null) foreach (AnimationClip c in controller.animationClips) if (c.name == stateName) next = c;
            if (next == null) { Debug.LogWarning("Animator.Play: State could not be found"); return; }
            state = next;
            time = 0f;
        }

        /// <summary>
        /// The layerIndex argument is ignored here, so every layer reads the one current state,
        /// unlike Unity, which keeps state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (state == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { name = state.name, length = state.length, loop = state.wrapMode == WrapMode.Loop, normalizedTime = state.length > 0f ? time / state.length : 0f };
        }

        /// <summary>
        /// Unlike Unity's Animator, this update only advances time and fires events: it never
        /// samples the clip's curves onto the transform and never changes state by itself.
        /// </summary>
        internal override void EngineUpdate()
        {
            if (state == null) return;
            AnimationClip clip = state;
            float len = clip.length, from = time, to = time += Time.deltaTime * speed;
            if (len <= 0f) return;
            if (clip.wrapMode != WrapMode.Loop) { if (from < len) clip.Fire(gameObject, from, Math.Min(to, len), to >= len); return; }
            for (float a = from; a < to && state == clip;)
            {
                float cycle = Mathf.Floor(a / len) * len, b = Math.Min(to, cycle + len);
                clip.Fire(gameObject, a - cycle, b - cycle, false);
                a = b;
            }
        }
    }
}

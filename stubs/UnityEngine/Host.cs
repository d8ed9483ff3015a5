// Stands in for Unity's player loop (the host loop: frames at 60 a second, life cycle, coroutines, Invoke), Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        internal const double FrameTime = 1d / 60d;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static List<Action> posted = new List<Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static int frame;
        internal static double now;

        internal sealed class Invocation { public MonoBehaviour owner; public string name; public double due; }

        /// What the app and the engine logged, in order.
        public static readonly List<string> Log = new List<string>();

        /// Raised by Reset, after the world is emptied, so each stand-in can clear its own state.
        public static event Action Resetting;

        /// Runs the action at the start of the next frame, as answers from the device arrive.
        public static void Post(Action action) { posted.Add(action); }

        /// UnitySendMessage: the named object's scripts get the message on the next frame.
        public static void QueueMessage(string objectName, string methodName, string message)
        {
            Post(() =>
            {
                GameObject g = GameObject.Find(objectName);
                if (g == null) Debug.LogError("SendMessage: object " + objectName + " not found!");
                else g.SendMessage(methodName, message);
            });
        }

        /// Makes the object a prefab: out of the scene and active; scripts added in it wake only in its clones.
        public static GameObject Prefab(GameObject root)
        {
            bool was = root.activeInHierarchy;
            root.isAsset = true;
            root.activeSelfFlag = true;
            if (was) Deactivate(root);
            return root;
        }

        /// Sends the app to the background (true) or back (false).
        public static void Pause(bool paused)
        {
            if (paused) { Broadcast("OnApplicationFocus", false); Broadcast("OnApplicationPause", true); }
            else { Broadcast("OnApplicationPause", false); Broadcast("OnApplicationFocus", true); }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 1e-6); i > 0; i--) Step();
        }

        /// Steps frames until the condition holds; false if it still does not after maxSeconds.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (int i = (int)Math.Ceiling(maxSeconds / FrameTime); i > 0; i--)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// One frame, in Unity's order: Start, messages, Update, Invoke, coroutines, the engine's own work,
        /// LateUpdate, OnGUI, end-of-frame coroutines, then the objects destroyed during the frame.
        public static void Step()
        {
            frame++;
            now += FrameTime * Time.timeScale;
            foreach (Behaviour b in behaviours.ToArray())
                if (Ready(b) && !b.started) { b.started = true; Call(b, "Start", null, false); }
            List<Action> due = posted;
            posted = new List<Action>();
            foreach (Action a in due) Guard(a);
            foreach (Behaviour b in behaviours.ToArray()) if (Ready(b) && b.started) Call(b, "Update", null, false);
            foreach (Invocation i in invokes.ToArray())
            {
                if (now < i.due - 1e-9 || !invokes.Remove(i) || !Object.Alive(i.owner)) continue;
                Call(i.owner, i.name, null, false);
            }
            RunRoutines(false);
            foreach (Behaviour b in behaviours.ToArray()) if (Ready(b)) Guard(b.EngineUpdate);
            foreach (Behaviour b in behaviours.ToArray()) if (Ready(b) && b.started) Call(b, "LateUpdate", null, false);
            foreach (Behaviour b in behaviours.ToArray()) if (Ready(b) && b.started) Call(b, "OnGUI", null, false);
            RunRoutines(true);
            foreach (var d in doomed.ToArray())
                if (now >= d.due - 1e-9 && doomed.Remove(d)) DestroyNow(d.obj);
        }

        /// Empties the world, the clock and the log for a fresh start.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            posted.Clear();
            Log.Clear();
            frame = 0;
            now = 0;
            Time.timeScale = 1f;
            Input.current = new Touch[0];
            Input.backFrame = -1;
            Resetting?.Invoke();
        }

        static bool Ready(Behaviour b) { return Object.Alive(b) && b.awoken && b.enabledFlag && b.go.activeInHierarchy; }

        static void Broadcast(string message, bool value)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour && Object.Alive(b) && b.awoken && b.go.activeInHierarchy) Call(b, message, value, true);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Unity's rule for messages: any visibility, the most derived class first, the method taking the
        // argument preferred, one without a parameter taken too.
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Behaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != name || n > 1 || m.IsGenericMethodDefinition) continue;
                    if (n == 1 == withArg) { found = m; break; }
                    if (found == null) found = m;
                }
            return methods[key] = found;
        }

        internal static bool Call(Behaviour b, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(b.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                ParameterInfo[] p = m.GetParameters();
                object[] args = p.Length == 0 ? null : new[] { arg ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null) };
                if (m.Invoke(b, args) is IEnumerator e && b is MonoBehaviour mb) StartRoutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        // Awake and OnEnable, when a behaviour is added to, or its object turns, active.
        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
            if (Object.Alive(b) && b.enabledFlag && !b.onEnableCalled && b.go.activeInHierarchy) { b.onEnableCalled = true; Call(b, "OnEnable", null, false); }
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now && !was) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is Behaviour b && Object.Alive(b) && g.activeInHierarchy) Wake(b);
            foreach (Transform t in g.transform.children.ToArray())
                if (t.go.activeSelfFlag && t.go.activeInHierarchy) Activate(t.go);
        }

        // OnDisable, and the object's coroutines end.
        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is Behaviour b) || !Object.Alive(b)) continue;
                if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable", null, false); }
                foreach (Coroutine r in routines) if (ReferenceEquals(r.owner, b)) r.done = true;
            }
            foreach (Transform t in g.transform.children.ToArray())
                if (t.go.activeSelfFlag) Deactivate(t.go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!Object.Alive(b) || !b.awoken || !b.go.activeInHierarchy) return;
            if (b.enabledFlag && !b.onEnableCalled) { b.onEnableCalled = true; Call(b, "OnEnable", null, false); }
            else if (!b.enabledFlag && b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable", null, false); }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); return; }
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                if ((object)g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
                g.transform.parentT = null;
                Dispose(g);
            }
            else if (o is Component c) Remove(c);
            else o.destroyed = true;
        }

        static void Dispose(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Remove(c);
            foreach (Transform t in g.transform.children.ToArray()) Dispose(t.go);
            g.transform.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        static void Remove(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable", null, false); }
                if (b.awoken) Call(b, "OnDestroy", null, false);
                foreach (Coroutine r in routines) if (ReferenceEquals(r.owner, b)) r.done = true;
                invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
                behaviours.Remove(b);
            }
            if (c is Transform) return;
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, string name, object value, bool withArg)
        {
            MethodInfo m = FindMethod(owner.GetType(), name, withArg);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return StartRoutine(owner, (IEnumerator)m.Invoke(owner, args), name);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, name = name };
            c.stack.Push(body);
            routines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the body up to its next yield; a yielded IEnumerator runs inside it as a nested coroutine.
        static void Advance(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = y;
                c.since = frame;
                if (y is WaitForSeconds w) c.until = now + w.seconds;
                return;
            }
            c.done = true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                bool due;
                if (c.wait is WaitForEndOfFrame) due = endOfFrame;
                else if (endOfFrame || c.since >= frame) due = false;
                else if (c.wait is WaitForSeconds) due = now >= c.until - 1e-9;
                else if (c.wait is Coroutine inner) due = inner.done;
                else if (c.wait is IEngineWait e) due = !e.KeepWaiting;
                else due = true;
                if (due) Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get { return (float)Host.now; } }
        /// <summary>
        /// deltaTime is the same fixed step times timeScale on every frame, unlike Unity, where it
        /// is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return (float)Host.FrameTime * timeScale; } }
        public static int frameCount { get { return Host.frame; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log.Add(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors here are plain strings in Host.Log, told apart only by a text
        /// prefix, unlike Unity, which writes them to its console with a log type and no prefix.
        /// </summary>
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
        // The stack down to where the engine called in, as Unity's console shows it.
        public static void LogException(Exception exception)
        {
            string text = exception.GetType().Name + ": " + exception.Message;
            foreach (string line in (exception.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains(" System.Reflection.") || line.Contains(" InvokeStub_") || line.Contains(" UnityEngine.Host.")) break;
                text += "\n" + line.TrimEnd();
            }
            Log(text);
        }
    }
}

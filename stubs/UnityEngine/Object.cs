// Stands in for Unity's Object and GameObject: names, Instantiate (Unity's copy rules), Destroy, Find, components, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        internal string objName = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return (object)c != null && (object)c.go != null ? c.go.objName : objName; }
            set { Component c = this as Component; if ((object)c != null && (object)c.go != null) c.go.objName = value; else objName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { bool la = Alive(a), lb = Alive(b); return la && lb ? ReferenceEquals(a, b) : la == lb; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Host.doomed.Add((obj, Host.now + t)); }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
        /// <summary>
        /// Has an empty body here, so the target is never kept apart from later scene loads; in
        /// Unity the target and its hierarchy survive a scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Found(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Found(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        static IEnumerable<Object> Found(Type type)
        {
            foreach (GameObject g in Host.objects.ToArray())
            {
                if (!Alive(g) || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (Alive(c) && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Clones a whole hierarchy: Unity's rule copies public and [SerializeField] fields of the app's
        // scripts (the stand-ins' own fields all), deep-copies arrays, lists and [Serializable] classes,
        // and points references into the original hierarchy at the clone's own objects.
        public static Object Instantiate(Object original)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if ((object)src == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Copy(src, null, map);
            root.objName += "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            root.transform.localScale = src.transform.lossyScale;
            foreach (var pair in map)
            {
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            }
            Host.ActiveChanged(root, false);
            return map[original];
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.objName);
            g.layer = src.layer;
            g.tag = src.tag;
            g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g;
            map[src.transform] = g.transform;
            Transform t = g.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if ((object)parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
                if (!(c is Transform) && Alive(c)) map[c] = g.Attach(c.GetType());
            foreach (Transform child in src.transform.children.ToArray()) Copy(child.gameObject, t, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    string asm = f.DeclaringType.Assembly.GetName().Name;
                    if (!f.IsPublic && asm != "UnityEngine" && asm != "Plugins" && !f.IsDefined(typeof(SerializeField))) continue;
                    object v;
                    if (CloneValue(f.GetValue(from), map, depth, out v)) f.SetValue(to, v);
                }
        }

        static bool CloneValue(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            Object o = v as Object;
            if ((object)o != null) { Object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            if (depth >= 7) return false;
            Type type = v.GetType();
            if (v is Array a)
            {
                if (a.Rank != 1) return false;
                Array n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (CloneValue(a.GetValue(i), map, depth + 1, out e)) n.SetValue(e, i); }
                result = n;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) { object c; n.Add(CloneValue(e, map, depth + 1, out c) ? c : null); }
                result = n;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || v is IEnumerable || v is Delegate) return false;
            result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, result, map, depth + 1);
            return true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        /// <summary>
        /// Any int is accepted here; Unity's setter rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string may be set here; Unity throws when the tag is not one defined in its tag
        /// manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            objName = name;
            transform = (Transform)Attach(typeof(Transform));
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return !destroyed && ActiveChain && !transform.root.gameObject.isAsset; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        // activeSelf of this object and every parent, counted also inside a prefab.
        internal bool ActiveChain { get { return activeSelfFlag && ((object)transform.parentT == null || transform.parentT.gameObject.ActiveChain); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            Host.ActiveChanged(this, was);
        }

        public static GameObject Find(string name)
        {
            // Only a whole name matches here; in Unity, a name holding '/' is walked as a path
            // through the hierarchy.
            foreach (GameObject g in Host.objects)
                if (g.objName == name && g.activeInHierarchy) return g;
            return null;
        }

        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour b) Host.behaviours.Add(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Attach(type);
            if (c is Behaviour b && activeInHierarchy) Host.Wake(b);
            return c;
        }

        // Unity looks the class up by its name among the engine's and the scripts' classes.
        public Component AddComponent(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in a.GetTypes())
                    if (t.Name == className && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return AddComponent(t);
            Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (Alive(c) && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || ActiveChain) Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            foreach (Component c in t.gameObject.components) if (Alive(c) && c is T x) list.Add(x);
            foreach (Transform child in t.children)
                if (includeInactive || child.gameObject.activeSelfFlag) Collect(child, includeInactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        // Reaches every script on an active object, enabled or not, public or private method, with or
        // without the parameter; a method returning IEnumerator starts as a coroutine.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb && Alive(mb) && Host.Call(mb, methodName, value, true)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
    }
}

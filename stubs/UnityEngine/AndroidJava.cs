// Stands in for Unity's AndroidJavaObject/AndroidJavaClass: calls, by reflection, the C# class whose full name is the Java class name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        readonly Type type;
        readonly object target;

        internal AndroidJavaObject(Type type, object target) { this.type = type; this.target = target; }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = Find(className);
            // An unknown class only logs here and leaves an object whose calls log in turn; Unity
            // throws AndroidJavaException.
            if (type == null) return;
            object[] a = args ?? new object[0];
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                object[] conv = Convert(a, c.GetParameters());
                if (conv != null) { target = c.Invoke(conv); return; }
            }
            Debug.LogError("AndroidJavaObject: no constructor of " + className + " takes " + a.Length + " arguments");
        }

        internal static Type Find(string className)
        {
            Type t;
            if (types.TryGetValue(className, out t)) return t;
            try { Assembly.Load("Plugins"); } catch (Exception) { }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = asm.GetType(className)) != null) break;
            if (t == null) Debug.LogError("AndroidJavaClass: class not found: " + className);
            return types[className] = t;
        }

        public void Call(string methodName, params object[] args) { Invoke(false, methodName, args, typeof(void)); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(false, methodName, args, typeof(T))); }
        public void CallStatic(string methodName, params object[] args) { Invoke(true, methodName, args, typeof(void)); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(true, methodName, args, typeof(T))); }
        public T Get<T>(string fieldName) { return As<T>(Read(false, fieldName, typeof(T))); }
        public T GetStatic<T>(string fieldName) { return As<T>(Read(true, fieldName, typeof(T))); }
        /// <summary>
        /// Nothing is released here; Unity's Dispose frees the Java reference that the object
        /// holds.
        /// </summary>
        public void Dispose() { }

        static T As<T>(object v) { return v == null ? default(T) : (T)v; }

        static BindingFlags Flags(bool isStatic) { return BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static : BindingFlags.Instance); }

        object Invoke(bool isStatic, string name, object[] args, Type ret)
        {
            if (args == null) args = new object[0];
            if (type != null)
                foreach (MethodInfo m in type.GetMethods(Flags(isStatic)))
                {
                    // An overload is picked as the first method of that name whose parameters take
                    // the arguments after conversion, not by a Java signature as in Unity.
                    object[] conv = m.Name == name ? Convert(args, m.GetParameters()) : null;
                    if (conv == null) continue;
                    try { return Wrap(m.Invoke(isStatic ? null : target, conv), ret); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            // A missing method only logs here and gives null, so the generic calls return
            // default(T); Unity throws AndroidJavaException.
            Debug.LogError("AndroidJavaObject: no method " + name + " with " + args.Length + " arguments on " + type);
            return null;
        }

        object Read(bool isStatic, string name, Type ret)
        {
            if (type != null)
            {
                FieldInfo f = type.GetField(name, Flags(isStatic));
                if (f != null) return Wrap(f.GetValue(isStatic ? null : target), ret);
                PropertyInfo p = type.GetProperty(name, Flags(isStatic));
                if (p != null) return Wrap(p.GetValue(isStatic ? null : target), ret);
            }
            Debug.LogError("AndroidJavaObject: no field " + name + " on " + type);
            return null;
        }

        static object Wrap(object v, Type ret)
        {
            if (v == null || ret == typeof(void)) return null;
            if (ret == typeof(AndroidJavaObject)) return v as AndroidJavaObject ?? new AndroidJavaObject(v.GetType(), v);
            return ret.IsInstanceOfType(v) ? v : System.Convert.ChangeType(v, ret);
        }

        // The arguments as the parameters take them, or null when they do not fit.
        static object[] Convert(object[] args, ParameterInfo[] ps)
        {
            if (args.Length != ps.Length) return null;
            object[] r = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                object a = args[i];
                AndroidJavaObject j = a as AndroidJavaObject;
                if (j != null && !pt.IsInstanceOfType(j)) a = j.target;
                if (a == null ? pt.IsValueType : !pt.IsInstanceOfType(a) && !(a is IConvertible && (pt.IsPrimitive || pt == typeof(string)))) return null;
                try { r[i] = a == null || pt.IsInstanceOfType(a) ? a : System.Convert.ChangeType(a, pt); }
                catch (Exception) { return null; }
            }
            return r;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Find(className), null) { }
    }
}

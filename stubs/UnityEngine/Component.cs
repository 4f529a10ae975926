// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject, and the
// reflection-based lifecycle (Lifecycle): Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy and messages are found by name (any access, declared anywhere in the class hierarchy)
// and called as Unity does; an exception in one is logged (LogType.Exception) and the rest goes on.
// `new` on a MonoBehaviour gives an unattached component (gameObject null) that equals null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        /// <summary>
        /// Constructing a component with new logs no warning in this stub, unlike Unity, which
        /// warns that a MonoBehaviour must be added with AddComponent.
        /// </summary>
        public Component() { }

        internal override bool IsAlive { get { return !destroyed && (object)go != null && !go.destroyed; } }
        internal override string GetName() { return (object)go != null ? go.name : base.GetName(); }
        internal override void SetName(string value) { if ((object)go != null) go.name = value; else base.SetName(value); }
        internal virtual bool EnabledFlag { get { return true; } }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return (object)go == null ? null : go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (IsAlive && awoken && go.activeInHierarchy) Lifecycle.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return IsAlive && m_Enabled && go.activeInHierarchy; } }
        internal override bool EnabledFlag { get { return m_Enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return CoroutineRunner.Start(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMessage(GetType(), methodName, value, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Application.CallLog("Coroutine '" + methodName + "' couldn't be started!", "", LogType.Error);
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
        }

        public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(routine); }
        public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, routine); }
        public void StopAllCoroutines() { CoroutineRunner.StopAll(this); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Constructing with new logs no warning in this stub, unlike Unity, which warns that a
        /// ScriptableObject must be made with CreateInstance.
        /// </summary>
        public ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }

        // A new instance; `init` (e.g. reading its JSON) runs before Awake/OnEnable, as for a loaded asset.
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> init)
        {
            var so = (ScriptableObject)Cloner.New(type);
            if (init != null) init(so);
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }

    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // The parameterless method of that name, the most derived first.
        internal static MethodInfo Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (s_Cache.TryGetValue(key, out m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
            return s_Cache[key] = m;
        }

        // A message receiver: with an argument, a one-parameter method that takes it, else a
        // parameterless one.
        internal static MethodInfo FindMessage(Type type, string name, object arg, bool hasArg)
        {
            if (hasArg)
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var ps = m.GetParameters();
                        if (ps.Length != 1) continue;
                        var pt = ps[0].ParameterType;
                        if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) return m;
                    }
            return Find(type, name);
        }

        internal static void Call(Object target, string name)
        {
            var m = Find(target.GetType(), name);
            if (m != null) Invoke(target, m, null);
        }

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                var e = r as IEnumerator;
                var mb = target as MonoBehaviour;
                if (e != null && mb != null) mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
            return null;
        }

        internal static void LogException(Exception e)
        {
            Application.CallLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
        }
    }
}

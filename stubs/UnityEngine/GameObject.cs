// Stand-in for UnityEngine.GameObject: name, active state, layer, tag and components. As in Unity:
// AddComponent runs Awake (and OnEnable) at once on an active object; SetActive and reparenting run
// Awake/OnEnable/OnDisable down the tree and end the coroutines of objects that go inactive;
// Find/FindGameObjectWithTag look at active objects only. Objects built by Resources as templates
// ("prefabs", isTemplate) are not in the scene: nothing runs on them and nothing finds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();   // the scene, in creation order

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf0 = true;
        internal readonly bool isTemplate;
        internal bool dontDestroyOnLoad;
        int m_Layer;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            isTemplate = Resources.s_BuildDepth > 0;
            Attach(rectTransform ? new RectTransform() : new Transform());
            if (!isTemplate) s_All.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return activeSelf0; } }
        public bool activeInHierarchy { get { return !isTemplate && !destroyed && ActiveChain; } }

        // Active itself and all its parents (templates included; used by the component queries).
        internal bool ActiveChain
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent) if (!t.gameObject.activeSelf0) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf0 == value) return;
            bool was = activeInHierarchy;
            activeSelf0 = value;
            if (was != activeInHierarchy) ActivateTree(!was);
        }

        // The subtree has just become active (Awake if not yet, OnEnable) or inactive (OnDisable,
        // its coroutines end) in the hierarchy.
        internal void ActivateTree(bool on)
        {
            if (on != activeInHierarchy) return;
            foreach (var c in components.ToArray())
            {
                if (!c.IsAlive) continue;
                if (on)
                {
                    if (!activeInHierarchy) return;
                    Lifecycle.Awaken(c);
                    if (c.EnabledFlag && c.IsAlive && activeInHierarchy) Lifecycle.Call(c, "OnEnable");
                }
                else
                {
                    if (c.awoken && c.EnabledFlag) Lifecycle.Call(c, "OnDisable");
                    CoroutineRunner.StopAll(c);
                }
            }
            foreach (var t in transform.children.ToArray())
                if (t.gameObject.activeSelf0 && t.m_Parent == transform) t.gameObject.ActivateTree(on);
        }

        // ---- components ----
        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform();
                return transform;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Application.CallLog("AddComponent: cannot add a " + type.Name + " to " + name, "", LogType.Error);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in rc.types)
                    if (req != null && GetComponentOf(req) == null) AddComponent(req);
            var c = (Component)Cloner.New(type);
            Attach(c);
            if (activeInHierarchy)
            {
                Lifecycle.Awaken(c);
                if (c.EnabledFlag && c.IsAlive && activeInHierarchy) Lifecycle.Call(c, "OnEnable");
            }
            return c;
        }

        void ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform();
            rt.go = this;
            old.CopyLocalTo(rt);
            components[0] = rt;
            if (old.m_Parent != null) { var sib = old.m_Parent.children; sib[sib.IndexOf(old)] = rt; rt.m_Parent = old.m_Parent; }
            rt.localPosition = old.localPosition;
            foreach (var ch in old.children) { ch.m_Parent = rt; rt.children.Add(ch); }
            old.children.Clear();
            old.m_Parent = null;
            old.destroyed = true;
        }

        internal Component GetComponentOf(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && c.IsAlive) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponentOf(typeof(T)); }
        internal T[] GetComponents<T>() { return components.Where(c => c is T && c.IsAlive).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain) Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            foreach (var c in components) if (c is T && c.IsAlive) list.Add((T)(object)c);
            foreach (var t in transform.children)
                if (includeInactive || t.gameObject.activeSelf0) t.gameObject.Collect(list, includeInactive);
        }

        // ---- messages ----
        public void SendMessage(string methodName) { Send(methodName, null, false, true); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true, true); }

        // Calls the method (any access) on every enabled component of this object that has it;
        // missing receivers are fine (the stand-in's trigger and animation messages).
        internal void Broadcast(string method, object arg) { Send(method, arg, arg != null, false); }

        void Send(string method, object arg, bool hasArg, bool toDisabled)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!c.IsAlive || (!toDisabled && !c.EnabledFlag)) continue;
                var m = Lifecycle.FindMessage(c.GetType(), method, arg, hasArg);
                if (m == null) continue;
                received = true;
                Lifecycle.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            if (!received && toDisabled)
                Application.CallLog("SendMessage " + method + " has no receiver!", "", LogType.Error);
        }

        // ---- find ----
        // By name, or by a path "A/B/C" of parent names (a leading '/' means C's chain starts at a root).
        public static GameObject Find(string name)
        {
            var parts = name.Split('/').Where(p => p.Length > 0).ToArray();
            if (parts.Length == 0) return null;
            bool rootOnly = name.StartsWith("/");
            foreach (var go in s_All.ToArray())
            {
                if (!go.IsAlive || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform.m_Parent;
                int i = parts.Length - 2;
                for (; i >= 0 && t != null && t.gameObject.name == parts[i]; i--) t = t.m_Parent;
                if (i < 0 && (!rootOnly || t == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return s_All.FirstOrDefault(go => go.IsAlive && go.activeInHierarchy && go.m_Tag == tag);
        }

        // ---- destroy ----
        void Preorder(List<GameObject> list)
        {
            list.Add(this);
            foreach (var t in transform.children) t.gameObject.Preorder(list);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            var all = new List<GameObject>();
            Preorder(all);
            foreach (var g in all)
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken && c.EnabledFlag && !c.destroyed) Lifecycle.Call(c, "OnDisable");
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    CoroutineRunner.StopAll(c);
                    if (c.awoken && !c.destroyed) Lifecycle.Call(c, "OnDestroy");
                }
            transform.Detach();
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) { c.destroyed = true; CoroutineRunner.StopAll(c); }
            }
            s_All.RemoveAll(g => g.destroyed);
        }

        internal void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (activeInHierarchy && c.awoken && c.EnabledFlag) Lifecycle.Call(c, "OnDisable");
            CoroutineRunner.StopAll(c);
            if (c.awoken) Lifecycle.Call(c, "OnDestroy");
            components.Remove(c);
            c.destroyed = true;
        }
    }
}

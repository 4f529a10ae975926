// Stand-in for UnityEngine.Object: the base of every engine object. As in Unity: a destroyed object
// (and a component never attached to a GameObject, e.g. `new SomeMonoBehaviour()`) compares equal to
// null and converts to false; Instantiate deep-copies an object tree and its serialized fields
// (Cloner below); Destroy happens at the end of the frame (EngineLoop); FindObject(s)OfType looks
// at the live, active objects of the scene (FindObjectOfType the newest first).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal readonly int instanceId = ++s_NextId;
        internal bool destroyed;
        string m_Name = "";

        public Object() { }

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        // False once destroyed (a Component also needs a GameObject), as Unity's native-object check.
        internal virtual bool IsAlive { get { return !destroyed; } }

        static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = (object)a == null, bNull = (object)b == null;
            if (aNull && bNull) return true;
            if (bNull) return !a.IsAlive;
            if (aNull) return !b.IsAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, o);
        }

        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineLoop.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored, and both overloads go straight to DestroyNow.
        /// Unity, by contrast, refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null) go.DestroyTree();
            else if (c is Transform) Application.CallLog("Destroying the transform component is not permitted. Destroy the GameObject instead.", "", LogType.Error);
            else if (c != null) c.gameObject.DestroyComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go == null) return;
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ----
        public static Object FindObjectOfType(Type type) { return FindAll(type, true).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }

        // Live, active GameObjects of the scene (templates loaded from Resources are not in it) and
        // their components, in creation order or the newest first.
        internal static IEnumerable<Object> FindAll(Type type, bool newestFirst = false)
        {
            var all = GameObject.s_All.ToArray();
            if (newestFirst) Array.Reverse(all);
            foreach (var go in all)
            {
                if (!go.IsAlive || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && c.IsAlive) yield return c;
            }
        }
    }

    // Instantiate's copy: the GameObject tree with its components, then every component's serialized
    // fields (public or [SerializeField], not static/readonly/[NonSerialized]; for the engine's own
    // component types every instance field), references into the copied tree pointing to the copies.
    // Arrays and List<T> are copied; [Serializable] plain classes are deep-copied; UnityEvents start
    // empty (runtime listeners are not serialized, as in Unity); delegates and other non-serialized
    // values keep what the new instance's constructor gave them.
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly EngineAsm = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(RefEq.Instance);
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyTree(srcGo, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.name = srcGo.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (!root.isTemplate) root.ActivateTree(true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.activeSelf0 = src.activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyLocalTo(go.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || !c.IsAlive) continue;
                var cc = (Component)New(c.GetType());
                go.Attach(cc);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in src.transform.children.ToArray())
            {
                if (!child.gameObject.IsAlive) continue;
                var cg = CopyTree(child.gameObject, map, pairs);
                cg.transform.AttachTo(go.transform);
            }
            return go;
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
        }

        static bool IsEngine(Type t) { return t.Assembly == EngineAsm; }

        // The serialized fields of a type, from the most derived class up to (not including) the
        // engine's base classes Object/Component/Behaviour/MonoBehaviour/ScriptableObject.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!IsEngine(t) && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    list.Add(f);
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = CloneValue(f.GetValue(src), IsEngine(f.DeclaringType), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CloneValue(object v, bool engine, Dictionary<object, object> map)
        {
            // A null field stays null in the copy, including a [Serializable] plain-class field.
            // Unity's serializer instead gives such a field a fresh instance.
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Type) return v;
            object m;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object) return v;                      // outside the copied tree: same asset/object
            if (v is Delegate) return Skip;
            if (IsUnityEvent(t)) return New(t);
            var arr = v as Array;
            if (arr != null)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) { var e = CloneValue(arr.GetValue(i), engine, map); na.SetValue(e == Skip ? arr.GetValue(i) : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in src) { var ce = CloneValue(e, engine, map); nl.Add(ce == Skip ? e : ce); }
                return nl;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                if (!engine) return Skip;                  // Unity does not serialize dictionaries
                var src = (IDictionary)v;
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in src) { var ce = CloneValue(e.Value, engine, map); nd[e.Key] = ce == Skip ? e.Value : ce; }
                return nd;
            }
            if (t.Assembly == typeof(object).Assembly || t.Assembly == typeof(Uri).Assembly) return engine ? v : Skip;
            if (!IsEngine(t) && !t.IsSerializable) return Skip;
            var copy = New(t);
            // The copy is registered in map before its fields are copied. Every later reference to
            // the same plain object then resolves to this one copy, so shared references and
            // cycles survive the clone. Unity serializes plain classes inline, so a shared object
            // there becomes separate copies.
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Name == "UnityEventBase") return true;
            return false;
        }

        internal sealed class RefEq : IEqualityComparer<object>
        {
            internal static readonly RefEq Instance = new RefEq();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}

// Stand-in for UnityEngine.Resources: the repo's Resources/ folder (<Application.dataPath>/Resources)
// as plain files, assets cached per path and type. Load<T>(path) gives:
// - a ScriptableObject: `<path>.json` read by JsonUtility.FromJsonOverwrite into a new instance;
// - a TextAsset: the file `<path>.*` (any extension) as text;
// - a GameObject (or a component of it): a template ("prefab", not in the scene: nothing runs on it
//   and nothing finds it; Instantiate gives a live copy) built from the MonoBehaviour class named by
//   the path's last part, carrying it, named after it; then the view file (below) if any; then every
//   null serialized field (public or [SerializeField]) of its components, all down the tree, whose
//   type is GameObject or a Component is filled: by a child named after the field if there is one;
//   else, for the project's own types, by the same type on the object or above it (no type is made
//   below itself) or by a live one in the scene (also for Camera); else by a new blank child named
//   after the field carrying that component. Null arrays/lists become empty, null strings "", null
//   [Serializable] objects new (as Unity's serialization leaves them). No class and no view: null.
// - any other type (Sprite, Texture2D, AudioClip, Material ...): a blank placeholder named after
//   the path's last part.
// Untyped Load(path): the GameObject if there is one, else a ScriptableObject of the class named by
// the last part, else the TextAsset. LoadAsync is done at once.
//
// View file `<path>.view.json` (optional), one node for the root object:
//   node = { "components": ["TypeName", ...],          extra components (simple or full type name)
//            "active": false,                           activeSelf (default true)
//            "tag": "Name",
//            "children": { "ChildName": node, ... },    child objects, made if missing, in this order
//            "fields": { "field": value, "Type.field": value, ... },
//            "animator": { "states": [{"name": "Idle"}, {"name": "Open", "length": 0.25, "next": "Idle"}],
//                          "triggers": {"OpenTrigger": "Open"}, "bools": {"IsActive": "Open"} } }
//   "animator" gives the node an Animator (if missing) whose controller has those states, the first the
//   default, each with a clip of that name and length (seconds, default 0); Play, a trigger or a bool
//   set true enters a state; when its clip ends it goes to "next" if given (Media.cs). A state's
//   "events": ["Method", ...] are the animation events the editor put at its clip's end.
//   A field (or settable property) is looked up on the node's components (the first that has it, or
//   the one of that type). Values: a number / bool / string (enums by name or number); an object
//   {"x":1,...} for a struct or [Serializable] class (its fields); for a UnityEngine.Object field a
//   string: "res:<path>" = Resources.Load(<path>) of the field's type, otherwise a path of child
//   names from the root ("" = the root, "A/B") = that object, or its transform / component of the
//   field's type (made if missing); for an array or List field a JSON array of such values, or a
//   number N = N entries (GameObject/Component entries: new blank children "<field>_<i>").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using JObj = System.Collections.Generic.Dictionary<string, object>;

namespace UnityEngine
{
    public static class Resources
    {
        internal static int s_BuildDepth;   // > 0 while a template is built: new GameObjects are templates
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly HashSet<string> s_Building = new HashSet<string>();
        static readonly HashSet<KeyValuePair<object, string>> s_SetByView = new HashSet<KeyValuePair<object, string>>();
        static readonly Assembly EngineAsm = typeof(Object).Assembly;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

        internal static void Clear() { s_Cache.Clear(); s_Building.Clear(); }

        internal static Object Load(string path, Type type)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = type.FullName + "|" + path.ToLowerInvariant();
            Object o;
            if (s_Cache.TryGetValue(key, out o) && o != null) return o;
            o = LoadNew(path, type, path.Substring(path.LastIndexOf('/') + 1));
            if (o != null) s_Cache[key] = o;
            return o;
        }

        static Object LoadNew(string path, Type type, string last)
        {
            if (type == typeof(GameObject)) return BuildTemplate(path, last);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Load(path, typeof(GameObject));
                return go == null ? null : go.GetComponentOf(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var t = type.IsAbstract || type == typeof(ScriptableObject) ? FindType(last, type) : type;
                return t == null ? null : LoadScriptable(path, t, last);
            }
            if (type == typeof(TextAsset))
            {
                var f = FindFile(path, null);
                return f == null ? null : new TextAsset(File.ReadAllText(f)) { name = last };
            }
            if (type == typeof(Object))
            {
                var o = Load(path, typeof(GameObject));
                var so = o == null ? FindType(last, typeof(ScriptableObject)) : null;
                if (so != null) o = Load(path, so);
                return o ?? Load(path, typeof(TextAsset));
            }
            if (type.IsAbstract) return null;
            var a = (Object)Cloner.New(type);
            a.name = last;
            return a;
        }

        static Object LoadScriptable(string path, Type type, string last)
        {
            var f = FindFile(path, ".json");
            if (f == null) return null;
            var so = ScriptableObject.CreateInstance(type, o =>
            {
                try { JsonUtility.FromJsonOverwrite(File.ReadAllText(f), o); }
                catch (Exception e) { Application.CallLog("Resources: cannot read " + f + ": " + e.Message, "", LogType.Error); }
            });
            so.name = last;
            return so;
        }

        // ---- files ----
        // The file of Resources/ at `path` with that extension (null: any but .meta), case-insensitively.
        static string FindFile(string path, string ext)
        {
            string dir;
            try { dir = Path.Combine(Application.dataPath ?? ".", "Resources"); } catch { return null; }
            var parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                var d = Path.Combine(dir, parts[i]);
                dir = Directory.Exists(d) ? d : Directory.GetDirectories(dir)
                    .FirstOrDefault(x => string.Equals(Path.GetFileName(x), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            Func<string, bool> match = ext != null
                ? (Func<string, bool>)(n => string.Equals(n, last + ext, StringComparison.OrdinalIgnoreCase))
                : n => !n.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
                       && string.Equals(Path.GetFileNameWithoutExtension(n), last, StringComparison.OrdinalIgnoreCase);
            var files = Directory.GetFiles(dir).Where(f => match(Path.GetFileName(f))).OrderBy(f => f, StringComparer.Ordinal).ToList();
            return files.FirstOrDefault(f => Path.GetFileName(f).StartsWith(last, StringComparison.Ordinal)) ?? files.FirstOrDefault();
        }

        // ---- types ----
        static Dictionary<string, List<Type>> s_Types;
        static int s_AsmCount;

        // A type of that simple (or full) name deriving from baseType, from any loaded assembly.
        internal static Type FindType(string name, Type baseType)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Types == null || asms.Length != s_AsmCount)
            {
                s_AsmCount = asms.Length;
                s_Types = new Dictionary<string, List<Type>>();
                foreach (var asm in asms)
                {
                    Type[] ts;
                    try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                    catch { continue; }
                    foreach (var t in ts)
                        foreach (var n in new[] { t.Name, t.FullName })
                        {
                            if (n == null) continue;
                            List<Type> l;
                            if (!s_Types.TryGetValue(n, out l)) s_Types[n] = l = new List<Type>();
                            l.Add(t);
                        }
                }
            }
            List<Type> list;
            return s_Types.TryGetValue(name, out list) ? list.FirstOrDefault(t => baseType.IsAssignableFrom(t) && !t.IsAbstract) : null;
        }

        // ---- templates ----
        static GameObject BuildTemplate(string path, string last)
        {
            var type = FindType(last, typeof(MonoBehaviour));
            var viewFile = FindFile(path, ".view.json");
            if ((type == null && viewFile == null) || !s_Building.Add(path)) return null;
            s_BuildDepth++;
            try
            {
                var root = new GameObject(last, true);
                if (type != null) root.AddComponent(type);
                if (viewFile != null)
                {
                    JObj view = null;
                    try { view = JsonUtility.Parse(File.ReadAllText(viewFile)) as JObj; }
                    catch (Exception e) { Application.CallLog("Resources: bad view file " + viewFile + ": " + e.Message, "", LogType.Error); }
                    if (view != null) ApplyNode(root, root, view);
                }
                Fill(root);
                return root;
            }
            finally { s_BuildDepth--; s_Building.Remove(path); if (s_BuildDepth == 0) s_SetByView.Clear(); }
        }

        static GameObject NewChild(GameObject parent, string name)
        {
            var g = new GameObject(name, true);
            g.transform.AttachTo(parent.transform);
            return g;
        }

        static bool IsSceneRef(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        static IEnumerable<FieldInfo> FillableFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void Fill(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (!(c is Transform))
                    foreach (var f in FillableFields(c.GetType()))
                    {
                        if (s_SetByView.Contains(new KeyValuePair<object, string>(c, f.Name))) continue;
                        var v = f.GetValue(c);
                        if (IsSceneRef(f.FieldType))
                        {
                            if ((v as Object) != null) continue;
                            var p = Provide(go, f.Name, f.FieldType);
                            if (p != null) f.SetValue(c, p);
                        }
                        else if (v == null) f.SetValue(c, Blank(f.FieldType, 0));
                        else Normalize(v, 0);
                    }
            foreach (var t in go.transform.children.ToArray()) Fill(t.gameObject);
        }

        // What Unity's serialization gives for a missing value: "", an empty array/list, a new
        // [Serializable] object (with its fields likewise), null for the rest.
        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || depth > 8) return null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (!t.IsSerializable || t.Assembly == typeof(object).Assembly) return null;
            var o = Cloner.New(t);
            Normalize(o, depth + 1);
            return o;
        }

        static void Normalize(object o, int depth)
        {
            var t = o.GetType();
            if (t.IsPrimitive || t.IsEnum || o is string || o is Object || t.Assembly == typeof(object).Assembly || depth > 8) return;
            foreach (var f in FillableFields(t))
                if (!f.FieldType.IsValueType && f.GetValue(o) == null && !IsSceneRef(f.FieldType)) f.SetValue(o, Blank(f.FieldType, depth + 1));
        }

        static Object Provide(GameObject owner, string field, Type ft)
        {
            var ch = owner.transform.Find(field);
            if (ch != null) return Part(ch.gameObject, ft);
            if (ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft)) return Part(NewChild(owner, field), ft);
            bool own = ft.Assembly != EngineAsm;
            if (own)
                for (var t = owner.transform; t != null; t = t.m_Parent)
                {
                    var c = t.gameObject.GetComponentOf(ft);
                    if (c != null) return c;
                }
            if (own || ft.Name == "Camera")
            {
                var live = Object.FindObjectOfType(ft);
                if (live != null) return live;
            }
            if (ft.IsAbstract || ft.IsInterface) return null;
            return Part(NewChild(owner, field), ft);
        }

        // The object itself, its transform, or its component of that type (added if missing).
        static Object Part(GameObject go, Type ft)
        {
            if (ft == typeof(GameObject) || ft == typeof(Object)) return go;
            if (typeof(Transform).IsAssignableFrom(ft)) return ft.IsInstanceOfType(go.transform) ? go.transform : go.AddComponent(ft);
            if (!typeof(Component).IsAssignableFrom(ft)) return null;
            return go.GetComponentOf(ft) ?? (ft.IsAbstract ? null : go.AddComponent(ft));
        }

        // ---- view files ----
        static void ApplyNode(GameObject root, GameObject node, JObj view)
        {
            foreach (var kv in view)
                if (kv.Key == "components")
                    foreach (var n in (kv.Value as List<object>) ?? new List<object>())
                    {
                        var t = FindType(n as string ?? "", typeof(Component));
                        if (t == null) Warn("no component type " + n);
                        else if (node.GetComponentOf(t) == null) node.AddComponent(t);
                    }
                else if (kv.Key == "active") node.activeSelf0 = kv.Value is bool && (bool)kv.Value;
                else if (kv.Key == "tag") node.tag = kv.Value as string;
                else if (kv.Key == "animator" && kv.Value is JObj) Describe(node, (JObj)kv.Value);
            foreach (var kv in view)
                if (kv.Key == "children" && kv.Value is JObj)
                    foreach (var ch in (JObj)kv.Value)
                    {
                        var t = node.transform.Find(ch.Key);
                        ApplyNode(root, t != null ? t.gameObject : NewChild(node, ch.Key), ch.Value as JObj ?? new JObj());
                    }
            foreach (var kv in view)
                if (kv.Key == "fields" && kv.Value is JObj)
                    foreach (var f in (JObj)kv.Value) SetMember(root, node, f.Key, f.Value);
        }

        // The node's Animator with the controller the view describes.
        static void Describe(GameObject node, JObj view)
        {
            var states = new List<KeyValuePair<string, float>>();
            var nexts = new Dictionary<string, string>();
            var events = new Dictionary<string, List<object>>();
            object v;
            foreach (var st in (view.TryGetValue("states", out v) ? v as List<object> : null) ?? new List<object>())
            {
                var o = st as JObj ?? new JObj();
                string name = (o.TryGetValue("name", out v) ? v as string : null) ?? "";
                states.Add(new KeyValuePair<string, float>(name, o.TryGetValue("length", out v) && v != null
                    ? float.Parse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) : 0f));
                if (o.TryGetValue("next", out v) && v is string) nexts[name] = (string)v;
                if (o.TryGetValue("events", out v) && v is List<object>) events[name] = (List<object>)v;
            }
            var c = RuntimeAnimatorController.Described(node.name, states);
            foreach (var kv in events)
                foreach (var f in kv.Value) c.Clip(kv.Key).AddEvent(new AnimationEvent { functionName = f as string, time = c.Clip(kv.Key).length });
            foreach (var kv in nexts) c.next[kv.Key] = kv.Value;
            foreach (var map in new[] { "triggers", "bools" })
                if (view.TryGetValue(map, out v) && v is JObj)
                    foreach (var kv in (JObj)v) (map == "triggers" ? c.triggers : c.bools)[kv.Key] = kv.Value as string;
            var animator = (Animator)(node.GetComponentOf(typeof(Animator)) ?? node.AddComponent(typeof(Animator)));
            animator.runtimeAnimatorController = c;
        }

        static void Warn(string what) { Application.CallLog("Resources view: " + what, "", LogType.Warning); }

        static void SetMember(GameObject root, GameObject node, string key, object value)
        {
            int dot = key.LastIndexOf('.');
            string typeName = dot > 0 ? key.Substring(0, dot) : null, member = key.Substring(dot + 1);
            foreach (var c in node.components)
            {
                if (typeName != null && c.GetType().Name != typeName && c.GetType().FullName != typeName) continue;
                for (var t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
                {
                    var f = t.GetField(member, AnyInstance);
                    if (f != null)
                    {
                        f.SetValue(c, Convert(root, node, value, f.FieldType, member));
                        s_SetByView.Add(new KeyValuePair<object, string>(c, member));
                        return;
                    }
                    var p = t.GetProperty(member, AnyInstance);
                    if (p != null && p.CanWrite) { p.SetValue(c, Convert(root, node, value, p.PropertyType, member), null); return; }
                }
            }
            Warn("no field " + key + " on " + node.name);
        }

        static object Convert(GameObject root, GameObject node, object v, Type t, string field)
        {
            if (v == null) return null;
            if (v is JsonUtility.JsonNumber) v = double.Parse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            if (t == typeof(string)) return v as string ?? System.Convert.ToString(v, CultureInfo.InvariantCulture);
            if (t.IsEnum) return v is string ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, System.Convert.ToInt64(v));
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return Ref(root, v as string ?? "", t);
            var elem = t.IsArray ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (elem != null)
            {
                var items = new List<object>();
                if (v is double)
                    for (int i = 0; i < (int)(double)v; i++)
                        items.Add(IsSceneRef(elem) ? Part(NewChild(node, field + "_" + i), elem) : Blank(elem, 0));
                else foreach (var e in (v as List<object>) ?? new List<object>()) items.Add(Convert(root, node, e, elem, field));
                var arr = Array.CreateInstance(elem, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                if (t.IsArray) return arr;
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in arr) list.Add(e);
                return list;
            }
            var obj = v as JObj;
            if (obj == null) return v;
            var o = Cloner.New(t);
            foreach (var kv in obj)
            {
                FieldInfo f = null;
                for (var bt = t; f == null && bt != null; bt = bt.BaseType) f = bt.GetField(kv.Key, AnyInstance);
                if (f != null) f.SetValue(o, Convert(root, node, kv.Value, f.FieldType, kv.Key));
                else Warn("no field " + kv.Key + " in " + t.Name);
            }
            return o;
        }

        static Object Ref(GameObject root, string s, Type t)
        {
            if (s.StartsWith("res:")) return Load(s.Substring(4), t);
            var go = root;
            foreach (var part in s.Split('/'))
            {
                if (part.Length == 0) continue;
                var ch = go.transform.Find(part);
                go = ch != null ? ch.gameObject : NewChild(go, part);
            }
            var r = Part(go, t);
            if (r == null) Warn("cannot set a " + t.Name + " from \"" + s + "\"");
            return r;
        }
    }
}

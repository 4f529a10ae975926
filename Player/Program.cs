// The start (Player/): the host's part of the game as a console program. It reads its settings,
// builds the boot scene as Unity loads it (Boot.Start), runs frames on the engine stand-in and takes
// the player's commands from standard input, one a line:
//   frames N              run N frames
//   wait SECONDS          run the frames of that many seconds of game time
//   press NAME[#K]        tap the active object NAME: the pointer entries of its EventTrigger
//                         (down, up, click) and its Button (onClick) or Toggle (isOn flips); the
//                         K-th (from 1) of the active objects of that name in the order `show` prints
//                         them, or without #K the one made last (the popup on top)
//   tap X Y               a touch at that screen point for one frame (Input's mouse and touch; a
//                         raycast from a camera through it hits the colliders under it)
//   call TYPE.METHOD [ARG] what a button wired in the editor does: SendMessage to the live TYPE; for a
//                         parameter of a component type ARG names the live object (NAME[#K]) whose
//                         component is passed
//   input NAME TEXT       type TEXT into the active InputField NAME and end the edit (onEndEdit;
//                         a listener the editor wired, e.g. to onValueChanged, is reached by call)
//   pause / resume        OnApplicationPause(true / false) to every live behaviour (the app goes to
//                         the background and comes back)
//   menu TYPE ITEM        the Unity editor's context menu ITEM: the method marked [ContextMenu("ITEM")]
//                         runs on the live TYPE, or on a new object carrying it; for a ScriptableObject
//                         TYPE on the asset the game uses (the one its class loads and keeps)
//   show                  the active scene and the active objects (indented) with their Text
//   quit                  (also the end of the input); empty lines and "# ..." lines are skipped
// Each command is echoed ("> ..."), a change of screen (the game's SceneBase) is printed as
// "[screen] NAME", and the end line counts the errors and exceptions logged and those the game threw
// while a command ran; only a command the start cannot read prints "? ...".
// Frames run at the pace of the wall clock (one frame per EngineLoop.FrameTime at most), as Unity's
// player does, so server answers arrive in game time as they would; the tests set RealTime false
// (frames run at once, each after the requests in flight: EngineLoop.SettleRequests). The game advances only by
// frames and wait; press, tap, call, input, pause, resume and menu then run one frame so their
// effects land.
// Settings: data folder = --data DIR or UNITY_PERSISTENT_DATA_PATH; server = --server URL or
// UNITY_WWW_REDIRECT; Resources = UNITY_DATA_PATH, else the repo root above the program or the
// current folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Boot
    {
        /// <summary>The boot scene "Sc01Splash" as Unity loads it: the boot objects (kept across
        /// scenes), then the scene itself, whose SceneBase SceneCtrl replaces once the splash ends.</summary>
        public static void Start()
        {
            Make<VALVINOR.PlayerPrefsManagement.SaveData>();
            Make<AppCtrl>();
            Make<AppSceneManager>();
            Make<VALVINOR.SoundManagement.SoundManager>();
            Make<SceneCtrl>();
            SceneManager.LoadScene("Sc01Splash");
        }

        // The boot object of that class from its template (Resources "Boot/<class>" and its view file).
        static void Make<T>() where T : Component
        {
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Boot/" + typeof(T).Name));
            go.name = typeof(T).Name;
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
    }

    public static class Program
    {
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        public static bool RealTime = true;
        static int s_Faults;
        static string s_Screen = "";

        // The screen shown: the game's SceneBase in the scene (one at a time).
        static string CurrentScreen()
        {
            var scene = UnityEngine.Object.FindObjectOfType<SceneBase>();
            return scene == null ? "" : scene.name;
        }

        static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--data") Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.GetFullPath(args[i + 1]));
                else if (args[i] == "--server") Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", args[i + 1]);
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DATA_PATH")))
                for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Resources")))
                    {
                        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", d.FullName);
                        break;
                    }
            Console.OutputEncoding = new UTF8Encoding(false);
            Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception || t == LogType.Error) s_Faults++; };

            Boot.Start();
            string line;
            while ((line = Console.ReadLine()) != null && Execute(line)) { }
            Console.WriteLine("> end: screen " + CurrentScreen() + ", " + s_Faults + " errors/exceptions logged");
            return 0;
        }

        /// <summary>Runs one command line of the player's (the tests drive the game with it too);
        /// false for quit.</summary>
        public static bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            var parts = line.Split(new[] { ' ' }, 2);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                if (cmd == "quit") return false;
                else if (cmd == "frames") Run((int)Number(rest));
                else if (cmd == "wait") Run((int)Math.Ceiling(Number(rest) / EngineLoop.FrameTime - 1e-3));
                else if (cmd == "press") { Press(rest); Run(1); }
                else if (cmd == "tap") { Tap(rest); Run(1); }
                else if (cmd == "call") { Call(rest); Run(1); }
                else if (cmd == "input") { TypeInto(rest); Run(1); }
                else if (cmd == "pause" || cmd == "resume") { Pause(cmd == "pause"); Run(1); }
                else if (cmd == "menu") { Menu(rest); Run(1); }
                else if (cmd == "show") Show();
                else Console.WriteLine("? unknown command: " + cmd);
            }
            catch (Unreadable e) { Console.WriteLine("? " + e.Message); }
            catch (System.Reflection.TargetInvocationException e) { Fault(e.InnerException); }
            catch (Exception e) { Fault(e); }
            return true;
        }

        // A command the start cannot read (not something the game threw).
        class Unreadable : Exception { public Unreadable(string message) : base(message) { } }

        static float Number(string text)
        {
            float n;
            if (!float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out n))
                throw new Unreadable("not a number: " + text);
            return n;
        }

        // An exception thrown by what a command did (a button's listeners ...), logged as Unity logs one.
        static void Fault(Exception e)
        {
            s_Faults++;
            Console.Error.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                int due = (int)(EngineLoop.FrameTime * 1000) - (int)Clock.ElapsedMilliseconds;
                if (due > 0 && RealTime) Thread.Sleep(due);
                Clock.Restart();
                EngineLoop.RunFrame();
                var screen = CurrentScreen();
                if (screen != s_Screen && screen != "") Console.WriteLine("[screen] " + (s_Screen = screen));
            }
        }

        static bool Active(Component c) { return c != null && c.gameObject.activeInHierarchy; }

        // The active objects in the order `show` prints them.
        static IEnumerable<GameObject> Shown()
        {
            var stack = new Stack<Transform>(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (!t.gameObject.activeInHierarchy) continue;
                yield return t.gameObject;
                foreach (var c in t.Cast<Transform>().Reverse()) stack.Push(c);
            }
        }

        // NAME#K: the K-th active object NAME in show order; NAME alone: the last made that carries a T
        // (null when there is none).
        static GameObject Named<T>(string name) where T : Component
        {
            int hash = name.LastIndexOf('#'), k;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k))
            {
                var go = Shown().Where(g => g.name == name.Substring(0, hash)).Skip(k - 1).FirstOrDefault();
                if (go == null || k < 1) throw new Unreadable("no active object " + name);
                return go;
            }
            var c = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(b => b.name == name && Active(b));
            return c == null ? null : c.gameObject;
        }

        static void Press(string name)
        {
            var go = Named<Button>(name) ?? Named<Toggle>(name) ?? Named<EventTrigger>(name);
            Button button = go == null ? null : go.GetComponent<Button>();
            Toggle toggle = go == null ? null : go.GetComponent<Toggle>();
            var triggers = go == null ? new EventTrigger[0] : go.GetComponents<EventTrigger>();
            var sel = (Selectable)button ?? toggle;
            if (sel == null && triggers.Length == 0) { Console.WriteLine("? no active button, toggle or event trigger " + name); return; }
            var data = new PointerEventData();
            Pointer(triggers, EventTriggerType.PointerDown, data);
            Pointer(triggers, EventTriggerType.PointerUp, data);
            if (sel != null && (!sel.interactable || !sel.enabled)) Console.WriteLine("? " + name + " is not interactable");
            else if (button != null) button.onClick.Invoke();
            else if (toggle != null) toggle.isOn = !toggle.isOn;
            Pointer(triggers, (EventTriggerType)4, data);   // PointerClick
        }

        static void Pointer(EventTrigger[] triggers, EventTriggerType type, PointerEventData data)
        {
            foreach (var t in triggers)
                if (t != null && t.enabled)
                    foreach (var e in t.triggers.ToArray())
                        if (e.eventID == type && e.callback != null) e.callback.Invoke(data);
        }

        static void Tap(string text)
        {
            var xy = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (xy.Length != 2) throw new Unreadable("tap X Y");
            Input.Tap(new Vector3(Number(xy[0]), Number(xy[1]), 0f));
        }

        static Type ComponentType(string name, Type kind = null)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && (kind ?? typeof(Component)).IsAssignableFrom(t));
        }

        static void Call(string text)
        {
            var parts = text.Split(new[] { ' ' }, 2);
            int dot = parts[0].LastIndexOf('.');
            if (dot <= 0) throw new Unreadable("call TYPE.METHOD [ARG]");
            string typeName = parts[0].Substring(0, dot), method = parts[0].Substring(dot + 1);
            var type = ComponentType(typeName);
            var target = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
            if (target == null) { Console.WriteLine("? no live " + typeName); return; }
            if (parts.Length < 2) { target.gameObject.SendMessage(method); return; }
            var m = type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
            var pt = m == null ? typeof(string) : m.GetParameters()[0].ParameterType;
            object arg;
            if (typeof(Component).IsAssignableFrom(pt) || pt == typeof(GameObject))
            {
                var go = Named<Transform>(parts[1]);
                arg = go == null ? null : pt == typeof(GameObject) ? go : (object)go.GetComponentOf(pt);
                if (arg == null) { Console.WriteLine("? no active " + parts[1] + " with a " + pt.Name); return; }
            }
            else
                try { arg = pt.IsEnum ? Enum.Parse(pt, parts[1]) : Convert.ChangeType(parts[1], pt, System.Globalization.CultureInfo.InvariantCulture); }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
                { throw new Unreadable(e.Message); }
            target.gameObject.SendMessage(method, arg);
        }

        // What a phone tells the app when it goes to the background and comes back.
        static void Pause(bool paused)
        {
            foreach (var go in Shown().ToArray())
                if (go != null) go.Broadcast("OnApplicationPause", paused);
        }

        static void Menu(string text)
        {
            var parts = text.Split(new[] { ' ' }, 2);
            var type = ComponentType(parts[0]) ?? ComponentType(parts[0], typeof(ScriptableObject));
            if (type == null || parts.Length < 2) throw new Unreadable("menu TYPE ITEM");
            var m = type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(x => x.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(a => a.menuItem == parts[1]));
            if (m == null) throw new Unreadable("no context menu item \"" + parts[1] + "\" on " + parts[0]);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // The asset its class's static accessor loads (Resources.Load) and keeps.
                var accessor = type.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.PropertyType == type);
                var asset = accessor == null ? null : accessor.GetValue(null, null);
                if (asset == null) throw new Unreadable("no asset " + parts[0] + " the game loads");
                m.Invoke(asset, null);
                return;
            }
            var target = UnityEngine.Object.FindObjectOfType(type) as Component;
            if (target == null)
            {
                var template = Resources.Load<GameObject>(type.Name);
                var go = template != null ? UnityEngine.Object.Instantiate(template) : new GameObject(type.Name);
                target = go.GetComponentOf(type) ?? go.AddComponent(type);
            }
            m.Invoke(target, null);
        }

        static void TypeInto(string text)
        {
            var parts = text.Split(new[] { ' ' }, 2);
            var field = UnityEngine.Object.FindObjectsOfType<InputField>().LastOrDefault(f => f.name == parts[0] && Active(f));
            if (field == null) { Console.WriteLine("? no active input field " + parts[0]); return; }
            field.text = parts.Length > 1 ? parts[1] : "";
            field.onEndEdit.Invoke(field.text);
        }

        static void Show()
        {
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", screen " + CurrentScreen());
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                ShowTree(t, 1);
        }

        static void ShowTree(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var s = new StringBuilder().Append(' ', depth * 2).Append(t.name);
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) s.Append(": \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var input = t.GetComponent<InputField>();
            if (input != null) s.Append(" [input \"").Append(input.text).Append("\"]");
            var sel = t.GetComponent<Selectable>();
            if (sel != null && !(sel is InputField)) s.Append(sel.interactable ? " [" : " [disabled ").Append(sel.GetType().Name.ToLowerInvariant()).Append(']');
            var toggle = sel as Toggle;
            if (toggle != null) s.Append(toggle.isOn ? " on" : " off");
            Console.WriteLine(s);
            foreach (Transform c in t) ShowTree(c, depth + 1);
        }
    }
}

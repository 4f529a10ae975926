// Engine stand-in: Unity's PlayerPrefs. Values (int, float, string by key; a key holds one type) live in
// the JSON file <Application.persistentDataPath>/PlayerPrefs.json, one member per key: an int is a number
// without a point (5), a float a number with one (5.0, 1.5E-05), a string a string. The file is loaded on
// first access. A change is written within 0.1 s (changes in a burst, such as a loop saving many rows,
// share one write), and at once on Save, at process exit and before Reload() (internal, for tests),
// which then re-reads the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const int FlushDelayMs = 100;
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;
        private static string s_Path;   // the file s_Values came from and is written to
        private static bool s_Dirty;
        private static bool s_FlushPending;
        private static System.Threading.Timer s_FlushTimer;
        private static bool s_ExitHooked;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                if (Values.Remove(key)) MarkDirty();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values != null) Write();
            }
        }

        /// <summary>Forgets the values in memory and reads the file again (for tests).</summary>
        internal static void Reload()
        {
            lock (s_Lock)
            {
                Flush();
                s_Values = Load();
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (s_Lock)
            {
                Values[key] = value;
                MarkDirty();
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                // A changed data folder (another start's) reads its own file.
                if (s_Values == null || s_Path != FilePath)
                {
                    Flush();
                    s_Values = Load();
                }
                return s_Values;
            }
        }

        private static Dictionary<string, object> Load()
        {
            var result = new Dictionary<string, object>();
            string path = s_Path = FilePath;
            if (!File.Exists(path)) return result;
            Dictionary<string, object> json;
            try { json = JsonUtility.Parse(File.ReadAllText(path, Encoding.UTF8)) as Dictionary<string, object>; }
            catch (Exception e)
            {
                Application.CallLog("PlayerPrefs: cannot read " + path + ": " + e.Message, "", LogType.Warning);
                return result;
            }
            if (json == null) return result;
            foreach (var pair in json)
            {
                if (pair.Value is string) { result[pair.Key] = pair.Value; continue; }
                var num = pair.Value as JsonUtility.JsonNumber;
                if (num == null) continue;
                string text = num.Text;
                int i;
                float f;
                if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
                    result[pair.Key] = i;
                else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    result[pair.Key] = f;
            }
            return result;
        }

        private static void MarkDirty()
        {
            s_Dirty = true;
            if (!s_ExitHooked)
            {
                s_ExitHooked = true;
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => { lock (s_Lock) Flush(); };
            }
            if (s_FlushPending) return;
            s_FlushPending = true;
            if (s_FlushTimer == null) s_FlushTimer = new System.Threading.Timer(_ => { lock (s_Lock) Flush(); });
            s_FlushTimer.Change(FlushDelayMs, System.Threading.Timeout.Infinite);
        }

        /// <summary>Writes pending changes, if any (call under s_Lock).</summary>
        private static void Flush()
        {
            s_FlushPending = false;
            if (!s_Dirty || s_Values == null) return;
            try { Write(); }
            catch (Exception e) { Application.CallLog("PlayerPrefs: cannot write " + s_Path + ": " + e.Message, "", LogType.Error); }
        }

        private static void Write()
        {
            s_Dirty = false;
            var sb = new StringBuilder("{\n");
            bool first = true;
            foreach (var pair in s_Values)
            {
                if (!first) sb.Append(",\n");
                first = false;
                sb.Append("  ");
                JsonUtility.WriteString(sb, pair.Key);
                sb.Append(": ");
                if (pair.Value is int) sb.Append(((int)pair.Value).ToString(CultureInfo.InvariantCulture));
                else if (pair.Value is float) sb.Append(JsonUtility.FormatFloat((float)pair.Value));
                else JsonUtility.WriteString(sb, (string)pair.Value);
            }
            sb.Append("\n}\n");
            string path = s_Path;
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            if (File.Exists(path)) File.Replace(tmp, path, null);
            else File.Move(tmp, path);
        }
    }
}

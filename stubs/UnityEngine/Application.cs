// Engine stand-in: Unity's Application (paths, platform, language, version, log event), with the
// enums RuntimePlatform, SystemLanguage, NetworkReachability, and SystemInfo, Screen, Caching.
// The app runs as a desktop player. Settings (environment variables, read on each access):
//   UNITY_DATA_PATH             Application.dataPath, the folder holding Resources/ (default: the first of
//                               the current directory and its parents that has a Resources/ folder)
//   UNITY_PERSISTENT_DATA_PATH  Application.persistentDataPath (default: <current directory>/PlayerData)
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Japanese = 22,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every message logged through Debug (and the engine's own logs).</summary>
        public static event LogCallback logMessageReceived;

        private static readonly object s_ConsoleLock = new object();
        [ThreadStatic] private static int s_LogDepth;
        private static string s_DataPathKey, s_DataPath;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                p = string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData") : Path.GetFullPath(p);
                if (!Directory.Exists(p)) Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string dataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                string key = (env ?? "") + "|" + Directory.GetCurrentDirectory();
                if (key == s_DataPathKey) return s_DataPath;
                string result;
                if (!string.IsNullOrEmpty(env)) result = Path.GetFullPath(env);
                else
                {
                    result = Directory.GetCurrentDirectory();
                    for (var dir = new DirectoryInfo(result); dir != null; dir = dir.Parent)
                    {
                        if (Directory.Exists(Path.Combine(dir.FullName, "Resources"))) { result = dir.FullName; break; }
                    }
                }
                s_DataPath = result;
                s_DataPathKey = key;
                return result;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        public static string version { get { return "1.0.0"; } }
        public static string identifier { get { return "com.standin.game"; } }
        public static string productName { get { return "Game"; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>No browser here: the URL is only logged.</summary>
        public static void OpenURL(string url)
        {
            CallLog("OpenURL: " + url, "", LogType.Log);
        }

        /// <summary>
        /// Every log of the stand-in ends here: printed (stderr for Error/Exception/Assert, stdout
        /// otherwise), then logMessageReceived is raised. A throwing handler is reported, not rethrown.
        /// </summary>
        internal static void CallLog(string message, string stackTrace, LogType type)
        {
            message = message ?? "";
            stackTrace = stackTrace ?? "";
            lock (s_ConsoleLock)
            {
                switch (type)
                {
                    case LogType.Log: Console.Out.WriteLine(message); break;
                    case LogType.Warning: Console.Out.WriteLine("[Warning] " + message); break;
                    case LogType.Exception:
                        Console.Error.WriteLine("[Exception] " + message + (stackTrace.Length > 0 ? "\n" + stackTrace.TrimEnd() : ""));
                        break;
                    default: Console.Error.WriteLine("[" + type + "] " + message); break;
                }
            }
            var handler = logMessageReceived;
            if (handler == null || s_LogDepth > 4) return;
            s_LogDepth++;
            try
            {
                foreach (LogCallback h in handler.GetInvocationList())
                {
                    try { h(message, stackTrace, type); }
                    catch (Exception e)
                    {
                        lock (s_ConsoleLock) Console.Error.WriteLine("[Exception] in logMessageReceived handler: " + e);
                    }
                }
            }
            finally { s_LogDepth--; }
        }
    }

    public static class SystemInfo
    {
        private static string s_IdPath, s_Id;

        public static string deviceModel { get { return "Desktop PC (Mono)"; } }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }

        /// <summary>A GUID kept in persistentDataPath/deviceUniqueIdentifier.txt: stable per data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier.txt");
                lock (typeof(SystemInfo))
                {
                    if (path == s_IdPath && File.Exists(path)) return s_Id;
                    string id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                    if (id.Length == 0)
                    {
                        id = Guid.NewGuid().ToString("N");
                        File.WriteAllText(path, id);
                    }
                    s_IdPath = path;
                    s_Id = id;
                    return id;
                }
            }
        }
    }

    public static class Screen
    {
        /// <summary>A portrait phone-sized screen.</summary>
        public static int width { get { return 750; } }
        public static int height { get { return 1334; } }
        public static bool fullScreen { get; set; }
    }

    public static class Caching
    {
        /// <summary>Nothing is cached by this stand-in's WWW, so there is nothing to clean.</summary>
        public static bool CleanCache() { return true; }
    }
}

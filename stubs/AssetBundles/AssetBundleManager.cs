// Stand-in for Unity's AssetBundleManager sample (namespace AssetBundles): instead of real asset
// bundles, the asset server holds plain files, fetched over HTTP with UnityEngine.WWW (so the
// UNITY_WWW_REDIRECT setting applies) from the base URL given to SetSourceAssetBundleURL.
// Layout on the server (the repo's AssetBundles/ folder, served at <base URL>):
// - AssetBundles.manifest.json = {"bundles":[{"name":"<bundle>","hash":"<32 hex digits>"}, ...]}:
//   Initialize() downloads it; its operation's GetAsset<AssetBundleManifest>() is the manifest
//   (null if it could not be read). A bundle's own URL (<base URL><bundle name>) is only fetched by
//   the game's download loops, which do not read what comes back.
// - An asset at path P (LoadAssetAsync<T>(P), LoadAssetAsync(P, type), or
//   LoadAssetAsync(bundle, asset, type) with P = bundle/asset):
//   TextAsset: the text of the first of <P>.txt, <P>.json, <P>.csv, <P>.bytes that the server
//     has (or <P> itself first when P already has an extension);
//   ScriptableObject (e.g. StageInstancePairs): <P>.json read by JsonUtility.FromJsonOverwrite
//     into a new instance;
//   GameObject: no request; the engine stand-in's prefab builder (Resources.Load<GameObject>(P):
//     the class named by P's last part, plus an optional Resources/<P>.view.json), else a blank
//     prefab object named after P's last part;
//   any other type (Sprite, Texture, Texture2D, AudioClip, Material ...): no request; a blank
//     placeholder named after P's last part, of the type asked (or of GetAsset<T>'s T when more
//     derived, e.g. LoadAssetAsync<Texture> then GetAsset<Texture2D>).
// A missing file gives a null asset (and a warning). Loaded assets are kept per path and type until
// ClearLoadedAssetBundles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        internal const string ManifestFile = "AssetBundles.manifest.json";
        internal static readonly string[] TextExtensions = { ".txt", ".json", ".csv", ".bytes" };

        // Loaded assets by "<type>|<path>".
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        // The asset server's base URL, ending in "/".
        public static string BaseDownloadingURL { get; set; }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (absolutePath != null && !absolutePath.EndsWith("/")) absolutePath += "/";
            BaseDownloadingURL = absolutePath;
            Debug.Log("[AssetBundles] source URL " + absolutePath);
        }

        public static AssetBundleLoadAssetOperation Initialize()
        {
            if (string.IsNullOrEmpty(BaseDownloadingURL))
            {
                Debug.LogError("[AssetBundles] Initialize: no source URL set (SetSourceAssetBundleURL)");
                return new AssetBundleLoadAssetOperation(ManifestFile, null);
            }
            return new AssetBundleLoadAssetOperation(ManifestFile, new[] { BaseDownloadingURL + ManifestFile }, ReadManifest);
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return LoadAssetAsync(Combine(assetBundleName, assetName), type);
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync<T>(string path) where T : Object
        {
            return LoadAssetAsync(path, typeof(T));
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string path, Type type)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            string last = path.Substring(path.LastIndexOf('/') + 1);
            string key = Key(type, path);
            Object kept;
            if (s_Loaded.TryGetValue(key, out kept) && kept != null)
                return new AssetBundleLoadAssetOperation(path, kept) { placeholderPath = kept is GameObject ? null : path };

            if (typeof(TextAsset).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                bool text = typeof(TextAsset).IsAssignableFrom(type);
                var urls = new List<string>();
                if (text && System.IO.Path.HasExtension(last)) urls.Add(Url(path));
                foreach (var ext in text ? TextExtensions : new[] { ".json" }) urls.Add(Url(path + ext));
                return new AssetBundleLoadAssetOperation(path, urls, body =>
                {
                    var asset = text ? new TextAsset(body) : ReadScriptable(type, last, body);
                    if (asset != null)
                    {
                        asset.name = last;
                        s_Loaded[key] = asset;
                    }
                    return asset;
                });
            }

            Object made = type == typeof(GameObject) ? Prefab(path, last) : Placeholder(type, last);
            if (made != null) s_Loaded[key] = made;
            return new AssetBundleLoadAssetOperation(path, made) { placeholderPath = made is GameObject ? null : path };
        }

        // Forgets every loaded asset, so later loads fetch them again.
        public static void ClearLoadedAssetBundles()
        {
            s_Loaded.Clear();
        }

        // ---- helpers ----

        internal static string Key(Type type, string path)
        {
            return type.FullName + "|" + path;
        }

        // A blank art asset of that type, or null for a type that cannot be made.
        internal static Object Placeholder(Type type, string last)
        {
            if (type.IsAbstract || type.IsInterface || !typeof(Object).IsAssignableFrom(type)
                || typeof(Component).IsAssignableFrom(type) || type == typeof(AssetBundleManifest)) return null;
            var o = (Object)Cloner.New(type);
            o.name = last;
            return o;
        }

        internal static Object PlaceholderFor(Type type, string path)
        {
            string key = Key(type, path);
            Object kept;
            if (s_Loaded.TryGetValue(key, out kept) && kept != null) return kept;
            var made = Placeholder(type, path.Substring(path.LastIndexOf('/') + 1));
            if (made != null) s_Loaded[key] = made;
            return made;
        }

        // The prefab the engine stand-in builds for that path, else a blank prefab object.
        static GameObject Prefab(string path, string last)
        {
            var go = Resources.Load<GameObject>(path);
            if (go != null) return go;
            Resources.s_BuildDepth++;   // objects made now are prefabs, not in the scene
            try { return new GameObject(last, true); }
            finally { Resources.s_BuildDepth--; }
        }

        static Object ReadScriptable(Type type, string last, string json)
        {
            if (type.IsAbstract || type == typeof(ScriptableObject))
            {
                Debug.LogWarning("[AssetBundles] cannot make a " + type.Name + " for " + last);
                return null;
            }
            return ScriptableObject.CreateInstance(type, so => JsonUtility.FromJsonOverwrite(json, so));
        }

        [Serializable]
        class ManifestData
        {
            public List<ManifestEntry> bundles = new List<ManifestEntry>();
        }

        [Serializable]
        class ManifestEntry
        {
            public string name;
            public string hash;
        }

        static Object ReadManifest(string json)
        {
            var data = JsonUtility.FromJson<ManifestData>(json);
            if (data == null || data.bundles == null) return null;
            var bundles = new Dictionary<string, Hash128>();
            foreach (var b in data.bundles)
                if (!string.IsNullOrEmpty(b.name)) bundles[b.name] = Hash128.Parse(b.hash);
            return new AssetBundleManifest(bundles) { name = "AssetBundleManifest" };
        }

        static string Combine(string a, string b)
        {
            if (string.IsNullOrEmpty(a)) return b ?? "";
            if (string.IsNullOrEmpty(b)) return a;
            return a.TrimEnd('/', '\\') + "/" + b;
        }

        // <base URL><path>, each part escaped.
        static string Url(string path)
        {
            return (BaseDownloadingURL ?? "") + string.Join("/", path.Split('/').Select(Uri.EscapeDataString).ToArray());
        }
    }
}

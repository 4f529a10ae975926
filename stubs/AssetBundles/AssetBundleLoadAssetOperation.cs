// Stand-in for the AssetBundleManager sample's load operation (namespace AssetBundles): one asset
// load from the asset server (see AssetBundleManager.cs for the layout). It is an IEnumerator, so a
// coroutine can yield it: MoveNext() is true while the download is in progress. IsDone() also moves
// the download on (callers poll it without running the operation), trying the candidate URLs in
// order until one answers 2xx. GetAsset<T>() is the asset once done (null before, or when no URL
// had it).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        private readonly string m_Path;
        private readonly Queue<string> m_Urls;
        private readonly Func<string, Object> m_Read;
        private WWW m_Www;
        private bool m_Done;
        private Object m_Asset;

        // Set for a placeholder asset: GetAsset<T> with a more derived T makes one of T instead.
        internal string placeholderPath;

        // An operation that is done at once with that asset.
        internal AssetBundleLoadAssetOperation(string path, Object asset)
        {
            m_Path = path;
            m_Asset = asset;
            m_Done = true;
        }

        // An operation that downloads the first of `urls` the server has and makes the asset from its text.
        internal AssetBundleLoadAssetOperation(string path, IEnumerable<string> urls, Func<string, Object> read)
        {
            m_Path = path;
            m_Urls = new Queue<string>(urls);
            m_Read = read;
            Step();
        }

        public T GetAsset<T>() where T : Object
        {
            if (!m_Done) return null;
            var asset = m_Asset as T;
            if (asset == null && placeholderPath != null && m_Asset != null && m_Asset.GetType().IsAssignableFrom(typeof(T)))
                asset = AssetBundleManager.PlaceholderFor(typeof(T), placeholderPath) as T;
            return asset;
        }

        public bool IsDone()
        {
            Step();
            return m_Done;
        }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        private void Step()
        {
            while (!m_Done)
            {
                if (m_Www == null)
                {
                    if (m_Urls.Count == 0)
                    {
                        m_Done = true;
                        Debug.LogWarning("[AssetBundles] the asset server has no " + m_Path);
                        return;
                    }
                    m_Www = new WWW(m_Urls.Dequeue());
                }
                if (!m_Www.isDone) return;
                var www = m_Www;
                m_Www = null;
                using (www)
                {
                    if (!string.IsNullOrEmpty(www.error)) continue;
                    m_Done = true;
                    try
                    {
                        m_Asset = m_Read(www.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("[AssetBundles] cannot read " + www.url + ": " + e.Message);
                    }
                }
            }
        }
    }
}

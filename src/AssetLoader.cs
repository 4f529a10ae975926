/*
 * Loads assets from asset bundles through AssetBundles.AssetBundleManager as a scene-wide
 * singleton. Each coroutine overload first waits for the manager's initialization request, then
 * starts a load request and waits on it. The callback overloads run the matching coroutine
 * overload as a nested coroutine. They then read its result from the enumerator's Current, which
 * still holds the last value the iterator yielded. Callers that need no callback can yield on the
 * coroutine overloads and read Current themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VALVINOR;

/**
 * AssetLoader
 */
public class AssetLoader : SingletonMonoBehaviour<AssetLoader> {

    // ********************************************************************* //
    // delegate
    // ********************************************************************* //

    public delegate void OnAssetBundleLoaded (Object asset);
    /// <summary>
    /// Receives the assets in the order of the requested names, or null when a load request could
    /// not be created.
    /// </summary>
    public delegate void OnAssetBundlesLoaded (List<Object> assets);

    // ********************************************************************* //
    // event method
    // ********************************************************************* //

    /**
     * アセット取得
     */
    public void loadAsset<T> (string assetBundleName, string assetName, OnAssetBundleLoaded onLoaded) where  T : UnityEngine.Object {
        // A null callback only logs an error; no coroutine is started.
        if (onLoaded == null) {
            Debug.LogError("Callback 'onLoaded' is null.");
        } else {
            StartCoroutine(loadAssetAsync<T>(assetBundleName, assetName, onLoaded));
        }
    }
    /** 非同期 */
    public IEnumerator loadAssetAsync<T> (string assetBundleName, string assetName, OnAssetBundleLoaded onLoaded) where T : UnityEngine.Object {
        IEnumerator loader = loadAssetAsync<T> (assetBundleName, assetName);
        yield return StartCoroutine (loader);
        // When the inner load stopped early, the last yielded value is a Coroutine rather than an
        // asset, so the cast gives null and the callback receives null.
        if (onLoaded != null) onLoaded.Invoke(loader.Current as UnityEngine.Object);
    }

    /**
     * アセット取得
     */
    public IEnumerator loadAssetAsync<T> (string assetBundleName, string assetName) where T : UnityEngine.Object {
        yield return StartCoroutine (initializeAsync ());

        // typeof(T) restricts the lookup to assets of type T; a null request ends the coroutine
        // without yielding an asset.
        var operationRequest = AssetBundles.AssetBundleManager.LoadAssetAsync (assetBundleName, assetName, typeof (T));
        if (operationRequest == null)
            yield break;

        yield return StartCoroutine (operationRequest);

        // Yielding the asset last makes it the enumerator's Current, which the callback overload
        // reads after the nested coroutine ends.
        yield return operationRequest.GetAsset<T> ();
    }

    /**
     * アセット群取得
     */
    public void loadAssets (string assetBundleName, List<string> assetNames, OnAssetBundlesLoaded onLoaded) {
        if (onLoaded == null) {
            Debug.LogError("Callback 'onLoaded' is null.");
        } else {
            StartCoroutine(loadAssetsAsync(assetBundleName, assetNames, onLoaded));
        }
    }
    /** 非同期 */
    public IEnumerator loadAssetsAsync (string assetBundleName, List<string> assetNames, OnAssetBundlesLoaded onLoaded) {
        IEnumerator loader = loadAssetsAsync (assetBundleName, assetNames);
        yield return StartCoroutine (loader);
        if (onLoaded != null) onLoaded.Invoke(loader.Current as List<UnityEngine.Object>);
    }

    /**
     * アセット群取得
     */
    public IEnumerator loadAssetsAsync (string assetBundleName, List<string> assetNames) {
        yield return StartCoroutine (initializeAsync ());

        List<Object> assets = new List<Object> ();
        
        for (int i = 0; i < assetNames.Count; i ++) {
            // Names are loaded one at a time, each request finishing before the next starts;
            // typeof(Object) accepts any asset type.
            var operationRequest = AssetBundles.AssetBundleManager.LoadAssetAsync (assetBundleName, assetNames[i], typeof (Object));
            if (operationRequest == null) {
                // A null request drops the assets collected so far, so callers get null rather
                // than a partial list.
                yield break;
            }

            yield return StartCoroutine (operationRequest);

            assets.Add(operationRequest.GetAsset<UnityEngine.Object> ());
        }

        yield return assets;
    }

    // ********************************************************************* //
    // private method
    // ********************************************************************* //

    #region private 

    /**
     * アセットバンドルの初期化
     */
    private IEnumerator initializeAsync () {
        var request = AssetBundles.AssetBundleManager.Initialize ();
        if (request != null) yield return StartCoroutine (request);
    }

    #endregion
}

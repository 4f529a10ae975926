/*
 * Starts several asset bundle loads under string keys, each requesting a GameObject, and reports
 * through MoveNext whether any of them is still running. waitLoadAsync uses this to yield one
 * frame at a time until all have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiAssetBundleRequest : Dictionary<string, AssetBundles.AssetBundleLoadAssetOperation>
{
    //=============================================
    // コントロール系メソッド.
    //=============================================
    public void Add(string iKey, string iResourcePath)
    {
        base.Add(iKey, AssetBundles.AssetBundleManager.LoadAssetAsync(iResourcePath, typeof(GameObject)));
    }

    public bool MoveNext()
    {
        var     result = true;

        foreach (var key in Keys)
        {
            if (this[key] == null)   continue;
            // Null entries are skipped, so they count as finished.
            result = this[key].IsDone() && result;
        }

        return !result;
    }

    //=============================================
    // 標準メソッド.
    //=============================================
    public IEnumerator waitLoadAsync()
    {
        while (MoveNext()) yield return 0;
    }
}

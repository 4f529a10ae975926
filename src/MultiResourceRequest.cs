/*
 * Starts several Resources.LoadAsync calls under string keys, optionally typed, and reports
 * through MoveNext whether any of them is still loading. waitLoadAsync uses this to wait frame by
 * frame until all have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiResourceRequest : Dictionary<string, ResourceRequest>
{
    //=============================================
    // コントロール系メソッド.
    //=============================================
    public void Add(string iKey, string iResourcePath)
    {
        base.Add(iKey, Resources.LoadAsync(iResourcePath));
    }

    public void Add<T>(string iKey, string iResourcePath) where T : UnityEngine.Object
    {
        base.Add(iKey, Resources.LoadAsync<T>(iResourcePath));
    }

    public bool MoveNext()
    {
        var     result = true;

        // Every value is read, so each entry must hold a started request.
        foreach (var key in Keys)   result = this[key].isDone && result;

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

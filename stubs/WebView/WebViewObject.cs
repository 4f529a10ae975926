// Stand-in for unity-webview's WebViewObject (a native web view laid over the game screen): there
// is no browser here. It keeps and logs what it is given (init options, margins, visibility, URLs,
// scripts) and fetches each page as WWW does (UNITY_WWW_REDIRECT sends http(s) to this machine): once
// it is in, the "loaded" callback gets the URL, or on a failure the error callback gets the error.
// Scripts are not run, so nothing calls back from JavaScript. Only the members
// CommonWebViewCtrl, HEWebViewCtrl and WebViewCtrl use.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    private Callback m_OnJS;
    private Callback m_OnError;
    private Callback m_OnLoaded;
    internal string userAgent;
    internal bool visibility;
    internal int[] margins = new int[4];
    internal string url;
    internal readonly List<string> evaluatedScripts = new List<string>();

    public void Init(Callback cb = null, bool transparent = false, string ua = "", Callback err = null, Callback ld = null, bool enableWKWebView = false)
    {
        m_OnJS = cb;
        m_OnError = err;
        m_OnLoaded = ld;
        userAgent = ua;
        Debug.Log(string.Format("[WebViewObject] Init transparent={0} ua={1} wkwebview={2}", transparent, ua, enableWKWebView));
    }

    public void LoadURL(string url)
    {
        this.url = url;
        Debug.Log("[WebViewObject] LoadURL " + url);
        StartCoroutine(Load(url));
    }

    private IEnumerator Load(string url)
    {
        var www = new WWW(url);
        yield return www;
        Debug.Log("[WebViewObject] " + (www.error == null ? "loaded " : "error " + www.error + " ") + url);
        var callback = www.error == null ? m_OnLoaded : m_OnError;
        if (callback != null) callback(www.error ?? url);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        margins = new[] { left, top, right, bottom };
        Debug.Log(string.Format("[WebViewObject] SetMargins {0},{1},{2},{3}", left, top, right, bottom));
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
        Debug.Log("[WebViewObject] SetVisibility " + v);
    }

    public void EvaluateJS(string js)
    {
        evaluatedScripts.Add(js);
        Debug.Log("[WebViewObject] EvaluateJS " + js);
    }
}

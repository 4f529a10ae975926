/*
 * Builds a screen-view hit URL for Google Analytics from the app identifier, product name,
 * version, device ID and a screen title given by the caller. It sends the URL as a GET request
 * with Unity's WWW and logs whether the request reported an error. The properties read Application
 * and SystemInfo on each use, and LogScreenAsync must run as a coroutine for the request to be
 * awaited.
 */
using System.Collections;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////
// 非同期にサーバとデータの送受信を行う処理, サーバ接続をしない場合は不要な処理
/////////////////////////////////////////////////////////////////////////////
public class GoogleAnalyticsSender
{
    // プロパティ 追跡ID
    private static string propertyId
    {
        get { return "UA-XXXXXXXXX-X"; }
    }

    // プロパティ バンドルID
    private static string bundleID
    {
        get { return Application.identifier; }
    }

    // プロパティ アプリケーション名
    private static string appName
    {
        get { return Application.productName; }
    }

    // プロパティ バージョン名
    private static string appVersion
    {
        get { return Application.version; }
    }

    // プロパティ 端末ID
    private static string clientID
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    /// <summary>
    /// 解析サーバに文字列のデータを送る処理
    /// </summary>
    /// <param name="title">画面名</param>
    /// <returns>終了リターン</returns>
    public static IEnumerator LogScreenAsync(string title)
    {
        string tid = propertyId;
        string url = string.Empty;
        url += "http://www.google-analytics.com/collect?";
        url += "v=" + "1";
        url += "&" + "tid=" + tid;
        url += "&" + "cid=" + WWW.EscapeURL(clientID);
        url += "&" + "t=" + "screenview";
        url += "&" + "an=" + WWW.EscapeURL(appName);
        url += "&" + "av=" + WWW.EscapeURL(appVersion);
        url += "&" + "aid=" + WWW.EscapeURL(bundleID);
        url += "&" + "aiid=" + WWW.EscapeURL("jp.co.torlenor");
        url += "&" + "cd=" + WWW.EscapeURL(title);

        WWW request = new WWW(url);
        // Yielding the WWW object suspends the coroutine until the request ends; error stays null
        // on success.
        yield return request;
        if (request.error == null) {
            Debug.Log("GoogleAnalyticsSuccess");
        } else {
            Debug.Log("GoogleAnalyticsError : " + request.error);
        }
    }
}

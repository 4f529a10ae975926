/*
 * Handles the requests made at startup: fetching the base URL list for the current environment,
 * and asking for system status with the device's OS type and language. The two
 * requestSystemStatusAsync overloads post the same request. One passes the whole response to its
 * callback only when return_cd is 1; the other always passes return_cd. getOSType maps the Unity
 * platform to the code the server receives.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VALVINOR;
using UnityEngine.Events;

//タイトル起動時のデータコントローラ
public class SystemDataCtrl : DataCtrl
{
    //インスタンス
    private static SystemDataCtrl sInstance;

    //セーブ先URL
    private static readonly string URL = "ss/chk";

    //コンストラクタ
    public SystemDataCtrl() { }

    //インスタンスを返すゲッター
    public static SystemDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new SystemDataCtrl();
            }
            return sInstance;
        }
    }

    public IEnumerator getBaseURLsAsync()
    {
        string url = "https://api.game-backend.example/api/ss/gul";
        // Unlike the other requests, this one uses an absolute address and sends the environment
        // name from AppCtrl.
        IEnumerator iterator = POSTEntityAsync<MBaseUrlListVEntity>(url, new Dictionary<string, object> { { "environment", AppCtrl.environmentName } });
        yield return iterator;
    }

    //非同期でサーバーからシステム状態を取得するメソッド
    public IEnumerator requestSystemStatusAsync(string iLang, UnityAction<Dictionary<string, object>> iCallBack)
    {
        //レスポンスデータを初期化
        string aData = string.Empty;

        //パラメータを初期化
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        //パラメータを設定
        aOpenWith.Add("os_type", this.getOSType());
        aOpenWith.Add("lang", iLang);

        //データを送信
        IEnumerator aIterator = this.POSTAsync(URL, aOpenWith);
        yield return aIterator;

        //受信データを格納
        aData = aIterator.Current.ToString();

        //受信データを文字列に変換
        Dictionary<string, object> aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

        // The callback runs only for return_cd 1; any other code ends the coroutine without a
        // call.
        if (Convert.ToInt32(aJson["return_cd"]) == 1)
        {
            iCallBack(aJson);
        }
    }

    //非同期でサーバーからシステム状態を取得するメソッド
    public IEnumerator requestSystemStatusAsync(string iLang, UnityAction<int> iCallBack)
    {
        //レスポンスデータを初期化
        string aData = string.Empty;

        //パラメータを初期化
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        //パラメータを設定
        aOpenWith.Add("os_type", this.getOSType());
        aOpenWith.Add("lang", iLang);

        //データを送信
        IEnumerator aIterator = this.POSTAsync(URL, aOpenWith);
        yield return aIterator;

        //受信データを格納
        aData = aIterator.Current.ToString();

        //受信データを文字列に変換
        Dictionary<string, object> aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aData);

        // The callback always gets return_cd, leaving the caller to act on each code.
        iCallBack(Convert.ToInt32(aJson["return_cd"]));
    }

    public MBaseUrlListVEntity getBaseURLList()
    {
        MBaseUrlListVEntity.load();
        // Returns null when no list is loaded; otherwise returns the first entry, or null if the
        // list is empty.
        return MBaseUrlListVEntity.s_DataList == null ? null : MBaseUrlListVEntity.s_DataList.FirstOrDefault();
    }

    private string getOSType()
    {
        // Codes: 1 for iPhone, 2 for Android, 9 for the macOS or Windows editor, and -1 for any
        // other platform. The 2 matches the Android check in ShopItemDataCtrl's receipt purchase.
        string aOSType = "-1";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            aOSType = "1";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            aOSType = "2";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            aOSType = "9";
        }

        return aOSType;
    }
}

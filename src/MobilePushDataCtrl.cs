/*
 * Registers a device push token for a user with one POST and reports the server's return code
 * through a callback.
 */
using BR.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MobilePushDataCtrl : DataCtrl
{
    #region Consts

    private static readonly string URLMS = "mp/srt";
    #endregion

    #region member
    private static MobilePushDataCtrl sInstance;
    #endregion

    private MobilePushDataCtrl() { }
     
    /// <summary>
    /// Created on first access and reused; the constructor is private.
    /// </summary>
    public static MobilePushDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new MobilePushDataCtrl();
            }

            return sInstance;
        }
    }

    public IEnumerator saveAsync(int iUserId, string iLang, string iMobileToken,UnityAction<int> iCallBack )
    {
        //
        // Step1. JSONフォーマットでリクエストを発行する
        //
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        aOpenWith.Add("lang", iLang);
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("token", iMobileToken);
        // os_type is always sent as the string "2"; the caller cannot choose it.
        aOpenWith.Add("os_type", "2");

        IEnumerator aIterator = POSTAsync(URLMS, aOpenWith);

        //
        // Step2. DB等からエンティティのデータを取得する
        //
        yield return aIterator;

        string aData = aIterator.Current.ToString();

        Dictionary<string, object> aJson = new Dictionary<string, object>();
        aJson = (Dictionary<string, object>)Json.Deserialize(aData);

        if (isReturnedError(aData))
            Debug.LogError("User data not returned.");

        // Runs after an error reply too, reading return_cd from the parsed reply, so the caller
        // gets a code in every case.
        iCallBack(Convert.ToInt32(aJson["return_cd"]));
    }
}

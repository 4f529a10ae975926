/*
 * Lazily created singleton that changes one profile field on the server and stores the user that
 * comes back. saveAsyc maps type 1, 2 or 3 to a field name (user name, comment, avatar code) and
 * its endpoint, then runs saveEntityAsync. That method posts the user id, a fixed "Japanese"
 * language and the new value, reads return_cd, and on success replaces the locally stored user
 * through a new UserDataCtrl. The callback receives the user id, the result code and the type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BR.MiniJSON;
using UnityEngine.Events;
using VALVINOR.PlayerPrefsManagement;
using VALVINOR;

public class UserInfoDataCtrl : DataCtrl {

    //シングルトン
    private static UserInfoDataCtrl sInstance;

    private static readonly string UURL = "u/sun";
    private static readonly string CURL = "u/suc";
    /// <summary>
    /// Same endpoint that UserDataCtrl.updateUserAvatarAsync posts to.
    /// </summary>
    private static readonly string AURL = "u/suav";

    /// <summary>
    /// プライベートコンストラクタ
    /// </summary>
    private UserInfoDataCtrl() { }

    /// <summary>
    /// インスタンスを取得(必要になったタイミングで生成)
    /// </summary>
    public static UserInfoDataCtrl Instance
    {
        get {
            if (sInstance == null)
            {
                sInstance = new UserInfoDataCtrl();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// 情報を編集、変更できます
    /// </summary>
    /// <param name="iApiType">情報の種類</param>
    /// <param name="iChangeValue">変更する値</param>
    /// <param name="iCallback">API通信の成否を返すコールバック</param>
    public IEnumerator saveAsyc(int iApiType, int iUserId, string iChangeValue,UnityAction<int,int,int> iCallback)
    {
        string mKeyName = string.Empty;
        // Any other type posts nothing and never calls the callback; the coroutine only yields
        // null.
        switch (iApiType)
        {
            case 1:
                mKeyName = "user_name";
                // The nested coroutine is yielded so it runs to completion before saveAsyc
                // continues.
                yield return saveEntityAsync(UURL, mKeyName, iUserId, iChangeValue, iApiType, iCallback);
                break;
            case 2:
                mKeyName = "comment";
                yield return saveEntityAsync(CURL, mKeyName, iUserId, iChangeValue, iApiType, iCallback);
                break;
            case 3:
                mKeyName = "avatar_cd";
                yield return saveEntityAsync(AURL, mKeyName, iUserId, iChangeValue, iApiType, iCallback);
                break;
        }

        yield return null;
    }

    private IEnumerator saveEntityAsync(string iURL, string iKey, int iUserId, string iChangeValue, int iApiType, UnityAction<int,int,int> iCallback)
    {
        string aData = string.Empty;

        var aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", "Japanese");
        aOpenWith.Add(iKey, iChangeValue);

        IEnumerator aIterator = POSTAsync(iURL, aOpenWith);
        yield return aIterator;
        aData = aIterator.Current.ToString();

        var aJson = Json.Deserialize(aData) as Dictionary<string, object>;
        object aReturnCdValue;
        // Stays -1 when the reply is not a JSON object or has no usable return_cd.
        int aReturnCd = -1;
        if (aJson != null && aJson.TryGetValue("return_cd", out aReturnCdValue) && aReturnCdValue != null)
        {
            aReturnCd = Convert.ToInt32(aReturnCdValue);
        }

        //例外処理
        if (isReturnedError(aData))
        {
            Debug.LogError("User data not returned.");
        }
        else if(aReturnCd == 0)
        {
            TUserVEntity aEntity;
            aEntity = deserializeToEntity<TUserVEntity>(aJson[BaseVEntity<TUserVEntity>.s_SaveKey]);
            // A missing user is only logged; the callback still receives 0.
            if (aEntity == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                var mDataCtrl = new UserDataCtrl();
                mDataCtrl.replaceUser(aEntity);
            }
        }

        // Runs on error too; -1 is passed when no result code was returned.
        iCallback(iUserId, aReturnCd, iApiType);
    }
}

/*
 * Asks the server for login bonus data, stores the bonus table and the user's bonus box list, and
 * tells the caller through a boolean whether that data arrived. A return code of 0 also brings a
 * user record, which replaces the stored user. The two getters reload the cached lists for
 * display.
 */
using BR.MiniJSON;
using VALVINOR.PlayerPrefsManagement;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ログインボーナスAPI
/// </summary>
public class LoginBonusDataCtrl : DataCtrl
{    
    #region 変数（定数）

    // ログインボーナス取得API用のURL
    private static readonly string LBGURL = "lb/slb";

    #endregion

    #region 変数

    /// <summary>
    /// シングルトンのインスタンスの参照を持つ
    /// </summary>
    private static LoginBonusDataCtrl sInstance;

    #endregion

    #region Constructor

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private LoginBonusDataCtrl()
    {
    }

    #endregion

    #region Functions
    /// <summary>
    /// Created on first access and reused; the private constructor leaves no other way to get one.
    /// </summary>
    public static LoginBonusDataCtrl Instance
    {
        get
        {

            if (sInstance == null)
            {
                sInstance = new LoginBonusDataCtrl();
            }

            return sInstance;
        }
    }

    public IEnumerator loadAsync(int iUserId, string iLang, UnityAction<bool> iCallback)
    {

        //
        // Step1. JSONフォーマットでリクエストを発行する
        //
        string aData = string.Empty;
        bool aBonusDataFlag = false;
        
        Dictionary<string,object> aOpenWith  = new Dictionary<string,object> ();

        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);

        IEnumerator aIterator = POSTAsync(LBGURL, aOpenWith);

        //
        // Step2. DB等からエンティティのデータを取得する
        //
        yield return aIterator;

        aData = aIterator.Current.ToString();

        // Parsed before the error check. On an error reply the flag stays false and nothing is
        // stored, but the callback still runs.
        Dictionary<string, object> aJson
            = (Dictionary<string, object>)Json.Deserialize(aData);

        if (isReturnedError(aData))
        {
            Debug.Log("Bonus Data not returned.");
        }
        else
        {
            // 表示するデータが返ってくる場合のみユーザーデータも返る
            if (Convert.ToInt32(aJson["return_cd"]) == 0)
            {

                // The user record is replaced only for return code 0, but both bonus lists below
                // are rebuilt for any reply not flagged as an error.
                TUserVEntity aRetEntity
                = deserializeToEntity<TUserVEntity>(aJson[TUserVEntity.s_SaveKey]);

                if (aRetEntity == null)
                {
                    Debug.LogError("User data not returned.");
                }
                else
                {
                    new UserDataCtrl().replaceUser(aRetEntity);
                }
            }

            //
            // Step3. 受け取ったデータをUserEntityに変換する
            //
            aBonusDataFlag = true;

            // Both lists have to be present in the reply; each element becomes a new
            // ScriptableObject filled by JsonUtility.
            List<MLoginBonusVEntity> aRes
            = new List<MLoginBonusVEntity>();
            List<TUserLoginBonusVEntity> aResE
                = new List<TUserLoginBonusVEntity>();

            foreach (object aEntity in (List<object>)aJson[MLoginBonusVEntity.s_SaveKey])
            {
                MLoginBonusVEntity tempEntity = ScriptableObject.CreateInstance<MLoginBonusVEntity>();

                JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                aRes.Add(tempEntity);
            }
            foreach (object aEntity in (List<object>)aJson[TUserLoginBonusVEntity.s_SaveKey])
            {
                TUserLoginBonusVEntity tempEntity = ScriptableObject.CreateInstance<TUserLoginBonusVEntity>();

                JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                aResE.Add(tempEntity);
            }

            //
            // Step4. 静的なエンティティにデータを格納する
            //
            MLoginBonusVEntity.s_DataList = aRes;
            TUserLoginBonusVEntity.s_DataList = aResE;
            //
            // Step5. エンティティのデータをデータベースに保存し、次回起動時に参照できるようにする
            //
            MLoginBonusVEntity.save();
            TUserLoginBonusVEntity.save();

        }
        // Called on both paths: true after both lists were stored and saved, false after an error
        // reply.
        iCallback(aBonusDataFlag);
    }
    public List<MLoginBonusVEntity> getLoginBonusList()
    {
        MLoginBonusVEntity.load();
        // Gives null when no table is loaded, so callers must check for it.
        return MLoginBonusVEntity.s_DataList == null ? null :
            MLoginBonusVEntity.s_DataList;
    }

    public List<TUserLoginBonusVEntity> getUserLoginBonusBoxList()
    {
        TUserLoginBonusVEntity.load();
        // Also null when nothing is loaded.
        return TUserLoginBonusVEntity.s_DataList == null ? null :
            TUserLoginBonusVEntity.s_DataList;
    }
    #endregion
}

/*
 * Fetches the player's friend lists and sends friend actions to the server, all as Unity
 * coroutines. The four public load coroutines pass a list type number into one generic loader.
 * That loader picks an endpoint from the number and posts the user ID, adding a search word for
 * type 3. It then turns each returned JSON element into a new ScriptableObject entity and replaces
 * and saves that entity type's static list, which the get methods reload and return. saveAsyc maps
 * an action number to an endpoint and a tab value, and saveEntityAsync posts it and reports the
 * return code through a callback.
 */
using VALVINOR.PlayerPrefsManagement;
using BR.MiniJSON;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// API4.フレンド取得関連系
/// </summary>
public class FriendsDataCtrl : DataCtrl
{  
    #region 変数（定数）

    // フレンド一覧表示
    private static readonly string FGLURL = "f/gl";
    // フレンドリクエスト一覧表示
    private static readonly string FGRURL = "f/grl";
    // フレンドペンディング一覧表示
    private static readonly string FGPURL = "f/gpl";
    // フレンドフィルター検索
    private static readonly string FGFURL = "f/gfs";
    // サーチフレンド登録
    private static readonly string FSFCURL = "f/sfc";
    // サーチフレンドリクエスト
    private static readonly string FSFRGURL = "f/sfrq";
    // フレンド承認アクション
    private static readonly string FSFURL = "f/sfa";
    // フレンドリクエストアクション
    private static readonly string FSFRURL = "f/sfr";
    // フレンドリクエスト全て拒否
    private static readonly string FSFRLURL = "f/sfrl";
    // プレイヤーID検索
    private static readonly string PSQURL = "p/sglf";
    #endregion

    #region 変数

    /// <summary>
    /// シングルトンのインスタンスの参照を持つ
    /// </summary>
    private static FriendsDataCtrl sInstance;

    #endregion

    #region Constructor

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private FriendsDataCtrl()
    {
    }

    #endregion

    #region Functions
    /// <summary>
    /// Created on the first read and returned on every later one; the constructor is private, so
    /// this is the only way to get an instance.
    /// </summary>
    public static FriendsDataCtrl Instance
    {
        get
        {

            if (sInstance == null)
            {
                sInstance = new FriendsDataCtrl();
            }

            return sInstance;
        }
    }

    #region フレンド取得

    /// <summary>
    /// Callers must pass 0 as iApiType here, because the loader picks both the endpoint and the
    /// JSON key from that number, not from the entity type.
    /// </summary>
    public IEnumerator loadAsyncList(int iUserID, string iFriendUserName, int iApiType,
        UnityAction<string, string> iCallback)
    {
        yield return loadEntityAsync<TUserFriendListVEntity>(iUserID, iFriendUserName,iApiType,
            iCallback);
    }

    #endregion

    #region リクエスト取得

    /// <summary>
    /// Expects iApiType 1, so that the request-list endpoint and key match TUserRequestListVEntity.
    /// </summary>
    public IEnumerator loadAsyncRequest(int iUserID,string iFriendUserName, int iApiType,
        UnityAction<string, string> iCallback)
    {
        yield return loadEntityAsync<TUserRequestListVEntity>(iUserID, iFriendUserName,iApiType,
            iCallback);
    }

    #endregion

    #region ペンディング取得


    /// <summary>
    /// Expects iApiType 2, the pending-list endpoint and key.
    /// </summary>
    public IEnumerator loadAsyncPending(int iUserID,string iFriendUserName, int iApiType,
        UnityAction<string, string> iCallback)
    {
        yield return loadEntityAsync<TUserPendingListVEntity>(iUserID, iFriendUserName,iApiType,
            iCallback);
    }

    #endregion

    #region フレンド検索
    /// <summary>
    /// Expects iApiType 3, the only type that sends iFriendUserName and skips the stamp callback.
    /// </summary>
    public IEnumerator LoadAsyncSearch(int iUserID, string iFriendUserName, int iApiType,
        UnityAction<string, string> iCallback)
    {
        yield return loadEntityAsync<TUserFriendSearchVEntity>(iUserID, iFriendUserName,iApiType,
            iCallback);
    }
    #endregion

    /// <summary>
    /// Runs as a nested coroutine, so the caller's yield waits until the POST finishes and the list
    /// is stored. The JSON key that is read back is chosen by iApiType, so T and iApiType have to
    /// agree.
    /// </summary>
    private IEnumerator loadEntityAsync<T>(
        int iUserId,
        string iFriendUserName,
        int iApiType,
        UnityAction<string, string> iCallback)
        where T : BaseVEntity<T>, ISaveLoad
    {

        //
        // Step1. JSONフォーマットでリクエストを発行する
        //
        string aData = string.Empty;
        string aUrl = string.Empty;
        string aFriendStampNum = string.Empty;
        string aFriendStampMax=string.Empty;

        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        // Only types 0 to 3 map to an endpoint; any other value keeps aUrl empty and also matches
        // no case when the reply is parsed.
        switch (iApiType)
        {
            //フレンド一覧取得
            case 0:
                aUrl = FGLURL;
                break;
            //フレンドリクエスト一覧取得
            case 1:
                aUrl = FGRURL;
                break;
            //フレンドペンディング一覧取得
            case 2:
                aUrl = FGPURL;
                break;
            //フレンドフィルター検索
            case 3:
                aUrl = FGFURL;
                break;
        }
        
        // Every list request carries user_id, but the search word is added only for the filter
        // search, so names given with types 0 to 2 are not sent.
        aOpenWith.Add("user_id", iUserId);
        if(iApiType == 3)
        {
            aOpenWith.Add("word", iFriendUserName);
        }

        IEnumerator aIterator = POSTAsync(aUrl, aOpenWith);

        //
        // Step2. DB等からエンティティのデータを取得する
        //
        yield return aIterator;

        // After the nested coroutine finishes, Current holds the last value it yielded, which this
        // code treats as the raw response text.
        aData = aIterator.Current.ToString();

        // Logs and stops; the error response is not parsed.
        if (isReturnedError(aData))
        {

            Debug.LogError("User data not returned.");
            yield break;
        }

        //
        // Step3. 受け取ったデータをUserEntityに変換する
        //
        Dictionary<string, object> aJson
            = (Dictionary<string, object>)Json.Deserialize(aData);

        List<T> aEntities = new List<T>();

        switch (iApiType)
        {
            //フレンド一覧取得
            case 0:
                foreach (object aEntity in (List<object>)aJson[TUserFriendListVEntity.s_SaveKey])
                {
                    // Each element is written back to JSON with MiniJSON and overlaid on a fresh
                    // instance by JsonUtility, so only fields that JsonUtility can map onto T are
                    // filled; a reply with three friends gives three new instances in reply order.
                    T tempEntity = ScriptableObject.CreateInstance<T>();

                    JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                    aEntities.Add(tempEntity);
                }
                break;
            //フレンドリクエスト一覧取得
            case 1:
                foreach (object aEntity in (List<object>)aJson[TUserRequestListVEntity.s_SaveKey])
                {
                    T tempEntity = ScriptableObject.CreateInstance<T>();

                    JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                    aEntities.Add(tempEntity);
                }
                break;
            //フレンドペンディング一覧取得
            case 2:
                foreach (object aEntity in (List<object>)aJson[TUserPendingListVEntity.s_SaveKey])
                {
                    T tempEntity = ScriptableObject.CreateInstance<T>();

                    JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                    aEntities.Add(tempEntity);
                }
                break;
            //フレンドフィルター検索
            case 3:
                foreach (object aEntity in (List<object>)aJson[TUserFriendSearchVEntity.s_SaveKey])
                {
                    T tempEntity = ScriptableObject.CreateInstance<T>();

                    JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                    aEntities.Add(tempEntity);
                }
                break;
        }

        //
        // Step4. 静的なエンティティにデータを格納する
        //
        BaseVEntity<T>.s_DataList = aEntities;

        //
        // Step5. エンティティのデータをデータベースに保存し、次回起動時に参照できるようにする
        //
        BaseVEntity<T>.save();

        // List types 0 to 2 also read the stamp count and its maximum and pass both to the
        // callback as strings, after the new list is stored and saved. The callback is never
        // called for type 3, and an error reply ends the coroutine before this point.
        if (iApiType != 3)
        {
            aFriendStampNum = aJson["FriendStampNum"].ToString();
            aFriendStampMax= aJson["FriendStampMax"].ToString();
            iCallback(aFriendStampNum, aFriendStampMax);
        }

        

        yield return 0;
    }

    /// <summary>
    /// Calls load() before reading the static list, as every getter here does.
    /// </summary>
    public List<TUserFriendListVEntity> getFriendsList()
    {
        TUserFriendListVEntity.load();

        // Sorted by star_total_num, highest first; the cached order is left unchanged. With no list
        // loaded yet (an error reply to the first load) it is empty.
        return TUserFriendListVEntity.s_DataList == null ? new List<TUserFriendListVEntity>() : TUserFriendListVEntity.s_DataList.OrderByDescending(arg => arg.star_total_num).ToList();
    }

    /// <summary>
    /// Returns the list as load() leaves it, with no null substitution and no sorting, so callers
    /// must handle a null list.
    /// </summary>
    public List<TUserPendingListVEntity> getFriendsPendingList()
    {
        TUserPendingListVEntity.load();

        return TUserPendingListVEntity.s_DataList;
    }

    /// <summary>
    /// Same pattern as the pending getter, so it may return null.
    /// </summary>
    public List<TUserRequestListVEntity> getFriendsRequestList()
    {
        TUserRequestListVEntity.load();

        return TUserRequestListVEntity.s_DataList;
    }

    /// <summary>
    /// Same pattern again; the contents come from the last type-3 search.
    /// </summary>
    public List<TUserFriendSearchVEntity> getFriendsSearchList()
    {
        TUserFriendSearchVEntity.load();

        return TUserFriendSearchVEntity.s_DataList;
    }

    #region フレンド登録系

    /// <summary>
    /// Maps the action number to an endpoint and a tab value: 0 gives tab 1, 1 gives tab 3, 2 and 3
    /// give tab 2, and 4 and 5 give tab 0. The tab value is never sent; it only comes back through
    /// the callback. Any other number sends nothing and just yields null.
    /// </summary>
    public IEnumerator saveAsyc(int iApiType,
        int iUserId, int iFriendUserId,
        UnityAction<int,int, int> iCallback)
    {

        switch (iApiType)
        {
            //フレンド登録
            case 0:
                yield return saveEntityAsync(FSFCURL, iApiType,
                    iUserId, string.Empty, iFriendUserId, 1,
                    iCallback);
                break;
            //フレンドリクエスト
            case 1:
                yield return saveEntityAsync(FSFRGURL, iApiType,
                    iUserId, string.Empty, iFriendUserId,3,
                iCallback);
                break;
            //フレンド承認アクション
            case 2:
                yield return saveEntityAsync(FSFURL, iApiType,
                    iUserId, string.Empty, iFriendUserId, 2,
                    iCallback);
                break;
            //フレンドリクエスト拒否 or 承認
            case 3:
                yield return saveEntityAsync(FSFRURL, iApiType,
                    iUserId, "Japanese",  iFriendUserId, 2,
                    iCallback);
                break;
            //フレンドリクエスト全て削除
            case 4:
                yield return saveEntityAsync(FSFRLURL, iApiType,
                    iUserId, string.Empty, iFriendUserId,0,
                    iCallback);
                break;
            //プレイヤーID検索
            case 5:
                yield return saveEntityAsync(PSQURL, iApiType,
                    iUserId, "Japanese", iFriendUserId, 0,
                    iCallback);
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Posts user_id and friend_user_id and waits for the reply. For a successful player ID search
    /// it also replaces the stored user, then calls back with (return_cd, iSelectTab, iApiType).
    /// </summary>
    private IEnumerator saveEntityAsync(
        string iURL,int iApiType,
        int iUserId,string iLang,
        int iFriendUserId,
        int iSelectTab,
        UnityAction<int,int,int> iCallback)
    {

        //
        // Step1. JSONフォーマットでリクエストを発行する
        //
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("friend_user_id", iFriendUserId);
        // lang is added only for types 3 and 5, the two actions that saveAsyc gives a language
        // string.
        if(iApiType == 3 || iApiType == 5)
        {
            aOpenWith.Add("lang", iLang);
        }

        IEnumerator aIterator = POSTAsync(iURL, aOpenWith);

        //
        // Step2. DB等からエンティティのデータを取得する
        //
        yield return aIterator;

        string aData = aIterator.Current.ToString();

        // The reply is parsed before the error check, and the callback below reads return_cd from
        // it whether or not an error was reported.
        Dictionary<string, object> aJson
            = (Dictionary<string, object>)Json.Deserialize(aData);

        if (isReturnedError(aData))
            Debug.LogError("User data not returned.");
        else if (Convert.ToInt32(aJson["return_cd"])==0 && iApiType == 5)
        {
            
            // Only type 5 with return code 0 reads a user record; every other action leaves the
            // stored user unchanged.
            TUserVEntity aRetEntity
            = deserializeToEntity<TUserVEntity>(aJson[TUserVEntity.s_SaveKey]);

            if (aRetEntity == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                //
                // Step3. 受け取ったデータをUserEntityに変換する
                //
               var aData2 
                    = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());


                // The same response text is parsed a second time, and this second entity is the
                // one handed to replaceUser.
                TUserVEntity aRetEntity2 = deserializeToEntity<TUserVEntity>(aData2[TUserVEntity.s_SaveKey]);

                new UserDataCtrl().replaceUser(aRetEntity2);
            }
        }

        // Reached on every path, including error replies, so the caller decides what each code
        // means; for example, a type-4 call answered with return code 0 reports (0, 0, 4).
        iCallback((Convert.ToInt32(aJson["return_cd"])), iSelectTab,iApiType);

    }
    #endregion
    #endregion
}

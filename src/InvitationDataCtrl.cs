/*
 * Fetches the invitation list for a user from one endpoint and caches it in MInvitationVEntity's
 * static list, which getInvitation reloads and returns. selectInvitation is the only entry point
 * to the private loader and supplies both the URL and the entity type.
 */
using BR.MiniJSON;
using VALVINOR.PlayerPrefsManagement;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


/// <summary>
/// API11. ガチャ購入時招待リスト抽出API
/// </summary>
public class InvitationDataCtrl : DataCtrl
{    
    #region 変数（定数）

    // API11用URL(ガチャ購入時招待リスト抽出API)
    private static readonly string URL = "t/gst";

    #endregion

    #region 変数

    /// <summary>
    /// シングルトンのインスタンスの参照を持つ
    /// </summary>
    private static InvitationDataCtrl sInstance;

    #endregion

    private InvitationDataCtrl()
    {
    }

    /// <summary>
    /// Created lazily on first read; the private constructor leaves this as the only source of
    /// instances.
    /// </summary>
    public static InvitationDataCtrl Instance
    {
        get
        {

            if (sInstance == null)
            {
                sInstance = new InvitationDataCtrl();
            }

            return sInstance;
        }
    }



    #region ガチャ招待

    public IEnumerator selectInvitation(
        int iUserID)
    {
        yield return loadEntityAsync<MInvitationVEntity>(URL, iUserID);
    }

    #endregion


    /// <summary>
    /// No callback is taken, so callers wait for the coroutine and then read getInvitation. An
    /// error reply stops before the list is touched, which keeps the previous cache in place.
    /// </summary>
    private IEnumerator loadEntityAsync<T>(
        string iURL,
        int iUserId)
        where T : BaseVEntity<T>, ISaveLoad
    {

        //
        // Step1. JSONフォーマットでリクエストを発行する
        //
        string aData = string.Empty;

        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        aOpenWith.Add("user_id", iUserId);

        IEnumerator aIterator = POSTAsync(iURL, aOpenWith);

        //
        // Step2. DB等からエンティティのデータを取得する
        //
        yield return aIterator;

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



        // The key is fixed to MInvitationVEntity whatever T is, so T has to be that type for the
        // fields to line up.
        foreach (object aEntity in (List<object>)aJson[MInvitationVEntity.s_SaveKey])
        {
            T tempEntity = ScriptableObject.CreateInstance<T>();

            JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

            aEntities.Add(tempEntity);
        }

        //
        // Step4. 静的なエンティティにデータを格納する
        //
        BaseVEntity<T>.s_DataList = aEntities;

        //
        // Step5. エンティティのデータをデータベースに保存し、次回起動時に参照できるようにする
        //
        BaseVEntity<T>.save();


        yield return 0;
    }

    public List<MInvitationVEntity> getInvitation()
    {
        MInvitationVEntity.load();

        // Returned as is, without a null check.
        return MInvitationVEntity.s_DataList;
    }
}

/*
 * Loads and caches the notice list, marks one notice as read on the server, and uses the cached
 * list to answer whether any notice is unread and in what order to show them. loadAsyc and
 * setUserInfo both refresh MInfomationVEntity's static list, which the getters reload before
 * reading.
 */
using BR.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class InformationDataCtrl : DataCtrl
{
    #region Consts
    private static readonly string gURL = "i/gil";

    private static readonly string sURL = "i/sui";
    #endregion

    #region member
    private static InformationDataCtrl iInstance;
    #endregion

    public InformationDataCtrl() { }

    #region
    /// <summary>
    /// インスタンスの取得
    /// </summary>
    public static InformationDataCtrl Instance
    {
        // Created on first access and reused after that. The constructor is public, so separate
        // instances can also be made, but the notice list they use is static.
        get
        {
            if (iInstance == null)
            {
                iInstance = new InformationDataCtrl();
            }

            return iInstance;
        }
    }
    /// <summary>
    /// お知らせ情報一覧API
    /// </summary>
    /// <returns></returns>
    public IEnumerator loadAsyc()
    {
       yield return POSTEntityAsync<MInfomationVEntity>(gURL, null);
    }

    /// <summary>
    /// API6.お知らせ関連
    /// 未読のお知らせがあるかを返す。
    /// </summary>
    /// <returns>true:未読ファイルあり。false:未読ファイルなし</returns>
    public bool getInformationReleasable()
    {
        // Unread means read_flg is exactly the string "0"; an empty or null list gives false.
        MInfomationVEntity.load();

        // boolをかえす。
        return MInfomationVEntity.s_DataList == null ? false : MInfomationVEntity.s_DataList.Any(x => x.read_flg == "0");
    }

    /// <summary>
    /// お知らせ情報を既読に設定するAPI
    /// </summary>
    /// <param name="iID">info_id</param>
    /// <returns></returns>
    public IEnumerator setUserInfo(int iID,UnityAction iCallBack) {

        Dictionary<string, object> sOpenWith = new Dictionary<string, object>();

        sOpenWith.Add("info_id", iID);

        IEnumerator sIterator = POSTAsync(sURL, sOpenWith);

        yield return sIterator;

        Dictionary<string, object> deserialized
           = (Dictionary<string, object>)Json.Deserialize(sIterator.Current.ToString());

        // Yields the parsed reply as one more coroutine step before it is used.
        yield return deserialized;

        // 通常終了
        if (Convert.ToInt32(deserialized["return_cd"]) == 0)
        {
            // With return code 0 the reply holds the whole refreshed list, which replaces and
            // saves the cache before the callback runs. Any other code only logs a warning and
            // never calls the callback.
            List<MInfomationVEntity> aRes
            = deserializeToEntities<MInfomationVEntity>((List<object>)deserialized[MInfomationVEntity.s_SaveKey]);
            
            MInfomationVEntity.s_DataList = aRes;
            MInfomationVEntity.save();
            // 通信が終わった際にこっちに返す
            iCallBack();
        }
        else
        {
            UnityEngine.Debug.LogWarning("Not InformationData");
        }
    }

    /// <summary>
    /// お知らせ情報一覧を取得
    /// </summary>
    public List<MInfomationVEntity> getInfomationList()
    {
        MInfomationVEntity.load();
        // Sorted ascending by info_end_at into a new list; an empty list is returned when none is
        // loaded.
        return MInfomationVEntity.s_DataList == null ? new List<MInfomationVEntity>() : MInfomationVEntity.s_DataList.OrderBy(arg => arg.info_end_at).ToList();
    }
    #endregion

}

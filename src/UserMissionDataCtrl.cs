using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALVINOR;
using BR.MiniJSON;
using VALVINOR.PlayerPrefsManagement;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Stores four mission categories, keyed by the entity types for avatar, score, play and other
/// missions, in the static BaseVEntity lists, and reports how many rewards are waiting.
/// getMissionList fetches and saves all four at once. saveAsyc sends one mission code to its
/// category's endpoint through setMission, which replaces that category's list and, if present, the
/// user from the reply. The numbers 1 to 4 pick the same categories in setMissionNum and saveAsyc.
/// The count and list methods reload from saved data each time, so they show the last save, not a
/// pending request.
/// </summary>
public class UserMissionDataCtrl : DataCtrl {

    /// <summary>
    /// gURL fetches every category; the others post a mission code for categories 1 to 4 in order.
    /// </summary>
    private static readonly string gURL = "m/gml";
    private static readonly string aURL = "m/sma";
    private static readonly string sURL = "m/sms";
    private static readonly string pURL = "m/smp";
    private static readonly string oURL = "m/smo";

    private static UserMissionDataCtrl mInstance;
    /// <summary>
    /// Used only to store the user returned by a mission post.
    /// </summary>
    private UserDataCtrl m_userDataCtrl = new UserDataCtrl();

    /// <summary>
    /// The constructor is public, so instances other than Instance can exist; they share the same
    /// static lists.
    /// </summary>
    public UserMissionDataCtrl() { }

    /// <summary>
    /// インスタンスを取得(必要になったタイミングで生成)
    /// </summary>
    public static UserMissionDataCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new UserMissionDataCtrl();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// ミッションデータのAPIと通信を行い、取得したミッション情報を保存する
    /// </summary>
    public IEnumerator getMissionList()
    {
        // The request is sent with no body.
        IEnumerator mIterator = POSTAsync(gURL, null);
        yield return mIterator;

        var json = Json.Deserialize(mIterator.Current.ToString()) as Dictionary<string, object>;

        // The reply must contain all four save keys, since the indexer throws on a missing one; a
        // value that is not a list reaches deserializeToEntities as null.
        List<TUserAvatarMissionVEntity> arEntities = deserializeToEntities<TUserAvatarMissionVEntity>(json[BaseVEntity<TUserAvatarMissionVEntity>.s_SaveKey] as List<object>);
        // Each category list is replaced outright, so entries missing from the reply are dropped
        // from the save.
        BaseVEntity<TUserAvatarMissionVEntity>.s_DataList = arEntities;
        BaseVEntity<TUserAvatarMissionVEntity>.save();

        List<TUserScoreMissionVEntity> seEntities = deserializeToEntities<TUserScoreMissionVEntity>(json[BaseVEntity<TUserScoreMissionVEntity>.s_SaveKey] as List<object>);
        BaseVEntity<TUserScoreMissionVEntity>.s_DataList = seEntities;
        BaseVEntity<TUserScoreMissionVEntity>.save();

        List<TUserPlayMissionVEntity> pyEntities = deserializeToEntities<TUserPlayMissionVEntity>(json[BaseVEntity<TUserPlayMissionVEntity>.s_SaveKey] as List<object>);
        BaseVEntity<TUserPlayMissionVEntity>.s_DataList = pyEntities;
        BaseVEntity<TUserPlayMissionVEntity>.save();

        List<TUserOtherMissionVEntity> orEntities = deserializeToEntities<TUserOtherMissionVEntity>(json[BaseVEntity<TUserOtherMissionVEntity>.s_SaveKey] as List<object>);
        BaseVEntity<TUserOtherMissionVEntity>.s_DataList = orEntities;
        BaseVEntity<TUserOtherMissionVEntity>.save();
    }

    /// <summary>
    /// ミッション報酬受け取り可能かどうか
    /// HUDの位置調整に使用
    /// </summary>
    /// <returns></returns>
    public bool getMissionReleasable()
    {
        int num = 0;
        bool ret = false;
        // Sums categories 1 to 4; for example, 2 avatar rewards and 0 elsewhere give 2, so the
        // result is true.
        for (int i = 1; i < 5; i++)
        {
            num += setMissionNum(i);
        }

        if (num != 0)
        {
            ret = true;
        }

        return ret;

    }

    /// <summary>
    /// HUDの表示調整をまとめた処理
    /// </summary>
    /// <param name="iCount"></param>
    /// <returns></returns>
    public bool getMissionReleasable(int iCount)
    {
        int num = 0;
        bool ret = false;
        //上部ボタンの数をカウント

        num = setMissionNum(iCount);

        if (num != 0)
        {
            ret = true;
        }

        return ret;

    }

    /// <summary>
    /// ミッションの受け取っていない報酬の数を取得
    /// </summary>
    /// <param name="iApiType"></param>
    /// <returns></returns>
    public int setMissionNum(int iApiType)
    {
        int num = 0;
        // Unknown types fall through and report 0.
        switch (iApiType)
        {
            case 1:
                num = getAvatarNum();
                break;

            case 2:
                num = getScoreNum();
                break;

            case 3:
                num = getPlayNum();
                break;

            case 4:
                num = getOtherNum();
                break;
        }

        return num;
    }

    /// <summary>
    /// 状態をAPIに送る
    /// 主にミッションを達成してAPIにミッション情報の取得を送る
    /// </summary>
    /// <param name="iApiType">ミッションのカテゴリー</param>
    /// <param name="iMissionCD">ミッションコード</param>
    public IEnumerator saveAsyc(int iApiType, string iMissionCD, UnityAction<bool> iCallback)
    {
        // An unknown type posts nothing and never calls the callback.
        switch (iApiType)
        {
            case 1:
                yield return setMission<TUserAvatarMissionVEntity>(aURL, iMissionCD,iCallback);
                break;
            case 2:
                yield return setMission<TUserScoreMissionVEntity>(sURL, iMissionCD, iCallback);
                break;
            case 3:
                yield return setMission<TUserPlayMissionVEntity>(pURL, iMissionCD, iCallback);
                break;
            case 4:
                yield return setMission<TUserOtherMissionVEntity>(oURL, iMissionCD, iCallback);
                break;
        }
        yield return null;
    }

    /// <summary>
    /// 受け取ったミッション情報に基づいてAPに通信を送りレスポンスを受け取ったら
    /// 必要なものをサーバーから取得しデータロケーションに送る
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="iURL"></param>
    /// <param name="iMissionCD"></param>
    /// <param name="iCallBack"></param>
    /// <returns></returns>
    public IEnumerator setMission<T>(string iURL, string iMissionCD, UnityAction<bool> iCallBack) where T : BaseVEntity<T>, ISaveLoad
    {
        var mOpenWith = new Dictionary<string, object>();
        mOpenWith.Add("mission_cd", iMissionCD);
        IEnumerator mIterator = POSTAsync(iURL, mOpenWith);
        yield return mIterator;
        var deserialized = Json.Deserialize(mIterator.Current.ToString()) as Dictionary<string, object>;
        // The parsed reply is yielded as an intermediate value; under Unity's coroutine runner
        // that just waits one frame before the check below.
        yield return deserialized;

        // The reply must contain return_cd, or the indexer throws before any callback runs.
        if (Convert.ToInt32(deserialized["return_cd"]) == 0)
        {
            TUserVEntity tUserEntity = deserializeToEntity<TUserVEntity>(deserialized[BaseVEntity<TUserVEntity>.s_SaveKey]);
            // Only the posted category's list is replaced; the other three keep their saved
            // contents.
            List<T> tEntities
                = deserializeToEntities<T>(deserialized[BaseVEntity<T>.s_SaveKey] as List<object>);
            BaseVEntity<T>.s_DataList = tEntities;
            BaseVEntity<T>.save();

            // The user part is optional; without it the stored user stays as it was.
            if (tUserEntity != null)
            {
                m_userDataCtrl.replaceUser(tUserEntity);
            }

            // Reports true only after both the category list and the user have been saved.
            iCallBack(true);
            yield break;
        }else{
            // On failure iCallBack is invoked with false.
            Debug.LogWarning("Not MissionData");
            iCallBack(false);
        }
    }

    /// <summary>
    /// セーブデータからの達成数取得
    /// </summary>
    /// <returns></returns>
    public int getAvatarNum()
    {
        // Reloads first, then counts entries whose receipt_flg is exactly the string "1".
        BaseVEntity<TUserAvatarMissionVEntity>.load();
        var arEntity
            = BaseVEntity<TUserAvatarMissionVEntity>.s_DataList
            .Where(arg => arg.receipt_flg == "1")
            .ToList();
        return arEntity.Count;
    }

    /// <summary>
    /// セーブデータからの達成数取得
    /// </summary>
    /// <returns></returns>
    public int getScoreNum()
    {
        // Same count as getAvatarNum, for the score category.
        BaseVEntity<TUserScoreMissionVEntity>.load();
        var seEntity
            = BaseVEntity<TUserScoreMissionVEntity>.s_DataList
            .Where(arg => arg.receipt_flg == "1")
            .ToList();
        return seEntity.Count;
    }

    /// <summary>
    /// セーブデータからの達成数取得
    /// </summary>
    /// <returns></returns>
    public int getPlayNum()
    {
        // Same count, for the play category.
        BaseVEntity<TUserPlayMissionVEntity>.load();
        var pyEntity
            = BaseVEntity<TUserPlayMissionVEntity>.s_DataList
            .Where(arg => arg.receipt_flg == "1")
            .ToList();
        return pyEntity.Count;
    }

    /// <summary>
    /// セーブデータからの達成数取得
    /// </summary>
    /// <returns></returns>
    public int getOtherNum()
    {
        // Same count, for the other category.
        BaseVEntity<TUserOtherMissionVEntity>.load();
        var ofEntity
            = BaseVEntity<TUserOtherMissionVEntity>.s_DataList
            .Where(arg => arg.receipt_flg == "1")
            .ToList();
        return ofEntity.Count;
    }

    /// <summary>
    /// ミッション一覧のアバターからのデータの取得と
    /// sql定義から未取得アバターを上に表示するように設定
    /// BuildListCellsに送るリスト
    /// </summary>
    /// <returns>ソートされたリスト</returns>
    public List<TUserAvatarMissionVEntity> getMissionAvatar()
    {
        BaseVEntity<TUserAvatarMissionVEntity>.load();
        // The second OrderBy re-sorts the whole list by receipt_flg and, being stable, keeps
        // mission_cd order among equal flags; since the flags compare as strings, "0" comes before
        // "1". Null when no list has been loaded.
        return BaseVEntity<TUserAvatarMissionVEntity>.s_DataList == null ? null : BaseVEntity<TUserAvatarMissionVEntity>.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
    }

    /// <summary>
    /// ミッション一覧のスコアゲームからのデータの取得と
    /// sql定義から未取得アバターを上に表示するように設定
    /// BuildListCellsに送るリスト
    /// </summary>
    /// <returns>ソートされたリスト</returns>
    public List<TUserScoreMissionVEntity> getMissionScore()
    {
        BaseVEntity<TUserScoreMissionVEntity>.load();
        // Same ordering and null rule as getMissionAvatar.
        return BaseVEntity<TUserScoreMissionVEntity>.s_DataList == null ? null : BaseVEntity<TUserScoreMissionVEntity>.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
    }

    /// <summary>
    /// ミッション一覧のプレイ回数からのデータの取得と
    /// sql定義から未取得アバターを上に表示するように設定
    /// BuildListCellsに送るリスト
    /// </summary>
    /// <returns>ソートされたリスト</returns>
    public List<TUserPlayMissionVEntity> getMissionPlay()
    {
        BaseVEntity<TUserPlayMissionVEntity>.load();
        // Same ordering and null rule as getMissionAvatar.
        return BaseVEntity<TUserPlayMissionVEntity>.s_DataList == null ? null : BaseVEntity<TUserPlayMissionVEntity>.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
    }

    /// <summary>
    /// ミッション一覧のその他からのデータの取得と
    /// sql定義から未取得アバターを上に表示するように設定
    /// BuildListCellsに送るリスト
    /// </summary>
    /// <returns>ソートされたリスト</returns>
    public List<TUserOtherMissionVEntity> getMissionOther()
    {
        BaseVEntity<TUserOtherMissionVEntity>.load();
        // Same ordering and null rule as getMissionAvatar.
        return BaseVEntity<TUserOtherMissionVEntity>.s_DataList == null ? null : BaseVEntity<TUserOtherMissionVEntity>.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
    }
}

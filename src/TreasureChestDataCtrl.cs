/*
 * Fetches and updates the user's treasure boxes through server APIs, stores the returned box list
 * locally, and answers queries about that stored list. loadAsync and saveAsync each POST a
 * request, turn every element of the reply's box array into a TUserTreasureBoxList, replace
 * TUserTreasureBoxList.s_DataList and save it. saveAsync also refreshes the user record and, for
 * non-rare boxes, the incentive item list. The getters reload the stored data before reading it,
 * so they reflect the last successful save, not any unsaved changes in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using VALVINOR;
using BR.MiniJSON;

/** 宝箱データコントローラ */
public class TreasureChestDataCtrl : DataCtrl
{
  //　API系
  private static readonly string TBGURL = "tb/gutbl"; //API：宝箱ボックス取得
  /// <summary>
  /// saveAsync picks the endpoint from iApiType: 0 uses TBSURL, 1 uses TBSUURL and 2 uses TBSOURL.
  /// </summary>
  private static readonly string TBSURL = "tb/ssutb"; //API：宝箱レアボックスの解析開始
  private static readonly string TBSUURL = "tb/sutb"; //API：宝箱レアボックスのアンロック解除
  private static readonly string TBSOURL = "tb/sotb"; //API：宝箱レア以外のボックスの解析開始

  //　インスタンス管理
  private static TreasureChestDataCtrl sInstance;
  /// <summary>
  /// The single shared controller is created the first time this property is read and returned on
  /// every later read.
  /// </summary>
  public static TreasureChestDataCtrl Instance
  {
    get
    {
      if (sInstance == null)
      {
        sInstance = new TreasureChestDataCtrl();
      }
      return sInstance;
    }
  }

  //　コンストラクタ
  private TreasureChestDataCtrl()
  {
  }

  /// <summary>
	/// 宝箱ボックスの取得処理.
	/// </summary>
	/// <param name="iUserId"></param>
	/// <param name="iLang"></param>
	/// <param name="iCallBackFlag"></param>
	/// <param name="iCallBack"></param>
	public IEnumerator loadAsync(int iUserId, string iLang, bool iCallBackFlag, UnityAction<string, string, int, int> iCallBack)
  {
    string aData = string.Empty;

    var aOpenWith = new Dictionary<string, object>();
    aOpenWith.Add("user_id", iUserId);
    aOpenWith.Add("lang", iLang);

    // The request sends user_id and lang. Once the POST iterator has been yielded, its Current is
    // read as the raw response text.
    var aIterator = POSTAsync(TBGURL, aOpenWith);
    yield return aIterator;
    aData = aIterator.Current.ToString();

    // 通信エラー判定
    if (isReturnedError(aData))
    {
      // An error reply ends the coroutine here, so the stored box list is left unchanged and the
      // callback is not invoked.
      Debug.LogError("User data not returned.");
      yield break;
    }

    var aJson = Json.Deserialize(aData) as Dictionary<string, object>;

    var aEntities = new List<TUserTreasureBoxList>();
    // Each array element is serialized back to JSON text and applied with
    // JsonUtility.FromJsonOverwrite to a new ScriptableObject. Only the fields that match the
    // entity's serializable fields are filled.
    foreach (var result in (List<object>)aJson[TUserTreasureBoxList.s_SaveKey])
    {
      TUserTreasureBoxList TUserTreasureBoxList = ScriptableObject.CreateInstance<TUserTreasureBoxList>();
      JsonUtility.FromJsonOverwrite(Json.Serialize(result), TUserTreasureBoxList);
      aEntities.Add(TUserTreasureBoxList);
    }
    // The whole stored list is replaced, not merged. Boxes missing from this reply disappear from
    // the saved data.
    TUserTreasureBoxList.s_DataList = aEntities;
    TUserTreasureBoxList.save();

    if (iCallBackFlag)
    {
      // UnlockTime and UnlockUseMoney go through Convert.ToInt32, so they may arrive as any
      // numeric or numeric-string JSON value.
      iCallBack(aJson["return_cd"].ToString(),
            aJson["SvCurrentTime"].ToString(),
            Convert.ToInt32(aJson["UnlockTime"]),
            Convert.ToInt32(aJson["UnlockUseMoney"]));
    }
  }

  /// <summary>
  /// 宝箱リストを返す
  /// </summary>
  /// <returns></returns>
  public List<TUserTreasureBoxList> getTreasureBoxList()
  {
    // Reloading first means the caller gets the saved list, even if s_DataList was changed in
    // memory since the last save.
    TUserTreasureBoxList.load();
    return TUserTreasureBoxList.s_DataList;
  }

  /// <summary>
  /// 解析済みの宝箱が存在しているかどうかを返す
  /// </summary>
  /// <returns></returns>
  public bool getTreasureReleasable()
  {
    TUserTreasureBoxList.load();
    if (TUserTreasureBoxList.s_DataList == null)
    {
      return false;
    }
    // Per the summary, state "3" marks a box whose analysis is finished. A null list counts as
    // none.
    return TUserTreasureBoxList.s_DataList.Any(x => x.unlock_state_type == "3");
  }

  /// <summary>
  /// 解析中の宝箱が存在しているかどうかを返す
  /// </summary>
  /// <returns></returns>
  public bool getTreasureWhileReleasing()
  {
    TUserTreasureBoxList.load();
    if (TUserTreasureBoxList.s_DataList == null)
    {
      return false;
    }
    // Per the summary, state "2" marks a box still being analysed.
    return TUserTreasureBoxList.s_DataList.Any(x => x.unlock_state_type == "2");
  }

  /// <summary>
  /// レアボックスの解析開始処理
  /// </summary>
  /// <param name="iUserId"></param>
  /// <param name="iLang"></param>
  /// <param name="iTreasureBoxId">宝箱ID</param>
  /// <param name="iUnlockUseMoney">解析消費コイン</param>
  /// <param name="iApiType">0:解析開始(レアボックス),1:解析短縮(レアボックス),2:解析開始(レアボックス以外)</param>
  /// <param name="iCallBack"></param>
  public IEnumerator saveAsync(int iUserId, string iLang, int iTreasureBoxId, int iUnlockUseMoney, int iApiType, UnityAction<int, int> iCallBack)
  {
    string aUrl = string.Empty;
    // Any other iApiType matches no case, and aUrl stays empty.
    switch (iApiType)
    {
      case 0: //解析開始(レアボックス)
        aUrl = TBSURL;
        break;
      case 1: //解析短縮(レアボックス)
        aUrl = TBSUURL;
        break;
      case 2: //解析開始(レアボックス以外)
        aUrl = TBSOURL;
        break;
    }

    Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
    aOpenWith.Add("user_id", iUserId); //userID
    aOpenWith.Add("lang", iLang);　//言語区分
    aOpenWith.Add("treasure_box_id", iTreasureBoxId); //宝箱id
    // unlock_money is sent only for the shorten request (type 1). Types 0 and 2 ignore
    // iUnlockUseMoney.
    if (iApiType == 1)
    {
      //解析消費は使用する場合だけ代入
      aOpenWith.Add("unlock_money", iUnlockUseMoney); //解析消費
    }

    var aIterator = POSTAsync(aUrl, aOpenWith);
    yield return aIterator;
    var aData = aIterator.Current.ToString();

    Dictionary<string, object> aJson = Json.Deserialize(aData) as Dictionary<string, object>;
    // The null check comes before the error check. A reply that is not a JSON object ends the
    // coroutine with no callback, while an error reply that does parse still reaches the callback.
    if (aJson == null)
    {
      Debug.LogError("User data not returned.");
      yield break;
    }
    if (isReturnedError(aData))
    {
      Debug.LogError("User data not returned.");
    }
    else
    {
      //ユーザ情報の保存
      if (iApiType != 0 && Convert.ToInt32(aJson["return_cd"]) == 0)
      {
        var aUserEntity = deserializeToEntity<TUserVEntity>(aJson[TUserVEntity.s_SaveKey]);
        if (aUserEntity == null)
        {
          Debug.LogError("User data not returned.");
        }
        else
        {
          new UserDataCtrl().replaceUser(aUserEntity);
        }
      }

      // S021_TreasureBox 宝箱受け取り処理でIncentiveの呼び出し
      if (iApiType == 2)
      {
        // Only type-2 replies carry the incentive item array read here. That array replaces and
        // saves TIncentiveItemVEntity.s_DataList, which getIncentiveItemList later reads.
        var entities = new List<TIncentiveItemVEntity>();
        foreach (var result in (List<object>)aJson[TIncentiveItemVEntity.s_SaveKey])
        {
          TIncentiveItemVEntity TIncentiveItemVEntity = ScriptableObject.CreateInstance<TIncentiveItemVEntity>();
          JsonUtility.FromJsonOverwrite(Json.Serialize(result), TIncentiveItemVEntity);
          entities.Add(TIncentiveItemVEntity);
        }
        TIncentiveItemVEntity.s_DataList = entities;
        TIncentiveItemVEntity.save();
      }

      //宝箱リストの保存
      var aEntities = new List<TUserTreasureBoxList>();
      // Every non-error reply, whatever its type, must contain the box array, because it is cast
      // and iterated without a check.
      foreach (var result in (List<object>)aJson[TUserTreasureBoxList.s_SaveKey])
      {
        TUserTreasureBoxList aBoxListEntity = ScriptableObject.CreateInstance<TUserTreasureBoxList>();
        JsonUtility.FromJsonOverwrite(Json.Serialize(result), aBoxListEntity);
        aEntities.Add(aBoxListEntity);
      }
      TUserTreasureBoxList.s_DataList = aEntities;
      TUserTreasureBoxList.save();
    }
    // The callback runs even after an error reply, with its return_cd.
    iCallBack(iApiType, Convert.ToInt32(aJson["return_cd"]));
  }

  /// <summary>
  /// アイテム/付与リストを返します
  /// </summary>
  /// <returns></returns>
  public List<TIncentiveItemVEntity> getIncentiveItemList()
  {
    // Reloads from storage, so the caller sees the list saved by the last type-2 saveAsync.
    TIncentiveItemVEntity.load();
    return TIncentiveItemVEntity.s_DataList;
  }


}

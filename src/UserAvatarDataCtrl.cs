/*
 * Loads, stores and queries the user's avatar collection and its related master data, and sends
 * avatar settings and taps to the server. The loaders POST a request, then replace and save each
 * returned list. The setters save the avatar list again, and the user record, only when return_cd
 * is 0. Several coroutines yield the parsed reply or result list, so a caller that steps the
 * iterator can read it from Current. The query methods sort and filter either the stored list or a
 * list the caller passes in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using VALVINOR;
using BR.MiniJSON;

public class UserAvatarDataCtrl : DataCtrl
{
  //　API系
  private static readonly string cURL = "a/gmcl"; //アバターコレクション取得API発行
  /// <summary>
  /// Each constant is used by exactly one method here, except sURL and fURL, which saveAsyc chooses
  /// between.
  /// </summary>
  private static readonly string aURL = "a/gmal"; //アバター設定情報取得API発行
  private static readonly string sURL = "a/snar"; //念じ人リスト取得API発行
  private static readonly string rURL = "a/garl"; //アバターレシピ取得API発行
  private static readonly string uURL = "a/sua"; //ユーザアバター設定API発行
  private static readonly string tURL = "a/sta"; //アバタータップAPI発行
  private static readonly string fURL = "a/suaf"; //アバターお気に入りAPI発行

  // インスタンス管理
  private static UserAvatarDataCtrl aInstance;
  /// <summary>
  /// Lazily creates one shared instance, although the public constructor still lets callers make
  /// other instances.
  /// </summary>
  public static UserAvatarDataCtrl Instance
  {
    get
    {
      if (aInstance == null)
      {
        aInstance = new UserAvatarDataCtrl();
      }
      return aInstance;
    }
  }
  // コンストラクタ
  public UserAvatarDataCtrl() { }

  // 共通コントローラー
  private static UserDataCtrl m_userDataCtrl = new UserDataCtrl();


  /*
	 * （ユーザアバター関連） 
	 */

  /// <summary>
	/// アバター一覧の取得処理.
	/// </summary>
  public IEnumerator loadCollectionAsyc()
  {
    // This request is sent with no parameters.
    var iterator = POSTAsync(cURL, null);
    yield return iterator;
    var json = Json.Deserialize(iterator.Current.ToString()) as Dictionary<string, object>;

    //アバター詳細
    var arEntities = deserializeToEntities<TUserAvatarListVEntity>((List<object>)json[TUserAvatarListVEntity.s_SaveKey]);
    // The reply must contain four arrays. Each replaces and saves its own cached list, and a
    // missing key stops the coroutine when the cast fails.
    TUserAvatarListVEntity.s_DataList = arEntities;
    TUserAvatarListVEntity.save();
    //アバター種別
    var acEntities = deserializeToEntities<MAvatarCategoryTypeVEntity>((List<object>)json[MAvatarCategoryTypeVEntity.s_SaveKey]);
    MAvatarCategoryTypeVEntity.s_DataList = acEntities;
    MAvatarCategoryTypeVEntity.save();
    //レシピ名称
    var rcEntities = deserializeToEntities<TUserRecipeCdNameVEntity>((List<object>)json[TUserRecipeCdNameVEntity.s_SaveKey]);
    TUserRecipeCdNameVEntity.s_DataList = rcEntities;
    TUserRecipeCdNameVEntity.save();
    //スキル種別
    var stEntities = deserializeToEntities<MAvatarSkillTypeVEntity>((List<object>)json[MAvatarSkillTypeVEntity.s_SaveKey]);
    MAvatarSkillTypeVEntity.s_DataList = stEntities;
    MAvatarSkillTypeVEntity.save();

    yield return 0;
  }

  /// <summary>
  /// 念じ人リスト取得
  /// </summary>
  /// <param name="iAvatarCD"></param>
  public IEnumerator loadBtnRecipeList(string iAvatarCD)
  {
    Dictionary<string, object> rOpenWith = new Dictionary<string, object>();
    rOpenWith.Add("avatar_cd", iAvatarCD);

    // POSTEntityAsync hands back an entity list as Current. That list is yielded again so the
    // caller can read it from this coroutine's Current.
    var rIterator = this.POSTEntityAsync<MAvatarRecipeListVEntity>(rURL, rOpenWith);
    yield return rIterator;
    List<MAvatarRecipeListVEntity> iterator = rIterator.Current as List<MAvatarRecipeListVEntity>;
    yield return iterator;
  }


  /// <summary>
  /// ユーザアバター設定API
  /// </summary>
  /// <param name="iAvatarCD"></param>
  public IEnumerator setUserAvatar(string iAvatarCD)
  {
    Dictionary<string, object> uOpenWith = new Dictionary<string, object>();
    uOpenWith.Add("avatar_cd", iAvatarCD);

    var uIterator = POSTAsync(uURL, uOpenWith);
    yield return uIterator;

    var deserialized = Json.Deserialize(uIterator.Current.ToString()) as Dictionary<string, object>;
    // The parsed reply is yielded before it is checked, so a caller stepping this iterator can
    // inspect it directly.
    yield return deserialized;

    // On any non-zero return_cd, neither the avatar list nor the user record is touched.
    if (Convert.ToInt32(deserialized["return_cd"]) == 0)
    {
      //ユーザ情報
      var aUserEntity = deserializeToEntity<TUserVEntity>(deserialized[TUserVEntity.s_SaveKey]);
      //アバター一覧
      var entities = deserializeToEntities<TUserAvatarListVEntity>((List<object>)deserialized[TUserAvatarListVEntity.s_SaveKey]);
      // The avatar list is saved before the user is replaced. A missing user entry still leaves
      // the new avatar list saved.
      TUserAvatarListVEntity.s_DataList = entities;
      TUserAvatarListVEntity.save();
      //ユーザ情報更新
      if (aUserEntity != null)
      {
        m_userDataCtrl.replaceUser(aUserEntity);
      }
    }
    yield return null;
  }


  /// <summary>
  /// お気に入り設定・スキル設定API
  /// </summary>
  /// <param name="iApiType"></param>
  /// <param name="iChangeValue"></param>
  /// <param name="iChangeValue1"></param>
  public IEnumerator saveAsyc(int iApiType, string iChangeValue, string iChangeValue1)
  {
    //更新次の値
    string aKey = string.Empty;

    // Type 1 sends favorite_type with the value in iChangeValue1. Type 2 leaves aKey empty, so
    // only avatar_cd is sent. Any other type sends nothing.
    switch (iApiType)
    {
      case 1:
        aKey = "favorite_type";
        yield return saveEntityAsync(fURL, aKey, iChangeValue, iChangeValue1);
        break;
      case 2:
        yield return saveEntityAsync(sURL, aKey, iChangeValue);
        break;
      default:
        break;
    }
    yield return null;
  }

  /// <summary>
	/// お気に入り設定・スキル設定保存処理.
	/// </summary>
	/// <param name="iURL"></param>
	/// <param name="iKey"></param>
	/// <param name="iChangeValue"></param>
	/// <param name="iChangeValue1"></param>
  private IEnumerator saveEntityAsync(string iURL, string iKey, string iChangeValue, string iChangeValue1 = "")
  {
    Dictionary<string, object> iOpenWith = new Dictionary<string, object>();
    iOpenWith.Add("avatar_cd", iChangeValue);
    // An empty key means the second value is left out of the request entirely.
    if (iKey != string.Empty) iOpenWith.Add(iKey, iChangeValue1);

    //スキル更新API呼出
    var aIterator = POSTAsync(iURL, iOpenWith);
    yield return aIterator;

    var aJson = Json.Deserialize(aIterator.Current.ToString()) as Dictionary<string, object>;
    // The reply is yielded before it is used, so the caller can read it through Current.
    yield return aJson;

    // Only return_cd 0 replaces and saves the avatar list. Otherwise a warning is logged and the
    // cached list is kept.
    if (Convert.ToInt32(aJson["return_cd"]) == 0)
    {
      var entities = deserializeToEntities<TUserAvatarListVEntity>((List<object>)aJson[TUserAvatarListVEntity.s_SaveKey]);
      TUserAvatarListVEntity.s_DataList = entities;
      TUserAvatarListVEntity.save();
    }
    else
    {
      Debug.LogWarning("Not AvatarData");
      //アバター情報更新不可
    }
    yield return 0;
  }


  /// <summary>
	/// アバタータップAPI発行.
	/// </summary>
  /// <param name="iAvatarCD"></param>
  /// <param name="iCount"></param>
  /// <param name="iTapPoint"></param>
  /// <returns></returns>
	public IEnumerator setTapAvatar(string iAvatarCD, int iCount, string iTapPoint)
  {
    Dictionary<string, object> tOpenWith = new Dictionary<string, object>();
    tOpenWith.Add("avatar_cd", iAvatarCD);
    tOpenWith.Add("tap_count", iCount);
    tOpenWith.Add("tap_point", iTapPoint);

    var tIterator = POSTAsync(tURL, tOpenWith);
    yield return tIterator;
    var deserialized = Json.Deserialize(tIterator.Current.ToString()) as Dictionary<string, object>;
    // The tap reply is exposed through Current, and no local data is changed on any result.
    yield return deserialized;

    if (Convert.ToInt32(deserialized["return_cd"]) == 0)
    {
      Debug.Log("通信完了");
    }
    yield return 0;
  }


  /// <summary>
  /// アバター一覧の取得処理(コレクション一覧用)
  /// </summary>
  /// <param name="iUserId"></param>
  /// <returns></returns>
  public IEnumerator loadAsyc(int iUserId)
  {
    string data = string.Empty;
    var aOpenWith = new Dictionary<string, object>();
    aOpenWith.Add("user_id", iUserId);
    // The language is always sent as "Japanese", whatever the user's setting.
    aOpenWith.Add("lang", "Japanese");

    var aIterator = POSTAsync(aURL, aOpenWith);
    yield return aIterator;
    data = aIterator.Current.ToString();

    var json = Json.Deserialize(data) as Dictionary<string, object>;
    var entities = new List<TUserAvatarListVEntity>();
    // Builds the entities with the same re-serialize-and-overwrite step as the collection loader.
    // The list is then replaced and saved in full.
    foreach (var result in (List<object>)json[TUserAvatarListVEntity.s_SaveKey])
    {
      var avater = ScriptableObject.CreateInstance<TUserAvatarListVEntity>();
      JsonUtility.FromJsonOverwrite(Json.Serialize(result), avater);
      entities.Add(avater);

    }
    TUserAvatarListVEntity.s_DataList = entities;
    TUserAvatarListVEntity.save();
  }


  /// <summary>
  /// アバター管理リストを返す
  /// </summary>
  /// <returns></returns>
  public List<TUserAvatarListVEntity> getMyCollectionList()
  {
    TUserAvatarListVEntity.load();
    // Sorts into a new list, but the entities in it are the same objects held in s_DataList.
    return TUserAvatarListVEntity.s_DataList
           .OrderBy(arg => arg.avatar_no).ToList();
  }

  /// <summary>
  /// デフォルトアバターを追加したアバターリストを返す
  /// </summary>
  /// <returns></returns>
  public List<TUserAvatarListVEntity> getMyCollectionsList()
  {
    var myCollection = getMyCollectionList();
    for (int i = 0; i < myCollection.Count; i++)
    {
      if (myCollection[i].recipe_cd == "RCP000")
      {
        // This changes the shared cached entities in memory without saving them. Every RCP000
        // avatar then counts as unlocked to later readers of the cache.
        myCollection[i].lock_state_flg = "1";
      }
    }
    return myCollection.OrderBy(arg => arg.avatar_no).ToList();
  }

  /// <summary>
  /// アバター管理リストを返す
  /// </summary>
  /// <returns></returns>
  public List<TUserAvatarListVEntity> getMyCollectionDetailList()
  {
    var myCollection = getMyCollectionsList();
    // Keeps only avatars the user owns (avatar_num above 0) that are flagged unlocked. RCP000
    // avatars pass the flag test through getMyCollectionsList, but they still need a positive
    // count.
    return myCollection.Where(arg => arg.avatar_num > 0
                                    && arg.lock_state_flg == "1")
                                .OrderBy(arg => arg.avatar_no).ToList();
  }


  /// <summary>
  /// スキルリストを返す
  /// </summary>
  /// <returns></returns>
  public List<MAvatarSkillTypeVEntity> getSkill()
  {
    MAvatarSkillTypeVEntity.load();
    return MAvatarSkillTypeVEntity.s_DataList;
  }


  /// <summary>
  /// スキル名称を返す
  /// </summary>
  /// <returns></returns>
  public string getSkillName(string iSkillType)
  {
    MAvatarSkillTypeVEntity.load();
    // iSkillType must exist in the master list. FirstOrDefault yields null when nothing matches,
    // and reading skill_name from null throws.
    return MAvatarSkillTypeVEntity.s_DataList
           .Where(arg => arg.skill_type == iSkillType).FirstOrDefault().skill_name;
  }

  /// <summary>
  /// LINQ OrderBy is stable, so sorting by avatar_no and then by skill_type gives skill_type as the
  /// main key, with avatar_no order kept within each skill type.
  /// </summary>
  public List<TUserAvatarListVEntity> getSkillList(List<TUserAvatarListVEntity> iDataList)
  {
    /*アバターコレクションのリストを返す
    （アバター一覧にスキル番号で昇順に並び変えを行ったもの）*/
    return iDataList.OrderBy(arg => arg.avatar_no)
                    .OrderBy(arg => arg.skill_type).ToList();
  }


  /// <summary>
  /// レシピ種別名称を返す
  /// </summary>
  /// <returns></returns>
  public string getRecipeTypeName(string iCatecoryID)
  {
    MAvatarCategoryTypeVEntity.load();
    // SingleOrDefault throws when two categories share the ID, and a missing ID throws when the
    // name is read. The ID must therefore appear exactly once.
    return MAvatarCategoryTypeVEntity.s_DataList
           .Where(arg => arg.avatar_category_type == iCatecoryID).SingleOrDefault().avatar_category_name;
  }

  /// <summary>
  /// アバターコレクションに並べ替えしたアバターリストを返す
  /// </summary>
  /// <param name="iDataList"></param>
  /// <returns></returns>
  public List<TUserAvatarListVEntity> getRecipeTypeList(List<TUserAvatarListVEntity> iDataList)
  {
    // As in getSkillList, this stable second sort groups by category while keeping avatar_no order
    // inside each group.
    return iDataList.OrderBy(arg => arg.avatar_no)
                    .OrderBy(arg => arg.avatar_category_type).ToList();
  }

  /// <summary>
  /// 指定したイベント種別のアバターコレクションのリストを返す
  /// </summary>
  /// <param name="iDataList"></param>
  /// <param name="iEventFlg"></param>
  /// <returns></returns>
  public List<TUserAvatarListVEntity> getEventList(List<TUserAvatarListVEntity> iDataList, string iEventFlg)
  {
    // Matches by exact string, so only avatars whose event type equals iEventFlg are kept, ordered
    // by avatar_no.
    return iDataList.Where(arg => arg.avatar_event_type == iEventFlg)
                    .OrderBy(arg => arg.avatar_no).ToList();
  }

  /// <summary>
  /// アバター名から該当のアバターIDを返す
  /// </summary>
  /// <param name="iUADataList"></param>
  /// <param name="iAvatarName"></param>
  /// <returns></returns>
  public int getAvatarDetailID(List<TUserAvatarListVEntity> iUADataList, string iAvatarName)
  {
    // With duplicate names, the first in list order wins. The name must be present, because a
    // missing one throws when id is read.
    return iUADataList.Where(arg => arg.avatar_name == iAvatarName).FirstOrDefault().id;
  }

  /// <summary>
  /// 該当のアバターを返す
  /// </summary>
  /// <param name="iUADataList"></param>
  /// <param name="iAvatarID"></param>
  /// <returns></returns>
  public TUserAvatarListVEntity getAvatarDetail(List<TUserAvatarListVEntity> iUADataList, int iAvatarID)
  {
    // Returns null when no avatar has that ID.
    return iUADataList.Where(arg => arg.id == iAvatarID).FirstOrDefault();
  }

  /// <summary>
  /// 現在選択中のアバターを返す
  /// </summary>
  /// <returns></returns>
  public TUserAvatarListVEntity getSelectAvatar(List<TUserAvatarListVEntity> iUADataList)
  {
    // The "1" flag marks the selected avatar. If several are flagged, the first in list order is
    // returned, and if none are, null.
    return iUADataList.Where(arg => arg.my_avater_flg == "1").FirstOrDefault();
  }



  /// <summary>
  /// 保存済みのアバターリストを返す
  /// </summary>
  /// <returns></returns>
  public List<TUserAvatarListVEntity> getMyAvatar()
  {
    TUserAvatarListVEntity.load();
    return TUserAvatarListVEntity.s_DataList;
  }

  /// <summary>
  /// アバター画像（アイコン）のプレフィックスを取得する
  /// </summary>
  /// <param name="iAvatarCd"></param>
  /// <returns></returns>
  public string getAvatarImageName(string iAvatarCd)
  {
    // Inserts "_IMG_" after the third character, so "ABC123" becomes "ABC_IMG_123". A code shorter
    // than three characters throws ArgumentOutOfRangeException.
    return iAvatarCd.Insert(3, "_IMG_");
  }
}

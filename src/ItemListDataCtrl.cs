/*
 * Fetches the user's owned boosts, ingredients and items, and sends ingredient sales and storage
 * box expansions. loadAsyc picks an endpoint and JSON key from a type number, then rebuilds and
 * saves the matching static list. For ingredients it also passes the IngredientsToCoin,
 * ExtBoxUpNum and ExtBoxMoney values to a callback. saveAsyc posts a sale or an expansion,
 * refreshes the stored user on return code 0 and the ingredient list after a sale, then reports
 * the return code and figures. The getters reload the cached lists and return them.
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
/// API15.ブースト・素材・アイテム所持一覧API
/// API31.素材売却・拡張ボックス拡張API
/// </summary>
public class ItemListDataCtrl : DataCtrl
{
    #region 変数（定数）
    // ブーストアイテム一覧
    private static readonly string BURL = "it/guibl";
    // アイテム
    private static readonly string TURL = "it/guil";
    // ブースト・素材・アイテム所持
    private static readonly string IURL = "it/guinl";
    // 素材売却・拡張ボックス拡張
    private static readonly string SURL = "it/ssi";
    // アイテム売却・拡張ボックス拡張
    private static readonly string SAURL = "it/salb";
    #endregion

    #region 変数

    /// <summary>
    /// シングルトンのインスタンスの参照を持つ
    /// </summary>
    private static ItemListDataCtrl sInstance;

    #endregion

    #region Constructor

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private ItemListDataCtrl()
    {

    }

    #endregion

    #region Functions
    /// <summary>
    /// Created on the first read and reused; the private constructor makes this the only way to get
    /// one.
    /// </summary>
    public static ItemListDataCtrl Instance
    {
        get
        {

            if (sInstance == null)
            {
                sInstance = new ItemListDataCtrl();
            }

            return sInstance;
        }
    }

    #region ブースト・素材・アイテム所持一覧

    /// <summary>
    /// ブースト・素材・アイテム所持一覧
    /// </summary>
    /// <param name="iUserId"></param>
    /// <param name="iApiType"></param>
    /// <param name="iCallback"></param>
    /// <returns></returns>
    public IEnumerator loadAsyc<T>(int iUserId, int iApiType,  UnityAction<int, int,int> iCallback)
        where T : BaseVEntity<T>, ISaveLoad
    {

        //
        // Step1. JSONフォーマットでリクエストを発行する
        //
        string aData = string.Empty;

        // Type 0 maps to BURL, 1 to IURL and 2 to TURL; any other value leaves the URL empty.
        string iURL = string.Empty;
        switch (iApiType)
        {
            // ブースト一覧
            case 0:
                iURL = BURL;
                break;
            // 素材
            case 1:
                iURL = IURL;
                break;
            // アイテム
            case 2:
                iURL = TURL;
                break;
        }

        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang","Japanese");

        IEnumerator aIterator = POSTAsync(iURL, aOpenWith);

        //
        // Step2. DB等からエンティティのデータを取得する
        //
        yield return aIterator;

        aData = aIterator.Current.ToString();

        // An error reply logs and ends here, which leaves the cached list as it was and skips the
        // callback.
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

        // The key is picked by iApiType, not by T, so a caller passing type 1 must also pass
        // TUserIngredientsVEntity as T.
        switch (iApiType)
        {
            // ブースト一覧
            case 0:
                foreach (object aEntity in (List<object>)aJson[TUserItemBoostVEntity.s_SaveKey])
                {
                    T tempEntity = ScriptableObject.CreateInstance<T>();

                    JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                    aEntities.Add(tempEntity);
                }
                break;
            // 素材
            case 1:
                foreach (object aEntity in (List<object>)aJson[TUserIngredientsVEntity.s_SaveKey])
                {
                    T tempEntity = ScriptableObject.CreateInstance<T>();

                    JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                    aEntities.Add(tempEntity);
                }
                break;
            // アイテム
            case 2:
                foreach (object aEntity in (List<object>)aJson[TUserItemVEntity.s_SaveKey])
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
        // Only the ingredient reply is read for the three extra figures, and only after its list
        // is stored; types 0 and 2 never call back.
        if (iApiType == 1)
        {
            iCallback((Convert.ToInt32(aJson["IngredientsToCoin"])),
                      (Convert.ToInt32(aJson["ExtBoxUpNum"])),
                      (Convert.ToInt32(aJson["ExtBoxMoney"]))
                      );
        }
    }

    /// <summary>
    /// Returned as load() leaves it, without a null check.
    /// </summary>
    public List<TUserItemBoostVEntity> getBoostItemList()
    {
        TUserItemBoostVEntity.load();
        return TUserItemBoostVEntity.s_DataList;
    }

    public List<TUserIngredientsVEntity> getIngredientsList()
    {
        TUserIngredientsVEntity.load();
        return TUserIngredientsVEntity.s_DataList;
    }

    public int getIngredientsTotalNumber()
    {
        TUserIngredientsVEntity.load();
        // Adds up ingredient_num over all entries, so entries of 3 and 5 give 8; gives 0 when no
        // list is loaded.
        return TUserIngredientsVEntity.s_DataList == null ? 0 : TUserIngredientsVEntity.s_DataList.Select(arg => arg.ingredient_num).Sum();
    }

    public List<TUserItemVEntity> getItemList()
    {
        TUserItemVEntity.load();

        return TUserItemVEntity.s_DataList;
    }
    #endregion

    /// <summary>
    /// アイテム・素材売却・拡張ボックス拡張
    /// </summary>
    public IEnumerator saveAsyc(int iUserId, bool iSellOrExpansion,string iItemCd, int iNum, UnityAction<int, int,int,int> iCallback)
    {
        //
        // Step1. JSONフォーマットでリクエストを発行する
        //
        string aData = string.Empty;
        // True selects the sale endpoint and adds ingredient_cd and sell_num; false selects the
        // expansion endpoint, which gets only user_id and lang.
        string iURL=string.Empty;

        if (iSellOrExpansion)
        {
            iURL = SURL;
        }
        else
        {
            iURL = SAURL;
        }

        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", "Japanese");

        if (iSellOrExpansion)
        {
            aOpenWith.Add("ingredient_cd", iItemCd);
            aOpenWith.Add("sell_num", iNum);
        }

        IEnumerator aIterator = POSTAsync(iURL, aOpenWith);


        //
        // Step2. DB等からエンティティのデータを取得する
        //
        yield return aIterator;

        aData = aIterator.Current.ToString();

        // Parsed before the error check because an error reply may still hold the expansion
        // figures used below.
        Dictionary<string, object> aJson
            = (Dictionary<string, object>)Json.Deserialize(aData);

        // On an error reply the stored user and ingredient list stay unchanged. A sale always
        // stops here, while an expansion goes on only if the reply has ExtBoxUpNum.
        if (isReturnedError(aData))
        {
            Debug.LogError("User data not returned.");
            // A refused expansion (1 too few coins, 2 at the maximum) still goes to the callback, which shows it.
            if (iSellOrExpansion || aJson == null || !aJson.ContainsKey("ExtBoxUpNum")) yield break;
        }
        else
        {
            // ユーザーデータは必ず返る
            if (Convert.ToInt32(aJson["return_cd"]) == 0)
            {
                // Only return code 0 reads a user record; a nonzero code without the error flag
                // still goes on to the list update and the callback.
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
            // 素材売却
            if (iSellOrExpansion)
            {
                List<TUserIngredientsVEntity> aRes = new List<TUserIngredientsVEntity>();

                // A sale rebuilds the whole list even when return_cd is nonzero, as long as the
                // reply was not flagged as an error.
                foreach (object aEntity in (List<object>)aJson[TUserIngredientsVEntity.s_SaveKey])
                {
                    TUserIngredientsVEntity tempEntity = ScriptableObject.CreateInstance<TUserIngredientsVEntity>();

                    JsonUtility.FromJsonOverwrite(Json.Serialize(aEntity), tempEntity);

                    aRes.Add(tempEntity);
                }

                TUserIngredientsVEntity.s_DataList = aRes;
                //素材は毎回返してくるため、
                //ダウンロードしたものを毎回上書きしていくような形
                TUserIngredientsVEntity.save();
            }

        }

        // Both branches pass four values in the same order, and for an expansion the second is
        // always 0. For example, an expansion refused with code 2 that still carries the box
        // figures calls back with (2, 0, ExtBoxUpNum, ExtBoxMoney).
        if (iSellOrExpansion)
        {
            iCallback((Convert.ToInt32(aJson["return_cd"])),
                      (Convert.ToInt32(aJson["IngredientsToCoin"])),
                      (Convert.ToInt32(aJson["ExtBoxUpNum"])),
                      (Convert.ToInt32(aJson["ExtBoxMoney"]))
                      );
        }
        else
        {
            // IngredientsToCoinは返却されない
            iCallback((Convert.ToInt32(aJson["return_cd"])),
                       0,
                      (Convert.ToInt32(aJson["ExtBoxUpNum"])),
                      (Convert.ToInt32(aJson["ExtBoxMoney"]))
                      );
        }
    }

    #endregion
}

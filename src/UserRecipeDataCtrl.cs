/*
 * Fetches recipe data from the server, keeps it in static entity lists and answers queries over
 * those lists. loadRecipeAsyc posts to the recipe endpoint and overwrites and saves five entity
 * lists in one pass. The getters then reload a list with load() and filter or sort it, most of
 * them through getRecipeList, which keeps only possessed recipes. setExecCooking posts a cooking
 * request and, on success, swaps in the returned user. The coroutines hand results back by
 * callback or as their last yielded value.
 */
using BR.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class UserRecipeDataCtrl : DataCtrl
{
	private static readonly string rURL = "c/grl";		//レシピ一覧取得

	private static readonly string aURL = "c/gial";		//必要食材一覧取得

	private static readonly string sURL = "c/sec";		//調理実行

	/// <summary>
	/// Created lazily on first Instance access; the constructor is public, so other instances can
	/// also be made.
	/// </summary>
	private static UserRecipeDataCtrl rInstance;
	private static UserDataCtrl m_userDataCtrl = new UserDataCtrl();
	public UserRecipeDataCtrl() { }
	/// インスタンス
	public static UserRecipeDataCtrl Instance
	{
		get
		{
			if (rInstance == null)
			{
				rInstance = new UserRecipeDataCtrl();
			}
			return rInstance;
		}
	}
	/// レシピ一覧取得
	public IEnumerator loadRecipeAsyc(UnityAction<string, string, string> iCallback)
	{
		var aIterator = POSTAsync(rURL);
		yield return aIterator;
		// The response text is treated as a JSON object, and each key read below must be present
		// or the indexer throws.
		var aJson = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());

		/* レシピ */
		List<TUserRecipeVEntity> reEntities = deserializeToEntities<TUserRecipeVEntity>((List<object>)aJson[TUserRecipeVEntity.s_SaveKey]);
		TUserRecipeVEntity.s_DataList = reEntities;
		TUserRecipeVEntity.save();

		/* レシピ食材 */
		List<TUserRecipeIngredientsVEntity> reisEntities = deserializeToEntities<TUserRecipeIngredientsVEntity>((List<object>)aJson[TUserRecipeIngredientsVEntity.s_SaveKey]);
		TUserRecipeIngredientsVEntity.s_DataList = reisEntities;
		TUserRecipeIngredientsVEntity.save();

		/* エリアマスタ */
		List<MAreaIdNameVEntity> areaTypeEntities = deserializeToEntities<MAreaIdNameVEntity>((List<object>)aJson[MAreaIdNameVEntity.s_SaveKey]);
		MAreaIdNameVEntity.s_DataList = areaTypeEntities;
		MAreaIdNameVEntity.save();

		/* レシピ種別マスタ */
		List<MRecipeTypeVEntity> recipeTypeEntities = deserializeToEntities<MRecipeTypeVEntity>((List<object>)aJson[MRecipeTypeVEntity.s_SaveKey]);
		MRecipeTypeVEntity.s_DataList = recipeTypeEntities;
		MRecipeTypeVEntity.save();

		/* オーダーチケット */
		List<TUserItemVEntity> ticketEntities = deserializeToEntities<TUserItemVEntity>((List<object>)aJson[TUserItemVEntity.s_SaveKey]);
		TUserItemVEntity.s_DataList = ticketEntities;
		TUserItemVEntity.save();

		// The three values arrive as strings, and the caller gets them only after all five lists
		// are saved.
		iCallback(aJson["CookRequestChef"].ToString(), aJson["CookRequestTopChef"].ToString(), aJson["MoneyToIngredients"].ToString());
		yield return 0;
	}

	/// 必要食材一覧取得
	public IEnumerator getIngredientsAreaList(string iRecipeCD)
	{
		var aOpenWith = new Dictionary<string, object>
		{
			{"recipe_cd", iRecipeCD},
		};
		var aIterator = POSTEntityAsync<MIngredientsAreaVEntity>(aURL, aOpenWith);
		yield return aIterator;
		// Callers read the list as Current after this second step; as gives null if the result is
		// not that list type.
		yield return aIterator.Current as List<MIngredientsAreaVEntity>;
	}

	/// 調理実行
	public IEnumerator setExecCooking(string iRecipeCD, string iCookingType, string iLackType, UnityAction<TCookingIncentiveVEntity, string, string> iCallBack)
	{
		var aOpenWith = new Dictionary<string, object>
		{
			{"recipe_cd", iRecipeCD},
			{"cooking_type", iCookingType},
			{"lack_type", iLackType},
		};
		var sIterator = POSTAsync(sURL, aOpenWith);
		yield return sIterator;

		var deserialized = (Dictionary<string, object>)Json.Deserialize(sIterator.Current.ToString());
		// Exposes the raw dictionary as Current to the caller before any callback runs.
		yield return deserialized;

		// Read before return_cd is checked, so every response needs both keys.
		var aIncentiveType = deserialized["CookingIncentiveType"].ToString();
		var aNewFlg = deserialized["NewFlg"].ToString();

		// Only a zero return_cd that comes with a user record updates the stored user and calls
		// back; any other case ends without a callback.
		if (Convert.ToInt32(deserialized["return_cd"]) == 0)
		{
			var user = deserializeToEntity<TUserVEntity>(deserialized[TUserVEntity.s_SaveKey]);
			var incentive = deserializeToEntity<TCookingIncentiveVEntity>(deserialized[TCookingIncentiveVEntity.s_SaveKey]);
			if (user == null)
			{
				Debug.LogError("User data not returned.");
			}
			else
			{
				m_userDataCtrl.replaceUser(user);
				iCallBack(incentive, aIncentiveType, aNewFlg);
			}
		}
	}

	/// レシピ数
	public int getRecipeNum()
	{
		TUserRecipeVEntity.load();
		return TUserRecipeVEntity.s_DataList.Count;
	}

	/// オーダーチケット一覧取得
	public List<TUserItemVEntity> getTicketList()
	{
		TUserItemVEntity.load();
		return TUserItemVEntity.s_DataList;
	}

	/// レシピ一覧取得
	public List<TUserRecipeVEntity> getRecipeList()
	{
		TUserRecipeVEntity.load();
		var aDataList = TUserRecipeVEntity.s_DataList
				.Where(arg => arg.possess_flg == "1")
				.OrderBy(arg => arg.recipe_cd)
				.ToList();
		return aDataList;
	}

	/// レシピ詳細
	public TUserRecipeVEntity getRecipe(string iRecipeCD)
	{
		var aRecipeTypeList = getRecipeList();
		var entity = aRecipeTypeList
				.Where(arg => arg.recipe_cd == iRecipeCD)
				.SingleOrDefault();
		return entity;
	}

	/// レシピ食材一覧取得
	public List<TUserRecipeIngredientsVEntity> getRecipeIngredientsList(string iRecipeCD)
	{
		// Unlike the other getters, this loads from storage only when no list is in memory, so it
		// uses whatever loadRecipeAsyc last set.
		if (TUserRecipeIngredientsVEntity.s_DataList == null)
		{
			TUserRecipeIngredientsVEntity.load();
		}
		var aDataList = TUserRecipeIngredientsVEntity.s_DataList
				.Where(arg => arg.recipe_cd == iRecipeCD)
				.ToList();
		return aDataList;
	}

	/// エリア名
	public String getAreaName(int iAreaCD)
	{
		MAreaIdNameVEntity.load();
		var entity = MAreaIdNameVEntity.s_DataList
				.Where(arg => arg.area_id == iAreaCD)
				.SingleOrDefault();
		return entity.area_name;
	}

	/// エリア別レシピ一覧取得
	public List<TUserRecipeVEntity> getRecipeAreaList()
	{
		// LINQ OrderBy is stable and the last OrderBy sets the main key, so this sorts by
		// area_id with recipe_cd deciding only ties.
		var aRecipeTypeList = getRecipeList()
				.OrderBy(arg => arg.recipe_cd)
				.OrderBy(arg => arg.area_id)
				.ToList();
		return aRecipeTypeList;
	}

	/// レシピ種別名
	public String getRecipeTypeName(string iCatecoryType)
	{
		MRecipeTypeVEntity.load();
		var entity = MRecipeTypeVEntity.s_DataList
				.Where(arg => arg.recipe_type == iCatecoryType)
				.SingleOrDefault();
		return entity.recipe_name;
	}

	/// 種別別レシピ一覧取得
	public List<TUserRecipeVEntity> getRecipeTypeList()
	{
		// Sorted by recipe_type, with recipe_no ordering recipes of the same type.
		var aRecipeTypeList = getRecipeList()
				.OrderBy(arg => arg.recipe_no)
				.OrderBy(arg => arg.recipe_type)
				.ToList();
		return aRecipeTypeList;
	}

	/// 作った回数別レシピ一覧取得
	public List<TUserRecipeVEntity> getCookNumList()
	{
		// Most-cooked first, with equal coock_num values falling back to ascending recipe_no. For
		// example, counts 5, 5, 2 with numbers 9, 3, 1 come out as 3, 9, 1.
		var aRecipeTypeList = getRecipeList()
				.OrderBy(arg => arg.recipe_no)
				.OrderByDescending(arg => arg.coock_num)
				.ToList();
		return aRecipeTypeList;
	}


	/// 種類別レシピ一覧取得
	public List<TUserRecipeVEntity> getCookTypeList()
	{
		var aRecipeTypeList = getRecipeList();
		// List.Sort is not stable, so recipes sharing a recipe_type lose the recipe_cd order from
		// getRecipeList.
		aRecipeTypeList.Sort((a1, a2) => String.Compare(a1.recipe_type, a2.recipe_type));
		return aRecipeTypeList;
	}

	/// 必要な食材の状態
	public List<MIngredientsAreaVEntity> CookList()
	{
		MIngredientsAreaVEntity.load();
		// The second OrderBy is the main key: rows sort by ingredient_cd, and area_id orders only
		// rows with the same ingredient.
		var aDataLtist = MIngredientsAreaVEntity.s_DataList
				.OrderBy(arg => arg.area_id)
				.OrderBy(arg => arg.ingredient_cd)
				.ToList();
		return aDataLtist;
	}

}

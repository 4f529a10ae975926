using UnityEngine;

/// <summary>
/// 料理CDに紐づいた必要食材の一覧取得
/// </summary>
[System.Serializable]
public class TUserRecipeIngredientsVEntity : BaseVEntity<TUserRecipeIngredientsVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> 料理CD </summary>
	public string              recipe_cd;

	/// <summary> 食材CD </summary>
	public string              ingredient_cd;

	/// <summary> 食材名 </summary>
	public string              ingredient_name;

	/// <summary> 食材説明文 </summary>
	public string              ingredient_description;

	/// <summary> 必要食材個数 </summary>
	public int                 ingredient_num;

	/// <summary> 食材所持数 </summary>
	public int                 possess_num;

	/// <summary> 食材不足フラグ/0または1 </summary>
	public string              lack_flg;

    /// <summary>
    /// Routes the interface call to the inherited load. lack_flg is stored as a string and is not
    /// recomputed from ingredient_num and possess_num.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }
    /// <summary>
    /// Forwards to the inherited save. If possess_num changes, lack_flg has to be updated by the
    /// caller, because nothing here derives it.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

using UnityEngine;

/// <summary>
/// ユーザー所持食材
/// </summary>
[System.Serializable]
public class TUserIngredientsVEntity : BaseVEntity<TUserIngredientsVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad {
	/// <summary> ユーザーID </summary>
	public int						user_id;

	/// <summary> 食材コード </summary>
	public string 					ingredient_cd;

	/// <summary> 食材名 </summary>
	public string 					ingredient_name;

	/// <summary> 食材説明 </summary>
	public string 					ingredient_description;

	/// <summary> 食材所持数 </summary>
	public int		 					ingredient_num;

    /// <summary>
    /// The this. prefix does not reach the explicit member, so the call binds to the inherited load
    /// for this instance.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. ingredient_num is stored as given, with no bounds enforced
    /// in this class.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.save(iSaveData);
    }
}

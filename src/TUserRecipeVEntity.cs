using UnityEngine;

/// <summary>
/// ユーザーの料理一覧取得
/// </summary>
[System.Serializable]
public class TUserRecipeVEntity : BaseVEntity<TUserRecipeVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> 料理CD </summary>
	public string              recipe_cd;

	/// <summary> 料理番号 </summary>
	public string              recipe_no;

	/// <summary> 料理名 </summary>
	public string              recipe_name;

	/// <summary> 料理説明 </summary>
	public string              recipe_description;

	/// <summary> 料理種別 </summary>
	public string              recipe_type;

	/// <summary> 対象アバターCD </summary>
	public string              avatar_cd;

	/// <summary> エリアID </summary>
	public int                 area_id;

	/// <summary> エリア名 </summary>
	public string              area_name;

	/// <summary> 料理所持フラグ/0 or 1 </summary>
	public string              possess_flg;

	/// <summary> 料理開拓回数 </summary>
	public int                 coock_num;

    /// <summary>
    /// Routes the interface call to the inherited load. possess_flg is a string flag and coock_num
    /// is an int count.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. area_id and area_name are both kept on each recipe, so they
    /// can drift apart from the area records.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.save(iSaveData);
    }
}

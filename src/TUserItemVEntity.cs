using UnityEngine;

/// <summary>
/// ユーザーの所持アニメアイテム
/// </summary>
[System.Serializable]
public class TUserItemVEntity : BaseVEntity<TUserItemVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad {
	/// <summary> ユーザーID </summary>
	public int						user_id;

	/// <summary> アイテムCD </summary>
	public string					item_cd;

	/// <summary> アイテム名 </summary>
	public string					item_name;

	/// <summary> アイテム説明文 </summary>
	public string					item_description;

	/// <summary> 所持アイテム個数 </summary>
	public int						item_num;

	/// <summary> アイテムID </summary>
	public int						item_id;

	/// <summary> アイテム種別 </summary>
	public int						item_type;

	/// <summary> アイテムimgパス </summary>
	public string					item_img;

	/// <summary> アイテム獲得総数 </summary>
	public int						acquired_num;

    /// <summary>
    /// Routes the interface call to the inherited load. item_num is the count held now, and
    /// acquired_num is the total ever acquired.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. item_num and acquired_num are written independently, so no
    /// relation between them is enforced.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.save(iSaveData);
    }
}

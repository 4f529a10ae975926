using UnityEngine;

/// <summary>
/// ログインボーナス取得
/// </summary>
[System.Serializable]
public class TUserLoginBonusVEntity : BaseVEntity<TUserLoginBonusVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> ログインボーナスID </summary>
	public int						login_bonus_id;
	
	/// <summary> ログインボーナスindex </summary>
	public int						login_bonus_idx;
	
	/// <summary> ログインボーナスsort </summary>
	public int						login_bonus_sort;
	
	/// <summary> インセンティブ種別 </summary>
	public string					incentive_type;

	/// <summary> ラベル名/見出しに使う </summary>
	public string					incentive_label;

	/// <summary> インセンティブコード </summary>
	public string					incentive_cd;

	/// <summary> インセンティブ名 </summary>
	public string					incentive_name;

	/// <summary> インセンティブ個数 </summary>
	public int						incentive_num;

	/// <summary> 受取済フラグ </summary>
	public string					receipt_flg;

    /// <summary>
    /// Routes the interface call to the inherited load. login_bonus_idx and login_bonus_sort are
    /// separate ints, so display order does not have to follow the index.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. receipt_flg is a string flag, not a bool, so whatever text
    /// it holds is kept as is.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

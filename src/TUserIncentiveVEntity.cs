using UnityEngine;

/// <summary>
/// ①インセンティブ交換券 ②×の券
/// </summary>
[System.Serializable]
public class TUserIncentiveVEntity : BaseVEntity<TUserIncentiveVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad {

	/// <summary> インセンティブコード </summary>
	public string	 incentive_cd;

	/// <summary> インセンティブ名 </summary>
	public string	 incentive_name;

	/// <summary> 所持個数 </summary>
	public int	 incentive_num;

	/// <summary> 説明文 </summary>
	public string	 incentive_description;

    /// <summary>
    /// Routes the interface call to the inherited load. incentive_num is an int count of items
    /// held.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. No range check on incentive_num happens here.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

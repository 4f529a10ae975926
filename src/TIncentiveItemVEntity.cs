using UnityEngine;

/// <summary>
/// Csvマスタ　インセンティブアイテムm_incentive_item
/// </summary>
[System.Serializable]
public class TIncentiveItemVEntity : BaseVEntity<TIncentiveItemVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> エリアID </summary>
	public int							area_id;

	/// <summary> お宝CD </summary>
	public string						treasure_cd;

	/// <summary> インセンティブ種別 </summary>
	public string						incentive_type;

	/// <summary> インセンティブアイテムCD </summary>
	public string						incentive_item_cd;

	/// <summary> インセンティブアイテム名 </summary>
	public string						incentive_item_name;

	/// <summary> インセンティブアイテム説明文 </summary>
	public string						incentive_item_description;

	/// <summary> インセンティブ個数 </summary>
	public int							incentive_num;

    /// <summary>
    /// Explicit interface members cannot be called by simple name, so this call binds to the
    /// inherited load that takes SaveData, not back to itself.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save so that a caller holding only ISaveLoad reaches the same path
    /// that writes these incentive item fields.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

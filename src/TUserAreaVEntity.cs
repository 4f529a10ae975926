using UnityEngine;

/// <summary>
/// ユーザーエリア情報取得
/// </summary>
[System.Serializable]
public class TUserAreaVEntity : BaseVEntity<TUserAreaVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> ユーザーID </summary>
	public int						user_id;

	/// <summary> エリアID </summary>
	public int						area_id;

	/// <summary> エリア名 </summary>
	public string					area_name;

	/// <summary> エリア解放イメージ </summary>
	public string					area_lock_img;

	/// <summary> エリアマーク座標X </summary>
	public float					area_mark_x;

	/// <summary> エリアマーク座標Y </summary>
	public float					area_mark_y;

	/// <summary> エリア解放状態 </summary>
	public string					area_lock_state;

    /// <summary>
    /// Hands the interface call to the inherited load on this instance. Using this. changes
    /// nothing, because the explicit member is not visible by name.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. The area mark coordinates are float fields and go through
    /// the same path as the string fields.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.save(iSaveData);
    }
}

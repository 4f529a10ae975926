using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

/// <summary>
/// Field names must match the JSON keys. move_speed is read as a float and the other numbers as
/// ints.
/// </summary>
public class MEnemyVEntity : BaseVEntity<MEnemyVEntity>, ISaveLoad
{
	/// <summary> 敵No </summary>
	public int enemy_id;
	/// <summary> 敵CD </summary>
	public string enemy_cd;
	/// <summary> 敵名 </summary>
	public string enemy_name;
	/// <summary> 説明文 </summary>
	public string enemy_description;
	/// <summary> ダメージ値 </summary>
	public int damage_num;
	/// <summary> 移動タイプ </summary>
	public string move_type;
	/// <summary> 移動速度 </summary>
	public float move_speed;


    #region implemented methods

    /// <summary>
    /// Forwards to the inherited load for the whole table.
    /// </summary>
    void ISaveLoad.load(SaveData iSaveData) {
        load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save for the whole table.
    /// </summary>
    void ISaveLoad.save(SaveData iSaveData) {
        save(iSaveData);
    }

    #endregion
}

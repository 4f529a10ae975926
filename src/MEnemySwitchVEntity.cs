/*
 * Links a trigger code, a spawn spot code and an enemy code. The explicit ISaveLoad members
 * forward their SaveData to load and save.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MEnemySwitchVEntity : BaseVEntity<MEnemySwitchVEntity>, ISaveLoad
{
	/// <summary> 発生装置CD </summary>
	public string trigger_cd;
	/// <summary> 発生スポットCD </summary>
	public string spawn_cd;
	/// <summary> 敵CD </summary>
	public string enemy_cd;


    #region implemented methods

    void ISaveLoad.load(SaveData iSaveData) {
        load(iSaveData);
    }

    void ISaveLoad.save(SaveData iSaveData) {
        save(iSaveData);
    }

    #endregion
}

/*
 * Holds one area row pairing a numeric area_id with area_name; JSON keys with those names fill the
 * public fields, so {"area_id":3} sets area_id to 3.
 */
using UnityEngine;

public class MAreaIdNameVEntity : BaseVEntity<MAreaIdNameVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> エリアID </summary>
	public int area_id;
	/// <summary> エリア名 </summary>
	public string area_name;

	// ============== 継承メソッド ==============
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.load(iSaveData); }
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.save(iSaveData); }
}

using UnityEngine;

/// <summary>
/// Each row ties a recipe and ingredient to an area and stage, with both IDs and names stored.
/// Field names must match the JSON keys.
/// </summary>
public class MIngredientsAreaVEntity : BaseVEntity<MIngredientsAreaVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> レシピCD </summary>
	public string recipe_cd;
	/// <summary> 食材CD </summary>
	public string ingredient_cd;
	/// <summary> エリアID </summary>
	public int area_id;
	/// <summary> エリア名 </summary>
	public string area_name;
	/// <summary> ステージID </summary>
	public int stage_id;
	/// <summary> ステージ名 </summary>
	public string stage_name;

	// ============== 継承メソッド ==============
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.load(iSaveData); }
	/// <summary>
	/// Forwards to the inherited save and load, which operate on the whole table.
	/// </summary>
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.save(iSaveData); }
}

/*
 * Links one avatar_cd to a recipe_cd and its recipe_name. The ISaveLoad members are explicit, so
 * they are reached only through an ISaveLoad reference, and each forwards its SaveData.
 */
using UnityEngine;

public class MAvatarRecipeListVEntity : BaseVEntity<MAvatarRecipeListVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> アバターCD </summary>
	public string avatar_cd;
	/// <summary> レシピCD </summary>
	public string recipe_cd;
	/// <summary> レシピ名 </summary>
	public string recipe_name;

	// ============== 継承メソッド ==============
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.load(iSaveData); }
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.save(iSaveData); }
}

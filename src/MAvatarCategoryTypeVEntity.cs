/*
 * Holds one avatar category row: a type code and its display name. The explicit ISaveLoad methods
 * pass their SaveData on to the load and save members that take one.
 */
using UnityEngine;

public class MAvatarCategoryTypeVEntity : BaseVEntity<MAvatarCategoryTypeVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> アバターのカテゴリタイプ:outfit,hair </summary>
	public string avatar_category_type;
	/// <summary> アバターのカテゴリ名:戦闘服,ヘアー </summary>
	public string avatar_category_name;

	// ============== 継承メソッド ==============
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.load(iSaveData); }
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.save(iSaveData); }
}

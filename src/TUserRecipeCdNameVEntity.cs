/*
 * Stores a recipe code and name as a serializable entity, and joins the PlayerPrefs save/load
 * interface by handing each SaveData straight to the entity's own load and save calls.
 */
using UnityEngine;

/// <summary>
/// 料理名付きの料理CD一覧取得、日報カーテン表示（所持しているものはONさせる）
/// </summary>
[System.Serializable]
public class TUserRecipeCdNameVEntity : BaseVEntity<TUserRecipeCdNameVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> 料理CD </summary>
	public string              recipe_cd;

	/// <summary> 料理名 </summary>
	public string              recipe_name;

    /// <summary>
    /// Explicit interface members are not found by name lookup inside the class, so this.load below
    /// reaches another load member rather than recursing into this one; the same holds for save.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.save(iSaveData);
    }
}

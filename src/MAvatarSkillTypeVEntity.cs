/*
 * Holds one skill type code with its display name. The explicit ISaveLoad members hand their
 * SaveData to the load and save members that accept one.
 */
using UnityEngine;

public class MAvatarSkillTypeVEntity : BaseVEntity<MAvatarSkillTypeVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> スキルタイプ:life,reporting </summary>
	public string skill_type;
	/// <summary> スキル名:体力回復,レポート力 </summary>
	public string skill_name;

	// ============== 継承メソッド ==============
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.load(iSaveData); }
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.save(iSaveData); }
}

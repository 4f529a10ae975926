using UnityEngine;

/// <summary>
/// The table edited by MBoostVEntityDataEdit. boost_value is a float, and field names must match
/// the JSON keys.
/// </summary>
public class MItemBoostVEntity : BaseVEntity<MItemBoostVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> アイテム種類:アバター武装  スキル強化  ブースト </summary>
	public string item_type;
	/// <summary> アイテムCD:weapon_value_upper  weapon_cool_upper   alert_down </summary>
	public string item_cd;
	/// <summary> アイテム名:武装破壊力強化  武装再装填速度強化  注目度ダウン </summary>
	public string item_name;
	/// <summary> 説明文:持続時間内、主人公の武装の必殺ポイントの回復値をUPさせます。 持続時間内、主人公の武装の再装填にかかる時間を短縮させます。  持続時間内、主人公の「活気」による注目度の上昇を抑えます。 </summary>
	public string item_description;
	/// <summary> アイテム効果種類:weapon_value  weapon_cool   alert </summary>
	public string boost_type;
	/// <summary> 効果値 </summary>
	public float boost_value;

	// ============== 継承メソッド ==============
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.load(iSaveData); }
	/// <summary>
	/// Forwards to the inherited save and load, which act on the whole table.
	/// </summary>
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.save(iSaveData); }
}

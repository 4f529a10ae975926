using UnityEngine;

/// <summary>
/// Field names are serialized by JsonUtility, so they must match the JSON keys exactly.
/// </summary>
public class MAdsIncentiveVEntity : BaseVEntity<MAdsIncentiveVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> 広告の種類:動画,バナー,インタースティシャル </summary>
	public string ads_key;
	/// <summary> 報酬の種類:gold,stamina </summary>
	public string incentive_type;
	/// <summary> 報酬のCD:stamina_100 stamina_300 gold_300 gold_2000 </summary>
	public string incentive_cd;
	/// <summary> 表示名:ミニポーション  黄金の山  </summary>
	public string incentive_name;
	/// <summary> 説明文:動画広告を見てアイテムを獲得しよう  [只今！　真夏のキャンペーン中！！] 動画広告を見て最大1日にプレゼントが最大4つ受け取れます  </summary>
	public string incentive_description;
	/// <summary> 報酬の値 </summary>
	public int incentive_num;

	// ============== 継承メソッド ==============
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.load(iSaveData); }
	/// <summary>
	/// The explicit interface methods forward to the inherited save and load, which act on the
	/// whole table.
	/// </summary>
	void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) { this.save(iSaveData); }
}

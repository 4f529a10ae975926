using UnityEngine;

/// <summary>
/// ユーザープレゼントボックス
/// </summary>
[System.Serializable]
public class TUserPresentBoxVEntity : BaseVEntity<TUserPresentBoxVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad {
	/// <summary> プレゼントボックスID </summary>
	public int						present_box_id;

	/// <summary> ユーザーID </summary>
	public int						user_id;

	/// <summary> プレゼントボックスTITLE </summary>
	public string 					title;

	/// <summary> プレゼントボックス説明文 </summary>
	public string 					description;

	/// <summary> プレゼント日付 </summary>
	public string 					present_date;

	/// <summary> 有効期限 </summary>
	public string		 			expire_date;

	/// <summary> プレゼント種別 </summary>
	public string 					present_type;

	/// <summary> プレゼント種別マスタ対応CD </summary>
	public string 					present_cd;

	/// <summary> プレゼント名 </summary>
	public string 					present_name;

	/// <summary> プレゼント個数 </summary>
	public string 					present_num;

	/// <summary> プレゼント者/送る人 </summary>
	public string 					presenter_id;

	/// <summary> 受取済フラグ </summary>
	public string 					receipt_flg;

    /// <summary>
    /// Routes the interface call to the inherited load. present_num, present_date and expire_date
    /// are all strings, so reading them involves no numeric or date parsing.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. Because the count and dates are strings, a value such as an
    /// empty present_num is stored unchanged and any conversion happens elsewhere.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.save(iSaveData);
    }
}

using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

/// <summary>
/// The dates and read_flg are kept as strings exactly as received. Date strings can be normalised
/// with ConvertData.formatDateTime.
/// </summary>
public class MInfomationVEntity : BaseVEntity<MInfomationVEntity>, ISaveLoad
{
	/// <summary> お知らせID </summary>
	public int info_id;
	/// <summary> お知らせ開始日時 </summary>
	public string info_start_at;
	/// <summary> お知らせ終了日時 </summary>
	public string info_end_at;
	/// <summary> お知らせ種類 </summary>
	public string info_type;
	/// <summary> お知らせ表示バナー種類 </summary>
	public string info_view_type;
	/// <summary> タイトル </summary>
	public string info_title;
	/// <summary> 本文 </summary>
	public string info_text;
	/// <summary> URL </summary>
	public string info_url;
	/// <summary> 既読フラグ </summary>
	public string read_flg;

    #region impliment methods
    
	/// <summary>
	/// Forwards to the inherited load, acting on the whole table.
	/// </summary>
	void ISaveLoad.load(SaveData iSaveData) { this.load(iSaveData); }
    /// <summary>
    /// Forwards to the inherited save, acting on the whole table.
    /// </summary>
    void ISaveLoad.save(SaveData iSaveData) { this.save(iSaveData); }

    #endregion
}

using UnityEngine;

/// <summary>
/// ユーザーの承認待ち一覧テーブル
/// </summary>
[System.Serializable]
public class TUserPendingListVEntity : BaseVEntity<TUserPendingListVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> ユーザーID </summary>
	public int						user_id;

	/// <summary> フレンドユーザーID </summary>
	public int						friend_user_id;

	/// <summary> コメント </summary>
	public string					comment;

	/// <summary> アバターコード </summary>
	public string					avatar_cd;

	/// <summary> ニックネーム </summary>
	public string					friend_user_name;

	/// <summary> 相談ID/相談テーブル連番 </summary>
	public string					inquiry_id;

	/// <summary> ステージ名/ステージ名×18桁 </summary>
	public string					stage_no;

	/// <summary> キャラ使用者の総獲得星数 </summary>
	public int						star_total_num;

	/// <summary> ライフ回復種別 </summary>
	public string					push_life_type;

    /// <summary>
    /// Explicit interface member: this.load binds to the inherited method and never to this one.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. This call omits this. while load uses it, and both forms
    /// bind to the same inherited member.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

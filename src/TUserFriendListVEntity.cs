using UnityEngine;

/// <summary>
/// ユーザーフレンド一覧テーブル
/// </summary>
[System.Serializable]
public class TUserFriendListVEntity : BaseVEntity<TUserFriendListVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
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
    /// Routes the interface call to the inherited load. This class keeps both user_id and
    /// friend_user_id, so one record describes one pairing between two users.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. The layout matches TUserPendingListVEntity, but each type
    /// has its own BaseVEntity instantiation, so the two are stored as separate entities.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

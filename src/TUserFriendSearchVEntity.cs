using UnityEngine;

/// <summary>
/// ユーザーフレンド検索テーブル
/// </summary>
[System.Serializable]
public class TUserFriendSearchVEntity : BaseVEntity<TUserFriendSearchVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad
{
	/// <summary> フレンドユーザーID/利用者、申請者 </summary>
	public int						friend_user_id;

	/// <summary> コメント/利用者、申請者 </summary>
	public string					comment;

	/// <summary> アバターコード/利用者、申請者 </summary>
	public string					avatar_cd;

	/// <summary> ニックネーム/利用者、申請者 </summary>
	public string					friend_user_name;

	/// <summary> 相談ID/相談テーブル連番/利用者、申請者 </summary>
	public string					inquiry_id;

	/// <summary> ステージ名/ステージ名×18桁/利用者、申請者 </summary>
	public string					stage_no;

	/// <summary> キャラ使用者の総獲得星数 </summary>
	public int						star_total_num;

    /// <summary>
    /// Routes the interface call to the inherited load. Unlike the friend and pending lists, this
    /// record has no user_id and no push_life_type.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. The explicit member cannot call itself by name, so the call
    /// does not recurse.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

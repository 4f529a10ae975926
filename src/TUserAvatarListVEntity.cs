using UnityEngine;

/// <summary>
/// ユーザーの所持アバター一覧取得
/// </summary>
[System.Serializable]
public class TUserAvatarListVEntity : BaseVEntity<TUserAvatarListVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad {

#region 共通基盤パラメータ

	/// <summary> アバターコード/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				avatar_cd;

	/// <summary> アバター番号/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				avatar_no;

	/// <summary> アバター名/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				avatar_name;

	/// <summary> アバター容姿コード/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				vehicle_cd;

	/// <summary> 能力説明文/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				description;

	/// <summary> スキル種別/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				skill_type;

	/// <summary> 移動速度/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public float				move_speed;
	
	/// <summary> ジャンプ力度/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public float				jump_power;

	/// <summary> ジャンプ秒数/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public float				jump_time;

	/// <summary> 素材回収範囲スケール/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public float				collection_scale;

	/// <summary> 素材回収範囲角度/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public float				collection_angle;

	/// <summary> 素材回収範囲X/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public float				collection_relative_x;

	/// <summary> 素材回収範囲Y/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public float				collection_relative_y;

	/// <summary> レアリティ/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public int					rarity;

	/// <summary> アバター獲得種類/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				avatar_category_type;

	/// <summary> 調理レシピコード/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary> 
	public string				recipe_cd;

	/// <summary> コラボ種別/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				avatar_event_type;

	/// <summary> 閲覧済みフラグ/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				read_flg;

	/// <summary> アバター総獲得回数/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public int					avatar_num;

	/// <summary> お気に入りフラグ/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				favorite_flg;

	/// <summary> アバター設定フラグ/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				my_avater_flg;
	
	/// <summary> アンロック状態/avatar_category_typeがPRESENT_GETかEMONEY_GETならnull </summary>
	public string				lock_state_flg;

#endregion

    /// <summary>
    /// Only the inherited load is reachable here, since an explicit interface member is never found
    /// by simple name. Any loading rule for this record lives in that inherited method. This
    /// includes the nulls that the field comments expect when avatar_category_type is PRESENT_GET
    /// or EMONEY_GET. Nothing in this class treats those two category values differently.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. Nothing here checks avatar_category_type, so every field is
    /// written whether or not the field comments expect it to be null.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}

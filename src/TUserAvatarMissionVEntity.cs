using UnityEngine;

/// <summary>
/// Player mission record with its progress and reward fields, saved and loaded through
/// PlayerPrefsManagement.
/// </summary>
public partial class TUserAvatarMissionVEntity : BaseVEntity<TUserAvatarMissionVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
    /// <summary>
    /// ミッションコード
    /// </summary>
    public string mission_cd;

    /// <summary>
    /// ミッション名
    /// </summary>
    public string mission_title;

    /// <summary>
    /// ミッション説明
    /// </summary>
    public string mission_text;

    /// <summary>
    /// ミッション数
    /// </summary>
    public int mission_num;

    /// <summary>
    /// ユーザーのミッション数
    /// </summary>
    public int user_num;

    /// <summary>
    /// 報酬受取フラグ(0:初期値なし,1:あり)
    /// </summary>
    public string receipt_flg;

    /// <summary>
    /// 報酬のコード
    /// </summary>
    public string incentive_cd;

    /// <summary>
    /// 報酬の名前
    /// </summary>
    public string incentive_name;

    /// <summary>
    /// 報酬の説明
    /// </summary>
    public string incentive_description;

    /// <summary>
    /// 報酬の数量
    /// </summary>
    public int incentive_num;
}

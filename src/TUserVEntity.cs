using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

/// <summary>
/// Player record. It is replaced as a whole whenever the server returns user data, for example
/// after an ad reward.
/// </summary>
[System.Serializable]
public class TUserVEntity : BaseVEntity<TUserVEntity>, ISaveLoad
{
	public int user_id;			//ユーザーID
	public string user_name;			//ユーザー名
	public string comment;			//コメント
	public string inquiry_id;			//招待ID
	public string avatar_cd;			//アバター（見た目）識別コード
	public string avatar_name;			//アバター名
	public string avatar_description;			//アバター説明
	public int setout_id;			//セットアウトID
	public int ap;			//ＡＰ
	public int coin;			//コイン
	public int money_free;			//有償マネー
	public int money;			//無償マネー
	public int avatar_box_limit_num;			//アバターボックス上限個数
	public int item_box_limit_num;			//アイテムボックス上限個数
	public int ingredient_num;			//食材所持数
	public int album_limit_num;			//アルバム枚数
	public int stage_id;			//ステージID
	public int star_total_num;			//スター総数
	public int friend_stamp_num;			//友達スタンプ数
	public string option_bgm;			//オプション_BGM
	public string option_se;			//オプション_効果音
	public string option_push;			//オプション_通知
	public string ap_auto_return;			//ＡＰ自動回復
	public int age_year;			//年齢（年）
	public int age_month;			//年齢（月）
	public string age_type;			//年齢区分
	public string debug_user_mark;			//デバッグ用ユーザーマーク
	public string mobile_switch_id;			//携帯端末引継用ＩＤ
	public string mobile_switch_pass;			//携帯端末引継用パスワード
	public string mobile_switch_at;			//携帯端末引継開始日時
	public int ads_home_cnt;			//HOME画面広告押下回数
	public string tutorial_type;			//チュートリアル種別

    void ISaveLoad.load(SaveData iSaveData)
    {
        load(iSaveData);
    }

    void ISaveLoad.save(SaveData iSaveData)
    {
        save(iSaveData);
    }
}

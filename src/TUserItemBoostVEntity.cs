using UnityEngine;

/// <summary>
/// ユーザーの所持アニメアイテムをブースト効果も含めて一覧取得
/// </summary>
[System.Serializable]
public class TUserItemBoostVEntity : BaseVEntity<TUserItemBoostVEntity> ,VALVINOR.PlayerPrefsManagement.ISaveLoad {
	/// <summary> ユーザーID </summary>
	public int						user_id;

	/// <summary> アイテムCD </summary>
	public string					item_cd;

	/// <summary> アイテム名 </summary>
	public string					item_name;

	/// <summary> アイテム説明文 </summary>
	public string					item_description;

	/// <summary> 所持アイテム個数 </summary>
	public int						item_num;

	/// <summary> ブースト選択種別/ブーストにする時に使用CD:BST01 ストックにする時に使用_CD:BST02 /（切り替え時カウンタリセットなど制御のため） </summary>
	public string					boost_selected_type;

	/// <summary> ブースト種別/取得するブースト list_no 2か3など、ブーストHPで資料作成 </summary>
	public string					boost_type;

	/// <summary> ブースト時間/ブースト有効時間　秒単位 </summary>
	public float					boost_activate_time;

	/// <summary> ブースト値/ブースト量　1等など </summary>
	public float					boost_activate_value;

	/// <summary> ブースト値/ブースト量　1等など </summary>
	[System.Obsolete]
	public float					boost_value;

	/// <summary> アイテム購入ID/サーバー←ここから来てクライアント渡せる カンマ区切りでの商品ID×4点分を出力 </summary>
	public int						product_id;

	/// <summary> アイテム購入個数/サーバー最終的に何個得られる？？カンマ区切り AからDまで行番号対応（続けて購入しやすいように） </summary>
	public int						product_num;

	/// <summary> 支払い冗長性より金額をプールしておく/カンマ区切り AからDまで行番号対応（続けて購入しやすいように） </summary>
	public int						price_num;

    /// <summary>
    /// Routes the interface call to the inherited load. boost_activate_time is a float count of
    /// seconds, and boost_activate_value is the amount of the boost.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.load(iSaveData);
    }

    /// <summary>
    /// Forwards to the inherited save. The obsolete boost_value is still a public field and is
    /// passed along with the others. product_id, product_num and price_num are single ints, even
    /// though their comments describe comma-separated lists.
    /// </summary>
    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        this.save(iSaveData);
    }
}

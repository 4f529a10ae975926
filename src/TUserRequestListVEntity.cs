/*
 * Holds one request-list row with friend and stage fields as returned by the server; field names
 * must match the reply keys for JsonUtility to fill them. The ISaveLoad members pass SaveData on
 * to BaseVEntity's own load and save.
 */
using UnityEngine;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

[System.Serializable]
public class TUserRequestListVEntity : BaseVEntity<TUserRequestListVEntity>, ISaveLoad
{
	public int user_id;			//ユーザーID
	public int friend_user_id;			//友達ユーザーID
	public string comment;			//コメント
	public string avatar_cd;			//アバター識別コード
	public string friend_user_name;			//友達ユーザー名
	public string inquiry_id;			//招待ID
	public string stage_no;			//ステージ番号
	public int star_total_num;			//スター総数
	public string push_life_type;			//イノチオスマッシュ種別

	void ISaveLoad.load(SaveData iSaveData)
    {
        load(iSaveData);
    }

    void ISaveLoad.save(SaveData iSaveData)
    {
        save(iSaveData);
    }
}

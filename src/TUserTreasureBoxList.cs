/*
 * Holds one treasure box row. Its field names must match the server's JSON keys for JsonUtility to
 * fill them, and its times are kept as strings. The ISaveLoad members forward SaveData to
 * BaseVEntity's load and save.
 */
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

[System.Serializable]
public class TUserTreasureBoxList : BaseVEntity<TUserTreasureBoxList>, ISaveLoad
{
	public int treasure_box_id;			//お宝ボックスID
	public string treasure_cd;			//お宝識別コード
	public string treasure_box_name;			//お宝ボックス名
	public string treasure_box_description;			//お宝ボックス説明
	public int lock_time;			//解錠経過時間
	public int area_id;			//エリアID
	public int stage_id;			//ステージID
	public string find_at;			//発見日時
	public string open_start_at;			//開封開始日時
	public string receipt_at;			//受領日時
	public string unlock_state_type;			//フリー解錠状態種別

    void ISaveLoad.load(SaveData iSaveData)
    {
        load(iSaveData);
    }

    void ISaveLoad.save(SaveData iSaveData)
    {
        save(iSaveData);
    }
}

/*
 * Declares a stage record, covering area, previous stage, limits, map mark position and three
 * score values. Alongside it, an editor component moves stage records between JSON strings, its
 * own dataList and BaseVEntity's static list. The JSON actions create one new instance per string.
 * The save and load actions go through the base class's static save and load and rebuild jsonList
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

/// <summary>
/// JsonUtility.ToJson in setJsonsDebug writes every public field, so a new field here changes each
/// generated JSON string.
/// </summary>
[System.Serializable]
public class MStageVEntity : BaseVEntity<MStageVEntity>, ISaveLoad{

	public int map_id;
	public int area_id;
	public string area_lock_type;
	public string area_img;
	public int stage_id;
	public int prev_stage_id;
	public int stage_no;
	public string use_ap_type;
	public string stage_name;
	public string stage_description;
	public string stage_type;
	public string stage_data;
	public string stage_limit_type;
	public int stage_limit_num;
	public float stage_mark_x;
	public float stage_mark_y;
	public int stage_score1;
	public int stage_score2;
	public int stage_score3;
	public int gunny_bag_num;
	public int treasurebox_num;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class MStageVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MStageVEntity> dataList = new List<MStageVEntity>();

	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<MStageVEntity>.s_DataList = new List<MStageVEntity> ();

		foreach (string json in jsonList) {
			MStageVEntity vEntity = ScriptableObject.CreateInstance<MStageVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<MStageVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<MStageVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();

		foreach (string json in jsonList) {
			MStageVEntity vEntity = ScriptableObject.CreateInstance<MStageVEntity> ();
			// Fields absent from the JSON keep their defaults, so an entry without stage_score3
			// parses with it at 0.
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		// Shares the list object instead of copying, so edits in either place affect both.
		BaseVEntity<MStageVEntity>.s_DataList = dataList;
		BaseVEntity<MStageVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MStageVEntity>.load ();
		dataList = BaseVEntity<MStageVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	void setJsonsDebug (List<MStageVEntity> dataList) {
		jsonList.Clear ();
		foreach (MStageVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

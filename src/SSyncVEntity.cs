/*
 * Declares a sync record, with a type, table index and name, and a datetime string. An editor
 * component exchanges these records between JSON strings, its own dataList and BaseVEntity's
 * static list. saveFromJsonsDebug writes parsed JSON straight to the store, while the other save
 * and load actions pass through dataList and end by regenerating jsonList.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public class SSyncVEntity : BaseVEntity<SSyncVEntity>, ISaveLoad{

	public string sync_type;
	public string tbl_idx;
	public string tbl_name;
	public string sync_datetime;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class SSyncVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<SSyncVEntity> dataList = new List<SSyncVEntity>();

	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<SSyncVEntity>.s_DataList = new List<SSyncVEntity> ();

		foreach (string json in jsonList) {
			SSyncVEntity vEntity = ScriptableObject.CreateInstance<SSyncVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<SSyncVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<SSyncVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();

		foreach (string json in jsonList) {
			SSyncVEntity vEntity = ScriptableObject.CreateInstance<SSyncVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		// Assigns by reference, so the store and this component keep one list between them.
		BaseVEntity<SSyncVEntity>.s_DataList = dataList;
		BaseVEntity<SSyncVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<SSyncVEntity>.load ();
		dataList = BaseVEntity<SSyncVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	/// <summary>
	/// The parameter shadows the dataList field; callers pass the list whose records should appear
	/// in jsonList, one JSON string each.
	/// </summary>
	void setJsonsDebug (List<SSyncVEntity> dataList) {
		jsonList.Clear ();
		foreach (SSyncVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

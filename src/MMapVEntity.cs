/*
 * Declares a map record, including a three-float direction, and an editor component that converts
 * between those records and JSON strings. JSON can be parsed into the component's own dataList, or
 * straight into BaseVEntity's static list and saved. Saving or loading through the base class
 * rewrites jsonList from the resulting records.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public class MMapVEntity : BaseVEntity<MMapVEntity>, ISaveLoad{

	public int map_id;
	public string map_cd;
	public string map_name;
	public string map_description;
	public float dir_x;
	public float dir_y;
	public float dir_z;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class MMapVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MMapVEntity> dataList = new List<MMapVEntity>();

	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<MMapVEntity>.s_DataList = new List<MMapVEntity> ();

		foreach (string json in jsonList) {
			MMapVEntity vEntity = ScriptableObject.CreateInstance<MMapVEntity> ();
			// FromJsonOverwrite sets only the fields named in the JSON, so an entry without dir_y
			// leaves it at 0.
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<MMapVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<MMapVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		// Clearing first stops repeated runs from piling up duplicates.
		dataList.Clear ();

		foreach (string json in jsonList) {
			MMapVEntity vEntity = ScriptableObject.CreateInstance<MMapVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<MMapVEntity>.s_DataList = dataList;
		BaseVEntity<MMapVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MMapVEntity>.load ();
		// After this assignment dataList and s_DataList are one shared list object.
		dataList = BaseVEntity<MMapVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	void setJsonsDebug (List<MMapVEntity> dataList) {
		jsonList.Clear ();
		foreach (MMapVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

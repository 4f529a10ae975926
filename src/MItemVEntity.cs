/*
 * Declares an item record held in BaseVEntity's static per-type list, plus an editor component
 * that moves those records between that list and hand-edited JSON strings. Each context-menu
 * action either parses jsonList into new ScriptableObject instances or runs the base class's
 * static save or load. The save and load actions then mirror the resulting list back into jsonList
 * through setJsonsDebug.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public class MItemVEntity : BaseVEntity<MItemVEntity>, ISaveLoad{

	public string item_type;
	public string item_cd;
	public string item_name;
	public string item_description;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class MItemVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MItemVEntity> dataList = new List<MItemVEntity>();

	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<MItemVEntity>.s_DataList = new List<MItemVEntity> ();

		foreach (string json in jsonList) {
			MItemVEntity vEntity = ScriptableObject.CreateInstance<MItemVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<MItemVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<MItemVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();

		foreach (string json in jsonList) {
			MItemVEntity vEntity = ScriptableObject.CreateInstance<MItemVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		// Hands over the list itself, not a copy, so later edits to dataList also change
		// s_DataList.
		BaseVEntity<MItemVEntity>.s_DataList = dataList;
		BaseVEntity<MItemVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MItemVEntity>.load ();
		dataList = BaseVEntity<MItemVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	/// <summary>
	/// Clears jsonList first so each run leaves exactly one JSON string per record, in list order.
	/// </summary>
	void setJsonsDebug (List<MItemVEntity> dataList) {
		jsonList.Clear ();
		foreach (MItemVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

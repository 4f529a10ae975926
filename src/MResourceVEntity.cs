/*
 * Declares a resource record, with path, timing type, update flag and timestamp strings, and an
 * editor component that converts such records to and from JSON. Parsed JSON lands either in the
 * component's dataList or directly in BaseVEntity's static list, followed by a static save. The
 * save and load actions always rewrite jsonList from the records afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public class MResourceVEntity : BaseVEntity<MResourceVEntity>, ISaveLoad{

	public string res_id;
	public string res_nm;
	public string res_tp;
	public string res_path;
	public string dl_tmg_tp;
	public int is_update;
	public string created_at;
	public string updated_at;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class MResourceVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MResourceVEntity> dataList = new List<MResourceVEntity>();

	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		// Replacing the list means the store ends up holding exactly the records parsed from
		// jsonList; an empty jsonList saves an empty list.
		BaseVEntity<MResourceVEntity>.s_DataList = new List<MResourceVEntity> ();

		foreach (string json in jsonList) {
			MResourceVEntity vEntity = ScriptableObject.CreateInstance<MResourceVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<MResourceVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<MResourceVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();

		foreach (string json in jsonList) {
			MResourceVEntity vEntity = ScriptableObject.CreateInstance<MResourceVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<MResourceVEntity>.s_DataList = dataList;
		BaseVEntity<MResourceVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MResourceVEntity>.load ();
		// Takes the loaded list by reference, so editing dataList afterwards edits s_DataList as
		// well.
		dataList = BaseVEntity<MResourceVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	void setJsonsDebug (List<MResourceVEntity> dataList) {
		jsonList.Clear ();
		foreach (MResourceVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

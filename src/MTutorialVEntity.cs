/*
 * Declares a tutorial step record, with message and arrow placement, scene and stage, delays and
 * string flags, plus an editor component that converts such records to and from JSON. Entries
 * parsed from jsonList go either to dataList or straight into BaseVEntity's static list for a
 * save. The save and load actions rebuild jsonList from the records.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public class MTutorialVEntity : BaseVEntity<MTutorialVEntity>, ISaveLoad{

	public string tutorial_cd;
	public float message_pos_x;
	public float message_pos_y;
	public float message_height;
	public float arrow_angle;
	public float arrow_pos_x;
	public float arrow_pos_y;
	public string scene_name;
	public int stage_no;
	/// <summary>
	/// Field initializers run inside ScriptableObject.CreateInstance, and FromJsonOverwrite leaves
	/// unnamed fields alone. So a JSON entry without paging_type or enable_arrow still ends up with
	/// "1" and "0".
	/// </summary>
	public string paging_type = "1";
	public string enable_arrow = "0";
	public string action_type = "1";
	public float start_delay;
	public float end_delay;
	public string use_image = "0";
	public string wait_call = "0";
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class MTutorialVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MTutorialVEntity> dataList = new List<MTutorialVEntity>();

	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		// A new list replaces the old one, so after the save the store holds only what jsonList
		// parsed into.
		BaseVEntity<MTutorialVEntity>.s_DataList = new List<MTutorialVEntity> ();

		foreach (string json in jsonList) {
			MTutorialVEntity vEntity = ScriptableObject.CreateInstance<MTutorialVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<MTutorialVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<MTutorialVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();

		foreach (string json in jsonList) {
			MTutorialVEntity vEntity = ScriptableObject.CreateInstance<MTutorialVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<MTutorialVEntity>.s_DataList = dataList;
		BaseVEntity<MTutorialVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MTutorialVEntity>.load ();
		// dataList becomes the store's own list object.
		dataList = BaseVEntity<MTutorialVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	void setJsonsDebug (List<MTutorialVEntity> dataList) {
		jsonList.Clear ();
		foreach (MTutorialVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

/*
 * Declares a recipe type record and an editor component whose context-menu actions shuttle records
 * between jsonList, its own dataList and BaseVEntity's static list. The JSON-to-store action
 * bypasses dataList entirely. The plain save and load actions route through dataList and finish by
 * regenerating jsonList.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public class MRecipeTypeVEntity : BaseVEntity<MRecipeTypeVEntity>, ISaveLoad{

	public string recipe_type;
	public string recipe_name;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class MRecipeTypeVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MRecipeTypeVEntity> dataList = new List<MRecipeTypeVEntity>();

	/// <summary>
	/// Builds a fresh list rather than appending, so records already in s_DataList are discarded
	/// before the save.
	/// </summary>
	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<MRecipeTypeVEntity>.s_DataList = new List<MRecipeTypeVEntity> ();

		foreach (string json in jsonList) {
			MRecipeTypeVEntity vEntity = ScriptableObject.CreateInstance<MRecipeTypeVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<MRecipeTypeVEntity>.s_DataList.Add (vEntity);
		}
		// Only the static store is touched; dataList and jsonList here stay as they were.
		BaseVEntity<MRecipeTypeVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		// Parses into dataList only; nothing is read from or written to the store until saveDebug
		// runs.
		dataList.Clear ();

		foreach (string json in jsonList) {
			MRecipeTypeVEntity vEntity = ScriptableObject.CreateInstance<MRecipeTypeVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<MRecipeTypeVEntity>.s_DataList = dataList;
		BaseVEntity<MRecipeTypeVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MRecipeTypeVEntity>.load ();
		dataList = BaseVEntity<MRecipeTypeVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	void setJsonsDebug (List<MRecipeTypeVEntity> dataList) {
		jsonList.Clear ();
		foreach (MRecipeTypeVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

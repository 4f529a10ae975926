/*
 * Gives the Unity Inspector's context menu a way to edit TUserStageVEntity data as JSON strings.
 * It converts those strings into entities and writes them into BaseVEntity's saved static list, or
 * loads that list back into the hidden dataList and regenerates the strings from it.
 */
using System.Collections.Generic;
using UnityEngine;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

public class TUserStageVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	/// <summary>NodeName</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>EntityData</summary>
	[HideInInspector]
	public List<TUserStageVEntity> dataList = new List<TUserStageVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<TUserStageVEntity>.s_DataList = new List<TUserStageVEntity>();
		foreach(string json in jsonList)
		{
			TUserStageVEntity entity = ScriptableObject.CreateInstance<TUserStageVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<TUserStageVEntity>.s_DataList.Add(entity);
		}
		BaseVEntity<TUserStageVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		// Only the Inspector list is rebuilt; stored data stays unchanged until a save command
		// runs.
		dataList.Clear();
		foreach(string json in jsonList)
		{
			TUserStageVEntity entity = ScriptableObject.CreateInstance<TUserStageVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		BaseVEntity<TUserStageVEntity>.s_DataList = dataList;
		BaseVEntity<TUserStageVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		// After loading, dataList points at the static list itself, not at a copy.
		BaseVEntity<TUserStageVEntity>.load();
		dataList = BaseVEntity<TUserStageVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserStageVEntity> dataList)
	{
		jsonList.Clear();
		foreach(TUserStageVEntity entity in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(entity));
		}
	}

}

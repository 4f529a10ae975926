/*
 * Context-menu tools for TUserVEntity: they convert Inspector JSON strings to entities with
 * JsonUtility, save them as BaseVEntity's static list, or load that list into the hidden dataList
 * and rewrite the strings from it.
 */
using System.Collections.Generic;
using UnityEngine;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

public class TUserVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	/// <summary>NodeName</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>EntityData</summary>
	[HideInInspector]
	public List<TUserVEntity> dataList = new List<TUserVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<TUserVEntity>.s_DataList = new List<TUserVEntity>();
		foreach(string json in jsonList)
		{
			TUserVEntity entity = ScriptableObject.CreateInstance<TUserVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<TUserVEntity>.s_DataList.Add(entity);
		}
		BaseVEntity<TUserVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		// The strings are parsed into the Inspector list only; nothing is written to storage here.
		dataList.Clear();
		foreach(string json in jsonList)
		{
			TUserVEntity entity = ScriptableObject.CreateInstance<TUserVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		BaseVEntity<TUserVEntity>.s_DataList = dataList;
		BaseVEntity<TUserVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<TUserVEntity>.load();
		// dataList now shares the static list object, so edits made through it change the loaded
		// data directly.
		dataList = BaseVEntity<TUserVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserVEntity> dataList)
	{
		// The strings are rebuilt from the entities, so hand edits to jsonList are discarded.
		jsonList.Clear();
		foreach(TUserVEntity entity in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(entity));
		}
	}

}

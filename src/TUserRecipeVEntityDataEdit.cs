/*
 * Lets the Unity Inspector's context menu move TUserRecipeVEntity data between editable JSON
 * strings, a hidden entity list and BaseVEntity's saved static list. JsonUtility turns the strings
 * into entities. Saving replaces the static list and persists it; loading reads it back and
 * rewrites the strings.
 */
using System.Collections.Generic;
using UnityEngine;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

public class TUserRecipeVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	/// <summary>NodeName</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>EntityData</summary>
	[HideInInspector]
	public List<TUserRecipeVEntity> dataList = new List<TUserRecipeVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<TUserRecipeVEntity>.s_DataList = new List<TUserRecipeVEntity>();
		foreach(string json in jsonList)
		{
			TUserRecipeVEntity entity = ScriptableObject.CreateInstance<TUserRecipeVEntity>();
			// Each string overwrites a fresh instance, so a key missing from the string leaves
			// that field at its default.
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<TUserRecipeVEntity>.s_DataList.Add(entity);
		}
		BaseVEntity<TUserRecipeVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();
		foreach(string json in jsonList)
		{
			TUserRecipeVEntity entity = ScriptableObject.CreateInstance<TUserRecipeVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		// The static list and dataList become the same list object, so later Inspector edits to
		// dataList also change the static data before any save.
		BaseVEntity<TUserRecipeVEntity>.s_DataList = dataList;
		BaseVEntity<TUserRecipeVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<TUserRecipeVEntity>.load();
		dataList = BaseVEntity<TUserRecipeVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserRecipeVEntity> dataList)
	{
		jsonList.Clear();
		foreach(TUserRecipeVEntity entity in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(entity));
		}
	}

}

/*
 * Context-menu tools for TestVEntity: they parse Inspector JSON strings into entities and save
 * them as BaseVEntity's static list, or load that list into the hidden dataList and regenerate the
 * strings from it.
 */
using System.Collections.Generic;
using UnityEngine;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

public class TestVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	/// <summary>NodeName</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>EntityData</summary>
	[HideInInspector]
	public List<TestVEntity> dataList = new List<TestVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		// The static list is replaced first, so jsonList alone defines what is saved; an empty
		// jsonList saves an empty list.
		BaseVEntity<TestVEntity>.s_DataList = new List<TestVEntity>();
		foreach(string json in jsonList)
		{
			TestVEntity entity = ScriptableObject.CreateInstance<TestVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<TestVEntity>.s_DataList.Add(entity);
		}
		BaseVEntity<TestVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();
		foreach(string json in jsonList)
		{
			TestVEntity entity = ScriptableObject.CreateInstance<TestVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		BaseVEntity<TestVEntity>.s_DataList = dataList;
		BaseVEntity<TestVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<TestVEntity>.load();
		dataList = BaseVEntity<TestVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	/// <summary>
	/// The parameter hides the field of the same name; each caller passes that field, so both name
	/// the same list.
	/// </summary>
	private void setJsonsDebug(List<TestVEntity> dataList)
	{
		jsonList.Clear();
		foreach(TestVEntity entity in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(entity));
		}
	}

}

/*
 * Inspector helper for MAdsIncentiveVEntity rows: jsonList keeps one JSON text per row and
 * dataList keeps built instances. Four context-menu commands move rows between these lists and the
 * static BaseVEntity<MAdsIncentiveVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAdsIncentiveVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MAdsIncentiveVEntity> dataList = new List<MAdsIncentiveVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// This builds a new list rather than calling Clear(). After saveDebug the shared list may
		// be dataList itself, and clearing it would empty that list too.
		BaseVEntity<MAdsIncentiveVEntity>.s_DataList = new List<MAdsIncentiveVEntity>();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAdsIncentiveVEntity>();
			// FromJsonOverwrite fills only fields whose names match JSON keys, such as ads_key or
			// incentive_num.
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MAdsIncentiveVEntity>.s_DataList.Add(l_Entity);
		}
		BaseVEntity<MAdsIncentiveVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAdsIncentiveVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		// This shares the dataList object instead of copying it, so later inspector edits also
		// change the shared list.
		BaseVEntity<MAdsIncentiveVEntity>.s_DataList = dataList;
		BaseVEntity<MAdsIncentiveVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MAdsIncentiveVEntity>.load();
		dataList = BaseVEntity<MAdsIncentiveVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MAdsIncentiveVEntity> dataList) {
		jsonList.Clear();
		foreach (MAdsIncentiveVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

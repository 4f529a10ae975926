/*
 * Edits MAreaIdNameVEntity rows in the inspector by converting between JSON text in jsonList and
 * instances in dataList. The save and load commands exchange rows with the static
 * BaseVEntity<MAreaIdNameVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAreaIdNameVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MAreaIdNameVEntity> dataList = new List<MAreaIdNameVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<MAreaIdNameVEntity>.s_DataList = new List<MAreaIdNameVEntity>();
		// Rows are added in jsonList order, so the first string becomes the first entry in the
		// shared list.
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAreaIdNameVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MAreaIdNameVEntity>.s_DataList.Add(l_Entity);
		}
		BaseVEntity<MAreaIdNameVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAreaIdNameVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		// After this line the shared list is exactly dataList, and rows it held before are no
		// longer reachable through it.
		BaseVEntity<MAreaIdNameVEntity>.s_DataList = dataList;
		BaseVEntity<MAreaIdNameVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MAreaIdNameVEntity>.load();
		dataList = BaseVEntity<MAreaIdNameVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	/// <summary>
	/// Rebuilds jsonList from scratch with one ToJson string per entity, so after a save or load
	/// the text view matches the list.
	/// </summary>
	private void setJsonsDebug(List<MAreaIdNameVEntity> dataList) {
		jsonList.Clear();
		foreach (MAreaIdNameVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

/*
 * Inspector editor for MItemBoostVEntity rows, kept as JSON text in jsonList and as objects in
 * dataList. Context-menu commands convert between the two views or exchange rows with
 * BaseVEntity<MItemBoostVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBoostVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MItemBoostVEntity> dataList = new List<MItemBoostVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<MItemBoostVEntity>.s_DataList = new List<MItemBoostVEntity>();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MItemBoostVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MItemBoostVEntity>.s_DataList.Add(l_Entity);
		}
		// This persists the new shared list without refreshing dataList or jsonList, so those
		// views can differ from what was just saved.
		BaseVEntity<MItemBoostVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MItemBoostVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		// Assigning rather than copying means the saved list and dataList are one object
		// afterward.
		BaseVEntity<MItemBoostVEntity>.s_DataList = dataList;
		BaseVEntity<MItemBoostVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MItemBoostVEntity>.load();
		dataList = BaseVEntity<MItemBoostVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MItemBoostVEntity> dataList) {
		jsonList.Clear();
		// jsonList follows dataList order; for example, the third entity becomes the third string.
		foreach (MItemBoostVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

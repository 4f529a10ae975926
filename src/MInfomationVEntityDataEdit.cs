/*
 * Inspector editor for MInfomationVEntity rows, shown as JSON strings in jsonList and as objects
 * in dataList. Context-menu commands convert between the views or exchange rows with the static
 * BaseVEntity<MInfomationVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MInfomationVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MInfomationVEntity> dataList = new List<MInfomationVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// A fresh list is used so that a dataList shared earlier through saveDebug is not emptied
		// by this rebuild.
		BaseVEntity<MInfomationVEntity>.s_DataList = new List<MInfomationVEntity>();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MInfomationVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MInfomationVEntity>.s_DataList.Add(l_Entity);
		}
		BaseVEntity<MInfomationVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Clearing first means running the command twice yields one entity per string, not two.
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MInfomationVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<MInfomationVEntity>.s_DataList = dataList;
		BaseVEntity<MInfomationVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MInfomationVEntity>.load();
		dataList = BaseVEntity<MInfomationVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	/// <summary>
	/// The JSON view is regenerated from the given list so it mirrors the rows just saved or
	/// loaded.
	/// </summary>
	private void setJsonsDebug(List<MInfomationVEntity> dataList) {
		jsonList.Clear();
		foreach (MInfomationVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

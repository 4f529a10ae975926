/*
 * Inspector editor for MIngredientsAreaVEntity rows kept as JSON strings in jsonList and as
 * objects in dataList. Context-menu commands convert between these views or exchange rows with
 * BaseVEntity<MIngredientsAreaVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MIngredientsAreaVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MIngredientsAreaVEntity> dataList = new List<MIngredientsAreaVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<MIngredientsAreaVEntity>.s_DataList = new List<MIngredientsAreaVEntity>();
		// With an empty jsonList, the shared list is left empty when save() runs.
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MIngredientsAreaVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MIngredientsAreaVEntity>.s_DataList.Add(l_Entity);
		}
		BaseVEntity<MIngredientsAreaVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MIngredientsAreaVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		// Hands over the dataList object itself, so both names refer to one list after this line.
		BaseVEntity<MIngredientsAreaVEntity>.s_DataList = dataList;
		BaseVEntity<MIngredientsAreaVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		// dataList takes whatever list s_DataList refers to after load(), and the JSON view is
		// rebuilt from it.
		BaseVEntity<MIngredientsAreaVEntity>.load();
		dataList = BaseVEntity<MIngredientsAreaVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MIngredientsAreaVEntity> dataList) {
		jsonList.Clear();
		foreach (MIngredientsAreaVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

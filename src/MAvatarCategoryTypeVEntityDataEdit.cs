/*
 * Inspector editor for MAvatarCategoryTypeVEntity rows with two views: JSON strings in jsonList
 * and objects in dataList. Context-menu commands convert between the views or go through the
 * shared static list of BaseVEntity<MAvatarCategoryTypeVEntity>.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAvatarCategoryTypeVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MAvatarCategoryTypeVEntity> dataList = new List<MAvatarCategoryTypeVEntity>();

	/// <summary>
	/// ContextMenu adds this method to the component's context menu in the inspector; it reads
	/// jsonList and leaves dataList untouched.
	/// </summary>
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList = new List<MAvatarCategoryTypeVEntity>();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAvatarCategoryTypeVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList.Add(l_Entity);
		}
		BaseVEntity<MAvatarCategoryTypeVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Only the local list is rebuilt here; storage and the shared list are left alone.
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAvatarCategoryTypeVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList = dataList;
		BaseVEntity<MAvatarCategoryTypeVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MAvatarCategoryTypeVEntity>.load();
		// dataList now refers to the same list object that s_DataList holds after load(), so both
		// views change together.
		dataList = BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MAvatarCategoryTypeVEntity> dataList) {
		jsonList.Clear();
		foreach (MAvatarCategoryTypeVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

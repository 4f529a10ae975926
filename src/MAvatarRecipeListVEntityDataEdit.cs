/*
 * Inspector editor for MAvatarRecipeListVEntity rows, holding them as JSON strings in jsonList and
 * as objects in dataList. Context-menu commands convert between the two or exchange rows with
 * BaseVEntity<MAvatarRecipeListVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAvatarRecipeListVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MAvatarRecipeListVEntity> dataList = new List<MAvatarRecipeListVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// Starting from a new list keeps save() from seeing rows left over from an earlier load or
		// save.
		BaseVEntity<MAvatarRecipeListVEntity>.s_DataList = new List<MAvatarRecipeListVEntity>();
		foreach (string l_Json in jsonList) {
			// The entity is created with CreateInstance because the generic constraint of that
			// call requires a ScriptableObject, which is not built with new.
			var l_Entity = ScriptableObject.CreateInstance<MAvatarRecipeListVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MAvatarRecipeListVEntity>.s_DataList.Add(l_Entity);
		}
		BaseVEntity<MAvatarRecipeListVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAvatarRecipeListVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<MAvatarRecipeListVEntity>.s_DataList = dataList;
		BaseVEntity<MAvatarRecipeListVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MAvatarRecipeListVEntity>.load();
		dataList = BaseVEntity<MAvatarRecipeListVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	/// <summary>
	/// The parameter hides the field of the same name; both callers pass the field, so the result
	/// is the same.
	/// </summary>
	private void setJsonsDebug(List<MAvatarRecipeListVEntity> dataList) {
		jsonList.Clear();
		foreach (MAvatarRecipeListVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

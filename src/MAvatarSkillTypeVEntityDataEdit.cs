/*
 * Inspector editor for MAvatarSkillTypeVEntity rows kept as JSON text in jsonList and as objects
 * in dataList. Context-menu commands convert between the two views or swap rows with the static
 * BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAvatarSkillTypeVEntityDataEdit : MonoBehaviour
{
	/// <summary> 編集用(Jsonリスト) </summary>
	public List<string> jsonList = new List<string>();

    /// <summary> [HideInInspector] </summary>
    [HideInInspector]
    public string elementName = "id";

	/// <summary> [HideInInspector] 編集用(メモリデータ) </summary>
	[HideInInspector]
    public List<MAvatarSkillTypeVEntity> dataList = new List<MAvatarSkillTypeVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList = new List<MAvatarSkillTypeVEntity>();
		// Each string becomes one entity. A string that is not valid JSON makes FromJsonOverwrite
		// throw, which stops the loop before save() runs.
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAvatarSkillTypeVEntity>();
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList.Add(l_Entity);
		}
		BaseVEntity<MAvatarSkillTypeVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		dataList.Clear();
		foreach (string l_Json in jsonList) {
			var l_Entity = ScriptableObject.CreateInstance<MAvatarSkillTypeVEntity>();
			// For example, the entry {"skill_type":"life"} yields an entity with skill_type set to
			// life, while skill_name keeps its value from creation.
			JsonUtility.FromJsonOverwrite(l_Json, l_Entity);
			dataList.Add(l_Entity);
		}
	}

	[ContextMenu ("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList = dataList;
		BaseVEntity<MAvatarSkillTypeVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu ("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MAvatarSkillTypeVEntity>.load();
		// dataList and s_DataList now name the same list object.
		dataList = BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MAvatarSkillTypeVEntity> dataList) {
		jsonList.Clear();
		foreach (MAvatarSkillTypeVEntity l_Entity in dataList) {
			jsonList.Add(JsonUtility.ToJson(l_Entity));
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TUserRecipeCdNameVEntityデータ編集用クラス
/// </summary>
public class TUserRecipeCdNameVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TUserRecipeCdNameVEntity>	dataList	= new List<TUserRecipeCdNameVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TUserRecipeCdNameVEntity.s_DataList = new List<TUserRecipeCdNameVEntity> ();
		foreach (string json in jsonList) {
			TUserRecipeCdNameVEntity obj	= ScriptableObject.CreateInstance<TUserRecipeCdNameVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TUserRecipeCdNameVEntity.s_DataList.Add(obj);
		}
		TUserRecipeCdNameVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TUserRecipeCdNameVEntity obj	= ScriptableObject.CreateInstance<TUserRecipeCdNameVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TUserRecipeCdNameVEntity.s_DataList	= dataList;

		// 保存
		TUserRecipeCdNameVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TUserRecipeCdNameVEntity.load ();

		// Dataリストを装填する
		dataList = TUserRecipeCdNameVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserRecipeCdNameVEntity> dataList){
		jsonList.Clear ();

		foreach (TUserRecipeCdNameVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

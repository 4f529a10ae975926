using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TUserItemVEntityデータ編集用クラス
/// </summary>
public class TUserItemVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TUserItemVEntity>	dataList	= new List<TUserItemVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TUserItemVEntity.s_DataList = new List<TUserItemVEntity> ();
		foreach (string json in jsonList) {
			TUserItemVEntity obj	= ScriptableObject.CreateInstance<TUserItemVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TUserItemVEntity.s_DataList.Add(obj);
		}
		TUserItemVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TUserItemVEntity obj	= ScriptableObject.CreateInstance<TUserItemVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TUserItemVEntity.s_DataList	= dataList;

		// 保存
		TUserItemVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TUserItemVEntity.load ();

		// Dataリストを装填する
		dataList = TUserItemVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserItemVEntity> dataList){
		jsonList.Clear ();

		foreach (TUserItemVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TUserAreaVEntityデータ編集用クラス
/// </summary>
public class TUserAreaVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TUserAreaVEntity>	dataList	= new List<TUserAreaVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TUserAreaVEntity.s_DataList = new List<TUserAreaVEntity> ();
		foreach (string json in jsonList) {
			TUserAreaVEntity obj	= ScriptableObject.CreateInstance<TUserAreaVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TUserAreaVEntity.s_DataList.Add(obj);
		}
		TUserAreaVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TUserAreaVEntity obj	= ScriptableObject.CreateInstance<TUserAreaVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TUserAreaVEntity.s_DataList	= dataList;

		// 保存
		TUserAreaVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TUserAreaVEntity.load ();

		// Dataリストを装填する
		dataList = TUserAreaVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserAreaVEntity> dataList){
		jsonList.Clear ();

		foreach (TUserAreaVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

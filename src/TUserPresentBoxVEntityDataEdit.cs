using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TUserPresentBoxVEntityデータ編集用クラス
/// </summary>
public class TUserPresentBoxVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TUserPresentBoxVEntity>	dataList	= new List<TUserPresentBoxVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TUserPresentBoxVEntity.s_DataList = new List<TUserPresentBoxVEntity> ();
		foreach (string json in jsonList) {
			TUserPresentBoxVEntity obj	= ScriptableObject.CreateInstance<TUserPresentBoxVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TUserPresentBoxVEntity.s_DataList.Add(obj);
		}
		TUserPresentBoxVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TUserPresentBoxVEntity obj	= ScriptableObject.CreateInstance<TUserPresentBoxVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TUserPresentBoxVEntity.s_DataList	= dataList;

		// 保存
		TUserPresentBoxVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TUserPresentBoxVEntity.load ();

		// Dataリストを装填する
		dataList = TUserPresentBoxVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserPresentBoxVEntity> dataList){
		jsonList.Clear ();

		foreach (TUserPresentBoxVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

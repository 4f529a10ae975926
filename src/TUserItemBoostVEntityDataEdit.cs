using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TUserItemBoostVEntityデータ編集用クラス
/// </summary>
public class TUserItemBoostVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TUserItemBoostVEntity>	dataList	= new List<TUserItemBoostVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TUserItemBoostVEntity.s_DataList = new List<TUserItemBoostVEntity> ();
		foreach (string json in jsonList) {
			TUserItemBoostVEntity obj	= ScriptableObject.CreateInstance<TUserItemBoostVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TUserItemBoostVEntity.s_DataList.Add(obj);
		}
		TUserItemBoostVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TUserItemBoostVEntity obj	= ScriptableObject.CreateInstance<TUserItemBoostVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TUserItemBoostVEntity.s_DataList	= dataList;

		// 保存
		TUserItemBoostVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TUserItemBoostVEntity.load ();

		// Dataリストを装填する
		dataList = TUserItemBoostVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserItemBoostVEntity> dataList){
		jsonList.Clear ();

		foreach (TUserItemBoostVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

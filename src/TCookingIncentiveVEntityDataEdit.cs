using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TCookingIncentiveVEntityデータ編集用クラス
/// </summary>
public class TCookingIncentiveVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TCookingIncentiveVEntity>	dataList	= new List<TCookingIncentiveVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TCookingIncentiveVEntity.s_DataList = new List<TCookingIncentiveVEntity> ();
		foreach (string json in jsonList) {
			TCookingIncentiveVEntity obj	= ScriptableObject.CreateInstance<TCookingIncentiveVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TCookingIncentiveVEntity.s_DataList.Add(obj);
		}
		TCookingIncentiveVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TCookingIncentiveVEntity obj	= ScriptableObject.CreateInstance<TCookingIncentiveVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TCookingIncentiveVEntity.s_DataList	= dataList;

		// 保存
		TCookingIncentiveVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TCookingIncentiveVEntity.load ();

		// Dataリストを装填する
		dataList = TCookingIncentiveVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TCookingIncentiveVEntity> dataList){
		jsonList.Clear ();

		foreach (TCookingIncentiveVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

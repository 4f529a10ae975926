using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TUserAvatarListVEntityデータ編集用クラス
/// </summary>
public class TUserAvatarVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TUserAvatarListVEntity>	dataList	= new List<TUserAvatarListVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TUserAvatarListVEntity.s_DataList = new List<TUserAvatarListVEntity> ();
		foreach (string json in jsonList) {
			TUserAvatarListVEntity obj	= ScriptableObject.CreateInstance<TUserAvatarListVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TUserAvatarListVEntity.s_DataList.Add(obj);
		}
		TUserAvatarListVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TUserAvatarListVEntity obj	= ScriptableObject.CreateInstance<TUserAvatarListVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TUserAvatarListVEntity.s_DataList	= dataList;

		// 保存
		TUserAvatarListVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TUserAvatarListVEntity.load ();

		// Dataリストを装填する
		dataList = TUserAvatarListVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserAvatarListVEntity> dataList){
		jsonList.Clear ();

		foreach (TUserAvatarListVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

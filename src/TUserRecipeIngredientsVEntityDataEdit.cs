using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
using System.Linq;
#endif
/// <summary>
/// TUserRecipeIngredientsVEntityデータ編集用クラス
/// </summary>
public class TUserRecipeIngredientsVEntityDataEdit : MonoBehaviour
{   
	public List<string>	jsonList	= new List<string>();

	[HideInInspector]
	public string		elementName = "id";

	[HideInInspector]
	public List<TUserRecipeIngredientsVEntity>	dataList	= new List<TUserRecipeIngredientsVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug(){
		TUserRecipeIngredientsVEntity.s_DataList = new List<TUserRecipeIngredientsVEntity> ();
		foreach (string json in jsonList) {
			TUserRecipeIngredientsVEntity obj	= ScriptableObject.CreateInstance<TUserRecipeIngredientsVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			TUserRecipeIngredientsVEntity.s_DataList.Add(obj);
		}
		TUserRecipeIngredientsVEntity.save ();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug(){
		dataList.Clear ();
		foreach (string json in jsonList) {
			TUserRecipeIngredientsVEntity obj	= ScriptableObject.CreateInstance<TUserRecipeIngredientsVEntity>();
			JsonUtility.FromJsonOverwrite(json,obj);
			dataList.Add(obj);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug(){
		// DataListの差し替え
		TUserRecipeIngredientsVEntity.s_DataList	= dataList;

		// 保存
		TUserRecipeIngredientsVEntity.save();

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug(){
		// JsonListを検索してスタティック変数に値を渡す
		TUserRecipeIngredientsVEntity.load ();

		// Dataリストを装填する
		dataList = TUserRecipeIngredientsVEntity.s_DataList;

		// jsonListの差し替え
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<TUserRecipeIngredientsVEntity> dataList){
		jsonList.Clear ();

		foreach (TUserRecipeIngredientsVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}

/*
 * Debug tool for the avatar mission entity's saved list, run from the component's context menu. It
 * moves data between the inspector-editable jsonList, the hidden dataList and the shared static
 * BaseVEntity list, and calls the base save or load to persist it. Save from Jsons parses jsonList
 * into new entities and saves them. Load from Jsons only parses into dataList and saves nothing.
 * Save and Load go through dataList and then rewrite jsonList from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserAvatarMissionVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";
	[HideInInspector] public List<TUserAvatarMissionVEntity> dataList = new List<TUserAvatarMissionVEntity>();

	/// <remarks>
	/// データ保存（jsonList）
	/// </remarks>
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		// A new list replaces the shared one, so its earlier entries are dropped before saving;
		// dataList is not touched.
		BaseVEntity<TUserAvatarMissionVEntity>.s_DataList = new List<TUserAvatarMissionVEntity>();
		foreach( string json in jsonList )
		{
			TUserAvatarMissionVEntity data = TUserAvatarMissionVEntity.CreateInstance<TUserAvatarMissionVEntity>();
			JsonUtility.FromJsonOverwrite( json, data );
			BaseVEntity<TUserAvatarMissionVEntity>.s_DataList.Add( data );
		}
		BaseVEntity<TUserAvatarMissionVEntity>.save();
	}

	/// <remarks>
	/// データ取得（jsonList）
	/// </remarks>
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();
		foreach( string json in jsonList )
		{
			TUserAvatarMissionVEntity data = TUserAvatarMissionVEntity.CreateInstance<TUserAvatarMissionVEntity>();
			JsonUtility.FromJsonOverwrite( json, data );
			dataList.Add( data );
		}
	}

	/// <remarks>
	/// データ保存
	/// </remarks>
	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		// Shares the same list object rather than a copy, so later edits to dataList also change
		// the shared list until one of them is replaced.
		BaseVEntity<TUserAvatarMissionVEntity>.s_DataList = dataList;
		BaseVEntity<TUserAvatarMissionVEntity>.save();

		//データ出力
		setJsonsDebug( dataList );
	}

	/// <remarks>
	/// データ取得
	/// </remarks>
	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		//データ取得
		BaseVEntity<TUserAvatarMissionVEntity>.load();
		dataList = BaseVEntity<TUserAvatarMissionVEntity>.s_DataList;

		//データ出力
		setJsonsDebug( dataList );
	}
	private void setJsonsDebug( List<TUserAvatarMissionVEntity> dataList )
	{
		jsonList.Clear();
		foreach( TUserAvatarMissionVEntity data in dataList )
		{
			jsonList.Add( JsonUtility.ToJson( data ) );
		}
	}
}

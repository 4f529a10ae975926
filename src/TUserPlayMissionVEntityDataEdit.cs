/*
 * Editor debug helper for the play mission entity's persisted list, run from the context menu. It
 * converts between the visible jsonList, the hidden dataList and the static list that BaseVEntity
 * saves and loads. Save from Jsons replaces the static list with entities parsed from jsonList and
 * saves them. Load from Jsons parses into dataList only. Save and Load route through dataList and
 * refresh jsonList afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserPlayMissionVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";
	[HideInInspector] public List<TUserPlayMissionVEntity> dataList = new List<TUserPlayMissionVEntity>();

	/// <remarks>
	/// データ保存（jsonList）
	/// </remarks>
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		// Starting from a new list means any entries loaded earlier are discarded, not merged,
		// before save runs.
		BaseVEntity<TUserPlayMissionVEntity>.s_DataList = new List<TUserPlayMissionVEntity>();
		foreach( string json in jsonList )
		{
			TUserPlayMissionVEntity data = TUserPlayMissionVEntity.CreateInstance<TUserPlayMissionVEntity>();
			JsonUtility.FromJsonOverwrite( json, data );
			BaseVEntity<TUserPlayMissionVEntity>.s_DataList.Add( data );
		}
		BaseVEntity<TUserPlayMissionVEntity>.save();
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
			TUserPlayMissionVEntity data = TUserPlayMissionVEntity.CreateInstance<TUserPlayMissionVEntity>();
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
		BaseVEntity<TUserPlayMissionVEntity>.s_DataList = dataList;
		BaseVEntity<TUserPlayMissionVEntity>.save();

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
		BaseVEntity<TUserPlayMissionVEntity>.load();
		// After load, dataList points to the shared list object itself, so inspector edits change
		// it directly.
		dataList = BaseVEntity<TUserPlayMissionVEntity>.s_DataList;

		//データ出力
		setJsonsDebug( dataList );
	}
	private void setJsonsDebug( List<TUserPlayMissionVEntity> dataList )
	{
		jsonList.Clear();
		foreach( TUserPlayMissionVEntity data in dataList )
		{
			jsonList.Add( JsonUtility.ToJson( data ) );
		}
	}
}

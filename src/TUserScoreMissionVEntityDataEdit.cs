/*
 * Debug component for the score mission entity's saved list, driven from its context menu. Data
 * flows between the editable jsonList, the hidden dataList and the shared static BaseVEntity list
 * that the base save and load persist. Save from Jsons builds fresh entities from jsonList and
 * saves them. Load from Jsons only parses into dataList. Save and Load pass through dataList and
 * then rewrite jsonList.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserScoreMissionVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";
	[HideInInspector] public List<TUserScoreMissionVEntity> dataList = new List<TUserScoreMissionVEntity>();

	/// <remarks>
	/// データ保存（jsonList）
	/// </remarks>
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		// Replacing the shared list, rather than appending to it, makes the saved data match
		// jsonList exactly.
		BaseVEntity<TUserScoreMissionVEntity>.s_DataList = new List<TUserScoreMissionVEntity>();
		foreach( string json in jsonList )
		{
			TUserScoreMissionVEntity data = TUserScoreMissionVEntity.CreateInstance<TUserScoreMissionVEntity>();
			JsonUtility.FromJsonOverwrite( json, data );
			BaseVEntity<TUserScoreMissionVEntity>.s_DataList.Add( data );
		}
		BaseVEntity<TUserScoreMissionVEntity>.save();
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
			TUserScoreMissionVEntity data = TUserScoreMissionVEntity.CreateInstance<TUserScoreMissionVEntity>();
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
		BaseVEntity<TUserScoreMissionVEntity>.s_DataList = dataList;
		BaseVEntity<TUserScoreMissionVEntity>.save();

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
		BaseVEntity<TUserScoreMissionVEntity>.load();
		dataList = BaseVEntity<TUserScoreMissionVEntity>.s_DataList;

		//データ出力
		setJsonsDebug( dataList );
	}
	private void setJsonsDebug( List<TUserScoreMissionVEntity> dataList )
	{
		// Clearing first keeps jsonList an exact mirror of dataList, one JSON string per entity in
		// the same order.
		jsonList.Clear();
		foreach( TUserScoreMissionVEntity data in dataList )
		{
			jsonList.Add( JsonUtility.ToJson( data ) );
		}
	}
}

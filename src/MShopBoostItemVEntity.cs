/*
 * Declares a boost-item shop product record and an editor component for exchanging its records
 * with JSON text. Each JSON string becomes a new ScriptableObject instance filled by
 * JsonUtility.FromJsonOverwrite, and the instances go to dataList or to BaseVEntity's static list.
 * The save and load actions hand dataList and s_DataList to each other, then serialize every
 * record back into jsonList.
 */
using UnityEngine;
using System.Collections.Generic;
using VALVINOR.PlayerPrefsManagement;

public class MShopBoostItemVEntity : BaseVEntity<MShopBoostItemVEntity>, ISaveLoad{

	public int product_id;
	public int product_category_type;
	public string product_name;
	public string description;
	public int product_item_id;
	public string product_icon;
	public string product_num;
	public int price_type;
	public int price_num;
	public string price_text;
	public int sale_type;
	public string sale_label;
	public string end_at;
	public string detail_item_list;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}
public class MShopBoostItemVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MShopBoostItemVEntity> dataList = new List<MShopBoostItemVEntity>();

	[ContextMenu ("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<MShopBoostItemVEntity>.s_DataList = new List<MShopBoostItemVEntity> ();

		foreach (string json in jsonList) {
			MShopBoostItemVEntity vEntity = ScriptableObject.CreateInstance<MShopBoostItemVEntity> ();
			// Keys missing from the JSON leave fields at their defaults, e.g. price_num stays 0.
			JsonUtility.FromJsonOverwrite (json, vEntity);
			BaseVEntity<MShopBoostItemVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<MShopBoostItemVEntity>.save ();
	}
	[ContextMenu ("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		// Clears the list first so running the action twice yields one record per JSON string, not
		// two.
		dataList.Clear ();

		foreach (string json in jsonList) {
			MShopBoostItemVEntity vEntity = ScriptableObject.CreateInstance<MShopBoostItemVEntity> ();
			JsonUtility.FromJsonOverwrite (json, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu ("Save (Debug)")]
	public void saveDebug () {
		// The store now points at this component's list, not a copy of it.
		BaseVEntity<MShopBoostItemVEntity>.s_DataList = dataList;
		BaseVEntity<MShopBoostItemVEntity>.save ();

		setJsonsDebug (dataList);
	}
	[ContextMenu ("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MShopBoostItemVEntity>.load ();
		dataList = BaseVEntity<MShopBoostItemVEntity>.s_DataList;

		setJsonsDebug (dataList);
	}

	/// <summary>
	/// Serializes the records in list order; an empty list leaves jsonList empty.
	/// </summary>
	void setJsonsDebug (List<MShopBoostItemVEntity> dataList) {
		jsonList.Clear ();
		foreach (MShopBoostItemVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
}

/*
 * Store product record with separate iOS and Android product ids, price, sale and end fields; its
 * ISaveLoad methods forward to the load and save overloads taking SaveData.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MStoreItemVEntity : BaseVEntity<MStoreItemVEntity>, ISaveLoad{

	public int store_product_id;
	public string store_item_cd;
	public string product_name;
	public string product_description;
	public string product_id_ios;
	public string product_id_android;
	public string product_icon;
	public int product_num;
	public string price_label;
	public int price;
	public string comment;
	public int sale_type;
	public string sale_label;
	public string end_at;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}

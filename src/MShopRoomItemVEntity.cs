/*
 * Room-item shop product record with category, item, price and sale fields; explicit ISaveLoad
 * methods forward to the load and save overloads taking SaveData.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MShopRoomItemVEntity : BaseVEntity<MShopRoomItemVEntity>, ISaveLoad{

	public int product_id;
	public int product_category_type;
	public string product_name;
	public string description;
	public int product_item_id;
	public string product_item_img;
	public string product_num;
	public int price_type;
	public int price;
	public string price_text;
	public int sale_type;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}

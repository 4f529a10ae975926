/*
 * Item record carrying a point value; its explicit ISaveLoad methods forward to the load and save
 * overloads that take SaveData.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MItemPointVEntity : BaseVEntity<MItemPointVEntity>, ISaveLoad{

	public string item_type;
	public string item_cd;
	public string item_name;
	public string item_description;
	public int point;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		save (iSaveData);
	}
}

/*
 * Login bonus record with sort order, type, texts and an expiry string; ISaveLoad calls forward to
 * the load and save overloads taking SaveData.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MLoginBonusVEntity : BaseVEntity<MLoginBonusVEntity>, ISaveLoad{

	public int login_bonus_id;
	public int login_bonus_sort;
	public string login_bonus_type;
	public string window_type;
	public string login_bonus_title;
	public string login_bonus_description;
	public string expire_date;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}

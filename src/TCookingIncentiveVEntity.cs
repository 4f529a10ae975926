/*
 * Cooking incentive record with code, name, description and skill name; ISaveLoad forwards to the
 * load and save overloads taking SaveData.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class TCookingIncentiveVEntity : BaseVEntity<TCookingIncentiveVEntity>, ISaveLoad{

	public string incentive_cd;
	public string incentive_name;
	public string incentive_description;
	public string avatar_skill_name;
	void ISaveLoad.load(SaveData iSaveData)
	{
		this.load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		this.save (iSaveData);
	}
}

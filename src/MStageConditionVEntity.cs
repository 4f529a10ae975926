/*
 * Stage condition record: a stage id, condition code, count and sort value; ISaveLoad forwards to
 * the SaveData overloads.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MStageConditionVEntity : BaseVEntity<MStageConditionVEntity>, ISaveLoad{

	public int stage_id;
	public string condition_cd;
	public int condition_num;
	public int sort;
	void ISaveLoad.load(SaveData iSaveData)
	{
		load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		save (iSaveData);
	}
}

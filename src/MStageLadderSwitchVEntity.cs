/*
 * Ladder switch record tying a stage id, switch code and switch color to a ladder code; ISaveLoad
 * forwards to the SaveData overloads.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MStageLadderSwitchVEntity : BaseVEntity<MStageLadderSwitchVEntity>, ISaveLoad{

	public int stage_id;
	public string switch_cd;
	public string switch_color;
	public string ladder_cd;
	void ISaveLoad.load(SaveData iSaveData)
	{
		load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		save (iSaveData);
	}
}

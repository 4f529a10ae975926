/*
 * Ladder button record pairing a trigger code with a ladder code; ISaveLoad forwards to the
 * SaveData load and save overloads.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MRandLadderButtonVEntity : BaseVEntity<MRandLadderButtonVEntity>, ISaveLoad{

	public string trigger_cd;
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

/*
 * Obstacle button record joining trigger, spawn and obstacle codes; its ISaveLoad methods forward
 * to the load and save overloads taking SaveData.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MObstacleButtonVEntity : BaseVEntity<MObstacleButtonVEntity>, ISaveLoad{

	public string trigger_cd;
	public string spawn_cd;
	public string obstacle_cd;
	void ISaveLoad.load(SaveData iSaveData)
	{
		load (iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData)
	{
		save (iSaveData);
	}
}

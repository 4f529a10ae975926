/*
 * Holds one stage's clear counts and score, filled by field name from server JSON; the ISaveLoad
 * members forward SaveData to BaseVEntity's load and save.
 */
using UnityEngine;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;

[System.Serializable]
public class TUserStageVEntity : BaseVEntity<TUserStageVEntity>, ISaveLoad
{
	public int stage_id;
	public int clear_star_num;
	public int clear_num;
	public int clear_score;

    void ISaveLoad.load(SaveData iSaveData)
    {
        load(iSaveData);
    }

    void ISaveLoad.save(SaveData iSaveData)
    {
        save(iSaveData);
    }
}

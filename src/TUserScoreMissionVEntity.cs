/*
 * A persisted mission record built on BaseVEntity, whose public fields hold mission and reward
 * data. Its two explicit ISaveLoad methods forward the SaveData unchanged to the base class's load
 * and save.
 */
using UnityEngine;

public class TUserScoreMissionVEntity : BaseVEntity<TUserScoreMissionVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
    public string mission_cd;
    public string mission_title;
    public string mission_text;
    public int mission_num;
    public int user_num;
    public string receipt_flg;
    public string incentive_cd;
    public string incentive_name;
    public string incentive_description;
    public int incentive_num;

    // Methods

    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData)
    {
       
        this.load(iSaveData);
    }

    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData)
    {
       
       this.save(iSaveData);
    }

}

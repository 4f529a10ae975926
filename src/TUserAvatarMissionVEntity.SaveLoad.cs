using UnityEngine;

/// <summary>
/// The avatar mission entity's ISaveLoad members, through which the save system loads and saves it;
/// both forward to the load and save methods inherited from the base entity.
/// </summary>
public partial class TUserAvatarMissionVEntity : BaseVEntity<TUserAvatarMissionVEntity>, VALVINOR.PlayerPrefsManagement.ISaveLoad
{
    // Methods

    void VALVINOR.PlayerPrefsManagement.ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData)
    {
       
        // Forwards to the inherited load so the save system and the base class share one code
        // path.
        this.load(iSaveData);
    }

    void VALVINOR.PlayerPrefsManagement.ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData)
    {
       
       this.save(iSaveData);
    }

}

/*
 * Holds one invitation row: its method, title, message and URL.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MInvitationVEntity : BaseVEntity<MInvitationVEntity>, ISaveLoad
{
	/// <summary>招待方法</summary>
	public string invitation_type;
	/// <summary>招待タイトル</summary>
	public string invitation_title;
	/// <summary>招待メッセージ</summary>
	public string invitation_message;
	/// <summary>招待URL</summary>
	public string invitation_url;

    #region implemented methods

    void ISaveLoad.load(SaveData iSaveData)
    {
        // An explicit member is not callable by simple name, so this call binds to the load
        // overload taking a SaveData.
        this.load(iSaveData);
    }

    void ISaveLoad.save(SaveData iSaveData)
    {
        // Without this., the call binds the same way as the load call above.
        save(iSaveData);
    }

    #endregion
}

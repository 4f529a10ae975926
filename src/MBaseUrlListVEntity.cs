/*
 * Holds the base URLs for API calls, assets, the web view and event banner images.
 */
using UnityEngine;
using VALVINOR.PlayerPrefsManagement;

public class MBaseUrlListVEntity : BaseVEntity<MBaseUrlListVEntity>, ISaveLoad
{
	/// <summary>API通信のURL</summary>
	public string api_path;
	/// <summary>アセット取得のURL</summary>
	public string asset_path;
	/// <summary>WebView用URL</summary>
	public string web_path;
    /// <summary>画像URL（イベントバナー）</summary>
    public string event_banner_path;
    
    #region implemented methods

    void ISaveLoad.load(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        // Explicit interface members cannot be called by simple name, so this.load binds to the
        // SaveData overload and not back to this method.
        this.load(iSaveData);
    }

    void ISaveLoad.save(VALVINOR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }

    #endregion
}

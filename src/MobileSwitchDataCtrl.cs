/*
 * Posts a user request to one of three server paths and applies the reply to local state.
 * saveAsync picks the path from the api type, builds the form fields, waits on POSTAsync, then
 * parses the JSON reply. When return_cd is 0, the returned user replaces the stored one. For type
 * 2 with low AP, the recovery time is also written to SaveData. The caller learns the outcome only
 * through the callback, while getInvitation just reads a cached list.
 */
using System.Collections;
using System.Collections.Generic;
using VALVINOR;
using BR.MiniJSON;
using VALVINOR.PlayerPrefsManagement;
using UnityEngine;
using UnityEngine.Events;
using System;

public class MobileSwitchDataCtrl : DataCtrl
{
    private const string URLSI = "ms/smsi";

    private const string URLCM = "ms/scms";

    private const string URLSM = "ms/sms";

    private static MobileSwitchDataCtrl sInstance;

    private MobileSwitchDataCtrl()
    {
    }

    /// <summary>
    /// Created on first access and reused afterwards; the private constructor blocks any other
    /// instance.
    /// </summary>
    public static MobileSwitchDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new MobileSwitchDataCtrl();
            }
            return sInstance;
        }
    }

    /// <summary>
    ///     引き継ぎID情報取得
    /// </summary>
    public List<MInvitationVEntity> getInvitation()
    {
        // Reloads the cache from storage on each call and returns the shared static list itself.
        BaseVEntity<MInvitationVEntity>.load();
        return BaseVEntity<MInvitationVEntity>.s_DataList;
    }

    public IEnumerator saveAsync(int iUserId, string iLang, int iApiType, string iMobileSwitchId, string iMobileSwitchPassword, UnityAction<int, int> iCallBack)
    {
        var aUrl = string.Empty;

        // Maps 0, 1 and 2 to the three paths; any other value leaves aUrl as the empty string,
        // which is still posted.
        switch (iApiType)
        {
            case 0:
                aUrl = URLSI;
                break;
            case 1:
                aUrl = URLCM;
                break;
            case 2:
                aUrl = URLSM;
                break;
        }
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        // Only type 2 sends the id, password and device fields; types 0 and 1 send just user_id
        // and lang.
        if (iApiType == 2)
        {
            aOpenWith.Add("mobile_switch_id", iMobileSwitchId);
            aOpenWith.Add("mobile_switch_pass", iMobileSwitchPassword);
            aOpenWith.Add("os_type", "2");
            aOpenWith.Add("device_os", SystemInfo.operatingSystem);
            aOpenWith.Add("device_name", SystemInfo.deviceModel);
        }

        IEnumerator aIterator = POSTAsync(aUrl, aOpenWith);
        yield return aIterator;
        // When the POSTAsync iterator finishes, its Current holds the raw response text, which is
        // parsed here into a dictionary.
        string aData = aIterator.Current.ToString();
        Dictionary<string, object> aJson = new Dictionary<string, object>();
        aJson = (Dictionary<string, object>)Json.Deserialize(aData);
        if (isReturnedError(aData))
        {
            Debug.LogError("User data not returned.");
        }
        else if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            TUserVEntity aUserEntity = deserializeToEntity<TUserVEntity>(aJson[BaseVEntity<TUserVEntity>.s_SaveKey]);
            if (aUserEntity == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                UserDataCtrl aDataCtrl = new UserDataCtrl();
                aDataCtrl.replaceUser(aUserEntity);
                // Example: type 2 with ap 3 stores the recovery time; ap of 5 or more, or types 0
                // and 1, leave the stored time untouched.
                if ((iApiType == 2) && (aUserEntity.ap < 5))
                {
                    // The server's time text is parsed and rewritten as "yyyy/MM/dd HH:mm:ss"
                    // before it is stored under TimeCtrl's prefix and AP-time key.
                    var aAPRecoveryDateTime = DateTime.Parse(Convert.ToString(aJson["recovery_ap_remaining_time"]));
                    SingletonMonoBehaviour<SaveData>.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME,
                        aAPRecoveryDateTime.ToString("yyyy/MM/dd HH:mm:ss"));
                }
            }
        }
        // Reached after every branch, including the logged failures, passing the server's
        // return_cd and the api type back.
        iCallBack(Convert.ToInt32(aJson["return_cd"]), iApiType);
    }

}

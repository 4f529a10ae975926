/*
 * Keeps the cached present-box list in step with the server and answers queries about it. loadAsyc
 * fetches the whole box and overwrites the cache. saveAsyc routes to a single or bulk receive; on
 * success, each writes the returned box list and user back before calling the callback. The read
 * methods reload the cache from storage each time and then filter or count it. setUserBulkReturn
 * refreshes only the user and reports its ap_auto_return flag.
 */
using System.Collections;
using System.Collections.Generic;
using BR.MiniJSON;
using UnityEngine;
using System;
using System.Linq;

public class PresentDataCtrl : DataCtrl
{
    private static PresentDataCtrl pInstance;
    private static readonly string pURL = "p/gpbl";  //  Get
    private static readonly string sURL = "p/spi";  //   Set
    private static readonly string bURL = "p/sbpi";  //   Set Bulk
    private static readonly string uURL = "p/subr";  //   User Bulk

    public PresentDataCtrl() { }

    /// <summary>
    /// A public constructor also exists, so instances besides this shared one can be made.
    /// </summary>
    public static PresentDataCtrl Instance
    {
        get
        {
            if (pInstance == null)
            {
                pInstance = new PresentDataCtrl();
            }
            return pInstance;
        }

    }


    /// <summary>
    /// プレゼントBOX取得
    /// </summary>
    //  Async Functions
    //=== Get ===
    public IEnumerator loadAsyc()
    {
        IEnumerator pIterator = POSTAsync(pURL, null);
        yield return pIterator;

        string pData = pIterator.Current.ToString();
        Dictionary<string, object> pJson = (Dictionary<string, object>)Json.Deserialize(pData);
        // The reply's list under the entity's save key replaces the cache wholesale, so presents
        // missing from the reply disappear locally.
        List<TUserPresentBoxVEntity> pxEntities = deserializeToEntities<TUserPresentBoxVEntity>((List<object>)pJson[BaseVEntity<TUserPresentBoxVEntity>.s_SaveKey]);
        BaseVEntity<TUserPresentBoxVEntity>.s_DataList = pxEntities;
        BaseVEntity<TUserPresentBoxVEntity>.save();

        yield break;
    }

    public bool getPresentReleasable()
    {
        BaseVEntity<TUserPresentBoxVEntity>.load();
        // True when any cached present has receipt_flg "0"; false for a missing list or an empty
        // one.
        return BaseVEntity<TUserPresentBoxVEntity>.s_DataList == null ? false : BaseVEntity<TUserPresentBoxVEntity>.s_DataList.Any(x => x.receipt_flg == "0");
    }

    //=== Set ===
    public IEnumerator saveAsyc( int iApiType, int iPresentBoxID, UserDataCtrl userDataCtrl, UnityEngine.Events.UnityAction<int> iCallBack )
    {
        // Type 1 receives one present and type 2 receives all; any other value finishes without a
        // request and without calling the callback.
        switch (iApiType)
        {
            case 1:
                //プレゼント受け取り
                yield return setPresentItem(iApiType, iPresentBoxID, userDataCtrl, iCallBack);
                break;

            case 2:
                //  プレゼントを一括受け取り
                yield return setBulkPresentItem(iApiType, userDataCtrl, iCallBack);
                break;

            default:
                break;
        }

        yield break;
    }

    private IEnumerator setPresentItem(int iApiType, int iPresentBoxID, UserDataCtrl userDataCtrl, UnityEngine.Events.UnityAction<int> iCallBack)
    {
        Dictionary<string, object> sOpenWith = new Dictionary<string, object>();
        //  プレゼントBOX
        sOpenWith.Add("present_box_id", iPresentBoxID);
        IEnumerator sIterator = POSTAsync(sURL, sOpenWith);
        yield return sIterator;

        string sData = sIterator.Current.ToString();
        Dictionary<string, object> sJson = (Dictionary<string, object>)Json.Deserialize(sData);
        // Yields the parsed dictionary before acting on it, so whatever drives this iterator sees
        // one extra step with it as Current.
        yield return sJson;
        // Only return_cd 0 updates the caches and calls the callback; other codes log a warning
        // and the callback never runs.
        if (Convert.ToInt32(sJson["return_cd"]) == 0)
        {
            TUserVEntity sUserEntity = deserializeToEntity<TUserVEntity>(sJson[BaseVEntity<TUserVEntity>.s_SaveKey]);
            List<TUserPresentBoxVEntity> sPresTEntity = deserializeToEntities<TUserPresentBoxVEntity>((List<object>)sJson[BaseVEntity<TUserPresentBoxVEntity>.s_SaveKey]);
            // The present list is stored even when the user entity is missing; only the user
            // replacement is skipped on null.
            BaseVEntity<TUserPresentBoxVEntity>.s_DataList = sPresTEntity;
            BaseVEntity<TUserPresentBoxVEntity>.save();
            if (sUserEntity != null)
            {
                userDataCtrl.replaceUser(sUserEntity);
            }
            iCallBack(iApiType);
        }
        else
        {
            Debug.LogWarning("Not PresentData");
        }
    }

    private IEnumerator setBulkPresentItem(int iApiType, UserDataCtrl userDataCtrl, UnityEngine.Events.UnityAction<int> iCallBack)
    {
        // No present id is sent for the bulk receive, unlike setPresentItem; the reply is handled
        // the same way.
        IEnumerator bIterator = POSTAsync(bURL, null);
        yield return bIterator;

        string bData = bIterator.Current.ToString();
        Dictionary<string, object> bJson = (Dictionary<string, object>)Json.Deserialize(bData);
        yield return bJson;
        if (Convert.ToInt32(bJson["return_cd"]) == 0)
        {
            TUserVEntity sUserEntity = deserializeToEntity<TUserVEntity>(bJson[BaseVEntity<TUserVEntity>.s_SaveKey]);
            List<TUserPresentBoxVEntity> sPresTEntity = deserializeToEntities<TUserPresentBoxVEntity>((List<object>)bJson[BaseVEntity<TUserPresentBoxVEntity>.s_SaveKey]);
            BaseVEntity<TUserPresentBoxVEntity>.s_DataList = sPresTEntity;
            BaseVEntity<TUserPresentBoxVEntity>.save();
            if (sUserEntity != null)
            {
                userDataCtrl.replaceUser(sUserEntity);
            }
            iCallBack(iApiType);
        }
        else
        {
            Debug.LogWarning("Not PresentData");
        }
    }

    public IEnumerator setUserBulkReturn( UserDataCtrl userDataCtrl, UnityEngine.Events.UnityAction<bool> iCallBack)
    {
        Dictionary<string, object> uOpenWith = new Dictionary<string, object>();
        // Posts an empty dictionary, where the bulk receive posts null.
        IEnumerator uIterator = POSTAsync(uURL, uOpenWith);
        yield return uIterator;

        string uData = uIterator.Current.ToString();
        Dictionary<string, object> uJson = (Dictionary<string, object>)Json.Deserialize(uData);
        yield return uJson;
        if (Convert.ToInt32(uJson["return_cd"]) == 0)
        {
            TUserVEntity sUserEntity = deserializeToEntity<TUserVEntity>(uJson[BaseVEntity<TUserVEntity>.s_SaveKey]);
            if (sUserEntity != null)
            {
                userDataCtrl.replaceUser(sUserEntity);
            }
            // Reads the user back through userDataCtrl, so the flag reflects the user just
            // replaced, or the earlier one when none came back; it is true only for "1". On a
            // non-zero code, nothing is logged and the callback is skipped.
            iCallBack(userDataCtrl.getUser().ap_auto_return.Equals("1"));
        }
    }

    //  General Functions
    private List<TUserPresentBoxVEntity> getPresent()
    {
        BaseVEntity<TUserPresentBoxVEntity>.load();
        return BaseVEntity<TUserPresentBoxVEntity>.s_DataList;
    }

    /// <summary>
    /// プレゼント一覧取得
    /// </summary>
    public List<TUserPresentBoxVEntity> getPresentBoxList(string iRecipeFlg)
    {
        List<TUserPresentBoxVEntity> list = getPresent();
        if (list != null)
        {
            // Example: with flag "0" and matching ids 7, 2 and 5, the result is 2, 5, 7; returns
            // null, not an empty list, when nothing is cached.
            return list.Where(arg => arg.receipt_flg == iRecipeFlg).OrderBy(arg => arg.present_box_id).ToList();
        }
        return null;
    }


    /// <summary>
    /// Counts every cached present regardless of receipt_flg.
    /// </summary>
    public int getPresentNum()
    {
        BaseVEntity<TUserPresentBoxVEntity>.load();
        // Gives 0 when the cache holds no list, like the null checks in the other readers.
        return BaseVEntity<TUserPresentBoxVEntity>.s_DataList == null ? 0 : BaseVEntity<TUserPresentBoxVEntity>.s_DataList.Count;
    }
}

/*
 * Registers an ad incentive by posting its key to the server. When the reply's return_cd is 0, it
 * stores the returned user and passes the returned incentive entity to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using VALVINOR;
using BR.MiniJSON;
using UnityEngine;
using UnityEngine.Events;

public class AdsIncentiveDataCtrl : DataCtrl {

	private static readonly string aURL = "ai/sai";

	private static AdsIncentiveDataCtrl adsInstance;
	/// <summary>
	/// One UserDataCtrl shared by every instance, used here to replace the stored user after a
	/// successful reply.
	/// </summary>
	private static UserDataCtrl m_userDataCtrl = new UserDataCtrl();

	public AdsIncentiveDataCtrl()
	{
	}

	//広告ユニット広告について

	public static AdsIncentiveDataCtrl Instance
	{
		get
		{
			if (adsInstance == null)
			{
				adsInstance = new AdsIncentiveDataCtrl();
			}
			
			return adsInstance;
		}
	}

	/// <summary>
	/// 広告インセンティブ登録
	/// </summary>
	/// <returns>The user async.</returns>
	public IEnumerator setAdsIncentive(string iAdsKey, UnityAction<MAdsIncentiveVEntity> iCallBack)
	{
		Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
		aOpenWith.Add("ads_key", iAdsKey);
		var aIterator = POSTAsync(aURL, aOpenWith);
		yield return aIterator;
		Dictionary<string, object> deserialized = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());
			yield return deserialized;
		if (Convert.ToInt32(deserialized["return_cd"])==0){
			TUserVEntity aEntity = deserializeToEntity<TUserVEntity>(deserialized[BaseVEntity<TUserVEntity>.s_SaveKey]);
			
			MAdsIncentiveVEntity aAdsEntity = deserializeToEntity<MAdsIncentiveVEntity>(deserialized[BaseVEntity<MAdsIncentiveVEntity>.s_SaveKey]);
			
			// With no user in the reply, the error is logged and the callback is not invoked, so
			// the caller gets no result.
			if (aEntity == null)
			{
				Debug.LogError("User data not returned.");
			}
			else
			{
				// The user is replaced before the callback runs, so the callback already sees the
				// updated user.
				m_userDataCtrl.replaceUser(aEntity);
				if (iCallBack != null){
					iCallBack(aAdsEntity);
				}
			}
		} 
	}
		
}

/*
 * Posts a caller-supplied request through the shared DataCtrl pipeline and passes the reply,
 * parsed by MiniJSON into a dictionary, to a callback. The single instance is created lazily
 * through Instance, and the private constructor prevents any other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BR.MiniJSON;
using UnityEngine.Events;

public class AcquisitionDataCtrl : DataCtrl
{

	private static AcquisitionDataCtrl sInstance;

	private AcquisitionDataCtrl() {}

	public static AcquisitionDataCtrl Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new AcquisitionDataCtrl();
			}
			
			return sInstance;
		}
	}

	/// <summary>
	/// POSTして返却値
	/// </summary>
	/// <returns>The entity async.</returns>
	/// <param name="iUrl">URL</param>
	public IEnumerator loadEntityAsync(string iUrl, Dictionary<string, object> aOpenWith, UnityAction<Dictionary<string,object>> iCallBack)
	{
		var aIterator = POSTAsync(iUrl, aOpenWith);
		yield return aIterator;
		
		var aData = aIterator.Current.ToString();
		
		var aJson = (Dictionary<string, object>)Json.Deserialize(aData);
		iCallBack(aJson);
	}

}

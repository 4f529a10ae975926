/*
 * Resolves web page URLs. getUrl maps an int to a UrlType and returns its EnumText key. loadAsyc
 * posts that key with the user id to the server and passes the returned Url to the callback.
 */
using BR.MiniJSON;
using EnumExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class WebViewDataCtrl : DataCtrl
{
	[Flags]
	public enum UrlType
	{
		[EnumText("html_aosct")]AOSCT,
		[EnumText("html_aos")]AOS,
	}
	private static readonly string SSGURL = "ss/guwc";   //WEBページアドレスURL取得

	private static WebViewDataCtrl sInstance;

	private WebViewDataCtrl() { }
	/// インスタンス
	public static WebViewDataCtrl Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new WebViewDataCtrl();
			}
			return sInstance;
		}
	}

	public string getUrl(int iUrlType)
	{
		// Enum.ToObject accepts any int; for example, 0 gives AOSCT and 1 gives AOS.
		UrlType type = (UrlType)Enum.ToObject(typeof(UrlType), iUrlType);
		return type.GetText();
	}

	/// WEBページアドレスURL取得
	public IEnumerator loadAsyc(int iUserId, string iUrl, int iWebType, bool iViewFlag, UnityAction<string, int, bool> iCallback)
	{
		string aData = string.Empty;
		var aOpenWith = new Dictionary<string, object>{
		{"user_id",iUserId},
		{"lang","Japanese"},
		{"url_key",iUrl},
		};
		// The language sent is always fixed to Japanese.
		var aIterator = POSTAsync(SSGURL, aOpenWith);
		yield return aIterator;
		aData = aIterator.Current.ToString();

		// An error response is logged and parsing stops.
		if (isReturnedError(aData))
		{
			Debug.LogError("User data not returned.");
			yield break;
		}
		var aJson = (Dictionary<string, object>)Json.Deserialize(aData);

		// iWebType and iViewFlag are passed through unchanged for the caller's use.
		iCallback(aJson["Url"].ToString(), iWebType, iViewFlag);
	}


}

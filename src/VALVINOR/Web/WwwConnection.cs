/*
 * Runs a WWW request as a coroutine on a MonoBehaviour the caller supplies, and records either the
 * finished WWW or a timeout. The caller yields on the returned Coroutine, then reads isTimeOut and
 * getResult.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VALVINOR.Web {
public class WwwConnection {
	
	private const float	DEF_TIME_SPAN	= 30f;
	
	private bool	mIsTimeOut;
	private WWW		mResult;
	
	public WWW getResult() {
		return mResult;
	}
	
	public bool isTimeOut() {
		return mIsTimeOut;
	}
	
	public void reset() {
		mResult = null;
		mIsTimeOut = false;
	}
	
	/**
	 * WWWによるWeb接続を行う.
	 */
	public YieldInstruction request( SendParamType iType, string iUrl, WWWForm iParam, MonoBehaviour iMonoBehavior, float iTimeOutSpan = DEF_TIME_SPAN ) {
		return iMonoBehavior.StartCoroutine( connection( iType, iUrl, iParam, iTimeOutSpan ) );
	}
	
	private IEnumerator connection( SendParamType iType, string iUrl, WWWForm iParam, float iTimeOutSpan = DEF_TIME_SPAN ) {
		reset();
		
		WWW aWWW = null;
		if ( iType == SendParamType.GET ) {
			if ( iParam != null ) {
				String aPostString = System.Text.Encoding.UTF8.GetString( iParam.data );
				// For GET, the form's encoded body becomes the query string.
				iUrl = iUrl + "?" + aPostString;
			}
			Debug.Log(iUrl);
			aWWW = new WWW( iUrl );
		} else {
			aWWW = new WWW( iUrl, iParam);
		}
		
		// Real time ignores Time.timeScale; with 30 seconds and a start at 12.5, the wait ends at
		// 42.5.
		float aEndTime = Time.realtimeSinceStartup + iTimeOutSpan;
		while ( !aWWW.isDone && Time.realtimeSinceStartup < aEndTime ) {
			yield return null;
		}
		
		mIsTimeOut = !aWWW.isDone;
		mResult = aWWW;
	}
}
}

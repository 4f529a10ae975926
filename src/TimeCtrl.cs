/*
 * Computes AP recovery timing from a saved timestamp and a server time, and runs per-frame
 * countdown coroutines. Both returnMinutes overloads read the time saved under _prefix and
 * _keyAPTIME, take the seconds elapsed up to the server time, and compare them with one recovery
 * interval of _restAPMinutes minutes, with AP capped at MAXAPI. Each countdown coroutine adds
 * Time.deltaTime to its own field, updates a remaining-seconds value or a text once per whole
 * second, and fires its callback when the target is reached, or at once if the time scale is zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using VALVINOR.PlayerPrefsManagement;

//　制限時間に応じた経過時間表示用
public class TimeCtrl : MonoBehaviour
{
	/// <summary>
	/// AP cap; recovery counts stop at this value.
	/// </summary>
	private const int MAXAPI = 5;

	private float m_Second;

	private float m_ApSecond;

	private float m_PushAPSecond;

	private float m_PushTCSecond;

	private static TimeCtrl sInstance;

	#region プロパティ

	//　プレフィックス
	private static readonly string PREFIX = "_brazil";

	//　AP時刻
	private static readonly string KEY_APTIME = "_recoveryApRemainingTime";

	/// <summary>
	/// Remaining whole seconds, updated by timeTCPushCount for other code to poll.
	/// </summary>
	public int m_PushTCRemainingTime = 0;

	/// <summary>
	/// Remaining whole seconds, updated by timeAPPushCount for other code to poll.
	/// </summary>
	public int m_PushAPRemainingTime = 0;

	public string _prefix
	{
		get
		{
			return TimeCtrl.PREFIX;
		}
	}

	public string _keyAPTIME
	{
		get
		{
			return TimeCtrl.KEY_APTIME;
		}
	}

	//　インスタンス
	public static TimeCtrl Instance
	{
		get
		{
			if (sInstance == null) {
				sInstance = new TimeCtrl ();
			}
			return sInstance;
		}
	}

	#endregion

	private void Start()
	{
		m_Second = 0f;

		m_ApSecond = 0f;

		m_PushAPSecond = 0f;

		m_PushTCSecond = 0f;
	}

	/// <summary>
	/// AP回復までの秒数を返す
	/// </summary>
	/// <returns></returns>
	public int returnMinutes (int iAP , string iSeverTime) {

		int aReturnMinutes = 0;

		//データがなければ
		if (SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, System.String.Empty)  == System.String.Empty) {
			return 0;
		}

		int totaltime = 0;

		// One AP recovers per charging_second seconds.
		int charging_second = AppDefine.instance._nums._restAPMinutes * 60;

		DateTime aNow = System.DateTime.Parse (SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, System.String.Empty));

		DateTime serverNow = System.DateTime.Parse (iSeverTime);

		TimeSpan reStTime = serverNow - aNow;

		totaltime = (int)reStTime.TotalSeconds;

		// Seconds left in the current recovery interval; negative once the interval has passed.
		int time = (charging_second) - totaltime; 

		//5apを超えているかを判定
		if (charging_second <= totaltime)  //回復時間を超えている
		{
			aReturnMinutes = totaltime / charging_second; //かかった時間を回復時間で割って現在の回復APが出てきます

			if (MAXAPI <= (aReturnMinutes + iAP)) {
				// -1 means the recovered AP already reaches the cap.
				return -1;
			}

			// Returns seconds until AP is full, e.g. with a 300 s interval, iAP 1 and 700 s
			// elapsed: time is -400, two AP recovered, so -400 + 600 + (5 - 4) * 300 = 500.
			return time + (aReturnMinutes * (AppDefine.instance._nums._restAPMinutes * 60)) + ((MAXAPI - (iAP + aReturnMinutes + 1)) * (AppDefine.instance._nums._restAPMinutes * 60));

		}
		else //回復時間を超えていない
		{
			// E.g. a 300 s interval, iAP 3 and 100 s elapsed give 200 + (5 - 4) * 300 = 500
			// seconds until full.
			return time + ( (MAXAPI - ( iAP + 1)) *  (AppDefine.instance._nums._restAPMinutes * 60));
		}

	}

	/// <summary>
	/// 回復時間を計算し、回復できる場合は回復させる 
	/// </summary>
	public void returnMinutes (int iAP , string iSeverTime , ref int m_TotalTime , ref bool iRecoveryFlag) {
		//データがなければ
		if (SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, System.String.Empty)  == System.String.Empty) {
			// With no saved time the caller is told recovery may proceed, and m_TotalTime is left
			// unchanged.
			iRecoveryFlag = true;
			return;
		}

		int aReturnMinutes = 0;
		int totaltime = 0;

		int charging_second = AppDefine.instance._nums._restAPMinutes * 60;

		DateTime aNow = System.DateTime.Parse (SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, System.String.Empty));

		DateTime serverNow = System.DateTime.Parse (iSeverTime);

		TimeSpan reStTime = serverNow - aNow;

		totaltime = (int)reStTime.TotalSeconds;

		// Same meaning as time in the first overload; it is written back to the caller even when
		// no AP is recovered.
		m_TotalTime = (charging_second) - totaltime; 
		//経過時間が０でなくて、回復時間以上過ぎていた時
		if ((totaltime != 0) && charging_second <= totaltime)
		{
			// Integer division floors: 700 s over 300 s gives 2 AP.
			aReturnMinutes = totaltime / charging_second; //かかった時間に通常回復の分を割って現在の回復APが出てきます

			iRecoveryFlag = true;

			int diffMinustes = MAXAPI - iAP;

			// The server is asked for at most MAXAPI - iAP points, e.g. iAP 4 with 3 intervals
			// passed requests 1.
			if (diffMinustes < aReturnMinutes) {
				// The request runs as a coroutine on SceneCtrl, so this method returns before the
				// recovery completes.
				SceneCtrl.GetInstance().StartCoroutine(new UserDataCtrl().recoveryAPAsync(new UserDataCtrl().getUser().user_id, "Japanese", diffMinustes , false));
			} else {
				SceneCtrl.GetInstance().StartCoroutine(new UserDataCtrl().recoveryAPAsync(new UserDataCtrl().getUser().user_id, "Japanese", aReturnMinutes , false));
			} 
		}
	}

	/// <summary>
	/// 制限時間(iTime)の残り秒数を計測する
	/// </summary>
	/// <param name="iTime">Time.</param>
	/// <param name="iCallBack">Call back.</param>
	public IEnumerator timeTCPushCount (int iTime ,UnityAction<bool> iCallBack)
	{
		m_PushTCSecond = 0;

		int aTime = iTime;
		int aOldTime = 0;
		bool aTimeOut = false;

		// With a time scale of zero the loop is skipped and the callback fires at once.
		if (Time.timeScale > 0)
		{
			while (!aTimeOut)
			{
				m_PushTCSecond += Time.deltaTime;

				if (m_PushTCSecond >= iTime)
				{
					aTimeOut = true;
				}

				// Decrements once per whole second crossed; a frame longer than one second still
				// subtracts only 1.
				if (aOldTime != (int)m_PushTCSecond)
				{
					aOldTime = (int)m_PushTCSecond;
					aTime--;
					m_PushTCRemainingTime = aTime;
				}

				yield return null;
			}
		}
		iCallBack(true);
	}

	/// <summary>
	/// 指定秒数分の処理
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="iTime">Time.</param>
	/// <param name="iCallBack">Call back.</param>
	public IEnumerator timeCount(int iTime,UnityAction<int> iCallBack)
	{
		m_Second = 0;

		bool aTimeOut = false;

		if (Time.timeScale > 0)
		{
			while (!aTimeOut)
			{
				m_Second += Time.deltaTime;

				// The flag is set before the yield, so the callback comes one frame after the
				// target is reached.
				if (m_Second >= iTime)
				{
					Debug.Log ("Finish!!");
					aTimeOut = true;
				}

				yield return null;

			}
		}
		// Always passes 1.
		iCallBack(1);
	}

	/// <summary>
	/// 制限時間(iTime)の残り秒数を計測する
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="iTime">Time.</param>
	/// <param name="iCallBack">Call back.</param>
	public IEnumerator timeAPPushCount (int iTime ,UnityAction<bool> iCallBack)
	{
		m_PushAPSecond = 0;

		int aTime = iTime;
		int aOldTime = 0;
		bool aTimeOut = false;

		if (Time.timeScale > 0)
		{
			while (!aTimeOut)
			{
				m_PushAPSecond += Time.deltaTime;

				if (m_PushAPSecond >= iTime)
				{
					aTimeOut = true;
				}

				if (aOldTime != (int)m_PushAPSecond)
				{
					aOldTime = (int)m_PushAPSecond;
					aTime--;
					m_PushAPRemainingTime = aTime;
				}

				yield return null;
			}
		}
		iCallBack(true);
	}

	/// <summary>
	/// 指定秒数分の処理
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="iTime">Time.</param>
	/// <param name="iTimeText">Time text.</param>
	/// <param name="iAP">AP.</param>
	/// <param name="iCallBack">Call back.</param>
	public IEnumerator timeCount(int iTime , Text iTimeText , int iAP ,UnityAction<int> iCallBack)
	{
		m_ApSecond = 0;

		int aTime = iTime;
		int aOldTime = 0;
		bool aTimeOut = false;

		if (Time.timeScale > 0)
		{
			while (!aTimeOut)
			{
				m_ApSecond += Time.deltaTime;

				if (m_ApSecond >= iTime)
				{
					aTimeOut = true;
				}

				if (aOldTime != (int)m_ApSecond)
				{
					aOldTime = (int)m_ApSecond;
					aTime--;



					// Formats minutes and seconds with zero-padded seconds, e.g. 605 gives "10:05"
					// and 75 gives "1:15"; under a minute a leading space is added, e.g. 7 gives "
					// 0:07".
					if (600 <= aTime)
					{
						if (10 <= (aTime % 60))
						{
							iTimeText.text = (aTime / 60) + ":" + (aTime % 60);
						}
						else
						{
							iTimeText.text = (aTime / 60) + ":0" + (aTime % 60);
						}
					}
					else if (60 <= aTime)
					{
						if (10 <= (aTime % 60))
						{
							iTimeText.text = (aTime / 60) + ":" + (aTime % 60);
						}
						else
						{
							iTimeText.text = (aTime / 60) + ":0" + (aTime % 60);
						}
					}
					else if (10 <= aTime)
					{
						iTimeText.text = " 0:" + aTime;
					}
					else
					{
						iTimeText.text = " 0:0" + aTime;
					}
				}

				yield return null;

			}
		}
		// Hands back the AP value passed in, unchanged.
		iCallBack(iAP);
	}
}

/*
 * Invokes the shared static onRecovery callback when the app resumes from pause, and when the
 * object is re-enabled once m_firstFlag is cleared.
 */
using UnityEngine;
using UnityEngine.Events;
using VALVINOR;

public class ApAutoRefreshCtrl : MonoBehaviour {

	[HideInInspector]
	public bool m_firstFlag = true;

	public static UnityAction onRecovery;

	private void OnEnable()
	{
		if (m_firstFlag) {
			return;
		}

		//開始時の処理
		if (onRecovery != null) {
			onRecovery ();
		}
	}

	private void OnApplicationPause(bool iPauseStatus) {
		if(!iPauseStatus) {

			if(onRecovery != null) {
				onRecovery ();
			}
		}
	}

}

// Plays a movie ad for FooterCtrl (a rewarded movie or an interstitial one) and reports whether it
// was watched to the end.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MoviePopupCtrl : MonoBehaviour {

	[SerializeField]
	private UnityAdsUtility m_UnityAdsUtility;

	/// <summary>
	/// Plays a rewarded movie. iCallBack (may be null) gets true when it was watched to the end,
	/// false when it could not play, failed or was skipped.
	/// </summary>
	public IEnumerator playMovieReward(UnityAction<bool> iCallBack = null) {
		yield return playMovie(iCallBack);
	}

	/// <summary>
	/// Plays an interstitial movie. iCallBack (may be null) gets true when it was watched to the
	/// end, false otherwise.
	/// </summary>
	public IEnumerator playMovieInterstitial(UnityAction<bool> iCallBack) {
		yield return playMovie(iCallBack);
	}

	private IEnumerator playMovie(UnityAction<bool> iCallBack) {
		bool aIsDone = false;
		bool aIsFinished = false;

		if (m_UnityAdsUtility.isPreparedUnityAds()) {
			m_UnityAdsUtility.ShowAd(
				() => { aIsFinished = true; aIsDone = true; },
				() => { aIsDone = true; },
				() => { aIsDone = true; });

			// The ad answers through one of the three callbacks, at once or once it closes.
			while (!aIsDone) {
				yield return null;
			}
		} else {
			Debug.Log("movie is not prepared");
		}

		if (iCallBack != null) {
			iCallBack(aIsFinished);
		}
	}
}

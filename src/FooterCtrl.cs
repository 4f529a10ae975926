/*
 * Footer component that fades its CanvasGroup frame by frame and forwards banner, rewarded-movie,
 * interstitial and Unity Ads requests to serialized ad helpers. fadeTo records a start alpha and a
 * target alpha and enables the component. Update then steps the alpha toward the target and
 * disables the component on arrival, so Update runs only while a fade is in progress.
 */
using System;
using System.Collections;
using VALVINOR;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 下部ナビゲーションコンポーネント
/// </summary>
public class FooterCtrl : MonoBehaviour {

    private CanvasGroup m_CanvasGroup;

    [Header("Adfurikun")]
    [SerializeField]
    private AdfurikunUtility m_adfurikunUtility;

    [SerializeField]
    private AdfurikunMovieRewardUtility m_adfurikinMovieRewardUtility;

    [SerializeField]
    private AdfurikunMovieInterstitialUtility m_adfurikunMovieInterstitialUtility;

    [SerializeField]
    private MoviePopupCtrl m_moviePopupCtrl;


    [Header("UnityAds")]
    [SerializeField]
    private UnityAdsUtility m_unityAdsUtility;

    /// <summary>
    /// フェードをかける前のアルファ値
    /// </summary>
    private float m_FadeFrom = 1.0f;

    /// <summary>
    /// フェード後のアルファ値
    /// </summary>
    private float m_FadeTo = 1.0f;

    /// <summary>
    /// フェード割合
    /// </summary>
    private float m_FadeRate = 1f;

    /// <summary>
    /// フェードをかける
    /// </summary>
    /// <param name="iAlpha">透過度</param>
    /// <param name="iIsinteractable">表示/非表示</param>
    /// <param name="iFadeRate">フェード割合</param>
    public void fadeTo(float iAlpha, bool iIsinteractable, float iFadeRate = 0.1f) {
        m_FadeFrom = m_CanvasGroup.alpha;
        // The target never goes below 0.001, so a fade-out ends at an alpha of 0.001 rather than
        // 0.
        m_FadeTo = Mathf.Clamp(iAlpha, 0.001f, 1f);
        m_FadeRate = iFadeRate;
        m_CanvasGroup.interactable = iIsinteractable;
        // Re-enabling the component starts Update, which picks the fade direction from the alpha
        // captured at this moment.
        enabled = true;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake() {
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update() {
        // Example: fadeTo(0, false) from alpha 1 subtracts 0.1 per frame; once alpha drops below
        // 0.001 it snaps to 0.001 and stops, after about ten frames. When the start and target are
        // equal, the fade-out branch runs and stops after one frame, which is also what happens on
        // the first frame because both fields start at 1.
        if (m_FadeFrom < m_FadeTo) {
            //フェードイン
            m_CanvasGroup.alpha += m_FadeRate;
            if (m_CanvasGroup.alpha > m_FadeTo) {
                // フェードイン終了
                m_CanvasGroup.alpha = m_FadeTo;
                // フェード終了
                enabled = false;
            }
        } else {
            //フェードアウト
            m_CanvasGroup.alpha -= m_FadeRate;
            if (m_CanvasGroup.alpha < m_FadeTo) {
                // フェードアウト終了
                m_CanvasGroup.alpha = m_FadeTo;
                // フェード終了
                enabled = false;
            }
        }
    }

    // 各シーン共通処理
    public void showBannerAd() {
        // No banner is shown while the current scene is Sc11Stage.
        if(SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentSceneBase().GetType() != typeof(Sc11Stage)) {
            m_adfurikunUtility.showBannerAd(0);
        }
    }

    public void hideBannerAd() {
        m_adfurikunUtility.hideBannerAd(0);
    }

    public IEnumerator playMovieRewardAsync(string iAudio = null) {
        // The movie coroutine runs on the AppCtrl singleton, so it belongs to that persistent
        // object rather than to the footer.
        yield return SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_moviePopupCtrl.playMovieReward());
    }

    public IEnumerator playMovieRewardAsync(string iAudio, UnityAction<bool> iCallBack) {
        yield return SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_moviePopupCtrl.playMovieReward(iCallBack));
    }

    public bool isPreparedMovieReward() {
        var _isPrepared = m_adfurikinMovieRewardUtility.isPreparedMovieReward();
        Debug.Log("is prepared:" + _isPrepared);
        return _isPrepared;
    }

    public bool isPreparedMovieInterstitial() {
        var _isPrepared = m_adfurikunMovieInterstitialUtility.isPreparedMovieInterstitial();
        Debug.Log("is prepared:" + _isPrepared);
        return _isPrepared;
    }

    public IEnumerator playMovieInterstitialAsync(UnityAction<bool> iCallBack) {
        yield return SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_moviePopupCtrl.playMovieInterstitial(iCallBack));
    }

    public bool isPreparedUnityAdsAsync() {
        var _isPrepared = m_unityAdsUtility.isPreparedUnityAds();
        Debug.Log("is prepared:" + _isPrepared);
        return _isPrepared;
    }

    /// <summary>
    /// All three callbacks are optional and are handed unchanged to the Unity Ads helper.
    /// </summary>
    public void playUnityAds(Action OnFinished = null, Action OnFailed = null, Action OnSkipped = null) {
        m_unityAdsUtility.ShowAd(OnFinished, OnFailed, OnSkipped);
    }

}

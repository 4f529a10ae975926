// Stand-in for the Adfurikun ad SDK's interstitial-movie component: the movie counts as loaded
// once the component has woken (the SDK loads its ad on start), so isPreparedMovieInterstitial is
// true from then on. Only the member FooterCtrl calls.
using UnityEngine;

public class AdfurikunMovieInterstitialUtility : MonoBehaviour
{
    private bool m_Prepared;

    private void Awake()
    {
        m_Prepared = true;
        Debug.Log("[Adfurikun] movie interstitial loaded");
    }

    public bool isPreparedMovieInterstitial()
    {
        return m_Prepared;
    }
}

// Stand-in for the Adfurikun ad SDK's rewarded-movie component: the movie counts as loaded once
// the component has woken (the SDK loads its ad on start), so isPreparedMovieReward is true from
// then on. Only the member FooterCtrl calls.
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    private bool m_Prepared;

    private void Awake()
    {
        m_Prepared = true;
        Debug.Log("[Adfurikun] movie reward loaded");
    }

    public bool isPreparedMovieReward()
    {
        return m_Prepared;
    }
}

// Stand-in for the Unity Ads helper component (UnityAdsUtility): the ad counts as loaded once the
// component has woken, and ShowAd "plays" it: it is logged and finishes at once through the
// finished callback. Only the members FooterCtrl calls.
using System;
using UnityEngine;

public class UnityAdsUtility : MonoBehaviour
{
    private bool m_Prepared;

    private void Awake()
    {
        m_Prepared = true;
        Debug.Log("[UnityAds] ad loaded");
    }

    public bool isPreparedUnityAds()
    {
        return m_Prepared;
    }

    // Each callback may be null. The ad is watched to the end, so only onFinished is called.
    public void ShowAd(Action onFinished, Action onFailed, Action onSkipped)
    {
        Debug.Log("[UnityAds] ad shown and finished");
        if (onFinished != null) onFinished();
    }
}

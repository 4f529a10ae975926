// Stand-in for the Adfurikun ad SDK's banner component (AdfurikunUtility): no ad network here; a
// banner "shows" and "hides" by keeping a flag per banner slot and logging it. Only the members
// FooterCtrl calls.
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
    // Banner slot index -> shown.
    internal readonly Dictionary<int, bool> bannerShown = new Dictionary<int, bool>();

    public void showBannerAd(int index)
    {
        bannerShown[index] = true;
        Debug.Log("[Adfurikun] banner " + index + " shown");
    }

    public void hideBannerAd(int index)
    {
        bannerShown[index] = false;
        Debug.Log("[Adfurikun] banner " + index + " hidden");
    }
}

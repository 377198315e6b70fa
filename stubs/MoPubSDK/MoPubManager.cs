// Stand-in for the ad SDK's Unity event manager (headless): raises the banner visibility event the ad network reports.
using System;

public class MoPubManager
{
    public static event Action<string, bool> OnBannerVisibilityChangedEvent;

    public static void BannerVisibilityChanged(string adUnitId, bool visible)
    {
        if (OnBannerVisibilityChangedEvent != null) OnBannerVisibilityChangedEvent(adUnitId, visible);
    }
}

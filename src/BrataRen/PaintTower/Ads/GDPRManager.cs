namespace BrataRen.PaintTower.Ads
{
    /// <summary>
    /// Hands the player's consent answer on to the ad network, which serves personalised ads only
    /// after GrantConsent; either answer lets rewarded videos preload.
    /// </summary>
    public class GDPRManager
    {
        public void GrantConsent()
        {
            AdNetworkSdk.SetPersonalizedAds(true);
            GameServices.AdManager.PrepareRewardedVideo();
        }

        public void RevokeConsent()
        {
            AdNetworkSdk.SetPersonalizedAds(false);
            GameServices.AdManager.PrepareRewardedVideo();
        }
    }
}

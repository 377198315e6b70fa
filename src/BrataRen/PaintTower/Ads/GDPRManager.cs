namespace BrataRen.PaintTower.Ads
{
    /// <summary>
    /// Hands the player's consent answer on to the ad network, which serves personalised ads only
    /// after GrantConsent.
    /// </summary>
    public class GDPRManager
    {
        public void GrantConsent()
        {
            AdNetworkSdk.SetPersonalizedAds(true);
        }

        public void RevokeConsent()
        {
            AdNetworkSdk.SetPersonalizedAds(false);
        }
    }
}

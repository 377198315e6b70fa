using BrataRen.Framework.Core.Service;

namespace BrataRen.Framework.Services.CrossPromo
{
  /// <summary>
  /// Interface for the CrossPromo Service.
  /// It provides all features needed to communicate with the the CrossPromo API
  /// </summary>
  public interface ICrossPromoService : IService
  {
    /// <summary>
    /// Synchronize local and remote creatives
    /// </summary>
    bool SyncLocalAndRemoteCreatives();

    /// <summary>
    /// Shows banner.
    /// </summary>
    /// <param name="i_bannerPosition"></param>
    bool ShowBannerCrossPromo( BannerPosition i_bannerPosition = BannerPosition.Top );

    /// <summary>
    /// Hide banner
    /// </summary>
    void HideBannerCrossPromo();

    /// <summary>
    /// Shows interstitial, if it exists.
    /// </summary>
    bool ShowInterstitialCrossPromo();

    /// <summary>
    /// Hide interstitial, if needed.
    /// </summary>
    void HideInterstitialCrossPromo();

    /// <summary>
    /// Shows menu item, if it exists.
    /// </summary>
    bool ShowMenuItemCrossPromo();

    /// <summary>
    /// Hide menu item, if needed.
    /// </summary>
    void HideMenuItemCrossPromo();

    /// <summary>
    /// Deletes all downloaded creative.
    /// </summary>
    void DeleteDownloadedCrossPromoCreatives();
  }
}

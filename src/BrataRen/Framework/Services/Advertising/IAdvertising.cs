using BrataRen.Framework.Core.Service;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;
using System;

namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Combines provider and service roles and declares an optional dependency on the analytics
    /// service.
    /// </summary>
    public interface IAdvertising : IProvider, IHasOPDependency<IAnalyticsService>, IService
    {
        #region Banner
        bool IsBannerShown();
        void ShowBanner();
        void HideBanner();
        void SetBannerPosition(BannerPosition bannerPosition);
        #endregion

        #region Interstitial
        /// <summary>
        /// With reloadAfterDismiss left false, the next interstitial has to be requested with
        /// PrepareInterstitial after this one is dismissed.
        /// </summary>
        void ShowInterstitial( string adUnitId, bool reloadAfterDismiss = false );
        void PrepareInterstitial( string adUnitId );
        bool IsInterstitialLoaded( string adUnitId );
        bool IsInterstitialLoading( string adUnitId );

        // Wrapper method to provide standardized solution for 
        // checking if an interstitial can be shown in given context
        bool CanShowInterstitial( string adUnitId );
        #endregion

        #region Rewarded Video
        void EnableRewardedVideo();
        void PrepareRewardedVideo( string adUnitId );
        void ShowRewardedVideo( string adUnitId, bool reloadAfterDismiss = false );
        bool IsRewardedVideoLoaded( string unitType );
        bool IsRewardedVideoLoading( string unitType );

        // Wrapper method to provide standardized solution for 
        // checking if a rewarded video can be shown in given context
        bool CanShowRewardedVideo( string unitType );
        #endregion

        #region AdListenerCallbacks
        void ResetListeners();
        /// <summary>
        /// To remove a listener, pass the same delegate to RemoveListener along with the same event
        /// type.
        /// </summary>
        void AddListener( AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false );
        void RemoveListener( AdEvent eventType, Action<AdEvent, AdEventData> callBack );
        #endregion
    }
}

/*
 * Wraps the shared ad service to decide when interstitials, rewarded videos and banners may be
 * loaded and shown. Whenever the ad banner is not on screen, it shows a cross-promo banner in the
 * top slot. Start subscribes the rewarded and banner handlers and Destroy removes the same set, so
 * the two lists must stay in step. Rewarded callbacks are stored when a video is shown and
 * consumed by the reward or dismiss handler. Failed loads schedule LeanTween delayed retries,
 * whose tokens are cancelled once a later load or show succeeds. Loading waits for a GDPR
 * response, and the stored remove-ads flag blocks interstitials and banners but not rewarded
 * videos.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.PaintTower
{
    using System.Linq;

    using BrataRen.Framework.Services;
    using BrataRen.Framework.Services.Advertising;
    using BrataRen.Framework.Services.CrossPromo;

    using UnityEngine;

    using BannerPosition = BrataRen.Framework.Services.Advertising.BannerPosition;
    using CrossPromoBannerPosition = BrataRen.Framework.Services.CrossPromo.BannerPosition;

    /// <summary>
    /// 	Handles every ad operation like load, show and event traffic on game.
    /// </summary>
    public class AdManager : IService
    {
        #region MEMBERS

        /// <summary>
        /// 	Show callback of Rewarded Video.
        /// </summary>
        private Action showCallback; // === event occurs after rewarded content watched

        /// <summary>
        /// 	Fail callback of Rewarded Video.
        /// </summary>
        private Action failCallback; // === event occurs after rewarded content not watched

        /// <summary>
        /// 	Time limit for interstitials
        /// </summary>
        private const int INTERSTITIAL_TIME_LIMIT = 20;

        /// <summary>
        /// 	restart game limit count for interstitials
        /// </summary>
        private const int INTERSTITIAL_GAME_RESTART_LIMIT = 3;

        /// <summary>
        /// previous interstitial ad show time.
        /// </summary>
        private DateTime previousIntersitialShowTime;

        /// <summary>
        /// Prevents call ads for more than one time.
        /// </summary>
        private bool bannerFirstTimeLoaded;

        /// <summary>
        /// 	Handles next loading process of banner ad.
        /// </summary>
        private LTDescr bannerLoadToken;

        /// <summary>
        /// 	Handles next loading process of Rewarded Video ad.
        /// </summary>
        private LTDescr rewardedVideoLoadToken;

        /// <summary>
        	/// 	Handles loading of banner cross promo.
        /// </summary>
        private LTDescr bannerCrossPromoChangeToken;

        /// <summary>
        	/// 	Checks removed ads for BuyManager event.
        /// </summary>
        private bool isRemoveAds;
        private bool isBannerVisible;
        /// <summary>
        /// Set to true when an interstitial or rewarded video is shown, so the game can tell an
        /// ad-caused pause from others; it stays true until SetAdPaused clears it.
        /// </summary>
        private bool adPausedGame;

        #endregion MEMBERS

        #region FRAMEWORK METHODS

        public void Awake()
        {
            // Restores the purchase state before Start, so the first banner and interstitial
            // checks already respect an earlier purchase.
            this.isRemoveAds = GameServices.DB.GetBool("removeads", false);
        }

        public void Start()
        {
            GameServices.AdService.AddListener(AdEvent.REWARDED_DISMISSED, this.HandleOnVideoDismissed);
            GameServices.AdService.AddListener(AdEvent.REWARDED_LOADED, this.HandleOnVideoLoaded);
            GameServices.AdService.AddListener(AdEvent.REWARDED_REWARD_RECEIVED, this.HandleOnRewardedReceived);
            GameServices.AdService.AddListener(AdEvent.REWARDED_FAILED, this.HandleRewardedVideoFailed);

            GameServices.AdService.AddListener(AdEvent.BANNER_SHOWN, this.HandleBannerShown);
            GameServices.AdService.AddListener(AdEvent.BANNER_FAILED, this.HandleBannerFailed);
            GameServices.AdService.AddListener(AdEvent.BANNER_CLICKED, this.HandleBannerFailed);

            // initial time lock for interstitials
            previousIntersitialShowTime = DateTime.Now;
            // Backdating the last show by the full 20 seconds lets the time gate in
            // ShowInterstitial pass on the first call: now minus (now - 20 s) is 20 s, which meets
            // the >= test.
            previousIntersitialShowTime = previousIntersitialShowTime.AddSeconds(-INTERSTITIAL_TIME_LIMIT);
            // MoPub reports visibility changes directly, and these drive the swap between the real
            // banner and the cross-promo banner.
            MoPubManager.OnBannerVisibilityChangedEvent += BannerVisibiltyChanged;
            this.bannerShowRequested = false;
            this.restartGameCount = 0;
        }

        public void Destroy()
        {
            GameServices.AdService.RemoveListener(AdEvent.REWARDED_DISMISSED, this.HandleOnVideoDismissed);
            GameServices.AdService.RemoveListener(AdEvent.REWARDED_LOADED, this.HandleOnVideoLoaded);
            GameServices.AdService.RemoveListener(AdEvent.REWARDED_REWARD_RECEIVED, this.HandleOnRewardedReceived);
            GameServices.AdService.RemoveListener(AdEvent.REWARDED_FAILED, this.HandleRewardedVideoFailed);

            GameServices.AdService.RemoveListener(AdEvent.BANNER_SHOWN, this.HandleBannerShown);
            GameServices.AdService.RemoveListener(AdEvent.BANNER_FAILED, this.HandleBannerFailed);
            GameServices.AdService.RemoveListener(AdEvent.BANNER_CLICKED, this.HandleBannerFailed);
            MoPubManager.OnBannerVisibilityChangedEvent -= BannerVisibiltyChanged;
        }

        #endregion FRAMEWORK METHODS

        #region CHECKERS

        /// <summary>
        /// Both the purchase flag and service readiness for the interstitial placement must hold;
        /// ShowInterstitial adds its own time and restart gate on top of this.
        /// </summary>
        public bool CanShowInterstitial()
        {
            return !this.isRemoveAds && GameServices.AdService.CanShowInterstitial("INTERSTITIAL");
        }

        /// <summary>
        /// Only readiness is checked, so rewarded videos stay available after ads are removed.
        /// </summary>
        public bool CanShowRewardedVideo()
        {
            return GameServices.AdService.CanShowRewardedVideo("REWARDED_VID");
        }

        #endregion CHECKERS

        #region LOADER METHODS

        public void PrepareInterstitial()
        {
            // No load is requested until the player has answered GDPR consent; the call just
            // returns, and a later call has to try again.
            if (!GameServices.IsGDPRResponded())
            {
                return;
            }

            // if not loaded and not loading than load
            if (!GameServices.AdService.IsInterstitialLoaded("INTERSTITIAL") &&
                !GameServices.AdService.IsInterstitialLoading("INTERSTITIAL"))
            {
                GameServices.AdService.PrepareInterstitial("INTERSTITIAL");
            }
        }

        /// <summary>
        /// Same pattern as PrepareInterstitial; it is also the 15-second retry target after a
        /// failed rewarded load and runs after each dismissal.
        /// </summary>
        public void PrepareRewardedVideo()
        {
            if (!GameServices.IsGDPRResponded())
            {
                return;
            }

            // if not loaded and not loading than load
            if (!GameServices.AdService.IsRewardedVideoLoaded("REWARDED_VID") &&
                !GameServices.AdService.IsRewardedVideoLoading("REWARDED_VID"))
            {
                GameServices.AdService.PrepareRewardedVideo("REWARDED_VID");
            }
        }

        #endregion LOADER METHODS

        #region SHOW METHODS

        public void ShowInterstitial()
        {
            if (this.CanShowInterstitial())
            {
                // The ad shows when at least 20 seconds have passed since the last one or the
                // player has restarted at least 3 times since then. Example: last shown at
                // 12:00:00, a call at 12:00:12 with 1 restart is skipped, while the same call with
                // 3 restarts shows it and resets the counter.
                if ((DateTime.Now - this.previousIntersitialShowTime).TotalSeconds >= INTERSTITIAL_TIME_LIMIT ||
                    this.restartGameCount >= INTERSTITIAL_GAME_RESTART_LIMIT)
                {
                    this.adPausedGame = true;
                    GameServices.AdService.ShowInterstitial("INTERSTITIAL", true);
                    // Timestamp and counter are reset together so both gates start over from this
                    // show.
                    this.previousIntersitialShowTime = DateTime.Now;
                    this.restartGameCount = 0;
                }
            }
            else
            {
                // When the service is not ready, the call only starts a load; nothing is shown now
                // and the caller has to call again later.
                this.PrepareInterstitial();
            }
        }

        /// <summary>
        /// Restarts since the last interstitial: IncreaseRestartGameCount adds to it,
        /// ShowInterstitial compares it with INTERSTITIAL_GAME_RESTART_LIMIT and zeroes it on a
        /// show.
        /// </summary>
        private int restartGameCount = 0;

        public void IncreaseRestartGameCount()
        {
            this.restartGameCount++;
        }

        public void ShowRewardedVideo(Action callback = null, Action fCallback = null)
        {
            if (this.CanShowRewardedVideo())
            {
                this.adPausedGame = true;
                // A pending 15-second reload from an earlier failure is dropped because a video is
                // ready now.
                this.CancelDelayedRewardedVideoLoad();
                // This pair replaces any earlier one. HandleOnRewardedReceived runs the success
                // callback, and HandleOnVideoDismissed runs the failure callback if the reward
                // never arrived.
                this.showCallback = callback;
                this.failCallback = fCallback;
                GameServices.AdService.ShowRewardedVideo("REWARDED_VID", false);
            }
            else
            {
                // With no video ready, neither callback is stored or called, so the caller gets no
                // answer and only a load is started.
                this.PrepareRewardedVideo();
            }
        }

        public void ShowBanner()
        {
            if (!GameServices.IsGDPRResponded())
            {
                return;
            }

            if (!this.isRemoveAds)
            {
                Debug.Log("Banner show request isbannerShown: " + GameServices.AdService.IsBannerShown());
                // The cross promo is requested first but only appears if the service reports no
                // banner shown; HandleBannerShown or BannerVisibiltyChanged hides it once the real
                // banner appears.
                this.ShowBannerCrossPromo();
                // A banner reload scheduled by HandleBannerFailed is cancelled because this call
                // takes its place.
                this.CancelDelayedBannerLoad();
                GameServices.AdService.ShowBanner();
                // Set even though the banner may still fail to load; it records the request, not
                // visibility.
                this.bannerShowRequested = true;
            }
        }

        /// <summary>
        /// Cancels any pending reload, hides the banner, clears the request flag and stops the
        /// cross-promo rotation, in that order.
        /// </summary>
        private void HideBanner()
        {
            Debug.Log("Banner hide request");
            this.CancelDelayedBannerLoad();
            GameServices.AdService.HideBanner();
            this.bannerShowRequested = false;
            this.HideBannerCrossPromo();
        }

        public bool DidAdPaused()
        {
            return this.adPausedGame;
        }

        public void SetAdPaused(bool isPause)
        {
            this.adPausedGame = isPause;
        }

        private void ShowBannerCrossPromo()
        {
            // Any running rotation is stopped first, so repeated calls never leave two repeating
            // timers alive.
            this.CancelBannerCrossPromoChange();
            Debug.Log("Banner cross promo show request isbannerShown: " + GameServices.AdService.IsBannerShown());
            if (!this.isRemoveAds && !GameServices.AdService.IsBannerShown())
            {
                GameServices.CrossPromo.ShowBannerCrossPromo(CrossPromoBannerPosition.Top);

                // The cross promo is requested again every 30 seconds. setRepeat(-1) repeats
                // without end and setOnCompleteOnRepeat(true) runs the callback on each cycle,
                // until CancelBannerCrossPromoChange stops it.
                this.bannerCrossPromoChangeToken = LeanTween.delayedCall(
                    30f,
                    () =>
                        {
                            GameServices.CrossPromo.ShowBannerCrossPromo(CrossPromoBannerPosition.Top);
                        }).setRepeat(-1).setOnCompleteOnRepeat(true);
            }
        }

        private void HideBannerCrossPromo()
        {
            this.CancelBannerCrossPromoChange();
            GameServices.CrossPromo.HideBannerCrossPromo();
        }

        private void BannerVisibiltyChanged(string adUnitId, bool visibility)
        {
            Debug.Log("Banner visibility: " + visibility + " for: " + adUnitId);
            // A hidden real banner leaves the slot empty, so the cross promo takes it; a visible
            // one means the cross promo is removed.
            if (!visibility)
            {
                this.ShowBannerCrossPromo();
            }
            else
            {
                this.HideBannerCrossPromo();
            }
        }

        public void SetBannerPosition(BannerPosition bannerPosition)
        {
            GameServices.AdService.SetBannerPosition(bannerPosition);
        }

        private void CancelDelayedBannerLoad()
        {
            if (this.bannerLoadToken != null)
            {
                LeanTween.cancel(this.bannerLoadToken.id);
                this.bannerLoadToken = null;
            }
        }

        private void CancelBannerCrossPromoChange()
        {
            Debug.Log("Banner show cancel isbannerShown: " + GameServices.AdService.IsBannerShown());
            if (this.bannerCrossPromoChangeToken != null)
            {
                Debug.Log("Banner show cancel token not null isbannerShown: " + GameServices.AdService.IsBannerShown());
                // Repeat and the per-repeat callback are switched off before cancelling. The token
                // is then nulled, so the next ShowBannerCrossPromo starts a fresh schedule.
                this.bannerCrossPromoChangeToken.setRepeat(0);
                this.bannerCrossPromoChangeToken.setOnCompleteOnRepeat(false);
                LeanTween.cancel(this.bannerCrossPromoChangeToken.id);
                this.bannerCrossPromoChangeToken = null;
            }
        }

        #endregion SHOW METHODS

        #region OTHER METHODS

        private void HandleBannerShown(AdEvent e, AdEventData data)
        {
            this.isBannerVisible = true;
            this.HideBannerCrossPromo();
            // Once any banner has shown, later failures no longer take the destroy-and-reload path
            // in HandleBannerFailed.
            this.bannerFirstTimeLoaded = true;
            this.CancelDelayedBannerLoad();
        }

        private void HandleBannerFailed(AdEvent e, AdEventData data)
        {
            // Only before the first successful show is the banner destroyed and ShowBanner retried
            // 15 seconds later; after that, a failure just restarts the cross promo.
            if (!this.bannerFirstTimeLoaded)
            {
                (GameServices.AdService as MoPubAdapter).DestroyBanner();
                this.CancelDelayedBannerLoad();

                // reload after 15 seconds
                this.bannerLoadToken = LeanTween.delayedCall(15f, this.ShowBanner);
            }

            // The cross promo is restarted after every failure, though ShowBannerCrossPromo still
            // skips it while the service says a banner is shown.
            this.CancelBannerCrossPromoChange();
            this.ShowBannerCrossPromo();
        }

        private void CancelDelayedRewardedVideoLoad()
        {
            if (this.rewardedVideoLoadToken != null)
            {
                LeanTween.cancel(this.rewardedVideoLoadToken.id);
                this.rewardedVideoLoadToken = null;
            }
        }

        // event gets pulled from AD on close to reload ad
        private void HandleOnVideoDismissed(AdEvent arg1, AdEventData arg2)
        {
            // The failure callback is still set only if no reward event cleared it first, so a
            // dismissal without a completed view reports failure. It is nulled so it runs at most
            // once.
            if (this.failCallback != null)
            {
                this.failCallback();
                this.failCallback = null;
            }

            // Preloads the next video as soon as the current one closes.
            this.PrepareRewardedVideo();
        }

        // event gets pulled from AD if Rewarded Video is really loaded
        private void HandleOnVideoLoaded(AdEvent arg1, AdEventData arg2)
        {
            this.CancelDelayedRewardedVideoLoad();
        }

        // event gets pulled from AD if watched completely
        private void HandleOnRewardedReceived(AdEvent arg1, AdEventData arg2)
        {
            if (this.showCallback != null)
            {
                // The failure callback is dropped before the success one runs, so the dismiss
                // event that follows finds nothing to call.
                this.failCallback = null; // === set to null, no fail occurs
                this.showCallback();
                this.showCallback = null;
            }
        }

        // event gets pulled from AD if failed load
        private void HandleRewardedVideoFailed(AdEvent e, AdEventData data)
        {
            this.CancelDelayedRewardedVideoLoad();
            // Retries the load after 15 seconds. Any earlier retry is cancelled first so only one
            // is pending, and the kept token lets a later successful load or a show cancel it.
            this.rewardedVideoLoadToken = LeanTween.delayedCall(15, this.PrepareRewardedVideo);
        }

        #region LastRVShowedGameIndex logic

        /// <summary>
        /// Each mode keeps its own stored game index, which defaults to -1 when never set; any
        /// other mode returns int.MaxValue.
        /// </summary>
        public int GetLastEndGameRVShowedGameIndex()
        {
            if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
            {
                return GameServices.DB.GetInt("rewardedVideoShowedInGameIndex", -1);
            }
            else if (GameMode.LEVEL.Equals(Main.Instance.GetGameMode()))
            {
                return GameServices.DB.GetInt("rewardedVideoShowedInLevelGameIndex", -1);
            }

            return int.MaxValue;
        }

        /// <summary>
        /// Writes to the key of the current mode; in any other mode the call does nothing.
        /// </summary>
        public void SetLastEndGameRVShowedGameIndex(int gameIndex)
        {
            if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
            {
                GameServices.DB.SetInt("rewardedVideoShowedInGameIndex", gameIndex);
            }
            else if (GameMode.LEVEL.Equals(Main.Instance.GetGameMode()))
            {
                GameServices.DB.SetInt("rewardedVideoShowedInLevelGameIndex", gameIndex);
            }
        }

        #endregion

        // gets called if Remove Ads In App Product Id is bought.
        public void SetRemoveAds(bool remove)
        {
            GameServices.DB.SetBool("removeads", remove);

            this.isRemoveAds = true;
            // Hiding also stops the cross-promo banner, so neither banner remains after a
            // purchase.
            this.HideBanner();
        }

        public bool IsRemoveAds()
        {
            return this.isRemoveAds;
        }

        /// <summary>
        /// True from ShowBanner until HideBanner.
        /// </summary>
        private bool bannerShowRequested;

        public bool IsBannerShowRequested()
        {
            return this.bannerShowRequested;
        }

        /// <summary>
        /// Builds a first line of ad unit and network name, then appends each network data entry as
        /// "key: value" with no separator between entries. Null network data gives just the first
        /// line.
        /// </summary>
        private string LogAdEventData(AdEventData adEventData)
        {
            string log = adEventData.adUnitInfo + "; " + adEventData.networkName + "\n";
            if (adEventData.networkData != null)
            {
                foreach (KeyValuePair<string, object> entry in adEventData.networkData)
                {
                    log += entry.Key + ": " + entry.Value;
                }
            }
            return log;
        }

        #endregion OTHER METHODS
    }
}

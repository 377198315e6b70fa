/*
 * Wraps an ad network SDK object behind IAdvertising, keeping banner, interstitial and rewarded
 * video state in a few flags and one set of ids being loaded. Every public call takes a unit type
 * or a raw id and resolves it through Id before reaching the SDK, so state keyed by id is shared
 * by callers that use either form. Load and show results come back through SDK callbacks, which
 * update the flags and, for banners and rewarded video, call Raise to notify the listeners
 * registered per AdEvent; interstitials raise no events.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.Analytics;

namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// IAdvertising over the ad network SDK. Unit types ("BANNER", "INTERSTITIAL", "REWARDED_VID")
    /// map to ad unit ids through the ids given at construction.
    /// </summary>
    public class MoPubAdapter : IAdvertising
    {
        /// <summary>
        /// AddListener wraps each callback in one of these, so the same delegate can be listed more
        /// than once and matched by equality on removal.
        /// </summary>
        private class Listener
        {
            public Action<AdEvent, AdEventData> callBack;
        }

        private readonly Dictionary<string, string> adUnitIds;
        private readonly string bannerUnitType;
        private readonly AdNetworkSdk sdk;
        /// <summary>
        /// adOnScreen is shared by interstitials and rewarded video, so only one full-screen ad is
        /// shown at a time; bannerRequested holds the caller's latest wish while a banner load is
        /// pending.
        /// </summary>
        private bool bannerRequested, bannerLoading, bannerShown, rewardedVideoEnabled, adOnScreen;
        private readonly HashSet<string> loading = new HashSet<string>();
        private readonly Dictionary<AdEvent, List<Listener>> listeners = new Dictionary<AdEvent, List<Listener>>();

        public MoPubAdapter(Dictionary<string, string> adUnitIds, string bannerUnitType, bool enableRewardedVideo,
            Dictionary<string, object> mediationSettings, string[] networkConfigurations, bool testMode)
        {
            this.adUnitIds = adUnitIds;
            this.bannerUnitType = bannerUnitType;
            rewardedVideoEnabled = enableRewardedVideo;
            sdk = new AdNetworkSdk(testMode);
        }

        public void Awake() { }

        public void Start() { }

        public void Destroy() { }

        public void RegisterProvider(IAnalyticsService provider) { }

        private string Id(string unitType)
        {
            string id;
            // Falls back to the argument itself: with {"BANNER": "banner-unit"}, Id("BANNER") is
            // "banner-unit" and Id("other") is "other"; a null map returns every argument
            // unchanged.
            return adUnitIds != null && adUnitIds.TryGetValue(unitType, out id) ? id : unitType;
        }

        #region Banner
        public bool IsBannerShown()
        {
            return bannerShown;
        }

        public void ShowBanner()
        {
            // Set before the early returns so that a HideBanner arriving during the load clears it
            // and the load callback then skips displaying.
            bannerRequested = true;
            if (bannerShown || bannerLoading) return;
            string id = Id(bannerUnitType);
            if (sdk.IsLoaded(id)) {
                DisplayBanner(id);
                return;
            }
            bannerLoading = true;
            sdk.Load("banner", id, ok => {
                bannerLoading = false;
                if (!ok) Raise(AdEvent.BANNER_FAILED, id, "NO_FILL");
                else if (bannerRequested) DisplayBanner(id);
            });
        }

        private void DisplayBanner(string id)
        {
            bannerShown = true;
            sdk.Show("banner", id, null);
            Raise(AdEvent.BANNER_SHOWN, id);
        }

        public void HideBanner()
        {
            bannerRequested = false;
            if (!bannerShown) return;
            bannerShown = false;
            sdk.Hide("banner", Id(bannerUnitType), false);
        }

        public void DestroyBanner()
        {
            bannerRequested = bannerShown = false;
            sdk.Hide("banner", Id(bannerUnitType), true);
        }

        public void SetBannerPosition(BannerPosition bannerPosition) { }
        #endregion

        #region Interstitial
        public void ShowInterstitial(string adUnitId, bool reloadAfterDismiss = false)
        {
            if (adOnScreen) return;
            // The flag takes Show's return value and the dismiss callback clears it; reloading
            // passes the unit type, not the resolved id, since PrepareInterstitial resolves it
            // again.
            adOnScreen = sdk.Show("interstitial", Id(adUnitId), watched => {
                adOnScreen = false;
                if (reloadAfterDismiss) PrepareInterstitial(adUnitId);
            });
        }

        public void PrepareInterstitial(string adUnitId)
        {
            string id = Id(adUnitId);
            // No second load starts for an id already loading or loaded; the load callback drops
            // the id from loading whether or not it succeeded.
            if (loading.Contains(id) || sdk.IsLoaded(id)) return;
            loading.Add(id);
            sdk.Load("interstitial", id, ok => loading.Remove(id));
        }

        public bool IsInterstitialLoaded(string adUnitId)
        {
            return sdk.IsLoaded(Id(adUnitId));
        }

        public bool IsInterstitialLoading(string adUnitId)
        {
            return loading.Contains(Id(adUnitId));
        }

        public bool CanShowInterstitial(string adUnitId)
        {
            return !adOnScreen && IsInterstitialLoaded(adUnitId);
        }
        #endregion

        #region Rewarded Video
        public void EnableRewardedVideo()
        {
            rewardedVideoEnabled = true;
        }

        public void PrepareRewardedVideo(string adUnitId)
        {
            string id = Id(adUnitId);
            // Until rewarded video is enabled, each prepare raises REWARDED_FAILED with
            // "NOT_ENABLED"; an id already loading or loaded raises nothing.
            if (!rewardedVideoEnabled) {
                Raise(AdEvent.REWARDED_FAILED, id, "NOT_ENABLED");
                return;
            }
            if (loading.Contains(id) || sdk.IsLoaded(id)) return;
            loading.Add(id);
            sdk.Load("rewarded video", id, ok => {
                loading.Remove(id);
                Raise(ok ? AdEvent.REWARDED_LOADED : AdEvent.REWARDED_FAILED, id, ok ? null : "NO_FILL");
            });
        }

        public void ShowRewardedVideo(string adUnitId, bool reloadAfterDismiss = false)
        {
            string id = Id(adUnitId);
            // With a full-screen ad up, Show is not called and REWARDED_FAILED "NOT_READY" is
            // raised, as when Show returns false; on dismissal a watched ad raises REWARD_RECEIVED
            // before DISMISSED.
            bool shown = !adOnScreen && sdk.Show("rewarded video", id, watched => {
                adOnScreen = false;
                if (watched) Raise(AdEvent.REWARDED_REWARD_RECEIVED, id);
                Raise(AdEvent.REWARDED_DISMISSED, id);
            });
            if (shown) adOnScreen = true;
            else Raise(AdEvent.REWARDED_FAILED, id, "NOT_READY");
        }

        public bool IsRewardedVideoLoaded(string unitType)
        {
            return sdk.IsLoaded(Id(unitType));
        }

        public bool IsRewardedVideoLoading(string unitType)
        {
            return loading.Contains(Id(unitType));
        }

        public bool CanShowRewardedVideo(string unitType)
        {
            return !adOnScreen && IsRewardedVideoLoaded(unitType);
        }
        #endregion

        #region AdListenerCallbacks
        public void ResetListeners()
        {
            listeners.Clear();
        }

        /// <summary>
        /// Duplicates are kept: adding the same callback twice makes each raise call it twice.
        /// </summary>
        public void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false)
        {
            if (!listeners.ContainsKey(eventType)) listeners[eventType] = new List<Listener>();
            listeners[eventType].Add(new Listener { callBack = callBack });
        }

        public void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack)
        {
            if (listeners.ContainsKey(eventType)) listeners[eventType].RemoveAll(l => l.callBack == callBack);
        }

        /// <summary>
        /// Builds event data only when someone listens; a non-null error becomes networkData
        /// {"error": error}, and iterating a copy lets a callback add or remove listeners
        /// mid-raise.
        /// </summary>
        private void Raise(AdEvent eventType, string adUnitId, string error = null)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(eventType, out list)) return;
            var data = new AdEventData {
                adUnitInfo = adUnitId,
                networkName = "MoPub",
                networkData = error == null ? null : new Dictionary<string, object> { { "error", error } }
            };
            foreach (var listener in list.ToArray()) listener.callBack(eventType, data);
        }
        #endregion
    }
}

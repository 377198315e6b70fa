/*
 * Acts as the scene entry point for the three promo views. Its static Instance gives other code
 * access, and each Show or Hide method forwards to the banner, interstitial or menu-item
 * controller. When the application pauses, it records the current UTC time as the cooldown start
 * on the cross-promo service.
 */
using UnityEngine;
using BrataRen.Framework;

namespace BrataRen.Framework.Services.CrossPromo {
    internal class CrossPromoPanel : MonoBehaviour {
        public CrossPromoController bannerController;
        public CrossPromoController interstitialController;
        public CrossPromoController menuItemController;

        private static CrossPromoPanel instance;
        public static CrossPromoPanel Instance {
            get { return instance; }
        }

        /// <summary>
        /// The last CrossPromoPanel to wake becomes Instance, and before any has woken Instance is
        /// null.
        /// </summary>
        private void Awake() {
            instance = this;
        }
        private void OnApplicationPause(bool pauseStatus) {
            // Only a pause records the time, not a resume, and the cast requires the registered
            // ICrossPromoService to be a CrossPromoService.
            if (pauseStatus) {
                ((CrossPromoService)ServiceLocator.Instance.GetService<ICrossPromoService>()).setCooldownStartTime(System.DateTime.UtcNow);
            }
        }
        public void ShowBannerCrossPromo(CrossPromoData i_cpData, CrossPromoServiceConsts.GetAnalyticsSendEventCallback i_analyticsSendEventCallback, bool i_isTablet, BannerPosition i_bannerPosition) {
            bannerController.ShowCrossPromo(i_cpData, i_analyticsSendEventCallback, i_isTablet, i_bannerPosition);
        }

        public void HideBannerCrossPromo() {
            bannerController.HideCrossPromo();
        }

        /// <summary>
        /// Interstitial and menu-item views get the controller defaults for tablet and position.
        /// </summary>
        public void ShowInterstitialCrossPromo(CrossPromoData i_cpData, CrossPromoServiceConsts.GetAnalyticsSendEventCallback i_analyticsSendEventCallback) {
            interstitialController.ShowCrossPromo(i_cpData, i_analyticsSendEventCallback);
        }

        public void HideInterstitialCrossPromo() {
            interstitialController.HideCrossPromo();
        }

        public void ShowMenuItemCrossPromo(CrossPromoData i_cpData, CrossPromoServiceConsts.GetAnalyticsSendEventCallback i_analyticsSendEventCallback) {
            menuItemController.ShowCrossPromo(i_cpData, i_analyticsSendEventCallback);
        }
        public void HideMenuItemCrossPromo() {
            menuItemController.HideCrossPromo();
        }
    }
}

/*
 * Shows the menu-item promo without drawing any creative itself. It only checks that the creative
 * is available, wires its button and activates. Analytics events go out with a copy whose type is
 * set to Menu_Item, so the stored data keeps its own type. A click opens the interstitial view
 * with the same data.
 */
using UnityEngine;
using UnityEngine.UI;
using BrataRen.CrossPromo;
using BrataRen.Framework.SceneAttach;

namespace BrataRen.Framework.Services.CrossPromo {
	public class MenuItemCrossPromoController : CrossPromoController {

		internal override void ShowCrossPromo(CrossPromoData i_cpData,
								CrossPromoServiceConsts.GetAnalyticsSendEventCallback i_analyticsSendEventCallback,
								bool i_isTablet = false, BannerPosition i_bannerPosition = BannerPosition.Top) {
			if(i_cpData == null) {
				return;
			}

			if(!CrossPromoUtil.DoesCreativeExist(i_cpData.campaignId, i_cpData.creativeId, i_cpData.creativeUrl) && !CrossPromoUtil.DoesCreativeResourceExist(i_cpData.creativeUrl)) {
				return;
			}

			cpData = new CrossPromoData(i_cpData);
			analyticsSendEventCallback = i_analyticsSendEventCallback;

			download.onClick.RemoveAllListeners();
			download.onClick.AddListener(GetButtonActionForCPData());
			gameObject.SetActive(true);
			if(analyticsSendEventCallback != null) {
				CrossPromoData param_cpData = new CrossPromoData(i_cpData);
				param_cpData.type = CrossPromoType.Menu_Item;
				analyticsSendEventCallback(param_cpData, "show");

			}
		}

		internal override void HideCrossPromo() {
			gameObject.SetActive(false);
			// Unlike the base class, the callback is kept here, so every hide reports again.
			if(analyticsSendEventCallback != null) {
				CrossPromoData param_cpData = new CrossPromoData(cpData);
				param_cpData.type = CrossPromoType.Menu_Item;
				analyticsSendEventCallback(param_cpData, "hide");
			}
		}

		protected override UnityEngine.Events.UnityAction GetButtonActionForCPData() {
			return () => {
				if(analyticsSendEventCallback != null) {
					CrossPromoData param_cpData = new CrossPromoData(cpData);
					param_cpData.type = CrossPromoType.Menu_Item;
					analyticsSendEventCallback(param_cpData, "click");
				}
				// This relies on CrossPromoPanel.Instance being set, and the interstitial then
				// runs its own checks before showing the creative.
				CrossPromoPanel.Instance.ShowInterstitialCrossPromo(cpData, analyticsSendEventCallback);

			};
		}
	}
}

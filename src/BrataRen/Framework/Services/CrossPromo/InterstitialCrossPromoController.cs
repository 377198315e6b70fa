/*
 * Interstitial promo view whose optional close button calls HideCrossPromo; it is wired in Awake
 * and unwired in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.Framework.Services.CrossPromo {
	public class InterstitialCrossPromoController : CrossPromoController {
		public Button close;

		private void Awake() {
			if(close != null) {
				close.onClick.AddListener(HideCrossPromo);
			}
		}

		private void OnDestroy() {
			if(close != null) {
				close.onClick.RemoveAllListeners();
			}
		}
	}
}

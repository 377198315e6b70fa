/*
 * Runs the shared show, hide and click flow for promo views. ShowCrossPromo stores the data and
 * analytics callback, wires the download button, and fills the raw image with a still texture or a
 * playing video. It then activates the object and reports "show". A click opens a tracking link
 * and reports "click", and HideCrossPromo undoes the display and reports "hide".
 */
using BrataRen.CrossPromo;
using BrataRen.Framework.Core;
using BrataRen.Framework.SceneAttach;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace BrataRen.Framework.Services.CrossPromo {

	abstract public class CrossPromoController : MonoBehaviour {
		public Button download;
		public RawImage promoRawImage;
		public VideoPlayer promoVideoPlayer;
		public RenderTexture renderTex;

		internal CrossPromoServiceConsts.GetAnalyticsSendEventCallback analyticsSendEventCallback;
		internal CrossPromoData cpData;

		internal virtual void ShowCrossPromo(CrossPromoData i_cpData, CrossPromoServiceConsts.GetAnalyticsSendEventCallback i_analyticsSendEventCallback, bool i_isTablet = false, BannerPosition i_bannerPosition = BannerPosition.Top) {
			// Nothing happens, and no state changes, when there is no data or when neither a
			// downloaded file nor a Resources texture exists.
			if(i_cpData == null) {
				return;
			}

			if(!CrossPromoUtil.DoesCreativeExist(i_cpData.campaignId,i_cpData.creativeId,i_cpData.creativeUrl) && !CrossPromoUtil.DoesCreativeResourceExist(i_cpData.creativeUrl)) {
				return;
			}

			cpData = new CrossPromoData( i_cpData );
			analyticsSendEventCallback = i_analyticsSendEventCallback;

			// Listeners are replaced so that a reused view never fires an earlier promo's action.
			download.onClick.RemoveAllListeners();
			download.onClick.AddListener(GetButtonActionForCPData());

			// Clears the render texture so a previous video frame does not show while the new
			// creative loads.
			RenderTexture.active = renderTex;
			GL.Clear(true, true, Color.clear, 0f);

			switch(CrossPromoUtil.GetCreativeType(cpData.creativeUrl)) {
				case CreativeType.None:
					// An unrecognized extension stops here, after the button is rewired, without
					// activating the view or sending "show".
					return;
				case CreativeType.Image:
					promoVideoPlayer.Stop();
					promoRawImage.texture = CrossPromoUtil.LoadTexture(cpData.campaignId, cpData.creativeId,cpData.creativeUrl);
					break;
				case CreativeType.Video:
				promoRawImage.texture = renderTex;
					// Video always plays from the downloaded file path, never from Resources.
					promoVideoPlayer.url = CrossPromoUtil.GetCreativePath(cpData.campaignId, cpData.creativeId,cpData.creativeUrl);
					// The AudioSource added by the first video show is reused by later ones.
					AudioSource audioSource = gameObject.GetComponent<AudioSource>();
					if(audioSource == null) {
						audioSource = gameObject.AddComponent<AudioSource>();
					}
					audioSource.playOnAwake = false;
					promoVideoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
					promoVideoPlayer.EnableAudioTrack(0, true);
					promoVideoPlayer.SetTargetAudioSource(0, audioSource);
					audioSource.Play();
					promoVideoPlayer.Play();
					break;
			}

			gameObject.SetActive(true);

			if(analyticsSendEventCallback != null) {
				analyticsSendEventCallback(cpData, "show");
			}
		}

		internal virtual void HideCrossPromo() {
			gameObject.SetActive(false);
			RenderTexture.active = renderTex;
			GL.Clear(true, true, Color.clear);
			promoVideoPlayer.Stop();
			download.onClick.RemoveAllListeners();

			// The callback is cleared after reporting, so a second hide sends no event until the
			// next show sets it again.
			if(analyticsSendEventCallback != null && cpData!= null) {
				analyticsSendEventCallback(cpData, "hide");
				analyticsSendEventCallback = null;
			}
		}

		protected virtual UnityEngine.Events.UnityAction GetButtonActionForCPData() {
			return () => {

				// Non-banner views stop and clear their content on click, while banners stay as
				// they are.
				if(!cpData.type.Equals(CrossPromoType.Banner)) {
					RenderTexture.active = renderTex;
					GL.Clear(true, true, Color.clear);
					promoVideoPlayer.Stop();
					download.onClick.RemoveAllListeners();
				}

				// Campaign name and creative id are escaped, with null becoming empty, and the
				// type's enum name fills the ad group.
				string url = "https://app.adjust.com/" + cpData.campaignId + "?campaign=" + System.Uri.EscapeDataString(cpData.campaignName ?? "") + "&adgroup=" + CommonUtils.EnumToString(cpData.type) + "&creative=" + System.Uri.EscapeDataString(cpData.creativeId ?? "");
				// The link opens through SceneAttachment rather than on this component, and
				// "click" is reported at once, before the link opens.
				SceneAttachment.AttachCoroutine(OpenURL(url));
				if(analyticsSendEventCallback != null) {
					analyticsSendEventCallback(cpData, "click");
				}
			};
		}

		private IEnumerator OpenURL(string i_link) {
			yield return new WaitForEndOfFrame();
			Application.OpenURL(i_link);
			// Non-banner views are deactivated directly here, so HideCrossPromo and its "hide"
			// event are not triggered.
			if(!cpData.type.Equals(CrossPromoType.Banner)) {
				gameObject.SetActive(false);
			}
		}

	}
}

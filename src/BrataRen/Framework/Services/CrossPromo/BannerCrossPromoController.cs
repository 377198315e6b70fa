/*
 * Sizes and places the banner promo before the shared show logic runs. It picks the phone or
 * tablet render texture and base banner size, then scales that size to the screen and caps the
 * height. Finally it anchors the banner to the top or bottom centre, with extra margin on devices
 * that IsPhoneX reports.
 */
using UnityEngine;
using UnityEngine.UI;
using BrataRen.CrossPromo;

namespace BrataRen.Framework.Services.CrossPromo {
    public class BannerCrossPromoController : CrossPromoController {
        public RenderTexture phoneRenderTex;
        public RenderTexture tabletRenderTex;

        private bool isTablet = false;
        private BannerPosition bannerPosition = BannerPosition.None;

        private void Awake() {
            isTablet = false;
            bannerPosition = BannerPosition.None;
        }

        internal override void ShowCrossPromo(CrossPromoData i_cpData, CrossPromoServiceConsts.GetAnalyticsSendEventCallback i_analyticsSendEventCallback, bool i_isTablet = false, BannerPosition i_bannerPosition = BannerPosition.Top) {
            // Layout is recomputed only when the requested device class or position differs from
            // the stored fields.
            if (i_isTablet != isTablet || bannerPosition != i_bannerPosition) {
                AdjustBannerSizeAndPosition(i_isTablet, i_bannerPosition);
            }
            base.ShowCrossPromo(i_cpData, i_analyticsSendEventCallback, i_isTablet, i_bannerPosition);
        }


        private void AdjustBannerSizeAndPosition(bool i_isTablet, BannerPosition i_bannerPosition) {
            Vector2 defaultBannerSize = new Vector2(320, 50);
            renderTex = phoneRenderTex;
            if (i_isTablet) {
                renderTex = tabletRenderTex;
                defaultBannerSize = new Vector2(728, 90);
            }

            // This needs a CanvasScaler on this object or a parent, and gives the canvas reference
            // height in screen pixels.
            float referenceResolutionHeight = GetComponentInParent<CanvasScaler>().scaleFactor * GetComponentInParent<CanvasScaler>().referenceResolution.y;
            float referenceWidth = defaultBannerSize.x;

            float screenWidth = Screen.width;

            // With the phone base width of 320 on a 1080-wide screen this gives 3.375. With a 1920
            // reference height on a 1920-tall screen the scale stays 3.375, and the banner is
            // 1080x168.75.
            float bannerScaleFactor = screenWidth / referenceWidth;
            if (bannerScaleFactor < 0.1)
                bannerScaleFactor = 0.1f;
            Vector3 bannerScale = Vector3.one * bannerScaleFactor * referenceResolutionHeight / Screen.height;

            promoRawImage.GetComponent<RectTransform>().sizeDelta = new Vector2(defaultBannerSize.x * bannerScale.x, defaultBannerSize.y * bannerScale.y);

            // Heights above 170 are shrunk, and the width is scaled by the same ratio, so a
            // 1536-wide tablet gets 1375x170 instead of 1536x189.9.
            if (promoRawImage.GetComponent<RectTransform>().sizeDelta.y > 170) {
                promoRawImage.GetComponent<RectTransform>().sizeDelta *= 170f / promoRawImage.GetComponent<RectTransform>().sizeDelta.y;
            }

            // The extra margin of 72 at the top, or 38 at the bottom, applies only when IsPhoneX
            // is true and the reference-to-screen height ratio is under 0.85.
            float differnceInAdYoffset = CrossPromoUtil.IsPhoneX() && referenceResolutionHeight / Screen.height < 0.85 ? 72f : 0;
            promoRawImage.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
            promoRawImage.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);

            // Top anchoring moves the banner down by half its height plus that margin, and the
            // bottom branch moves it up by the same amount.
            float adjustedOffsetY = -(promoRawImage.GetComponent<RectTransform>().sizeDelta.y / 2 +
                                      differnceInAdYoffset);

            if (i_bannerPosition.Equals(BannerPosition.Bottom)) {
                differnceInAdYoffset = CrossPromoUtil.IsPhoneX() && referenceResolutionHeight / Screen.height < 0.85 ? 38f : 0;
                promoRawImage.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
                promoRawImage.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0);

                adjustedOffsetY = (promoRawImage.GetComponent<RectTransform>().sizeDelta.y / 2 +
                                   differnceInAdYoffset);
            }


            promoRawImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, adjustedOffsetY, 0);
        }
    }
}

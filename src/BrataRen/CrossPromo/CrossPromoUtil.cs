/*
 * Finds, classifies and loads cross-promo creatives. A creative is looked for first as a
 * downloaded file in persistent storage, named from the campaign id, the creative id and the URL's
 * file name. Failing that, it is looked for as a texture under Resources at the URL's text before
 * its first dot. GetCreativeType sorts a URL by its extension into video, image or none, and the
 * controllers call these checks before showing anything. The screen helpers measure the physical
 * diagonal and the density-independent width to decide whether the device counts as a tablet.
 */
using System.IO;
using UnityEngine;
using BrataRen.Framework.Core;
using BrataRen.Framework.Services.CrossPromo;

namespace BrataRen.CrossPromo {
    public static class CrossPromoUtil {

        /// <summary>
        /// Only the last '/'-separated segment of the URL is kept, so campaign "12", creative "3"
        /// and URL "cdn/promo/ad.mp4" give persistentDataPath/CP_12_3_ad.mp4.
        /// </summary>
        internal static string GetCreativePath(string i_campaignID, string i_creativeID, string i_creativeUrl) {
            string resourceFileName = GetCreativeNameWithExtension(i_creativeUrl);
            return Path.Combine(Application.persistentDataPath, "CP_" + i_campaignID + "_" + i_creativeID + "_" + resourceFileName);
        }

        internal static bool DoesCreativeExist(string i_campaignId, string i_creativeId, string i_creativeUrl) {
            return File.Exists(GetCreativePath(i_campaignId, i_creativeId, i_creativeUrl));
        }

        /// <summary>
        /// Returns the text before the first '.', so "Promos/banner.png" becomes the Resources path
        /// "Promos/banner".
        /// </summary>
        private static string getCreativeResourcePath(string i_creativeUrl) {
            string[] splittedUrl = i_creativeUrl.Split('.');
            return splittedUrl[0];
        }

        /// <summary>
        /// Existence is tested by actually loading the texture, and a missing asset gives null.
        /// </summary>
        internal static bool DoesCreativeResourceExist(string i_creativeUrl) {
            string resourcePath = getCreativeResourcePath(i_creativeUrl);
            return Resources.Load<Texture2D>(resourcePath) != null;
        }

        internal static Texture2D LoadTexture(string i_campaignId, string i_creativeId, string i_creativeUrl) {
            Texture2D texture;
            if(DoesCreativeExist(i_campaignId, i_creativeId,i_creativeUrl)) {
                byte[] creativeByteArray = File.ReadAllBytes(GetCreativePath(i_campaignId, i_creativeId, i_creativeUrl));
                // The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
                // decoded image's dimensions.
                texture = new Texture2D(2, 2, TextureFormat.BGRA32, false);
                texture.LoadImage(creativeByteArray);
            } else {
                string resourcePath = getCreativeResourcePath(i_creativeUrl);
                // This is null when no such asset is under Resources, so callers check
                // DoesCreativeExist or DoesCreativeResourceExist first.
                texture = Resources.Load<Texture2D>(resourcePath);
            }
            return texture;
        }

        /// <summary>
        /// Takes the last path segment and then its text after the last '.', so "a/b/ad.final.mp4"
        /// gives "mp4"; a name without a dot is returned whole.
        /// </summary>
        private static string GetCreativeExtension(string i_creativeUrl) {
            string[] splittedUrl = i_creativeUrl.Split('/');
            string[] resourceNameWithExtensionSplit = splittedUrl[splittedUrl.Length - 1].Split('.');
            return resourceNameWithExtensionSplit[resourceNameWithExtensionSplit.Length - 1];
        }

        private static string GetCreativeNameWithExtension(string i_creativeUrl) {
            string[] splittedUrl = i_creativeUrl.Split('/');
            return splittedUrl[splittedUrl.Length - 1];
        }

        /// <summary>
        /// Video extensions are checked before image ones, and String.Equals is case-sensitive, so
        /// "MP4" matches only if it is listed that way.
        /// </summary>
        public static CreativeType GetCreativeType(string i_creativeUrl) {
            string extension = GetCreativeExtension(i_creativeUrl);
            for(int i = 0; i < CrossPromoServiceConsts.SUPPORTED_VIDEO_EXTENSIONS.Length; i++) {
                if(CrossPromoServiceConsts.SUPPORTED_VIDEO_EXTENSIONS[i].Equals(extension)) {
                    return CreativeType.Video;
                }
            }
            for(int i = 0; i < CrossPromoServiceConsts.SUPPORTED_IMAGE_EXTENSIONS.Length; i++) {
                if(CrossPromoServiceConsts.SUPPORTED_IMAGE_EXTENSIONS[i].Equals(extension)) {
                    return CreativeType.Image;
                }
            }
            return CreativeType.None;
        }

        /// <summary>
        /// For example, 1080x1920 pixels at 420 dpi is about 2.57 by 4.57 inches, a diagonal near
        /// 5.24, which is under the tablet limit. The method also logs metrics, and calls
        /// getCanvasWidth to do so.
        /// </summary>
        private static float getDeviceDiagonalSizeInInches() {
            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

            Debug.Log("Screen DPI: " + Screen.dpi + ", WxH: " + Screen.width + "x" + Screen.height);
            Debug.Log("Screen DP: Width: " + Screen.width * 160d / Screen.dpi);

            Debug.Log("Device diagonal inches: " + diagonalInches);
            Debug.Log("Canvas Width: " + getCanvasWidth());

            return diagonalInches;
        }

        /// <summary>
        /// Off Android each pixel counts as 160/dpi units; on Android the display density is used
        /// instead, so 1536 pixels at density 2 give 768. The using blocks release the Java
        /// references.
        /// </summary>
        private static double getCanvasWidth() {
            float dp = 160f / Screen.dpi;
            if (Application.platform == RuntimePlatform.Android) {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (new AndroidJavaClass("android.util.DisplayMetrics"))
                using (AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics"))
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                using (AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager"))
                using (AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay")) {
                    defaultDisplay.Call("getMetrics", metrics);
                    dp = 1 / metrics.Get<float>("density");
                }
            }
            return Screen.width * dp;
        }

        private static float getTabletDiagonalInchesLimit() {
            return 6f;
        }

        /// <summary>
        /// Both tests must pass: a diagonal over 6 inches and a width of at least 728
        /// density-independent units, which is the tablet banner's width. A 1536x2048 screen at 320
        /// dpi has an 8-inch diagonal and is 768 units wide, so it counts as a tablet.
        /// </summary>
        internal static bool IsTablet() {
            bool isTablet = false;
            if (getDeviceDiagonalSizeInInches() > getTabletDiagonalInchesLimit()) {
                isTablet = getCanvasWidth() >= 728;
            }
            return isTablet;
        }

        internal static bool IsPhoneX() {
            return GGDeviceInfo.IsPhoneX();
        }
    }
}

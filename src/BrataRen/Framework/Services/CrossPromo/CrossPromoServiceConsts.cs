/*
 * Holds the constants shared by the cross-promo adapter and service. These cover the persistence
 * key for the saved config, the supported creative extensions, the config URL parts and response
 * status strings, and the context keys games use to supply defaults and the cooldown. They also
 * cover the error reasons and the delegate types the adapter uses to call back into the service.
 */
namespace BrataRen.Framework.Services.CrossPromo
{
    public static class CrossPromoServiceConsts
    {
        public const string SDK_VERSION = "0.1.2";

        /// <summary>
        /// SyncLocalAndRemoteCreatives saves the remote list under this key and Start reads it
        /// back. Changing the key makes Start ignore configs saved under the old one and fall back
        /// to context defaults.
        /// </summary>
        internal const string PERSISTENCY__CROSS_PROMO_CONFIG = "crosspromo_config";

        /// <summary>
        /// Supported Formats
        /// </summary>
        internal static readonly string[] SUPPORTED_VIDEO_EXTENSIONS = new string[] { "mp4", "mov" };
        /// <summary>
        /// Extensions are listed in lowercase and without a leading dot.
        /// </summary>
        internal static readonly string[] SUPPORTED_IMAGE_EXTENSIONS = new string[] { "png", "jpg", "jpeg" };

        //--------------------------------------------------------------------------------------------------------------
        #region Internals

        //--------------------------------------------------------------------------------------------------------------

        internal static class API
        {
            /// <summary>
            /// Root of the config URL. Bundle id, environment folder, platform folder and file name
            /// are appended after it. Set by CROSS_PROMO_SERVER_URL; without it requests fail.
            /// </summary>
            internal static string SERVER_URL { get { return System.Environment.GetEnvironmentVariable("CROSS_PROMO_SERVER_URL"); } }
            /// <summary>
            /// getCrossPromoConfigURL uses the adhoc folder for DEVELOPMENT and TEST, and the prod
            /// folder for STAGING and PRODUCTION.
            /// </summary>
            internal const string ADHOC_FOLDER_NAME = "adhoc";
            internal const string PROD_FOLDER_NAME = "prod";
            internal const string IOS_FOLDER_NAME = "ios";
            internal const string ANDROID_FOLDER_NAME = "android";
            internal const string FILE_NAME = "crossPromo.json";
            internal const float HTTP_TIMEOUT = 15.0f;
            /// <summary>
            /// The adapter writes one of these two values into every response it builds. The
            /// service accepts a response only when its status equals the ok value.
            /// </summary>
            internal const string PAYLOAD_KEY__RESPONSE_STATUS__SUCCESS = "ok";
            internal const string PAYLOAD_KEY__RESPONSE_STATUS__ERROR = "error";
        }

        internal static class Analytics
        {
            internal const string SHOW = "show";
            internal const string CLICK = "click";
            internal const string HIDE = "hide";
        }

        /// <summary>
        /// Public so the game can fill the service's context. The default list must be stored as a
        /// List&lt;CrossPromoData&gt;, or the service logs and skips it. The cooldown must be a
        /// boxed int, or reading it throws.
        /// </summary>
        public static class Context
        {
            public const string NAME = "CrossPromoService";

            public const string KEY__DEFAULT_CROSS_PROMO_DATA_LIST = "DefaultCrossPromoDataList";
            public const string KEY__INTERSTITIAL_COOLDOWN_TIME_IN_MINUTES = "InterstitialCooldownTimeInMinutes";
        }

        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Externals

        //--------------------------------------------------------------------------------------------------------------

        internal static class ErrorResponseReason
        {
            /// <summary>
            /// When the adapter builds an error itself, it uses UNKNOWN or INVALID_JSON as the
            /// message.
            /// </summary>
            internal const string UNKNOWN = "UNKNOWN";
            internal const string TIMEOUT = "TIMEOUT";
            internal const string HTTP_ERROR = "HTTP_ERROR";
            internal const string INVALID_JSON = "INVALID_JSON";
        }

        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Delegates

        //--------------------------------------------------------------------------------------------------------------

        internal delegate void InternalGetConfigErrorHandler (ErrorResponse i_response, string i_responseText);

        internal delegate void InternalGetConfigSuccessHandler (GetConfigResponse i_response, string i_responseText);

        internal delegate void InternalGetDownloadErrorHandler (ErrorResponse i_response, string i_responseText);

        /// <summary>
        /// Only the download success delegate carries raw bytes; the error delegates carry the
        /// error payload as text.
        /// </summary>
        internal delegate void InternalGetDownloadSuccessHandler (DownloadCreativeResponse i_response, byte[] i_responseByte);

        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Delegates (Used by UI)

        //--------------------------------------------------------------------------------------------------------------

        internal delegate void GetAnalyticsSendEventCallback (CrossPromoData i_cpData, string i_action);

        #endregion
    }
}

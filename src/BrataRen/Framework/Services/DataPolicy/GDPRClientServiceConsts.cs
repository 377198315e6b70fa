/*
 * Gathers the constants the GDPR client service relies on: persisted-state keys, API paths and
 * timeout, funnel analytics names, context keys, resource locations, legal page links, bus event
 * names and callback delegate types. IGDPRClientAPIAdapter takes the two internal post-status
 * delegates as the success and error outcomes of every request. The internal members stay visible
 * only inside this assembly, and being const, each value is compiled into its callers.
 */
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.Service;
using BrataRen.Framework.Services.DataPolicy;

namespace BrataRen.Framework.Services.DataPolicy
{
  public static class GDPRClientServiceConsts
  {
    public const string SDK_VERSION = "0.3.21";
    public const string SERVICE_MODULE_NAME = "GDPR";
    public const string COMPANY_NAME = "Wellezo";
    /// <summary>
    /// Persistency group to store related equired by GDPR Client.
    /// All constants that defines where to store the data user must
    /// be there.
    /// This information is stored on WebviewDefinition format.
    /// </summary>
    internal const string PERSISTENCY__DATA_POLICY_TERMS_OF_SERVICES_STATUS = "data_policy_terms_of_services_status";
    /// <summary>
    /// These persisted key strings are what saved data is found under, so changing a value here
    /// leaves earlier stored entries unread, while renaming the constant itself is harmless.
    /// </summary>
    internal const string PERSISTENCY__ORIGINAL_LOCALE = "data_policy_original_locale";
    internal const string PERSISTENCY__LAST_LOCALE = "data_policy_last_locale";
    internal const string PERSISTENCY__CONSENT_SHOWED_ONCE = "data_policy_consent_showed_once";
    internal const string PERSISTENCY__DATA_POLICY_CONSENT_STATUS = "data_policy_consent_status";
    internal const string PERSISTENCY__TERMS_OF_SERVICES_STATUS_SYNCED = "terms_of_services_status_synced";
    internal const string PERSISTENCY__CONSENT_STATUS_SYNCED = "consent_status_synced";
    internal const string PERSISTENCY__CONSENT_LAST_READ_AD_NETWORK_LIST = "consent_last_read_ad_network_list";
    /// <summary>
    /// The constant's name and its stored key string differ in wording; code refers to the name,
    /// while saved data lives under the string.
    /// </summary>
    internal const string PERSISTENCY__CONSENT_LAST_CHECKED_APP_VERSION_NETWORK_LIST = "consent_last_controlled_app_version_network_list";
    internal const float WAIT_TIME_BEFORE_CLOSE = 10.0f;  // Seconds

    /// <summary>
    /// This area stores all API related constants used
    /// to setup the GDPR API Endpoint and API specific constant values.
    /// </summary>
    internal static class API
    {
      // Online API URL
      internal const string URL_PRODUCTION                       = "https://gdpr-api.garvomex.example/v2";

      // Action PATH enpoints
      internal const string ENDPOINT__TOS_ACCEPT                 = "/accept";
      /// <summary>
      /// Action paths carry no host and start with a slash; PostStatusToServer in
      /// IGDPRClientAPIAdapter receives a URL and an action path as separate arguments.
      /// </summary>
      internal const string ENDPOINT__CONSENT_ACCEPT             = "/consent/accept";
      internal const string ENDPOINT__CONSENT_DENY               = "/consent/deny";
      internal const string ENDPOINT__PERSONAL_DATA_SHOW_REQUEST = "/personal-data/show";
      internal const string ENDPOINT__PERSONAL_DATA_VERIFY_EMAIL = "/personal-data/verify-email";
      internal const string ENDPOINT__PERSONAL_DATA_DELETE_REQUEST = "/personal-data/delete";
      internal const string ENDPOINT__GET_USER_DATA              = "/get-user-data";
      internal const string ENDPOINT__GET_TEXT                   = "/get-text";
      internal const string ENDPOINT__GET_LANGUAGE_CONTENT       = "/get-language-content";

      // API Request timeout
      internal const float HTTP_TIMEOUT                          = 20.0F;  // 20 seconds, Timeout for HTTP requests
    }

    /// <summary>
    /// Names used to build the funnel analytics event: EVENT is the event name, TYPE, STEP and
    /// SDK_VERSION are its parameter keys, and the remaining strings are values for the type and
    /// step parameters.
    /// </summary>
    internal static class Analytics
    {
      // Name for GDPR Funnel Analytics Event
      public const string EVENT                                  = "gdpr_funnel";

      // Analytics Event structure definition
      public const string TYPE                                   = "type";
      public const string STEP                                   = "step";
      /// <summary>
      /// Same identifier as the outer SDK_VERSION but a different string; inside Analytics, a plain
      /// SDK_VERSION resolves to this parameter key, so the outer value must be written as
      /// GDPRClientServiceConsts.SDK_VERSION.
      /// </summary>
      public const string SDK_VERSION                            = "sdk_version";

      // Analytics Event Types 
      public const string TOS_NOTICE                             = "tos_notice";
      public const string CONSENT_NOTICE                         = "consent_notice";
      public const string CHANGE_CONSENT_STATUS                  = "change_consent_status";
      public const string PRIVACY_SETTINGS                       = "privacy_settings";
      public const string ERROR                                  = "error";
      public const string DELETE_MY_DATA                         = "delete_my_data";
      public const string SHOW_MY_DATA                           = "show_my_data";

      // Analytics Event Steps
      public const string SMD_CONFIRMATION                       = "show_my_data_confirmation";
      public const string VISIBLE                                = "visible";
      public const string ACCEPT                                 = "accept";
      public const string DENY                                   = "deny";
      public const string CANCEL                                 = "cancel";
      public const string SUBMIT                                 = "submit";
      public const string SUBMIT_EMAIL                           = "submit_email";
      public const string SUBMIT_CODE                            = "submit_code";
      public const string CLOSE                                  = "close";
      public const string YES                                    = "yes";
      public const string NO                                     = "no";
      public const string OK                                     = "ok";
      public const string ENTER_CODE                             = "enter_code";
      public const string REQUEST_NEW_CODE                       = "request_new_code";
      public const string CONFIRM_FIRST                          = "confirm_first";
      public const string CONFIRM_SECOND                         = "confirm_second";
      public const string CONSENT_ON                             = "consent_on";
      public const string CONSENT_OFF                            = "consent_off";
      /// <summary>
      /// This TERMS_OF_SERVICE is a step string; Urls.TERMS_OF_SERVICE is an unrelated link, told
      /// apart only by the enclosing class.
      /// </summary>
      public const string TERMS_OF_SERVICE                       = "terms_of_services";

    }

    /// <summary>
    /// Context definition for GDPR Client Service
    /// </summary>
    public static class Context
    {

      // Service context name definition
      public const string NAME = "GDPRClientService";

      // Context Keys
      // Roll back timescale value, default value is 1.0f
      public const string KEY__ROLLBACK_TIME_SCALE_VALUE  = "RollbackTimeScaleValue";
      /// <summary>
      /// The key string differs from the constant name; the service context is keyed by the string,
      /// so it must match wherever the context is filled.
      /// </summary>
      public const string KEY__GG_API_APP_SECRET_GDPR     = "HashSecretCode";
      // Default value is true, but this is just necessary to test backend is working and
      // not to skip really
      public const string KEY__SKIP_CONSENT_APPROVAL      = "GDPRSkipConsentApproval";

    }
    /// <summary>
    /// Location of the network list resource, split into a folder path and a file name, with the
    /// name given without an extension.
    /// </summary>
    public static class Paths
    {
      public const string NETWORK_LIST_PATH = "Assets/Vendor/brataren/gdprclientservice/Resources/";
      public const string NETWORK_LIST_FILE = "NetworkList";
    }
    /// <summary>
    /// Links to legal pages; GRAM_PRIVACY_POLICY and PRIVACY_POLICY hold the same string as
    /// separate constants, so changing one does not change the other.
    /// </summary>
    public static class Urls
    {
      public const string TERMS_OF_SERVICE = "http://m.wellezo.example/legal/terms-of-service";
      public const string PRIVACY_POLICY = "http://m.wellezo.example/privacy/policy";
      public const string GRAM_PRIVACY_POLICY = "http://m.wellezo.example/privacy/policy";
      public const string LEGAL_ADS = "https://www.wellezo.example/legal/ads";
    }

    /// <summary>
    /// Bus event names, each paired with the key under which its payload carries the consent
    /// status; code that raises one of these events and code that reads it must agree on both
    /// strings.
    /// </summary>
    public static class GGEvent
    {
      public const string GDPR_CONSENT_CHANGED                              = "gdpr-consent-change";
      public const string GDPR_CONSENT_CHANGED__PAYLOAD__CONCENT_STATUS     = "gdpr-consent-change-payload-concent-status";
      public const string GDPR_BOOT_CHECKS_COMPLETE                         = "gdpr-boot-complete";
      public const string GDPR_BOOT_CHECKS_COMPLETE__PAYLOAD__CONCENT_STATUS = "gdpr-boot-complete-payload-concent-status";
    }

    /// <summary>
    /// Success callback type for every IGDPRClientAPIAdapter request, given the parsed base
    /// response and the raw response text.
    /// </summary>
    internal delegate void InternalPostStatusSuccessHandler(GGRESTBaseResponse i_response, string i_responseText);
    /// <summary>
    /// Error counterpart, given the parsed error response plus the raw text.
    /// </summary>
    internal delegate void InternalPostStatusErrorHandler(GGRESTErrorResponse i_response, string i_responseText);

    /// <summary>
    /// Public parameterless callback type; unlike the two above, it is reachable from outside this
    /// assembly.
    /// </summary>
    public delegate void DeleteDataFromDevice();
   

  }
}

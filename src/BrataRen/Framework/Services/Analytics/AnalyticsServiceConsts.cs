/*
 * Constants for the analytics service: module identifiers and, in Context, the context name plus
 * the keys under which its settings are stored, such as application and user IDs, IDFA, payload
 * extras, event tokens, environment and buffer type. As const strings they are compiled into each
 * caller.
 */
namespace BrataRen.Framework.Services.Analytics
{
  public static class AnalyticsServiceConsts
  {
    public const string SDK_VERSION = "2.3.1";
    public const string SERVICE_MODULE_NAME = "ANALYTICS-API";
    
    /// Section that defines Context Keys, used by every component of the AnalyticsService 
    /// to perform core and business logic executions
    ///
    public static class Context
    {
      public const string NAME                            = "AnalyticsService";
      public const string KEY__APPLICATION_ID             = "ApplicationId";
      public const string KEY__APPLICATION_VERSION        = "ApplicationVersion";
      public const string KEY__USER_UNIQUE_ID             = "UserUniqueId";
      public const string KEY__IDFA                       = "IDFA";
      public const string KEY__PAYLOAD_EXTRAS             = "PayloadExtras";
      public const string KEY__ADJUST_APP_TOKEN           = "AdjustAppToken";
      public const string KEY__ADJUST_REVENUE_EVENT_TOKEN = "AdjustRevenueEventToken";
      public const string KEY__ADJUST_ATTRIBUTION_EVENT_TOKEN = "AdjustAttributionEventToken";
      /// <summary>
      /// One key for a whole token map, unlike the single-token keys above it.
      /// </summary>
      public const string KEY__ADJUST_CUSTOM_EVENT_TOKEN_MAP = "AdjustCustomEventTokenMap";
      public const string KEY__ENVIRONMENT                = "Environment";
      public const string KEY__BUFFER_TYPE                = "BufferType";
    }
  }
}

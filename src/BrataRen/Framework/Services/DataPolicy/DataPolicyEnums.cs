using BrataRen.Framework.Core.Service;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.DataPolicy;

namespace BrataRen.Framework.Services.DataPolicy
{
  /// <summary>
  /// NO_RESPONSE is 0, so an unset or default ConsentStatus reads as no response.
  /// </summary>
  public enum ConsentStatus
  {
    NO_RESPONSE,  // result for players who have not confirmed to ToS yet
    ACCEPT,       // has confirmation and accepted to see their ads
    DENY          // has confirmation and dined to see their ads
  }
  
  /// <summary>
  /// The numeric values are explicit and not sequential, so reordering members keeps them, but
  /// renumbering changes what is stored or sent.
  /// </summary>
  public enum SupportedLanguage
  {
      EN = 10,
      DE = 15,
      ES = 34,
      FR = 14,
      IT = 21,
      CH = 40,
      JP = 22,
      KR = 23,
      RU = 30
  }

  /// <summary>
  /// Flow:
  /// NOT_LOADED: first step of the description. It indicates the webview is not available
  /// REQUESTED : second step, the webview has been requested but it is still loading
  /// LOADED    : third step, it respresents the Webview is already available and can
  ///             be rendered by this service
  /// CLOSED    : last step of all description, it indicates the Webview asset has been destroyed
  ///             and it's not available anymore.
  /// </summary>
  enum WebViewStatus
  {
    /// <summary>
    /// CLOSED is 0, so default(WebViewStatus) is CLOSED.
    /// </summary>
    CLOSED,
    REQUESTED,
    NOT_LOADED,
    LOADED,
    LOCAL_LOAD
  }
}

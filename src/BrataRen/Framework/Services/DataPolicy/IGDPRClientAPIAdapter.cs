/*
 * Internal contract for the GDPR REST calls. Each request method takes its own typed request
 * object plus a success and an error delegate from GDPRClientServiceConsts, and returns void. A
 * result therefore arrives only through whichever delegate the implementation invokes.
 * PostStatusToServer is the generic form, taking a URL, a RequestParameter and an action path
 * instead of a typed request.
 */
using BrataRen.Framework.Services.DataPolicy;
namespace BrataRen.Framework.Services.DataPolicy
{
  internal interface IGDPRClientAPIAdapter
  {
    /// <summary>
    /// Nothing is returned, so any state the caller needs after the call must be captured by the
    /// handlers it passes.
    /// </summary>
    void AcceptToS(AcceptToSRESTRequest i_request,
                   GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                   GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    void AcceptConsent(AcceptConsentRESTRequest i_request,
                       GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                       GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    void DenyConsent(DenyConsentRESTRequest i_request,
                     GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                     GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    void ShowPersonalDataRequest(ShowPersonalDataRequestRESTRequest i_request,
                                 GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                                 GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    void VerifyEmailForShowPersonalData(VerifyEmailForShowPersonalDataRESTRequest i_request,
                                        GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                                        GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    void DeletePersonalDataRequest(DeletePersonalDataRequestRESTRequest i_request,
                                   GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                                   GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    /// <summary>
    /// Text and language content are fetched through separate calls with separate request types,
    /// and each reports through the same delegate pair.
    /// </summary>
    void GetTextRequest(GetTextRESTRequest i_request,
                        GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                        GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    void GetLanguageContentRequest(GetLanguageContentRESTRequest i_request,
                                   GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                                   GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);

    void GetUserData(GetUserDataRESTRequest i_request,
                     GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successResponseHandler,
                     GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorResponseHandler);


    /// <summary>
    /// Unlike the typed methods, this one lets the caller pick both the base URL and the action
    /// path, for example GDPRClientServiceConsts.API.URL_PRODUCTION with ENDPOINT__CONSENT_DENY;
    /// the same two delegates report the outcome.
    /// </summary>
    void PostStatusToServer(string i_url,
                            RequestParameter i_parameters,
                            string i_actionPath,
                            GDPRClientServiceConsts.InternalPostStatusSuccessHandler i_successHandler,
                            GDPRClientServiceConsts.InternalPostStatusErrorHandler i_errorHandler);
  }

}

/*
 * Fetches the cross-promo config list and downloads creative files over HTTP, turning each raw
 * response into either a typed success object or an ErrorResponse before calling back. Both public
 * calls hand a lambda to the HTTP adapter. The lambda logs the response, runs a
 * checkIfErrorResponse overload that decides failure, and only then builds a GetConfigResponse or
 * a DownloadCreativeResponse. The text overload checks config bodies by deserializing them as a
 * list of CrossPromoData, while the byte overload only needs a non-null body. The config URL is
 * rebuilt on every call from the server root, the bundle id and the current environment.
 */
using System.Collections.Generic;
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Http;
using BrataRen.Framework.Logger;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.CrossPromo
{
    internal class CrossPromoAPIAdapter : ICrossPromoAPIAdapter
    {
        private readonly IHttpAdapter httpAdapter;
        private readonly LogWriter logger = GGLogger.GetLogWriter (typeof (CrossPromoAPIAdapter), false);

        /// <summary>
        /// Each adapter builds its own coroutine controller and HTTP adapter, so nothing here is
        /// shared with other adapter instances.
        /// </summary>
        public CrossPromoAPIAdapter ()
        {
            ICoroutineController coroutineController = new CoroutineContollerImpl ();
            httpAdapter = new HttpAdapterUnityImpl (coroutineController, CrossPromoServiceConsts.API.HTTP_TIMEOUT);
        }

        #region externals

        /// <summary>
        /// Exactly one of the two handlers runs per response, from inside the HTTP callback. The
        /// error handler always gets a non-null ErrorResponse, because the text check builds one
        /// whenever the HTTP error is not None.
        /// </summary>
        public void GetCrossPromoConfig (CrossPromoServiceConsts.InternalGetConfigSuccessHandler i_successHandler,
                                         CrossPromoServiceConsts.InternalGetConfigErrorHandler i_errorHandler)
        {
            string url = getCrossPromoConfigURL ();
            httpAdapter.Get (
                url, (i_responseText, i_httpError, i_responseByte, i_errorPayload, i_responseHTTPHeader) => {
                    logger.Info (
                        "Response to Cross Promo service \"get-config\" " + "\n\t-Endpoint: " + url +
                        "\n\t-ResponseText: " + i_responseText + "\n\t-HttpError: " + i_httpError +
                        "\n\t-ErrorPayload: " + i_errorPayload);
                    // The text overload also deserializes the body as a campaign list, so an empty
                    // body or one that fails to parse or parses to null is reported as INVALID_JSON
                    // before the success branch runs.
                    ErrorResponse errorResponse = checkIfErrorResponse (i_responseText, i_httpError, i_errorPayload);
                    // Reaching the else branch means there was no HTTP error and the body parsed
                    // to a non-null list, so the second deserialization below repeats a parse that
                    // already succeeded.
                    if (errorResponse != null || !i_httpError.Equals (HttpError.None))
                    {
                        //--- Invoke Error Handler
                        i_errorHandler.Invoke (errorResponse, i_errorPayload);
                    }
                    else
                    {
                        //--- Construct the Response
                        GetConfigResponse getConfigResponse = new GetConfigResponse
                        {
                            ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__SUCCESS,
                            remoteCrossPromoData = JsonConvert.DeserializeObject<List<CrossPromoData>> (i_responseText)
                        };

                        //--- Invoke Success Handler
                        i_successHandler.Invoke (getConfigResponse, i_responseText);
                    }
                }, false, false);
        }

        /// <summary>
        /// Only fetches the bytes. The adapter works out the local path, but writing the file is
        /// left to the success handler, which gets the raw bytes.
        /// </summary>
        public void DownloadCrossPromoCreative (DownloadCreativeRequest request, CrossPromoServiceConsts.InternalGetDownloadSuccessHandler i_successHandler, CrossPromoServiceConsts.InternalGetDownloadErrorHandler i_errorHandler)
        {
            string url = request.CreativeURL;
            httpAdapter.Get (
                url, (i_responseText, i_httpError, i_responseByte, i_errorPayload, i_responseHTTPHeader) => {
                    logger.Info (
                        "Response to Cross Promo service \"download-creative\" " + "\n\t-Endpoint: " + url +
                        "\n\t-ResponseText: " + i_responseText + "\n\t-HttpError: " + i_httpError +
                        "\n\t-ErrorPayload: " + i_errorPayload);
                    // Uses the byte overload, so the body is never parsed. Any non-null body with
                    // no HTTP error counts as success, including an empty one.
                    ErrorResponse errorResponse = checkIfErrorResponse (i_responseByte, i_httpError, i_errorPayload);
                    if (errorResponse != null)
                    {
                        //--- Invoke Error Handler
                        i_errorHandler.Invoke (errorResponse, i_errorPayload);
                    }
                    else
                    {
                        // The path comes from the campaign id, creative id and request URL. These
                        // are the same arguments the service passes to GetCreativePath when it
                        // deletes creatives, so both resolve to the same file.
                        string creativePath = BrataRen.CrossPromo.CrossPromoUtil.GetCreativePath (
                            request.CampaignID, request.CreativeID, url);

                        //--- Construct the Response
                        DownloadCreativeResponse downloadCreativeResponse = new DownloadCreativeResponse
                        {
                            ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__SUCCESS,
                            CreativePath = creativePath
                        };

                        //--- Invoke Success Handler
                        i_successHandler.Invoke (downloadCreativeResponse, i_responseByte);
                    }
                }, true, false);
        }

        /// <summary>
        /// Returns null only when there is no HTTP error and the body is non-null. On an HTTP
        /// error, the payload is parsed as an ErrorResponse. A parse exception gives code -1 with
        /// the exception message, and a null payload, or one that parses to null, gives code -1
        /// with UNKNOWN.
        /// </summary>
        private static ErrorResponse checkIfErrorResponse (byte[] i_responseBytes, HttpError i_httpError, string i_errorPayload)
        {
            ErrorResponse error = null;
            if (!i_httpError.Equals (HttpError.None))
            {
                if (i_errorPayload != null)
                {
                    try
                    {
                        // A payload that is the JSON literal null deserializes to null and falls
                        // through to the UNKNOWN case below.
                        error = JsonConvert.DeserializeObject<ErrorResponse> (i_errorPayload);
                    }
                    catch (System.Exception e)
                    {
                        error = new ErrorResponse
                        {
                            ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__ERROR,
                            ErrorCode = -1,
                            ErrorMessage = e.Message
                        };
                    }
                }
                if (error == null)
                {
                    error = new ErrorResponse
                    {
                        ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__ERROR,
                        ErrorCode = -1,
                        ErrorMessage = CrossPromoServiceConsts.ErrorResponseReason.UNKNOWN
                    };
                }
            }
            else if (i_responseBytes == null)
            {
                // HTTP succeeded but no bytes arrived. This is reported as INVALID_JSON with code
                // -1, although no JSON is parsed on this path.
                error = new ErrorResponse
                {
                    ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__ERROR,
                    ErrorCode = -1,
                    ErrorMessage = CrossPromoServiceConsts.ErrorResponseReason.INVALID_JSON
                };
            }
            else
            {
                error = null;
            }
            return error;
        }

        /// <summary>
        /// Text form of the check. Besides HTTP errors, it treats a null or empty body, or a body
        /// that fails to deserialize or deserializes to null, as INVALID_JSON.
        /// </summary>
        private static ErrorResponse checkIfErrorResponse (string i_responseText, HttpError i_httpError, string i_errorPayload)
        {
            ErrorResponse error = null;
            if (!i_httpError.Equals (HttpError.None))
            {
                if (i_errorPayload != null)
                {
                    try
                    {
                        error = JsonConvert.DeserializeObject<ErrorResponse> (i_errorPayload);
                    }
                    catch (System.Exception)
                    {
                        // Unlike the byte overload, a payload that fails to parse reports the
                        // response body as the message instead of the exception text.
                        error = new ErrorResponse
                        {
                            ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__ERROR,
                            ErrorCode = -1,
                            ErrorMessage = i_responseText
                        };
                    }
                }
                if (error == null)
                {
                    error = new ErrorResponse
                    {
                        ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__ERROR,
                        ErrorCode = -1,
                        ErrorMessage = CrossPromoServiceConsts.ErrorResponseReason.UNKNOWN
                    };
                }
            }
            else if (!string.IsNullOrEmpty (i_responseText))
            {
                List<CrossPromoData> crossPromoData = null;
                try
                {
                    // Only JsonException is caught. Any other exception thrown while deserializing
                    // escapes into the HTTP callback.
                    crossPromoData = JsonConvert.DeserializeObject<List<CrossPromoData>>(i_responseText);
                }
                catch (JsonException)
                {
                }
                // An empty array such as [] parses to an empty, non-null list and counts as
                // success, so a config with no entries is accepted and passed on.
                if (crossPromoData == null)
                {
                    //--- Deserialize fails for null and invalid json
                    error = new ErrorResponse
                    {
                        ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__ERROR,
                        ErrorCode = -1,
                        ErrorMessage = CrossPromoServiceConsts.ErrorResponseReason.INVALID_JSON
                    };
                }
                else
                {
                    error = null;
                }
            }
            else
            {
                error = new ErrorResponse
                {
                    ResponseStatus = CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__ERROR,
                    ErrorCode = -1,
                    ErrorMessage = CrossPromoServiceConsts.ErrorResponseReason.INVALID_JSON
                };
            }
            return error;
        }

        #endregion

        /// <summary>
        /// Worked example: bundle id a.b.c becomes a_b_c. In DEVELOPMENT or TEST the result is
        /// SERVER_URL followed by /a_b_c/adhoc/android/crossPromo.json, and STAGING or PRODUCTION
        /// use prod in place of adhoc. UNKNWON and any other value return null.
        /// </summary>
        private static string getCrossPromoConfigURL ()
        {
            string url = CrossPromoServiceConsts.API.SERVER_URL;
            string platform = string.Empty;
            // The platform segment is the Android folder name on every path; the iOS folder
            // constant is not read here.
            platform = CrossPromoServiceConsts.API.ANDROID_FOLDER_NAME;

            // Joining the split parts with underscores replaces each dot. A bundle id without dots
            // passes through unchanged as bundleIdParts[0].
            string[] bundleIdParts = BrataRen.Framework.Core.AppSettings.bundleIdentifier.Split ('.');
            string bid = bundleIdParts[0];
            for (int i = 1; i < bundleIdParts.Length; i++)
            {
                bid = bid + "_" + bundleIdParts[i];
            }

            switch (BrataRen.Framework.Core.App.GGApp.Environment)
            {
                case BrataRen.Framework.Core.GGEnvironment.UNKNWON:
                    url = null;
                    break;
                case BrataRen.Framework.Core.GGEnvironment.DEVELOPMENT:
                case BrataRen.Framework.Core.GGEnvironment.TEST:
                    url += "/" + bid + "/" + CrossPromoServiceConsts.API.ADHOC_FOLDER_NAME + "/" +
                    platform + "/" + CrossPromoServiceConsts.API.FILE_NAME;
                    break;
                case BrataRen.Framework.Core.GGEnvironment.STAGING:
                    url += "/" + bid + "/" + CrossPromoServiceConsts.API.PROD_FOLDER_NAME + "/" +
                           platform + "/" + CrossPromoServiceConsts.API.FILE_NAME;
                    break;
                case BrataRen.Framework.Core.GGEnvironment.PRODUCTION:
                    url += "/" + bid + "/" + CrossPromoServiceConsts.API.PROD_FOLDER_NAME + "/" +
                           platform + "/" + CrossPromoServiceConsts.API.FILE_NAME;
                    break;
                default:
                    url = null;
                    break;
            }
            return url;
        }        
    }
}

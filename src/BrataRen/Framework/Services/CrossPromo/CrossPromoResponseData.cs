/*
 * Response shapes passed from the adapter to the service: a shared status string, then a creative
 * path, an error code and message, or the parsed config list. The adapter sets the status to the
 * ok or error constant, and the service compares against it before using a response.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.CrossPromo
{
    internal abstract class BaseResponse
    {
        [JsonProperty (PropertyName = "status")]
        public string ResponseStatus;

        protected BaseResponse ()
        {

        }
    }

    internal class DownloadCreativeResponse : BaseResponse
    {
        [JsonProperty (PropertyName = "creativePath")]
        public string CreativePath;

        public DownloadCreativeResponse ()
        {

        }

        public DownloadCreativeResponse (string i_creativePath) : base ()
        {
            CreativePath = i_creativePath;
        }
    }

    internal class ErrorResponse : BaseResponse
    {
        /// <summary>
        /// Set to -1 whenever the adapter builds the error itself instead of parsing it from the
        /// server payload.
        /// </summary>
        [JsonProperty (PropertyName = "errorCode")]
        public int ErrorCode;

        [JsonProperty (PropertyName = "errorMessage")]
        public string ErrorMessage;

        public ErrorResponse () : base ()
        {
        }
    }

    internal class GetConfigResponse : BaseResponse
    {
        public List<CrossPromoData> remoteCrossPromoData;

        public GetConfigResponse ()
        {

        }

        public GetConfigResponse (List<CrossPromoData> i_remoteCrossPromoData) : base ()
        {
            remoteCrossPromoData = i_remoteCrossPromoData;
        }
    }
}

/*
 * Request objects for creative downloads: an abstract base carries the campaign fields and the
 * derived class adds the creative URL and id. JsonProperty attributes fix the JSON key of each
 * field.
 */
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.CrossPromo
{
    internal abstract class BaseRequest
    {
        [JsonProperty (PropertyName = "type")]
        public CrossPromoType CrossPromoType;

        [JsonProperty (PropertyName = "appTitle")]
        public string AppTitle;

        [JsonProperty (PropertyName = "camapignId")]
        public string CampaignID;

        [JsonProperty (PropertyName = "camapignName")]
        public string CampaignName;

        protected BaseRequest ()
        {

        }

        protected BaseRequest (CrossPromoType i_crossPromoType, string i_appTitle, string i_campaignId, string i_campaignName)
        {
            CrossPromoType = i_crossPromoType;
            AppTitle = i_appTitle;
            CampaignID = i_campaignId;
            CampaignName = i_campaignName;
        }
    }

    internal class DownloadCreativeRequest : BaseRequest
    {
        [JsonProperty (PropertyName = "creativeUrl")]
        public string CreativeURL;

        [JsonProperty (PropertyName = "creativeId")]
        public string CreativeID;

        private DownloadCreativeRequest () : base (){}

        /// <summary>
        /// The parameter order differs from the base: campaign name comes last, after the creative
        /// URL and id, so positional arguments must follow this order.
        /// </summary>
        public DownloadCreativeRequest (CrossPromoType i_crossPromoType, string i_appTitle, string i_campaignId, string i_creativeUrl, string i_creativeId, string i_campaignName) : base
        (i_crossPromoType, i_appTitle, i_campaignId, i_campaignName)
        {
            CreativeURL = i_creativeUrl;
            CreativeID = i_creativeId;
        }
    }
}

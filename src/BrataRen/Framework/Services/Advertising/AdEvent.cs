using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public enum AdEvent
    {
        BANNER_SHOWN,
        BANNER_FAILED,
        BANNER_CLICKED,
        REWARDED_LOADED,
        REWARDED_FAILED,
        REWARDED_DISMISSED,
        REWARDED_REWARD_RECEIVED,
    }

    public enum BannerPosition
    {
        Top,
        Bottom,
    }

    public class AdEventData
    {
        /// <summary>
        /// The ad unit id the event is about.
        /// </summary>
        public string adUnitInfo;
        public string networkName;
        /// <summary>
        /// Null unless the network sent extra data, e.g. {"error": "NO_FILL"} on a failure.
        /// </summary>
        public IDictionary<string, object> networkData;
    }
}

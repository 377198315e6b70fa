using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Ad unit ids by the unit types the game asks for.
    /// </summary>
    public static class MoPubAdConfig
    {
        public static readonly Dictionary<string, string> IDs = new Dictionary<string, string> {
            { "BANNER", "banner-unit" },
            { "INTERSTITIAL", "interstitial-unit" },
            { "REWARDED_VID", "rewarded-unit" },
        };

        public static readonly bool TestMode = false;
    }
}

/*
 * Registers start-up data for four named contexts through one fluent ContextBuilder chain: timed
 * notification texts, analytics settings, data-policy client settings, and a default cross-promo
 * list with an interstitial cooldown. Each BeginContext is closed by its EndContext before the
 * next begins, and each PutData between them stores a key and value under that context's name.
 */
using BrataRen.Framework.Context;
using BrataRen.Framework.Notification;
using BrataRen.Framework.Services.CrossPromo;
using BrataRen.PaintTower.Notification;
using System;
using System.Collections.Generic;

public static class ContextInitializer
{
    /// <summary>
    /// Values differ in type by key: RollbackTimeScaleValue is a float,
    /// InterstitialCooldownTimeInMinutes an int, and the custom event token map starts as an empty
    /// dictionary.
    /// </summary>
    public static void Initialize()
    {
        // Delays are converted to milliseconds as long: one day is 86,400,000 ms, seven days
        // 604,800,000 ms and fifteen days 1,296,000,000 ms. Four messages share the one-day delay,
        // each under its own ID.
        ContextBuilder.Create()
            .BeginContext(NotificationServiceConstants.CONTEXT_NAME)
                .PutData(NotificationServiceConstants.NOTIFICATIONS, new NotificationData[]
                {
                    new NotificationData(NotificationIdList.Day1Retention1, "Paint Tower!", "Paint Tower! is waiting for you.", (long)TimeSpan.FromDays(1).TotalMilliseconds),
                    new NotificationData(NotificationIdList.Day1Retention2, "Paint Tower!", "Come paint your tallest tower yet!", (long)TimeSpan.FromDays(1).TotalMilliseconds),
                    new NotificationData(NotificationIdList.Day1Retention3, "Paint Tower!", "Come on, keep on painting your tower!", (long)TimeSpan.FromDays(1).TotalMilliseconds),
                    new NotificationData(NotificationIdList.Day1Retention4, "Paint Tower!", "Your next high score is only a game away!", (long)TimeSpan.FromDays(1).TotalMilliseconds),
                    new NotificationData(NotificationIdList.Day7Retention1, "Paint Tower!", "It’s been a while since you played Paint Tower! - time to paint!", (long)TimeSpan.FromDays(7).TotalMilliseconds),
                    new NotificationData(NotificationIdList.Day15Retention1, "Paint Tower!", "Paint Tower! has really missed you - what about painting your tallest tower ever?", (long)TimeSpan.FromDays(15).TotalMilliseconds)
                }, false)
            .EndContext()
            .BeginContext("AnalyticsService")
                .PutData("ApplicationId", Constants.AppConfig.APPLICATION_ID)
                .PutData("AdjustAppToken", "YOUR_ADJUST_APP_TOKEN")
                .PutData("AdjustAttributionEventToken", "")
                .PutData("AdjustRevenueEventToken", "")
                .PutData("AdjustCustomEventTokenMap", new Dictionary<string, string>())
            .EndContext()
            .BeginContext("GDPRClientService")
                .PutData("HashSecretCode", "YOUR_HASH_SECRET_CODE")
                .PutData("RollbackTimeScaleValue", 1.0f)
            .EndContext()
            .BeginContext("CrossPromoService")
                .PutData("DefaultCrossPromoDataList", new List<CrossPromoData>()
                {
                    new CrossPromoData()
                    {
                        // Entries for one campaign repeat its campaignId and campaignName. A
                        // campaign's two banners differ only in creativeUrl, phone or tablet, and
                        // share one creativeId, while its interstitial has a different creativeId.
                        type = CrossPromoType.Interstitial,
                        appTitle = "1010!",
                        campaignId = "u35wx6",
                        campaignName = "painttower_to_1010_Android",
                        creativeUrl = "CrossPromo/painttower_to_1010_interstitial.png",
                        creativeId = "a57bb6",
                    },
                    new CrossPromoData()
                    {
                        type = CrossPromoType.Interstitial,
                        appTitle = "Merge Town!",
                        campaignId = "wv8emg",
                        campaignName = "painttower_to_mergetown_Android",
                        creativeUrl = "CrossPromo/painttower_to_mergetown_interstitial.png",
                        creativeId = "5b9e4f",
                    },
                    new CrossPromoData()
                    {
                        type = CrossPromoType.Banner,
                        appTitle = "1010!",
                        campaignId = "u35wx6",
                        campaignName = "painttower_to_1010_Android",
                        creativeUrl = "CrossPromo/painttower_to_1010_phone_banner.png",
                        creativeId = "4425ff",
                    },
                    new CrossPromoData()
                    {
                        type = CrossPromoType.Banner,
                        appTitle = "1010!",
                        campaignId = "u35wx6",
                        campaignName = "painttower_to_1010_Android",
                        creativeUrl = "CrossPromo/painttower_to_1010_tablet_banner.png",
                        creativeId = "4425ff",
                    },
                    new CrossPromoData()
                    {
                        type = CrossPromoType.Banner,
                        appTitle = "Merge Town!",
                        campaignId = "wv8emg",
                        campaignName = "painttower_to_mergetown_Android",
                        creativeUrl = "CrossPromo/painttower_to_mergetown_phone_banner.png",
                        creativeId = "34601a",
                    },
                    new CrossPromoData()
                    {
                        type = CrossPromoType.Banner,
                        appTitle = "Merge Town!",
                        campaignId = "wv8emg",
                        campaignName = "painttower_to_mergetown_Android",
                        creativeUrl = "CrossPromo/painttower_to_mergetown_tablet_banner.png",
                        creativeId = "34601a",
                    }
                }, false)
                .PutData("InterstitialCooldownTimeInMinutes", 5)
            .EndContext();
    }
}

/*
 * Plays the game headless through Game, which clicks objects by path, lets game time pass and
 * sends pause, resume and key commands. The tests check ads, cross-promo, analytics and
 * notifications through printed lines captured by Game.Output, through the screen text, and
 * through the records kept by AnalyticsBackend and LocalNotifications. They steer ad results with
 * AdNetworkSdk.NoFill and SkipVideos, and most of them start from game.ReturningPlayer(). The two
 * CDN tests serve files from a local CrossPromoCdn, point CROSS_PROMO_SERVER_URL at it and clear
 * that variable in finally, even when an assertion throws. Their HTTP takes real time, so they
 * poll with Until instead of waiting a fixed span of game time.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Ads, cross-promo, analytics and retention notifications.
public class AdsTests
{
    /// <summary>
    /// Plays one whole game from the main menu: play, one second of play, escape to end it, then
    /// 2.5 seconds of game time. Each call adds one endgame event, as the interstitial test counts.
    /// </summary>
    static void PlayAndLeave(Game game)
    {
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Do("key escape");
        game.Wait(2.5f);
    }

    /// <summary>
    /// True when an object exists at that path below the object named Canvas; the tests use it to
    /// see whether a banner, interstitial or HUD button is up.
    /// </summary>
    static bool Shown(string path) => GameObject.Find("Canvas/" + path) != null;

    // Lets game time pass until something that takes wall-clock time (HTTP) is done; done sees what was printed meanwhile.
    static void Until(Game game, Func<string, bool> done)
    {
        var text = "";
        // done is checked before each step, the first time with nothing printed. Each step lets
        // 0.05 s of game time pass and then sleeps 10 ms, and the test fails once ten real seconds
        // have gone.
        for (var end = DateTime.Now.AddSeconds(10); !done(text); System.Threading.Thread.Sleep(10))
        {
            Assert.True(DateTime.Now < end);
            text += Game.Output(() => game.Wait(0.05f));
        }
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time, so the CDN files are found
    /// beside the source tree rather than the build output.
    /// </summary>
    static string CdnFiles([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "stubs", "CrossPromoCDN", "files");

    [Fact]
    public void HudAsksForABannerAndTheHouseBannerFillsInUntilOneShows()
    {
        using var game = new Game();
        game.ReturningPlayer();
        // With no fill the ad network supplies no banner, so the house cross-promo banner has to
        // appear on play.
        AdNetworkSdk.NoFill = true;
        Assert.Contains("[ads] banner requested", Game.Output(() => game.Click("MainMenu/play")));
        Assert.True(Shown("CrossPromo/banner"));
        // Either of two tracker ids may be picked, so the pattern allows both; the banner stays up
        // after its link is opened.
        Assert.Matches(@"Application.OpenURL: https://app.adjust.com/(u35wx6|wv8emg)\?campaign=painttower_to_\w+_Android&adgroup=Banner",
            Game.Output(() => game.Click("CrossPromo/banner/download")));
        Assert.True(Shown("CrossPromo/banner"));

        AdNetworkSdk.NoFill = false;
        // The failed request is not retried within 14 s, yet a banner shows within the next 1.5 s,
        // so the retry falls between 14 and 15.5 s after play. The real banner then hides the
        // house one.
        Assert.DoesNotContain("[ads] banner requested", Game.Output(() => game.Wait(14)));
        Assert.Contains("[ads] banner shown", Game.Output(() => game.Wait(1.5f)));
        Assert.False(Shown("CrossPromo/banner"));
    }

    [Fact]
    public void VideosPreloadOnlyOnceConsentIsAnsweredAndRetryAfterNoFill()
    {
        using var game = new Game();
        AdNetworkSdk.NoFill = true;
        GameServices.TutorialManager.SetTutorialDone();
        // Until the consent dialog is answered, nothing is asked of the ad network and no house
        // banner shows, even with the tutorial done.
        Assert.DoesNotContain("[ads] ", Game.Output(() => game.Click("MainMenu/play")));
        Assert.False(Shown("CrossPromo/banner"));

        // Even a denial starts the rewarded video preload. After its no fill, the retry waits more
        // than 14 s and then succeeds within 2 s more.
        Assert.Contains("[ads] rewarded video requested", Game.Output(() => game.Click("ConsentDialog/consentView/denyButton")));
        Assert.DoesNotContain("[ads] rewarded video requested", Game.Output(() => game.Wait(14)));
        AdNetworkSdk.NoFill = false;
        var text = Game.Output(() => game.Wait(2));
        Assert.Contains("[ads] rewarded video requested", text);
        Assert.Contains("[ads] rewarded video loaded", text);
    }

    [Fact]
    public void InterstitialFromTheThirdGameThenAfterThreeMoreGames()
    {
        using var game = new Game();
        game.ReturningPlayer();
        var shown = new List<int>();
        // Plays six games, indices 0 to 5. Interstitials after index 2 and index 5 mean the third
        // game and then every third game after it.
        for (int i = 0; i < 6; i++)
            if (Game.Output(() => PlayAndLeave(game)).Contains("[ads] interstitial shown")) shown.Add(i);
        Assert.Equal(new[] { 2, 5 }, shown);
        // Each endgame event carries the index of its own game, counting 0 to 5 in order.
        Assert.Equal(Enumerable.Range(0, 6).Select(i => i.ToString()),
            AnalyticsBackend.Events.Where(e => e.name == "endgame").Select(e => e.data["gameindex"]));
    }

    [Fact]
    public void RestartFromGame57ShowsNoInterstitialUntilTheAppIsRated()
    {
        using var game = new Game();
        game.ReturningPlayer();
        GameServices.DB.SetInt("gameindex", 56);
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Click("InGameMenu/hud/pause");
        // At this stored count, a restart from the pause popup shows no interstitial. Once rate
        // has been clicked in Settings, the same restart does show one.
        Assert.DoesNotContain("[ads] interstitial shown", Game.Output(() => { game.Click("PausePopup/restart"); game.Wait(1); }));

        // Leaving the game would show an interstitial itself, so the app is started again to reach Settings.
        using var again = game.Restart();
        again.Click("MainMenu/settings");
        again.Click("SettingsMenu/rate");
        again.Click("SettingsMenu/close");
        again.Click("MainMenu/play");
        again.Wait(1);
        again.Click("InGameMenu/hud/pause");
        Assert.Contains("[ads] interstitial shown", Game.Output(() => { again.Click("PausePopup/restart"); again.Wait(1); }));
    }

    [Fact]
    public void MultiplierVideoOncePerGameFromTheThirdGame()
    {
        using var game = new Game();
        game.ReturningPlayer();
        // Two games are played first, so the third carries game index 2, which every
        // rewarded_video event must report.
        PlayAndLeave(game);
        PlayAndLeave(game);
        game.Click("MainMenu/play");
        game.Click("InGameMenu/hud/rewardedVideo");
        game.Wait(3);
        Assert.Contains("scoreMultiplier: x2", game.Screen);
        Assert.False(Shown("InGameMenu/hud/rewardedVideo"));
        var video = AnalyticsBackend.Events.Where(e => e.name == "rewarded_video");
        // Distinct keeps first-seen order, so this also checks that appear, click and success came
        // in that order.
        Assert.Equal(new[] { "appear", "click", "success" }, video.Select(e => e.data["state"]).Distinct());
        Assert.All(video, e => Assert.Equal("2", e.data["gameindex"]));

        // The game's duration counts the video's time, but not the time in the background.
        game.Do("pause");
        game.Wait(10);
        game.Do("resume");
        game.Do("key escape");
        // The 10 paused seconds alone would pass the upper bound of 6, so this range shows that
        // background time is left out of the duration.
        Assert.InRange(float.Parse(AnalyticsBackend.Events.Last(e => e.name == "endgame").data["duration"]), 4, 6);
        game.Wait(2.5f);
        AdNetworkSdk.SkipVideos = true;
        game.Click("MainMenu/play");
        game.Click("InGameMenu/hud/rewardedVideo");
        game.Wait(2.5f);
        Assert.Contains("scoreMultiplier: x2", game.Screen);
        // With appear events left out, the last state must be dismiss; the offer stays shown after
        // a skipped video.
        Assert.Equal("dismiss", AnalyticsBackend.Events.Last(e => e.name == "rewarded_video" && e.data["state"] != "appear").data["state"]);
        Assert.True(Shown("InGameMenu/hud/rewardedVideo"));
    }

    [Fact]
    public void AHudDestroyedInAGameOffersNoVideoThatLoadsLater()
    {
        using var game = new Game();
        AdNetworkSdk.NoFill = true;
        game.ReturningPlayer();
        // Index 5 is past the third game, from which the multiplier video is offered.
        GameServices.DB.SetInt("gameindex", 5);
        game.Click("MainMenu/play");
        game.Wait(1);
        // The in-game menu is destroyed before the video loads. When the video loads later, no
        // rewarded_video event, not even appear, may be logged.
        UnityEngine.Object.Destroy(game.Menu<BrataRen.MenuSystem.InGameMenu>().gameObject);
        AdNetworkSdk.NoFill = false;
        Assert.Contains("[ads] rewarded video loaded", Game.Output(() => game.Wait(16)));
        Assert.DoesNotContain(AnalyticsBackend.Events, e => e.name == "rewarded_video");
    }

    [Fact]
    public void CrossPromoConfigComesFromTheCdnAndOnPlayCreativesAreSynced()
    {
        var data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        // This file is named like a creative of another campaign, and the sync on play must delete
        // it.
        var stale = Path.Combine(data, "CP_u35wx6_a57bb6_painttower_to_1010_interstitial.png");
        File.WriteAllBytes(stale, new byte[] { 1 });
        using var cdn = new CrossPromoCdn(CdnFiles());
        Environment.SetEnvironmentVariable("CROSS_PROMO_SERVER_URL", cdn.Url);
        try
        {
            // Booted here so that what the start prints counts too.
            using var game = new Game(false, data);
            var booted = Game.Output(() => { Scene.Load(); game.Wait(1); game.ReturningPlayer(); });
            // The success line may already have been printed while booting, so the boot output is
            // searched as well.
            Until(game, text => (booted + text).Contains("Get CrossPromo Config API call returned SUCCESS"));
            AdNetworkSdk.NoFill = true;
            game.Click("MainMenu/play");
            Assert.False(File.Exists(stale));
            var banner = Path.Combine(data, "CP_k2p9q1_c7f002_towerpromo_phone_banner.png");
            // Both creatives must be downloaded into the data folder within Until's ten real
            // seconds.
            Until(game, _ => File.Exists(banner) && File.Exists(Path.Combine(data, "CP_k2p9q1_c7f001_towerpromo_interstitial.png")));
            game.Wait(15);
            // The link carries creative c7f002, the same id that appears in the downloaded
            // banner's file name.
            Assert.Contains("Application.OpenURL: https://app.adjust.com/k2p9q1?campaign=tower_to_blockmerge_Android&adgroup=Banner&creative=c7f002",
                Game.Output(() => game.Click("CrossPromo/banner/download")));
        }
        finally { Environment.SetEnvironmentVariable("CROSS_PROMO_SERVER_URL", null); }
    }

    [Fact]
    public void ACdnConfigThatIsNotJsonIsAConfigError()
    {
        var files = Path.Combine(Path.GetTempPath(), "cdn-test-" + Guid.NewGuid().ToString("N"));
        // The config file at this path holds an HTML error page instead of JSON, and the game must
        // report it as a config error.
        var config = Path.Combine(files, "painttowera", "prod", "android");
        Directory.CreateDirectory(config);
        File.WriteAllText(Path.Combine(config, "crossPromo.json"), "<html>Service Unavailable</html>");
        using var cdn = new CrossPromoCdn(files);
        Environment.SetEnvironmentVariable("CROSS_PROMO_SERVER_URL", cdn.Url);
        try
        {
            using var game = new Game(false);
            var booted = Game.Output(() => { Scene.Load(); game.Wait(1); });
            Until(game, text => (booted + text).Contains("Get CrossPromo Config API call returned ERROR"));
        }
        finally { Environment.SetEnvironmentVariable("CROSS_PROMO_SERVER_URL", null); }
    }

    [Fact]
    public void CrossPromoInterstitialAndMenuItemShowOpenTheStoreAndHide()
    {
        using var game = new Game();
        game.ReturningPlayer();
        var crossPromo = GameServices.CrossPromo;
        Assert.True(crossPromo.ShowInterstitialCrossPromo());
        Assert.Contains("[CrossPromo] buttons: interstitial/close interstitial/download", game.Screen);
        // A second call while the interstitial is up returns false.
        Assert.False(crossPromo.ShowInterstitialCrossPromo());
        Assert.Matches(@"Application.OpenURL: https://app.adjust.com/\w+\?campaign=\w+&adgroup=Interstitial&creative=\w+",
            Game.Output(() => game.Click("CrossPromo/interstitial/download")));
        // Opening the store also hides the interstitial.
        Assert.False(Shown("CrossPromo/interstitial"));

        Assert.True(crossPromo.ShowMenuItemCrossPromo());
        Assert.Contains("[CrossPromo] buttons: menuItem/download", game.Screen);
        // The menu item's download button opens the cross-promo interstitial, and its close button
        // hides it again.
        game.Click("CrossPromo/menuItem/download");
        Assert.True(Shown("CrossPromo/interstitial"));
        game.Click("CrossPromo/interstitial/close");
        Assert.False(Shown("CrossPromo/interstitial"));
        crossPromo.HideMenuItemCrossPromo();
        Assert.DoesNotContain("CrossPromo", game.Screen);
    }

    [Fact]
    public void BusEventsReachTheAnalyticsBackendWithTheGameIndex()
    {
        using var game = new Game();
        game.AcceptConsent();
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Click("TutorialPopup/nextButton");
        // ms_timestamp is left out because it changes from run to run; the rest of each event is
        // compared in the order it was sent.
        var sent = AnalyticsBackend.Events.Select(e => e.name + " " + string.Join(" ", e.data.Where(p => p.Key != "ms_timestamp").Select(p => p.Key + "=" + p.Value)));
        Assert.Equal(new[] {
            "ui type=play screen=main_menu gameindex=0",
            "start type=newg gameindex=0",
            "tutorial_funnel step=1 gameindex=0",
            "tutorial_funnel step=2 gameindex=0" }, sent);
    }

    [Fact]
    public void SixNotificationsAreRescheduledAfterTheFirstGamesAndOnBackground()
    {
        using var game = new Game();
        AdNetworkSdk.NoFill = true;
        // A fresh install has six pending notifications. Ordered by id, they fire about 1, 1, 1,
        // 1, 7 and 15 days from now.
        Assert.Equal(new[] { 1, 1, 1, 1, 7, 15 }, LocalNotifications.Pending.Values.OrderBy(n => n.id)
            .Select(n => (int)Math.Round((n.fireTime - DateTime.Now).TotalDays)));
        game.ReturningPlayer();
        // Select is lazy, so these steps run only when ToArray enumerates them below, one after
        // another, with Pending cleared before each.
        var rescheduled = new[] { "pause", "game", "pause", "game", "pause", "game", "pause" }.Select(step =>
        {
            LocalNotifications.Pending.Clear();
            if (step == "game") PlayAndLeave(game);
            else { game.Do("pause"); game.Do("resume"); }
            return LocalNotifications.Pending.Count;
        });
        // A pause reschedules nothing until two games have been played, and after that it
        // reschedules all six. A game reschedules only the first two times. Together this gives 0,
        // 6, 0, 6, 6, 0, 6.
        Assert.Equal(new[] { 0, 6, 0, 6, 6, 0, 6 }, rescheduled.ToArray());
    }
}

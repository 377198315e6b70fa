/*
 * Tests purchases and the player's data by driving the game headlessly through the store popup,
 * the transaction popup for each purchase, the starter pack offer with its countdown, the consent
 * dialog and delete my data. BillingStandIn flags set before a buy click decide whether that
 * purchase is paid or its receipt forged. Results are read from the screen text, the ad, store and
 * powerup managers and the stored database. Restart checks what carries over to the next start.
 */
using System.IO;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.MenuSystem;
using BrataRen.PaintTower.Entitas;
using UnityEngine;
using Xunit;

// The store (products, Remove Ads, the starter pack, receipts) and the player's data (consent, delete my data).
public class StoreTests
{
    /// <summary>
    /// GameObject.Find only returns active objects, so this tells whether the element is shown.
    /// </summary>
    static bool Shown(Game game, string path) => GameObject.Find("Canvas/" + path) != null;

    static void PlayAndLeave(Game game)
    {
        game.Click("MainMenu/play");
        game.Wait(1);
        // Escape in a game returns to the main menu, so each call plays and ends one game.
        game.Do("key escape");
    }

    // The starter pack is offered at a start once a game index above 0 is stored: two games played.
    static Game WithStarterPackOffer(Game game)
    {
        game.ReturningPlayer();
        PlayAndLeave(game);
        PlayAndLeave(game);
        // A new start is needed so that the stored game index is read again.
        return game.Restart();
    }

    static void BuyRemoveAds(Game game)
    {
        game.Click("MainMenu/removeAds");
        game.Click("StorePopup/removeAds/buyRemoveAds");
    }

    [Fact]
    public void ProductsLoadAtStartAndAPaidPurchaseIsRestoredAtTheNextStart()
    {
        // Built without booting, so the scene load is started here and the product loading is
        // timed from it.
        var game = new Game(boot: false);
        Scene.Load();
        game.Wait(0.25f);
        Assert.DoesNotContain("removeAds", game.Screen);
        game.Wait(0.5f);
        // Products load between 0.25 s and 0.75 s after the load, and the removeAds button only
        // appears once they have.
        Assert.Contains("removeAds", game.Screen);
        game.ReturningPlayer();
        game.Click("MainMenu/removeAds");
        Assert.Contains("[StorePopup] removeAds/removeAdsPrice: $2.99 buttons: removeAds/buyRemoveAds close", game.Screen);
        BillingStandIn.PayNextPurchase = true;
        game.Click("StorePopup/removeAds/buyRemoveAds");
        game.Wait(2.5f);
        // The game's own record is lost (a new install); the store still knows the purchase.
        using var next = game.Restart(() => File.Delete(Path.Combine(game.DataPath, "persistency.json")));
        next.AcceptConsent();
        Assert.True(GameServices.AdManager.IsRemoveAds());
        // With the purchase restored, ads are removed and the store item is marked purchased, so
        // the button stays hidden.
        Assert.True(GameServices.StoreManager.GetStoreItemWithID("painttower_removeads").isPurchased);
        Assert.DoesNotContain("removeAds", next.Screen);
    }

    [Fact]
    public void UnpaidRemoveAdsShowsTheFailureClosesItselfAndGrantsNothing()
    {
        using var game = new Game();
        game.ReturningPlayer();
        BuyRemoveAds(game);
        // Without PayNextPurchase the buy ends cancelled and is shown with the failed image.
        Assert.Contains("[TransactionPopup] infoText: Purchase cancelled buttons: close", game.Screen);
        Assert.True(game.Menu<TransactionPopup>().failedImage.gameObject.activeInHierarchy);
        // The transaction popup closes itself within 2.5 s.
        game.Wait(2.5f);
        Assert.DoesNotContain("TransactionPopup", game.Screen);
        Assert.False(GameServices.AdManager.IsRemoveAds());
        Assert.False(GameServices.StoreManager.GetStoreItemWithID("painttower_removeads").isPurchased);
        // The store popup stays open for another try.
        Assert.Contains("[StorePopup] removeAds/removeAdsPrice: $2.99", game.Screen);
    }

    [Fact]
    public void PaidRemoveAdsIsVerifiedAndStopsBannerAndInterstitials()
    {
        using var game = new Game();
        game.ReturningPlayer();
        BillingStandIn.PayNextPurchase = true;
        BuyRemoveAds(game);
        Assert.Contains("[TransactionPopup] infoText: Success", game.Screen);
        game.Wait(2.5f);
        Assert.DoesNotContain("Popup", game.Screen);
        Assert.DoesNotContain("removeAds", game.Screen);
        // A verified receipt leaves the revenuecheater flag false, while the forged receipt below
        // sets it.
        Assert.False(GameServices.DB.GetBool("revenuecheater", false));
        game.Click("MainMenu/play");
        game.Wait(1);
        Assert.False(GameServices.AdManager.IsBannerShowRequested());
        // Remove Ads stops both the banner request and interstitials once a game starts.
        Assert.False(GameServices.AdManager.CanShowInterstitial());
    }

    [Fact]
    public void ForgedReceiptMarksTheBuyerAsRevenueCheater()
    {
        using var game = new Game();
        game.ReturningPlayer();
        BillingStandIn.ForgeNextReceipt = true;
        BuyRemoveAds(game);
        game.Wait(1);
        Assert.True(GameServices.DB.GetBool("revenuecheater", false));
    }

    [Fact]
    public void StarterPackIsOfferedAfterGamesWithItsCountdownAndExpiresAfterTwoDays()
    {
        using var first = new Game();
        Assert.False(Shown(first, "MainMenu/starterPack"));
        using var game = WithStarterPackOffer(first);
        // The countdown starts near 48 hours. The pattern accepts 47 or 48 hours, with minutes and
        // seconds from 00 to 59.
        Assert.Matches(@"starterPack/timeRemaining: 4[78]:[0-5]\d:[0-5]\d", game.Screen);
        game.Click("MainMenu/starterPack");
        Assert.Matches(@"\[StorePopup\] starterPack/starterPrice: \$4\.99 \| starterPack/timeRemaining: 4[78]:\S+ buttons: starterPack/buyStarterPack close", game.Screen);
        game.Click("StorePopup/starterPack/buyStarterPack");
        Assert.Contains("[TransactionPopup] infoText: Purchase cancelled", game.Screen);
        // A cancelled pack grants nothing: one hammer, against 11 after the paid pack below.
        Assert.Equal(1, GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER));
        game.Wait(2.5f);
        // Moving the timestamp back two days, 2 * 24 * 3600 = 172800 s, expires the offer. Within
        // 0.5 s both its button and the store popup are gone.
        GameServices.DB.SetLong("starterpacktimestamp", Util.GetTime() - 2 * 24 * 3600, true);
        game.Wait(0.5f);
        Assert.DoesNotContain("starterPack", game.Screen);
        Assert.DoesNotContain("StorePopup", game.Screen);
        // A one-time offer: it does not come back at the next start.
        using var next = game.Restart();
        Assert.False(Shown(next, "MainMenu/starterPack"));
    }

    [Fact]
    public void PaidStarterPackGivesRemoveAdsPowerupsAndAMultiplier()
    {
        using var game = WithStarterPackOffer(new Game());
        game.Click("MainMenu/starterPack");
        BillingStandIn.PayNextPurchase = true;
        game.Click("StorePopup/starterPack/buyStarterPack");
        game.Wait(2.5f);
        Assert.True(GameServices.AdManager.IsRemoveAds());
        // Each powerup reaches 11, ten more than after a cancelled pack, and the score multiplier
        // becomes 2.
        Assert.Equal(11, GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER));
        Assert.Equal(11, GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE));
        Assert.Equal(2, GameServices.ScoreManager.ScoreMultiplier);
        Assert.DoesNotContain("starterPack", game.Screen);
        Assert.DoesNotContain("removeAds", game.Screen);
    }

    [Fact]
    public void NoAdIsAskedBeforeConsentAndTheAnswerSetsPersonalisation()
    {
        using var game = new Game();
        // Before consent, no rewarded video for REWARDED_VID is loading or loaded.
        Assert.False(GameServices.AdService.IsRewardedVideoLoading("REWARDED_VID") || GameServices.AdService.IsRewardedVideoLoaded("REWARDED_VID"));
        game.AcceptConsent();
        Assert.DoesNotContain("ConsentDialog", game.Screen);
        // Accepting turns personalised ads on at the ad network.
        Assert.True(AdNetworkSdk.PersonalizedAds);
        // At the next start the stored answer reaches the ad network again, and ads are asked for.
        using var next = game.Restart();
        Assert.DoesNotContain("ConsentDialog", next.Screen);
        Assert.True(GameServices.AdService.IsRewardedVideoLoaded("REWARDED_VID"));
        Assert.True(AdNetworkSdk.PersonalizedAds);
        next.Click("MainMenu/settings");
        next.Click("SettingsMenu/privacySettings");
        Assert.Contains("consentStatusText: Personalised ads: ON", next.Screen);
        // Turning consent off in the privacy settings updates the status text, the ad network and
        // the stored status, which becomes DENY.
        next.Click("ConsentDialog/privacyView/consentOffButton");
        Assert.Contains("consentStatusText: Personalised ads: OFF", next.Screen);
        Assert.False(AdNetworkSdk.PersonalizedAds);
        Assert.Equal(ConsentStatus.DENY, GameServices.GetGDPRClientService().GetConsentStatus());
    }

    [Fact]
    public void DeleteMyDataWipesTheDeviceAndTheNextStartIsAFirstStart()
    {
        using var game = new Game();
        game.ReturningPlayer();
        PlayAndLeave(game);
        // A file written into the data path must be removed by the deletion.
        var creative = Path.Combine(game.DataPath, "CP_u35wx6_4425ff_painttower_to_1010_phone_banner.png");
        File.WriteAllText(creative, "");
        Assert.NotEmpty(AnalyticsBackend.Events);
        game.Click("MainMenu/settings");
        game.Click("SettingsMenu/privacySettings");
        game.Click("ConsentDialog/privacyView/deleteDataButton");
        Assert.False(File.Exists(creative));
        // Deleting also clears the analytics events and asks for consent again at once.
        Assert.Empty(AnalyticsBackend.Events);
        Assert.Contains("[ConsentDialog] buttons: consentView/acceptButton consentView/denyButton", game.Screen);
        Assert.False(GameServices.IsGDPRResponded());
        using var next = game.Restart();
        Assert.Contains("[ConsentDialog] buttons: consentView/acceptButton consentView/denyButton", next.Screen);
        Assert.False(GameServices.TutorialManager.IsTutorialDone());
        // The next start is a first start: the tutorial is not done and the game index is -1, as
        // before any game.
        Assert.Equal(-1, GameServices.AnalyticsReceiverProvider.GetGameIndex());
    }
}

/*
 * Drives the game headlessly through the Game helper, with clicks, key presses, touches and waits,
 * then checks the screen text, analytics events, sounds, the saved file and the services. Most
 * tests start with AcceptConsent or ReturningPlayer. Restart then shows what the saved state
 * carries into the next start.
 */
using System;
using System.IO;
using System.Linq;
using BrataRen.MenuSystem;
using BrataRen.PaintTower.Analytics;
using BrataRen.PaintTower.Entitas;
using Entitas;
using UnityEngine;
using Xunit;

// Boot, saving, the back button, transitions, scores and HUD, theme, tutorial, sounds and floating texts.
public class StartTests
{
    /// <summary>
    /// Reads the save from persistency.json in the data path, so the asserts see what reached disk.
    /// </summary>
    static string Saved(Game game) => File.ReadAllText(Path.Combine(game.DataPath, "persistency.json"));

    [Fact]
    public void FirstStartAsksConsentOverTheMainMenu()
    {
        using var game = new Game();
        // Screen text lists each shown menu as [Name] with its labels and button paths. A first
        // start shows level 0 of 99 and zero scores, with the consent dialog on top.
        Assert.Contains("[MainMenu] lastLevelId: 0/99 | highscore: 0 | score: 0 buttons: theme play settings removeAds", game.Screen);
        Assert.Contains("[ConsentDialog] buttons: consentView/acceptButton consentView/denyButton", game.Screen);
        game.Click("ConsentDialog/consentView/acceptButton");
        Assert.DoesNotContain("ConsentDialog", game.Screen);
    }

    [Fact]
    public void FirstGameRunsTheTutorialAndThenFreesTheHud()
    {
        using var game = new Game();
        game.AcceptConsent();
        game.Click("MainMenu/play");
        game.Wait(1);
        Assert.Contains("[TutorialPopup] dialogue/ReferenceText(Clone): Build your tower from the top down! buttons: nextButton", game.Screen);
        // The first tutorial popup freezes time, and the pause button is ignored while it is
        // shown.
        Assert.Equal(0, Time.timeScale);
        game.Click("InGameMenu/hud/pause");
        Assert.DoesNotContain("PausePopup", game.Screen);

        game.Click("TutorialPopup/nextButton");
        Assert.Contains("Drag across 5 tiles, then let go.", game.Screen);
        // After nextButton the drag hint replaces the popup's text and time runs again.
        Assert.Equal(1, Time.timeScale);
        var hand = game.Menu<TutorialPopup>().hand.GetComponent<RectTransform>();
        var from = hand.anchoredPosition.x;
        game.Wait(0.3f);
        // The hand moves right: within 0.3 s its x must rise by more than 1 and stay at or below
        // 240.
        Assert.InRange(hand.anchoredPosition.x, from + 1, 240);

        // A five-tile snake completes the highlighted drag and ends the tutorial.
        game.Draw(Game.Snake(5));
        Assert.DoesNotContain("TutorialPopup", game.Screen);
        Assert.True(GameServices.TutorialManager.IsTutorialDone());
        // The pause is only tried three seconds after the drag, as in the test with a moving
        // piece.
        game.Wait(3);
        game.Click("InGameMenu/hud/pause");
        Assert.Contains("[PausePopup]", game.Screen);
    }

    [Fact]
    public void TutorialDropsDragsLeavingTheHighlightAndResumesAtItsCheckpoint()
    {
        using var game = new Game();
        game.AcceptConsent();
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Click("TutorialPopup/nextButton");
        // The touch path jumps to 0,0 in the middle, away from the row at -12, so the drag is
        // dropped and scores nothing.
        game.Do("touch -4,-12 -2,-12 0,0 0,-12 2,-12 4,-12");
        game.Wait(2);
        Assert.Contains("Drag across 5 tiles", game.Screen);
        Assert.Contains("score: 0 |", game.Screen);

        // Restart keeps the tutorial undone and opens it straight at the drag step, without the
        // first popup.
        using var again = game.Restart();
        again.Click("MainMenu/play");
        again.Wait(1);
        Assert.Contains("Drag across 5 tiles", again.Screen);
        Assert.False(GameServices.TutorialManager.IsTutorialDone());
    }

    [Fact]
    public void BackButtonFromTheTutorialOrTheMainMenuQuits()
    {
        using var game = new Game();
        game.AcceptConsent();
        game.Click("MainMenu/play");
        game.Wait(1);
        // Escape during the tutorial quits the app instead of going back to the menu.
        game.Do("key escape");
        Assert.True(HeadlessHost.QuitRequested);

        using var again = game.Restart();
        // A restart clears the quit flag, so the second check starts from false.
        Assert.False(HeadlessHost.QuitRequested);
        again.Do("key escape");
        Assert.True(HeadlessHost.QuitRequested);
    }

    [Fact]
    public void BackButtonClosesPopupsAndScreensAndLeavesAGame()
    {
        using var game = new Game();
        game.ReturningPlayer();
        game.Click("MainMenu/removeAds");
        Assert.Contains("[StorePopup]", game.Screen);
        game.Do("key escape");
        Assert.DoesNotContain("StorePopup", game.Screen);
        Assert.Contains("[MainMenu]", game.Screen);

        game.Click("MainMenu/settings");
        Assert.DoesNotContain("[MainMenu]", game.Screen);
        game.Do("key escape");
        Assert.Contains("[MainMenu]", game.Screen);

        game.Click("MainMenu/play");
        game.Wait(1);
        game.Do("key escape");
        Assert.Contains("[MainMenu]", game.Screen);
        // Leaving a game with escape logs an endgame event of type backtomenu and does not quit.
        Assert.Equal("backtomenu", AnalyticsBackend.Events.Last(e => e.name == "endgame").data["type"]);
        Assert.False(HeadlessHost.QuitRequested);
    }

    [Fact]
    public void BackButtonOnTheRewardPopupEndsTheGame()
    {
        using var game = new Game();
        game.ReturningPlayer();
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Menu<MenuManager>().Present<RewardPopup>();
        game.Wait(0.5f);
        // Game.Output gathers what the action prints, and sounds appear there as [sound] lines.
        var sounds = Game.Output(() => game.Do("key escape"));
        Assert.Contains("[sound] GAME_OVER", sounds);
        Assert.Contains("[MainMenu]", game.Screen);
        Assert.DoesNotContain("RewardPopup", game.Screen);
        // Unlike leaving from the HUD, this endgame event has type endgame.
        Assert.Equal("endgame", AnalyticsBackend.Events.Last(e => e.name == "endgame").data["type"]);
    }

    [Fact]
    public void HudAndBackButtonWaitWhileAPieceIsMoving()
    {
        using var game = new Game();
        game.ReturningPlayer();
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Draw(Game.Snake(GameServices.ScoreManager.PieceCount));
        game.Click("InGameMenu/hud/pause");
        // Right after the drag, both the pause button and escape are ignored. Three seconds later
        // both work.
        game.Do("key escape");
        Assert.DoesNotContain("PausePopup", game.Screen);
        Assert.Contains("[InGameMenu]", game.Screen);
        game.Wait(3);
        game.Click("InGameMenu/hud/pause");
        Assert.Contains("[PausePopup]", game.Screen);
        game.Do("key escape");
        Assert.DoesNotContain("PausePopup", game.Screen);
        // The first escape closes the pause popup and the second leaves the game, which has stored
        // 5 as both score and highscore.
        game.Do("key escape");
        Assert.Contains("[MainMenu] lastLevelId: 0/99 | highscore: 5 | score: 5", game.Screen);
    }

    [Fact]
    public void ScreensFadeInAndOutBeforeTheyAreDone()
    {
        using var game = new Game();
        game.ReturningPlayer();
        // The click goes through HeadlessHost and runs only 0.1 s, so the checks fall in the
        // middle of the transition.
        HeadlessHost.Click(GameObject.Find("Canvas/MainMenu/settings"));
        HeadlessHost.RunSeconds(0.1f);
        var fadeIn = game.Menu<SettingsMenu>().GetComponent<CanvasGroup>();
        var fadeOut = game.Menu<MainMenu>().GetComponent<CanvasGroup>();
        Assert.InRange(fadeIn.alpha, 0.05f, 0.95f);
        Assert.InRange(fadeOut.alpha, 0.05f, 0.95f);
        // The outgoing screen stops taking clicks as soon as its fade starts.
        Assert.False(fadeOut.blocksRaycasts);
        game.Wait(0.2f);
        Assert.Equal(1, fadeIn.alpha);
        Assert.True(fadeIn.blocksRaycasts);
        // By 0.3 s the fade is done: the new screen takes clicks and the old one is deactivated.
        Assert.False(game.Menu<MainMenu>().gameObject.activeSelf);
    }

    [Fact]
    public void AScreenWithoutTransitionsAppearsAndGoesAtOnce()
    {
        using var game = new Game();
        // Every screen of the scene has a transition controller: two plain screens without one, under a menu
        // manager of their own (kept off, as it would present a main menu on enable).
        var root = new GameObject("menus");
        // Kept inactive while it is built, so Unity runs no Awake or OnEnable until every
        // component exists.
        root.SetActive(false);
        GameObject Add<T>() where T : Menu { var go = new GameObject(typeof(T).Name); go.transform.SetParent(root.transform, false); go.AddComponent<T>(); return go; }
        var pause = Add<PausePopup>();
        Add<RewardPopup>();
        HeadlessHost.FillPlaceholders(root);
        var menus = root.AddComponent<MenuManager>();
        menus.enabled = false;
        root.SetActive(true);
        menus.Present<PausePopup>();
        menus.Present<RewardPopup>();
        // Without a transition controller, the pause popup is deactivated at once when the reward
        // popup is presented.
        Assert.False(pause.activeSelf);
        // The reward popup's appearance is logged as a rewarded_video event with state appear.
        Assert.Contains(AnalyticsBackend.Events, e => e.name == "rewarded_video" && e.data["state"] == "appear");
    }

    [Fact]
    public void ScoreAndBestShowAtOnceAndStayAfterALevel()
    {
        using var game = new Game();
        game.ReturningPlayer();
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Draw(Game.Snake(GameServices.ScoreManager.PieceCount));
        game.Wait(1.5f);
        Assert.Contains("[InGameMenu] score: 5 |", game.Screen);
        Assert.Contains("| highscore: 5 |", game.Screen);
        // A floating +5 shows the points just earned and is gone two seconds later.
        Assert.Contains("[tempTextGC] : +5", game.Screen);
        game.Wait(2);
        Assert.DoesNotContain("+5", game.Screen);

        using var again = game.Restart();
        Assert.Contains("[MainMenu] lastLevelId: 0/99 | highscore: 5 | score: 5", again.Screen);
        again.Click("MainMenu/level");
        again.Click("LevelsMenu/content/LevelButton/levelButton");
        again.Wait(1);
        again.Do("key escape");
        again.Do("key escape");
        // Opening a level from the levels menu and leaving with two escapes keeps the best score
        // at 5.
        Assert.Contains("[MainMenu] lastLevelId: 0/99 | highscore: 5", again.Screen);
    }

    [Fact]
    public void ThemeToggleRecoloursAndIsSaved()
    {
        using var game = new Game();
        game.ReturningPlayer();
        var icon = GameObject.Find("Canvas/MainMenu/theme/icon").GetComponent<UnityEngine.UI.Image>();
        // The default theme shows onSprite in opaque black. One click switches the icon to
        // offSprite in white and sets the camera background to theme 1.
        Assert.Equal(("onSprite", new Color(0, 0, 0, 1)), (icon.sprite.name, icon.color));
        game.Click("MainMenu/theme");
        Assert.Equal(("offSprite", Color.white), (icon.sprite.name, icon.color));
        Assert.Equal(ThemeUtil.Themes[1].background, Camera.main.backgroundColor);

        using var again = game.Restart();
        Assert.Equal("offSprite", GameObject.Find("Canvas/MainMenu/theme/icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        again.Click("MainMenu/play");
        again.Wait(1);
        // Board tiles are entities in the game pool, and the first tile's colour shows that the
        // saved theme reached the board.
        var tile = Pools.sharedInstance.game.GetGroup(GameMatcher.BoardTile).GetEntities().First();
        Assert.Equal(ThemeUtil.Themes[1].boardTiles, tile.view.gameObject.GetComponent<SpriteRenderer>().color);
        Assert.Equal(ThemeUtil.Themes[1].background, Camera.main.backgroundColor);
    }

    [Fact]
    public void GoingToTheBackgroundSavesTheGameAndPausesItsDuration()
    {
        using var game = new Game();
        game.ReturningPlayer();
        game.Click("MainMenu/play");
        game.Wait(1);
        game.Draw(Game.Snake(GameServices.ScoreManager.PieceCount));
        game.Wait(3);
        LocalNotifications.Pending.Clear();
        game.Do("pause");
        // The background save holds the board as a JSON string nested in the saved JSON, with a
        // piece under key 0.
        Assert.Contains("\"board\":\"{\\\"pieces\\\":{\\\"0\\\"", Saved(game));
        // This pause schedules no local notifications, while the restarted game's pause below
        // schedules 6.
        Assert.Empty(LocalNotifications.Pending);
        game.Wait(20);
        game.Do("resume");
        var duration = BrataRen.Framework.Services.ServiceLocator.Instance.GetService<AnalyticsReceiverProvider>().gameDuration;
        // About 4 s were played before the pause. The 20 s in the background are left out, so the
        // duration must read 4 to 8 s.
        Assert.InRange(duration.StopDuration(), 4, 8);

        using var again = game.Restart();
        again.Click("MainMenu/play");
        again.Wait(1);
        // The next start resumes the saved game: the start event has type midg and the score of 5
        // is restored.
        Assert.Equal("midg", AnalyticsBackend.Events.Last(e => e.name == "start").data["type"]);
        Assert.Contains("[InGameMenu] score: 5 |", again.Screen);
        LocalNotifications.Pending.Clear();
        again.Do("pause");
        Assert.Equal(6, LocalNotifications.Pending.Count);
    }
}

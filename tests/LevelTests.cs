/*
 * Checks level mode, power-ups, pause, restart, home and settings by driving a Game through
 * clicks, taps, draws and waits. State is read back from menus, from entities in the shared
 * Entitas pool and from the GameServices managers. The helpers start a returning player, draw
 * pieces with the allowed count set to match, and poll until a condition holds. Several tests call
 * Restart to check what carries over to the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BrataRen.MenuSystem;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;
using Entitas;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Levels and stars, power-ups, pause/restart/home and settings.
public class LevelTests
{
    /// <summary>
    /// This is a property rather than a stored field, so each read gets whatever game pool
    /// Pools.sharedInstance holds at that moment.
    /// </summary>
    static Pool Pool => Pools.sharedInstance.game;

    // A returning player (consent, tutorial done) on a second start, so the menu shows the Level button.
    static Game Returning()
    {
        var first = new Game();
        first.ReturningPlayer();
        // The first game is disposed before Restart is called on it. The instance that Restart
        // returns is the one that callers own and dispose.
        first.Dispose();
        return first.Restart();
    }

    /// <summary>
    /// Only piece entities that have a view are counted, so entities without a game object are left
    /// out.
    /// </summary>
    static Entity[] Pieces => Pool.GetGroup(GameMatcher.Piece).GetEntities().Where(e => e.hasView).ToArray();

    /// <summary>
    /// Sorting the "x:y" strings makes the result independent of child order. For example, a
    /// five-cell row split at x=2 gives "0:0 1:0" and "3:0 4:0".
    /// </summary>
    static string Shape(Entity piece) =>
        string.Join(" ", piece.piece.childPositions.Select(p => p.x + ":" + p.y).OrderBy(s => s));

    /// <summary>
    /// Returns the tile whose local position is exactly (x, y). First throws if the piece has no
    /// tile there.
    /// </summary>
    static Transform Tile(Entity piece, int x, int y) =>
        piece.view.gameObject.GetComponentsInChildren<TileController>().Select(t => t.transform)
            .First(t => t.localPosition == new Vector3(x, y, 0));

    // Draws a piece of these cells, the count set as a drop sets it.
    static void DrawPiece(Game game, params (int x, int y)[] cells)
    {
        // Storing the cell count and then applying it makes the allowed piece count equal to the
        // number of drawn cells, so a draw of any length is accepted. The wait of 3 gives the drop
        // time to settle before the caller inspects the pieces.
        GameServices.ScoreManager.SetPieceCountToDB(cells.Length);
        GameServices.ScoreManager.SetPieceCountAction();
        game.Draw(cells);
        game.Wait(3);
    }

    static void WaitUntil(Game game, Func<bool> done)
    {
        // Polls at most 100 times, 0.1 s apart, so up to 10 s of game time. The final assert makes
        // a timeout fail instead of passing silently.
        for (int i = 0; i < 100 && !done(); i++) game.Wait(0.1f);
        Assert.True(done());
    }

    static void PlayLevelOne(Game game)
    {
        game.Click("MainMenu/level");
        game.Click("LevelsMenu/content/LevelButton/levelButton");
        game.Wait(1);
    }

    static void Play(Game game)
    {
        game.Click("MainMenu/play");
        game.Wait(1);
    }

    /// <summary>
    /// Publishes LINE_REACHED at y -1.9, which is the height the star line starts at in a fresh
    /// game. This awards a star without building a tower.
    /// </summary>
    static void PassLine() =>
        SimpleBus.PublishGameEvent(GameEvent.LINE_REACHED, new Dictionary<string, object> { { "posY", -1.9f } });

    /// <summary>
    /// Passing true includes inactive children, so locked or hidden buttons are counted too.
    /// </summary>
    static LevelButton[] LevelButtons(Game game) =>
        game.Menu<LevelsMenu>().content.GetComponentsInChildren<LevelButton>(true);

    [Fact]
    public void PickALevelFromTheListAndPlayItWithItsStarLine()
    {
        using var game = Returning();
        game.Click("MainMenu/level");
        var buttons = LevelButtons(game);
        // A new player sees all 99 levels, but only the first is unlocked, and no level has any
        // stars yet.
        Assert.Equal(99, buttons.Length);
        Assert.True(buttons[0].levelButton.interactable);
        Assert.False(buttons[0].lockIcon.activeSelf);
        Assert.All(buttons.Skip(1), b => Assert.True(b.lockIcon.activeSelf && !b.levelButton.interactable));
        Assert.All(buttons, b => Assert.Equal(0f, b.starFillImage.fillAmount));

        game.Click("LevelsMenu/content/LevelButton/levelButton");
        game.Wait(1);
        Assert.Contains("[LevelInGameMenu] starProgress: fill 0 | pieceCount: " + GameServices.ScoreManager.PieceCount + " | level: 1", game.Screen);
        var line = Main.Instance.GetLineGameObject();
        // In level mode the line shows its star sprite, and the level starts with an empty tower.
        Assert.Same(line.GetComponent<LineController>().starLineSprite, line.GetComponent<SpriteRenderer>().sprite);
        Assert.Empty(Pieces);
    }

    [Fact]
    public void EachLinePassedGivesAStarAndThreeCompleteTheLevel()
    {
        using var game = Returning();
        PlayLevelOne(game);
        var hud = game.Menu<LevelInGameMenu>();
        for (int star = 1; star <= 3; star++)
        {
            // The star line is placed where the next piece lands.
            var line = Main.Instance.GetLineGameObject().transform;
            // The line is placed at y = 10 minus the current tower height. With an empty tower
            // that is y 10; after a piece three rows tall it is y 7.
            line.position = new Vector3(line.position.x, 10 - GameServices.TowerDataManager.GetTowerHeight(), 0);
            var sounds = Game.Output(() =>
            {
                game.Draw(Game.Snake(GameServices.ScoreManager.PieceCount));
                WaitUntil(game, () => Pool.level.starCount == star);
            });
            Assert.Contains("[sound] LINE_PASSED_" + star, sounds);
            var level = GameServices.LevelDataManager.GetLevelDatas();
            // GetLevelDatas is keyed by level id, so level[1] is the level being played and
            // level[2] is the next one. That next level is already unlocked after the first star.
            Assert.Equal((star, true), (level[1].starCount, level[2].isUnlocked));
            // After the third star the HUD gives way to the completion screen, so the fill check
            // is skipped.
            if (star == 3) break;
            game.Wait(1.3f);
            // The fill grows by one third per star, for example 0.667 after two stars, compared to
            // 3 decimal places after 1.3 s.
            Assert.Equal(star / 3f, hud.starProgress.fillAmount, 3);
        }
        Assert.Contains("LEVEL COMPLETE", game.Screen);
        game.Wait(2.5f);
        Assert.StartsWith("[LevelsMenu]", game.Screen);
        var buttons = LevelButtons(game);
        Assert.Equal(1f, buttons[0].starFillImage.fillAmount);
        Assert.True(buttons[1].levelButton.interactable);

        using var again = game.Restart();
        // The last played level is remembered across a restart and shown as "1/99" on the main
        // menu.
        Assert.Contains("lastLevelId: 1/99", again.Screen);
        again.Click("MainMenu/level");
        Assert.True(LevelButtons(again)[1].levelButton.interactable);
        Assert.Equal(1f, LevelButtons(again)[0].starFillImage.fillAmount);
    }

    [Fact]
    public void ALevelHudDestroyedWhileShownCountsNoMoreStars()
    {
        using var game = Returning();
        PlayLevelOne(game);
        UnityEngine.Object.Destroy(game.Menu<LevelInGameMenu>().gameObject);
        game.Wait(0.1f);
        PassLine();
        // With its HUD destroyed, a line event no longer raises the level's star count.
        Assert.Equal(0, Pool.level.starCount);
    }

    [Fact]
    public void AFailedLevelEndsBackAtTheListKeepingItsStars()
    {
        using var game = Returning();
        PlayLevelOne(game);
        PassLine();
        Pool.ReplaceGameOver(false);
        game.Wait(1);
        Assert.StartsWith("[LevelsMenu]", game.Screen);
        // Ending the level in failure still keeps the one star earned, shown as a 1/3 fill, and
        // the next level stays unlocked.
        Assert.Equal(1 / 3f, LevelButtons(game)[0].starFillImage.fillAmount, 3);
        Assert.True(LevelButtons(game)[1].levelButton.interactable);
    }

    [Fact]
    public void TheListScrollsToTheRowOfTheLastLevel()
    {
        using var game = Returning();
        GameServices.LevelDataManager.UnlockFirstXLevels(13);
        game.Click("MainMenu/level");
        // The expected scroll position is 1 minus the row of the last unlocked level over the row
        // count. Level 13 is index 12, which is row 4 at three buttons per row, and 99 levels make
        // 33 rows, so 1 - 4/33 ≈ 0.8788.
        Assert.Equal(1 - 12 / 3f / 33, game.Menu<LevelsMenu>().scrollRect.verticalNormalizedPosition, 4);
        Assert.Equal(13, LevelButtons(game).Count(b => b.levelButton.interactable));
    }

    [Fact]
    public void LevelStarsOnlyRiseAndUnlockTheNext()
    {
        using var game = Returning();
        PlayLevelOne(game);
        var levels = GameServices.LevelDataManager;
        Pool.ReplaceLevel(1, 2);
        game.Wait(0.1f);
        // Setting one star after two stars must not lower the count, and only the level right
        // after the one played is unlocked.
        Pool.ReplaceLevel(1, 1);
        game.Wait(0.1f);
        Assert.Equal(2, levels.GetLevelDatas()[1].starCount);
        Assert.True(levels.GetLevelDatas()[2].isUnlocked);
        Assert.False(levels.GetLevelDatas()[3].isUnlocked);
        Assert.Equal(1, levels.GetLastLevelId());
        // Finishing level 99 sets it as the last level but adds no level 100, so the list stays at
        // 99 entries.
        Pool.ReplaceLevel(99, 1);
        game.Wait(0.1f);
        Assert.Equal(99, levels.GetLastLevelId());
        Assert.Equal(99, levels.GetLevelDatas().Count);
    }

    [Fact]
    public void APowerupBubbleSpinsAndTheWinFliesToItsButton()
    {
        using var game = Returning();
        Play(game);
        Pool.CreateEntity().AddBubble(BubbleType.POWER_UP, new Vector3(-6, 0, 0), false, false);
        game.Wait(1);
        var bubble = Pool.GetGroup(GameMatcher.Bubble).GetEntities().Single().view.gameObject.transform;
        // Unity's random generator is seeded just before the tap so the spin result repeats. With
        // seed 1 the spin wins a hammer.
        UnityEngine.Random.InitState(1);
        game.Tap(bubble.position);
        Assert.True(game.Menu<PowerupSpinPopup>().gameObject.activeSelf);
        game.Wait(3);
        Assert.False(game.Menu<PowerupSpinPopup>().gameObject.activeSelf);
        var hud = game.Menu<InGameMenu>();
        Assert.Equal("2", hud.hammerCount.text);
        // The won icon ends its flight on the hammer button, and no animation is left running
        // afterwards.
        Assert.Equal(hud.hammer.transform.position, hud.powerupImage[1].transform.position);
        Assert.False(GameServices.AnimationManager.IsAnimationRunning());
    }

    [Fact]
    public void ALostSpinOffersARespinAndClosesWithNothingWon()
    {
        using var game = Returning();
        Play(game);
        Pool.CreateEntity().AddBubble(BubbleType.POWER_UP, new Vector3(-6, 0, 0), false, false);
        game.Wait(1);
        // With seed 2 the spin loses, so the popup offers only a respin or close.
        UnityEngine.Random.InitState(2);
        game.Tap(Pool.GetGroup(GameMatcher.Bubble).GetEntities().Single().view.gameObject.transform.position);
        game.Wait(2);
        Assert.Contains("[PowerupSpinPopup] resultText: Try again buttons: respin close", game.Screen);
        game.Click("PowerupSpinPopup/close");
        // Closing the popup sets time scale back to 1 and leaves the power-up counts and the
        // multiplier as they were.
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("hammerCount: 1 | freezeCount: 1", game.Screen);
        Assert.Contains("scoreMultiplier: x1", game.Screen);
    }

    [Fact]
    public void HammerSplitsThePieceAndFreezeMakesEveryPieceStatic()
    {
        using var game = Returning();
        Play(game);
        DrawPiece(game, Game.Snake(5));
        game.Click("InGameMenu/hud/hammer");
        game.Tap(Tile(Pieces.Single(), 2, 0).position);
        game.Wait(1);
        // Hammering the middle tile of a five-cell row removes that tile and leaves two separate
        // two-cell pieces. The hammer count drops from 1 to 0.
        Assert.Equal(new[] { "0:0 1:0", "3:0 4:0" }, Pieces.Select(Shape).OrderBy(s => s));
        Assert.Equal("0", game.Menu<InGameMenu>().hammerCount.text);

        game.Click("InGameMenu/hud/freeze");
        game.Wait(1);
        // Freeze turns every piece's body static and paints every tile in the frozen colour.
        Assert.All(Pieces, p => Assert.Equal(RigidbodyType2D.Static, p.view.gameObject.GetComponent<Rigidbody2D>().bodyType));
        Assert.All(Pieces.SelectMany(p => p.view.gameObject.GetComponentsInChildren<TileController>()),
            t => Assert.Equal(PieceColorUtil.GetPieceColor(PieceColorUtil.FROZEN_COLOR_ID), t.GetComponent<SpriteRenderer>().color));
        Assert.Equal("0", game.Menu<InGameMenu>().freezeCount.text);

        game.Click("InGameMenu/hud/pause");
        game.Click("PausePopup/home");
        using var again = game.Restart();
        again.Click("MainMenu/play");
        // Spent power-ups stay spent after going home and restarting.
        Assert.Contains("hammerCount: 0 | freezeCount: 0", again.Screen);
    }

    [Fact]
    public void HammerKeepsAJoinedRemainderWholeAndSplitsAThreeWayJoint()
    {
        using var game = Returning();
        Play(game);
        DrawPiece(game, (0, 1), (1, 1), (1, 0), (2, 0), (2, 1));
        game.Click("InGameMenu/hud/hammer");
        game.Tap(Tile(Pieces.Single(), 2, 0).position);
        game.Wait(1);
        // The drawn cells form a U shape. Removing (2,0) leaves (0,1), (1,1), (1,0) and (2,1)
        // still joined through (1,1), so they stay one piece.
        Assert.Equal(new[] { "0:1 1:0 1:1 2:1" }, Pieces.Select(Shape));

        // Adds a hammer directly and then announces the change with POWERUP_UPDATED, so the hammer
        // button can be used a second time.
        GameServices.PowerupManager.AddPowerupData(PowerupType.HAMMER);
        SimpleBus.PublishGameEvent(GameEvent.POWERUP_UPDATED, null);
        game.Click("InGameMenu/hud/hammer");
        game.Tap(Tile(Pieces.Single(), 1, 1).position);
        game.Wait(1);
        // (1,1) was the only link between its three neighbours, so removing it leaves three single
        // tiles.
        Assert.Equal(new[] { "0:1", "1:0", "2:1" }, Pieces.Select(Shape).OrderBy(s => s));
    }

    [Fact]
    public void RestartReplaysTheSameLevelFromScratch()
    {
        using var game = Returning();
        PlayLevelOne(game);
        game.Draw(Game.Snake(GameServices.ScoreManager.PieceCount));
        PassLine();
        game.Wait(2);
        game.Click("LevelInGameMenu/hud/pause");
        Assert.Contains("[PausePopup] buttons: resume restart home", game.Screen);
        // Pausing stops time (time scale 0), and the level pause popup offers restart as well as
        // resume and home.
        Assert.Equal(0, Time.timeScale);
        // Before the third game a restart reschedules the notifications instead of an interstitial.
        var output = Game.Output(() =>
        {
            game.Click("PausePopup/restart");
            game.Wait(1);
        });
        Assert.Contains("[OS notifications] schedule", output);
        Assert.DoesNotContain("interstitial shown", output);
        // The restart brings time back to normal and resets the same level to zero stars, with no
        // pieces and a tower height of 0.
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("level: 1", game.Screen);
        Assert.Equal((1, 0), (Pool.level.levelId, Pool.level.starCount));
        Assert.Empty(Pieces);
        Assert.Equal(0, GameServices.TowerDataManager.GetTowerHeight());
    }

    [Fact]
    public void RestartOfAnEndlessGameClearsTowerScoreAndMultiplier()
    {
        using var game = Returning();
        Play(game);
        game.Draw(Game.Snake(GameServices.ScoreManager.PieceCount));
        game.Wait(3);
        // Raising the multiplier by 2 from x1 shows x3, so the amount is added to the current
        // value.
        GameServices.ScoreManager.IncreaseScoreMultiplierToDB(2);
        GameServices.ScoreManager.SetScoreMultiplierAction();
        Assert.Contains("score: 5 |", game.Screen);
        Assert.Contains("scoreMultiplier: x3", game.Screen);
        game.Click("InGameMenu/hud/pause");
        game.Click("PausePopup/restart");
        game.Wait(1);
        Assert.Empty(Pieces);
        // Restarting an endless game clears the score and multiplier and restores one of each
        // power-up, but keeps the high score of 5.
        Assert.Contains("score: 0 | hammerCount: 1 | freezeCount: 1 | highscore: 5 |", game.Screen);
        Assert.Contains("scoreMultiplier: x1", game.Screen);
        Assert.Equal(0, GameServices.TowerDataManager.GetPieces().Count);
    }

    [Fact]
    public void SettingsToggleSoundKeptOnTheNextStartAndOpenPrivacyAndRestore()
    {
        using var game = Returning();
        Assert.Contains("[sound] UI_TAP", Game.Output(() => game.Click("MainMenu/settings")));
        // Muting with the sound button plays no tap sound.
        Assert.DoesNotContain("[sound]", Game.Output(() => game.Click("SettingsMenu/sound")));
        Assert.True(GameServices.Audio.IsMuted());
        game.Click("SettingsMenu/privacySettings");
        Assert.Contains("[ConsentDialog] privacyView", game.Screen);
        Assert.Contains("[billing] purchases asked", Game.Output(() => game.Click("SettingsMenu/restorePurchases")));
        game.Click("SettingsMenu/close");
        Assert.StartsWith("[MainMenu]", game.Screen);

        using var again = game.Restart();
        again.Click("MainMenu/settings");
        var sound = again.Menu<SettingsMenu>().sound.GetComponent<ToggleButton>();
        // Reads a private ToggleButton field by reflection. If the name did not match, GetField
        // would return null and the GetValue call would throw.
        object Field(string name) => typeof(ToggleButton).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
        var icon = (Image)Field("targetImage");
        // Mute is kept across the restart, so the toggle starts on its off sprite. Clicking it
        // unmutes and switches to the on sprite.
        Assert.Same(Field("offSprite"), icon.sprite);
        again.Click("SettingsMenu/sound");
        Assert.False(GameServices.Audio.IsMuted());
        Assert.Same(Field("onSprite"), icon.sprite);
    }
}

/*
 * Plays single endless games from start to end. The tests cover the board and line layout, drawing
 * input and HUD counts, dropped pieces rising onto the tower with the camera following, the reward
 * line, power-ups, the rewarded second chance and game over. State is read from the shared pool,
 * the scene objects under Main.Instance, the recorded analytics events and the HUD. Input goes
 * either through game.Draw or through LeanFinger events sent to InputController, with one frame
 * run at a time.
 */
using System;
using System.IO;
using System.Linq;
using BrataRen.MenuSystem;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Entitas;
using Entitas;
using Lean;
using UnityEngine;
using Xunit;

// A single game: the tower, drawing and dropping pieces, landing, the reward line, game over, the second chance, the end.
public class PlayTests
{
    static Pool Pool => Pools.sharedInstance.game;
    static float CameraY => Camera.main.transform.position.y;
    static int Count => GameServices.ScoreManager.PieceCount;
    static float Height => GameServices.TowerDataManager.GetTowerHeight();
    static float LineY => Main.Instance.GetLineGameObject().transform.position.y;

    /// <summary>
    /// Returns the "type" value of each recorded analytics event with this name, in the order they
    /// were recorded.
    /// </summary>
    static string[] Events(string name) =>
        AnalyticsBackend.Events.Where(e => e.name == name).Select(e => e.data["type"]).ToArray();

    // Pieces on the tower (a piece leaving the game keeps its object without tiles for a moment).
    static Transform[] Pieces()
    {
        var root = Main.Instance.GetTowerPiecesGameObject().transform;
        return Enumerable.Range(0, root.childCount).Select(root.GetChild).Where(t => t.gameObject.activeSelf && t.childCount > 0).ToArray();
    }

    // n cells column by column through the four left columns, so each piece hangs up to 3 rows below the last.
    static (int x, int y)[] Columns(int n) =>
        Enumerable.Range(0, n).Select(i => (i / 3, i / 3 % 2 == 0 ? i % 3 : 2 - i % 3)).ToArray();

    // Builds down the left columns; once the camera is low enough, a short piece goes up the empty right column.
    static void PlayUntil(Game game, Func<bool> done)
    {
        // Allows at most 30 drops of 1.5 s each. The assert afterwards fails the test if the
        // condition was never reached.
        for (int i = 0; i < 30 && !done(); i++)
        {
            int n = Count;
            // The switch uses cells (4,0) to (4,n-1) in column x=4, which the zigzag fill only
            // reaches from n=13.
            game.Draw(n <= 3 && CameraY < -9 ? Enumerable.Range(0, n).Select(k => (4, k)).ToArray() : Columns(n));
            game.Wait(1.5f);
        }
        Assert.True(done());
    }

    static Game Playing(bool videoReady = false)
    {
        var game = new Game();
        game.ReturningPlayer();
        if (videoReady) game = game.Restart();
        // Seeding after any restart makes random draws during play repeat from run to run.
        UnityEngine.Random.InitState(1);
        game.Click("MainMenu/play");
        game.Wait(1);
        return game;
    }

    /// <summary>
    /// Converts a grid cell to a world position and then to screen coordinates with the main
    /// camera, which is what InputController receives.
    /// </summary>
    static LeanFinger Finger((int x, int y) cell) => new LeanFinger { ScreenPosition = Camera.main.WorldToScreenPoint(BoardUtil.GetWorldPositionOfGridIndex(new IntVector2(cell.x, cell.y))) };

    static void Drag(LeanFinger finger, (int x, int y) cell)
    {
        finger.ScreenPosition = Finger(cell).ScreenPosition;
        InputController.Instance.OnFingerDrag(finger);
        // Runs one frame so the drag is processed before the caller checks anything.
        HeadlessHost.RunFrame();
    }

    static string Marked(string group)
    {
        // Lists board or shadow tiles whose first child object is active, ordered row by row with
        // y*5+x (five columns per row), as "x,y".
        var cells = Pool.GetEntities().Where(e => e.hasView && (group == "board" ? e.HasComponent(GameComponentIds.BoardTile) : e.HasComponent(GameComponentIds.ShadowTile)) && e.view.gameObject.transform.GetChild(0).gameObject.activeSelf)
            .Select(e => group == "board" ? e.boardTile.position : e.shadowTile.position).OrderBy(p => p.y * 5 + p.x);
        return string.Join(" ", cells.Select(p => p.x + "," + p.y));
    }

    static string Hud(Game game)
    {
        var hud = game.Menu<InGameMenu>();
        // Joins the visible HUD parts: the count text, "ok" and "too much". Parts that are hidden
        // add nothing.
        return (hud.pieceCount.gameObject.activeSelf ? hud.pieceCount.text : "") + (hud.pieceCountOkImage.gameObject.activeSelf ? "ok" : "") + (hud.pieceCountTooMuchImage.gameObject.activeSelf ? "too much" : "");
    }

    [Fact]
    public void PlayBuildsAFreshTowerAndHomeKeepsItForTheNextGame()
    {
        using var game = Playing();
        Assert.Contains("[InGameMenu] score: 0 | hammerCount: 1 | freezeCount: 1 | highscore: 0 | pieceCount: " + Count + " | scoreMultiplier: x1", game.Screen);
        var board = Pool.GetEntities().Where(e => e.HasComponent(GameComponentIds.BoardTile)).Select(e => (Vector2)e.view.gameObject.transform.position).ToArray();
        Assert.Equal(15, board.Length);
        Assert.Equal(new[] { -4f, -2f, 0f, 2f, 4f }, board.Select(p => p.x).Distinct().OrderBy(x => x));
        // The board is a 5 by 3 grid with 2 units between cells, at x -4 to 4 and y -12 to -8.
        Assert.Equal(new[] { -12f, -10f, -8f }, board.Select(p => p.y).Distinct().OrderBy(y => y));
        Assert.Equal(15, Pool.GetEntities().Count(e => e.HasComponent(GameComponentIds.ShadowTile)));
        Assert.Equal(-1.9f, LineY);
        var baseBounds = Main.Instance.GetPieceBaseGameObject().GetComponentInChildren<Collider2D>().bounds;
        Assert.Equal((11f, 5f), (baseBounds.center.y, baseBounds.size.x));
        Assert.Equal(new[] { "newg" }, Events("start"));

        game.Draw(Game.Snake(Count));
        game.Wait(2);
        var placed = Pieces().Single().position;
        game.Click("InGameMenu/hud/pause");
        game.Click("PausePopup/home");
        Assert.StartsWith("[MainMenu]", game.Screen);
        Assert.Equal(new[] { "backtomenu" }, Events("endgame"));
        // Going home sends the "backtomenu" end event and empties the pool.
        Assert.Empty(Pool.GetEntities());

        game.Click("MainMenu/play");
        game.Wait(1);
        Assert.Equal(new[] { "newg", "midg" }, Events("start"));
        // Playing again sends a "midg" start and restores the saved piece at its old height, along
        // with the score of 5.
        Assert.Equal(placed.y, Pieces().Single().position.y, 2);
        Assert.Contains("score: 5 |", game.Screen);
    }

    [Fact]
    public void DrawingMarksNeighbouringCellsAndTheHudCountsThem()
    {
        using var game = Playing();
        int n = Count;
        var cells = Game.Snake(n + 1);
        var finger = Finger(cells[0]);
        InputController.Instance.OnFingerDown(finger);
        Drag(finger, (cells[0].x + 1, 1));
        // The drag moved diagonally from (0,0) to (1,1), which was not marked, so only the
        // starting cell stays marked.
        Assert.Equal("0,0", Marked("board"));
        for (int i = 1; i < n; i++) Drag(finger, cells[i]);
        HeadlessHost.RunFrame();
        var path = string.Join(" ", cells.Take(n).OrderBy(c => c.y * 5 + c.x).Select(c => c.x + "," + c.y));
        Assert.Equal((path, path, "ok"), (Marked("board"), Marked("shadow"), Hud(game)));
        Drag(finger, cells[n]);
        Assert.Equal("too much", Hud(game));
        // Dragging one cell past the allowed count shows "too much". Dragging back to the previous
        // cell removes the extra cell, leaving n marked cells.
        Drag(finger, cells[n - 1]);
        Assert.Equal(("ok", n), (Hud(game), Marked("board").Split(' ').Length));
        // Destroying the input position entity clears the shadow marks.
        Pool.DestroyEntity(Pool.GetGroup(GameMatcher.InputPosition).GetSingleEntity());
        HeadlessHost.RunFrame();
        Assert.Equal("", Marked("shadow"));

        game.Click("InGameMenu/hud/pause");
        Drag(finger, cells[n]);
        HeadlessHost.RunFrame();
        // While paused, a drag marks nothing and the HUD shows only the count.
        Assert.Equal(("", "", n.ToString()), (Marked("board"), Marked("shadow"), Hud(game)));
        game.Click("PausePopup/resume");

        game.Draw(cells);
        // Drawing one cell more than allowed creates no piece and keeps the count.
        Assert.Empty(Pieces());
        Assert.Equal(n, Count);
    }

    [Fact]
    public void ADroppedPieceRisesToTheTowerAndTheCameraFollowsItDown()
    {
        using var game = Playing();
        for (int i = 0; i < 4; i++)
        {
            int n = Count, score = GameServices.ScoreManager.Score;
            float height = Height;
            var sounds = Game.Output(() => game.Draw(Columns(n)));
            var piece = Pieces().Last();
            // Each drop adds one piece with one tile per drawn cell, using colour i and a dynamic
            // body.
            Assert.Equal((i + 1, n), (Pieces().Length, piece.childCount));
            Assert.Equal(PieceColorUtil.GetPieceColor(i), piece.GetChild(0).GetComponent<SpriteRenderer>().color);
            Assert.Equal(RigidbodyType2D.Dynamic, piece.GetComponent<Rigidbody2D>().bodyType);
            Assert.InRange(Count, 1, 10);
            sounds += Game.Output(() => game.Wait(2));
            Assert.Contains("[sound] BLOCK_HIT_", sounds);
            // The tower grows by the piece's row count, min(n,3). Its lowest tile edge then sits
            // at 10.5 minus the height, for example 7.5 at a height of 3.
            Assert.Equal(height + Math.Min(n, 3), Height, 2);
            Assert.Equal(10.5f - Height, Enumerable.Range(0, n).Min(k => piece.GetChild(k).GetComponent<Collider2D>().bounds.min.y), 2);
            Assert.Equal(score + 5, GameServices.ScoreManager.Score);
            // Each landing adds 5 points. The camera stays at 0 until the height passes the tower
            // height limit and then moves down by the excess, and the tower object follows it.
            Assert.Equal(Math.Min(0, TowerUtil.GetTowerHeightLimit() - Height), CameraY, 2);
            Assert.Equal(CameraY, Main.Instance.GetTowerGameObject().transform.position.y, 2);
        }
    }

    [Fact]
    public void PassingTheLineRewardsAndASecondChanceRestoresTheTowerOnce()
    {
        using var game = Playing(videoReady: true);
        var sounds = Game.Output(() => PlayUntil(game, () => LineY < -2));
        Assert.Contains("[sound] LINE_PASSED_1", sounds);
        // Passing the line moves it down by 10 to -11.9, doubles the multiplier to x2, spawns
        // three bubbles and stores a snapshot at the new line position.
        Assert.Equal(-11.9f, LineY, 3);
        game.Wait(1);
        Assert.Contains("scoreMultiplier: x2", game.Screen);
        Assert.Equal(3, Pool.GetEntities().Count(e => e.hasBubble));
        var snapshot = GameServices.TowerDataManager.GetRewardTowerData();
        Assert.Equal(-11.9f, snapshot.linePositionY, 3);
        Assert.NotEmpty(snapshot.pieces);

        // Down to where the next short piece goes up the empty right column; both power-ups are used before it.
        PlayUntil(game, () => CameraY < -9 && Count <= 3);
        game.Click("InGameMenu/hud/freeze");
        game.Click("InGameMenu/hud/hammer");
        // Freeze is used first, then the hammer on the first tile of the last piece, so both
        // counts reach 0 before the popup.
        game.Tap(Pieces().Last().GetChild(0).position);
        game.Wait(1.5f);
        Assert.Contains("hammerCount: 0 | freezeCount: 0", game.Screen);
        PlayUntil(game, () => game.Screen.Contains("[RewardPopup]"));
        // The snapshot is read again here because it holds what the video restores. It was taken
        // when the line was passed, while both power-ups were still 1.
        snapshot = GameServices.TowerDataManager.GetRewardTowerData();
        game.Click("RewardPopup/watchVideo");
        game.Wait(3);
        Assert.DoesNotContain("RewardPopup", game.Screen);
        Assert.False(Pool.hasGameOver);
        // After the video, the camera, line and pieces match the snapshot, with the same piece
        // keys, and both power-ups are back to 1.
        Assert.Equal((snapshot.cameraPositionY, snapshot.linePositionY, snapshot.pieces.Count), (CameraY, LineY, Pieces().Length));
        Assert.Equal(snapshot.pieces.Keys, GameServices.TowerDataManager.GetPieces().Keys);
        Assert.Contains("hammerCount: 1 | freezeCount: 1", game.Screen);
        Assert.Contains("buttons: hud/pause hud/hammer hud/freeze", game.Screen);

        sounds = Game.Output(() => PlayUntil(game, () => game.Screen.Contains("[MainMenu]")));
        Assert.Contains("[sound] GAME_OVER", sounds);
        // A second game over brings no reward popup. It clears the tower, score and multiplier,
        // and the next start is a new game.
        Assert.DoesNotContain("RewardPopup", game.Screen);
        Assert.Equal(new[] { "endgame" }, Events("endgame"));
        Assert.Empty(GameServices.TowerDataManager.GetPieces());
        Assert.Equal((0, 1), (GameServices.ScoreManager.Score, GameServices.ScoreManager.ScoreMultiplier));
        game.Click("MainMenu/play");
        game.Wait(1);
        Assert.Equal(new[] { "newg", "newg" }, Events("start"));
        Assert.Empty(Pieces());
    }

    [Fact]
    public void AGameEndingAsALandingScrollsLeavesTheNextGameAtTheTop()
    {
        using var game = Playing();
        // The frame a landing schedules the camera's scroll, a piece rising past the top ends the game (its own rule's call).
        bool ended = false;
        // Ends the game once, in the first animation start that happens while a placed input piece
        // exists.
        GameServices.AnimationManager.OnAnimationStateChanged += running =>
        {
            if (running && !ended && Pool.GetEntities().Any(e => e.hasInputPiece && e.inputPiece.isPlaced)) { ended = true; Pool.ReplaceGameOver(false); }
        };
        for (int i = 0; i < 10 && !ended; i++) { game.Draw(Columns(Count)); game.Wait(1.5f); }
        Assert.True(ended);
        game.Wait(1);
        Assert.StartsWith("[MainMenu]", game.Screen);
        // Ending the game during the scroll raises no exceptions, and the next game starts with
        // the camera at 0.
        Assert.Empty(HeadlessHost.Exceptions);
        using var again = game.Restart();
        again.Click("MainMenu/play");
        again.Wait(1);
        Assert.Equal(0, CameraY);
    }
}

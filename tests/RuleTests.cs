/*
 * Checks pure rules of the level, colour and board helpers: level bands give a star constant and a
 * star count, the colour list wraps round, and board cells map to world positions and back.
 */
using BrataRen.PaintTower.Entitas;
using UnityEngine;
using Xunit;

// The rules of the game's own utility classes.
public class RuleTests
{
    [Theory]
    [InlineData(1, 1)] [InlineData(4, 2)] [InlineData(10, 3)] [InlineData(19, 4)] [InlineData(40, 5)] [InlineData(55, 6)]
    public void LevelStarConstantFollowsTheLevelBands(int levelId, int constant)
    {
        Assert.Equal(constant, LevelUtil.GetLevelStarConstant(levelId));
        // The star count is three times the band constant: level 40 is in band 5, so it has 15
        // stars.
        Assert.Equal(3 * constant, LevelUtil.GetLevelStarCount(levelId));
    }

    [Fact]
    public void PieceColoursWrap()
    {
        int last = PieceColorUtil.GetColorCount() - 1;
        // last is one below the colour count; asked for with 1f, it must give the same colour as
        // index 0.
        Assert.Equal(PieceColorUtil.GetPieceColor(0), PieceColorUtil.GetPieceColor(last, 1f));
    }

    [Fact]
    public void BoardCellsMapToWorldAndBack()
    {
        using var game = new Game(boot: false);
        // The camera is tagged MainCamera so that Camera.main returns it.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 3, -10);
        for (int x = 0; x < BoardUtil.INPUT_GRID_WIDTH; x++)
            for (int y = 0; y < BoardUtil.INPUT_GRID_HEIGHT; y++)
            {
                var cell = new IntVector2(x, y);
                // The centre and a point in the cell's lower left quarter.
                foreach (var offset in new[] { Vector3.zero, new Vector3(-0.4f, -0.4f, 0) })
                {
                    // The board grid's point is twice as far from the centre, -0.8 on each axis,
                    // as the shadow grid's -0.4.
                    Assert.Equal(cell, BoardUtil.GetGridIndexOfWorldPosition(BoardUtil.GetWorldPositionOfGridIndex(cell) + 2 * offset));
                    Assert.Equal(cell, BoardUtil.GetShadowGridIndexOfWorldPosition(BoardUtil.GetWorldPositionOfShadowGridIndex(cell) + offset));
                }
            }
        Assert.Equal(new Vector3(-4, -9, 0), BoardUtil.GetWorldPositionOfGridIndex(new IntVector2(0, 0)));
    }
}

/*
 * Holds a theme id with its background, board tile and overlay colors, all set through the
 * constructor.
 */
using UnityEngine;

namespace BrataRen.PaintTower {
  public class ThemeData {
    public int themeId;
    public Color background;
    public Color boardTiles;
    public Color overlay;

    public ThemeData(
      int themeId,
      Color background,
      Color boardTiles,
      Color overlay) {
      this.themeId = themeId;
      this.background = background;
      this.boardTiles = boardTiles;
      this.overlay = overlay;
    }
  }
}

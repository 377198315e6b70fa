/*
 * Applies a pending theme once. When the pool has a Theme, each BoardTile entity that is not a
 * Piece and has a live view gets the theme's tile colour, and the camera gets its background
 * colour. The theme is then removed, so each ReplaceTheme call, as made by ThemeUtil.LoadTheme,
 * takes effect on one Execute only.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    public class ChangeThemeSystem : IExecuteSystem, ISetPool
    {
        private Pool pool;
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Execute()
        {
            if (pool.hasTheme)
            {
                var themeEntity = pool.GetGroup(GameMatcher.Theme).GetSingleEntity();
                var gridEntities = pool.GetGroup(Matcher.AllOf(GameMatcher.BoardTile).NoneOf(GameMatcher.Piece));
                foreach (var gridEntity in gridEntities.GetEntities())
                {
                    var gridGo = gridEntity.view.gameObject;
                    if (gridGo != null)
                        gridGo.GetComponent<SpriteRenderer>().color = themeEntity.theme.themeData.boardTiles;
                }
                Camera.main.backgroundColor = themeEntity.theme.themeData.background;
                
                pool.RemoveTheme();
            }
        }
    }
}

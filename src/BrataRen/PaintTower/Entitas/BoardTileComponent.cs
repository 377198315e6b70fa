/*
 * Tags an input-grid tile entity with its integer cell index.
 */
using Entitas;

namespace BrataRen.PaintTower.Entitas
{
    [Game]
    public class BoardTileComponent : IComponent
    {
        public IntVector2 position;
    }
}

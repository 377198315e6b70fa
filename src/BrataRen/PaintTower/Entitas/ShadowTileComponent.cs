/*
 * Tags a shadow-grid tile entity with its integer cell index.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    [Game]
    public class ShadowTileComponent : IComponent
    {
        public IntVector2 position;
    }
}

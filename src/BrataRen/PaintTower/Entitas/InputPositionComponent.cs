/*
 * Single-entity list of grid positions; ShadowTileSystem shows shadow tiles at these positions.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas
{
    [Game]
    [SingleEntity]
    public class InputPositionComponent : IComponent
    {
        public List<IntVector2> positions;
    }
}

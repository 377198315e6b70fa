/*
 * Unique count that SpawnSystem rerolls after each spawned piece.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas {

    [Game, SingleEntity]
    public class PieceCountComponent : IComponent {
        public int count;
    }
}

/*
 * Unique powerup request; PowerupSystem acts only when isActivated is set, and for HAMMER
 * appliedPiece is the struck tile.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas {

    [Game, SingleEntity]
    public class PowerupComponent : IComponent {
        public PowerupType type;
        public bool isActivated;
        public bool isApplied;
        public Entity appliedPiece;
    }

}

/*
 * Unique tower height; AnimationSystem adds it to the camera's y and checks the sum against the
 * limit.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas {
    [Game, SingleEntity]
    public class TowerHeightComponent : IComponent {
        public float height;
    }
}

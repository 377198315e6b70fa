/*
 * Unique game-pool component storing one animation index.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas{

	[Game, SingleEntity]
	public class AnimationComponent : IComponent {
		public int animationIndex;
	}
}

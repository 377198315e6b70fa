/*
 * Unique data-less flag component; only its presence on the pool carries meaning.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas{
	[Game, SingleEntity]
	public class RewardComponent : IComponent {
	}
}

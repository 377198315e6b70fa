/*
 * Unique component with an isQuit flag; adding it sets off GameOverSystem.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas{

	[Game, SingleEntity]
	public class GameOverComponent : IComponent {
		public bool isQuit;
	}
}

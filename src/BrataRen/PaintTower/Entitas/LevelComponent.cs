/*
 * Unique level record of id and star count; adding it triggers LevelSystem.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.PaintTower.Entitas{

	[Game, SingleEntity]
	public class LevelComponent : IComponent {
		public int levelId;
		public int starCount;
	}
}

/*
 * Integer grid position stored as an IntVector2 on a game-pool entity.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{

	[Game]
	public class PositionComponent : IComponent {
		public IntVector2 position;
	}
}

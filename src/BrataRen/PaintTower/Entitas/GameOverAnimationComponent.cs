/*
 * Game-pool component pairing a tile entity reference with an animation cycle count.
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{

	[Game]
	public class GameOverAnimationComponent : IComponent {
		public Entity tileE;
		public int animationCycle;
	}
}

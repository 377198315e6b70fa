/*
 * Piece tile offsets plus two flags: SpawnSystem sets isInstantiated, and AnimationSystem acts
 * once isPlaced is set.
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{

	[Game]
	public class InputPieceComponent : IComponent {
		public IntVector2[] piecePositions;
		public bool isInstantiated;
        public bool isPlaced;
	}
}

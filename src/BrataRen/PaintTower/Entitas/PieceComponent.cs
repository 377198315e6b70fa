/*
 * Tower piece state: id, world position, z rotation, tile offsets and colour index.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{
	[Game]
	public class PieceComponent : IComponent {
		public int pieceId;
		public Vector3 piecePosition;
		public float pieceRotatitonZ;
		public IntVector2[] childPositions;
        public int colorIndex;
	}
}

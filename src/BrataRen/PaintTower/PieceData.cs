/*
 * Value record for one placed piece: its ID, position, Z rotation, child grid positions and color
 * index.
 */
using UnityEngine;


namespace BrataRen.PaintTower
{
    public struct PieceData
    {
        public int              pieceId;
        public Vector3          piecePosition;
        public float            pieceRotatitonZ;
        public IntVector2[]     childPositions;
        public int              colorIndex;
    }
}

/*
 * Tower snapshot holding pieces by int key plus camera, height, line and timing values. As a
 * struct it copies by value, though the copies share the pieces dictionary.
 */
using System.Collections.Generic;

namespace BrataRen.PaintTower
{
    public struct TowerData
    {
        public Dictionary<int, PieceData> pieces;
        public float                      cameraPositionY;
        public float                      towerHeight;
        public float                      linePositionY;
        public bool                       lineCollided;
        public int                        colorIndex;
        public float                      duration;
        public int                        pieceId;
    }
}

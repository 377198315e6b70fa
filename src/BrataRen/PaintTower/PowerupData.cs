/*
 * Power-up state. As a struct it is copied on assignment, yet the copies share one usedPieceIds
 * list.
 */
using System.Collections.Generic;

using BrataRen.PaintTower.Entitas;

namespace BrataRen.PaintTower
{

    public struct PowerupData
    {
        public PowerupType  type;
        public int          count;
        public List<int>    usedPieceIds;
    }

}

/*
 * Per-level value record holding an ID, an unlock flag and a star count.
 */
using UnityEngine;

using Newtonsoft.Json;

namespace BrataRen.PaintTower
{
    public struct LevelData
    {
        public int  levelId;
        public bool isUnlocked;
        public int  starCount;
    }
}

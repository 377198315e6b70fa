using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    /// <summary>
    /// 타워 액션들 중 타워에서 사용하는 상수값들에 대한 헬퍼 함수 모음
    /// </summary>
    public static class TowerUtil
    {
        /// <summary>
        /// Get Tower Height Point limit to reset the game
        /// </summary>
        public static float GetTowerHeightLimit()
        {
            // Height limit for resetting the game; iPhone X lowers it by 0.98, to 4.9.
            var topHeight = Constants.Gameplay.TOWER_HEIGHT_LIMIT;
            // if Iphone X, Adjust
            if (IPhoneXUtil.IsIphoneX())
            {
                topHeight -= 0.98f;
            }
            return topHeight;
        }
    }
}

/*
 * Creates an entity and gives it an Asset component in one call, with the same defaults as
 * AddAssetOptional. CreateTowerSystem builds every scene view through it, passing all eight
 * arguments.
 */
using UnityEngine;
using Entitas;

namespace BrataRen.PaintTower.Entitas
{
    /// <summary>
    /// 뷰를 생성해주는 함수를 확장해놓은 확장 클래스
    /// </summary>
    public static class PoolViewExtension
    {	
        #region Entity Addition
        public static Entity CreateView(this Pool pool, AssetLoadingType loadingType, string name, bool useObjectPool = false, Vector3? initialPosition = null, float initialRotation = 0f, Transform parent = null, bool worldPositionStays = false, Color color = default(Color))
        {
            return pool.CreateEntity().AddAsset(loadingType, name, useObjectPool, initialPosition.HasValue ? initialPosition.Value : Vector3.zero, initialRotation, parent, worldPositionStays, color);
        }
        #endregion
    }
}

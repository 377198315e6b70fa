/*
 * Lets AddAsset be called with optional arguments. A missing position becomes Vector3.zero; the
 * rest default to no pooling, zero rotation, no parent, worldPositionStays false and
 * default(Color), which is all zeros.
 */
using UnityEngine;
using Entitas;

namespace BrataRen.PaintTower.Entitas
{
    /// <summary>
    /// 엔티티에 에셋 컴포넌트를 추가해주는 확장 클래스
    /// </summary>
    public static class EntityViewExtension
    {	
        #region Entity Addition
        public static Entity AddAssetOptional(this Entity entity, AssetLoadingType loadingType, string name, bool useObjectPool = false, Vector3? initialPosition = null, float initialRotation = 0f, Transform parent = null, bool worldPositionStays = false, Color color = default(Color))
        {
            return entity.AddAsset(loadingType, name, useObjectPool, initialPosition.HasValue ? initialPosition.Value : Vector3.zero, initialRotation, parent, worldPositionStays, color);
        }
        #endregion
    }
}

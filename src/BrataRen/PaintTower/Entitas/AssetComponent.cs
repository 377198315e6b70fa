/*
 * Describes an asset to load for a game entity: how it is loaded, whether pooling applies, its
 * placement, parent and tint.
 */
using UnityEngine;
using Entitas;

namespace BrataRen.PaintTower.Entitas
{
    [Game]
    public class AssetComponent : IComponent
    {
        public AssetLoadingType loadingType;

        public string name;
        public bool useObjectPool;

        public Vector3 initialPosition;
        public float initialRotation;
        public Transform parent;
        public bool worldPositionStays;
        
        public Color color;
    }
}

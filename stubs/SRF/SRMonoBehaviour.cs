// Stand-in for the SRF utility library's SRMonoBehaviour (headless): cached object and transform.
using UnityEngine;

namespace SRF
{
    public abstract class SRMonoBehaviour : MonoBehaviour
    {
        public GameObject CachedGameObject => gameObject;
        public Transform CachedTransform => transform;
    }
}

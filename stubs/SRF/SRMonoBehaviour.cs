// Stand-in for the SRF utility library's SRMonoBehaviour (headless): cached object.
using UnityEngine;

namespace SRF
{
    public abstract class SRMonoBehaviour : MonoBehaviour
    {
        public GameObject CachedGameObject => gameObject;
    }
}

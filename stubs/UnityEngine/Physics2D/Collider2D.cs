// Stand-in for Unity's Collider2D and BoxCollider2D (headless): axis-aligned boxes of size * lossy scale, registered with Physics2D while active and enabled.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Physics2D.Box Box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
                // The box ignores rotation and stays axis-aligned, unlike Unity, where a
                // BoxCollider2D turns with its transform and its bounds cover the turned shape.
                float w = Mathf.Abs(LocalSize.x * s.x) / 2f, h = Mathf.Abs(LocalSize.y * s.y) / 2f;
                return new Physics2D.Box { x0 = c.x - w, y0 = c.y - h, x1 = c.x + w, y1 = c.y + h };
            }
        }

        public Bounds bounds
        {
            get
            {
                Physics2D.Box b = Box;
                return new Bounds(new Vector3((b.x0 + b.x1) / 2f, (b.y0 + b.y1) / 2f, transform.position.z), new Vector3(b.x1 - b.x0, b.y1 - b.y0, 0f));
            }
        }

        internal override void OnEngineEnable() { if (!Physics2D.colliders.Contains(this)) Physics2D.colliders.Add(this); }
        internal override void OnEngineDisable() { Physics2D.colliders.Remove(this); }
        internal override void OnEngineDestroy() { Physics2D.colliders.Remove(this); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize { get { return size; } }
    }
}

// Stand-in for Unity's Collision2D, ContactPoint2D and RaycastHit2D (headless): contact and ray hit data built by Physics2D.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D incoming, Collider2D own, Vector2 point)
        {
            collider = incoming;
            // There is one contact point here, at the middle of the overlap; Unity can report up
            // to two points for a box contact.
            contacts = new[] { new ContactPoint2D { point = point, otherCollider = own } };
        }

        public Collider2D collider { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}

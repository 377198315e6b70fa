// Stand-in for Unity's Rigidbody2D (headless): body type, velocity and gravity scale, moved by Physics2D's step.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D type;
        Vector2 v;
        public float gravityScale = 1f;

        public RigidbodyType2D bodyType
        {
            get { return type; }
            set { type = value; if (value == RigidbodyType2D.Static) v = Vector2.zero; }
        }

        public Vector2 velocity
        {
            get { return v; }
            set { if (type != RigidbodyType2D.Static) v = value; }
        }
    }
}

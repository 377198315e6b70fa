// Stand-in for Unity's Physics2D (headless): gravity, raycasts by layer (a zero direction is a point query), and the per-frame step (box sweeps, resting contact, collision and trigger messages).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        const float Tol = 0.005f;
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(new PairEq());
        static HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>(new PairEq());

        internal struct Box
        {
            public float x0, y0, x1, y1;
            public float Min(int k) { return k == 0 ? x0 : y0; }
            public float Max(int k) { return k == 0 ? x1 : y1; }
            public float Overlap(Box o, int k) { return Mathf.Min(Max(k), o.Max(k)) - Mathf.Max(Min(k), o.Min(k)); }

            public bool Ray(Vector2 o, Vector2 d, out float t)
            {
                float lo = 0f, hi = float.PositiveInfinity;
                for (int k = 0; k < 2; k++)
                {
                    float p = k == 0 ? o.x : o.y, dk = k == 0 ? d.x : d.y;
                    if (Mathf.Abs(dk) < 1e-9f) { if (p < Min(k) || p > Max(k)) { t = 0f; return false; } continue; }
                    float a = (Min(k) - p) / dk, b = (Max(k) - p) / dk;
                    lo = Mathf.Max(lo, Mathf.Min(a, b));
                    hi = Mathf.Min(hi, Mathf.Max(a, b));
                }
                t = lo;
                return lo <= hi;
            }
        }

        class Item { public Collider2D c; public Rigidbody2D rb; public Box b; public bool mv, dyn; }

        sealed class PairEq : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
            {
                return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)
                    || ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1);
            }
            public int GetHashCode((Collider2D, Collider2D) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
        }

        static bool Live(Collider2D c) { return c != null && c.isActiveAndEnabled; }
        static bool Moving(Rigidbody2D rb) { return rb != null && rb.bodyType != RigidbodyType2D.Static; }
        static bool Dynamic(Rigidbody2D rb) { return rb != null && rb.bodyType == RigidbodyType2D.Dynamic; }

        static List<Item> Items()
        {
            colliders.RemoveAll(c => c == null);
            var items = new List<Item>();
            foreach (Collider2D c in colliders)
                if (Live(c))
                {
                    Rigidbody2D rb = c.attachedRigidbody;
                    items.Add(new Item { c = c, rb = rb, b = c.Box, mv = Moving(rb), dyn = Dynamic(rb) });
                }
            return items;
        }

        // A zero direction reports the collider under the origin; ties go to solid colliders before triggers.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D best = default(RaycastHit2D);
            Vector2 dir = direction.sqrMagnitude < 1e-12f ? Vector2.zero : direction.normalized;
            foreach (Item it in Items())
            {
                float t;
                if ((DefaultRaycastLayers & (1 << it.c.gameObject.layer)) == 0 || !it.b.Ray(origin, dir, out t)) continue;
                if (best.collider == null || t < best.distance || t == best.distance && best.collider.isTrigger && !it.c.isTrigger)
                    best = new RaycastHit2D { collider = it.c, distance = t };
            }
            return best;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            List<Item> items = Items();
            var bodies = new Dictionary<Rigidbody2D, List<Item>>(ReferenceEqualityComparer.Instance);
            foreach (Item it in items)
            {
                if (it.rb == null) continue;
                List<Item> l;
                if (!bodies.TryGetValue(it.rb, out l)) bodies[it.rb] = l = new List<Item>();
                l.Add(it);
            }
            var order = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in bodies.Keys)
            {
                // Dynamic bodies only get gravity and a swept move here, with no rotation, no
                // friction and no pushing. This is unlike Unity, where contacts turn bodies,
                // friction slows them and dynamic bodies push each other.
                if (rb.bodyType == RigidbodyType2D.Dynamic) { rb.velocity += gravity * rb.gravityScale * dt; order.Add(rb); }
                else if (rb.bodyType == RigidbodyType2D.Kinematic) Shift(rb, bodies[rb], rb.velocity * dt);
            }
            // Bodies furthest along their own gravity move first, so a stack settles in one step.
            order.Sort((a, b) => Lead(b, bodies[b]).CompareTo(Lead(a, bodies[a])));
            foreach (Rigidbody2D rb in order)
                for (int k = 0; k < 2; k++) Move(rb, bodies[rb], items, k, dt);
            Contacts(items);
        }

        static float Lead(Rigidbody2D rb, List<Item> mine)
        {
            bool up = gravity.y * rb.gravityScale >= 0f;
            float m = float.NegativeInfinity;
            foreach (Item it in mine) m = Mathf.Max(m, up ? it.b.y1 : -it.b.y0);
            return m;
        }

        static void Shift(Rigidbody2D rb, List<Item> mine, Vector2 d)
        {
            rb.transform.position += new Vector3(d.x, d.y, 0f);
            foreach (Item it in mine) { it.b.x0 += d.x; it.b.x1 += d.x; it.b.y0 += d.y; it.b.y1 += d.y; }
        }

        // Sweeps the body along axis k; it stops flush against any solid collider of another body.
        static void Move(Rigidbody2D rb, List<Item> mine, List<Item> items, int k, float dt)
        {
            Vector2 v = rb.velocity;
            float want = (k == 0 ? v.x : v.y) * dt, d = want;
            if (d == 0f) return;
            int p = 1 - k;
            Box u = mine[0].b;
            foreach (Item m in mine) { u.x0 = Mathf.Min(u.x0, m.b.x0); u.y0 = Mathf.Min(u.y0, m.b.y0); u.x1 = Mathf.Max(u.x1, m.b.x1); u.y1 = Mathf.Max(u.y1, m.b.y1); }
            float r = Mathf.Abs(want) + Tol;
            if (k == 0) { u.x0 -= r; u.x1 += r; } else { u.y0 -= r; u.y1 += r; }
            var near = new List<Item>();
            foreach (Item o in items)
                if (o.b.x0 < u.x1 && o.b.x1 > u.x0 && o.b.y0 < u.y1 && o.b.y1 > u.y0 && !o.c.isTrigger && !ReferenceEquals(o.rb, rb)) near.Add(o);
            foreach (Item m in mine)
            {
                if (m.c.isTrigger) continue;
                foreach (Item o in near)
                {
                    if (m.b.Overlap(o.b, p) <= Tol) continue;
                    // Here a collider that already overlaps by more than Tol never blocks and is
                    // not pushed out, unlike Unity, which separates overlapping colliders.
                    if (want > 0f && o.b.Min(k) >= m.b.Max(k) - Tol) d = Mathf.Min(d, o.b.Min(k) - m.b.Max(k));
                    if (want < 0f && o.b.Max(k) <= m.b.Min(k) + Tol) d = Mathf.Max(d, o.b.Max(k) - m.b.Min(k));
                }
            }
            if (d != want) { if (k == 0) v.x = 0f; else v.y = 0f; rb.velocity = v; }
            if (d != 0f) Shift(rb, mine, k == 0 ? new Vector2(d, 0f) : new Vector2(0f, d));
        }

        /// <summary>
        /// Only OnCollisionEnter2D is sent here; unlike Unity, there is no OnCollisionStay2D or
        /// OnCollisionExit2D.
        /// </summary>
        static void Contacts(List<Item> items)
        {
            var nowTouching = new HashSet<(Collider2D, Collider2D)>(new PairEq());
            var nowOverlapping = new HashSet<(Collider2D, Collider2D)>(new PairEq());
            var enters = new List<(Collider2D, Collider2D, Vector2)>();
            items = new List<Item>(items);
            items.Sort((a, b) => a.b.y0.CompareTo(b.b.y0));
            for (int i = 0; i < items.Count; i++)
                for (int j = i + 1; j < items.Count && items[j].b.y0 <= items[i].b.y1 + Tol; j++)
                {
                    Item a = items[i], b = items[j];
                    if (ReferenceEquals(a.rb, b.rb) || !a.mv && !b.mv) continue;
                    float ox = a.b.Overlap(b.b, 0), oy = a.b.Overlap(b.b, 1);
                    if (ox < -Tol || oy < -Tol) continue;
                    var pair = (a.c, b.c);
                    if (a.c.isTrigger || b.c.isTrigger) nowOverlapping.Add(pair);
                    else if ((a.dyn || b.dyn) && (ox > Tol || oy > Tol))
                    {
                        nowTouching.Add(pair);
                        if (!touching.Contains(pair))
                            enters.Add((a.c, b.c, new Vector2(Mathf.Max(a.b.x0, b.b.x0) + ox / 2f, Mathf.Max(a.b.y0, b.b.y0) + oy / 2f)));
                    }
                }
            var before = overlapping;
            touching = nowTouching;
            overlapping = nowOverlapping;
            foreach (var e in enters)
            {
                if (Live(e.Item1) && Live(e.Item2)) Send(e.Item1, "OnCollisionEnter2D", new Collision2D(e.Item2, e.Item1, e.Item3));
                if (Live(e.Item1) && Live(e.Item2)) Send(e.Item2, "OnCollisionEnter2D", new Collision2D(e.Item1, e.Item2, e.Item3));
            }
            foreach (var pr in nowOverlapping)
            {
                string msg = before.Contains(pr) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                if (Live(pr.Item1) && Live(pr.Item2)) Send(pr.Item1, msg, pr.Item2);
                if (Live(pr.Item1) && Live(pr.Item2)) Send(pr.Item2, msg, pr.Item1);
            }
            foreach (var pr in before)
            {
                if (nowOverlapping.Contains(pr)) continue;
                Send(pr.Item1, "OnTriggerExit2D", pr.Item2);
                Send(pr.Item2, "OnTriggerExit2D", pr.Item1);
            }
        }

        // Unity delivers to the collider's object and, when it differs, to its body's object.
        static void Send(Collider2D self, string msg, object arg)
        {
            self.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
                rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static partial class HeadlessHost
    {
        static partial void StepPhysics(float deltaTime) { Physics2D.Step(deltaTime); }
    }
}

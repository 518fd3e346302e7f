// Stand-in for the Unity engine: Physics2D (line casts over axis-aligned boxes, and the per-frame simulation: gravity, velocity, stopping on solid boxes, ground friction, trigger and collision messages)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        const float Eps = 1e-4f;       // overlaps smaller than this are touching, not overlapping
        const float Touch = 0.01f;      // boxes this close still count as in contact

        // One collider of this step: its box and its body.
        class Shape { public Collider2D col; public Rigidbody2D body; public Vector2 min, max; }
        class Contact { public Collider2D a, b; public bool trigger; public Vector2 relVel, point, normal; }

        static readonly HashSet<long> s_ignored = new HashSet<long>();
        static Dictionary<long, Contact> s_contacts = new Dictionary<long, Contact>();
        // Velocity of a body just before it was stopped this step, by its collider pair.
        static readonly Dictionary<long, Vector2> s_impacts = new Dictionary<long, Vector2>();

        static long Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) s_ignored.Add(Key(collider1, collider2)); else s_ignored.Remove(Key(collider1, collider2));
        }

        // The enabled colliders on active objects (of the layers in the mask), with their boxes now.
        static List<Shape> Shapes(int layerMask, bool withBodies)
        {
            List<Shape> r = new List<Shape>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Shape s = new Shape { col = c, body = withBodies ? c.attachedRigidbody : null };
                c.WorldBox(out s.min, out s.max);
                r.Add(s);
            }
            return r;
        }

        // ---- queries ----
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = LinecastAll(start, end, layerMask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }

        /// <summary>Every box the segment meets, nearest first; a box holding the start is met at the start.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = end - start;
            float len = d.magnitude;
            // Circles and polygons are met as their boxes, so a segment can hit the corner of a
            // circle's box where Unity's round circle would be missed.
            foreach (Shape s in Shapes(layerMask, false))
            {
                float tIn = 0f, tOut = 1f; Vector2 normal = len > 0 ? -d / len : Vector2.zero;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = start[axis], v = d[axis], lo = s.min[axis], hi = s.max[axis];
                    if (Math.Abs(v) < 1e-9f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > tIn) { tIn = t1; normal = Vector2.zero; normal[axis] = v > 0 ? -1 : 1; }
                    if (t2 < tOut) tOut = t2;
                    if (tIn > tOut) miss = true;
                }
                if (miss) continue;
                hits.Add(new RaycastHit2D { collider = s.col, point = start + d * tIn, normal = normal, fraction = tIn, distance = len * tIn });
            }
            hits.Sort((x, y) => x.fraction.CompareTo(y.fraction));
            return hits.ToArray();
        }

        // ---- simulation ----
        /// <summary>One step: bodies fall and move, dynamic ones stop on solid boxes, then the contact messages go out.</summary>
        public static bool Simulate(float step)
        {
            List<Shape> shapes = Shapes(-1, true);
            s_impacts.Clear();
            Dictionary<Rigidbody2D, List<Shape>> owned = new Dictionary<Rigidbody2D, List<Shape>>();
            foreach (Shape s in shapes)
                if (s.body != null) { List<Shape> l; if (!owned.TryGetValue(s.body, out l)) owned[s.body] = l = new List<Shape>(); l.Add(s); }
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb.gameObject.activeInHierarchy) continue;
                List<Shape> own;
                if (!owned.TryGetValue(rb, out own)) own = new List<Shape>();
                if (!rb.isKinematic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.m_force / rb.mass) * step;
                    rb.velocity *= 1f / (1f + rb.drag * step);
                }
                rb.m_force = Vector2.zero;
                // Freezing only zeroes the velocity. PushOut can still shift the body along a
                // frozen axis when the body starts inside a box, which Unity's constraint would
                // not allow.
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity = new Vector2(0, rb.velocity.y);
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity = new Vector2(rb.velocity.x, 0);
                List<Shape> near = Near(own, shapes, (Math.Abs(rb.velocity.x) + Math.Abs(rb.velocity.y)) * step + Touch);
                if (!rb.isKinematic) Rub(rb, own, near, step);
                // Nothing turns: angularVelocity and angularDrag are never stepped, whereas Unity
                // rotates dynamic bodies unless FreezeRotation is set.
                float dx = rb.velocity.x * step, dy = rb.velocity.y * step;
                Move(rb, own, near, 1, dy);
                Move(rb, own, near, 0, dx);
                if (!rb.isKinematic) PushOut(rb, own, near);
            }
            Report(owned, shapes);
            return true;
        }

        // The shapes that may meet these: static ones within margin of them, and all moving ones.
        static List<Shape> Near(List<Shape> own, List<Shape> shapes, float margin)
        {
            List<Shape> r = new List<Shape>();
            if (own.Count == 0) return r;
            Vector2 min = own[0].min, max = own[0].max;
            foreach (Shape s in own)
            {
                min = new Vector2(Math.Min(min.x, s.min.x), Math.Min(min.y, s.min.y));
                max = new Vector2(Math.Max(max.x, s.max.x), Math.Max(max.y, s.max.y));
            }
            Rigidbody2D rb = own[0].body;
            foreach (Shape s in shapes)
            {
                if ((object)s.body == rb) continue;
                if ((object)s.body != null || (s.max.x >= min.x - margin && s.min.x <= max.x + margin && s.max.y >= min.y - margin && s.min.y <= max.y + margin)) r.Add(s);
            }
            return r;
        }

        // Friction of Unity's default material (0.4): a body resting on a solid box slows toward that box's
        // own sideways motion by at most 0.4 times its weight's push in this step.
        static void Rub(Rigidbody2D rb, List<Shape> own, List<Shape> near, float step)
        {
            if (rb.velocity.y > 0) return;
            foreach (Shape mine in own)
                foreach (Shape other in near)
                {
                    if (Pen(mine, other, 0) <= Eps || Math.Abs(mine.min.y - other.max.y) > Touch || !Blocks(mine, other, rb)) continue;
                    float along = other.body == null ? 0 : other.body.velocity.x, rel = rb.velocity.x - along;
                    // The friction is always 0.4 and ignores any PhysicsMaterial2D, while Unity
                    // combines the two colliders' materials. Only the first solid box found
                    // beneath the body rubs.
                    float cut = 0.4f * Math.Abs(gravity.y * rb.gravityScale) * step;
                    rb.velocity = new Vector2(along + (Math.Abs(rel) <= cut ? 0 : rel - Math.Sign(rel) * cut), rb.velocity.y);
                    return;
                }
        }

        static void Shift(Rigidbody2D rb, List<Shape> own, int axis, float d)
        {
            if (d == 0) return;
            Vector3 p = rb.transform.position; p[axis] += d; rb.transform.position = p;
            foreach (Shape s in own) { s.min[axis] += d; s.max[axis] += d; }
        }

        static bool Blocks(Shape mine, Shape other, Rigidbody2D rb)
        {
            return !mine.col.isTrigger && !other.col.isTrigger && (object)other.body != rb && !s_ignored.Contains(Key(mine.col, other.col));
        }

        static float Pen(Shape a, Shape b, int axis)
        {
            return axis == 0 ? Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x) : Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
        }

        // Moves along one axis; a dynamic body that runs into a solid box in this move is set against it.
        static void Move(Rigidbody2D rb, List<Shape> own, List<Shape> shapes, int axis, float d)
        {
            if (d == 0) return;
            Shift(rb, own, axis, d);
            if (rb.isKinematic) return;
            float back = 0;
            foreach (Shape mine in own)
                foreach (Shape other in shapes)
                {
                    // Another dynamic body blocks like a wall: only rb is set back and has its
                    // velocity cut, and the other body is neither pushed nor slowed. Unity's
                    // solver pushes both apart by their masses.
                    if (Pen(mine, other, 0) <= Eps || Pen(mine, other, 1) <= Eps || !Blocks(mine, other, rb)) continue;
                    float corr = d > 0 ? other.min[axis] - mine.max[axis] : other.max[axis] - mine.min[axis];
                    if (Math.Abs(corr) > Math.Abs(d) + Eps) continue;   // it was inside before this move: PushOut handles it
                    if (Math.Abs(corr) > Math.Abs(back)) back = corr;
                    s_impacts[Key(mine.col, other.col)] = rb.velocity;
                }
            if (back == 0) return;
            Shift(rb, own, axis, back);
            Vector2 v = rb.velocity; v[axis] = 0; rb.velocity = v;
        }

        // Overlaps left over (a body put inside a box) are undone along the axis of least penetration.
        static void PushOut(Rigidbody2D rb, List<Shape> own, List<Shape> shapes)
        {
            foreach (Shape mine in own)
                foreach (Shape other in shapes)
                {
                    float px = Pen(mine, other, 0), py = Pen(mine, other, 1);
                    if (px <= Eps || py <= Eps || !Blocks(mine, other, rb)) continue;
                    int axis = px < py ? 0 : 1;
                    float dir = (mine.min[axis] + mine.max[axis]) < (other.min[axis] + other.max[axis]) ? -1 : 1;
                    s_impacts[Key(mine.col, other.col)] = rb.velocity;
                    Shift(rb, own, axis, dir * (axis == 0 ? px : py));
                    Vector2 v = rb.velocity;
                    if (v[axis] * dir < 0) { v[axis] = 0; rb.velocity = v; }
                }
        }

        // Finds the pairs in contact now and sends Enter/Stay/Exit to both sides.
        static void Report(Dictionary<Rigidbody2D, List<Shape>> owned, List<Shape> shapes)
        {
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            foreach (List<Shape> own in owned.Values)
            {
                List<Shape> near = Near(own, shapes, Touch);
                foreach (Shape mine in own)
                foreach (Shape other in near)
                {
                    float px = Pen(mine, other, 0), py = Pen(mine, other, 1);
                    if (px < -Touch || py < -Touch || (object)other.body == mine.body) continue;
                    bool trigger = mine.col.isTrigger || other.col.isTrigger;
                    if (trigger ? (px <= 0 || py <= 0) : (px <= Eps && py <= Eps)) continue;
                    long key = Key(mine.col, other.col);
                    if (now.ContainsKey(key) || s_ignored.Contains(key)) continue;
                    if (!trigger && mine.body.isKinematic && (other.body == null || other.body.isKinematic)) continue;
                    Vector2 va = mine.body.velocity, vb = other.body == null ? Vector2.zero : other.body.velocity, hit;
                    if (s_impacts.TryGetValue(key, out hit)) va = hit;
                    Vector2 normal = px < py ? new Vector2(Math.Sign(Center(mine, 0) - Center(other, 0)), 0) : new Vector2(0, Math.Sign(Center(mine, 1) - Center(other, 1)));
                    Vector2 point = new Vector2((Math.Max(mine.min.x, other.min.x) + Math.Min(mine.max.x, other.max.x)) / 2,
                                                (Math.Max(mine.min.y, other.min.y) + Math.Min(mine.max.y, other.max.y)) / 2);
                    now[key] = new Contact { a = mine.col, b = other.col, trigger = trigger, relVel = va - vb, point = point, normal = normal };
                }
            }
            Dictionary<long, Contact> before = s_contacts;
            s_contacts = now;
            foreach (KeyValuePair<long, Contact> p in now)
            {
                Contact was;
                bool stay = before.TryGetValue(p.Key, out was) && was.trigger == p.Value.trigger;
                if (was != null && !stay) Send(was, "Exit2D", false);
                Send(p.Value, stay ? "Stay2D" : "Enter2D", true);
            }
            foreach (KeyValuePair<long, Contact> p in before)
                if (!now.ContainsKey(p.Key)) Send(p.Value, "Exit2D", false);
        }

        static float Center(Shape s, int axis) { return (s.min[axis] + s.max[axis]) / 2; }

        static void Send(Contact c, string what, bool touching)
        {
            Deliver(c.a, c.b, c, what, touching, 1);
            Deliver(c.b, c.a, c, what, touching, -1);
        }

        // To the collider's object, and to its body's object when that is another one.
        static void Deliver(Collider2D self, Collider2D other, Contact c, string what, bool touching, int side)
        {
            if (self == null) return;
            object arg;
            if (c.trigger) arg = other;
            else
            {
                ContactPoint2D[] points = touching
                    ? new[] { new ContactPoint2D { point = c.point, normal = c.normal * side, collider = other, otherCollider = self } }
                    : new ContactPoint2D[0];
                arg = new Collision2D { collider = other, otherCollider = self, relativeVelocity = c.relVel * side, contacts = points };
            }
            string method = (c.trigger ? "OnTrigger" : "OnCollision") + what;
            GameObject go = self.gameObject;
            go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && go != null) rb.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}

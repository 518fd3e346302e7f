// Stand-in for the Unity engine: 2D physics components and results (Rigidbody2D, Collider2D and its shapes, PhysicsMaterial2D, Collision2D, ContactPoint2D, RaycastHit2D)
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints2D constraints;
        /// <summary>Force gathered for the next step (Force mode).</summary>
        [NonSerialized] internal Vector2 m_force;

        [Obsolete]
        public bool fixedAngle
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { if (value) constraints |= RigidbodyConstraints2D.FreezeRotation; else constraints &= ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else m_force += force;
        }
        /// <summary>Bodies do not turn here, so only the push itself counts.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { AddForce(force, mode); }
    }

    public class PhysicsMaterial2D : Object
    {
        /// <summary>
        /// No collider here holds a material, and the simulation uses a fixed 0.4, so setting this
        /// changes nothing, unlike Unity.
        /// </summary>
        public float friction = 0.4f;
    }

    /// <summary>Every shape is taken as its axis-aligned box (rotation is ignored).</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return gameObject == null ? null : GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>The box's size before the transform's scale.</summary>
        internal abstract Vector2 LocalSize();
        internal virtual Vector2 LocalCenter() { return offset; }

        internal void WorldBox(out Vector2 min, out Vector2 max)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            Vector2 c = LocalCenter(), size = LocalSize();
            Vector2 center = new Vector2(p.x + c.x * s.x, p.y + c.y * s.y);
            Vector2 half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            min = center - half; max = center + half;
        }

        public Bounds bounds
        {
            get
            {
                Vector2 min, max; WorldBox(out min, out max);
                return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0));
            }
        }

    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize() { return size; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Taken as a square scaled per axis. Unity keeps the circle round and scales its radius by
        /// the larger of the two scale components.
        /// </summary>
        internal override Vector2 LocalSize() { return new Vector2(radius * 2, radius * 2); }
    }

    /// <summary>Its box is the sprite's (as Unity outlines the sprite), else a unit square.</summary>
    public class PolygonCollider2D : Collider2D
    {
        /// <summary>
        /// Worked out from the current sprite at each call, while Unity fixes the points when the
        /// collider is added and keeps them if the sprite later changes.
        /// </summary>
        internal override Vector2 LocalSize()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            return sr != null && sr.sprite != null ? (Vector2)sr.sprite.bounds.size : Vector2.one;
        }
        internal override Vector2 LocalCenter()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            return offset + (sr != null && sr.sprite != null ? (Vector2)sr.sprite.bounds.center : Vector2.zero);
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>As the receiving object sees it: collider is the other one.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }
}

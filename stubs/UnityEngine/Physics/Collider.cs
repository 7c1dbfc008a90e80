// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and the 2D collider types the game names.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool isEnabled = true;
        [NonSerialized] internal PhysicsShape shape;
        [NonSerialized] internal Rigidbody body;

        public Collider() => Physics.Register(this);

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!value) Physics.DropPairs(this);
            }
        }
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                if (go == null) return null;
                for (var t = transform; t != null; t = t.parent)
                    foreach (var c in t.gameObject.components)
                        if (c is Rigidbody rb && !rb.destroyed) return rb;
                return null;
            }
        }

        public Vector3 ClosestPoint(Vector3 position) => GetShape(out var s) ? s.ClosestPoint(position) : position;

        /// <summary>The collider's world shape now; false for a collider without one.</summary>
        internal virtual bool GetShape(out PhysicsShape s)
        {
            s = default;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetShape(out PhysicsShape s)
        {
            s = PhysicsShape.Box(transform.localToWorldMatrix, center, size);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool GetShape(out PhysicsShape s)
        {
            s = PhysicsShape.Sphere(transform.localToWorldMatrix, center, radius);
            return true;
        }
    }

    /// <summary>
    /// This class is empty here: unlike Unity's Collider2D, it has no shape, trigger flag or
    /// bounds, and it takes no part in any physics step or query.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }
}

// Stand-in for UnityEngine.Physics: the step (bodies, push-out from static colliders, contact
// messages) and the queries (Raycast, SphereCast, BoxCast, OverlapSphere, OverlapBox).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>Shapes this close count as touching, as Unity's default contact offset.</summary>
        const float ContactOffset = 0.01f;
        static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get; set; } = DefaultGravity;

        enum Stage { Enter, Stay, Exit }
        static readonly string[] TriggerMessages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };
        static readonly string[] CollisionMessages = { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" };

        sealed class Pair
        {
            public Collider a, b;
            public bool trigger;
            public int seen;
        }

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Collider> live = new List<Collider>();
        static readonly List<Collider> attached = new List<Collider>();
        static readonly List<Rigidbody> liveBodies = new List<Rigidbody>();
        static readonly Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
        static readonly List<(Pair pair, Stage stage)> events = new List<(Pair, Stage)>();
        static readonly List<long> stale = new List<long>();
        static readonly List<(Collider a, Collider b)> near = new List<(Collider, Collider)>();
        static readonly List<Collider> sorted = new List<Collider>();
        static float[] keys = new float[64];
        static int stamp;

        internal static void Register(Collider c) => colliders.Add(c);
        internal static void Register(Rigidbody rb) => bodies.Add(rb);

        static bool Live(GameObject go) => go != null && !go.destroyed && go.activeInHierarchy && !go.IsAsset;
        static bool Live(Collider c) => !c.destroyed && c.enabled && Live(c.go);
        static Vector3 Up => gravity.sqrMagnitude > 0f ? -gravity.normalized : Vector3.zero;

        /// <summary>One fixed step: bodies move, dynamic bodies are pushed out of static colliders, contacts are reported.</summary>
        internal static void Simulate(float dt)
        {
            stamp++;
            var up = Up;

            bodies.RemoveAll(b => b.destroyed);
            liveBodies.Clear();
            foreach (var rb in bodies)
                if (Live(rb.go)) liveBodies.Add(rb);
            foreach (var rb in liveBodies) rb.Integrate(dt, gravity, rb.TorquePending ? Inertia(rb) : Vector3.one);

            colliders.RemoveAll(c => c.destroyed);
            live.Clear();
            attached.Clear();
            foreach (var c in colliders)
            {
                if (!Live(c) || !c.GetShape(out c.shape)) continue;
                c.body = c.attachedRigidbody;
                live.Add(c);
                if (!ReferenceEquals(c.body, null)) attached.Add(c);
            }

            FindNearPairs();
            // Only static colliders push a dynamic body out. Two bodies that overlap get contact
            // messages from the pairs below but are never separated, whereas Unity resolves
            // contacts between bodies too.
            foreach (var rb in liveBodies)
                if (!rb.isKinematic) PushOut(rb, up);

            events.Clear();
            // Every touching pair reports, whatever kind its bodies are. So a kinematic body
            // against a static collider or another kinematic body also gets OnCollision messages,
            // which Unity sends only when a non-kinematic body takes part.
            foreach (var (a, b) in near)
                if (a.shape.AabbOverlaps(b.shape, ContactOffset) && PhysicsShape.Separation(a.shape, b.shape) <= ContactOffset)
                    Touch(a, b, a.isTrigger || b.isTrigger);
            stale.Clear();
            foreach (var kv in pairs)
                if (kv.Value.seen != stamp) stale.Add(kv.Key);
            foreach (var key in stale)
            {
                var p = pairs[key];
                pairs.Remove(key);
                // A side that went away (disabled, inactive, destroyed) gets no Exit, as in Unity.
                if (Live(p.a) && Live(p.b)) events.Add((p, Stage.Exit));
            }

            var batch = events.ToArray();
            events.Clear();
            foreach (var (p, stage) in batch)
            {
                if (p.trigger)
                {
                    Deliver(p.a, TriggerMessages[(int)stage], p.b);
                    Deliver(p.b, TriggerMessages[(int)stage], p.a);
                }
                else
                {
                    DeliverCollision(p.a, p.b, stage);
                    DeliverCollision(p.b, p.a, stage);
                }
            }
        }

        /// <summary>
        /// Broad phase: the pairs (a collider with a body, any other collider of another body or none)
        /// whose world boxes are within a small slack. The colliders with a body are few and small, so
        /// they are sorted along one axis and each other collider looks up the few that can reach it.
        /// </summary>
        static void FindNearPairs()
        {
            const float Slack = 0.1f;
            near.Clear();
            if (attached.Count == 0) return;
            int axis = 0;
            if (attached.Count > 1)
            {
                var lo = attached[0].shape.c;
                var hi = lo;
                foreach (var a in attached) { lo = Vector3.Min(lo, a.shape.c); hi = Vector3.Max(hi, a.shape.c); }
                var spread = hi - lo;
                axis = spread.x >= spread.y && spread.x >= spread.z ? 0 : spread.y >= spread.z ? 1 : 2;
            }
            sorted.Clear();
            sorted.AddRange(attached);
            sorted.Sort((p, q) => p.shape.min[axis].CompareTo(q.shape.min[axis]));
            float width = 0f;
            if (keys.Length < sorted.Count) keys = new float[sorted.Count * 2];
            for (int i = 0; i < sorted.Count; i++)
            {
                keys[i] = sorted[i].shape.min[axis];
                width = Math.Max(width, sorted[i].shape.max[axis] - keys[i]);
            }
            foreach (var s in live)
            {
                if (!ReferenceEquals(s.body, null)) continue;
                float top = s.shape.max[axis] + Slack, bottom = s.shape.min[axis] - Slack - width;
                int end = UpperBound(keys, sorted.Count, top);
                for (int j = end - 1; j >= 0 && keys[j] >= bottom; j--)
                    if (sorted[j].shape.AabbOverlaps(s.shape, Slack)) near.Add((sorted[j], s));
            }
            for (int i = 0; i < attached.Count; i++)
                for (int j = i + 1; j < attached.Count; j++)
                {
                    Collider a = attached[i], b = attached[j];
                    if (!ReferenceEquals(a.body, b.body) && a.shape.AabbOverlaps(b.shape, Slack)) near.Add((a, b));
                }
        }

        static int UpperBound(float[] keys, int count, float value)
        {
            int lo = 0, hi = count;
            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                if (keys[mid] <= value) lo = mid + 1;
                else hi = mid;
            }
            return lo;
        }

        static Vector3 Inertia(Rigidbody rb)
        {
            bool any = false;
            var b = new Bounds();
            foreach (var c in colliders)
                if (!c.isTrigger && Live(c) && c.attachedRigidbody == rb && c.GetShape(out var s))
                {
                    if (any) b.Encapsulate(s.bounds);
                    else b = s.bounds;
                    any = true;
                }
            // Every body is taken as a solid box the size of its non-trigger colliders' combined
            // bounds, or a unit box if it has none. Each moment is k times the sum of the other
            // two squared sides: mass 12 and size 1 by 2 by 3 give (13, 10, 5). Unity derives the
            // tensor from each shape, so a sphere of radius r there gets 2/5 m r².
            var size = any ? b.size : Vector3.one;
            float x = size.x * size.x, y = size.y * size.y, z = size.z * size.z, k = rb.mass / 12f;
            return new Vector3(Math.Max(k * (y + z), 1e-4f), Math.Max(k * (x + z), 1e-4f), Math.Max(k * (x + y), 1e-4f));
        }

        /// <summary>Moves a dynamic body out of the static colliders it overlaps, and takes away its velocity into them.</summary>
        static void PushOut(Rigidbody rb, Vector3 up)
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                foreach (var (c, s) in near)
                {
                    if (!ReferenceEquals(c.body, rb) || c.isTrigger || !ReferenceEquals(s.body, null) || s.isTrigger) continue;
                    if (!c.shape.AabbOverlaps(s.shape, 0f)) continue;
                    float sep = PhysicsShape.Separation(c.shape, s.shape, up, out var n);
                    if (sep > -1e-5f) continue;
                    var d = n * -sep;
                    rb.transform.position += d;
                    foreach (var o in attached)
                        if (ReferenceEquals(o.body, rb)) o.shape = o.shape.Moved(d);
                    float vn = Vector3.Dot(rb.velocity, n);
                    // Only the part of the velocity going into the surface is removed. Nothing
                    // bounces and no friction slows the sliding part, whereas Unity applies the
                    // colliders' physic materials, and its default one has friction.
                    if (vn < 0f) rb.velocity -= n * vn;
                    moved = true;
                }
                if (!moved) break;
            }
        }

        static void Touch(Collider a, Collider b, bool trigger)
        {
            if (b.GetInstanceID() < a.GetInstanceID()) (a, b) = (b, a);
            long key = ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
            if (pairs.TryGetValue(key, out var p))
            {
                if (p.trigger == trigger)
                {
                    p.seen = stamp;
                    events.Add((p, Stage.Stay));
                    return;
                }
                events.Add((p, Stage.Exit));
            }
            p = new Pair { a = a, b = b, trigger = trigger, seen = stamp };
            pairs[key] = p;
            events.Add((p, Stage.Enter));
        }

        static void Deliver(Collider self, string message, object arg)
        {
            SendTo(self.go, message, arg);
            var rb = self.body;
            if (rb != null && rb.go != self.go) SendTo(rb.go, message, arg);
        }

        /// <summary>Unity sends contact messages to disabled behaviours too, on an active object.</summary>
        static void SendTo(GameObject go, string message, object arg)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return;
            var comps = go.components;
            for (int i = 0; i < comps.Count; i++)
                if (comps[i] is MonoBehaviour mb && !mb.destroyed) Engine.Send(mb, message, arg);
        }

        static bool Listens(GameObject go, string message)
        {
            if (go == null) return false;
            foreach (var c in go.components)
                if (c is MonoBehaviour mb && Engine.FindMethod(mb.GetType(), message) != null) return true;
            return false;
        }

        static void DeliverCollision(Collider self, Collider other, Stage stage)
        {
            var message = CollisionMessages[(int)stage];
            if (!Listens(self.go, message) && !(self.body != null && Listens(self.body.go, message))) return;
            Deliver(self, message, new Collision(other));
        }

        internal static void DropPairs(Collider c)
        {
            stale.Clear();
            foreach (var kv in pairs)
                if (kv.Value.a == (object)c || kv.Value.b == (object)c) stale.Add(kv.Key);
            foreach (var key in stale) pairs.Remove(key);
        }

        /// <summary>The engine calls this when an object leaves the active hierarchy or a collider on it is destroyed.</summary>
        internal static void OnDeactivated(GameObject go)
        {
            // A destroyed collider on a still active object is dropped silently at the next step.
            if (go == null || go.activeInHierarchy) return;
            stale.Clear();
            foreach (var kv in pairs)
                if (kv.Value.a.go == (object)go || kv.Value.b.go == (object)go) stale.Add(kv.Key);
            foreach (var key in stale) pairs.Remove(key);
        }

        internal static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            live.Clear();
            attached.Clear();
            liveBodies.Clear();
            pairs.Clear();
            events.Clear();
            near.Clear();
            sorted.Clear();
            gravity = DefaultGravity;
        }

        // Queries. UseGlobal hits triggers, as Unity's default "Queries Hit Triggers" setting.

        static IEnumerable<(Collider collider, PhysicsShape shape)> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                var c = colliders[i];
                if (c.destroyed || c.go == null || (layerMask & (1 << c.go.layer)) == 0) continue;
                if (c.isTrigger && query == QueryTriggerInteraction.Ignore) continue;
                // Shapes come from the transforms as they are at the call, so an object moved
                // since the last step is found at its new place. Unity, with
                // Physics.autoSyncTransforms off by default, answers from the poses of the last
                // step or sync.
                if (Live(c) && c.GetShape(out var s)) yield return (c, s);
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            float len = direction.magnitude;
            if (len < 1e-12f) return false;
            var dir = direction / len;
            bool any = false;
            foreach (var (c, s) in Candidates(layerMask, queryTriggerInteraction))
                if (s.Raycast(origin, dir, maxDistance, out float t, out _))
                {
                    maxDistance = t;
                    hitInfo = new RaycastHit { m_Collider = c, m_Point = origin + dir * t };
                    any = true;
                }
            return any;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(PhysicsShape.Sphere(ray.origin, radius), ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(PhysicsShape.Box(center, orientation, halfExtents), direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>Sweeps a shape along a direction; the nearest collider it touches, not counting those it starts in.</summary>
        static bool Cast(PhysicsShape moving, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default;
            float len = direction.magnitude;
            if (len < 1e-12f) return false;
            var dir = direction / len;
            bool any = false;
            foreach (var (c, s) in Candidates(layerMask, query))
            {
                float t = PhysicsShape.Sweep(moving, dir, maxDistance, s);
                if (t < 0f || t > maxDistance) continue;
                var at = moving.Moved(dir * t);
                var point = s.ClosestPoint(at.c);
                // Unity reports where the surfaces meet. Here a sphere gives the collider's point
                // nearest the sphere's center, and a box gives the midpoint between that point and
                // the box's own point nearest it.
                if (at.kind == PhysicsShapeKind.Box) point = (point + at.ClosestPoint(point)) * 0.5f;
                maxDistance = t;
                hitInfo = new RaycastHit { m_Collider = c, m_Point = point };
                any = true;
            }
            return any;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(PhysicsShape.Sphere(position, radius), layerMask, queryTriggerInteraction);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(PhysicsShape.Box(center, orientation, halfExtents), layerMask, queryTriggerInteraction);

        static Collider[] Overlap(PhysicsShape query, int layerMask, QueryTriggerInteraction interaction)
        {
            var found = new List<Collider>();
            foreach (var (c, s) in Candidates(layerMask, interaction))
                if (query.AabbOverlaps(s, 0f) && PhysicsShape.Separation(query, s) <= 0f) found.Add(c);
            return found.ToArray();
        }
    }
}

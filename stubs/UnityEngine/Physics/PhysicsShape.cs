// Stand-in for the collision geometry inside Unity's physics engine: oriented boxes and spheres.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only oriented boxes and spheres are modelled here, unlike Unity's physics, which also has
    /// capsule, mesh and terrain colliders.
    /// </summary>
    internal enum PhysicsShapeKind { None, Box, Sphere }

    /// <summary>A collider's shape in world space: an oriented box or a sphere, with its world AABB.</summary>
    internal struct PhysicsShape
    {
        public PhysicsShapeKind kind;
        public Vector3 c;
        public Vector3 a0, a1, a2;
        public Vector3 h;
        public float r;
        public Vector3 min, max;

        public static PhysicsShape Box(Vector3 center, Vector3 a0, Vector3 a1, Vector3 a2, Vector3 half)
        {
            var s = new PhysicsShape { kind = PhysicsShapeKind.Box, c = center, a0 = a0, a1 = a1, a2 = a2, h = half };
            var e = new Vector3(
                Math.Abs(a0.x) * half.x + Math.Abs(a1.x) * half.y + Math.Abs(a2.x) * half.z,
                Math.Abs(a0.y) * half.x + Math.Abs(a1.y) * half.y + Math.Abs(a2.y) * half.z,
                Math.Abs(a0.z) * half.x + Math.Abs(a1.z) * half.y + Math.Abs(a2.z) * half.z);
            s.min = center - e;
            s.max = center + e;
            return s;
        }

        public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 half)
            => Box(center, rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward,
                new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)));

        /// <summary>A local box (center, size) carried into the world by a transform matrix, its scale included.</summary>
        public static PhysicsShape Box(Matrix4x4 m, Vector3 center, Vector3 size)
        {
            var c0 = new Vector3(m.m00, m.m10, m.m20);
            var c1 = new Vector3(m.m01, m.m11, m.m21);
            var c2 = new Vector3(m.m02, m.m12, m.m22);
            float l0 = c0.magnitude, l1 = c1.magnitude, l2 = c2.magnitude;
            return Box(m.MultiplyPoint3x4(center),
                l0 > 1e-12f ? c0 / l0 : Vector3.right, l1 > 1e-12f ? c1 / l1 : Vector3.up, l2 > 1e-12f ? c2 / l2 : Vector3.forward,
                new Vector3(Math.Abs(size.x) * l0, Math.Abs(size.y) * l1, Math.Abs(size.z) * l2) * 0.5f);
        }

        public static PhysicsShape Sphere(Vector3 center, float radius)
        {
            radius = Math.Abs(radius);
            var e = new Vector3(radius, radius, radius);
            return new PhysicsShape { kind = PhysicsShapeKind.Sphere, c = center, r = radius, min = center - e, max = center + e };
        }

        public static PhysicsShape Sphere(Matrix4x4 m, Vector3 center, float radius)
        {
            float l0 = new Vector3(m.m00, m.m10, m.m20).magnitude, l1 = new Vector3(m.m01, m.m11, m.m21).magnitude, l2 = new Vector3(m.m02, m.m12, m.m22).magnitude;
            return Sphere(m.MultiplyPoint3x4(center), radius * Math.Max(l0, Math.Max(l1, l2)));
        }

        public Vector3 Axis(int i) => i == 0 ? a0 : i == 1 ? a1 : a2;

        public Bounds bounds { get { var b = new Bounds(); b.SetMinMax(min, max); return b; } }

        public PhysicsShape Moved(Vector3 d)
        {
            var s = this;
            s.c += d; s.min += d; s.max += d;
            return s;
        }

        public bool AabbOverlaps(in PhysicsShape o, float margin)
            => min.x <= o.max.x + margin && max.x >= o.min.x - margin && min.y <= o.max.y + margin && max.y >= o.min.y - margin
               && min.z <= o.max.z + margin && max.z >= o.min.z - margin;

        /// <summary>Half the length of the shape's projection on a unit axis.</summary>
        public float Project(Vector3 l)
            => kind == PhysicsShapeKind.Box
                ? h.x * Math.Abs(Vector3.Dot(a0, l)) + h.y * Math.Abs(Vector3.Dot(a1, l)) + h.z * Math.Abs(Vector3.Dot(a2, l))
                : r;

        /// <summary>The nearest point of the shape (inside included) to p.</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            var d = p - c;
            if (kind == PhysicsShapeKind.Sphere)
            {
                float m = d.magnitude;
                return m <= r ? p : c + d * (r / m);
            }
            return c + a0 * Mathf.Clamp(Vector3.Dot(d, a0), -h.x, h.x) + a1 * Mathf.Clamp(Vector3.Dot(d, a1), -h.y, h.y)
                   + a2 * Mathf.Clamp(Vector3.Dot(d, a2), -h.z, h.z);
        }

        /// <summary>Where a ray from outside first enters the shape; false if it misses or starts inside.</summary>
        public bool Raycast(Vector3 o, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            var d = o - c;
            if (kind == PhysicsShapeKind.Sphere)
            {
                float b = Vector3.Dot(d, dir), cc = d.sqrMagnitude - r * r;
                if (cc < 0f) return false;
                float disc = b * b - cc;
                if (disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDistance) return false;
                normal = (o + dir * t - c).normalized;
                return true;
            }
            if (kind != PhysicsShapeKind.Box) return false;
            float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
            int inAxis = -1;
            float inSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                var ax = Axis(i);
                float lo = Vector3.Dot(d, ax), ld = Vector3.Dot(dir, ax), hi = h[i];
                if (Math.Abs(ld) < 1e-12f)
                {
                    if (lo < -hi || lo > hi) return false;
                    continue;
                }
                float t1 = (-hi - lo) / ld, t2 = (hi - lo) / ld;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tIn) { tIn = t1; inAxis = i; inSign = ld > 0f ? -1f : 1f; }
                if (t2 < tOut) tOut = t2;
                if (tIn > tOut) return false;
            }
            if (inAxis < 0 || tIn < 0f || tIn > maxDistance) return false;
            t = tIn;
            normal = Axis(inAxis) * inSign;
            return true;
        }

        const float StepBias = 0.05f;

        /// <summary>
        /// Signed distance between two shapes along their best axis: above 0 is the gap, at or below 0
        /// the depth of the overlap. n is the unit direction that moves a away from b. When they
        /// overlap, an axis facing "up" (the unit vector given, or zero) wins over another one unless
        /// that one is shallower by more than a small step, so a body resting on two boxes is not
        /// caught on the seam between them.
        /// </summary>
        public static float Separation(in PhysicsShape a, in PhysicsShape b, Vector3 up, out Vector3 n)
        {
            if (a.kind == PhysicsShapeKind.Sphere && b.kind == PhysicsShapeKind.Sphere)
            {
                var d = a.c - b.c;
                float m = d.magnitude;
                n = m > 1e-6f ? d / m : (up != Vector3.zero ? up : Vector3.up);
                return m - a.r - b.r;
            }
            if (a.kind == PhysicsShapeKind.Sphere) return SphereBox(a, b, up, out n);
            if (b.kind == PhysicsShapeKind.Sphere)
            {
                float s = SphereBox(b, a, -up, out n);
                n = -n;
                return s;
            }
            return BoxBox(a, b, up, out n);
        }

        public static float Separation(in PhysicsShape a, in PhysicsShape b) => Separation(a, b, Vector3.zero, out _);

        static float SphereBox(in PhysicsShape s, in PhysicsShape box, Vector3 up, out Vector3 n)
        {
            var q = box.ClosestPoint(s.c);
            var v = s.c - q;
            float m = v.magnitude;
            if (m > 1e-6f)
            {
                n = v / m;
                return m - s.r;
            }
            var d = s.c - box.c;
            float best = float.PositiveInfinity, depth = 0f;
            n = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                var ax = box.Axis(i);
                float l = Vector3.Dot(d, ax), di = box.h[i] - Math.Abs(l);
                var ni = l >= 0f ? ax : -ax;
                float key = Vector3.Dot(ni, up) > 0.7f ? di - StepBias : di;
                if (key < best) { best = key; depth = di; n = ni; }
            }
            return -(depth + s.r);
        }

        static float BoxBox(in PhysicsShape a, in PhysicsShape b, Vector3 up, out Vector3 n)
        {
            var d = a.c - b.c;
            float maxSep = float.NegativeInfinity, bestKey = float.NegativeInfinity, bestSep = 0f;
            Vector3 maxN = Vector3.up, bestN = Vector3.up;
            for (int k = 0; k < 15; k++)
            {
                Vector3 l;
                bool edge = k >= 6;
                if (k < 3) l = a.Axis(k);
                else if (k < 6) l = b.Axis(k - 3);
                else
                {
                    l = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                    float len = l.magnitude;
                    if (len < 1e-4f) continue;
                    l /= len;
                }
                float dl = Vector3.Dot(d, l);
                float sep = Math.Abs(dl) - a.Project(l) - b.Project(l);
                var nl = dl >= 0f ? l : -l;
                if (sep > maxSep) { maxSep = sep; maxN = nl; }
                float key = sep + (Vector3.Dot(nl, up) > 0.7f ? StepBias : 0f) - (edge ? 1e-4f : 0f);
                if (key > bestKey) { bestKey = key; bestSep = sep; bestN = nl; }
            }
            if (maxSep > 0f) { n = maxN; return maxSep; }
            n = bestN;
            return bestSep;
        }

        /// <summary>
        /// How far shape a can move along the unit direction before it touches b, within maxDistance;
        /// -1 if it never does, or if it overlaps b from the start (as Unity's casts ignore those).
        /// </summary>
        public static float Sweep(in PhysicsShape a, Vector3 dir, float maxDistance, in PhysicsShape b)
        {
            if (Separation(a, b) <= 0f) return -1f;
            float lo = 0f, hi = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float di = dir[i];
                if (Math.Abs(di) < 1e-12f)
                {
                    if (a.max[i] < b.min[i] || a.min[i] > b.max[i]) return -1f;
                    continue;
                }
                float t1 = (b.min[i] - a.max[i]) / di, t2 = (b.max[i] - a.min[i]) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                lo = Math.Max(lo, t1);
                hi = Math.Min(hi, t2);
                if (lo > hi) return -1f;
            }
            PhysicsShape sa = a, sb = b;
            float F(float t) => Separation(sa.Moved(dir * t), sb);
            if (F(lo) <= 0f) return lo;
            // The separation along a straight path is convex: find its lowest point, then the first touch.
            const float g = 0.618034f;
            float x0 = lo, x3 = hi, x1 = x3 - g * (x3 - x0), x2 = x0 + g * (x3 - x0), f1 = F(x1), f2 = F(x2);
            float tMin = hi, fMin = F(hi);
            if (f1 < fMin) { fMin = f1; tMin = x1; }
            if (f2 < fMin) { fMin = f2; tMin = x2; }
            for (int it = 0; it < 60 && fMin > 0f && x3 - x0 > 1e-5f; it++)
            {
                if (f1 < f2) { x3 = x2; x2 = x1; f2 = f1; x1 = x3 - g * (x3 - x0); f1 = F(x1); }
                else { x0 = x1; x1 = x2; f1 = f2; x2 = x0 + g * (x3 - x0); f2 = F(x2); }
                if (f1 < fMin) { fMin = f1; tMin = x1; }
                if (f2 < fMin) { fMin = f2; tMin = x2; }
            }
            if (fMin > 0f) return -1f;
            float a0 = lo, a1 = tMin;
            for (int it = 0; it < 40 && a1 - a0 > 1e-6f; it++)
            {
                float mid = (a0 + a1) * 0.5f;
                if (F(mid) > 0f) a0 = mid;
                else a1 = mid;
            }
            return a1;
        }
    }
}

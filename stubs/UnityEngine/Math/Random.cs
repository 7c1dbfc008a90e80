// Stand-in for Unity's Random (xorshift128 generator, seeded like Unity's InitState).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint x, y, z, w;

        static Random()
        {
            InitState((int)(DateTime.UtcNow.Ticks ^ Environment.TickCount64));
        }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253U + 1U;
            z = y * 1812433253U + 1U;
            w = z * 1812433253U + 1U;
        }

        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            return w = w ^ (w >> 19) ^ t ^ (t >> 8);
        }

        // Uniform in [0, 1], both ends included.
        public static float value => (Next() & 0x007FFFFFU) * (1.0f / 8388607.0f);

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + Next() % (long)((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive) return (int)(minInclusive - Next() % (long)((long)minInclusive - maxExclusive));
            return minInclusive;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float zz = Range(-1F, 1F);
                float a = Range(0F, 2F * Mathf.PI);
                float r = (float)Math.Sqrt(1.0 - zz * zz);
                return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), zz);
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0F, 2F * Mathf.PI);
                float r = (float)Math.Sqrt(value);
                return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a));
            }
        }
    }
}

// Stand-in for Unity's Random (xorshift128 generator, seeded like Unity's InitState).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable, JsonObject(MemberSerialization.Fields)]
        public struct State
        {
            // Public (Unity keeps them private) so that field-wise serializers of engine structs see them.
            public int s0;
            public int s1;
            public int s2;
            public int s3;

            internal State(uint a, uint b, uint c, uint d)
            {
                s0 = (int)a;
                s1 = (int)b;
                s2 = (int)c;
                s3 = (int)d;
            }

            internal uint X => (uint)s0;
            internal uint Y => (uint)s1;
            internal uint Z => (uint)s2;
            internal uint W => (uint)s3;
        }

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

        public static State state
        {
            get => new State(x, y, z, w);
            set
            {
                x = value.X;
                y = value.Y;
                z = value.Z;
                w = value.W;
            }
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

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0F, 2F * Mathf.PI);
                float r = (float)Math.Sqrt(value);
                return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a));
            }
        }

        public static Quaternion rotation => rotationUniform;

        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = value, u2 = value * 2.0 * Math.PI, u3 = value * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return Quaternion.Normalize(new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3))));
            }
        }

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) =>
            ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) =>
            ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color result = Color.HSVToRGB(h, s, v, true);
            result.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return result;
        }
    }
}

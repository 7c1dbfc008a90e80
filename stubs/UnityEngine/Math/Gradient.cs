// Stand-in for Unity's Gradient, GradientColorKey and GradientAlphaKey.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>
    /// This stub only stores keys: unlike Unity's Gradient it has no Evaluate, so no color can be
    /// read at a time, and it has no mode property.
    /// </summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public class Gradient : IEquatable<Gradient>
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0F), new GradientColorKey(Color.white, 1F) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1F, 0F), new GradientAlphaKey(1F, 1F) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])(m_ColorKeys ?? new GradientColorKey[0]).Clone();
            set => m_ColorKeys = Sorted(value, k => k.time);
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])(m_AlphaKeys ?? new GradientAlphaKey[0]).Clone();
            set => m_AlphaKeys = Sorted(value, k => k.time);
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            var list = new List<T>(keys ?? new T[0]);
            for (int i = 1; i < list.Count; i++)
            {
                T k = list[i];
                int j = i - 1;
                while (j >= 0 && time(list[j]) > time(k))
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = k;
            }
            return list.ToArray();
        }

        public override bool Equals(object o) => Equals(o as Gradient);

        public bool Equals(Gradient other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            GradientColorKey[] ca = colorKeys, cb = other.colorKeys;
            GradientAlphaKey[] aa = alphaKeys, ab = other.alphaKeys;
            if (ca.Length != cb.Length || aa.Length != ab.Length) return false;
            for (int i = 0; i < ca.Length; i++)
                if (!ca[i].color.Equals(cb[i].color) || ca[i].time != cb[i].time) return false;
            for (int i = 0; i < aa.Length; i++)
                if (aa[i].alpha != ab[i].alpha || aa[i].time != ab[i].time) return false;
            return true;
        }

        public override int GetHashCode() => (m_ColorKeys?.Length ?? 0) * 31 + (m_AlphaKeys?.Length ?? 0);
    }
}

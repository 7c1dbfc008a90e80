// Stand-in for Unity's Keyframe, WrapMode and AnimationCurve.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only Loop, PingPong and ClampForever exist in this stub, with Unity's values; Unity's
    /// WrapMode also has Default, Once and Clamp.
    /// </summary>
    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    /// <summary>
    /// This stub's Keyframe has no inWeight, outWeight or weightedMode, unlike Unity's, so curves
    /// here never use weighted tangents.
    /// </summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0F;
            outTangent = 0F;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// Keys and wrap modes can only come from the constructor or deserialization in this stub, and
    /// Linear is its only factory; Unity's AnimationCurve also exposes keys, preWrapMode,
    /// postWrapMode, AddKey, MoveKey, RemoveKey, Constant and EaseInOut.
    /// </summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];
        [SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            var list = new List<Keyframe>(keys ?? new Keyframe[0]);
            StableSort(list);
            m_Curve = list.ToArray();
        }

        Keyframe[] Curve => m_Curve ?? (m_Curve = new Keyframe[0]);

        public int length => Curve.Length;

        static void StableSort(List<Keyframe> list)
        {
            for (int i = 1; i < list.Count; i++)
            {
                Keyframe k = list[i];
                int j = i - 1;
                while (j >= 0 && list[j].time > k.time)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = k;
            }
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = Curve;
            if (k.Length == 0) return 0F;
            if (k.Length == 1) return k[0].value;
            float first = k[0].time, last = k[k.Length - 1].time, span = last - first;
            if (time < first) time = Wrap(m_PreInfinity, time, first, span);
            else if (time > last) time = Wrap(m_PostInfinity, time, first, span);
            if (time <= first) return k[0].value;
            if (time >= last) return k[k.Length - 1].value;
            int i = 1;
            while (i < k.Length - 1 && k[i].time < time) i++;
            return Hermite(k[i - 1], k[i], time);
        }

        static float Wrap(WrapMode mode, float time, float first, float span)
        {
            if (span <= 0F) return first;
            if (mode == WrapMode.Loop) return first + Mathf.Repeat(time - first, span);
            if (mode == WrapMode.PingPong) return first + Mathf.PingPong(time - first, span);
            return time;
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0F) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2F * t3 - 3F * t2 + 1F) * k0.value + (t3 - 2F * t2 + t) * m0 + (-2F * t3 + 3F * t2) * k1.value + (t3 - t2) * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0.0f));
        }

        public override bool Equals(object o) => Equals(o as AnimationCurve);

        public bool Equals(AnimationCurve other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            Keyframe[] a = Curve, b = other.Curve;
            if (a.Length != b.Length || m_PreInfinity != other.m_PreInfinity || m_PostInfinity != other.m_PostInfinity) return false;
            for (int i = 0; i < a.Length; i++)
                if (!a[i].Equals(b[i])) return false;
            return true;
        }

        public override int GetHashCode() => Curve.Length;
    }
}

// Stand-in for Unity's Keyframe, WrapMode and AnimationCurve.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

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
            this.keys = keys;
        }

        Keyframe[] Curve => m_Curve ?? (m_Curve = new Keyframe[0]);

        public Keyframe[] keys
        {
            get => (Keyframe[])Curve.Clone();
            set
            {
                var list = new List<Keyframe>(value ?? new Keyframe[0]);
                StableSort(list);
                m_Curve = list.ToArray();
            }
        }

        public int length => Curve.Length;

        public Keyframe this[int index] => Curve[index];

        public WrapMode preWrapMode
        {
            get => m_PreInfinity;
            set => m_PreInfinity = value;
        }

        public WrapMode postWrapMode
        {
            get => m_PostInfinity;
            set => m_PostInfinity = value;
        }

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

        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0) SmoothTangents(index, 0F);
            return index;
        }

        public int AddKey(Keyframe key)
        {
            Keyframe[] k = Curve;
            int index = 0;
            while (index < k.Length && k[index].time < key.time) index++;
            if (index < k.Length && k[index].time == key.time) return -1;
            var list = new List<Keyframe>(k);
            list.Insert(index, key);
            m_Curve = list.ToArray();
            return index;
        }

        public int MoveKey(int index, Keyframe key)
        {
            Keyframe[] k = Curve;
            if (index < 0 || index >= k.Length) throw new ArgumentException("Index out of bounds.");
            var list = new List<Keyframe>(k);
            list.RemoveAt(index);
            foreach (Keyframe other in list)
            {
                if (other.time == key.time)
                {
                    key.time = k[index].time;
                    break;
                }
            }
            int newIndex = 0;
            while (newIndex < list.Count && list[newIndex].time < key.time) newIndex++;
            list.Insert(newIndex, key);
            m_Curve = list.ToArray();
            return newIndex;
        }

        public void RemoveKey(int index)
        {
            Keyframe[] k = Curve;
            if (index < 0 || index >= k.Length) throw new ArgumentException("Index out of bounds.");
            var list = new List<Keyframe>(k);
            list.RemoveAt(index);
            m_Curve = list.ToArray();
        }

        // Sets the key's in and out tangents to the (weighted) average slope towards its neighbours.
        public void SmoothTangents(int index, float weight)
        {
            Keyframe[] k = Curve;
            if (index < 0 || index >= k.Length) throw new ArgumentException("Index out of bounds.");
            float slope = 0F;
            bool hasPrev = index > 0, hasNext = index < k.Length - 1;
            float sPrev = hasPrev ? SafeSlope(k[index - 1], k[index]) : 0F, sNext = hasNext ? SafeSlope(k[index], k[index + 1]) : 0F;
            if (hasPrev && hasNext) slope = (1F + weight) * 0.5F * sPrev + (1F - weight) * 0.5F * sNext;
            else if (hasPrev) slope = sPrev;
            else if (hasNext) slope = sNext;
            k[index].inTangent = slope;
            k[index].outTangent = slope;
        }

        static float SafeSlope(Keyframe a, Keyframe b)
        {
            float dx = b.time - a.time;
            return Math.Abs(dx) > 0.0001F ? (b.value - a.value) / dx : 0F;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0.0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, 0.0f), new Keyframe(timeEnd, valueEnd, 0.0f, 0.0f));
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

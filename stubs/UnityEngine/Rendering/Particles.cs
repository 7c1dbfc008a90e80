// Stand-in for UnityEngine.ParticleSystem and its modules: particles are only counted, by their lifetimes; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>
    /// The simulation is worked out lazily: each read advances it by the scaled time since the last
    /// one. A system that does not loop stops emitting after main.duration and stops once its last
    /// particle has died.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        enum State { Stopped, Playing }

        // Settings, kept by the modules.
        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        MinMaxCurve startLifetime = 5f, startSize = 1f;
        MinMaxGradient startColor = Color.white;
        int maxParticles = 1000;
        /// <summary>
        /// Unity sets this rate through the emission module, which this stub has no property for,
        /// so it stays at 10 particles a second.
        /// </summary>
        MinMaxCurve rateOverTime = 10f;
        float shapeRadius = 1f;

        // Simulation, never copied.
        [NonSerialized] State state;
        [NonSerialized] bool emitting;
        [NonSerialized] float clock, elapsed, lastSync, toEmit;
        [NonSerialized] List<float> deaths = new List<float>();

        List<float> Deaths => deaths ??= new List<float>();

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public bool isPlaying { get { Sync(); return state == State.Playing; } }

        void Sync()
        {
            float now = Time.time;
            float dt = now > lastSync ? now - lastSync : 0f;
            lastSync = now;
            if (dt <= 0f) return;
            float start = clock;
            clock += dt;
            if (state == State.Playing && emitting)
            {
                float span = loop ? dt : Mathf.Clamp(duration - elapsed, 0f, dt);
                float rate = Mathf.Max(0f, rateOverTime.Max);
                toEmit += rate * span;
                int n = (int)toEmit;
                toEmit -= n;
                for (int i = 1; i <= n; i++) Add(start + span * i / n);
                elapsed += dt;
                if (!loop && elapsed >= duration) { emitting = false; elapsed = duration; }
                else if (loop && duration > 0f) elapsed %= duration;
            }
            Deaths.RemoveAll(d => d <= clock);
            if (state == State.Playing && !emitting && Deaths.Count == 0) { state = State.Stopped; elapsed = 0f; }
        }

        void Add(float birth)
        {
            float death = birth + Mathf.Max(0f, startLifetime.Max);
            if (death > clock && Deaths.Count < maxParticles) Deaths.Add(death);
        }

        IEnumerable<ParticleSystem> Family(bool withChildren)
            => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Sync();
                if (ps.state == State.Playing) continue;
                if (ps.state == State.Stopped) { ps.elapsed = 0f; ps.toEmit = 0f; }
                ps.state = State.Playing;
                ps.emitting = true;
            }
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Sync();
                ps.state = State.Stopped;
                ps.emitting = false;
                ps.elapsed = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.Deaths.Clear();
            }
        }

        /// <summary>Emits count particles at once; a system that is not playing starts playing.</summary>
        public void Emit(int count)
        {
            Sync();
            if (state != State.Playing) Play(false);
            for (int i = 0; i < count; i++) Add(clock);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            /// <summary>
            /// Unity refuses a new duration while the system is playing; this stub takes it at any
            /// time.
            /// </summary>
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set { ps.Sync(); ps.loop = value; } }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            /// <summary>
            /// Only one constant is kept, and Max returns it, so the simulation uses lifetimes and
            /// rates as constants; Unity's MinMaxCurve also has curve modes and a second constant
            /// for random ranges.
            /// </summary>
            [SerializeField] float m_ConstantMax;

            public MinMaxCurve(float constant) : this() { m_ConstantMax = constant; }

            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }

            /// <summary>The largest value it can give.</summary>
            internal float Max => m_ConstantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] ParticleSystemGradientMode m_Mode;
            [SerializeField] Gradient m_GradientMax;
            [SerializeField] Color m_ColorMax;

            public MinMaxGradient(Color color) : this() { m_ColorMax = color; }

            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }
            public Gradient gradient { get => m_GradientMax; set => m_GradientMax = value; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}

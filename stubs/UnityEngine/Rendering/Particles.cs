// Stand-in for UnityEngine.ParticleSystem and its modules: particles are only counted, by their lifetimes; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }

    /// <summary>
    /// The simulation is worked out lazily: each read advances it by the scaled time since the last
    /// one. A system that does not loop stops emitting after main.duration and stops once its last
    /// particle has died.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        enum State { Stopped, Playing, Paused }

        // Settings, kept by the modules.
        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f;
        MinMaxGradient startColor = Color.white;
        float simulationSpeed = 1f;
        int maxParticles = 1000;
        bool emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f;
        bool shapeEnabled = true;
        ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
        float shapeRadius = 1f, shapeAngle = 25f;

        // Simulation, never copied.
        [NonSerialized] State state;
        [NonSerialized] bool emitting;
        [NonSerialized] float clock, elapsed, lastSync, toEmit;
        [NonSerialized] List<float> deaths = new List<float>();

        List<float> Deaths => deaths ??= new List<float>();

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public bool isPlaying { get { Sync(); return state == State.Playing; } }
        public bool isPaused { get { Sync(); return state == State.Paused; } }
        public bool isStopped { get { Sync(); return state == State.Stopped; } }
        public bool isEmitting { get { Sync(); return state == State.Playing && emitting; } }
        public int particleCount { get { Sync(); return Deaths.Count; } }
        public float time { get { Sync(); return elapsed; } set { Sync(); elapsed = value; } }

        void Sync()
        {
            float now = Time.time;
            float dt = now > lastSync ? (now - lastSync) * simulationSpeed : 0f;
            lastSync = now;
            if (state == State.Paused || dt <= 0f) return;
            float start = clock;
            clock += dt;
            if (state == State.Playing && emitting)
            {
                float span = loop ? dt : Mathf.Clamp(duration - elapsed, 0f, dt);
                float rate = emissionEnabled ? Mathf.Max(0f, rateOverTime.Max) : 0f;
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
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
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

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var ps in Family(withChildren)) { ps.Sync(); ps.state = State.Paused; }
        }

        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            foreach (var ps in Family(withChildren)) { ps.Sync(); ps.Deaths.Clear(); }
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

            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set { ps.Sync(); ps.loop = value; } }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set { ps.Sync(); ps.simulationSpeed = value; } }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.emissionEnabled; set { ps.Sync(); ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set { ps.Sync(); ps.rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.shapeEnabled; set => ps.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => ps.shapeType; set => ps.shapeType = value; }
            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
            public float angle { get => ps.shapeAngle; set => ps.shapeAngle = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] ParticleSystemCurveMode m_Mode;
            [SerializeField] float m_CurveMultiplier;
            [SerializeField] AnimationCurve m_CurveMin, m_CurveMax;
            [SerializeField] float m_ConstantMin, m_ConstantMax;

            public MinMaxCurve(float constant) : this() { m_ConstantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_CurveMultiplier = multiplier; m_CurveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this()
            { m_Mode = ParticleSystemCurveMode.TwoCurves; m_CurveMultiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }

            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float curveMultiplier { get => m_CurveMultiplier; set => m_CurveMultiplier = value; }
            public AnimationCurve curve { get => m_CurveMax; set => m_CurveMax = value; }
            public AnimationCurve curveMin { get => m_CurveMin; set => m_CurveMin = value; }
            public AnimationCurve curveMax { get => m_CurveMax; set => m_CurveMax = value; }

            /// <summary>The largest value it can give.</summary>
            internal float Max
            {
                get
                {
                    switch (m_Mode)
                    {
                        case ParticleSystemCurveMode.TwoConstants: return Mathf.Max(m_ConstantMin, m_ConstantMax);
                        case ParticleSystemCurveMode.Curve:
                        case ParticleSystemCurveMode.TwoCurves:
                            var keys = new[] { m_CurveMin, m_CurveMax }.Where(c => c != null).SelectMany(c => c.keys).Select(k => k.value).ToArray();
                            return keys.Length == 0 ? 0f : m_CurveMultiplier * keys.Max();
                        default: return m_ConstantMax;
                    }
                }
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] ParticleSystemGradientMode m_Mode;
            [SerializeField] Gradient m_GradientMin, m_GradientMax;
            [SerializeField] Color m_ColorMin, m_ColorMax;

            public MinMaxGradient(Color color) : this() { m_ColorMax = color; }
            public MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }
            public MinMaxGradient(Color min, Color max) : this() { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { m_Mode = ParticleSystemGradientMode.TwoGradients; m_GradientMin = min; m_GradientMax = max; }

            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            public Gradient gradient { get => m_GradientMax; set => m_GradientMax = value; }
            public Gradient gradientMin { get => m_GradientMin; set => m_GradientMin = value; }
            public Gradient gradientMax { get => m_GradientMax; set => m_GradientMax = value; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }
    }
}

// Stand-in for Unity's engine (UnityEngine): ParticleSystem keeps its settings and whether it plays; no particle is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this() { this.constant = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { curveMultiplier = multiplier; this.curve = curve; }
            public MinMaxCurve(float min, float max) : this() { constantMin = min; constantMax = max; constant = max; curveMultiplier = 1f; }
            internal float constant, constantMin, constantMax, curveMultiplier;
            internal AnimationCurve curve;
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) : this() { this.color = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { colorMin = min; colorMax = max; color = max; }
            public MinMaxGradient(Gradient gradient) : this() { this.gradient = gradient; }
            public Color color { get; set; }
            internal Color colorMin, colorMax;
            internal Gradient gradient;
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Burst
        {
            public Burst(float time, short count) : this(time, (MinMaxCurve)count, 1, 0.01f) { }
            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount), 1, 0.01f) { }
            public Burst(float time, MinMaxCurve count) : this(time, count, 1, 0.01f) { }
            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval) : this() { this.time = time; this.count = count; this.cycleCount = cycleCount; this.repeatInterval = repeatInterval; }
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public short minCount { get { return (short)count.constantMin; } set { var c = count; c.constantMin = value; count = c; } }
            public short maxCount { get { return (short)count.constantMax; } set { var c = count; c.constantMax = value; count = c; } }
            internal int cycleCount;
            internal float repeatInterval;
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rate { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return m_System.m_RateOverDistance; } set { m_System.m_RateOverDistance = value; } }
            public int burstCount { get { return m_System.m_Bursts.Count; } }
            public int GetBursts(Burst[] bursts)
            {
                int n = Math.Min(bursts.Length, m_System.m_Bursts.Count);
                m_System.m_Bursts.CopyTo(0, bursts, 0, n);
                return n;
            }
            public void SetBursts(Burst[] bursts) { SetBursts(bursts, bursts.Length); }
            public void SetBursts(Burst[] bursts, int size) { m_System.m_Bursts.Clear(); for (int i = 0; i < size; i++) m_System.m_Bursts.Add(bursts[i]); }
            public void SetBurst(int index, Burst burst) { m_System.m_Bursts[index] = burst; }
        }

        public struct SubEmittersModule
        {
            public ParticleSystem collision0 { get { return null; } }
        }

        internal float m_Duration = 5f, m_StartTime;
        internal bool m_Loop = true, m_EmissionEnabled = true, m_Playing;
        internal MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_RateOverTime = 10f, m_RateOverDistance;
        internal MinMaxGradient m_StartColor = Color.white;
        internal readonly List<Burst> m_Bursts = new List<Burst>();

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public SubEmittersModule subEmitters { get { return new SubEmittersModule(); } }
        public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }
        public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
        public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
        public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }
        public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
        public int particleCount { get { return 0; } }
        public bool isPlaying { get { return m_Playing && (m_Loop || Time.time - m_StartTime < m_Duration); } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) { if (!ps.m_Playing) ps.m_StartTime = Time.time; ps.m_Playing = true; }
        }
        public void Stop(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps.m_Playing = false; }
        /// <summary>
        /// Same as Stop here: a later Play clears nothing and restarts the duration count from the
        /// current time, whereas Unity resumes a paused system from where it stopped.
        /// </summary>
        public void Pause(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps.m_Playing = false; }
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { }
    }
}

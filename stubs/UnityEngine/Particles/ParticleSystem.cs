// Stand-in for Unity's UnityEngine.ParticleSystem (+ MainModule, EmissionModule, Particle, EmitParams,
// ParticleSystemStopBehavior): keeps its settings and a playing state timed with Time.time; no particle is
// simulated or drawn. Playing lasts duration + start lifetime for a non-looping system, until Stop for a looping
// one; after Stop (emitting only) it stays alive one start lifetime more. A system set to play on awake counts
// as playing from when it was made.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Looping = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] bool m_EmissionEnabled = true;

        enum State { Unstarted, Playing, Paused, Stopping, Stopped }

        State m_State = State.Unstarted;
        readonly float m_CreatedAt = Time.time;
        float m_PlayStart;
        float m_PausedTime;
        float m_StopTime;
        int m_ParticleCount;

        // ---- modules ------------------------------------------------------------------------------------

        public struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant) { this.constant = constant; constantMin = constant; constantMax = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            /// <summary>
            /// Read-only in this stub; in Unity, MainModule.duration can also be set, though only
            /// while the system is not playing.
            /// </summary>
            public float duration => m_System.m_Duration;
            public bool loop { get => m_System.m_Looping; set => m_System.m_Looping = value; }
            /// <summary>
            /// Setting keeps only value.constant, so constantMin and constantMax are dropped; in
            /// Unity, a MinMaxCurve can also hold two constants or curves, and the system uses
            /// them.
            /// </summary>
            public MinMaxCurve startLifetime { get => new MinMaxCurve(m_System.m_StartLifetime); set => m_System.m_StartLifetime = value.constant; }
            public float startLifetimeMultiplier { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
            public MinMaxGradient startColor { get => new MinMaxGradient(m_System.m_StartColor); set => m_System.m_StartColor = value.color; }
            public int maxParticles { get => m_System.m_MaxParticles; set => m_System.m_MaxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 rotation3D { get; set; }
            public Vector3 startSize3D { get; set; }
            public Color32 startColor { get; set; }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Color32 startColor { get; set; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // Old-style shortcuts of the main module.
        public float duration => m_Duration;
        public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }

        // ---- playing ------------------------------------------------------------------------------------

        State Current
        {
            get
            {
                if (m_State == State.Unstarted)
                {
                    if (!m_PlayOnAwake) return State.Stopped;
                    m_State = State.Playing;
                    m_PlayStart = m_CreatedAt;
                }
                if (m_State == State.Playing && !m_Looping && Time.time >= m_PlayStart + m_Duration + m_StartLifetime)
                    m_State = State.Stopped;
                if (m_State == State.Stopping && Time.time >= m_StopTime + m_StartLifetime)
                    m_State = State.Stopped;
                return m_State;
            }
        }

        public bool isPlaying => Current == State.Playing;
        public bool isPaused => Current == State.Paused;
        public bool isStopped => Current == State.Stopped;
        public bool IsAlive() => IsAlive(true);

        public bool IsAlive(bool withChildren)
        {
            var s = Current;
            if (s == State.Playing || s == State.Stopping || s == State.Paused) return true;
            if (withChildren)
                foreach (var c in Children())
                    if (c.IsAlive(false)) return true;
            return false;
        }

        public float time
        {
            get
            {
                var s = Current;
                if (s == State.Paused) return m_PausedTime;
                if (s != State.Playing) return 0f;
                var t = Time.time - m_PlayStart;
                return m_Looping ? Mathf.Repeat(t, Mathf.Max(m_Duration, 1e-4f)) : Mathf.Min(t, m_Duration);
            }
            set
            {
                if (Current == State.Paused) m_PausedTime = value;
                else m_PlayStart = Time.time - value;
            }
        }

        public int particleCount => Current == State.Stopped ? 0 : m_ParticleCount;

        IEnumerable<ParticleSystem> Children()
        {
            if (gameObject == null) yield break;
            foreach (var c in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(c, this)) yield return c;
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            var s = Current;
            if (s == State.Paused) m_PlayStart = Time.time - m_PausedTime;
            else if (s != State.Playing) m_PlayStart = Time.time;
            m_State = State.Playing;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            if (Current == State.Playing)
            {
                m_PausedTime = time;
                m_State = State.Paused;
            }
            if (withChildren) foreach (var c in Children()) c.Pause(false);
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            var s = Current;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || s == State.Paused)
            {
                m_State = State.Stopped;
                m_ParticleCount = 0;
            }
            else if (s == State.Playing)
            {
                m_State = State.Stopping;
                m_StopTime = Time.time;
            }
            if (withChildren) foreach (var c in Children()) c.Stop(false, stopBehavior);
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            m_ParticleCount = 0;
            if (Current == State.Stopping) m_State = State.Stopped;
            if (withChildren) foreach (var c in Children()) c.Clear(false);
        }

        public void Emit(int count)
        {
            // Particles here never expire. The count only grows, up to maxParticles, until Clear,
            // SetParticles or a clearing Stop; in Unity, each particle dies when its lifetime runs
            // out.
            m_ParticleCount = Mathf.Min(m_MaxParticles, m_ParticleCount + Mathf.Max(0, count));
        }

        /// <summary>
        /// emitParams is ignored here; in Unity, its position and start colour override those of
        /// the emitted particles.
        /// </summary>
        public void Emit(EmitParams emitParams, int count) => Emit(count);

        public void SetParticles(Particle[] particles, int size)
        {
            // Only the count is kept, and the particles' positions, sizes and colours are dropped;
            // Unity replaces the live particles with the given ones.
            m_ParticleCount = Mathf.Clamp(size, 0, particles == null ? 0 : particles.Length);
        }
    }

    // Stand-in for Unity's UnityEngine.ParticleSystemRenderer: a renderer of particles; all it holds is in Renderer.
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}

// Stand-in for Unity's ParticleSystem, old property API (engine not rebuilt): timing settings and play state, no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only two constants; Unity's version also has a mode and curves.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constant
            {
                get { return constantMax; }
                set
                {
                    constantMin = value;
                    constantMax = value;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A view of the system's emission settings, as in Unity: writes go to the system.
        public struct EmissionModule
        {
            readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem system)
            {
                m_system = system;
            }

            public bool enabled
            {
                get { return m_system.emissionEnabled; }
                set { m_system.emissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return new MinMaxCurve(m_system.emissionRate); }
                // Only the upper end is kept: a rate set to the range 2 to 8 reads back as 8 to 8,
                // where Unity keeps both ends.
                set { m_system.emissionRate = value.constantMax; }
            }
        }

        // Settings as a view declares them (seconds).
        public float duration = 5f;
        public bool loop = true;
        public float startDelay;
        public float startLifetime = 5f;
        public bool emissionEnabled = true;
        public float emissionRate = 10f;

        bool m_playing;
        bool m_paused;
        float m_started;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // Playing from Play until delay + duration + lifetime has passed (forever when looping).
        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_paused)
                {
                    return false;
                }
                // With no particles, the end comes from the settings rather than Unity's last live
                // particle: with loop off and other defaults, a system started at time 2 plays
                // until time 12.
                return loop || Time.time - m_started < startDelay + duration + startLifetime;
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!m_paused)
            {
                m_started = Time.time;
            }
            m_playing = true;
            m_paused = false;
            if (withChildren)
            {
                ForChildren(delegate(ParticleSystem p) { p.Play(false); });
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            m_playing = false;
            m_paused = false;
            if (withChildren)
            {
                ForChildren(delegate(ParticleSystem p) { p.Stop(false); });
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            if (m_playing)
            {
                m_paused = true;
            }
            if (withChildren)
            {
                ForChildren(delegate(ParticleSystem p) { p.Pause(false); });
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            if (withChildren)
            {
                ForChildren(delegate(ParticleSystem p) { p.Clear(false); });
            }
        }

        void ForChildren(Action<ParticleSystem> action)
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < all.Length; i++)
            {
                if (!ReferenceEquals(all[i], this))
                {
                    action(all[i]);
                }
            }
        }
    }
}

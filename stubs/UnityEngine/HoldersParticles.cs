// Stand-in for Unity's ParticleSystem (no simulation here): it keeps its play state and module values.
using System;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4,
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3,
    }

    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Paused;

        // Module values, reached through the module structs as in Unity.
        internal MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
        internal MinMaxCurve startSizeValue = new MinMaxCurve(1f);
        internal MinMaxCurve startSpeedValue = new MinMaxCurve(5f);
        internal MinMaxCurve startLifetimeValue = new MinMaxCurve(5f);
        internal float durationValue = 5f;
        internal bool loopValue = true;
        internal bool playOnAwakeValue = true;
        internal float simulationSpeedValue = 1f;
        internal int maxParticlesValue = 1000;
        internal bool emissionEnabledValue = true;
        internal MinMaxCurve rateOverTimeValue = new MinMaxCurve(10f);

        public bool isPlaying { get { return m_Playing; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public bool isEmitting { get { return m_Playing; } }
        public int particleCount { get { return 0; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_Paused = false;
            ForChildren(withChildren, ps => ps.Play(false));
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            m_Paused = false;
            ForChildren(withChildren, ps => ps.Stop(false));
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            if (m_Playing)
            {
                m_Playing = false;
                m_Paused = true;
            }
            ForChildren(withChildren, ps => ps.Pause(false));
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            ForChildren(withChildren, ps => ps.Clear(false));
        }

        public bool IsAlive() { return m_Playing || m_Paused; }

        public void Emit(int count)
        {
        }

        private void ForChildren(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren || transform == null)
            {
                return;
            }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (!ReferenceEquals(ps, this))
                {
                    action(ps);
                }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxGradient startColor
            {
                get { return m_System.startColorValue; }
                set { m_System.startColorValue = value; }
            }

            public MinMaxCurve startSize
            {
                get { return m_System.startSizeValue; }
                set { m_System.startSizeValue = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return m_System.startSpeedValue; }
                set { m_System.startSpeedValue = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_System.startLifetimeValue; }
                set { m_System.startLifetimeValue = value; }
            }

            public float duration
            {
                get { return m_System.durationValue; }
                set { m_System.durationValue = value; }
            }

            public bool loop
            {
                get { return m_System.loopValue; }
                set { m_System.loopValue = value; }
            }

            public bool playOnAwake
            {
                get { return m_System.playOnAwakeValue; }
                set { m_System.playOnAwakeValue = value; }
            }

            public float simulationSpeed
            {
                get { return m_System.simulationSpeedValue; }
                set { m_System.simulationSpeedValue = value; }
            }

            public int maxParticles
            {
                get { return m_System.maxParticlesValue; }
                set { m_System.maxParticlesValue = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.emissionEnabledValue; }
                set { m_System.emissionEnabledValue = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_System.rateOverTimeValue; }
                set { m_System.rateOverTimeValue = value; }
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;
            public Gradient gradientMin;
            public Gradient gradientMax;

            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                colorMin = Color.black;
                colorMax = color;
                gradientMin = null;
                gradientMax = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                mode = ParticleSystemGradientMode.Gradient;
                colorMin = Color.black;
                colorMax = Color.black;
                gradientMin = null;
                gradientMax = gradient;
            }

            public MinMaxGradient(Color min, Color max)
            {
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
                gradientMin = null;
                gradientMax = null;
            }

            public MinMaxGradient(Gradient min, Gradient max)
            {
                mode = ParticleSystemGradientMode.TwoGradients;
                colorMin = Color.black;
                colorMax = Color.black;
                gradientMin = min;
                gradientMax = max;
            }

            public Color color
            {
                get { return colorMax; }
                set { colorMax = value; }
            }

            public Gradient gradient
            {
                get { return gradientMax; }
                set { gradientMax = value; }
            }

            // The colour a particle would get at time t (0..1 of its system), lerp choosing between min and max.
            public Color Evaluate(float time, float lerpFactor = 0f)
            {
                switch (mode)
                {
                    case ParticleSystemGradientMode.Color:
                        return colorMax;
                    case ParticleSystemGradientMode.TwoColors:
                        return Color.Lerp(colorMin, colorMax, lerpFactor);
                    case ParticleSystemGradientMode.TwoGradients:
                        return Color.Lerp(
                            gradientMin == null ? Color.white : gradientMin.Evaluate(time),
                            gradientMax == null ? Color.white : gradientMax.Evaluate(time), lerpFactor);
                    case ParticleSystemGradientMode.RandomColor:
                        return gradientMax == null ? Color.white : gradientMax.Evaluate(lerpFactor);
                    default:
                        return gradientMax == null ? Color.white : gradientMax.Evaluate(time);
                }
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public float curveMultiplier;
            public AnimationCurve curveMin;
            public AnimationCurve curveMax;

            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = 0f;
                constantMax = constant;
                curveMultiplier = 0f;
                curveMin = null;
                curveMax = null;
            }

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
                curveMultiplier = 0f;
                curveMin = null;
                curveMax = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                mode = ParticleSystemCurveMode.Curve;
                constantMin = 0f;
                constantMax = 0f;
                curveMultiplier = multiplier;
                curveMin = null;
                curveMax = curve;
            }

            public float constant
            {
                get { return constantMax; }
                set { constantMax = value; }
            }

            public AnimationCurve curve
            {
                get { return curveMax; }
                set { curveMax = value; }
            }

            public float Evaluate(float time, float lerpFactor = 0f)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        return constantMax;
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.TwoCurves:
                        return Mathf.Lerp(
                            curveMin == null ? 0f : curveMin.Evaluate(time),
                            curveMax == null ? 0f : curveMax.Evaluate(time), lerpFactor) * curveMultiplier;
                    default:
                        return (curveMax == null ? 0f : curveMax.Evaluate(time)) * curveMultiplier;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}

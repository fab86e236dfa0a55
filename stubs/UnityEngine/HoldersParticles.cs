// Stand-in for Unity's ParticleSystem (no simulation here): it keeps its play state and module values.
using System;

namespace UnityEngine;

/// <summary>
/// Unity's enum also has TwoColors and TwoGradients, absent here.
/// </summary>
public enum ParticleSystemGradientMode
{
    Color = 0,
    Gradient = 1,
    RandomColor = 4,
}

public sealed class ParticleSystem : Component
{
    /// <summary>
    /// Unity reads these states through isPlaying and isPaused, which this stub does not have.
    /// </summary>
    private bool m_Playing;
    private bool m_Paused;

    // Module values, reached through the module structs as in Unity.
    internal MinMaxGradient startColorValue = new MinMaxGradient(Color.white);

    public MainModule main { get { return new MainModule(this); } }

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

    /// <summary>
    /// Unity's MainModule has many more settings, such as startSize and loop; only startColor is
    /// here.
    /// </summary>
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

        public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
    }
}

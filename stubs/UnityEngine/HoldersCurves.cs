// Stand-in for Unity's Gradient and AnimationCurve (no engine here): plain data that evaluates between keys.
using System;

namespace UnityEngine;

/// <summary>
/// Only Blend exists here; Unity's GradientMode also has Fixed.
/// </summary>
public enum GradientMode
{
    Blend = 0,
}

[Serializable]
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

[Serializable]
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
/// This stub's Gradient has no Evaluate or SetKeys, which Unity's has; it only stores and sorts its
/// keys.
/// </summary>
[Serializable]
public class Gradient
{
    // Keys are kept sorted by time, as Unity keeps them.
    private GradientColorKey[] m_ColorKeys =
    {
        new GradientColorKey(Color.white, 0f),
        new GradientColorKey(Color.white, 1f)
    };

    private GradientAlphaKey[] m_AlphaKeys =
    {
        new GradientAlphaKey(1f, 0f),
        new GradientAlphaKey(1f, 1f)
    };

    public GradientMode mode = GradientMode.Blend;

    public GradientColorKey[] colorKeys
    {
        get { return (GradientColorKey[])m_ColorKeys.Clone(); }
        set
        {
            var keys = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone();
            Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
            m_ColorKeys = keys;
        }
    }

    public GradientAlphaKey[] alphaKeys
    {
        get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
        set
        {
            var keys = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone();
            Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
            m_AlphaKeys = keys;
        }
    }
}

[Serializable]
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
        inTangent = 0f;
        outTangent = 0f;
    }

    public Keyframe(float time, float value, float inTangent, float outTangent)
    {
        this.time = time;
        this.value = value;
        this.inTangent = inTangent;
        this.outTangent = outTangent;
    }
}

// Evaluates as Unity does for non-weighted keys: a cubic Hermite between neighbouring keys using
// their out/in tangents, clamped to the first and last key outside the key range.
[Serializable]
public class AnimationCurve
{
    private Keyframe[] m_Keys;

    public AnimationCurve(params Keyframe[] keys)
    {
        this.keys = keys;
    }

    public AnimationCurve()
    {
        m_Keys = new Keyframe[0];
    }

    public Keyframe[] keys
    {
        get { return (Keyframe[])m_Keys.Clone(); }
        set
        {
            var k = (Keyframe[])(value ?? new Keyframe[0]).Clone();
            Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
            m_Keys = k;
        }
    }

    /// <summary>
    /// With no preWrapMode or postWrapMode here, times outside the keys always clamp, which matches
    /// Unity only under its default clamping wrap modes.
    /// </summary>
    public float Evaluate(float time)
    {
        var k = m_Keys;
        if (k.Length == 0)
        {
            return 0f;
        }
        if (k.Length == 1 || time <= k[0].time)
        {
            return k[0].value;
        }
        if (time >= k[k.Length - 1].time)
        {
            return k[k.Length - 1].value;
        }
        int i = 1;
        while (i < k.Length - 1 && time > k[i].time)
        {
            i++;
        }
        Keyframe a = k[i - 1];
        Keyframe b = k[i];
        float dt = b.time - a.time;
        if (dt <= 0f)
        {
            return b.value;
        }
        if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
        {
            // Constant (stepped) tangent: hold the left key's value.
            return a.value;
        }
        float t = (time - a.time) / dt;
        float t2 = t * t;
        float t3 = t2 * t;
        float h00 = 2f * t3 - 3f * t2 + 1f;
        float h10 = t3 - 2f * t2 + t;
        float h01 = -2f * t3 + 3f * t2;
        float h11 = t3 - t2;
        return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
    }
}

// Unity's math types, written here for the stand-in: Random (one System.Random; InitState makes it repeatable).
using System;

namespace UnityEngine;

public static class Random
{
    private static System.Random rng = new System.Random();

    static Random()
    {
        // Engine.Reset forgets the seed: the next numbers come from a fresh, unseeded generator.
        Engine.OnReset += () => rng = new System.Random();
    }

    public static void InitState(int seed)
    {
        rng = new System.Random(seed);
    }

    // A float in [0, 1], both ends included, as Unity's Random.value.
    public static float value
    {
        get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
    }

    // Float range: max is inclusive.
    public static float Range(float minInclusive, float maxInclusive)
    {
        return minInclusive + (maxInclusive - minInclusive) * value;
    }

    // Int range: max is exclusive; equal ends give min; reversed ends give a value in (max, min].
    public static int Range(int minInclusive, int maxExclusive)
    {
        if (minInclusive < maxExclusive)
        {
            return rng.Next(minInclusive, maxExclusive);
        }
        if (minInclusive == maxExclusive)
        {
            return minInclusive;
        }
        return minInclusive - rng.Next(0, minInclusive - maxExclusive);
    }

    public static Vector3 insideUnitSphere
    {
        get
        {
            while (true)
            {
                var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                if (v.sqrMagnitude <= 1f)
                {
                    return v;
                }
            }
        }
    }
}

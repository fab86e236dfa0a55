// Stand-in for Unity's Animator and Physics settings (no animation or physics step here): stored values only.
using System.Collections.Generic;

namespace UnityEngine;

public class Animator : Behaviour
{
    private Dictionary<string, bool> bools = new Dictionary<string, bool>();

    public void SetBool(string name, bool value) { bools[name] = value; }
}

public static class Physics
{
    private static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

    static Physics()
    {
        Engine.OnReset += () => gravity = DefaultGravity;
    }

    public static Vector3 gravity { get; set; } = DefaultGravity;
}

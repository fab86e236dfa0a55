// Stand-in for Unity's trigger physics (no engine here): Collider, SphereCollider, BoxCollider, Rigidbody and per-frame OnTriggerEnter/OnTriggerExit.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled { get; set; } = true;
    public bool isTrigger { get; set; }

    public Rigidbody attachedRigidbody
    {
        get
        {
            for (var t = transform; t != null; t = t.parentRef)
            {
                var rb = t.gameObjectRef.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    return rb;
                }
            }
            return null;
        }
    }
}

public class SphereCollider : Collider
{
    public Vector3 center { get; set; } = Vector3.zero;
    public float radius { get; set; } = 0.5f;
}

public class BoxCollider : Collider
{
    public Vector3 center { get; set; } = Vector3.zero;
    public Vector3 size { get; set; } = Vector3.one;
}

// Marks a moving object for triggers; its values are plain data (no simulation here).
public class Rigidbody : Component
{
    public bool isKinematic { get; set; }
    public bool useGravity { get; set; } = true;
}

internal static class Triggers
{
    sealed class Shape
    {
        public Collider col;
        public Rigidbody rb;
        public bool sphere;
        public Vector3 center;
        public float radius;
        public Vector3[] axes;
        public Vector3 half;
    }

    static readonly List<Collider> colliders = new List<Collider>();
    static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

    internal static void Register(Collider c)
    {
        colliders.Add(c);
    }

    internal static void Clear()
    {
        colliders.Clear();
        overlapping.Clear();
    }

    static Shape MakeShape(Collider c, Rigidbody rb)
    {
        var t = c.transform;
        var s = new Shape { col = c, rb = rb };
        var ls = t.lossyScale;
        var abs = new Vector3(Math.Abs(ls.x), Math.Abs(ls.y), Math.Abs(ls.z));
        if (c is SphereCollider sc)
        {
            s.sphere = true;
            s.center = t.TransformPoint(sc.center);
            s.radius = Math.Abs(sc.radius) * Math.Max(abs.x, Math.Max(abs.y, abs.z));
            return s;
        }
        if (c is BoxCollider bc)
        {
            var r = t.rotation;
            s.center = t.TransformPoint(bc.center);
            s.axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            var sz = bc.size;
            s.half = new Vector3(Math.Abs(sz.x) * abs.x * 0.5f, Math.Abs(sz.y) * abs.y * 0.5f, Math.Abs(sz.z) * abs.z * 0.5f);
            return s;
        }
        // Colliders other than SphereCollider and BoxCollider get no shape, so they never take
        // part in triggers in this stub, unlike Unity, where every collider type can overlap.
        return null;
    }

    static float Dot(Vector3 a, Vector3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    static float Comp(Vector3 v, int i)
    {
        return i == 0 ? v.x : (i == 1 ? v.y : v.z);
    }

    static bool SphereBox(Shape s, Shape b)
    {
        var d = s.center - b.center;
        float dist2 = 0f;
        for (int i = 0; i < 3; i++)
        {
            float p = Dot(d, b.axes[i]);
            float h = Comp(b.half, i);
            float clamped = Math.Max(-h, Math.Min(h, p));
            // distance along this axis from the box's surface
            float e = p - clamped;
            dist2 += e * e;
        }
        return dist2 <= s.radius * s.radius;
    }

    // Separating-axis test of two oriented boxes.
    static bool BoxBox(Shape a, Shape b)
    {
        var R = new float[3, 3];
        var AbsR = new float[3, 3];
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                R[i, j] = Dot(a.axes[i], b.axes[j]);
                AbsR[i, j] = Math.Abs(R[i, j]) + 1e-6f;
            }
        }
        var d = b.center - a.center;
        var t = new[] { Dot(d, a.axes[0]), Dot(d, a.axes[1]), Dot(d, a.axes[2]) };
        var ea = new[] { a.half.x, a.half.y, a.half.z };
        var eb = new[] { b.half.x, b.half.y, b.half.z };
        float ra, rb;
        for (int i = 0; i < 3; i++)
        {
            ra = ea[i];
            rb = eb[0] * AbsR[i, 0] + eb[1] * AbsR[i, 1] + eb[2] * AbsR[i, 2];
            if (Math.Abs(t[i]) > ra + rb)
            {
                return false;
            }
        }
        for (int j = 0; j < 3; j++)
        {
            ra = ea[0] * AbsR[0, j] + ea[1] * AbsR[1, j] + ea[2] * AbsR[2, j];
            rb = eb[j];
            if (Math.Abs(t[0] * R[0, j] + t[1] * R[1, j] + t[2] * R[2, j]) > ra + rb)
            {
                return false;
            }
        }
        for (int i = 0; i < 3; i++)
        {
            int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
            for (int j = 0; j < 3; j++)
            {
                int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
                ra = ea[i1] * AbsR[i2, j] + ea[i2] * AbsR[i1, j];
                rb = eb[j1] * AbsR[i, j2] + eb[j2] * AbsR[i, j1];
                if (Math.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) > ra + rb)
                {
                    return false;
                }
            }
        }
        return true;
    }

    static bool Overlap(Shape a, Shape b)
    {
        if (a.sphere && b.sphere)
        {
            var d = a.center - b.center;
            float r = a.radius + b.radius;
            return Dot(d, d) <= r * r;
        }
        if (a.sphere)
        {
            return SphereBox(a, b);
        }
        if (b.sphere)
        {
            return SphereBox(b, a);
        }
        return BoxBox(a, b);
    }

    static bool Usable(Collider c)
    {
        return !c.isDestroyed && c.enabled && c.gameObjectRef.activeInHierarchy;
    }

    // Once a frame: starts and ends of overlap between pairs where at least one side has a Rigidbody (and not the
    // same one). isTrigger is kept as data but not required: the game only uses trigger messages, so every
    // overlap counts as a trigger contact. Messages go to the two colliders' own objects.
    internal static void Step()
    {
        colliders.RemoveAll(c => c.isDestroyed);
        var shapes = new List<Shape>();
        foreach (var c in colliders)
        {
            if (Usable(c))
            {
                var s = MakeShape(c, c.attachedRigidbody);
                if (s != null)
                {
                    shapes.Add(s);
                }
            }
        }
        var now = new HashSet<(Collider, Collider)>();
        var began = new List<(Collider, Collider)>();
        for (int i = 0; i < shapes.Count; i++)
        {
            var a = shapes[i];
            if (a.rb == null)
            {
                continue;
            }
            for (int j = 0; j < shapes.Count; j++)
            {
                var b = shapes[j];
                if (i == j || ReferenceEquals(a.rb, b.rb) || (b.rb != null && j < i))
                {
                    continue;
                }
                if (!Overlap(a, b))
                {
                    continue;
                }
                var key = Key(a.col, b.col);
                now.Add(key);
                if (!overlapping.Contains(key))
                {
                    began.Add(key);
                }
            }
        }
        var ended = new List<(Collider, Collider)>();
        foreach (var key in overlapping)
        {
            if (!now.Contains(key))
            {
                ended.Add(key);
            }
        }
        overlapping = now;
        // Only enter and exit messages are sent; Unity also sends OnTriggerStay on each physics
        // step while a pair keeps overlapping, and this stub never sends it.
        foreach (var (a, b) in began)
        {
            Send(a, b, "OnTriggerEnter");
        }
        foreach (var (a, b) in ended)
        {
            Send(a, b, "OnTriggerExit");
        }
    }

    static (Collider, Collider) Key(Collider a, Collider b)
    {
        return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
    }

    static void Send(Collider a, Collider b, string message)
    {
        if (Usable(a) && Usable(b))
        {
            Messages.Send(a.gameObjectRef, message, b);
        }
        if (Usable(a) && Usable(b))
        {
            Messages.Send(b.gameObjectRef, message, a);
        }
    }
}

// Stand-in for Unity's script lifecycle (no engine here): Awake/OnEnable/OnDisable propagation and messages found by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Lifecycle
{
    // The behaviour's object is (now) active and the behaviour may be enabled: Awake once, then OnEnable.
    internal static void Activate(MonoBehaviour mb)
    {
        if (mb.isDestroyed || !mb.gameObjectRef.activeInHierarchy)
        {
            return;
        }
        if (!mb.awoken)
        {
            mb.awoken = true;
            Messages.Call(mb, "Awake");
            if (mb.isDestroyed || !mb.gameObjectRef.activeInHierarchy)
            {
                return;
            }
        }
        if (mb.enabled && !mb.live)
        {
            mb.live = true;
            Messages.Call(mb, "OnEnable");
        }
    }

    // OnDisable if it was enabled; coroutines stop when its object goes inactive.
    internal static void Deactivate(MonoBehaviour mb, bool objectInactive)
    {
        if (mb.live)
        {
            mb.live = false;
            Messages.Call(mb, "OnDisable");
        }
        if (objectInactive)
        {
            Coroutines.Stop(mb, c => true);
        }
    }

    // go's activeInHierarchy changed to `active`: run the messages on it and on its children that follow it.
    internal static void PropagateActive(GameObject go, bool active)
    {
        foreach (var c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb && !mb.isDestroyed)
            {
                if (active && go.activeInHierarchy)
                {
                    Activate(mb);
                }
                else if (!active && !go.activeInHierarchy)
                {
                    Deactivate(mb, true);
                }
            }
        }
        foreach (var child in go.transformRef.ChildrenSnapshot())
        {
            if (child.gameObjectRef.activeSelfFlag && !child.isDestroyed)
            {
                PropagateActive(child.gameObjectRef, active);
            }
        }
    }
}

internal static class Messages
{
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

    // Methods with that name and at most one parameter, most derived first, private ones of base classes too.
    internal static MethodInfo[] Candidates(Type type, string name)
    {
        if (cache.TryGetValue((type, name), out var found))
        {
            return found;
        }
        var list = new List<MethodInfo>();
        for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
        {
            foreach (var m in t.GetMethods(Declared))
            {
                if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                {
                    list.Add(m);
                }
            }
        }
        found = list.ToArray();
        cache[(type, name)] = found;
        return found;
    }

    static object Invoke(object target, MethodInfo m, object[] args)
    {
        try
        {
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }

    // A lifecycle message with no argument (Awake, Start, Update, ...). Start may be a coroutine.
    internal static void Call(MonoBehaviour mb, string name)
    {
        foreach (var m in Candidates(mb.GetType(), name))
        {
            if (m.GetParameters().Length == 0)
            {
                var r = Invoke(mb, m, null);
                if (r is IEnumerator e && !mb.isDestroyed)
                {
                    Coroutines.Start(mb, e, name);
                }
                return;
            }
        }
    }

    // For non-behaviour objects (ScriptableObject): call a no-argument method if it has one.
    internal static void CallPlain(object target, string name)
    {
        for (var t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
        {
            var m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
            if (m != null)
            {
                Invoke(target, m, null);
                return;
            }
        }
    }

    static bool TryArgs(MethodInfo m, object arg, out object[] args)
    {
        var ps = m.GetParameters();
        args = null;
        if (ps.Length == 0)
        {
            return true;
        }
        var pt = ps[0].ParameterType;
        if (arg == null)
        {
            if (pt.IsValueType)
            {
                return false;
            }
            args = new object[] { null };
            return true;
        }
        if (pt.IsInstanceOfType(arg))
        {
            args = new[] { arg };
            return true;
        }
        if (arg is IConvertible && (pt.IsPrimitive || pt == typeof(string)))
        {
            try
            {
                args = new[] { Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture) };
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        return false;
    }

    // SendMessage to one behaviour: a method of that name taking the argument, else one taking none.
    internal static bool SendTo(MonoBehaviour mb, string name, object arg)
    {
        var cands = Candidates(mb.GetType(), name);
        if (cands.Length == 0)
        {
            return false;
        }
        MethodInfo best = null;
        object[] bestArgs = null;
        foreach (var m in cands)
        {
            if (m.GetParameters().Length == 1 && TryArgs(m, arg, out var a))
            {
                best = m;
                bestArgs = a;
                break;
            }
        }
        if (best == null)
        {
            foreach (var m in cands)
            {
                if (m.GetParameters().Length == 0)
                {
                    best = m;
                    break;
                }
            }
        }
        if (best == null)
        {
            return false;
        }
        Invoke(mb, best, bestArgs);
        return true;
    }

    // SendMessage to every behaviour on the object (disabled ones too, as Unity does).
    internal static bool Send(GameObject go, string name, object arg)
    {
        bool any = false;
        foreach (var c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb && !mb.isDestroyed)
            {
                any |= SendTo(mb, name, arg);
            }
        }
        return any;
    }
}

// Stand-in for Unity's Instantiate (no engine here): clones a hierarchy, copies component fields and points references inside it at the clones.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

internal static class Cloner
{
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // The engine's own bookkeeping lives in these classes; their fields are not copied.
    static readonly HashSet<Type> bookkeeping = new HashSet<Type>
    {
        typeof(Object), typeof(Component), typeof(Transform), typeof(MonoBehaviour), typeof(GameObject),
    };

    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
    static readonly Dictionary<Type, bool> structHasRefs = new Dictionary<Type, bool>();

    internal static Object Clone(Object original, Transform parent)
    {
        if (original == null)
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        GameObject rootGo = original as GameObject;
        if (rootGo == null && original is Component comp)
        {
            rootGo = comp.gameObject;
        }
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var pairs = new List<(Component, Component)>();
        var cloneRoot = CreateTree(rootGo, map, pairs);
        cloneRoot.name = rootGo.name + "(Clone)";
        foreach (var (src, dst) in pairs)
        {
            CopyFields(src, dst, map);
        }

        var t = cloneRoot.transformRef;
        if (parent != null)
        {
            t.parentRef = parent;
            parent.children.Add(t);
        }

        if (cloneRoot.activeInHierarchy)
        {
            Lifecycle.PropagateActive(cloneRoot, true);
        }
        return (Object)map[original];
    }

    static GameObject CreateTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
    {
        var st = src.transformRef;
        var dst = new GameObject(src.name, st is RectTransform, src.activeSelfFlag);
        dst.tag = src.tag;
        dst.layer = src.layer;
        dst.hideFlags = src.hideFlags;
        map[src] = dst;
        var dt = dst.transformRef;
        dt.CopyLocalFrom(st);
        map[st] = dt;
        pairs.Add((st, dt));
        foreach (var c in src.components.ToArray())
        {
            if (c is Transform || c.isDestroyed)
            {
                continue;
            }
            var cc = (Component)Activator.CreateInstance(c.GetType(), true);
            dst.AttachComponent(cc);
            map[c] = cc;
            pairs.Add((c, cc));
        }
        foreach (var child in st.children.ToArray())
        {
            if (child.isDestroyed)
            {
                continue;
            }
            var cg = CreateTree(child.gameObjectRef, map, pairs);
            cg.transformRef.parentRef = dt;
            dt.children.Add(cg.transformRef);
        }
        return dst;
    }

    static FieldInfo[] Fields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var fs))
        {
            return fs;
        }
        var list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            if (bookkeeping.Contains(t))
            {
                continue;
            }
            foreach (var f in t.GetFields(Declared))
            {
                // Every instance field not marked [NonSerialized] is copied here, including
                // private fields without [SerializeField] and readonly fields. Unity's Instantiate
                // copies only the fields it serializes, so in Unity's clone such fields are not
                // copied from the original.
                if (!f.IsNotSerialized && !f.IsLiteral)
                {
                    list.Add(f);
                }
            }
        }
        fs = list.ToArray();
        fieldCache[type] = fs;
        return fs;
    }

    static void CopyFields(object src, object dst, Dictionary<object, object> map)
    {
        foreach (var f in Fields(src.GetType()))
        {
            if (TryRemap(f.GetValue(src), map, out var v))
            {
                f.SetValue(dst, v);
            }
        }
    }

    // The clone's value for a field; false means: keep what the clone's own constructor set (Unity does not copy such values).
    static bool TryRemap(object v, Dictionary<object, object> map, out object result)
    {
        result = v;
        if (v == null)
        {
            return true;
        }
        if (v is Object o)
        {
            if (map.TryGetValue(o, out var c))
            {
                result = c;
            }
            return true;
        }
        var type = v.GetType();
        if (v is string || type.IsPrimitive || type.IsEnum)
        {
            return true;
        }
        if (type.IsValueType)
        {
            if (!StructHasRefs(type))
            {
                return true;
            }
            object boxed = v;
            foreach (var f in Fields(type))
            {
                if (TryRemap(f.GetValue(boxed), map, out var fv))
                {
                    f.SetValue(boxed, fv);
                }
            }
            result = boxed;
            return true;
        }
        if (map.TryGetValue(v, out var known))
        {
            result = known;
            return true;
        }
        // Delegates are copied here, and any part whose target is inside the cloned hierarchy is
        // rebound to that target's clone. Unity does not serialize plain delegates, so its
        // Instantiate does not copy them.
        if (v is Delegate d)
        {
            result = RemapDelegate(d, map);
            return true;
        }
        if (v is Array a)
        {
            var na = (Array)a.Clone();
            map[v] = na;
            if (!type.GetElementType().IsPrimitive)
            {
                for (int i = 0; i < na.Length; i++)
                {
                    if (TryRemap(a.GetValue(i), map, out var ev))
                    {
                        na.SetValue(ev, i);
                    }
                }
            }
            result = na;
            return true;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var src = (IList)v;
            var nl = (IList)Activator.CreateInstance(type, src.Count);
            map[v] = nl;
            foreach (var e in src)
            {
                nl.Add(TryRemap(e, map, out var ev) ? ev : e);
            }
            result = nl;
            return true;
        }
        if (type.IsSerializable && !IsSystemType(type))
        {
            object clone;
            try
            {
                clone = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                clone = RuntimeHelpers.GetUninitializedObject(type);
            }
            // Recording the copy before its fields are filled lets fields that share one object go
            // on sharing one copy, and stops a cycle from recursing forever. Unity's default
            // serializer (without [SerializeReference]) gives each such field its own separate
            // copy instead.
            map[v] = clone;
            CopyFields(v, clone, map);
            result = clone;
            return true;
        }
        return false;
    }

    static bool IsSystemType(Type type)
    {
        var ns = type.Namespace ?? "";
        return ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal) || type.Assembly == typeof(object).Assembly;
    }

    static bool StructHasRefs(Type type)
    {
        if (structHasRefs.TryGetValue(type, out var has))
        {
            return has;
        }
        structHasRefs[type] = false;
        has = false;
        foreach (var f in Fields(type))
        {
            var ft = f.FieldType;
            if (!ft.IsValueType || (!ft.IsPrimitive && !ft.IsEnum && StructHasRefs(ft)))
            {
                if (ft != typeof(string))
                {
                    has = true;
                }
            }
        }
        structHasRefs[type] = has;
        return has;
    }

    static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
    {
        Delegate result = null;
        foreach (var part in d.GetInvocationList())
        {
            var p = part;
            if (part.Target != null && map.TryGetValue(part.Target, out var nt))
            {
                p = Delegate.CreateDelegate(part.GetType(), nt, part.Method);
            }
            result = Delegate.Combine(result, p);
        }
        return result;
    }
}

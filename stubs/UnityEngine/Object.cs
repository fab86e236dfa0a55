// Stand-in for Unity's Object (no engine here): names, ids, Unity's null (destroyed == null), Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    static int nextInstanceId;

    /// <summary>
    /// Ids here count up from 1 in creation order, so objects made at runtime get positive ids,
    /// while Unity gives such objects negative ones.
    /// </summary>
    readonly int instanceId = ++nextInstanceId;
    internal bool isDestroyed;
    string objectName = "";

    public HideFlags hideFlags { get; set; }

    public virtual string name
    {
        get { return objectName; }
        set { objectName = value ?? ""; }
    }

    public int GetInstanceID()
    {
        return instanceId;
    }

    public override string ToString()
    {
        return isDestroyed ? "null" : name + " (" + GetType().FullName + ")";
    }

    public override bool Equals(object other)
    {
        if (other == null)
        {
            return isDestroyed;
        }
        return ReferenceEquals(this, other);
    }

    public override int GetHashCode()
    {
        return instanceId;
    }

    static bool IsNull(Object o)
    {
        return ReferenceEquals(o, null) || o.isDestroyed;
    }

    public static bool operator ==(Object a, Object b)
    {
        bool an = IsNull(a);
        bool bn = IsNull(b);
        if (an || bn)
        {
            return an && bn;
        }
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public static implicit operator bool(Object o)
    {
        return !IsNull(o);
    }

    public static T Instantiate<T>(T original) where T : Object
    {
        return (T)Cloner.Clone(original, null);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return (T)Cloner.Clone(original, parent);
    }

    public static void Destroy(Object obj)
    {
        Destroy(obj, 0f);
    }

    public static void Destroy(Object obj, float t)
    {
        if (IsNull(obj))
        {
            return;
        }
        Engine.ScheduleDestroy(obj, t);
    }

    // Called by Engine when the object is really destroyed; GameObject and Component override it.
    internal virtual void DestroyInternal()
    {
        isDestroyed = true;
    }

    public static void DontDestroyOnLoad(Object target)
    {
        if (IsNull(target))
        {
            return;
        }
        GameObject go = target as GameObject;
        if (ReferenceEquals(go, null) && target is Component c)
        {
            go = c.gameObject;
        }
        if (!ReferenceEquals(go, null))
        {
            go.dontDestroyOnLoad = true;
        }
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        return (T)FindObjectOfType(typeof(T), false);
    }

    public static Object FindObjectOfType(Type type, bool includeInactive)
    {
        foreach (var o in Engine.FindAll(type, includeInactive))
        {
            return o;
        }
        return null;
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        return FindObjectsOfType<T>(false);
    }

    public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
    {
        var list = new List<T>();
        foreach (var o in Engine.FindAll(typeof(T), includeInactive))
        {
            list.Add((T)o);
        }
        return list.ToArray();
    }
}

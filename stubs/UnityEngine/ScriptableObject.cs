// Stand-in for Unity's ScriptableObject (no engine here): a data object made with CreateInstance, which calls its Awake and OnEnable.
using System;

namespace UnityEngine;

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject
    {
        return (T)CreateInstance(typeof(T));
    }

    public static ScriptableObject CreateInstance(Type type)
    {
        var so = (ScriptableObject)Activator.CreateInstance(type, true);
        so.name = "";
        Messages.CallPlain(so, "Awake");
        Messages.CallPlain(so, "OnEnable");
        return so;
    }
}

// Stand-in for Unity's Component and Behaviour (no engine here): the link to the GameObject, lookups, messages, enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject gameObjectRef;

    public GameObject gameObject
    {
        get { return gameObjectRef; }
    }

    public Transform transform
    {
        get { return ReferenceEquals(gameObjectRef, null) ? null : gameObjectRef.transformRef; }
    }

    public override string name
    {
        get { return ReferenceEquals(gameObjectRef, null) ? base.name : gameObjectRef.name; }
        set
        {
            if (ReferenceEquals(gameObjectRef, null))
            {
                base.name = value;
            }
            else
            {
                gameObjectRef.name = value;
            }
        }
    }

    public string tag
    {
        get { return gameObjectRef.tag; }
        set { gameObjectRef.tag = value; }
    }

    public T GetComponent<T>()
    {
        return gameObjectRef.GetComponent<T>();
    }

    public T[] GetComponents<T>()
    {
        return gameObjectRef.GetComponents<T>();
    }

    /// <summary>
    /// Only the overload with includeInactive exists in this stub, while Unity also has a
    /// parameterless one that leaves inactive children out.
    /// </summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive)
    {
        return transform.GetComponentsInChildren<T>(includeInactive);
    }

    internal override void DestroyInternal()
    {
        isDestroyed = true;
    }
}

public class Behaviour : Component
{
    bool enabledFlag = true;

    public bool enabled
    {
        get { return enabledFlag; }
        set
        {
            if (enabledFlag == value)
            {
                return;
            }
            enabledFlag = value;
            if (this is MonoBehaviour mb && !isDestroyed && !ReferenceEquals(gameObjectRef, null) && gameObjectRef.activeInHierarchy)
            {
                if (value)
                {
                    Lifecycle.Activate(mb);
                }
                else
                {
                    Lifecycle.Deactivate(mb, false);
                }
            }
        }
    }

    public bool isActiveAndEnabled
    {
        get { return enabledFlag && !isDestroyed && !ReferenceEquals(gameObjectRef, null) && gameObjectRef.activeInHierarchy; }
    }
}

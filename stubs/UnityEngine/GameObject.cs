// Stand-in for Unity's GameObject (no engine here): components, tag, active state with Unity's Awake/OnEnable/OnDisable propagation.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfFlag = true;
    internal bool dontDestroyOnLoad;
    internal Transform transformRef;
    string tagValue = "Untagged";

    public int layer { get; set; }

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, null)
    {
    }

    public GameObject(string name, params Type[] components)
    {
        base.name = name ?? "";
        bool rect = false;
        if (components != null)
        {
            foreach (var t in components)
            {
                if (t == typeof(RectTransform))
                {
                    rect = true;
                }
            }
        }
        Transform tr = rect ? new RectTransform() : new Transform();
        tr.gameObjectRef = this;
        transformRef = tr;
        this.components.Add(tr);
        Engine.Register(this);
        if (components != null)
        {
            foreach (var t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }
    }

    // Used by Instantiate: a bare object whose components the cloner fills in.
    internal GameObject(string name, bool rect, bool active)
    {
        base.name = name ?? "";
        activeSelfFlag = active;
        Transform tr = rect ? new RectTransform() : new Transform();
        tr.gameObjectRef = this;
        transformRef = tr;
        components.Add(tr);
        Engine.Register(this);
    }

    public Transform transform
    {
        get { return transformRef; }
    }

    public GameObject gameObject
    {
        get { return this; }
    }

    public string tag
    {
        get { return tagValue; }
        // Any tag name is accepted here, unlike Unity, which throws for a tag that is not defined
        // in the project's tag list.
        set { tagValue = value ?? "Untagged"; }
    }

    public bool activeSelf
    {
        get { return activeSelfFlag; }
    }

    public bool activeInHierarchy
    {
        get
        {
            if (isDestroyed || !activeSelfFlag)
            {
                return false;
            }
            var p = transformRef.parentRef;
            return p == null || p.gameObjectRef.activeInHierarchy;
        }
    }

    public void SetActive(bool value)
    {
        if (isDestroyed || activeSelfFlag == value)
        {
            return;
        }
        var p = transformRef.parentRef;
        bool parentActive = p == null || p.gameObjectRef.activeInHierarchy;
        activeSelfFlag = value;
        if (parentActive)
        {
            Lifecycle.PropagateActive(this, value);
        }
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type type)
    {
        if (isDestroyed)
        {
            return null;
        }
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return transformRef;
        }
        // Only the requested type is created; unlike Unity's AddComponent, this stub adds no
        // RequireComponent dependencies.
        var c = (Component)Activator.CreateInstance(type, true);
        AttachComponent(c);
        if (c is MonoBehaviour mb && activeInHierarchy)
        {
            Lifecycle.Activate(mb);
        }
        return c;
    }

    internal void AttachComponent(Component c)
    {
        c.gameObjectRef = this;
        components.Add(c);
        Engine.RegisterComponent(c);
    }

    public T GetComponent<T>()
    {
        foreach (var c in components)
        {
            if (c is T t && !c.isDestroyed)
            {
                return t;
            }
        }
        return default(T);
    }

    public T[] GetComponents<T>()
    {
        var list = new List<T>();
        foreach (var c in components)
        {
            if (c is T t && !c.isDestroyed)
            {
                list.Add(t);
            }
        }
        return list.ToArray();
    }

    public void SendMessage(string methodName, object value)
    {
        SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// The options argument is ignored here, so RequireReceiver and DontRequireReceiver reach
    /// Messages.Send alike; in Unity they decide whether a message that finds no receiving method
    /// logs an error.
    /// </summary>
    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
        if (isDestroyed || !activeInHierarchy)
        {
            return;
        }
        Messages.Send(this, methodName, value);
    }

    internal override void DestroyInternal()
    {
        isDestroyed = true;
    }
}

// Stand-in for Unity's UnityEvent (UnityEngine.Events), no engine here: listeners (scene-wired persistent ones, then runtime ones) called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

[Serializable]
public abstract class UnityEventBase
{
    // Listeners wired in the scene (the editor's persistent calls): copied by Instantiate, with
    // targets inside the cloned hierarchy pointing at the clones.
    [SerializeField]
    private List<Delegate> persistent;

    // Runtime listeners are not serialized in Unity, so a cloned object starts without them.
    [NonSerialized]
    private List<Delegate> listeners;

    protected void Add(Delegate call)
    {
        if (call != null)
        {
            (listeners ??= new List<Delegate>()).Add(call);
        }
    }

    protected void AddPersistent(Delegate call)
    {
        if (call != null)
        {
            (persistent ??= new List<Delegate>()).Add(call);
        }
    }

    // Listeners added or removed while the event runs take effect from the next Invoke, as in Unity.
    // Persistent calls run first, then runtime ones, as in Unity.
    protected Delegate[] Snapshot()
    {
        var all = new List<Delegate>();
        if (persistent != null)
        {
            all.AddRange(persistent);
        }
        if (listeners != null)
        {
            all.AddRange(listeners);
        }
        return all.ToArray();
    }
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    // Stand-in only (the editor's UnityEventTools.AddPersistentListener): wiring set up as a scene would have it.
    public void AddPersistentListener(UnityAction call)
    {
        AddPersistent(call);
    }

    public void Invoke()
    {
        foreach (var l in Snapshot())
        {
            ((UnityAction)l)();
        }
    }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call)
    {
        Add(call);
    }

    // Stand-in only (the editor's UnityEventTools.AddPersistentListener): wiring set up as a scene would have it.
    public void AddPersistentListener(UnityAction<T0> call)
    {
        AddPersistent(call);
    }

    public void Invoke(T0 arg0)
    {
        foreach (var l in Snapshot())
        {
            ((UnityAction<T0>)l)(arg0);
        }
    }
}

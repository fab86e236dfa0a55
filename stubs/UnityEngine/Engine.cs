// Stand-in for the Unity player loop (no engine here; stand-in-only API): Frame, Reset, Roots, the object registry and destruction.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Engine
{
    static readonly List<GameObject> gameObjects = new List<GameObject>();
    static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
    static bool inFrame;

    // Raised by Reset so that other stand-ins can clear their static state.
    public static event Action OnReset;

    public static bool InFrame
    {
        get { return inFrame; }
    }

    // The live root GameObjects, in creation order.
    public static IReadOnlyList<GameObject> Roots
    {
        get
        {
            var list = new List<GameObject>();
            foreach (var go in gameObjects)
            {
                if (!go.isDestroyed && go.transformRef.parentRef == null)
                {
                    list.Add(go);
                }
            }
            return list;
        }
    }

    // Runs one frame of dt seconds (unscaled).
    public static void Frame(float dt)
    {
        if (inFrame)
        {
            throw new InvalidOperationException("Engine.Frame called inside a frame");
        }
        inFrame = true;
        try
        {
            Time.Advance(dt);
            Compact();
            // Triggers are checked once per frame, before Start and Update, and no FixedUpdate
            // message is ever sent; Unity steps physics and FixedUpdate on a fixed timestep, zero
            // or more times per frame, after Start has run.
            Triggers.Step();
            RunStarts();
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.isDestroyed)
                {
                    Messages.Call(mb, "Update");
                }
            }
            Invokes.Step();
            Coroutines.Step();
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.isDestroyed)
                {
                    Messages.Call(mb, "LateUpdate");
                }
            }
            ProcessDestroys();
            WWW.PollAll();
        }
        finally
        {
            inFrame = false;
        }
        SceneManagement.SceneManager.ProcessPending();
        Input.EndFrame();
    }

    static void RunStarts()
    {
        for (int pass = 0; pass < 100; pass++)
        {
            bool any = false;
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.live && !mb.started && !mb.isDestroyed)
                {
                    mb.started = true;
                    any = true;
                    Messages.Call(mb, "Start");
                }
            }
            if (!any)
            {
                return;
            }
        }
    }

    // Sends OnApplicationPause(paused) to every active behaviour, as the device does when the app goes to the background and back.
    public static void ApplicationPause(bool paused)
    {
        foreach (var mb in behaviours.ToArray())
        {
            if (mb.live && !mb.isDestroyed)
            {
                Messages.SendTo(mb, "OnApplicationPause", paused);
            }
        }
    }

    // Destroys every object (kept ones too) and clears all engine and registered stand-in state.
    public static void Reset()
    {
        foreach (var go in Roots)
        {
            DestroyNow(go);
        }
        gameObjects.Clear();
        behaviours.Clear();
        pendingDestroys.Clear();
        Coroutines.Clear();
        Invokes.Clear();
        Triggers.Clear();
        WWW.ClearAll();
        Time.ResetAll();
        Input.ResetAll();
        Screen.ResetAll();
        PlayerPrefs.ForgetLoaded();
        SceneManagement.SceneManager.ResetState();
        inFrame = false;
        OnReset?.Invoke();
    }

    internal static void Register(GameObject go)
    {
        gameObjects.Add(go);
    }

    internal static void RegisterComponent(Component c)
    {
        if (c is MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }
        else if (c is Collider col)
        {
            Triggers.Register(col);
        }
    }

    internal static IEnumerable<GameObject> AllGameObjects()
    {
        foreach (var go in gameObjects.ToArray())
        {
            if (!go.isDestroyed)
            {
                yield return go;
            }
        }
    }

    internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
    {
        foreach (var go in AllGameObjects())
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                continue;
            }
            if (type.IsInstanceOfType(go))
            {
                yield return go;
                continue;
            }
            foreach (var c in go.components.ToArray())
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
        }
    }

    static void Compact()
    {
        gameObjects.RemoveAll(g => g.isDestroyed);
        behaviours.RemoveAll(b => b.isDestroyed);
    }

    internal static void ScheduleDestroy(Object obj, float t)
    {
        // Outside a frame a zero delay destroys at once, unlike Unity, whose Destroy is always
        // delayed until after the current update loop; inside a frame even zero-delay destroys
        // wait for ProcessDestroys after LateUpdate.
        if (!inFrame && t <= 0f)
        {
            DestroyNow(obj);
            return;
        }
        pendingDestroys.Add((obj, Time.timeD + t));
    }

    static void ProcessDestroys()
    {
        for (int pass = 0; pass < 10 && pendingDestroys.Count > 0; pass++)
        {
            var due = new List<Object>();
            for (int i = pendingDestroys.Count - 1; i >= 0; i--)
            {
                if (Time.Reached(pendingDestroys[i].due) || pendingDestroys[i].obj.isDestroyed)
                {
                    due.Insert(0, pendingDestroys[i].obj);
                    pendingDestroys.RemoveAt(i);
                }
            }
            if (due.Count == 0)
            {
                return;
            }
            foreach (var o in due)
            {
                DestroyNow(o);
            }
        }
    }

    internal static void DestroyNow(Object obj)
    {
        if (ReferenceEquals(obj, null) || obj.isDestroyed)
        {
            return;
        }
        if (obj is GameObject go)
        {
            DestroyGameObject(go);
        }
        else if (obj is Transform)
        {
            Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
        }
        else if (obj is Component c)
        {
            DestroyComponent(c);
        }
        else
        {
            if (obj is ScriptableObject)
            {
                Messages.CallPlain(obj, "OnDisable");
                Messages.CallPlain(obj, "OnDestroy");
            }
            obj.DestroyInternal();
        }
    }

    static void DestroyComponent(Component c)
    {
        var go = c.gameObjectRef;
        if (c is MonoBehaviour mb)
        {
            Lifecycle.Deactivate(mb, true);
            if (mb.awoken)
            {
                Messages.Call(mb, "OnDestroy");
            }
            Invokes.Cancel(mb, null);
        }
        go.components.Remove(c);
        c.DestroyInternal();
    }

    static void DestroyGameObject(GameObject go)
    {
        if (go.activeInHierarchy)
        {
            // OnDisable through the subtree, as when it is deactivated.
            go.activeSelfFlag = false;
            Lifecycle.PropagateActive(go, false);
        }
        var all = new List<GameObject>();
        Collect(go, all);
        foreach (var g in all)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                {
                    Coroutines.Stop(mb, co => true);
                    Invokes.Cancel(mb, null);
                    if (mb.awoken)
                    {
                        Messages.Call(mb, "OnDestroy");
                    }
                }
            }
        }
        var t = go.transformRef;
        if (t.parentRef != null)
        {
            t.parentRef.children.Remove(t);
            t.parentRef = null;
        }
        foreach (var g in all)
        {
            foreach (var c in g.components)
            {
                c.DestroyInternal();
            }
            g.DestroyInternal();
        }
    }

    static void Collect(GameObject go, List<GameObject> into)
    {
        into.Add(go);
        foreach (var child in go.transformRef.children.ToArray())
        {
            Collect(child.gameObjectRef, into);
        }
    }
}

// Stand-in for Unity's coroutines and Invoke (no engine here): yield instructions and the per-frame scheduler that runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction
{
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator root;
    internal string methodName;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal bool done;
    internal Coroutines.Wait wait;
    internal int waitFrame;
    internal double waitUntil;

    internal Coroutine()
    {
    }
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return keepWaiting;
    }

    public virtual void Reset()
    {
    }
}

public sealed class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> predicate;

    public WaitUntil(Func<bool> predicate)
    {
        this.predicate = predicate;
    }

    public override bool keepWaiting
    {
        get { return !predicate(); }
    }
}

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    float until = -1f;

    public float waitTime { get; set; }

    public WaitForSecondsRealtime(float time)
    {
        waitTime = time;
    }

    public override bool keepWaiting
    {
        get
        {
            if (until < 0f)
            {
                until = Time.unscaledTime + waitTime;
            }
            if (Time.unscaledTime < until)
            {
                return true;
            }
            until = -1f;
            return false;
        }
    }

    public override void Reset()
    {
        until = -1f;
    }
}

internal static class Coroutines
{
    internal enum Wait
    {
        Frame,
        Seconds,
    }

    static readonly List<Coroutine> all = new List<Coroutine>();

    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
    {
        if (owner.isDestroyed || !owner.gameObjectRef.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
        co.stack.Push(routine);
        all.Add(co);
        Advance(co);
        return co;
    }

    internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
    {
        foreach (var co in all.ToArray())
        {
            if (!co.done && ReferenceEquals(co.owner, owner) && match(co))
            {
                co.done = true;
                co.stack.Clear();
            }
        }
        all.RemoveAll(c => c.done);
    }

    internal static void Clear()
    {
        all.Clear();
    }

    static bool OwnerAlive(Coroutine co)
    {
        return !co.owner.isDestroyed && co.owner.gameObjectRef.activeInHierarchy;
    }

    // Runs the routine until it yields something to wait for, or ends.
    static void Advance(Coroutine co)
    {
        while (!co.done)
        {
            if (!OwnerAlive(co))
            {
                Finish(co);
                return;
            }
            var top = co.stack.Peek();
            bool moved;
            try
            {
                moved = top.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return;
            }
            if (co.done)
            {
                return;
            }
            if (!moved)
            {
                co.stack.Pop();
                if (co.stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                continue;
            }
            var y = top.Current;
            co.waitFrame = Time.frameCount;
            switch (y)
            {
                case null:
                    co.wait = Wait.Frame;
                    return;
                case WaitForSeconds ws:
                    co.wait = Wait.Seconds;
                    co.waitUntil = Time.timeD + ws.seconds;
                    return;
                case IEnumerator nested:
                    co.stack.Push(nested);
                    continue;
                // Any other yielded value, including a Coroutine returned by StartCoroutine, waits
                // just one frame in this stub, unlike Unity, where yielding a Coroutine waits
                // until that coroutine has finished.
                default:
                    co.wait = Wait.Frame;
                    return;
            }
        }
    }

    static void Finish(Coroutine co)
    {
        if (co.done)
        {
            return;
        }
        co.done = true;
        co.stack.Clear();
    }

    // The coroutine step after Update.
    internal static void Step()
    {
        foreach (var co in all.ToArray())
        {
            if (co.done)
            {
                continue;
            }
            if (!OwnerAlive(co))
            {
                Finish(co);
                continue;
            }
            bool ready;
            switch (co.wait)
            {
                case Wait.Frame:
                    ready = Time.frameCount > co.waitFrame;
                    break;
                default:
                    ready = Time.frameCount > co.waitFrame && Time.Reached(co.waitUntil);
                    break;
            }
            if (ready)
            {
                Advance(co);
            }
        }
        all.RemoveAll(c => c.done);
    }
}

internal static class Invokes
{
    sealed class Call
    {
        public MonoBehaviour owner;
        public string name;
        public double due;
        public bool cancelled;
    }

    static readonly List<Call> calls = new List<Call>();

    internal static void Add(MonoBehaviour owner, string name, float delay)
    {
        calls.Add(new Call { owner = owner, name = name, due = Time.timeD + delay });
    }

    internal static void Cancel(MonoBehaviour owner, string name)
    {
        foreach (var c in calls)
        {
            if (ReferenceEquals(c.owner, owner) && (name == null || c.name == name))
            {
                c.cancelled = true;
            }
        }
        calls.RemoveAll(c => c.cancelled);
    }

    internal static void Clear()
    {
        calls.Clear();
    }

    // Invokes keep running while the behaviour is disabled or its object inactive (as Unity's do); they end with it.
    internal static void Step()
    {
        foreach (var c in calls.ToArray())
        {
            if (c.cancelled)
            {
                continue;
            }
            if (c.owner.isDestroyed)
            {
                c.cancelled = true;
                continue;
            }
            if (!Time.Reached(c.due))
            {
                continue;
            }
            c.cancelled = true;
            Messages.Call(c.owner, c.name);
        }
        calls.RemoveAll(c => c.cancelled);
    }
}

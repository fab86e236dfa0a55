// Stand-in for Unity's MonoBehaviour (no engine here): coroutines, Invoke; the engine calls its messages by name.
using System;
using System.Collections;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;
    internal bool live;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null)
        {
            throw new NullReferenceException("routine is null");
        }
        return Coroutines.Start(this, routine, null);
    }

    public void StopCoroutine(Coroutine routine)
    {
        Coroutines.Stop(this, c => ReferenceEquals(c, routine));
    }

    public void StopCoroutine(string methodName)
    {
        Coroutines.Stop(this, c => c.methodName == methodName);
    }

    public void StopAllCoroutines()
    {
        Coroutines.Stop(this, c => true);
    }

    public void Invoke(string methodName, float time)
    {
        Invokes.Add(this, methodName, time);
    }
}

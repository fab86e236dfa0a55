// Stand-in helper for the SDK stand-ins: answers are queued and raised on a later frame by a hidden MonoBehaviour, so late subscribers still hear them.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class SdkCallbackPump
{
    private struct Pending
    {
        public int Frame;
        public Action Action;
    }

    private static readonly List<Pending> queue = new List<Pending>();
    private static SdkCallbackRunner runner;

    static SdkCallbackPump()
    {
        Engine.OnReset += ResetState;
    }

    private static void ResetState()
    {
        queue.Clear();
        runner = null;
    }

    public static void Later(Action action)
    {
        queue.Add(new Pending { Frame = Time.frameCount, Action = action });
        if (runner == null)
        {
            var go = new GameObject("SdkCallbackPump");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<SdkCallbackRunner>();
        }
    }

    internal static void RunDue()
    {
        var now = Time.frameCount;
        var due = new List<Action>();
        for (var i = 0; i < queue.Count;)
        {
            if (queue[i].Frame < now)
            {
                due.Add(queue[i].Action);
                queue.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        foreach (var action in due)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // As Unity does with an exception in a callback: log it and go on.
                Debug.LogError(e.ToString());
            }
        }
    }
}

internal class SdkCallbackRunner : MonoBehaviour
{
    private void Update()
    {
        SdkCallbackPump.RunDue();
    }
}

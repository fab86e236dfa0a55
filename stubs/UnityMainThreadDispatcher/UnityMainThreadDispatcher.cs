// Stand-in for the UnityMainThreadDispatcher asset, no engine here: work queued from any thread runs as a coroutine on the main thread in Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();
    private static UnityMainThreadDispatcher _instance;

    static UnityMainThreadDispatcher()
    {
        Engine.OnReset += () =>
        {
            lock (_executionQueue)
            {
                _executionQueue.Clear();
            }
            _instance = null;
        };
    }

    public static bool Exists()
    {
        return _instance != null;
    }

    // The asset needs its prefab in the scene; here the first call finds one or makes one, kept
    // across scene loads.
    public static UnityMainThreadDispatcher Instance()
    {
        if (!Exists())
        {
            _instance = FindObjectOfType<UnityMainThreadDispatcher>();
            if (_instance == null)
            {
                _instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
            }
        }
        return _instance;
    }

    public void Update()
    {
        lock (_executionQueue)
        {
            while (_executionQueue.Count > 0)
            {
                _executionQueue.Dequeue().Invoke();
            }
        }
    }

    public void Enqueue(IEnumerator action)
    {
        lock (_executionQueue)
        {
            _executionQueue.Enqueue(() => { StartCoroutine(action); });
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}

using System;
using System.Collections;
using GarnoNo;
using UnityEngine;

// Retries with a growing delay. Each backoff runs its waits as coroutines on this object, which is
// kept across scene loads so a pending retry survives a reload.
public class ExponentialBackoff : MonoSingleton<ExponentialBackoff>
{
    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    // A backoff for action; the delay starts at firstDelay seconds and doubles up to maxDelay.
    public static ExpBackoff CreateExpBackoff(Action action, string name, float firstDelay = 2f,
        float maxDelay = 64f)
    {
        return new ExpBackoff(action, name, firstDelay, maxDelay);
    }

    public class ExpBackoff
    {
        private readonly Action action;
        private readonly string name;
        private readonly float firstDelay;
        private readonly float maxDelay;

        private ExponentialBackoff runner;
        private Coroutine pending;

        public ExpBackoff(Action action, string name, float firstDelay, float maxDelay)
        {
            this.action = action;
            this.name = name;
            this.firstDelay = firstDelay;
            this.maxDelay = maxDelay;
            NextDelay = firstDelay;
        }

        public float NextDelay { get; private set; }

        // Runs the action after the current delay and doubles the delay for the next Start, up to
        // the cap. A Start while a run is still waiting does nothing.
        public void Start()
        {
            // A runner destroyed with its scene took the waiting run with it.
            if (pending != null && runner != null)
            {
                return;
            }

            var delay = NextDelay;
            NextDelay = Mathf.Min(NextDelay * 2f, maxDelay);
            Debug.Log(string.Format("backoff {0}: retry in {1}s", name, delay));

            runner = Instance;
            pending = runner.StartCoroutine(RunAfter(delay));
        }

        public void Reset()
        {
            if (pending != null && runner != null)
            {
                runner.StopCoroutine(pending);
            }

            pending = null;
            NextDelay = firstDelay;
        }

        private IEnumerator RunAfter(float delay)
        {
            // Real time, so a slowed or paused game does not hold back the retry.
            yield return new WaitForSecondsRealtime(delay);
            pending = null;
            action();
        }
    }
}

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

    // A backoff for action; the delay starts at 2 seconds and doubles up to 64.
    public static ExpBackoff CreateExpBackoff(Action action, string name)
    {
        return new ExpBackoff(action, name);
    }

    public class ExpBackoff
    {
        private const float FirstDelay = 2f;
        private const float MaxDelay = 64f;

        private readonly Action action;
        private readonly string name;
        private float nextDelay = FirstDelay;

        private ExponentialBackoff runner;
        private Coroutine pending;

        public ExpBackoff(Action action, string name)
        {
            this.action = action;
            this.name = name;
        }

        // Runs the action after the current delay and doubles the delay for the next Start, up to
        // the cap. A Start while a run is still waiting does nothing.
        public void Start()
        {
            // A runner destroyed with its scene took the waiting run with it.
            if (pending != null && runner != null)
            {
                return;
            }

            var delay = nextDelay;
            nextDelay = Mathf.Min(nextDelay * 2f, MaxDelay);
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
            nextDelay = FirstDelay;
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

// Stand-in for Unity's UnityEvent (UnityEngine.Events), no engine here: listeners (scene-wired persistent ones, then runtime ones) called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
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

        public int GetPersistentEventCount()
        {
            return persistent == null ? 0 : persistent.Count;
        }

        protected void Remove(Delegate call)
        {
            // Unity removes every registration of the same target and method.
            listeners?.RemoveAll(l => l.Equals(call));
        }

        public void RemoveAllListeners()
        {
            listeners?.Clear();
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
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        // Stand-in only (the editor's UnityEventTools.AddPersistentListener): wiring set up as a scene would have it.
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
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

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var l in Snapshot())
            {
                ((UnityAction<T0>)l)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            Add(call);
        }

        // Stand-in only (the editor's UnityEventTools.AddPersistentListener): wiring set up as a scene would have it.
        public void AddPersistentListener(UnityAction<T0, T1> call)
        {
            AddPersistent(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var l in Snapshot())
            {
                ((UnityAction<T0, T1>)l)(arg0, arg1);
            }
        }
    }
}

// Stand-in for Unity's Animator and Physics settings (no animation or physics step here): stored values only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private HashSet<string> triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name)
        {
            bool b;
            return bools.TryGetValue(name, out b) && b;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name)
        {
            float f;
            return floats.TryGetValue(name, out f) ? f : 0f;
        }

        public void SetInteger(string name, int value) { ints[name] = value; }

        public int GetInteger(string name)
        {
            int i;
            return ints.TryGetValue(name, out i) ? i : 0;
        }

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        // Stand-in only: whether a trigger was set and not yet reset.
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }

        public void Play(string stateName)
        {
        }
    }

    public static class Physics
    {
        private static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            Engine.OnReset += () => gravity = DefaultGravity;
        }

        public static Vector3 gravity { get; set; } = DefaultGravity;
    }
}

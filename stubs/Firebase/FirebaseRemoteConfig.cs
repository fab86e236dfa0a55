// Stand-in for Firebase Remote Config (namespace Firebase.RemoteConfig; no server here), the older
// static API the game calls. The "server side" is FirebaseRemoteConfig.ServerValues, which a test
// fills (empty otherwise): FetchAsync copies it into the fetched set, ActivateFetched makes the
// fetched set current, GetValue reads the current set and falls back to the defaults. The game
// continues fetches with ContinueWith (a thread-pool thread), so the state is kept under a lock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum ValueSource
    {
        StaticValue,
        RemoteValue,
        DefaultValue
    }

    public struct ConfigValue
    {
        private readonly string value;

        internal ConfigValue(string value, ValueSource source)
        {
            this.value = value;
            Source = source;
        }

        public ValueSource Source { get; private set; }

        public string StringValue => value ?? "";

        public bool BooleanValue
        {
            get
            {
                var s = StringValue.Trim().ToLowerInvariant();
                if (s == "1" || s == "true" || s == "t" || s == "yes" || s == "y" || s == "on")
                    return true;
                if (s == "" || s == "0" || s == "false" || s == "f" || s == "no" || s == "n" || s == "off")
                    return false;
                throw new FormatException("not a boolean: " + value);
            }
        }

        public long LongValue => StringValue.Length == 0 ? 0 : long.Parse(StringValue, CultureInfo.InvariantCulture);

        public double DoubleValue =>
            StringValue.Length == 0 ? 0 : double.Parse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    public static class FirebaseRemoteConfig
    {
        /// <summary>
        /// Stand-in switch, not Firebase's: the values the "server" answers a fetch with. Empty
        /// unless a test fills it; cleared on Engine.Reset.
        /// </summary>
        public static readonly Dictionary<string, string> ServerValues = new Dictionary<string, string>();

        private static readonly object gate = new object();
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static Dictionary<string, string> fetched;
        private static readonly Dictionary<string, string> active = new Dictionary<string, string>();

        static FirebaseRemoteConfig()
        {
            Engine.OnReset += ResetState;
        }

        private static void ResetState()
        {
            lock (gate)
            {
                ServerValues.Clear();
                defaults.Clear();
                fetched = null;
                active.Clear();
            }
        }

        public static void SetDefaults(IDictionary<string, object> defaultValues)
        {
            lock (gate)
            {
                defaults.Clear();
                if (defaultValues == null)
                    return;
                foreach (var pair in defaultValues)
                    defaults[pair.Key] = ToConfigString(pair.Value);
            }
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            lock (gate)
            {
                fetched = new Dictionary<string, string>(ServerValues);
                Console.WriteLine("remote-config: fetched " + fetched.Count + " value(s)");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when a fetched set was made current; false when there was nothing new.
        /// </summary>
        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null)
                    return false;
                active.Clear();
                foreach (var pair in fetched)
                    active[pair.Key] = pair.Value;
                fetched = null;
                Console.WriteLine("remote-config: activated " + active.Count + " value(s)");
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                string s;
                if (active.TryGetValue(key, out s))
                    return new ConfigValue(s, ValueSource.RemoteValue);
                if (defaults.TryGetValue(key, out s))
                    return new ConfigValue(s, ValueSource.DefaultValue);
                return new ConfigValue("", ValueSource.StaticValue);
            }
        }

        private static string ToConfigString(object value)
        {
            if (value == null)
                return "";
            if (value is bool b)
                return b ? "true" : "false";
            if (value is IFormattable f)
                return f.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}

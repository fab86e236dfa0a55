// Stand-in for Firebase Remote Config (no server here): the "server side" is ServerValues, which a test fills; state under a lock (the game continues on the thread pool).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig;

public struct ConfigValue
{
    private readonly string value;

    internal ConfigValue(string value)
    {
        this.value = value;
    }

    public string StringValue => value ?? "";

    public double DoubleValue =>
        StringValue.Length == 0 ? 0 : double.Parse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture);
}

public static class FirebaseRemoteConfig
{
    // Stand-in only: what the "server" answers a fetch with; a test fills it; cleared on Engine.Reset.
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

    /// <summary>
    /// The cache expiration is ignored and no network is used in this stub: the fetch copies
    /// ServerValues at once and returns a completed task, unlike Firebase, which asks its server
    /// and may answer from its cache.
    /// </summary>
    public static Task FetchAsync(TimeSpan cacheExpiration)
    {
        lock (gate)
        {
            fetched = new Dictionary<string, string>(ServerValues);
            Console.WriteLine("remote-config: fetched " + fetched.Count + " value(s)");
        }
        return Task.CompletedTask;
    }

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
                return new ConfigValue(s);
            if (defaults.TryGetValue(key, out s))
                return new ConfigValue(s);
            return new ConfigValue("");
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

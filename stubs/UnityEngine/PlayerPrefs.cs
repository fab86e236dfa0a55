// Stand-in for Unity's PlayerPrefs (no engine here): kept in the file named by env PLAYERPREFS_FILE (default PlayerPrefs.txt in the temp dir), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine;

/// <summary>
/// Unlike Unity's PlayerPrefs, this stub has no HasKey, DeleteKey, DeleteAll or Save, and GetInt,
/// GetFloat and GetString need the default argument because there are no one-argument overloads.
/// </summary>
public static class PlayerPrefs
{
    // Each value keeps its type: 'i' int, 'f' float, 's' string.
    static Dictionary<string, (char type, string value)> values;
    static string loadedPath;

    static string FilePath
    {
        get
        {
            var p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            return string.IsNullOrEmpty(p) ? Path.Combine(Path.GetTempPath(), "PlayerPrefs.txt") : p;
        }
    }

    static Dictionary<string, (char type, string value)> Values
    {
        get
        {
            if (values == null)
            {
                Load();
            }
            return values;
        }
    }

    static string Escape(string s)
    {
        var sb = new StringBuilder();
        foreach (var ch in s)
        {
            switch (ch)
            {
                case '\\': sb.Append("\\\\"); break;
                case '\t': sb.Append("\\t"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                default: sb.Append(ch); break;
            }
        }
        return sb.ToString();
    }

    static string Unescape(string s)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '\\' && i + 1 < s.Length)
            {
                i++;
                sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
            }
            else
            {
                sb.Append(s[i]);
            }
        }
        return sb.ToString();
    }

    static void Load()
    {
        values = new Dictionary<string, (char, string)>();
        loadedPath = FilePath;
        if (!File.Exists(loadedPath))
        {
            return;
        }
        foreach (var line in File.ReadAllLines(loadedPath))
        {
            var parts = line.Split('\t');
            if (parts.Length == 3 && parts[0].Length == 1)
            {
                values[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
            }
        }
    }

    static void Write()
    {
        var sb = new StringBuilder();
        foreach (var kv in Values)
        {
            sb.Append(kv.Value.type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
        }
        var dir = Path.GetDirectoryName(Path.GetFullPath(loadedPath));
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(loadedPath, sb.ToString());
    }

    static void Set(string key, char type, string value)
    {
        Values[key] = (type, value);
        Write();
    }

    public static void SetInt(string key, int value)
    {
        Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetFloat(string key, float value)
    {
        Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static void SetString(string key, string value)
    {
        Set(key, 's', value ?? "");
    }

    public static int GetInt(string key, int defaultValue)
    {
        if (Values.TryGetValue(key, out var v) && v.type == 'i' && int.TryParse(v.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r))
        {
            return r;
        }
        return defaultValue;
    }

    public static float GetFloat(string key, float defaultValue)
    {
        if (Values.TryGetValue(key, out var v) && v.type == 'f' && float.TryParse(v.value, NumberStyles.Float, CultureInfo.InvariantCulture, out var r))
        {
            return r;
        }
        return defaultValue;
    }

    public static string GetString(string key, string defaultValue)
    {
        if (Values.TryGetValue(key, out var v) && v.type == 's')
        {
            return v.value;
        }
        return defaultValue;
    }

    // Stand-in only (used by Engine.Reset): the next access reads the file again.
    internal static void ForgetLoaded()
    {
        values = null;
        loadedPath = null;
    }
}

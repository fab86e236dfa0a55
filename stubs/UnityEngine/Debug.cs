// Stand-in for Unity's Debug (no engine here): logs print to the console ("error: " prefix for errors).
using System;

namespace UnityEngine;

public static class Debug
{
    static string Text(object message)
    {
        return message == null ? "Null" : message.ToString();
    }

    public static void Log(object message)
    {
        Console.WriteLine(Text(message));
    }

    public static void LogError(object message)
    {
        Console.WriteLine("error: " + Text(message));
    }

    // As Unity prints it: "Type: message" and the game's stack (the reflection frames of the stand-in left out).
    public static void LogException(Exception exception)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append("error: ").Append(exception.GetType().Name).Append(": ").Append(exception.Message);
        foreach (var line in (exception.StackTrace ?? "").Split('\n'))
        {
            var l = line.TrimEnd('\r');
            if (l.Length > 0 && !l.Contains("System.Reflection.") && !l.Contains("UnityEngine.Messages.Invoke"))
            {
                sb.Append('\n').Append(l);
            }
        }
        Console.WriteLine(sb.ToString());
    }
}

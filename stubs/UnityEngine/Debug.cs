// Stand-in for Unity's Debug (no engine here): logs print to the console ("warning: ", "error: " prefixes); drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(string text, LogType type)
        {
            Console.WriteLine(text);
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message)
        {
            Write(Text(message), LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("warning: " + Text(message), LogType.Warning);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write("error: " + Text(message), LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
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
            Write(sb.ToString(), LogType.Exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("error: Assertion failed", LogType.Assert);
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write("error: Assertion failed: " + Text(message), LogType.Assert);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        public static void Break()
        {
        }
    }
}

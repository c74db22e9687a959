// Stand-in for UnityEngine's Debug and UnityEngine.Assertions.Assert (Unity engine): logs go to
// standard output as they happen and are raised through Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Logging; drawing helpers do nothing.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }

        internal static void Write(LogType type, object message, string stackTrace = null)
        {
            string text = message?.ToString() ?? "Null";
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.Out.WriteLine(prefix + text);
            if (type == LogType.Exception) { Console.Out.WriteLine(stackTrace); }
            Console.Out.Flush();
            Application.RaiseLog(text, stackTrace ?? new StackTrace(2, false).ToString(), type);
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Assertions that log (as Unity's do) instead of stopping the program.</summary>
    public static class Assert
    {
    }
}

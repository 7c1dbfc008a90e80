// Stand-in for UnityEngine.Debug: the log goes to the host (or a test) through Engine.LogReceived.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's LogType, this stub has no Assert member (value 1); the other members keep
    /// Unity's values.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Set by the host's --debug-build option.</summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Engine.Log(LogType.Log, Text(message));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Engine.Log(LogType.Warning, Text(message));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Engine.Log(LogType.Error, Text(message));
        public static void LogException(Exception exception) => Engine.Log(LogType.Exception, exception?.ToString());

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}

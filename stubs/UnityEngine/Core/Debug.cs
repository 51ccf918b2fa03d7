// Stand-in for UnityEngine.Debug: writes the game's log to standard error and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Whether log lines are printed (the log event is raised either way).</summary>
        public static bool Print { get; set; } = true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            string prefix = type switch
            {
                LogType.Warning => "Warning: ",
                LogType.Error => "Error: ",
                LogType.Assert => "Assert: ",
                LogType.Exception => "Exception: ",
                _ => ""
            };
            // Unity shows log entries in its own console and log file without these prefixes. This
            // stub writes a prefixed line to standard error instead, and only while Print is true.
            if (Print) Console.Error.WriteLine(prefix + text);
            // Entries that are not exceptions get an empty stack trace here, where Unity fills one
            // in by default.
            Application.RaiseLog(text, type == LogType.Exception ? (message as Exception)?.StackTrace ?? "" : "", type);
        }
    }
}

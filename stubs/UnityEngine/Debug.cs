// Engine stand-in: Unity's Debug (Log/LogWarning/LogError, logger), ILogger, ILogHandler and LogType.
// Every message goes through Application.CallLog (console + Application.logMessageReceived).
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
    }

    public interface ILogger : ILogHandler
    {
        void Log(string tag, object message);
    }

    public static class Debug
    {
        private static readonly ILogger s_Logger = new DebugLogger();

        public static ILogger logger { get { return s_Logger; } }

        public static void Log(object message) { Send(message, LogType.Log); }
        public static void Log(object message, Object context) { Send(message, LogType.Log); }
        public static void LogWarning(object message) { Send(message, LogType.Warning); }
        public static void LogError(object message) { Send(message, LogType.Error); }

        /// <summary>Scene-view drawing: nothing to draw on.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        internal static string Text(object message)
        {
            if (message == null) return "Null";
            var f = message as IFormattable;
            return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
        }

        /// <summary>The caller's stack, without the stand-in's own logging frames.</summary>
        internal static string CallerStack(int skipFrames)
        {
            return new System.Diagnostics.StackTrace(skipFrames + 1, false).ToString();
        }

        private static void Send(object message, LogType type)
        {
            Application.CallLog(Text(message), CallerStack(2), type);
        }

        private sealed class DebugLogger : ILogger
        {
            public void Log(string tag, object message)
            {
                Application.CallLog(tag + ": " + Text(message), CallerStack(1), LogType.Log);
            }

            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                string text = args != null && args.Length > 0 ? string.Format(format, args) : format;
                Application.CallLog(text, CallerStack(1), logType);
            }
        }
    }
}

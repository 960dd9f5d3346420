/*
 * Every level helper funnels into Log, which fetches the global logger again on each call, so a
 * logger set or replaced at runtime applies from the next line on. The Exception helpers join a
 * message and an exception into one line at their level.
 */
namespace System.Resources.Skoda.Logging
{
    /// <summary>
    /// Logs through the logger set in System.Resources.Logging.Logger; does nothing while none
    /// is set. A format is filled only when arguments are given, so a text with braces may be
    /// logged as it is.
    /// </summary>
    public static class Logger
    {
        public static void Log(LogLevel level, string format, params object[] args)
        {
            // Read once into a local so the null check, the level check and the write all use the
            // same logger instance.
            var logger = global::System.Resources.Logging.Logger;
            // Levels compare by their enum order; with the logger at Info, a Debug line (1 < 2) is
            // dropped.
            if (logger == null || level < logger.LogLevel)
                return;
            // args is null when a caller passes null explicitly as the params array.
            logger.Write(level, args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static void Trace(string format, params object[] args)
        {
            Log(LogLevel.Trace, format, args);
        }

        public static void Debug(string format, params object[] args)
        {
            Log(LogLevel.Debug, format, args);
        }

        public static void Info(string format, params object[] args)
        {
            Log(LogLevel.Info, format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Log(LogLevel.Warn, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Log(LogLevel.Error, format, args);
        }

        public static void Fatal(string format, params object[] args)
        {
            Log(LogLevel.Fatal, format, args);
        }

        public static void DebugException(string message, Exception exception)
        {
            // The exception is written through its ToString, with type, message and stack trace; a
            // null exception leaves that part empty.
            Log(LogLevel.Debug, "{0} {1}", message, exception);
        }

        public static void WarnException(string message, Exception exception)
        {
            Log(LogLevel.Warn, "{0} {1}", message, exception);
        }

        public static void ErrorException(string message, Exception exception)
        {
            Log(LogLevel.Error, "{0} {1}", message, exception);
        }

        public static void FatalException(string message, Exception exception)
        {
            Log(LogLevel.Fatal, "{0} {1}", message, exception);
        }
    }
}

namespace System.Resources
{
    /// <summary>
    /// The severity of a log line, lowest first.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>
    /// Where log lines go; lines below LogLevel are dropped.
    /// </summary>
    public interface ILogger
    {
        LogLevel LogLevel { get; set; }

        void Write(LogLevel level, string message);
    }

    /// <summary>
    /// Holds the logger the application has chosen. Until one is set nothing is logged.
    /// </summary>
    public static class Logging
    {
        public static ILogger Logger { get; set; }
    }

    /// <summary>
    /// Writes log lines to the console.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        private static readonly ConsoleLogger instance = new ConsoleLogger();

        private ConsoleLogger()
        {
            LogLevel = LogLevel.Info;
        }

        public static ConsoleLogger Instance
        {
            get { return instance; }
        }

        public LogLevel LogLevel { get; set; }

        public void Write(LogLevel level, string message)
        {
            Console.WriteLine("{0:HH:mm:ss.fff} {1,-5} {2}", DateTime.Now, level.ToString().ToUpper(), message);
        }
    }
}

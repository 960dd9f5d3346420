using System.Reflection;

namespace System.Resources.Skoda.Logging
{
    /// <summary>
    /// Logs a method's entry when created and its exit when disposed:
    /// using (new LogMethod(prefix, MethodBase.GetCurrentMethod(), LogLevel.Debug)) { ... }
    /// </summary>
    public class LogMethod : IDisposable
    {
        private readonly string prefix;
        private readonly MethodBase method;
        private readonly LogLevel level;

        public LogMethod(string prefix, MethodBase method, LogLevel level)
            : this(prefix, method, level, null)
        {
        }

        public LogMethod(string prefix, MethodBase method, LogLevel level, string text)
        {
            this.prefix = prefix;
            this.method = method;
            this.level = level;
            Logger.Log(level, "{0}> {1} {2}", prefix, method.Name, text);
        }

        public void Dispose()
        {
            Logger.Log(level, "{0}< {1}", prefix, method.Name);
        }
    }
}

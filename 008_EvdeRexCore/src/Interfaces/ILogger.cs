using System;

namespace EvdeRex.Core.Interfaces
{
    public interface ILogger
    {
        void Log(LogLevel level, string template, params object[] values);
        void Log(Exception exception);
        void Log(Exception exception, string template, params object[] values);
    }

    /// <summary>
    /// Declared in ascending severity, so DEBUG is 0 and FATAL is 4.
    /// </summary>
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARNING,
        ERROR,
        FATAL
    }
}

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
    /// Declared in ascending severity, so Debug is 0 and Fatal is 4.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
        Information = Info
    }
}

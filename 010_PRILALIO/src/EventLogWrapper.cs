namespace PRILALIO
{
    using System;
    using EvdeRex.HiQNet.Core;
    using PRILALIO.Base;
    using EvdeRex.Core.Interfaces;

    /// <summary>
    /// Adapts EventLog to the ILogger interface. The template values are ignored, and only the raw
    /// template text is logged.
    /// </summary>
    public class EventLogWrapper : ILogger
    {
        private EventLog _log;

        /// <summary>
        /// Initializes a new instance of the EventLogWrapper class.
        /// </summary>
        public EventLogWrapper(EventLog log)
        {
            _log = log;
        }

        /// <summary>
        /// Log an exception as an error, prefixed with the message template.
        /// </summary>
        /// <param name="exception">The thrown exception.</param>
        /// <param name="template">The message template.</param>
        /// <param name="values">The message template's replacement values.</param>
        public void Log(Exception exception, string template, params object[] values)
        {
            // The exception message is appended directly to the template with no separator.
            // TargetSite can be null for some exceptions, in which case an empty source is logged.
            _log.addErrorLogEvent(template + exception.Message, exception.StackTrace, exception.TargetSite != null ? exception.TargetSite.Name : string.Empty);
        }

        /// <summary>
        /// Log an exception with a default log level of LogLevel.Error.
        /// </summary>
        /// <param name="exception">The thrown exception.</param>
        public void Log(Exception exception)
        {
            _log.addErrorLogEvent(exception.Message, exception.StackTrace, exception.TargetSite != null ? exception.TargetSite.Name : string.Empty);
        }

        /// <summary>
        /// Log a message with a specified log level.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <param name="template">The message template.</param>
        /// <param name="values">The message template's replacement values.</param>
        public void Log(LogLevel level, string template, params object[] values)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    _log.addDebugLogEvent(template);
                    break;
                case LogLevel.Warning:
                    _log.addWarningLogEvent(template);
                    break;
                // Fatal has no level of its own and is logged as an error with an empty stack
                // trace and source.
                case LogLevel.Error:
                case LogLevel.Fatal:
                    _log.addErrorLogEvent(template, string.Empty, string.Empty);
                    break;
                // Any level not listed above, including Info, is logged as info.
                default:
                    _log.addInfoLogEvent(template);
                    break;
            }
        }
    }
}

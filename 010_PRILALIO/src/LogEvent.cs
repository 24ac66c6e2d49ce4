using System;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// One entry of an EventLog: its type, when it happened, the message key and its details.
    /// </summary>
    [Serializable]
    public class LogEvent : PRILALIOBase
    {
        public LogEvent(EventTypes eventType, string message)
        {
            // DateTime.Now is local time, so entries made across a clock or daylight-saving change
            // may not sort in the order they happened.
            TimeStamp = DateTime.Now;
            EventType = eventType;
            Message = message;
        }

        /// <summary>
        /// Both overloads chain to the first constructor, so every entry is stamped when it is
        /// built. Value, Trace and Procedure stay null unless an overload or setter fills them.
        /// </summary>
        public LogEvent(EventTypes eventType, string message, string value)
            : this(eventType, message)
        {
            Value = value;
        }

        public LogEvent(EventTypes eventType, string message, string trace, string procedure)
            : this(eventType, message)
        {
            Trace = trace;
            Procedure = procedure;
        }

        public DateTime TimeStamp { get; set; }
        public EventTypes EventType { get; set; }
        public string Message { get; set; }
        public string Value { get; set; }
        public string Trace { get; set; }
        public string Procedure { get; set; }
    }
}

/*
 * Implements the logger interface with empty methods, so every message, template, value and
 * exception passed to it is discarded.
 */
using System;
using EvdeRex.Core.Interfaces;

namespace EvdeRex.Core
{
    public class NullLogger : Interfaces.ILogger
    {
        public void Log(LogLevel level, string template, params object[] values)
        {
        }

        public void Log(Exception exception)
        {
        }

        public void Log(Exception exception, string template, params object[] values)
        {
        }
    }
}

/*
 * Keeps one logger in a static field, shared by all code that reads it through Instance.
 */
namespace EvdeRex.Core
{
    public class ILoggerFactory
    {
        private static Interfaces.ILogger _ilogger;
        /// <summary>
        /// Returns null until SetLogger runs.
        /// </summary>
        public static Interfaces.ILogger Instance { get { return _ilogger; } }

        public static void SetLogger(Interfaces.ILogger loggerInterface)
        {
            _ilogger = loggerInterface;
        }
    }
}

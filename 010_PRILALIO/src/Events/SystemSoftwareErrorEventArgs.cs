/*
 * Event data that carries one settable error message and returns that same message as its string
 * form.
 */
using System;

namespace PRILALIO.Events
{
    public class SystemSoftwareErrorEventArgs : EventArgs
    {
        public string Message { get; set; }

        public SystemSoftwareErrorEventArgs(string message)
        {
            // Stored as given, with no null check.
            this.Message = message;
        }

        public override string ToString()
        {
            return this.Message;
        }
    }
}

/*
 * Exception whose Message is always the same fixed text, whatever constructor or context produced
 * it.
 */
namespace HiQnetServer.Exceptions
{
    using System;

    public class HiQnetPortUnavailableException:Exception
    {
        public override string Message
        {
            get
            {
                return "HiQnet port 3804 is unavailable. ";
            }
        }
    }
}

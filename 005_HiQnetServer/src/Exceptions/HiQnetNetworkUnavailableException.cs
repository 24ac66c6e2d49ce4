/*
 * Exception whose Message is fixed text; HiQnetNode.Start throws it when no Ethernet interface is
 * up.
 */
using System;

namespace HiQnetServer.Exceptions
{
    public class HiQnetNetworkUnavailableException : Exception
    {
        public override string Message
        {
            get
            {
                return "There is not a network available for HiQnet operations.";
            }
        }
    }
}

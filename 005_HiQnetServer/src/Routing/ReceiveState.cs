/*
 * Holds a receive buffer; each instance gets its own new 4096-byte array.
 */
using System;

namespace HiQnetServer.Routing
{
    class ReceiveState
    {
        public ReceiveState()
        {
        }
        public byte[] Buffer = new byte[4096];
    }
}

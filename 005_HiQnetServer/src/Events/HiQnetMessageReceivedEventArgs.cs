/*
 * Event data that hands a single received HiQNetMessage to subscribers of the message-received
 * event.
 */
namespace HiQnetServer.Events
{
    using System;
    using EvdeRex.HiQNet.Core;

    public class HiQnetMessageReceivedEventArgs : EventArgs
    {
        public HiQNetMessage Message { get; set; }

        public HiQnetMessageReceivedEventArgs(HiQNetMessage message)
        {
            Message = message;
        }
    }
}

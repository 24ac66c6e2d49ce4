/*
 * Event data naming the IP address of a timed-out connection; HiQnetNode uses it to drop that
 * device from the shared cache.
 */
using System;

namespace HiQnetServer.Events
{
    public class HiQnetConnectionTimedOutEventArgs : EventArgs
    {
        public HiQnetConnectionTimedOutEventArgs(string ipAddress)
        {
            this.IpAddress = ipAddress;
        }

        public string IpAddress { get; set; }

    }
}

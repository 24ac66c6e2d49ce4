/*
 * Carries the target IP, the query flag and the destination HiQnet node string, which
 * DiscoBroadcaster passes unchanged to SendDiscoInfo when HiQnetDiscoToSend is raised.
 */
using System;

namespace HiQnetServer.Events
{
    public class HiQnetDiscoToSendEventArgs : EventArgs
    {
        public string IP { get; set; }
        public bool Query { get; set; }

        public string DestinationHiQnetAddress { get; set; }

        public HiQnetDiscoToSendEventArgs(string ip, bool query, string destinationhiqnetaddress)
        {
            IP = ip;
            Query = query;
            DestinationHiQnetAddress = destinationhiqnetaddress;

        }
    }
}

/*
 * Contract for anything reachable by IP and identified by a Guid, with a settable online flag.
 */
using System;

namespace PRILALIO.Interfaces
{
    public interface IPingable
    {
        System.Guid ID { get; set; }
        string IP { get; set; }
        bool PingOnline { get; set; }
    }
}

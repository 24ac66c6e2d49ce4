/*
 * Event data carrying a device's IP address, MAC address and name as strings, all set by the
 * constructor and writable afterwards.
 */
using System;

namespace HiQnetServer.Events
{
    public class DeviceNameChagedEventArgs : EventArgs
    {
        public DeviceNameChagedEventArgs(string ip, string mac, string name)
        {
            this.IP = ip;
            this.Mac = mac;
            this.Name = name;
        }

        public string IP { get; set; }
        public string Mac { get; set; }
        
        public string Name { get; set; }
    }
}

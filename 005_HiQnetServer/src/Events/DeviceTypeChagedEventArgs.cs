namespace HiQnetServer.Events
{
    using System;
    using EvdeRex.HiQNet.Enums;

    /// <summary>
    /// Event args for a device type change
    /// </summary>
    public class DeviceTypeChagedEventArgs : EventArgs
    {
        /// <summary>
        /// Set the arguments
        /// </summary>
        /// <param name="ip">The device ip address</param>
        /// <param name="mac">The device mac address</param>
        /// <param name="type">The device type</param>
        public DeviceTypeChagedEventArgs(string ip, string mac, HiQnetDeviceType type)
        {
            // Values are stored as given; null or empty strings pass through unchecked.
            IP = ip;
            Mac = mac;
            Type = type;
        }

        /// <summary>
        /// The ip address of the device that got a disco info
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// The device mac address
        /// </summary>
        public string Mac { get; set; }

        /// <summary>
        /// The device type sent in the response
        /// </summary>
        public HiQnetDeviceType Type { get; set; }
    }
}
